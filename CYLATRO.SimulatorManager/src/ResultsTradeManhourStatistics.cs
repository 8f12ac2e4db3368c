/*
 * Parses the trade manhour statistics section of simulator output into crew records, trade records
 * and a free-text footer. Each line is trimmed first. A two-field pipe line is a crew: it gets the
 * next crew number and is inserted into ResultsTradeManhourStatistics. A five-field line is a
 * trade, inserted into ResultsTradeManhourStatisticsData under the current crew number. From the
 * first line containing "Note :" onward, every line is appended to the footer instead, and
 * SimulatorFinishedCleanUp writes that footer to the manager's summary table after the run. The
 * crew number, footer text and footer flag persist between calls, so lines must arrive in stream
 * order.
 */
using CYLATRO.SimulatorManager.Exceptions;
using Syvenor;
using System;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    public class ResultsTradeManhourStatistics : ResultsBase
    {
        /// <summary>
        /// Number of the latest crew, incremented before use, so crews are numbered 1, 2, 3 and so
        /// on. Trade rows seen before any crew are stored with 0.
        /// </summary>
        protected short m_nCrewID;
        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// Set by the first "Note :" line and not cleared here; from then on, every line goes to
        /// the footer.
        /// </summary>
        protected bool m_bFooterStarted;
        protected bool m_bExpectingCrew = true;
        /// <summary>
        /// Footer lines joined with CRLF; written to the summary table in SimulatorFinishedCleanUp
        /// when not blank.
        /// </summary>
        protected string m_strFooter = "";

        public ResultsTradeManhourStatistics()
        {
            m_nStreamNum = SimStreams.Nums.eTradeManhourStatistics;
        }

        public override void Dispose()
        {
            base.Dispose();

            // Clearing the field after disposal makes a repeated Dispose skip the data command.
            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            m_dbCommand.CommandText = "INSERT INTO ResultsTradeManhourStatistics ([CrewID], [Tag], [Description]) VALUES (@CrewID, @Tag, @Description)";
            m_dbCommand.Parameters.Add("@CrewID", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Prepare();

            m_dbDataCommand = new OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            // Attached to the manager's connection and current transaction, and prepared together
            // with m_dbCommand on the first call.
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsTradeManhourStatisticsData ([CrewID], [Trade], [NumberOf], [Response], [ManhoursExpended], [Utilization]) VALUES (@CrewID, @Trade, @NumberOf, @Response, @ManhoursExpended, @Utilization)";
            m_dbDataCommand.Parameters.Add("@CrewID", OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@Trade", OleDbType.BSTR);
            m_dbDataCommand.Parameters.Add("@NumberOf", OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@Response", OleDbType.BSTR);
            m_dbDataCommand.Parameters.Add("@ManhoursExpended", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Utilization", OleDbType.Single);
            m_dbDataCommand.Prepare();
        }


        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRetVal = true;
            StringArrayList strFields = null;
            string strField = "";
            int nFieldNum = 0;
            int nIndex = 0;
            string strDescription = "";
            // Crew
            int nTag = 0;
            // Trade
            string strTrade = "";
            short nNumberOf = 0;
            string strResponse = "";
            float fManhoursExpended = 0f;
            float fUtilization = 0f;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                // Trimmed once here, so both the crew parsing and the footer see the line without
                // surrounding whitespace.
                strLine = strLine.Trim();

                // Once the footer has started, later lines are not parsed as crews or trades and
                // are only added to the footer.
                if (!m_bFooterStarted && (strLine.IndexOf("Nr. Off") == -1) && (strLine.IndexOf("Note :") == -1))
                {
                    // The "Nr. Off" column-heading line is excluded by the condition above, so it
                    // is never parsed as a crew or trade.
                    strFields = Utils.ExtractDelimitedStrings(strLine, '|');

                    // Exactly two fields marks a crew line; every other count is treated as a
                    // trade row.
                    if (strFields.Count == 2)
                    {
                        // A crew
                        // ======
                        nIndex = strLine.IndexOf("|");
                        if (nIndex != -1)
                        {
                            // The description is everything after the first '|', cut at the last
                            // '(' if one exists. For example, "Crew | Mechanical crew (12)" gives
                            // "Mechanical crew", and "x | A (b) (c)" gives "A (b)".
                            strDescription = (strLine.Substring(nIndex + 1)).Trim();

                            nIndex = strDescription.LastIndexOf("(");
                            if (nIndex != -1)
                            {
                                strDescription = (strDescription.Substring(0, nIndex)).Trim();
                            }

                            m_nCrewID++;
                            // nTag starts at 0 and is passed by reference; whatever it holds
                            // afterwards is stored as the crew's Tag.
                            RetrieveTagFromDescription(HierTypeConstants.kHIERTYPE_TARORESCREW, strDescription, ref nTag);

                            // Store crew record
                            m_dbCommand.Parameters[0].Value = m_nCrewID;
                            m_dbCommand.Parameters[1].Value = nTag;
                            m_dbCommand.Parameters[2].Value = strDescription;
                            m_dbCommand.ExecuteNonQuery();

                            m_bExpectingCrew = false;
                        }
                    }
                    else
                    {
                        // A trade row must have exactly 5 columns
                        if (strFields.Count != 5)
                        {
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(5, (int)m_nStreamNum, strLine);
                        }

                        // Trade
                        // Nr. Off
                        // Response
                        // Manhours Expended
                        // Utilization
                        nFieldNum = 0;
                        foreach (string strFieldData in strFields)
                        {
                            strField = strFieldData;
                            if (nFieldNum == 0)
                            {
                                // Description
                                strTrade = strField;
                            }
                            else if (nFieldNum == 1)
                            {
                                // Nr. Off
                                nNumberOf = (short)Utils.FastParseInt(strField);
                            }
                            else if (nFieldNum == 2)
                            {
                                // Response
                                strResponse = strField;
                            }
                            else if (nFieldNum == 3)
                            {
                                // Manhours Expended
                                fManhoursExpended = Utils.FastParseFloat(strField);
                            }
                            else if (nFieldNum == 4)
                            {
                                // Utilization
                                fUtilization = Utils.FastParseFloat(strField);
                            }

                            nFieldNum++;
                        }

                        // Store trade record
                        m_dbDataCommand.Parameters[0].Value = m_nCrewID;
                        m_dbDataCommand.Parameters[1].Value = strTrade;
                        m_dbDataCommand.Parameters[2].Value = nNumberOf;
                        m_dbDataCommand.Parameters[3].Value = strResponse;
                        m_dbDataCommand.Parameters[4].Value = fManhoursExpended;
                        m_dbDataCommand.Parameters[5].Value = fUtilization;
                        // Each trade row is tied to the most recently inserted crew through
                        // m_nCrewID.
                        m_dbDataCommand.ExecuteNonQuery();
                    }
                }
                else if (strLine.Contains("Note :"))
                {
                    // This branch is reached for "Nr. Off" and "Note :" lines, and for every line
                    // once the footer has started. Only "Note :" sets the flag, so the heading
                    // line is dropped.
                    m_bFooterStarted = true;
                }

                if (m_bFooterStarted)
                {
                    // Runs in the same call that set the flag, so the "Note :" line itself becomes
                    // the footer's first line.
                    StoreFooter(strLine);
                }
            }
            catch (Exception exc)
            {
                // No access to StreamManager.TraceSwitch, so form's trace switch is used instead
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Appends one trimmed line, adding CRLF only when the footer already has non-blank text.
        /// For example, "Note : a" followed by "b" gives "Note : a\r\nb".
        /// </summary>
        public void StoreFooter(string strNote)
        {
            if (!string.IsNullOrWhiteSpace(m_strFooter))
            {
                m_strFooter += "\r\n";
            }
            m_strFooter += strNote.Trim();
        }

        /// <summary>
        /// Called after the simulator finishes. It stores the footer under eTradeManhourStatsNote
        /// only if any non-blank text was collected. Errors are only traced, since this method
        /// returns nothing.
        /// </summary>
        public override void SimulatorFinishedCleanUp()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(m_strFooter))
                {
                    m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eTradeManhourStatsNote, m_strFooter);
                }
            }
            catch (Exception exc)
            {
                // No access to StreamManager.TraceSwitch, so form's trace switch is used instead
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }
    }
}

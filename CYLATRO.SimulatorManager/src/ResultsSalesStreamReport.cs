/*
 * Parses the sales stream report from simulator output line by line, inserting one row per data
 * line and collecting the footer for the summary table. Three phases run in order. Lines are
 * skipped until a dashed header line; then each '|' line without dashes must have 7 fields and
 * becomes a row; a later dashed line starts the footer. Footer lines go to StoreFooter, which
 * keeps the footer's '|' fields and note text. SimulatorFinishedCleanUp then parses those fields
 * into capacity and percentage totals and writes them, with the note text, to the manager's
 * summary table.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.Linq;

namespace CYLATRO.SimulatorManager
{
    using Diagnostics = System.Diagnostics;
    using Enumerable = System.Linq.Enumerable;
    using Exception = System.Exception;
    using Math = System.Math;
    using SimulatorManager;
    using StackTrace = System.Diagnostics.StackTrace;
    using String = System.String;
    using StringSplitOptions = System.StringSplitOptions;

    /// <summary>
    ///  output stream data class
    /// </summary>
    public class ResultsSalesStreamReport : ResultsBase
    {

        /// <summary>
        /// Note lines of the footer, trimmed and joined with CRLF.
        /// </summary>
        protected String m_strFooter = "";


        /// <summary>
        /// Phase flags: data starts after the first 16-dash line, and the footer after the next
        /// 16-dash line that reaches the else branch. Neither is reset here.
        /// </summary>
        protected bool m_bDataStarted = false;
        protected bool m_bFooterStarted = false;

        /// <summary>
        /// Footer totals parsed in SimulatorFinishedCleanUp and passed to the summary table.
        /// </summary>
        protected float m_fMaxCapacityFooter = 0.0F;
        protected float m_fSalesCapacityFooter = 0.0F;
        protected float m_fPercentageFooter = 0.0F;




        /// <summary>
        /// Trimmed fields of the latest footer '|' line, followed by the accumulated note text
        /// after each note line. It is null until a footer '|' line is seen.
        /// </summary>
        protected StringArrayList strFieldArrayFooter = null;

        protected string strFooterData = "";


        public ResultsSalesStreamReport() : base()
        {
            m_nStreamNum = SimStreams.Nums.eSalesStreamReport;
        }

        public override void Dispose()
        {
            base.Dispose();
        }


        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            // Eight placeholders bound by position; the Add order below and the indexes 0 to 7 set
            // later must match it.
            m_dbCommand.CommandText = "INSERT INTO ResultsSalesStreamReport " +
                "([NodeTag],[NodeRef],[SalesStreamTag], [SalesStreamRef],[MaxCapacity], [SalesCapacity],[Units],[Percentage])" +
                "VALUES (@NodeTag,@NodeRef,@SalesStreamTag,@SalesStreamRef, @MaxCapacity,@SalesCapacity, @Units , @Percentage)";

            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);


            m_dbCommand.Parameters.Add("@SalesStreamTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@SalesStreamRef", OleDbType.Integer);

            m_dbCommand.Parameters.Add("@MaxCapacity", OleDbType.Single);
            m_dbCommand.Parameters.Add("@SalesCapacity", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Units", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@Percentage", OleDbType.Single);


            m_dbCommand.Prepare();


        }

        public override bool InterpretSimulatorDataLine(String strLine, int? nStreamNum = null)
        {
            bool bRet = true;
            String strData = "";

            StringArrayList arr = null;

            // Locals are reset on each call, so a value not found on a line is written as 0 or
            // empty.
            int nSimRef_Node = 0;
            int nActualTagNode = 0;

            int nSimRef_Branch = 0;
            int nActualTagBranch = 0;

            float fMaxCapacity = 0.0F;
            float fSalesCapacity = 0.0F;
            String strUnits = "";

            float fPercentage = 0.0F;

            String unitType = "";
            String salesStreamTag = "";

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                } // if

                if (m_bDataStarted == false)
                {
                    // Look for header line....
                    m_bDataStarted = ((strLine.IndexOf("----------------", 0) == -1) ? (false) : (true));

                } // if
                else if ((strLine.IndexOf("|", 0) != -1) && (!strLine.Contains("--------")) && m_bFooterStarted == false) //column data
                {

                    // We have a data line...
                    arr = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    // Data lines need a '|', no run of 8 dashes, and the footer not yet started. A
                    // count other than 7 throws, which the catch turns into a false return with no
                    // row inserted.
                    if (arr.Count != 7)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(7, (int)m_nStreamNum, strLine);
                    }//7

                    for (int i = 0; i < arr.Count; i++)
                    {
                        strData = arr[i];

                        if (i == 0)
                        {
                            // Field 0 carries nothing that is stored.
                            continue;
                        } // if
                        else if (i == 1)
                        {
                            // Field 1 is the plain node reference. As with the other lookups,
                            // continue only skips to the next field, and the row is still
                            // inserted.
                            nSimRef_Node = Utils.FastParseInt(strData);
                            nActualTagNode = 0;

                            if (RetrieveSubnetTagFromReference(nSimRef_Node, ref nActualTagNode) == false)
                            {
                                continue;
                            } // if

                        } // else if
                        else if (i == 2)
                        {
                            // Field 2 holds a prefix and, after a comma, the sales stream
                            // reference, which is resolved as a branch tag. If the split fails,
                            // the branch ref and tag stay 0.
                            if (Utils.ExtractSeparatedValues(strData, ",", ref unitType, ref salesStreamTag, true))
                            {
                                nSimRef_Branch = Utils.FastParseInt(salesStreamTag);
                                nActualTagBranch = 0;

                                if (RetrieveTagFromReference(nSimRef_Branch, Syvenor.HierTypeConstants.kHIERTYPE_BRANCH, ref nActualTagBranch, false) == false)
                                {
                                    continue;
                                } // if
                            } // if
                        } // else if
                        else if (i == 3)
                        {
                            fMaxCapacity = Utils.FastParseFloat(strData);
                        } // else if
                        else if (i == 4)
                        {
                            fSalesCapacity = Utils.FastParseFloat(strData);
                        } // else if
                        else if (i == 5)
                        {
                            strUnits = strData;
                        }
                        else if (i == 6)
                        {
                            fPercentage = Utils.FastParseFloat(strData);
                        }// else if
                    } // for

                    // Insert row in database....
                    m_dbCommand.Parameters[0].Value = nActualTagNode;
                    m_dbCommand.Parameters[1].Value = nSimRef_Node;

                    m_dbCommand.Parameters[2].Value = nActualTagBranch;
                    m_dbCommand.Parameters[3].Value = nSimRef_Branch;

                    m_dbCommand.Parameters[4].Value = fMaxCapacity;
                    m_dbCommand.Parameters[5].Value = fSalesCapacity;
                    m_dbCommand.Parameters[6].Value = strUnits;
                    m_dbCommand.Parameters[7].Value = fPercentage;

                    m_dbCommand.ExecuteNonQuery();
                } // else if

                else
                {
                    // Lines that are neither header nor data land here. The first one with 16
                    // dashes starts the footer, and after that '|' lines no longer qualify as
                    // data.
                    if (m_bFooterStarted == false)
                    {
                        // check whether end of data lines is reached
                        m_bFooterStarted = (strLine.IndexOf("----------------", 0) == -1) ? (false) : (true);
                    }

                } // else

                // This check runs in the same call that may have set the flag. The dashed line
                // that opened the footer is not stored, since it contains 12 dashes; every later
                // line without 12 dashes is passed on.
                if (m_bFooterStarted && !strLine.Contains("------------"))
                {
                    StoreFooter(strLine);
                } // if
            } // try
            catch (Exception Ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(Ex.Message + Ex.StackTrace);
                }
                bRet = false;
            } // catch

            return bRet;
        } // InterpretSimulatorDataLine()



        /// <summary>
        /// A '|' line replaces the field list with its trimmed fields. Any other line is appended
        /// to the note text, and the whole note so far is also appended to the field list. For
        /// example, a field line with 3 fields followed by notes A and B gives f0, f1, f2, A, then
        /// A CRLF B.
        /// </summary>
        public void StoreFooter(String strNote)
        {

            if (strNote.Contains("|"))
            {
                strFieldArrayFooter = Utils.ExtractDelimitedStrings(strNote, '|', true, true);
            }
            else
            {
                // The CRLF separator goes in only once some note text exists, so the first note
                // has none before it.
                if (String.IsNullOrWhiteSpace(m_strFooter) == false)
                {
                    m_strFooter += "\r\n";
                }
                m_strFooter += strNote.Trim();
                // A note line that comes before any footer '|' line is kept only in the note text.
                if (strFieldArrayFooter != null)
                {
                    strFieldArrayFooter.Add(m_strFooter);
                }
            }
        } // StoreFooter() 

        /// <summary>
        /// Indexes 0 to 2 are parsed as max capacity, sales capacity and percentage. Index 3 only
        /// signals that at least one note line followed, and then the full note text is inserted;
        /// entries after index 3 are ignored. If no footer '|' line was seen, the field list is
        /// null and reading Count throws. The catch traces it, and nothing is inserted.
        /// </summary>
        public override void SimulatorFinishedCleanUp()
        {

            try
            {
                for (int i = 0; i < strFieldArrayFooter.Count; i++)
                {
                    strFooterData = strFieldArrayFooter[i];

                    if (i == 0)
                    {
                        m_fMaxCapacityFooter = Utils.FastParseFloat(strFooterData);
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eSalesStreamMaxCapcity, m_fMaxCapacityFooter);
                    }
                    else if (i == 1)
                    {
                        m_fSalesCapacityFooter = Utils.FastParseFloat(strFooterData);
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eSalesStreamSalesCapcity, m_fSalesCapacityFooter);
                    }
                    else if (i == 2)
                    {
                        m_fPercentageFooter = Utils.FastParseFloat(strFooterData);
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eSalesStreamPercentage, m_fPercentageFooter);
                    }
                    else if (i == 3)
                    {
                        // Empty note text inserts no note record.
                        if (String.IsNullOrWhiteSpace(m_strFooter) == false)
                        {
                            m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eSalesStreamReport, m_strFooter);
                        }
                    }
                } // for
            } // try
            catch (Exception Ex)
            {
                // Errors are traced when the trace switch enables the error level; there is no
                // return value to report them.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(Ex.Message + Ex.StackTrace);
                }
            } // catch


        } // SimulatorFinishedCleanUp()

    } // ResultsSalesStreamReport
}

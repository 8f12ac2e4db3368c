/*
 * Parses the ship activity summary stream into shuttle headers and monthly rows. A line containing
 * "Shuttle : " starts a new shuttle: m_nShuttleID is incremented and the shuttle's description is
 * inserted at once into ResultsShipActivitySummary. Any other non-empty line that is not a banner,
 * rule or column heading is split on '|' and written as one row of ResultsShipActivitySummaryData
 * under the current shuttle number. Both commands are prepared on the first call and share the
 * manager's connection and transaction.
 */
#region Using Directives

using System;
using System.Data.OleDb;
using CYLATRO.General.BatchFile;

#endregion

namespace CYLATRO.SimulatorManager
{
    public class ResultsShipActivitySummary : ResultsBase
    {
        #region Variables

        protected int m_nCycleNumber;
        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// Starts at 0, so the first shuttle is numbered 1. Data rows that arrive before any
        /// shuttle header are stored under ID 0.
        /// </summary>
        protected short m_nShuttleID;

        #endregion

        #region Constructors and Destructor

        public ResultsShipActivitySummary()
        {
            m_nStreamNum = SimStreams.Nums.eShipActivitySummary;
        }
        #endregion

        #region Method:       Dispose
        public override void Dispose()
        {
            base.Dispose();
            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
        }

        #endregion

        #region Method:       PrepareDBCommand

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsShipActivitySummary ([ID], [Description]) VALUES (@ID, @Description)";
            m_dbCommand.Parameters.Add("@ID", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Prepare();

            m_dbDataCommand = new OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            // A command on a connection with an open transaction must carry it under OleDb. This
            // enlists the monthly inserts in the manager's transaction.
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsShipActivitySummaryData ([ID], [Month], [NumLoads], [Cumulative], [Loading], [RoundTripping], [Queuing], [Idling], [ConnectionTime], [BerthingDelays]) VALUES (@ID, @Month, @NumLoads, @Cumulative, @Loading, @RoundTripping, @Queuing, @Idling, @ConnectionTime, @BerthingDelays)";
            m_dbDataCommand.Parameters.Add("@ID", OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@Month", OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@NumLoads", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Cumulative", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Loading", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@RoundTripping", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Queuing", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Idling", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@ConnectionTime", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@BerthingDelays", OleDbType.Single);
            m_dbDataCommand.Prepare();
        }

        #endregion

        #region Method:       InterpretSimulatorDataLine

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool functionReturnValue = true;
            StringArrayList items = null;
            string strField = "";
            short nMonth = 0;
            float fNumLoads = 0;
            float fCumulative = 0;
            float fLoading = 0;
            float fRoundTripping = 0;
            float fQueuing = 0;
            float fIdling = 0;
            float fConnectionTime = 0;
            float fBerthingDelays = 0;
            string strDescription = "";

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                // Trimming makes an all-whitespace line empty, so the Length test below skips it.
                strLine = strLine.Trim();


                if ((strLine.IndexOf("Shuttle : ") != -1))
                {
                    //Parse the header fields
                    Utils.ExtractData(strLine, "Shuttle", ":", false, ref strDescription);
                    // The counter is incremented before the insert, so the header row and the
                    // monthly rows that follow it share the same ID.
                    m_nShuttleID++;
                    m_dbCommand.Parameters[0].Value = m_nShuttleID;
                    m_dbCommand.Parameters[1].Value = strDescription;
                    m_dbCommand.ExecuteNonQuery();
                }
                else
                {

                    // These markers exclude the title, rules and the two column-heading lines. Any
                    // line left after this filter is treated as data.
                    if (strLine.Length > 0 &&
                        strLine.IndexOf("SHIP ACTIVITY SUMMARY") == -1 &&
                        strLine.IndexOf("====================") == -1 &&
                        strLine.IndexOf("|Nr. Loads") == -1 &&
                        strLine.IndexOf("| Times") == -1 &&
                        strLine.IndexOf("|---------------") == -1)
                    {
                        //Parse the data fields
                        items = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        // Data rows must have exactly 11 fields. Otherwise an exception is thrown
                        // and the call returns false.
                        if (items.Count != 11)
                        {
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(11, (int)m_nStreamNum, strLine);
                        }
                        // With 11 fields the loop covers indices 1 through 9. The first and last
                        // fields are not read.
                        for (short nCol = 1; nCol <= items.Count - 2; nCol++)
                        {
                            strField = items[nCol];
                            switch (nCol)
                            {
                                case 1:
                                    nMonth = (short)Utils.FastParseInt(strField);
                                    break;
                                case 2:
                                    fNumLoads = Utils.FastParseFloat(strField);
                                    break;
                                case 3:
                                    fCumulative = Utils.FastParseFloat(strField);
                                    break;
                                case 4:
                                    fLoading = Utils.FastParseFloat(strField);
                                    break;
                                case 5:
                                    fRoundTripping = Utils.FastParseFloat(strField);
                                    break;
                                case 6:
                                    fQueuing = Utils.FastParseFloat(strField);
                                    break;
                                case 7:
                                    fIdling = Utils.FastParseFloat(strField);
                                    break;
                                case 8:
                                    fConnectionTime = Utils.FastParseFloat(strField);
                                    break;
                                case 9:
                                    fBerthingDelays = Utils.FastParseFloat(strField);
                                    break;
                            }
                        }

                        // Parameter positions follow the Add order in PrepareDBCommand, and the ID
                        // ties the row to the latest shuttle header.
                        m_dbDataCommand.Parameters[0].Value = m_nShuttleID;
                        m_dbDataCommand.Parameters[1].Value = nMonth;
                        m_dbDataCommand.Parameters[2].Value = fNumLoads;
                        m_dbDataCommand.Parameters[3].Value = fCumulative;
                        m_dbDataCommand.Parameters[4].Value = fLoading;
                        m_dbDataCommand.Parameters[5].Value = fRoundTripping;
                        m_dbDataCommand.Parameters[6].Value = fQueuing;
                        m_dbDataCommand.Parameters[7].Value = fIdling;
                        m_dbDataCommand.Parameters[8].Value = fConnectionTime;
                        m_dbDataCommand.Parameters[9].Value = fBerthingDelays;
                        m_dbDataCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                functionReturnValue = false;
            }

            return functionReturnValue;
        }

        #endregion
    }
}

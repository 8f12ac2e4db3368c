/*
 * Loads the variable-rate subnetwork demand profile stream into the database, one text line per
 * InterpretSimulatorDataLine call. A header line containing "Nr. Sim." maps each column from index
 * 2 onward to a subnet tag, stores that mapping in m_dictColumnIndexToNodeTag and inserts a node
 * row per column. A line containing "--------" switches to data mode. From then on, each row's
 * cycle number and time are written together with one demand value per mapped column. Both
 * commands are prepared on the first line and share the manager's connection and transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Syvenor.Core;
using Syvenor.Core.Expressions;
using Syvenor.Core.Interfaces;
using Syvenor.Jemnet;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Handler for VariableRateDemandProfiles.
    /// </summary>
    public class ResultsVariableRateDemandProfiles : ResultsBase
    {
        /// <summary>
        /// False until the dashed separator line. Header lines are only recognised before it, and
        /// the flag is not reset here.
        /// </summary>
        protected Boolean m_bDataStarted;

        /// <summary>
        /// OleDb command for data batches.
        /// </summary>
        protected System.Data.OleDb.OleDbCommand m_dbDataCommand = null;

        /// <summary>
        /// Filled from the header row. Data columns without an entry are skipped, so the header
        /// must come before the data.
        /// </summary>
        protected Dictionary<int, int> m_dictColumnIndexToNodeTag = new Dictionary<int, int>();

        /// <summary>
        /// Constructor.
        /// </summary>
        public ResultsVariableRateDemandProfiles()
        {
            m_nStreamNum = SimStreams.Nums.eVariableRateSubnetworkDemandProfiles;
        }

        /// <summary>
        /// Dispose of this object.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
        }

        /// <summary>
        /// Prepare db command.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            // Values are assigned by index below and OleDb binds by position, so the Add order
            // must follow the column list.
            m_dbCommand.CommandText = "INSERT INTO ResultsVariableRateDemandProfiles ([NodeTag], [NodeRef]) VALUES (@NodeTag, @NodeRef)";

            m_dbCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", System.Data.OleDb.OleDbType.Integer);

            m_dbCommand.Prepare();

            // Data rows use a second command on the same connection and transaction.
            m_dbDataCommand = new System.Data.OleDb.OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;

            m_dbDataCommand.CommandText = "INSERT INTO ResultsVariableRateDemandProfilesData ([NodeTag], [CycleNum], [Time], [Demand]) VALUES (@NodeTag, @CycleNum, @Time, @Demand)";

            m_dbDataCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@CycleNum", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@Time", System.Data.OleDb.OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Demand", System.Data.OleDb.OleDbType.Single);

            m_dbDataCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            Boolean bSuccess = true;
            StringArrayList list = null;

            try
            {
                // Setup happens lazily on the first line handled.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!string.IsNullOrWhiteSpace(strLine))
                {
                    if (!m_bDataStarted)
                    {
                        if (strLine.Contains("Nr. Sim."))
                        {
                            list = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                            for (Int32 i=2;i< list.Count;i++)
                            {
                                string strRef = "";
                                string strName = "";

                                // Each header entry is split at the comma into a reference and a
                                // name; only the reference is used afterward.
                                Utils.ExtractSeparatedValues(list[i], ",", ref strRef, ref strName, true);

                                int nDemandNodeTag = 0;
                                int nRef = 0;
                                // A non-numeric reference leaves both nRef and the tag at 0, yet
                                // the column is still mapped and a row is still inserted.
                                if(int.TryParse(strRef, out nRef))
                                {
                                    RetrieveSubnetTagFromReference(nRef, ref nDemandNodeTag);
                                }

                                // Dictionary.Add throws on a repeated column index, so a second
                                // header line would end in the catch and return false.
                                m_dictColumnIndexToNodeTag.Add(i, nDemandNodeTag);

                                m_dbCommand.Parameters[0].Value = nDemandNodeTag;
                                m_dbCommand.Parameters[1].Value = nRef;
                                m_dbCommand.ExecuteNonQuery();
                            }
                        }
                        else if (strLine.Contains("--------"))
                        {
                            m_bDataStarted = true;
                        }
                    }
                    else
                    {
                        list = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        // A row needs at least one value column beyond the cycle number and the
                        // time.
                        if (list.Count > 2)
                        {
                            Int32 nCycleNumber = Utils.FastParseInt(list[0]);
                            Single fTime = Utils.FastParseFloat(list[1]);

                            // For example, entries [3, 12.5, 40, 55] with columns 2 and 3 mapped
                            // give two rows, both with cycle 3 and time 12.5, carrying demand 40
                            // and 55.
                            for (Int32 i = 2; i < list.Count; i++)
                            {
                                if (m_dictColumnIndexToNodeTag.ContainsKey(i))
                                {
                                    int nNodeTag = m_dictColumnIndexToNodeTag[i];
                                    Single fDemandVol = Utils.FastParseFloat(list[i]);

                                    m_dbDataCommand.Parameters[0].Value = nNodeTag;
                                    m_dbDataCommand.Parameters[1].Value = nCycleNumber;
                                    m_dbDataCommand.Parameters[2].Value = fTime;
                                    m_dbDataCommand.Parameters[3].Value = fDemandVol;
                                    m_dbDataCommand.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are traced when tracing is enabled and reported as false. Rows written
                // earlier in the same line remain.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                bSuccess = false;
            }

            return (bSuccess);
        }


        // e.g. "%149, NULL subnet"
        // Parses out '149'
        private string GetRefID(string strField, string strRefID)
        {
            // Returns the trimmed text before the first comma. Without a comma, the passed-in
            // strRefID comes back unchanged.
            int nIndex = strField.IndexOf(",");
            if (nIndex != -1)
            {
                strRefID = strField.Substring(0, nIndex).Trim();
            }
            return strRefID;
        }
    }
}

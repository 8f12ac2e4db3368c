/*
 * Turns the subnet lifecycle log stream from the simulator into database rows, one text line per
 * InterpretSimulatorDataLine call. A header line listing subnet IDs inserts one summary row per
 * subnet with zeroed statistics, and caches a node object for each column in m_listNodes. A line
 * containing "| Life Cycle" sets m_bDataStarted. After that, numeric lifecycle rows insert
 * availability/utilization pairs into the data table, while Average and Std Deviation rows fill in
 * the cached nodes and update their summary rows. The three commands are built lazily on the first
 * line and share the manager's connection and transaction, so lines must arrive in stream order.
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
    /// Handler for SubnetLifecycleLog.
    /// </summary>
    public class ResultsSubnetLifecycleLog : ResultsBase
    {
        /// <summary>
        /// Anything start to happen?
        /// </summary>
        protected Boolean m_bDataStarted;

        /// <summary>
        /// OleDb command for data batches.
        /// </summary>
        protected System.Data.OleDb.OleDbCommand m_dbDataCommand = null;

        /// <summary>
        /// OleDb command for node updates.
        /// </summary>
        protected System.Data.OleDb.OleDbCommand m_dbUpdateNodeCommand = null;

        /// <summary>
        /// Cache of nodes encountered.
        /// </summary>
        protected List<ResultsSubnetLifecycleLogNode> m_listNodes = new List<ResultsSubnetLifecycleLogNode>();

        /// <summary>
        /// Constructor.
        /// </summary>
        public ResultsSubnetLifecycleLog()
        {
            // Tags this handler with the subnet lifecycle stream number.
            m_nStreamNum = SimStreams.Nums.eSubnetLifecycleLog;
        }

        /// <summary>
        /// Dispose of this object.
        /// </summary>
        public override void Dispose()
        {
            // Base resources are released first, then the two extra commands. Nulling them lets a
            // repeated Dispose skip them.
            base.Dispose();

            if (m_dbUpdateNodeCommand != null)
            {
                m_dbUpdateNodeCommand.Dispose();
                m_dbUpdateNodeCommand = null;
            }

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
            // The base call must run first because it supplies m_dbCommand, which is configured
            // below.
            base.PrepareDBCommand();

            m_dbCommand.CommandText = "INSERT INTO ResultsSubnetLifecycleLog ([NodeTag],[NodeRef],[AverageAvail],[AverageUtil],[StdDevAvail],[StdDevUtil])" +
                                      "VALUES (@NodeTag, @NodeRef, @AverageAvail, @AverageUtil, @StdDevAvail,@fStdDevUtil);";

            // OleDb binds parameters by position rather than by name. The Add order must therefore
            // match the VALUES order, and the index-based assignments in
            // InterpretSimulatorDataLine also rely on it.
            m_dbCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", System.Data.OleDb.OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@AverageAvail", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@AverageUtil", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@StdDevAvail", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@fStdDevUtil", System.Data.OleDb.OleDbType.Single);

            m_dbCommand.Prepare();


            // Enlisted in the manager's connection and transaction so its updates are written
            // together with the summary inserts.
            m_dbUpdateNodeCommand = new System.Data.OleDb.OleDbCommand();
            m_dbUpdateNodeCommand.Connection = m_Manager.DBConnection;
            m_dbUpdateNodeCommand.Transaction = m_Manager.DBTransaction;

            m_dbUpdateNodeCommand.CommandText = "UPDATE ResultsSubnetLifecycleLog SET AverageAvail=@AverageAvail, AverageUtil=@AverageUtil, StdDevAvail=@StdDevAvail, StdDevUtil=@StdDevUtil WHERE NodeTag=@NodeTag";

            // The same positional rule applies: indexes 0-3 are the statistics and index 4 is the
            // NodeTag for the WHERE clause.
            m_dbUpdateNodeCommand.Parameters.Add("@AverageAvail", System.Data.OleDb.OleDbType.Single);
            m_dbUpdateNodeCommand.Parameters.Add("@AverageUtil", System.Data.OleDb.OleDbType.Single);
            m_dbUpdateNodeCommand.Parameters.Add("@StdDevAvail", System.Data.OleDb.OleDbType.Single);
            m_dbUpdateNodeCommand.Parameters.Add("@StdDevUtil", System.Data.OleDb.OleDbType.Single);
            m_dbUpdateNodeCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);

            m_dbUpdateNodeCommand.Prepare();


            // Per-lifecycle rows go to a separate data table, keyed by the same NodeTag as the
            // summary row.
            m_dbDataCommand = new System.Data.OleDb.OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;

            m_dbDataCommand.CommandText = "INSERT INTO ResultsSubnetLifecycleLogData ([NodeTag], [Lifecycle], [Availability], [Utilization]) " +
                                      "VALUES (@NodeTag, @Lifecycle, @Availability, @Utilization);";

            m_dbDataCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@Lifecycle", System.Data.OleDb.OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@Availability", System.Data.OleDb.OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Utilization", System.Data.OleDb.OleDbType.Single);

            m_dbDataCommand.Prepare();
        }

        /// <summary>
        /// Interpret simulator data
        /// </summary>
        /// <param name="strLine"></param>
        /// <param name="nStreamNum"></param>
        /// <returns></returns>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            Boolean bSuccess = true;
            StringArrayList list = null;
            ResultsSubnetLifecycleLogNode node = null;

            try
            {
                // Commands are built lazily on the first line, so no database work happens until
                // data arrives.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!string.IsNullOrWhiteSpace(strLine))
                {
                    if (!m_bDataStarted)
                    {
                        // Header entries from index 2 onward each hold a subnet ID; the first two
                        // entries are leading columns, not nodes.
                        if (strLine.Contains("| SubNet ID"))
                        {
                            // Build up table of nodes.
                            list = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                            for (Int32 i = 2; i < list.Count; i++)
                            {
                                Int32 intNodeRef = 0;
                                Utils.ExtractData(list[i], "SubNet ID", "", ref intNodeRef);
                                Int32 intNodeTag = 0;

                                // Maps the simulator's subnet reference to a stored tag;
                                // intNodeTag stays 0 if the lookup leaves it untouched.
                                RetrieveSubnetTagFromReference(intNodeRef, ref intNodeTag);

                                node = new ResultsSubnetLifecycleLogNode();
                                node.NodeTag = intNodeTag;
                                node.NodeRef = intNodeRef;
                                m_listNodes.Add(node);

                                // A summary row with zeroed statistics is inserted now, so the
                                // later UPDATE on NodeTag has a row to change.
                                m_dbCommand.Parameters[0].Value = node.NodeTag;
                                m_dbCommand.Parameters[1].Value = node.NodeRef;
                                m_dbCommand.Parameters[2].Value = 0f;
                                m_dbCommand.Parameters[3].Value = 0f;
                                m_dbCommand.Parameters[4].Value = 0f;
                                m_dbCommand.Parameters[5].Value = 0f;
                                m_dbCommand.ExecuteNonQuery();
                            }
                        }
                        else if (strLine.Contains("| Life Cycle"))
                        {
                            // Header line.. data about to start.
                            m_bDataStarted = true;
                        }
                    }
                    else
                    {
                        // Should only get here after the header line.
                        Int32 intNumExpected = (m_listNodes.Count * 2) + 2;

                        list = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        if (list.Count == intNumExpected)
                        {
                            // Column 1 holds either the lifecycle number or the Average / Std
                            // Deviation label, and that choice decides where the values go.
                            Boolean bAverageLine = (list[1].Contains("Average"));
                            Boolean bStdDeviationLine = (list[1].Contains("Std Deviation"));
                            Int32 intLifecycle = 0;

                            if ((!bAverageLine) && (!bStdDeviationLine))
                            {
                                // Only numeric rows carry a lifecycle number to store; label lines
                                // leave it at 0 and never use it.
                                intLifecycle = Utils.FastParseInt(list[1]);
                            }

                            Single fAvailability = 0;
                            Single fUtilization = 0;

                            for (Int32 i = 2; i < list.Count; i++)
                            {
                                // Integer division pairs columns with nodes: i=2 and 3 map to node
                                // 0, i=4 and 5 to node 1, i=6 and 7 to node 2.
                                int nListIndex = (i - 2) / 2;
                                if ((nListIndex >= 0) && (nListIndex < m_listNodes.Count))
                                {
                                    node = m_listNodes[nListIndex];
                                    if (node != null)
                                    {
                                        Single fQuantity = Utils.FastParseFloat(list[i]);

                                        // Even columns are availability and odd columns are
                                        // utilization, matching the pair order given by the
                                        // header.
                                        Boolean bIsAvailability = (i % 2 == 0);

                                        if ((!bAverageLine) && (!bStdDeviationLine))
                                        {
                                            // Normal line.. could be big.
                                            if (bIsAvailability)
                                            {
                                                // Held until the odd column of the same pair is
                                                // read, since each data row needs both values.
                                                fAvailability = fQuantity;
                                            }
                                            else
                                            {
                                                fUtilization = fQuantity;

                                                // One row is written per node per lifecycle, and
                                                // only after that node's utilization has been read.
                                                m_dbDataCommand.Parameters[0].Value = node.NodeTag;
                                                m_dbDataCommand.Parameters[1].Value = intLifecycle;
                                                m_dbDataCommand.Parameters[2].Value = fAvailability;
                                                m_dbDataCommand.Parameters[3].Value = fUtilization;
                                                m_dbDataCommand.ExecuteNonQuery();
                                            }
                                        }
                                        else if (bAverageLine)
                                        {
                                            if (bIsAvailability)
                                            {
                                                // The average availability is only stored here; it
                                                // reaches the database with the utilization update
                                                // that follows in the same pair.
                                                node.AverageAvail = fQuantity;
                                            }
                                            else
                                            {
                                                node.AverageUtil = fQuantity;

                                                // All four statistics are sent on each update. The
                                                // StdDev values are whatever the node holds, which
                                                // is zero until a Std Deviation line has been read.
                                                m_dbUpdateNodeCommand.Parameters[0].Value = node.AverageAvail;
                                                m_dbUpdateNodeCommand.Parameters[1].Value = node.AverageUtil;
                                                m_dbUpdateNodeCommand.Parameters[2].Value = node.StdDevAvail;
                                                m_dbUpdateNodeCommand.Parameters[3].Value = node.StdDevUtil;
                                                m_dbUpdateNodeCommand.Parameters[4].Value = node.NodeTag;
                                                m_dbUpdateNodeCommand.ExecuteNonQuery();
                                            }
                                        }
                                        else
                                        {
                                            if (bIsAvailability)
                                            {
                                                // Stored on the node until the matching utilization
                                                // column triggers the update.
                                                node.StdDevAvail = fQuantity;
                                            }
                                            else
                                            {
                                                node.StdDevUtil = fQuantity;

                                                // The same full-row update, now carrying back the
                                                // averages stored from an earlier Average line.
                                                m_dbUpdateNodeCommand.Parameters[0].Value = node.AverageAvail;
                                                m_dbUpdateNodeCommand.Parameters[1].Value = node.AverageUtil;
                                                m_dbUpdateNodeCommand.Parameters[2].Value = node.StdDevAvail;
                                                m_dbUpdateNodeCommand.Parameters[3].Value = node.StdDevUtil;
                                                m_dbUpdateNodeCommand.Parameters[4].Value = node.NodeTag;
                                                m_dbUpdateNodeCommand.ExecuteNonQuery();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure partway through a line is traced when error tracing is on and
                // reported as false. Rows already executed for this line are not undone here.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                bSuccess = false;
            }

            return (bSuccess);
        }
    }
}

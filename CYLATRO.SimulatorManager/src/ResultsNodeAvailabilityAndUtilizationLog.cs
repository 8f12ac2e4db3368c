/*
 * Reads a simulator log of subnet availability and utilisation tables line by line and stores the
 * results in two database tables. Commands are prepared on the first call. Header lines set the
 * iteration and table mode, and the "Time" line maps each column to a node and records the node. A
 * dashed line then switches to data parsing. Availability rows are buffered in listNodes, and each
 * utilisation row is matched to its buffered entry by node tag and time and written as one
 * combined row, so a utilisation table must follow the availability table of its iteration.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Class for results of a Nodal Availability and Utilization Log.
    /// </summary>
    public class ResultsNodeAvailabilityAndUtilizationLog : ResultsBase
    {
        /// <summary>
        /// Set by the first dashed line and never reset here, so the column map built from the
        /// first "Time" line serves every later table.
        /// </summary>
        protected bool m_bDataStarted;

        /// <summary>
        /// Iteration number from the latest AVAILABILITY or UTILISATION heading, written to the
        /// CycleNum column.
        /// </summary>
        protected short m_nCycleNum;

        /// <summary>
        /// Exactly one of these two flags is set by each heading; it decides whether data rows are
        /// buffered or matched and written.
        /// </summary>
        private bool m_bIsAvailability;

        private bool m_bIsUtilization;

        /// <summary>
        /// Inserts the combined per-node data rows; owned by this instance and released in Dispose.
        /// </summary>
        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// Maps a field index of a split row (1 upward, since field 0 is the time) to the node tag
        /// of that column.
        /// </summary>
        protected Dictionary<int, int> m_dictColumnIndexToNodeTag = new Dictionary<int, int>();
        /// <summary>
        /// Availability values waiting for the utilisation value with the same node tag and time.
        /// </summary>
        protected List<ResultsNodeAvailabilityAndUtilizationNode> listNodes = new List<ResultsNodeAvailabilityAndUtilizationNode>();
       
        /////////////////////////////////////////////////////////////////////////
        // METHODS (PUBLIC)
        /////////////////////////////////////////////////////////////////////////
        #region Methods (Public)

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ResultsNodeAvailabilityAndUtilizationLog() : base()
        {
            m_nStreamNum = SimStreams.Nums.eNodeAvailabilityAndUtilizationLog;
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public override void Dispose()
        {
            // Nulling the command after disposal keeps a repeated Dispose from disposing it twice.
            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// Add node results to the collection.
        /// </summary>
        public void AddNodeData(int tagNode,  float fTime, float fAvailability, float fUtilization)
        {
            // Appends without checking for duplicates, so a later Find returns the earliest
            // matching entry.
            listNodes.Add(new ResultsNodeAvailabilityAndUtilizationNode
            {
                NodeTag = tagNode,
                Time = fTime,
                Availability = fAvailability,
                Utilization = fUtilization
            });
        }

        /// <summary>
        /// Prepares the DB commands.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            // This is where the stream specific results are inserted.
            // The base class prepares and populates the ResultsStreams table.
            // See CYLATRO.SimulatorManager.ResultsBase.StreamDataFunction().
            base.PrepareDBCommand();
            // ResultsNodeAvailability
            m_dbCommand.CommandText = "INSERT INTO ResultsNodeAvailabilityAndUtilizationLog ([NodeTag],[NodeRef])VALUES (@NodeTag, @NodeRef);";
            // Values are assigned by index 0 and 1 later, so the parameter order must match the
            // VALUES list.
            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);
            m_dbCommand.Prepare();

            // Uses the manager's connection and transaction, so data rows are written in the same
            // transaction as the node rows.
            m_dbDataCommand = new OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsNodeAvailabilityAndUtilizationLogData ([NodeTag], [CycleNum], [Time], [Availability], [Utilization]) VALUES (@NodeTag, @CycleNum, @Time, @Availability, @Utilization);";
            m_dbDataCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            // SmallInt matches the short m_nCycleNum, and the three Single columns take the parsed
            // float values.
            m_dbDataCommand.Parameters.Add("@CycleNum", OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@Time", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Availability", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Utilization", OleDbType.Single);
            m_dbDataCommand.Prepare();
        }

        /// <summary>
        /// Interpret simulator output and store it in the database.
        /// </summary>
        /// <param name="strLine">line of simulator output</param>
        /// <returns>True if results were successfully interpretted, false otherwise.</returns>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            // Becomes false only when an exception is caught.
            bool bResult = true;
            StringArrayList nodeResults = null;
            short nIterationNum = 0;
            try
            {
                // Preparation is lazy, on the first line interpreted.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                } 

                // Only Process if the line of data we are looking at isn't null or empty.
                if (!string.IsNullOrWhiteSpace(strLine))
                {
                    // Process the header.
                    if (!m_bDataStarted)
                    {
                        if (strLine.Contains("AVAILABILITY")) 
                        {
                            // The number after the heading text becomes the cycle number, e.g.
                            // "AVAILABILITY for Iteration 3" gives 3.
                            Utils.ExtractData(strLine, "AVAILABILITY for Iteration", "", ref nIterationNum);
                            m_nCycleNum = nIterationNum;
                            m_bIsAvailability = true;
                            m_bIsUtilization = false;
                        }
                        else if (strLine.Contains("UTILISATION"))
                        {
                            Utils.ExtractData(strLine, "UTILISATION for Iteration", "", ref nIterationNum);
                            m_nCycleNum = nIterationNum;
                            m_bIsUtilization = true;
                            m_bIsAvailability = false;
                        }
                        else if (strLine.Contains("Time"))
                        {
                            // Field 0 is the time column, so node columns are read from index 1.
                            // For "Time | SubNet 4 | SubNet 7", subnet 4 maps to index 1, subnet 7
                            // maps to index 2, and two node rows are inserted.
                            nodeResults = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                            for (int i = 1; i < nodeResults.Count; i++)
                            {
                                int nNodeRef = 0;
                                int nNodeTag = 0;
                                Utils.ExtractData(nodeResults[i], "SubNet", "", ref nNodeRef);
                                // Converts the subnet reference read from the column heading into
                                // the node tag used as the key in both tables.
                                RetrieveTagFromReference(nNodeRef, Syvenor.HierTypeConstants.kHIERTYPE_SUBNET, ref nNodeTag, false);
                                // A second "Time" line before the dashed line would repeat an
                                // index, so Add throws and the catch returns false.
                                m_dictColumnIndexToNodeTag.Add(i, nNodeTag);
                                m_dbCommand.Parameters[0].Value = nNodeTag;
                                m_dbCommand.Parameters[1].Value = nNodeRef;
                                m_dbCommand.ExecuteNonQuery();
                            }
                        }
                        else if (strLine.Contains("--------------"))
                        {
                            // From here on, dashed separator lines are skipped and every other
                            // line is read as a heading or a data row.
                            m_bDataStarted = true;
                        }
                    }
                    // Header processed. Extract Summary Results. 
                    else if (!strLine.Contains("---------------"))
                    {
                        if (strLine.Contains("AVAILABILITY"))
                        {
                            Utils.ExtractData(strLine, "AVAILABILITY for Iteration", "", ref nIterationNum);
                            m_nCycleNum = nIterationNum;
                            // Clearing the buffer at each new availability table keeps utilisation
                            // rows from matching values of an earlier iteration.
                            listNodes.Clear();
                            m_bIsAvailability = true;
                            m_bIsUtilization = false;
                        }
                        else if (strLine.Contains("UTILISATION"))
                        {
                            // The buffer is kept here, because the utilisation rows need the
                            // availability values just read.
                            Utils.ExtractData(strLine, "UTILISATION for Iteration", "", ref nIterationNum);
                            m_nCycleNum = nIterationNum;
                            m_bIsUtilization = true;
                            m_bIsAvailability = false;
                        }
                        else if (!strLine.Contains("Time"))
                        {
                            // A valid row has one time field plus one field per node, e.g. three
                            // fields for two nodes; rows of any other width are ignored.
                            int nCountShouldBe = m_dictColumnIndexToNodeTag.Count + 1;

                            nodeResults = Utils.ExtractDelimitedStrings(strLine, '|', true, true);

                            if (nodeResults.Count == nCountShouldBe)
                            {
                                float fTime = 0;
                                float fAvailability = 0;
                                float fUtilization = 0;
                                int nNodeTag = 0;
                                ResultsNodeAvailabilityAndUtilizationNode node = new ResultsNodeAvailabilityAndUtilizationNode();

                                // The time in field 0 applies to every node value in this row.
                                fTime = Utils.FastParseFloat(nodeResults[0]);

                                for (int i = 1; i < nodeResults.Count; i++)
                                {
                                    if (m_dictColumnIndexToNodeTag.ContainsKey(i))
                                    {
                                        nNodeTag = m_dictColumnIndexToNodeTag[i];

                                        if (m_bIsAvailability)                            
                                        {

                                            // In availability mode fUtilization stays 0; the real
                                            // value arrives with the matching utilisation row.
                                            fAvailability = Utils.FastParseFloat(nodeResults[i]);
                                            node.NodeTag = nNodeTag;
                                            node.Time = fTime;
                                            node.Availability = fAvailability;
                                            node.Utilization = fUtilization;
                                            AddNodeData(nNodeTag, fTime,  fAvailability, fUtilization);
                                        }
                                        else if (m_bIsUtilization)
                                        {
                                            // The utilisation value of this node at this time, to
                                            // be combined with its buffered availability.
                                            fUtilization = Utils.FastParseFloat(nodeResults[i]);

                                            ResultsNodeAvailabilityAndUtilizationNode resNodeAvailabilityAndUtilization = new ResultsNodeAvailabilityAndUtilizationNode();
                                            // Uses exact float equality, so both tables must give
                                            // the same time text for a match; if nothing matches,
                                            // no row is written.
                                            resNodeAvailabilityAndUtilization = listNodes.Find(s => s.NodeTag == nNodeTag && s.Time == fTime);
                                            if (resNodeAvailabilityAndUtilization != null)
                                            {
                                                m_dbDataCommand.Parameters[0].Value = resNodeAvailabilityAndUtilization.NodeTag;
                                                // The cycle number comes from the utilisation
                                                // heading, not from the availability heading.
                                                m_dbDataCommand.Parameters[1].Value = m_nCycleNum;
                                                m_dbDataCommand.Parameters[2].Value = resNodeAvailabilityAndUtilization.Time;
                                                m_dbDataCommand.Parameters[3].Value = resNodeAvailabilityAndUtilization.Availability;
                                                m_dbDataCommand.Parameters[4].Value = fUtilization;
                                                m_dbDataCommand.ExecuteNonQuery();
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
                // Errors are traced only when the trace switch allows it. Rows already inserted
                // for this line stay in the transaction, and the rest of the line is skipped.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
                bResult = false;
            }

            return bResult;
        }
        #endregion
    } // class
} // namespace

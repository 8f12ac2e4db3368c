/*
 * Turns the buffer level management lifecycle table of the simulator output into database rows,
 * one line per call. A structure line builds an in-memory list of nodes, one per column, with IDs
 * counting up from 1. The Action line then inserts one header row per node with zeroed statistics.
 * After the Life Cycle header every line is data: numbered lifecycle rows insert child rows keyed
 * by the node ID, and the Average and Std Deviation rows update the header rows' statistics in
 * place. The node list and the started flag persist across calls, so lines must arrive in file
 * order.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.Linq;

namespace CYLATRO.SimulatorManager
{
    using Boolean = System.Boolean;
    using Diagnostics = System.Diagnostics;
    using Exception = System.Exception;
    using List_ResultsShippingLevelNode = System.Collections.Generic.List<CYLATRO.SimulatorManager.ResultsBufferLevelManagementLifecycleLogNode>;

    /// <summary>
    /// output stream data class
    /// </summary>
    public class ResultsBufferLevelManagementLifecycleLogNode
    {
        /// <summary>
        /// Text from this node's column in the Action line; it stays empty until that line is read.
        /// </summary>
        protected String m_strAction = "";


        /// <summary>
        /// Column position from the structure line, starting at 1. It is the key for the UPDATE of
        /// this node's header row and becomes ParentID of its lifecycle data rows.
        /// </summary>
        protected Int16 m_nID = 0;

        /// <summary>
        /// Tag first taken from the bracketed text of the column, then possibly replaced by
        /// RetrieveSubnetTagFromReference.
        /// </summary>
        protected Int32 m_tagNode = 0;

        protected Int32 m_nNodeRef = 0;

        /// <summary>
        /// Shipment number from the last word of the column; a parsed value of 0 is stored as 1.
        /// </summary>
        protected Int16 m_nShipNr = 0;

        /// <summary>
        /// Filled from the Average row. It is kept here because a later Std Deviation update
        /// rewrites all four statistic columns and must send the average back unchanged.
        /// </summary>
        protected Single m_fAvgNrOcc = 0.0F;

        protected Single m_fAvgDur = 0.0F;

        /// <summary>
        /// Filled from the Std Deviation row and held on the node for the same reason as the
        /// averages, since either row's update writes all four statistics.
        /// </summary>
        protected Single m_fStdDevNrOcc = 0.0F;

        protected Single m_fStdDevDur = 0.0F;

        public Int16 ID
        {
            get { return this.m_nID; }
            set { this.m_nID = value; }
        } // ID

        public Int32 NodeTag
        {
            get { return this.m_tagNode; }
            set { this.m_tagNode = value; }
        } // NodeTag

        public Int32 NodeRef
        {
            get { return this.m_nNodeRef; }
            set { this.m_nNodeRef = value; }
        } // NodeRef

        public Int16 ShipNr
        {
            get { return this.m_nShipNr; }
            set { this.m_nShipNr = value; }
        } // ShipNr

        public String Action
        {
            get { return this.m_strAction; }
            set { this.m_strAction = value; }
        } // Action

        public Single AvgNrOcc
        {
            get { return this.m_fAvgNrOcc; }
            set { this.m_fAvgNrOcc = value; }
        } // AvgNrOcc

        public Single AvgDur
        {
            get { return this.m_fAvgDur; }
            set { this.m_fAvgDur = value; }
        } // AvgDur

        public Single StdDevNrOcc
        {
            get { return this.m_fStdDevNrOcc; }
            set { this.m_fStdDevNrOcc = value; }
        } // StdDevNrOcc

        public Single StdDevDur
        {
            get { return this.m_fStdDevDur; }
            set { this.m_fStdDevDur = value; }
        } // StdDevDur


    } // ResultsBufferLevelManagementLifecycleLogNode

    /// <summary>
    /// output stream data class
    /// </summary>
    public class ResultsBufferLevelManagementLifecycleLog : ResultsBase
    {
        /// <summary>
        /// Set once the Life Cycle header is seen. Nothing here sets it back, so from then on every
        /// non-blank line is parsed as data.
        /// </summary>
        protected Boolean m_bDataStarted = false;
        /// <summary>
        /// Inserts one row per node per numbered lifecycle into the Data table.
        /// </summary>
        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// Rewrites the four statistic columns of a node's header row, found by its ID.
        /// </summary>
        protected OleDbCommand m_dbUpdateNodeCommand;

        /// <summary>
        /// Nodes in column order: index k matches the kth structure column and the kth pair of data
        /// columns. The list persists across calls.
        /// </summary>
        protected List_ResultsShippingLevelNode m_listNodes = new List_ResultsShippingLevelNode();

        /// <summary>
        /// constructor
        /// </summary>
        public ResultsBufferLevelManagementLifecycleLog()
        {
            m_nStreamNum = SimStreams.Nums.eBufferLevelManagementLifecycleLog;
        }

        /// <summary>
        /// clean up
        /// </summary>
        public override void Dispose()
        {
            // The base is disposed first; the two extra commands are then released and nulled so a
            // second Dispose skips them.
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
        } // Dispose()

        protected override void PrepareDBCommand()
        {
            // The base call must come first because the lines below set text and parameters on
            // m_dbCommand.
            base.PrepareDBCommand();

            m_dbCommand.CommandText = "INSERT INTO ResultsBufferLevelManagementLifecycleLog " +
                "([ID], [NodeTag],[NodeRef],[ShipNr],[AverageNrOccasions],[AverageDuration],[StdDevNrOccasions],[StdDevDuration], [Action])" +
                "VALUES (@ID, @NodeTag, @NodeRef, @ShipNr, @AverageNrOccasions, @AverageDuration, @StdDevNrOccasions," +
                "@StdDevDuration, @Action);";

            // OleDb binds parameters by position, so these Add calls follow the placeholder order
            // in the INSERT. InterpretSimulatorDataLine sets them by index 0 to 8 in the same
            // order.
            m_dbCommand.Parameters.Add("@ID", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@ShipNr", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@AverageNrOccasions", OleDbType.Single);
            m_dbCommand.Parameters.Add("@AverageDuration", OleDbType.Single);
            m_dbCommand.Parameters.Add("@StdDevNrOccasions", OleDbType.Single);
            m_dbCommand.Parameters.Add("@StdDevDuration", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Action", OleDbType.BSTR);
            m_dbCommand.Prepare();

            m_dbUpdateNodeCommand = new OleDbCommand();
            // Both extra commands use the manager's connection and transaction, so their writes
            // run inside the same transaction as the manager's other work.
            m_dbUpdateNodeCommand.Connection = m_Manager.DBConnection;
            m_dbUpdateNodeCommand.Transaction = m_Manager.DBTransaction;
            m_dbUpdateNodeCommand.CommandText = "UPDATE ResultsBufferLevelManagementLifecycleLog " +
              "SET AverageNrOccasions=@AverageNrOccasions, AverageDuration=@AverageDuration, StdDevNrOccasions=@StdDevNrOccasions, StdDevDuration=@StdDevDuration " +
              "WHERE ID=@ID";
            m_dbUpdateNodeCommand.Parameters.Add("@AverageNrOccasions", OleDbType.Single);
            m_dbUpdateNodeCommand.Parameters.Add("@AverageDuration", OleDbType.Single);
            m_dbUpdateNodeCommand.Parameters.Add("@StdDevNrOccasions", OleDbType.Single);
            m_dbUpdateNodeCommand.Parameters.Add("@StdDevDuration", OleDbType.Single);
            // @ID is added last because it is the last placeholder in the UPDATE text; index 4 is
            // used for it below.
            m_dbUpdateNodeCommand.Parameters.Add("@ID", OleDbType.SmallInt);
            m_dbUpdateNodeCommand.Prepare();

            m_dbDataCommand = new OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsBufferLevelManagementLifecycleLogData " +
              "([ParentID], [Lifecycle], [NrOccasions], [Duration]) " +
              "VALUES (@ParentID, @Lifecycle, @NrOccasions, @Duration);";
            // ParentID receives the node ID, which links each data row to a header row.
            m_dbDataCommand.Parameters.Add("@ParentID", OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@Lifecycle", OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@NrOccasions", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Duration", OleDbType.Single);
            m_dbDataCommand.Prepare();
        }

        // Insert the level results list into the database
        // Parse the buffer level results portion of the results file and write data to DB
        public override Boolean InterpretSimulatorDataLine(String strLine, int? nStreamNum = null)
        {
            // False is returned only when an exception is caught below.
            Boolean bRet = true;
            StringArrayList data = null;
            ResultsBufferLevelManagementLifecycleLogNode Node = null;
            // This is local and reset to 1 on each call, so the nodes from one structure line get
            // IDs 1, 2, 3 and so on in column order.
            Int16 nId = 1;

            try
            {
                // The commands are prepared lazily, on the first line passed in.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                } // if

                // Blank or whitespace-only lines are ignored in both phases.
                if (string.IsNullOrWhiteSpace(strLine) == false)
                {
                    if (m_bDataStarted == false)
                    {
                        // Before the Life Cycle header, any line containing the character 1 is
                        // treated as the structure line. The checks run in this order, so such a
                        // line never reaches the Action or Life Cycle tests.
                        if (strLine.Contains("1"))
                        {
                            // Structure line: one column per structure/shipment pair
                            data = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                            // Fields from index 2 on are structure columns, and each one yields a
                            // node.
                            for (int i = 2; i < data.Count; i++)
                            {
                                // The shipment number is the last word of the column
                                StringArrayList words = Utils.ExtractDelimitedStrings(data[i].ToString(), ' ', true, true);
                                Int16 nShipNr = (Int16)Utils.FastParseInt(words[words.Count - 1]);
                                if (nShipNr == 0)
                                {
                                    nShipNr = 1;
                                } // if

                                // The node text is the column with its last word cut off the end.
                                // For a column of 20 characters ending in the word 3, the first 19
                                // characters are kept.
                                int nShipLength = words[words.Count - 1].Length;
                                int nColumnLength = data[i].Length;
                                String strNode = data[i].Substring(0, nColumnLength - nShipLength);

                                int nNodeRef = 0;
                                int nNodeTag = 0;
                                // The bracketed tag and ref are read from the node text. The ref
                                // then goes to RetrieveSubnetTagFromReference, which may replace
                                // the tag; its result is not checked, so the node is added either
                                // way.
                                ExtractBracketedNodeTagAndRef(strNode, out nNodeTag, out nNodeRef);
                                RetrieveSubnetTagFromReference(nNodeRef, ref nNodeTag);

                                Node = new ResultsBufferLevelManagementLifecycleLogNode();
                                // The post-increment gives this node the current ID and advances
                                // it for the next column.
                                Node.ID = nId++;
                                Node.NodeTag = nNodeTag;
                                Node.NodeRef = nNodeRef;
                                Node.ShipNr = nShipNr;
                                m_listNodes.Add(Node);
                            } // for
                        } // if
                        else if (strLine.Contains(("| Action")))
                        {
                            // Action column k is paired with node k from the structure line, so
                            // that line must be read first.
                            data = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                            // The external results parser expects to see an action (typically 'start')
                            //  for each structure/ship tuple
                            // Insert all the actions the simulator writes
                            for (int i = 2; i < data.Count; i++)
                            {
                                Node = m_listNodes[i - 2];
                                if (Node != null)
                                {
                                    Node.Action = data[i];

                                    // Each header row is inserted now with its ID, tag, ref,
                                    // shipment and action. The four statistics start at zero and
                                    // are overwritten later by the Average and Std Deviation
                                    // updates.
                                    m_dbCommand.Parameters[0].Value = Node.ID;
                                    m_dbCommand.Parameters[1].Value = Node.NodeTag;
                                    m_dbCommand.Parameters[2].Value = Node.NodeRef;
                                    m_dbCommand.Parameters[3].Value = Node.ShipNr;
                                    m_dbCommand.Parameters[4].Value = 0.0F; //average  Number Of Occasions
                                    m_dbCommand.Parameters[5].Value = 0.0F;//average  Duration
                                    m_dbCommand.Parameters[6].Value = 0.0F; //standard deviation Number Of Occasions 
                                    m_dbCommand.Parameters[7].Value = 0.0F; //Standard Deviation Duration
                                    m_dbCommand.Parameters[8].Value = Node.Action;
                                    m_dbCommand.ExecuteNonQuery();
                                } // if
                            } // for
                        } // else if
                        else if (strLine.Contains(("| Life Cycle")))
                        {
                            // The header stores nothing itself; it only switches all later lines
                            // to the data branch.
                            m_bDataStarted = true;
                        } // else if
                    }
                    else
                    {
                        // Each structure has a pair of columns: number of occasions and duration
                        int nExpectedFields = m_listNodes.Count * 2 + 2;
                        data = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        // Lines with any other field count are skipped without error. With 3
                        // nodes, a data line must split into 3 * 2 + 2 = 8 fields.
                        if (data.Count == nExpectedFields)
                        {
                            // The second field labels the row: an Average row, a Std Deviation
                            // row, or otherwise a lifecycle number.
                            Boolean bAverage = data[1].Contains("Average");
                            Boolean bStdDeviation = data[1].Contains("Std Deviation");

                            int nLifecycle = 0;
                            if (!bAverage && !bStdDeviation)
                            {
                                // Only plain lifecycle rows parse the label as a number; the
                                // summary rows keep nLifecycle at 0.
                                nLifecycle = Utils.FastParseInt(data[1]);
                            } // if

                            // Declared outside the loop so the occasions value read in an even
                            // column is still there when the following odd column completes the
                            // pair.
                            Single fNrOccasions = 0.0F;
                            Single fDuration = 0.0F;

                            for (int i = 2; i < data.Count; i++)
                            {
                                // There are two columns per node: i = 2 and 3 map to node 0, i = 4
                                // and 5 to node 1, and so on.
                                int nNodeIndex = (i - 2) / 2;
                                if (nNodeIndex >= 0 && nNodeIndex < m_listNodes.Count)
                                {
                                    Node = m_listNodes[nNodeIndex];
                                    if (Node != null)
                                    {
                                        Single fValue = Utils.FastParseFloat(data[i]);
                                        // Even indexes are occasions columns and odd indexes are
                                        // duration columns, matching the pair layout that starts
                                        // at index 2.
                                        Boolean bOccasionsColumn = (i % 2 == 0);

                                        if (!bAverage && !bStdDeviation)
                                        {
                                            if (bOccasionsColumn)
                                            {
                                                fNrOccasions = fValue;
                                            }
                                            else
                                            {
                                                // The duration column closes the pair, so one data
                                                // row per node per lifecycle is inserted here with
                                                // both values.
                                                fDuration = fValue;

                                                m_dbDataCommand.Parameters[0].Value = Node.ID;
                                                m_dbDataCommand.Parameters[1].Value = nLifecycle;
                                                m_dbDataCommand.Parameters[2].Value = fNrOccasions;
                                                m_dbDataCommand.Parameters[3].Value = fDuration;
                                                m_dbDataCommand.ExecuteNonQuery();
                                            } // else
                                        } // if
                                        else if (bAverage)
                                        {
                                            // Only the duration column writes to the database; the
                                            // occasions value is held on the node until then.
                                            if (bOccasionsColumn)
                                            {
                                                Node.AvgNrOcc = fValue;
                                            }
                                            else
                                            {
                                                Node.AvgDur = fValue;

                                                // All four statistics are written, so the standard
                                                // deviations already on the node are sent along
                                                // unchanged. They are zero if their row has not been
                                                // read yet.
                                                m_dbUpdateNodeCommand.Parameters[0].Value = Node.AvgNrOcc;
                                                m_dbUpdateNodeCommand.Parameters[1].Value = Node.AvgDur;
                                                m_dbUpdateNodeCommand.Parameters[2].Value = Node.StdDevNrOcc;
                                                m_dbUpdateNodeCommand.Parameters[3].Value = Node.StdDevDur;
                                                m_dbUpdateNodeCommand.Parameters[4].Value = Node.ID;
                                                m_dbUpdateNodeCommand.ExecuteNonQuery();
                                            } // else
                                        } // else if
                                        else if (bOccasionsColumn)
                                        {
                                            Node.StdDevNrOcc = fValue;
                                        } // else if
                                        else
                                        {
                                            // Same update as for the Average row; the averages
                                            // stored on the node keep their values in the header
                                            // row.
                                            Node.StdDevDur = fValue;

                                            m_dbUpdateNodeCommand.Parameters[0].Value = Node.AvgNrOcc;
                                            m_dbUpdateNodeCommand.Parameters[1].Value = Node.AvgDur;
                                            m_dbUpdateNodeCommand.Parameters[2].Value = Node.StdDevNrOcc;
                                            m_dbUpdateNodeCommand.Parameters[3].Value = Node.StdDevDur;
                                            m_dbUpdateNodeCommand.Parameters[4].Value = Node.ID;
                                            m_dbUpdateNodeCommand.ExecuteNonQuery();
                                        } // else
                                    } // if
                                } // if
                            } // for
                        } // if
                    }
                } // if
            } // try
            catch (Exception Ex)
            {
                // Errors are traced only when the trace switch enables the error level. The method
                // then reports failure but keeps the node list and phase flag for later lines.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(Ex.Message + Ex.StackTrace);
                }
                bRet = false;
            } // catch

            return bRet;
        } // InterpretSimulatorDataLine()

    } // ResultsBufferLevelManagementLifecycleLog
} // using

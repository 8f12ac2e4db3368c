/*
 * Reads the node production-rate diary stream with a three-state reader: subnet count, then one
 * node row per subnet line, then per-cycle event records. Each change of time writes a time-step
 * row. Node volumes are buffered and only changed ones are flushed to
 * ResultsProductionRateDiaryNodeVolumes when time moves on. For the first configured detail
 * cycles, full events go to a table or, with blob output on, to an in-memory byte stream, and
 * event descriptions are deduplicated through an ID table. SimulatorFinishedCleanUp must run after
 * the last line to flush the final volumes and write the stream.
 */
using System;
using System.Collections.Generic;

using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Syvenor.Core;
using Syvenor.Core.SimulationControllerInfo;

namespace CYLATRO.SimulatorManager
{
    public class ResultsNodeProductionRateDiary : ResultsBase
    {
        public ResultsNodeProductionRateDiary()
        {
            m_nStreamNum = SimStreams.Nums.eLogNodeProdRateDiary;
        }

        /// <summary>
        /// The cycle from the latest '  Sim Nr' line. It stays 0 until the first such line, which
        /// lets that first header skip the volume flush.
        /// </summary>
        protected int m_nCycleNumber;
        /// <summary>
        /// The subnet count read from the 'Nr. SubNets' line. It decides when node reading ends,
        /// the expected data field count and the size of the volume lists.
        /// </summary>
        protected int m_nNumNodes;

        /// <summary>
        /// States advance in declaration order and never go back within one object.
        /// </summary>
        private enum ReadStatus { eAwaitingNumNodes, eAwaitingNodeInfo, eProcessingData };

        private ReadStatus m_readStatus;

        /// <summary>
        /// The tag of each stored subnet, in reading order. Its count gives the next 1-based node
        /// ID and signals when all m_nNumNodes nodes have been read.
        /// </summary>
        protected List<int> m_nodeTags = new List<int>();

        /// <summary>
        /// Maps each event description to its ID, so each distinct text is inserted into the
        /// descriptions table only once.
        /// </summary>
        protected Dictionary<string, int> m_dictDescriptions = new Dictionary<string, int>();

        protected OleDbCommand m_dbNodeCommand;

        protected OleDbCommand m_dbNodeVolsCommand;

        protected OleDbCommand m_dbFullCommand;

        protected OleDbCommand m_dbDescriptionCommand;

        /// <summary>
        /// Five fixed fields (record number, time, subnet reference, status, description) plus one
        /// volume per node.
        /// </summary>
        protected int m_nExpectedNumDataFields;

        /// <summary>
        /// Description IDs start at 1 and increase by one for each new description.
        /// </summary>
        protected int m_nNextDescriptionID = 1;

        /// <summary>
        /// The number of leading cycles whose full event detail is stored. It keeps 0, so no detail
        /// is stored, when the configuration data is absent.
        /// </summary>
        protected int m_nStoreNumCyclesOfDetail;

        /// <summary>
        /// The time last written to the time-step table; -1 means nothing has been written yet in
        /// this cycle.
        /// </summary>
        protected float m_fLastTimeClockStepCommited = -1;
        /// <summary>
        /// The time that pending volumes are stamped with when flushed; -1 means the cycle has no
        /// record yet.
        /// </summary>
        protected float m_fLastCommitedTimeStep = -1;
        protected float m_fCurrentTime = -1;

        /// <summary>
        /// Both lists are refilled with float.MinValue at each cycle header. A node's volume is
        /// therefore written only once a value has been read for it that differs from the last
        /// written one.
        /// </summary>
        protected List<float> m_listLastCommitedVolumes = new List<float>();
        protected List<float> m_listCurrentVolumes = new List<float>();

        /// <summary>
        /// Created only when detail cycles are configured and blob output is on. It begins with a
        /// 16-bit value of 1 and grows for the whole run.
        /// </summary>
        protected MemoryStream m_stream;

        /// <summary>
        /// The null checks let Dispose run before PrepareDBCommand has been called, or run more
        /// than once.
        /// </summary>
        public override void Dispose()
        {

            base.Dispose();
            if(m_dbNodeCommand != null)
            {
                m_dbNodeCommand.Dispose();
                m_dbNodeCommand = null;
            }

            if(m_dbNodeVolsCommand != null)
            {
                m_dbNodeVolsCommand.Dispose();
                m_dbNodeVolsCommand = null;
            }

            if(m_dbFullCommand != null)
            {
                m_dbFullCommand.Dispose();
                m_dbFullCommand = null;
            }

            if (m_dbDescriptionCommand != null)
            {
                m_dbDescriptionCommand.Dispose();
                m_dbDescriptionCommand = null;
            }

            if(m_stream !=null)
            {
                m_stream.Close();
                m_stream = null;
            }
        }

        /// <summary>
        /// Builds four more prepared inserts on the manager's connection and transaction, and
        /// reuses the base m_dbCommand for time steps. All of them must exist before any line is
        /// processed, which is why InterpretSimulatorDataLine calls this on its first line.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();


            m_dbCommand.CommandText = "INSERT INTO ResultsProductionRateDiaryAnimationTimeSteps ([CycleNum],[TimeStep])" +
                "VALUES (@CycleNum, @TimeStep);";

            m_dbCommand.Parameters.Add("@CycleNum", OleDbType.SmallInt); //0
            m_dbCommand.Parameters.Add("@TimeStep", OleDbType.Single); //1
            m_dbCommand.Prepare();

            m_dbNodeCommand = new OleDbCommand();
            m_dbNodeCommand.Connection = m_Manager.DBConnection;
            m_dbNodeCommand.Transaction = m_Manager.DBTransaction;
            m_dbNodeCommand.CommandText = "INSERT INTO ResultsProductionRateDiaryNode ([ID], [NodeTag], [NodeRef], [Capacity], [Units], [Description]) " +
                "VALUES (@ID, @NodeTag, @NodeRef, @Capacity, @Units,  @Description);";

            m_dbNodeCommand.Parameters.Add("@ID", OleDbType.SmallInt); //0
            m_dbNodeCommand.Parameters.Add("@NodeTag", OleDbType.Integer); //1
            m_dbNodeCommand.Parameters.Add("@NodeRef", OleDbType.Integer); //2
            m_dbNodeCommand.Parameters.Add("@Capacity", OleDbType.Single); //3
            m_dbNodeCommand.Parameters.Add("@Units", OleDbType.BSTR); //4
            m_dbNodeCommand.Parameters.Add("@Description", OleDbType.BSTR); //5
            m_dbNodeCommand.Prepare();

            m_dbNodeVolsCommand = new OleDbCommand();
            m_dbNodeVolsCommand.Connection = m_Manager.DBConnection;
            m_dbNodeVolsCommand.Transaction = m_Manager.DBTransaction;
            m_dbNodeVolsCommand.CommandText = "INSERT INTO ResultsProductionRateDiaryNodeVolumes ([CycleNum], [ParentID], [Time], [Volume]) " +
                "VALUES (@CycleNum, @ParentID, @Time, @Volume);";

            m_dbNodeVolsCommand.Parameters.Add("@CycleNum", OleDbType.SmallInt); //0
            m_dbNodeVolsCommand.Parameters.Add("@ParentID", OleDbType.SmallInt); //1
            m_dbNodeVolsCommand.Parameters.Add("@Time", OleDbType.Single); //2
            m_dbNodeVolsCommand.Parameters.Add("@Volume", OleDbType.Single); //3
            m_dbNodeVolsCommand.Prepare();

            m_dbFullCommand = new OleDbCommand();
            m_dbFullCommand.Connection = m_Manager.DBConnection;
            m_dbFullCommand.Transaction = m_Manager.DBTransaction;
            m_dbFullCommand.CommandText = "INSERT INTO ResultsProductionRateDiaryFull " +
                "([CycleNum], [RecNum], [Time], [EventID], [Status], [DescriptionID]) " +
                "VALUES (@CycleNum, @RecNum, @Time, @EventID, @Status, @DescriptionID);";

            m_dbFullCommand.Parameters.Add("@CycleNum", OleDbType.SmallInt); //0
            m_dbFullCommand.Parameters.Add("@RecNum", OleDbType.Integer); //1
            m_dbFullCommand.Parameters.Add("@Time", OleDbType.Single); //2
            m_dbFullCommand.Parameters.Add("@EventID", OleDbType.Integer); //3
            m_dbFullCommand.Parameters.Add("@Status", OleDbType.TinyInt); //4
            m_dbFullCommand.Parameters.Add("@DescriptionID", OleDbType.Integer); //5
            m_dbFullCommand.Prepare();

            m_dbDescriptionCommand = new OleDbCommand();
            m_dbDescriptionCommand.Connection = m_Manager.DBConnection;
            m_dbDescriptionCommand.Transaction = m_Manager.DBTransaction;
            m_dbDescriptionCommand.CommandText = "INSERT INTO ResultsProductionRateDiaryDescriptions " +
                "([DescriptionID], [Description]) " +
                "VALUES (@DescriptionID, @Description);";

            m_dbDescriptionCommand.Parameters.Add("@DescriptionID", OleDbType.Integer); //0
            m_dbDescriptionCommand.Parameters.Add("@Description", OleDbType.BSTR); //1
            m_dbDescriptionCommand.Prepare();


            if(m_Manager != null)
            {
                if(m_Manager.SystemConfigurationData != null)
                {
                    m_Manager.SystemConfigurationData.GetDataValue(SystemConfigurationData.Key.eResultsStream94StoreNumCyclesDetail, 1, 0, ref m_nStoreNumCyclesOfDetail);
                }

                // The byte stream exists only when both conditions hold here. Blob writes later
                // depend on it having been created.
                if(m_nStoreNumCyclesOfDetail > 0 && CYLATRO.SimulatorManager.Properties.Settings.Default.WriteDataToBlob > 0)
                {
                    m_stream = new MemoryStream();
                    Utils.WriteToStream(m_stream, (Int16)1);
                }
            }
        }

        /// <summary>
        /// Each call handles one line according to m_readStatus, so lines must arrive in stream
        /// order. Exceptions are traced and give false, and the next line is read from whatever
        /// state is current.
        /// </summary>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool ret = true;
            List<string> values = null;
            int nRecNum;
            int nSubnetRef;
            string strEventDescription;
            string strStatus;
            int nDescriptionID;
            byte nStatus;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (m_readStatus == ReadStatus.eAwaitingNumNodes)
                {
                    // Lines before the count line are ignored; once 'Nr. SubNets' yields a number,
                    // node lines are expected.
                    if(Utils.ExtractData(strLine, "Nr. SubNets", ":", ref m_nNumNodes))
                    {
                        m_readStatus = ReadStatus.eAwaitingNodeInfo;
                    }
                }
                else if (m_readStatus == ReadStatus.eAwaitingNodeInfo)
                {
                    // Column header lines naming both 'SubNet ID' and 'Capacity' are skipped. Any
                    // other line is stored as a node only when it splits into exactly four
                    // comma-separated fields.
                    if (!strLine.Contains("SubNet ID") || !strLine.Contains("Capacity"))
                    {
                        values = Utils.ExtractDelimitedStringsList(strLine, ',', false, true);
                        if (values.Count == 4)
                        {
                            int nSubNetID = Utils.FastParseInt(values[0]);
                            float capacity = Utils.FastParseFloat(values[1]);
                            string units = values[2];
                            int nSubNetTag = 0;
                            string description = values[3];
                            // The return value is ignored; if the call leaves nSubNetTag
                            // unchanged, the node is stored with tag 0.
                            RetrieveSubnetTagFromReference(nSubNetID, ref nSubNetTag);
                            // Node IDs are 1-based positions in reading order.
                            // DumpVolumeEntriesToDatabase uses the same i + 1 as ParentID, tying
                            // volumes to these rows.
                            m_dbNodeCommand.Parameters[0].Value = (m_nodeTags.Count + 1);
                            m_dbNodeCommand.Parameters[1].Value = nSubNetTag; //Tag number
                            m_dbNodeCommand.Parameters[2].Value = nSubNetID; //Reference number
                            m_dbNodeCommand.Parameters[3].Value = capacity;
                            m_dbNodeCommand.Parameters[4].Value = units;
                            m_dbNodeCommand.Parameters[5].Value = description;
                            m_dbNodeCommand.ExecuteNonQuery();
                            m_nodeTags.Add(nSubNetTag);
                        }
                    }

                    // The state switches as soon as the number of stored nodes reaches the header
                    // count. With a count of 3, the third stored node line moves the reader to
                    // data processing.
                    if (m_nodeTags.Count == m_nNumNodes)
                    {
                        if (m_nNumNodes > 0)
                        {
                            // For example, 3 nodes give 8 expected fields: five fixed ones and
                            // three volumes. With no nodes, six fields are expected and no volumes
                            // are read.
                            m_nExpectedNumDataFields = m_nNumNodes + 5;
                        }
                        else
                        {
                            m_nExpectedNumDataFields = 6;
                        }
                        m_readStatus = ReadStatus.eProcessingData;
                    }
                }
                else if(m_readStatus == ReadStatus.eProcessingData)
                {
                    // Blank lines and repeated column header lines are skipped in every cycle.
                    if(!string.IsNullOrWhiteSpace(strLine) && !strLine.Contains("Rec Nr.,  Time   , Event ID"))
                    {
                        // A cycle header flushes the previous cycle's pending volumes before the
                        // cycle number changes, so they are written under the old cycle number.
                        if (strLine.StartsWith("  Sim Nr"))
                        {
                            if(m_nCycleNumber > 0)
                            {
                                DumpVolumeEntriesToDatabase();
                            }
                            // The cycle number is the second comma-separated field of the header
                            // line.
                            m_nCycleNumber = Utils.FastParseInt(Utils.ExtractDelimitedString(strLine, ',', 1, false, false));

                            // A detail cycle is marked in the stream by a 0 byte followed by the
                            // cycle number.
                            if(m_nStoreNumCyclesOfDetail > 0 && m_nCycleNumber <= m_nStoreNumCyclesOfDetail && CYLATRO.SimulatorManager.Properties.Settings.Default.WriteDataToBlob > 0)
                            {
                                Utils.WriteToStream(m_stream, (byte)0);
                                Utils.WriteToStream(m_stream, m_nCycleNumber);
                            }

                            // Resetting to -1 makes the first record of the new cycle set the
                            // commit time without flushing anything.
                            m_fLastCommitedTimeStep = -1;
                            m_fLastTimeClockStepCommited = -1;

                            // Fresh lists, sized to the node count and filled with float.MinValue,
                            // so a node with no volume read yet is never flushed.
                            m_listLastCommitedVolumes = new List<float>(m_nNumNodes);
                            m_listCurrentVolumes = new List<float>(m_nNumNodes);
                            for (int i=0 ; i<m_nNumNodes; ++i)
                            {
                                m_listLastCommitedVolumes.Add(float.MinValue);
                                m_listCurrentVolumes.Add(float.MinValue);
                            }
                               
                        }
                        else
                        {
                            values = Utils.ExtractDelimitedStringsList(strLine, ',', false, true);
                            // Lines with any other field count are skipped silently and return
                            // true.
                            if(values.Count == m_nExpectedNumDataFields)
                            {
                                m_fCurrentTime = Utils.FastParseFloat(values[1]);

                                // With 2 detail cycles, for example, records of cycles 1 and 2 are
                                // stored in full; later cycles feed only the time-step and volume
                                // tables.
                                if (m_nStoreNumCyclesOfDetail > 0 && m_nCycleNumber <= m_nStoreNumCyclesOfDetail)
                                {
                                    nRecNum = Utils.FastParseInt(values[0]);
                                    nSubnetRef = Utils.FastParseInt(values[2]);
                                    strStatus = values[3];
                                    strEventDescription = values[4];

                                    // Status text S1, S2 and S3 maps to 1, 2 and 3; anything else
                                    // is stored as 0.
                                    if (strStatus == "S1")
                                    {
                                        nStatus = 1;
                                    }
                                    else if (strStatus == "S2")
                                    {
                                        nStatus = 2;
                                    }
                                    else if (strStatus == "S3")
                                    {
                                        nStatus = 3;
                                    }
                                    else
                                    {
                                        nStatus = 0;
                                    }

                                    // A description seen for the first time gets the next ID, and
                                    // its row is inserted before the event that refers to it.
                                    if (m_dictDescriptions.ContainsKey(strEventDescription))
                                    {
                                        nDescriptionID = m_dictDescriptions[strEventDescription];
                                    }
                                    else
                                    {
                                        nDescriptionID = m_nNextDescriptionID;
                                        m_dictDescriptions.Add(strEventDescription, m_nNextDescriptionID++);
                                        m_dbDescriptionCommand.Parameters[0].Value = nDescriptionID;
                                        m_dbDescriptionCommand.Parameters[1].Value = strEventDescription;
                                        m_dbDescriptionCommand.ExecuteNonQuery();
                                    }

                                    // With blob output on, the event is appended as a 1 byte
                                    // followed by time, subnet reference, status and description
                                    // ID; the record number is not written in this form.
                                    if(CYLATRO.SimulatorManager.Properties.Settings.Default.WriteDataToBlob > 0)
                                    {
                                        Utils.WriteToStream(m_stream, (byte)1);
                                        Utils.WriteToStream(m_stream, m_fCurrentTime);
                                        Utils.WriteToStream(m_stream, nSubnetRef);
                                        Utils.WriteToStream(m_stream, nStatus);
                                        Utils.WriteToStream(m_stream, nDescriptionID);
                                        
                                    }
                                    else
                                    {
                                        m_dbFullCommand.Parameters[0].Value = m_nCycleNumber;
                                        m_dbFullCommand.Parameters[1].Value = nRecNum;
                                        m_dbFullCommand.Parameters[2].Value = m_fCurrentTime;
                                        m_dbFullCommand.Parameters[3].Value = nSubnetRef;
                                        m_dbFullCommand.Parameters[4].Value = nStatus;
                                        m_dbFullCommand.Parameters[5].Value = nDescriptionID;
                                        m_dbFullCommand.ExecuteNonQuery();
                                    }
                                }

                                // Each change of time within a cycle writes one time-step row;
                                // consecutive records at the same time add nothing.
                                if(m_fLastTimeClockStepCommited != m_fCurrentTime)
                                {
                                    m_dbCommand.Parameters[0].Value = m_nCycleNumber;
                                    m_dbCommand.Parameters[1].Value = m_fCurrentTime;
                                    m_dbCommand.ExecuteNonQuery();
                                    m_fLastTimeClockStepCommited = m_fCurrentTime;
                                }

                                // When time moves on, volumes read at the previous time are
                                // flushed, stamped with that earlier time, before this line's
                                // volumes overwrite them. Example: records at times 0, 0 and 5
                                // write nothing until the record at 5 flushes the volumes read at
                                // time 0 with time 0.
                                if(m_fLastCommitedTimeStep != m_fCurrentTime)
                                {
                                    if (m_fLastCommitedTimeStep == -1)
                                    {
                                        m_fLastCommitedTimeStep = m_fCurrentTime;
                                    }
                                    else
                                    {
                                        DumpVolumeEntriesToDatabase();
                                    }
                                }

                                if(m_nNumNodes > 0)
                                {
                                    // Volumes start at field 5. The field-count check above
                                    // ensures exactly one per node, so i - 5 stays within the list
                                    // size.
                                    for(int i=5; i < values.Count; ++i)
                                    {
                                        m_listCurrentVolumes[i-5] = Utils.FastParseFloat(values[i]);
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Must run after the last line. It flushes the volumes still pending from the final time,
        /// then writes the whole stream as one blob in chunks of the configured size. Errors are
        /// only traced, since there is no return value.
        /// </summary>
        public override void SimulatorFinishedCleanUp()
        {
            try
            {
                DumpVolumeEntriesToDatabase();

                if (CYLATRO.SimulatorManager.Properties.Settings.Default.WriteDataToBlob > 0 && m_stream != null)
                {
                    // GetBuffer returns the stream's whole internal array, which can be longer
                    // than the data written, so m_stream.Length is passed to limit the write.
                    DataUtils.InsertBlobIntoTableInChunks(m_Manager.DBConnection, m_Manager.DBTransaction,
                        "ResultsProductionRateDiaryBlob", "Data", m_stream.GetBuffer(), m_stream.Length,
                        CYLATRO.SimulatorManager.Properties.Settings.Default.WriteDataBlobChunkSize, false);
                }
            }
            catch(Exception ex)
            {
                if(MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Writes one row per node whose latest volume differs from the last written one, stamped
        /// with m_fLastCommitedTimeStep, and records it as written. Afterwards the stamp moves to
        /// the current time. If an insert fails, the error is traced and the stamp is not advanced.
        /// </summary>
        protected void DumpVolumeEntriesToDatabase()
        {
            try
            {
                for (int i = 0; i < m_nNumNodes; ++i)
                {
                    if (m_listCurrentVolumes[i] != m_listLastCommitedVolumes[i])
                    {
                        m_dbNodeVolsCommand.Parameters[0].Value = m_nCycleNumber;
                        // ParentID is the node's 1-based ID as stored in the node table.
                        m_dbNodeVolsCommand.Parameters[1].Value = (Int16)(i + 1);
                        m_dbNodeVolsCommand.Parameters[2].Value = m_fLastCommitedTimeStep;
                        m_dbNodeVolsCommand.Parameters[3].Value = m_listCurrentVolumes[i];
                        m_dbNodeVolsCommand.ExecuteNonQuery();

                        m_listLastCommitedVolumes[i] = m_listCurrentVolumes[i];
                    }
                }

                m_fLastCommitedTimeStep = m_fCurrentTime;
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
            }
        }

    }
}

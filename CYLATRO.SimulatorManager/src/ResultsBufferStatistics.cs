/*
 * Turns simulator buffer (tank) output into database rows and running statistics.
 * InterpretSimulatorDataLine and InterpretSimulatorDataLineSyvenor8Format each read one of two
 * text layouts: header lines (tank count, units, tank names) come first, then volume data. Volume
 * points are held per buffer for the current cycle, and peaks and troughs are marked on them as
 * they arrive. When a new cycle starts, and again in SimulatorFinishedCleanUp, the held points are
 * flushed to a table or a blob. Top-out and bottom-out counts and durations build up across
 * buffers and cycles and are averaged at the end. Two further parsers read the pipe-delimited
 * durations and averages outputs, each with its own header flag and column map.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
    //------------------------------------------------------------------------
    // ResultsBufferStatistics class
    //------------------------------------------------------------------------
	public class ResultsBufferStatistics : ResultsBase
	{
        // constants
        protected const int kNUMAVERAGEVOLUME_SAMPLES = 300;

        // members
        protected bool m_bDataStarted;
        /// <summary>
        /// Becomes true once a durations line contains "Int|". Until then, every durations line is
        /// treated as a header and rebuilds the column-to-buffer map.
        /// </summary>
        protected bool m_bDurationDataStarted;
        /// <summary>
        /// Header flag for the averages parser; it works the same way as the durations flag.
        /// </summary>
        protected bool m_bAverageDataStarted;
        /// <summary>
        /// Tank count read from the "Nr. Tanks" header. Zero means it has not been read yet. It
        /// sizes every per-buffer list, and 1-based buffer IDs index those lists as ID - 1.
        /// </summary>
        protected int m_nNumBuffers;
        /// <summary>
        /// Counted only by the comma-delimited parser, for named buffers whose bracketed node
        /// resolves to a type other than transport. It is part of the divisor used for the final
        /// averages.
        /// </summary>
        protected int m_nNumStorageTanks;
        /// <summary>
        /// Number of tank-name header lines consumed so far. After the increment it is also the
        /// 1-based BufferID written for that name, so IDs follow file order.
        /// </summary>
        protected int m_nNumNames;
        /// <summary>
        /// Zero before any data. The comma parser copies it from the first data column. The
        /// Syvenor8 parser adds one at each SIMULATION line.
        /// </summary>
        protected int m_nCurrentCycle;

        /// <summary>
        /// Volume points for the current cycle only, one array per buffer, at index buffer ID - 1.
        /// DumpVolumeEntriesToDatabase replaces the whole list after flushing.
        /// </summary>
        protected List<ResultsBufferStatisticsVolumeEntryArray> m_Volumes = new List<ResultsBufferStatisticsVolumeEntryArray>();
        /// <summary>
        /// Max-volume history per buffer for the current cycle. The comma parser compares against
        /// it to skip repeated max values. It is replaced on every dump.
        /// </summary>
        protected List<ResultsBufferStatisticsVolumeEntryArray> m_maxVolumes = new List<ResultsBufferStatisticsVolumeEntryArray>();
        /// <summary>
        /// Per-buffer flag that is true while the next top-out pair would begin a new top-out
        /// event. The event count therefore rises once per run of high readings, not once per pair.
        /// </summary>
        protected BoolArrayList m_newTopOutArray = new BoolArrayList();
        /// <summary>
        /// Per-buffer flag for bottom-out events; it works like the top-out flag.
        /// </summary>
        protected BoolArrayList m_newBottomOutArray = new BoolArrayList();
        /// <summary>
        /// Top-out events counted over all non-transport buffers and all cycles.
        /// </summary>
        protected int m_nAveNumTopOuts;
        /// <summary>
        /// Bottom-out events counted over all non-transport buffers and all cycles.
        /// </summary>
        protected int m_nAveNumBottomOuts;
        /// <summary>
        /// Sum of time spans between consecutive readings that are both at or above the top-out
        /// level. It stays in simulator time units until the final averaging scales it.
        /// </summary>
        protected float m_fAveTopOutDuration;
        /// <summary>
        /// Sum of time spans between consecutive readings that are both at or below the bottom-out
        /// level.
        /// </summary>
        protected float m_fAveBottomOutDuration;
        /// <summary>
        /// Only read and written through the MaxTime property here.
        /// </summary>
        protected float m_fMaxTime;
        /// <summary>
        /// Zero turns off both data filtering and peak/trough marking. Otherwise 1 / value is the
        /// largest time gap handed to ApplyDataFiltering at each dump.
        /// </summary>
        protected int m_nDataFilterNumPointsPerYear;

        /// <summary>
        /// Inserts one volume row. It is used only by the per-row path in
        /// DumpVolumeEntriesToDatabase.
        /// </summary>
        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// Inserts max-volume rows immediately as data lines are parsed, rather than at dump time.
        /// </summary>
        protected OleDbCommand m_dbMaxCommand;
        /// <summary>
        /// Created lazily by the durations parser the first time it runs.
        /// </summary>
        protected OleDbCommand m_dbDurationCommand;
        /// <summary>
        /// Maps a column position (1 and up, after the level column) to the buffer ID given in that
        /// column of the durations header.
        /// </summary>
        protected Dictionary<int, byte> m_dictDurationsColumnIndexToBufferId;
        /// <summary>
        /// Created lazily by the averages parser the first time it runs.
        /// </summary>
        protected OleDbCommand m_dbAveragesCommand;
        /// <summary>
        /// Maps a column position to a buffer ID, read from the averages header line.
        /// </summary>
        protected Dictionary<int, byte> m_dictAveragesColumnIndexToBufferId;

        /// <summary>
        /// A reading at or above this value counts as topped out. The default is replaced from
        /// system configuration when the comma parser reads the tank count and configuration data
        /// exists.
        /// </summary>
        protected float m_fTopOutLevel = 99.7f;
        /// <summary>
        /// A reading at or below this value counts as bottomed out. Its default is replaced under
        /// the same conditions as the top-out level.
        /// </summary>
        protected float m_fBottomOutLevel = 0.3f;
        /// <summary>
        /// Holds one ResultsBufferStatisticsBuffer per buffer with its peak/trough search state. It
        /// is rebuilt at each cycle start and must be filled before data lines index into it.
        /// </summary>
        protected ArrayList m_bufferMonitor = new ArrayList();
        /// <summary>
        /// Keys are the 1-based buffer IDs whose node is a transport item.
        /// CalculateTopAndBottomOutAverages skips those buffers.
        /// </summary>
        protected Dictionary<int, bool> m_dictBufferIDIsTransport = new Dictionary<int, bool>();

        /// <summary>
        /// Exposed through Units. The "Tank Units" header goes to the summary table, not into this
        /// field.
        /// </summary>
        protected string m_strUnits = "";

        public float MaxTime
        {
            get { return m_fMaxTime; }
            set { m_fMaxTime = value; }
        }

        public string Units
        {
            get { return m_strUnits; }
            set { m_strUnits = value; }
        }

        // construction/destruction
		public ResultsBufferStatistics()
        {
            // Marks this handler as the consumer of the buffer-statistics simulator stream.
            m_nStreamNum = SimStreams.Nums.eBufferStatistics;
        }

        /// <summary>
        /// Disposes the base first, then each command this class created itself. Nulling them lets
        /// the lazy setup in the parsers create them again.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if(m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
            if(m_dbMaxCommand != null)
            {
                m_dbMaxCommand.Dispose();
                m_dbMaxCommand = null;
            }
            if (m_dbDurationCommand != null)
            {
                m_dbDurationCommand.Dispose();
                m_dbDurationCommand = null;
                // The column map is dropped along with its command.
                m_dictDurationsColumnIndexToBufferId = null;
            }
            if (m_dbAveragesCommand != null)
            {
                m_dbAveragesCommand.Dispose();
                m_dbAveragesCommand = null;
                m_dictAveragesColumnIndexToBufferId = null;
            }
        }
        
        /// <summary>
        /// Runs the base setup, then configures m_dbCommand for the per-buffer description table
        /// and prepares the two extra volume commands.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            // OleDb binds parameters by position, not by name. The Add order below must therefore
            // match the VALUES list, and the parsers assign values by index 0 to 5.
            m_dbCommand.CommandText = "INSERT INTO ResultsBufferStatistics (BufferID, BufferDescription, BufferTag, NodeID, NodeTag, NodeDescription) VALUES (@BufferID, @BufferDescription, @BufferTag, @NodeID, @NodeTag, @NodeDescription)";
            // UnsignedTinyInt limits buffer IDs to 0 to 255.
            m_dbCommand.Parameters.Add("@BufferID", OleDbType.UnsignedTinyInt);
            m_dbCommand.Parameters.Add("@BufferDescription", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@BufferTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeID", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeDescription", OleDbType.BSTR);

            // The command is prepared once and then re-executed for each buffer name with new
            // parameter values.
            m_dbCommand.Prepare();

            // Set up a seperate command for inserting data values quickly
            m_dbDataCommand = new OleDbCommand();
            // Every command uses the manager's connection and transaction, so all inserts commit
            // or roll back together.
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            // Holds one row per buffer, cycle and kept point. The rows are written from the held
            // arrays when a cycle is dumped.
            m_dbDataCommand.CommandText = "INSERT INTO ResultsBufferStatisticsVolume ([Cycle], [BufferID], [Time], [Volume]) VALUES (@Cycle, @BufferID, @Time, @Volume)";
            // SmallInt caps the stored cycle number at the signed 16-bit range.
            m_dbDataCommand.Parameters.Add("@Cycle", OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@BufferID", OleDbType.UnsignedTinyInt);
            m_dbDataCommand.Parameters.Add("@Time", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Volume", OleDbType.Single);
            m_dbDataCommand.Prepare();

            m_dbMaxCommand = new OleDbCommand();
            m_dbMaxCommand.Connection = m_Manager.DBConnection;
            m_dbMaxCommand.Transaction = m_Manager.DBTransaction;
            // Unlike volume points, max volumes are written as soon as they are parsed.
            m_dbMaxCommand.CommandText = "INSERT INTO ResultsBufferStatisticsMaxVolume ([Cycle], [BufferID], [Time], [MaxVolume]) VALUES (@Cycle, @BufferID, @Time, @MaxVolume)";
            m_dbMaxCommand.Parameters.Add("@Cycle", OleDbType.SmallInt);
            m_dbMaxCommand.Parameters.Add("@BufferID", OleDbType.UnsignedTinyInt);
            m_dbMaxCommand.Parameters.Add("@Time", OleDbType.Single);
            m_dbMaxCommand.Parameters.Add("@MaxVolume", OleDbType.Single);
            m_dbMaxCommand.Prepare();
        }

        /// <summary>
        /// Called only by InterpretSimulatorDataLineDurations, when its command is still null.
        /// </summary>
        protected void PrepareDBDurationsCommand()
        {
            // Set up a seperate command for inserting data values quickly
            m_dbDurationCommand = new OleDbCommand();
            m_dbDurationCommand.Connection = m_Manager.DBConnection;
            m_dbDurationCommand.Transaction = m_Manager.DBTransaction;
            m_dbDurationCommand.CommandText = "INSERT INTO ResultsBufferStatisticsDurations ([BufferID], [Level], [Duration]) VALUES (@BufferID, @Level, @Duration)";
            m_dbDurationCommand.Parameters.Add("@BufferID", OleDbType.UnsignedTinyInt);
            // Level receives the first column of a durations row minus one.
            m_dbDurationCommand.Parameters.Add("@Level", OleDbType.TinyInt);
            m_dbDurationCommand.Parameters.Add("@Duration", OleDbType.Single);
            m_dbDurationCommand.Prepare();
        }

        /// <summary>
        /// Called only by InterpretSimulatorDataLineAverages, when its command is still null.
        /// </summary>
        protected void PrepareDBAveragesCommand()
        {
            // Set up a seperate command for inserting data values quickly
            m_dbAveragesCommand = new OleDbCommand();
            m_dbAveragesCommand.Connection = m_Manager.DBConnection;
            m_dbAveragesCommand.Transaction = m_Manager.DBTransaction;
            m_dbAveragesCommand.CommandText = "INSERT INTO ResultsBufferStatisticsAverages ([BufferID], [Interval], [AverageVolume]) VALUES (@BufferID, @Interval, @AverageVolume)";
            m_dbAveragesCommand.Parameters.Add("@BufferID", OleDbType.UnsignedTinyInt);
            // Interval receives the first column of an averages row minus one.
            m_dbAveragesCommand.Parameters.Add("@Interval", OleDbType.SmallInt);
            m_dbAveragesCommand.Parameters.Add("@AverageVolume", OleDbType.Single);
            m_dbAveragesCommand.Prepare();
        }
        
        // run time
        public bool InterpretSimulatorDataLineDurations(string strLine)
        {
            // Parses one line of the pipe-delimited durations output. Example: header "Int|3|5|7"
            // gives the map {1:3, 2:5, 3:7}. The row "2|0.1|0.2|0.0" then inserts (3,1,0.1),
            // (5,1,0.2) and (7,1,0.0). Any parse or insert failure is logged and returns false.
            bool bSuccess = true;

            StringArrayList aStrings = null;

            byte nBufferID = 0;
            byte nLevel = 0;
            
            float fDuration = 0;
            try
            {
                if (m_dbDurationCommand == null)
                    PrepareDBDurationsCommand();

                // The fields are split before the header check because both branches use them.
                aStrings = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                if (!m_bDurationDataStarted)
                {
                    // The flag is set before the map is built. A header line whose later fields
                    // are not byte numbers still starts data mode, then fails in byte.Parse and
                    // returns false.
                    m_bDurationDataStarted = (-1 != strLine.IndexOf("Int|"));

                    // A fresh map is built for every pre-header line. Only the map from the line
                    // that set the flag survives.
                    m_dictDurationsColumnIndexToBufferId = new Dictionary<int, byte>();
                    
                    for (int i = 1; i < aStrings.Count; i++)
                    {
                        byte nTagId = byte.Parse(aStrings[i]);
                        m_dictDurationsColumnIndexToBufferId.Add(i, nTagId);
                    }
                }
                else if (-1 != strLine.IndexOf('|'))
                {
                    // After the header, lines without a '|' are ignored.
                    for (int i = 0; i < aStrings.Count; i++)
                    {
                        string strField = aStrings[i];
                        if (0 == i)
                        {
                            // The first field is the level. Under C#'s default unchecked
                            // arithmetic, a first field of 0 becomes 255 after the byte cast.
                            nLevel = (byte)(Utils.FastParseInt(strField) - 1);
                        }
                        else
                        {
                            // A row with more columns than the header throws KeyNotFoundException.
                            // Inserts already made for earlier columns of that row stay in the
                            // transaction.
                            nBufferID = m_dictDurationsColumnIndexToBufferId[i];
                            fDuration = Utils.FastParseFloat(strField);

                            m_dbDurationCommand.Parameters[0].Value = nBufferID;
                            m_dbDurationCommand.Parameters[1].Value = nLevel;
                            m_dbDurationCommand.Parameters[2].Value = fDuration;
                            // Each column produces its own insert.
                            m_dbDurationCommand.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(ex.Message + ex.StackTrace);

                bSuccess = false;
            }

            return bSuccess;
        }

        public bool InterpretSimulatorDataLineAverages(string strLine)
        {
            // Parses the averages output with the same header and column logic as the durations
            // parser. The first column minus one is stored as the Interval.
            bool bSuccess = true;

            StringArrayList aStrings = null;

            byte nBufferID = 0;
            byte nLevel = 0;
            
            float fAverageVolume = 0;
            try
            {
                if (m_dbAveragesCommand == null)
                    PrepareDBAveragesCommand();

                aStrings = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                if (!m_bAverageDataStarted)
                {
                    // As with durations, the header line must contain "Int|", and its remaining
                    // fields must parse as bytes.
                    m_bAverageDataStarted = (-1 != strLine.IndexOf("Int|"));

                    m_dictAveragesColumnIndexToBufferId = new Dictionary<int, byte>();
                    
                    for (int i = 1; i < aStrings.Count; i++)
                    {
                        byte nTagId = byte.Parse(aStrings[i]);
                        m_dictAveragesColumnIndexToBufferId.Add(i, nTagId);
                    }
                }
                else if (-1 != strLine.IndexOf('|'))
                {
                    for (int i = 0; i < aStrings.Count; i++)
                    {
                        string strField = aStrings[i];
                        if (0 == i)
                        {
                            // A first field of 0 wraps to 255 here as well.
                            nLevel = (byte)(Utils.FastParseInt(strField) - 1);
                        }
                        else
                        {
                            // Columns beyond those named in the header throw, and the method
                            // returns false.
                            nBufferID = m_dictAveragesColumnIndexToBufferId[i];
                            fAverageVolume = Utils.FastParseFloat(strField);

                            m_dbAveragesCommand.Parameters[0].Value = nBufferID;
                            m_dbAveragesCommand.Parameters[1].Value = nLevel;
                            m_dbAveragesCommand.Parameters[2].Value = fAverageVolume;
                            m_dbAveragesCommand.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(ex.Message + ex.StackTrace);

                bSuccess = false;
            }

            return bSuccess;
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            // Parses the comma-delimited buffer output. Header lines set up buffers and name rows
            // until the "Sim nr, Tank nr, Time" column line. After that, each 5-field line holds
            // cycle, 1-based buffer ID, time, volume and max volume. A failure on any line is
            // logged and returns false without stopping later lines.
            bool bSuccess = true;

            ResultsBufferStatisticsVolumeEntryArray volumes = null;
            ResultsBufferStatisticsVolumeEntryArray maxVolumes = null;
            ResultsBufferStatisticsVolumeEntry lastVolume = null;
            ResultsBufferStatisticsVolumeEntry nextToLastVolume = null;
            ResultsBufferStatisticsBuffer bufferMonitor = null;

            StringArrayList aStrings = null;

            float fTime = 0;
            float fVolume = 0;
            float fMaxVolume = 0;

            int nBufferID = 0;
            int nIndex = 0;

            try
            {
                // Command setup runs lazily on the first line of all, whichever kind it is.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();

                    if (MainForm.LocalUserRegistry.HaveValidKey)
                        m_nDataFilterNumPointsPerYear = (int)MainForm.LocalUserRegistry.GetValue("BufferStatsDataFilterTimestep", 730);
                    else
                        m_nDataFilterNumPointsPerYear = 730;
                    m_nDataFilterNumPointsPerYear = 0;
                }

                // Header phase. Each line matches at most one of the branches below.
                if (!m_bDataStarted)
                {
                    string strTmp = "";

                    // The zero check means only the first "Nr. Tanks" line is taken, and
                    // ExtractData fills the count in place. The accumulators and flag lists are
                    // reset at that point.
                    if ((0 == m_nNumBuffers) && Utils.ExtractData(strLine, "Nr. Tanks", ":", ref m_nNumBuffers))
                    {
                        m_newTopOutArray = new BoolArrayList();
                        m_newBottomOutArray = new BoolArrayList();
                        m_nAveNumTopOuts = 0;
                        m_nAveNumBottomOuts = 0;
                        m_fAveTopOutDuration = 0;
                        m_fAveBottomOutDuration = 0;

                        SystemConfigurationData cfgData = m_Manager.SystemConfigurationData;
                        if (cfgData != null)
                        {
                            // Configuration values override the default thresholds before any data
                            // is compared against them.
                            cfgData.GetDataValue(SystemConfigurationData.Key.eBufferTopOutLevel, 1, 99.7f, ref m_fTopOutLevel);
                            cfgData.GetDataValue(SystemConfigurationData.Key.eBufferBottomOutLevel, 1, .3f, ref m_fBottomOutLevel);
                        }

                        // The lists are appended to, not cleared. Index buffer ID - 1 lines up
                        // with the order of the name lines.
                        for (int i = 0; i < m_nNumBuffers; i++)
                        {
                            m_Volumes.Add(new ResultsBufferStatisticsVolumeEntryArray());
                            m_maxVolumes.Add(new ResultsBufferStatisticsVolumeEntryArray());
                            m_newTopOutArray.Add(true);
                            m_newBottomOutArray.Add(true);
                        }
                    }
                    else if (Utils.ExtractData(strLine, "Tank Units", ":", false, ref strTmp))
                    {
                        // The units go to the summary table together with the fixed sample count.
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eBufferStatisticsUnits, strTmp);
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eBufferStatisticsNumAverageVolumeSamples, kNUMAVERAGEVOLUME_SAMPLES);
                    }
                    else if ((m_nNumBuffers > 0) && (m_nNumNames < m_nNumBuffers) && (-1 != strLine.IndexOf("Tank")))
                    {
                        string strName = "";
                        if (Utils.ExtractData(strLine, "Tank", ":", false, ref strName))
                        {
                            m_nNumNames++;
                            int nRef = 0;
                            // Looks up a tag for the name as a buffer item. The description falls
                            // back to the raw name when GetItemDescription returns false.
                            RetrieveTagFromReference(strName, HierTypeConstants.kHIERTYPE_BUFFER, ref nRef);
                            string strReference = "";
                            if (false == GetItemDescription(nRef, ref strReference))
                                strReference = strName;

                            string strTmp1 = "";
                            int nNodeTag = 0;
                            int nNodeRef = 0;
                            string strNodeReference = "";
                            // Node details are filled only when a "SubNet" value is present and
                            // contains "Tank : ". Otherwise the node fields stay 0 and empty, and
                            // the buffer counts as neither storage nor transport.
                            if (Utils.ExtractData(strLine, "SubNet", ":", false, ref strTmp1))
                            {
                                //"SubNet 9 (Node Division 1 [Node 1])" or "SubNet 9 (Node Division 57 [Node 57]) Tank : Settlement/Stabilization Pond_2"
                                int nLocation = strTmp1.IndexOf("Tank : ");
                                if (-1 != nLocation)
                                {
                                    // Drops "Tank : ", the character before it and everything
                                    // after it, leaving only the SubNet and node text.
                                    strTmp1 = strTmp1.Substring(0, nLocation - 1).Trim();                                
                                    strNodeReference = strTmp1;

                                    // The storage count and transport flag are decided only when
                                    // bracketed node values can be extracted.
                                    if (ExtractBracketedNodeTagAndRef(strTmp1, out nNodeRef, out nNodeTag))
                                    {
                                        HierTypeConstants nHierType = HierTypeConstants.kHIERTYPE_INVALID;
                                        // GetItemDetails fills in the hierarchy type and takes
                                        // strNodeReference by ref.
                                        GetItemDetails(nNodeRef, ref strNodeReference, ref nHierType);
                                        if(nHierType == HierTypeConstants.kHIERTYPE_REFTRANSPORT)
                                        {
                                            // Keyed by the 1-based ID just assigned. Because the
                                            // ID rises with each name, a key is never added twice.
                                            m_dictBufferIDIsTransport.Add(m_nNumNames, true);
                                        }
                                        else
                                        {
                                            // Non-transport buffers raise the count used as the
                                            // averaging divisor.
                                            m_nNumStorageTanks++;
                                        }
                                    }
                                }
                            }

                            // Parameters are set by position: the 1-based ID and description, then
                            // nRef, nNodeTag and nNodeRef in the order shown, then the node text.
                            m_dbCommand.Parameters[0].Value = m_nNumNames;
                            m_dbCommand.Parameters[1].Value = strReference;
                            m_dbCommand.Parameters[2].Value = nRef;
                            m_dbCommand.Parameters[3].Value = nNodeTag;
                            m_dbCommand.Parameters[4].Value = nNodeRef;
                            m_dbCommand.Parameters[5].Value = strNodeReference;
                            m_dbCommand.ExecuteNonQuery();
                        }
                    }

                    // Checked on every header line. The column line that sets it is not itself
                    // parsed as data.
                    m_bDataStarted = (-1 != strLine.IndexOf("Sim nr, Tank nr, Time"));
                }
                else // elements are comma delimited
                {
                    // Data phase. Lines that do not have exactly five fields are ignored.
                    aStrings = Utils.ExtractDelimitedStrings(strLine, ',', true, true);
                    if (aStrings.Count == 5)
                    {
                        int nCycle = Utils.FastParseInt(aStrings[0]);
                        // A change of cycle starts fresh monitors and flushes the previous cycle.
                        // The assignment at the end comes after the dump because the dump writes
                        // m_nCurrentCycle. With cycles 1, 1, 2, the first cycle-2 line flushes its
                        // held points as cycle 1.
                        if (nCycle != m_nCurrentCycle)
                        {
                            // Monitors are rebuilt even for the first cycle. Without them, the
                            // indexing of m_bufferMonitor below would fail.
                            m_bufferMonitor = new ArrayList();
                            for (int i = 0; i < m_nNumBuffers; i++)
                                m_bufferMonitor.Add(new ResultsBufferStatisticsBuffer());

                            // When the first cycle begins, m_nCurrentCycle is still 0, so there is
                            // nothing to flush.
                            if (m_nCurrentCycle > 0)    // eg cycle == 1 doesn't need to be dumped
                            {
                                DumpVolumeEntriesToDatabase();
                                // Top/bottom-out runs do not carry over between cycles. The next
                                // pair over a threshold always starts a new event.
                                for (int i = 0; i < m_newTopOutArray.Count; i++)
                                {
                                    m_newTopOutArray[i] = true;
                                    m_newBottomOutArray[i] = true;
                                }
                            }
                            m_nCurrentCycle = nCycle;
                        }

                        // A buffer ID of 0 or above the tank count makes the list indexing below
                        // throw, so the method returns false.
                        nBufferID = Utils.FastParseInt(aStrings[1]);
                        fTime = Utils.FastParseFloat(aStrings[2]);
                        fVolume = Utils.FastParseFloat(aStrings[3]);
                        fMaxVolume = Utils.FastParseFloat(aStrings[4]);

                        // A max volume is written only when it differs from the last one kept for
                        // this buffer in this cycle. For max values 5, 5, 7, rows are written for
                        // the first and third lines only.
                        maxVolumes = m_maxVolumes[nBufferID - 1];
                        if (maxVolumes != null)
                        {
                            lastVolume = maxVolumes.GetLastEntry();
                            if ((lastVolume == null) || (lastVolume.Volume != fMaxVolume))
                            {
                                m_dbMaxCommand.Parameters[0].Value = m_nCurrentCycle;
                                m_dbMaxCommand.Parameters[1].Value = nBufferID;
                                m_dbMaxCommand.Parameters[2].Value = fTime;
                                m_dbMaxCommand.Parameters[3].Value = fMaxVolume;
                                m_dbMaxCommand.ExecuteNonQuery();
                                maxVolumes.AddEntry(fTime, fMaxVolume, ref nIndex);
                            }
                        }

                        bufferMonitor = (ResultsBufferStatisticsBuffer)m_bufferMonitor[nBufferID - 1];
                        volumes = m_Volumes[nBufferID - 1];
                        if (volumes != null)
                        {
                            lastVolume = volumes.GetLastEntry();
                            // A point identical in both time and volume to the last kept point is
                            // dropped entirely.
                            if ((lastVolume == null) || ((lastVolume.Time != fTime) || (lastVolume.Volume != fVolume))) // omit points that are equal to the last point
                            {
                                // Runs before the new point is stored, because it compares the new
                                // reading against the last stored entry.
                                CalculateTopAndBottomOutAverages(nBufferID, fTime, fVolume);

                                // There are two fixes for cases caused by per_DataFilter 
                                // where there is a 0 time period between 3 consecutive entries. 
                                nextToLastVolume = volumes.GetPrevEntry(-2);
                                if (nextToLastVolume != null)
                                {
                                    // If three consecutive points all share a time, or all share a
                                    // volume, the middle one is removed. For (1,4), (2,4), (3,4),
                                    // only (1,4) and (3,4) remain.
                                    if (((nextToLastVolume.Time == lastVolume.Time) && (lastVolume.Time == fTime)) ||
                                        ((nextToLastVolume.Volume == lastVolume.Volume) && (lastVolume.Volume == fVolume)))
                                    {
                                        volumes.RemoveAt(volumes.Count - 1);
                                    }
                                }

                                // With filtering off, points are stored without peak/trough
                                // marking.
                                if (m_nDataFilterNumPointsPerYear == 0)
                                {
                                    volumes.AddEntry(fTime, fVolume, ref nIndex);
                                }
                                else
                                {
                                    // AddEntry returns the new entry and reports its position
                                    // through nIndex.
                                    if(null == volumes.AddEntry(fTime, fVolume, ref nIndex))
                                        throw new Exception("Cannot create volume entry");

                                    // The first point of a cycle's series is always marked as a
                                    // turning point.
                                    if (nIndex == 0)
                                        volumes.SetEntryTypeProperty(nIndex, ResultsBufferStatisticsVolumeEntry.EntryType.ePeakTrough);
                                    else if (false == bufferMonitor.LookingForTrough && false == bufferMonitor.LookingForPeak)
                                    {
                                        if (fVolume > lastVolume.Volume)
                                        {
                                            // peak is previous point
                                            bufferMonitor.LookingForPeak = true;
                                            volumes.SetEntryTypeProperty(nIndex - 1, ResultsBufferStatisticsVolumeEntry.EntryType.ePeakTrough);
                                        }
                                        else if (fVolume < lastVolume.Volume)
                                        {
                                            // trough is previous point
                                            bufferMonitor.LookingForTrough = true;
                                            volumes.SetEntryTypeProperty(nIndex - 1, ResultsBufferStatisticsVolumeEntry.EntryType.ePeakTrough);
                                        }
                                    }

                                    // The new point then feeds whichever search is active.
                                    LookForPeakAndTrough(nIndex, bufferMonitor, fVolume, volumes);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(ex.Message + ex.StackTrace);

                bSuccess = false;
            }

            return bSuccess;
        }

        public bool InterpretSimulatorDataLineSyvenor8Format(string strLine)
        {
            // Parses the Syvenor8 layout. The header ends at the first blank line after the tank
            // count. A line with "SIMULATION" in its first 20 characters starts a new cycle. Each
            // data row holds a time and then one volume per buffer. Rows starting with "Vols"
            // carry max volumes after a colon. Thresholds, node details and per-cycle top-out
            // resets are not applied in this layout.
            bool bSuccess = true;

            ResultsBufferStatisticsVolumeEntryArray volumes = null;
            ResultsBufferStatisticsVolumeEntryArray maxVolumes = null;
            ResultsBufferStatisticsVolumeEntry lastVolume = null;
            ResultsBufferStatisticsVolumeEntry nextToLastVolume = null;
            ResultsBufferStatisticsBuffer bufferMonitor = null;

            StringArrayList aStrings = null;

            float fTime = 0;
            float fVolume = 0;

            bool bMaxFile = false;

            int nIndex = 0;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();

                    // Reads the filter density from the registry when a valid key exists, and
                    // otherwise uses 730 points per year.
                    if (MainForm.LocalUserRegistry.HaveValidKey)
                        m_nDataFilterNumPointsPerYear = (int)MainForm.LocalUserRegistry.GetValue("BufferStatsDataFilterTimestep", 730);
                    else
                        m_nDataFilterNumPointsPerYear = 730;
                }

                if (!m_bDataStarted)
                {
                    string strTmp = "";

                    // Only the first count line is taken. Per-buffer lists are appended in buffer
                    // order.
                    if ((0 == m_nNumBuffers) && Utils.ExtractData(strLine, "Nr. Tanks", ":", ref m_nNumBuffers))
                    {
                        for (int i = 0; i < m_nNumBuffers; i++)
                        {
                            m_Volumes.Add(new ResultsBufferStatisticsVolumeEntryArray());
                            m_maxVolumes.Add(new ResultsBufferStatisticsVolumeEntryArray());
                            m_newTopOutArray.Add(true);
                            m_newBottomOutArray.Add(true);
                        }
                    }
                    else if (Utils.ExtractData(strLine, "Tank Units", ":", false, ref strTmp))
                    {
                        // As in the comma layout, the units are recorded together with the fixed
                        // sample count.
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eBufferStatisticsUnits, strTmp);
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eBufferStatisticsNumAverageVolumeSamples, kNUMAVERAGEVOLUME_SAMPLES);
                    }
                    else if ((m_nNumBuffers > 0) && (m_nNumNames < m_nNumBuffers) && (-1 != strLine.IndexOf("Tank")))
                    {
                        string strName = "";
                        // Only the BufferID and description parameters are assigned for the name
                        // row here.
                        if (Utils.ExtractData(strLine, "Tank", ":", false, ref strName))
                        {
                            m_nNumNames++;
                            m_dbCommand.Parameters[0].Value = m_nNumNames;
                            m_dbCommand.Parameters[1].Value = strName;
                            m_dbCommand.ExecuteNonQuery();
                        }
                    }

                    // Data mode starts on a blank line, but only once the tank count is known. A
                    // blank line before "Nr. Tanks" keeps the header phase going.
                    m_bDataStarted = ((m_nNumBuffers > 0) && (0 == strLine.Trim().Length));
                }
                else if ((strLine.Length > 20) && (-1 != strLine.IndexOf("SIMULATION", 0, 20)))
                {
                    // A new cycle gets fresh peak/trough monitors for every buffer.
                    m_bufferMonitor = new ArrayList();
                    for (int i = 0; i < m_nNumBuffers; i++)
                        m_bufferMonitor.Add(new ResultsBufferStatisticsBuffer());
                    
                    if (m_nCurrentCycle > 0)    // eg cycle == 1 doesn't need to be dumped
                        DumpVolumeEntriesToDatabase();
                    // Cycles are numbered by counting SIMULATION lines. The first one moves the
                    // count from 0 to 1 without a dump.
                    m_nCurrentCycle++;
                }
                else if ((strLine.Length >= 20) && (-1 == strLine.IndexOf("Time", 0, 16)) && (-1 == strLine.IndexOf("(yrs)", 0, 16)) && (-1 == strLine.IndexOf("-------", 0, 16)))
                {
                    // Reached only by lines of at least 20 characters with no "Time", "(yrs)" or
                    // "-------" in their first 16 characters, which excludes column headings and
                    // rules. A "Vols" prefix marks a max-volume row, and only the text after its
                    // first colon is kept.
                    bMaxFile = (-1 != strLine.IndexOf("Vols", 0, 5));
                    if (bMaxFile)
                        strLine = strLine.Substring(strLine.IndexOf(":") + 1);

                    aStrings = Utils.ExtractDelimitedStrings(strLine, ' ', true, true);
                    // Rows are used only if they hold exactly one time plus one value per buffer.
                    // Other rows are ignored.
                    if (aStrings.Count == (m_nNumBuffers + 1))
                    {
                        fTime = Utils.FastParseFloat(aStrings[0]);
                        for (int i = 1; i <= m_nNumBuffers; i++)
                        {
                            // Monitor and volume array indexes are 0-based, while i is the 1-based
                            // buffer ID.
                            bufferMonitor = (ResultsBufferStatisticsBuffer)m_bufferMonitor[i - 1];
                            volumes = m_Volumes[i - 1];
                            if (volumes != null)
                            {
                                fVolume = Utils.FastParseFloat(aStrings[i]);
                                // Every max value is inserted immediately. This layout does not
                                // skip repeated max values.
                                if (bMaxFile)
                                {
					                m_dbMaxCommand.Parameters[0].Value = m_nCurrentCycle;
					                m_dbMaxCommand.Parameters[1].Value = i;
					                m_dbMaxCommand.Parameters[2].Value = fTime;
					                m_dbMaxCommand.Parameters[3].Value = fVolume;
					                m_dbMaxCommand.ExecuteNonQuery();

                                    maxVolumes = m_maxVolumes[i-1];
                                    if (maxVolumes != null)
                                        maxVolumes.AddEntry(fTime, fVolume, ref nIndex);
                                }
                                else
                                {
                                    lastVolume = volumes.GetLastEntry();
                                    // The plain volume path applies the same duplicate skipping,
                                    // collapsing and peak/trough logic as the comma layout.
                                    if ((lastVolume == null) || ((lastVolume.Time != fTime) || (lastVolume.Volume != fVolume))) // omit points that are equal to the last point
                                    {
                                        CalculateTopAndBottomOutAverages(i, fTime, fVolume);

                                        // There are two fixes for cases caused by per_DataFilter 
                                        // where there is a 0 time period between 3 consecutive entries. 
                                        nextToLastVolume = volumes.GetPrevEntry(-2);
                                        if (nextToLastVolume != null)
                                        {
                                                // Collapses three consecutive points that share a
                                                // time or a volume down to their ends.
                                                if (((nextToLastVolume.Time == lastVolume.Time) && (lastVolume.Time == fTime)) ||
                                                    ((nextToLastVolume.Volume == lastVolume.Volume) && (lastVolume.Volume == fVolume)))
                                                {
                                                    volumes.RemoveAt(volumes.Count - 1);
                                                }
                                        }
                                        if (m_nDataFilterNumPointsPerYear == 0)
                                        {
                                            volumes.AddEntry(fTime, fVolume, ref nIndex);
                                        }
                                        else
                                        {
                                            if (null == volumes.AddEntry(fTime, fVolume, ref nIndex))
                                                throw new Exception("Cannot create volume entry");

                                            // The first point of the cycle is always marked.
                                            if (nIndex == 0)
                                                volumes.SetEntryTypeProperty(nIndex, ResultsBufferStatisticsVolumeEntry.EntryType.ePeakTrough);
                                            else if (false == bufferMonitor.LookingForTrough && false == bufferMonitor.LookingForPeak)
                                            {
                                                if (fVolume > lastVolume.Volume)
                                                {
                                                    // peak is previous point
                                                    bufferMonitor.LookingForPeak = true;
                                                    volumes.SetEntryTypeProperty(nIndex - 1, ResultsBufferStatisticsVolumeEntry.EntryType.ePeakTrough);
                                                }
                                                else if (fVolume < lastVolume.Volume)
                                                {
                                                    // trough is previous point
                                                    bufferMonitor.LookingForTrough = true;
                                                    volumes.SetEntryTypeProperty(nIndex - 1, ResultsBufferStatisticsVolumeEntry.EntryType.ePeakTrough);
                                                }
                                            }

                                            // The new point updates the active peak or trough
                                            // search.
                                            LookForPeakAndTrough(nIndex, bufferMonitor, fVolume, volumes);
                                        }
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
                    Trace.WriteLine(ex.Message + ex.StackTrace);

                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Tracks the highest volume seen during a peak search, along with the first and last index
        /// of that plateau. The first lower value marks both plateau ends and resets the monitor's
        /// high side. For volumes 3, 5, 5, 4 at indexes 0 to 3, the call at index 3 marks indexes 1
        /// and 2 and returns true.
        /// </summary>
        public bool LookForPeak(int nIndex, ResultsBufferStatisticsBuffer bufferMonitor, float fVolume, ResultsBufferStatisticsVolumeEntryArray entryArray)
        {
            bool bCanStartLooking = false;

            // A new high restarts the plateau at this index.
            if (fVolume > bufferMonitor.HighVolume)
            {
                bufferMonitor.HighVolume = fVolume;
                bufferMonitor.HighStartIndex = nIndex;
                bufferMonitor.HighEndIndex = nIndex;
            }
            else if (fVolume == bufferMonitor.HighVolume)
            {
                // An equal value extends the plateau's end.
                bufferMonitor.HighEndIndex = nIndex;
            }
            else if ((bufferMonitor.HighVolume != -999) && (bufferMonitor.HighStartIndex != -1) && (bufferMonitor.HighEndIndex != -1))
            {
                // found a peak - set entries to true
                entryArray.SetEntryTypeProperty(bufferMonitor.HighStartIndex, ResultsBufferStatisticsVolumeEntry.EntryType.ePeakTrough);
                // A one-point peak is marked only once.
                if (bufferMonitor.HighStartIndex != bufferMonitor.HighEndIndex)
                    entryArray.SetEntryTypeProperty(bufferMonitor.HighEndIndex, ResultsBufferStatisticsVolumeEntry.EntryType.ePeakTrough);

                bufferMonitor.Reset(false, true);
                // True tells the caller to start the opposite search with the same point.
                bCanStartLooking = true;
            }

            return bCanStartLooking;
        }

        /// <summary>
        /// Mirrors LookForPeak for minimum values. The first higher value after a recorded low
        /// marks the low plateau's first and last index and resets the low side.
        /// </summary>
        public bool LookForTrough(int nIndex, ResultsBufferStatisticsBuffer bufferMonitor, float fVolume, ResultsBufferStatisticsVolumeEntryArray entryArray)
        {
            bool bCanStartLooking = false;

            // A new low restarts the plateau at this index.
            if (fVolume < bufferMonitor.LowVolume)
            {
                bufferMonitor.LowVolume = fVolume;
                bufferMonitor.LowStartIndex = nIndex;
                bufferMonitor.LowEndIndex = nIndex;
            }
            else if (fVolume == bufferMonitor.LowVolume)
            {
                // An equal value extends the low plateau.
                bufferMonitor.LowEndIndex = nIndex;
            }
            else if ((bufferMonitor.LowVolume != -999) && (bufferMonitor.LowStartIndex != -1) && (bufferMonitor.LowEndIndex != -1))
            {
                // found a trough - set entries to true
                entryArray.SetEntryTypeProperty(bufferMonitor.LowStartIndex, ResultsBufferStatisticsVolumeEntry.EntryType.ePeakTrough);
                // A single-point trough is marked only once.
                if (bufferMonitor.LowStartIndex != bufferMonitor.LowEndIndex)
                    entryArray.SetEntryTypeProperty(bufferMonitor.LowEndIndex, ResultsBufferStatisticsVolumeEntry.EntryType.ePeakTrough);

                bufferMonitor.Reset(true, false);
                bCanStartLooking = true;
            }
            
            return bCanStartLooking;
        }

        /// <summary>
        /// Runs whichever search is active. When one completes, the same point immediately seeds
        /// the opposite search, so peaks and troughs alternate. Exceptions are logged and
        /// swallowed, so the caller keeps going.
        /// </summary>
        public void LookForPeakAndTrough(int nIndex, ResultsBufferStatisticsBuffer bufferMonitor, float fVolume, ResultsBufferStatisticsVolumeEntryArray entryArray)
        {
            try
            {
                if (bufferMonitor.LookingForPeak)
                {
                    if (LookForPeak(nIndex, bufferMonitor, fVolume, entryArray))
                        LookForTrough(nIndex, bufferMonitor, fVolume, entryArray);
                }
                else if (bufferMonitor.LookingForTrough)
                {
                    if (LookForTrough(nIndex, bufferMonitor, fVolume, entryArray))
                        LookForPeak(nIndex, bufferMonitor, fVolume, entryArray);
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Converts a sample position to time at 300 samples per time unit. For example, 150 gives
        /// 0.5.
        /// </summary>
        protected float CalcAveragesTimeFromPoint(float fPoint)
        {
            return fPoint / kNUMAVERAGEVOLUME_SAMPLES;
        }

        /// <summary>
        /// Converts time to a sample position by truncating. For example, 0.999 × 300 = 299.7 gives
        /// 299.
        /// </summary>
        protected int CalcAveragesPointFromTime(float fTime)
        {
            return (int)(fTime * kNUMAVERAGEVOLUME_SAMPLES);
        }

        /// <summary>
        /// Adds to the top-out and bottom-out totals using the 1-based buffer ID. Only pairs of
        /// consecutive readings that are both past a threshold count. With a top level of 99.7,
        /// going from (1.0, 99.8) to (1.2, 99.9) adds 0.2 to the duration and, if this is the first
        /// pair of the run, one event. A single high point adds nothing.
        /// </summary>
        protected void CalculateTopAndBottomOutAverages(int nBufferID, float fTime, float fVolume)
        {
            ResultsBufferStatisticsVolumeEntry lastVolume = null;
            float fStartTime = 0;
            float fDuration = 0;

            try
            {
                // Buffers flagged as transport are left out of all top/bottom-out statistics.
                if (false == m_dictBufferIDIsTransport.ContainsKey(nBufferID))
                {
                    // GetLastEntry takes a 0-based index.
                    lastVolume = GetLastEntry(nBufferID - 1);
                    if (lastVolume != null)
                    {
                        if (lastVolume.Volume >= m_fTopOutLevel)
                        {
                            if (fVolume >= m_fTopOutLevel)
                            {
                                fStartTime = lastVolume.Time;

                                fDuration = Math.Abs(fTime - fStartTime);
                                m_fAveTopOutDuration += fDuration;
                                // Counts the event only on the first pair of a run. The flag then
                                // stays false until a reading below the level resets it.
                                if (m_newTopOutArray[nBufferID - 1])
                                    m_nAveNumTopOuts++;
                                m_newTopOutArray[nBufferID - 1] = false;
                            }
                        }
                        else
                            m_newTopOutArray[nBufferID - 1] = true;

                        if (lastVolume.Volume <= m_fBottomOutLevel)
                        {
                            if (fVolume <= m_fBottomOutLevel)
                            {
                                fStartTime = lastVolume.Time;

                                fDuration = Math.Abs(fTime - fStartTime);
                                m_fAveBottomOutDuration += fDuration;

                                // Bottom-out events follow the same one-count-per-run rule.
                                if (m_newBottomOutArray[nBufferID - 1])
                                    m_nAveNumBottomOuts++;
                                m_newBottomOutArray[nBufferID - 1] = false;
                            }
                        }
                        else
                            m_newBottomOutArray[nBufferID - 1] = true;
                    }
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Takes a 0-based buffer index. An out-of-range index throws to the caller's handler.
        /// </summary>
        protected ResultsBufferStatisticsVolumeEntry GetLastEntry(int nBufferID)
        {
            ResultsBufferStatisticsVolumeEntryArray volumes = null;
            ResultsBufferStatisticsVolumeEntry volume = null;

            volumes = m_Volumes[nBufferID];
            if (volumes != null)
                volume = volumes.GetLastEntry();

            return volume;
        }

        /// <summary>
        /// Step lookup that returns the last max volume recorded at or before fTime. It returns 0
        /// when there are no entries or fTime comes before the first one. With entries (0.0, 5) and
        /// (0.4, 7), a time of 0.3 gives 5, 0.5 gives 7, and -0.1 gives 0. It relies on
        /// GetNextEntry returning entries in ascending time order.
        /// </summary>
        protected float GetMaxVolumeAtTime(int nBufferID, float fTime)
        {
            ResultsBufferStatisticsVolumeEntryArray volumes = null;
            ResultsBufferStatisticsVolumeEntry volume = null;
            float fVolume = 0.0f;
            int nIndex = 0;

            try
            {
                volumes = m_maxVolumes[nBufferID - 1];
                if (volumes != null)
                {
                    while ((volume = volumes.GetNextEntry(ref nIndex)) != null)
                    {
                        if (volume.Time > fTime)
                            break;

                        fVolume = volume.Volume;
                    }
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(ex.Message + ex.StackTrace);
            }

            return fVolume;
        }
        
        /// <summary>
        /// Flushes the current cycle's held points for every buffer, either as per-row inserts or
        /// as one blob. It then replaces the volume and max arrays with empty ones for the next
        /// cycle. Errors are logged and swallowed, and the stream is always closed.
        /// </summary>
        protected void DumpVolumeEntriesToDatabase()
        {
            ResultsBufferStatisticsVolumeEntryArray volumes = null;
            ResultsBufferStatisticsVolumeEntry volume = null;
            int nIndex = 0;
            // When the filter setting is 0, this float division gives infinity, but the value is
            // used only when the setting is non-zero.
            float fMaxReqDiff = 1.0f / m_nDataFilterNumPointsPerYear;
            MemoryStream outFile = null;
            
            try
            {
                // Blob layout: a leading short 1 for cycle 1 only, then byte 0 and the cycle
                // number. Each point follows as byte 1, byte buffer ID, time and volume, with the
                // WriteToStream overload chosen by each cast type.
                if (Properties.Settings.Default.WriteDataToBlob > 0)
                {
                    outFile = new MemoryStream();
                    if (m_nCurrentCycle == 1)
                    {
                        Utils.WriteToStream(outFile, (short)1);
                    }

                    Utils.WriteToStream(outFile, (byte)0);
                    Utils.WriteToStream(outFile, m_nCurrentCycle);
                }
                

                for (int i = 1; i <= m_Volumes.Count; i++)
                {
                    volumes = m_Volumes[i - 1];
                    if (volumes != null)
                    {
                        // Filtering uses the largest allowed gap and the system life rounded up.
                        // For example, 730 points per year gives about 0.00137, and a life of 12.3
                        // becomes 13.
                        if (m_nDataFilterNumPointsPerYear != 0)
			                volumes.ApplyDataFiltering(fMaxReqDiff, (float) Math.Ceiling(m_Manager.ModelDetails.SystemLife));

                        if (Properties.Settings.Default.WriteDataToBlob > 0)
                        {
                            nIndex = 0;

                            while ((volume = volumes.GetNextEntry(ref nIndex)) != null)
                            {
                                Utils.WriteToStream(outFile, (byte)1);
                                // The cast to byte keeps only the low 8 bits of buffer IDs above
                                // 255.
                                Utils.WriteToStream(outFile, (byte)i);
                                Utils.WriteToStream(outFile, volume.Time);
                                Utils.WriteToStream(outFile, volume.Volume);
                            }
                        }
                        else
                        {
                            nIndex = 0;

                            // Per-row path: one insert per kept point, tagged with the cycle being
                            // flushed.
                            while ((volume = volumes.GetNextEntry(ref nIndex)) != null)
                            {
                                m_dbDataCommand.Parameters[0].Value = m_nCurrentCycle;
                                m_dbDataCommand.Parameters[1].Value = i;
                                m_dbDataCommand.Parameters[2].Value = volume.Time;
                                m_dbDataCommand.Parameters[3].Value = volume.Volume;
                                m_dbDataCommand.ExecuteNonQuery();
                        
                            }
                        }
                    }
                }

                if (Properties.Settings.Default.WriteDataToBlob > 0)
                {
                    // MemoryStream.GetBuffer can return an array longer than the written data, so
                    // outFile.Length is passed to bound what is stored.
                    DataUtils.InsertBlobIntoTableInChunks(m_Manager.DBConnection, m_Manager.DBTransaction, "ResultsBufferStatisticsVolumeBLOB", "Data", outFile.GetBuffer(), outFile.Length, Properties.Settings.Default.WriteDataBlobChunkSize);

                }

                // Fresh arrays for both volumes and maxima mean duplicate checks and collapsing
                // start over in each cycle.
                m_Volumes = new List<ResultsBufferStatisticsVolumeEntryArray>();
                m_maxVolumes = new List<ResultsBufferStatisticsVolumeEntryArray>();
                for (int i = 0; i < m_nNumBuffers; i++)
                {
                    m_Volumes.Add(new ResultsBufferStatisticsVolumeEntryArray());
                    m_maxVolumes.Add(new ResultsBufferStatisticsVolumeEntryArray());
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(ex.Message + ex.StackTrace);
            }
            finally
            {
                if (outFile != null)
                {
                    outFile.Close();
                    outFile = null;
                }
            }
        }

        /// <summary>
        /// Turns the accumulated totals into averages per storage tank and cycle. With 2 storage
        /// tanks and 3 cycles, the divisor is 6. If there are 12 top-outs, 2 per divisor unit, and
        /// 0.5 time units that become 4380 hours, the average duration is 4380 / (6 × 2) = 365
        /// hours per top-out.
        /// </summary>
        protected void DumpAverageTopBottomOutValuesToDatabase()
        {
            int nDivisor = 0;

            try
            {
                // convert years to hours
                m_fAveTopOutDuration *= 8760;
                m_fAveBottomOutDuration *= 8760;

                // calculate average durations for top out and bottom out
                float fAveNumTopOuts = m_nAveNumTopOuts;
                float fAveNumBottomOuts = m_nAveNumBottomOuts;

                // In the Syvenor8 layout the storage count stays 0, so the divisor is 0 and only
                // the hour scaling is applied.
                nDivisor = m_nNumStorageTanks * m_nCurrentCycle;    // eg ave num top outs per storage tank
                if (nDivisor != 0)
                {
                    fAveNumTopOuts /= nDivisor;
                    fAveNumBottomOuts /= nDivisor;
            

                    // Multiplying back by the divisor makes this the total duration divided by the
                    // total event count. With no events, the duration is divided by the divisor
                    // alone.
                    if (fAveNumTopOuts != 0)
                        m_fAveTopOutDuration /= nDivisor * fAveNumTopOuts;
                    else
                        m_fAveTopOutDuration /= nDivisor;
                    if (fAveNumBottomOuts != 0)
                        m_fAveBottomOutDuration /= nDivisor * fAveNumBottomOuts;
                    else
                        m_fAveBottomOutDuration /= nDivisor;
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Dumps only happen on a cycle change, so the last cycle is flushed here before the
        /// averages are computed. The order matters: volumes first, then averages.
        /// </summary>
        public override void SimulatorFinishedCleanUp()
        {
            try
            {
                DumpVolumeEntriesToDatabase();
                DumpAverageTopBottomOutValuesToDatabase();
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes 182013 volume rows straight to the given connection and transaction. All rows use
        /// cycle 1 and buffer 1, a fixed volume of 100.21, and time rising by 0.00001 from 0. It
        /// replaces m_dbCommand with its own command.
        /// </summary>
        public void FillTest(OleDbConnection dbConnection, OleDbTransaction dbTransaction)
        {
            try
            {
                // Set up a seperate command for inserting data values quickly
                m_dbCommand = new OleDbCommand();
                m_dbCommand.Connection = dbConnection;
                m_dbCommand.Transaction = dbTransaction;
                m_dbCommand.CommandText = "INSERT INTO ResultsBufferStatisticsVolume ([Cycle], [BufferID], [Time], [Volume]) VALUES (@Cycle, @BufferID, @Time, @Volume)";
                m_dbCommand.Parameters.Add("@Cycle", OleDbType.SmallInt);
                m_dbCommand.Parameters.Add("@BufferID", OleDbType.UnsignedTinyInt);
                m_dbCommand.Parameters.Add("@Time", OleDbType.Single);
                m_dbCommand.Parameters.Add("@Volume", OleDbType.Single);
                m_dbCommand.Prepare();

                float time = 0.0f;
                for (int i = 0; i < 182013; i++)
                {
                    m_dbCommand.Parameters[0].Value = 1;
                    m_dbCommand.Parameters[1].Value = 1;
                    m_dbCommand.Parameters[2].Value = time;
                    // 1*100.21 is a double constant, so the parameter is given a double to convert
                    // to Single.
                    m_dbCommand.Parameters[3].Value = 1*100.21;
                    m_dbCommand.ExecuteNonQuery();
                    // Float accumulation adds rounding drift, so later times are not exact
                    // multiples of the step.
                    time = time + 0.00001f;
                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }
    }
}

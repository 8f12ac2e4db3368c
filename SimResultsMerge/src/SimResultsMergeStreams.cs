/*
 * Merges one kind of section from several simulation result files into one output. Each BaseStream
 * subclass receives the section's lines through ProcessLine: first from the initial file in Load
 * mode, which records headers and values, then from each later file in Merge mode, which combines,
 * appends or ignores them. Export then writes the merged section to a StreamWriter, mostly with a
 * numeric line prefix. The cycle-based sections spill data lines into temporary files keyed by a
 * cycle number offset by a global INITSC value. The flaring and maintenance-cost sections keep
 * numeric tables in memory and average them using global simulation counts, which must describe
 * the current file before its lines arrive.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SimResultsMerge
{
    #region ResultsStreamFlowAnalysisCycle

    /// <summary>
    /// Common contract for a section handler. ProcessLine is fed one line at a time, Export writes
    /// what was gathered, and Dispose frees anything held between the two.
    /// </summary>
    public abstract class BaseStream
    {
        #region Public Functions

        /// <summary>
        /// Tells whether a line comes from the first file (Load, which records headers and builds
        /// tables) or a later file (Merge). Because the aliases below share Load's value, a test
        /// such as Mode.Load == mode is true for all of them, and Merge is the only other value.
        /// </summary>
        public enum Mode
        {
            Load,
            Merge,
            // The handlers' own names for the first file's mode: each stands for Load.
            Initial = Load,
            Create = Load,
            eFromFile1 = Load,
            MERGE_NO_ACCUMULATOR = Load,
            eFillDataStructure = Load,
            Process = Load,
            Extraction = Load,
            eLoadingIntialFile = Load,
            FIRST = Load,
            eFirstReading = Load,
            PROCESSFIRSTFILE = Load,
            eCopyHeaders = Load,
            Interpret = Load,
        }

        /// <summary>
        /// Handles one line of this section in the given mode. Every override here catches its own
        /// exceptions and reports them by returning false.
        /// </summary>
        abstract public bool ProcessLine(string strLine, Mode mode);
        /// <summary>
        /// Writes the accumulated section to the destination. In the temp-file handlers this also
        /// closes and deletes the temporary files, so it can produce their data only once per
        /// instance.
        /// </summary>
        abstract public void Export(StreamWriter streamDestination);
        public bool bIsStreamUsed { get { return m_bIsStreamUsed; } set { m_bIsStreamUsed = value; } }

        /// <summary>
        /// Hook that receives a file number and simulation run counts. The base version does
        /// nothing, and ResultsFlaringData overrides it to reset its line parser for the next file.
        /// </summary>
        public virtual void PerfomPostFileLoadOperations(int nFileNum, int nStoredSimulationRuns, int nThisSimulationRuns)
        {
        }

        /// <summary>
        /// Does nothing here; the temp-file handlers override it to release their files.
        /// </summary>
        public virtual void Dispose()
        //	=================================================================================================================
        {
        }//	End of Dispose()
        #endregion

        #region Protected Members

        protected bool m_bIsStreamUsed;

        /// <summary>
        /// Closes a section's temporary file streams and deletes their files, also when the merge
        /// stopped before or during Export.
        /// </summary>
        protected static void ReleaseTempFiles(IDictionary<int, FileStream> dictCycleStreams, IDictionary<int, string> dictTempFilePath)
        {
            // Export may already have disposed some of these streams. Disposing a FileStream again
            // has no effect, so this loop does not need to know how far Export got.
            foreach (FileStream fs in dictCycleStreams.Values)
            {
                if (null != fs)
                {
                    fs.Dispose();
                }
            }
            foreach (string strPath in dictTempFilePath.Values)
            {
                Utils.DeleteFile(strPath);
            }
            // Clearing both maps makes a second call do nothing and keeps later lookups away from
            // disposed streams.
            dictCycleStreams.Clear();
            dictTempFilePath.Clear();
        }

        #endregion
    }

    /// <summary>
    /// Handles the flow-analysis cycle section. Header lines are kept from the first file only.
    /// Data lines from every file are prefixed with "  39:" and appended to one temporary file per
    /// block, keyed by the adjusted cycle number of the block's first data line.
    /// </summary>
    class ResultsStreamFlowAnalysisCycle : BaseStream
    {
        #region Public Functions
        public ResultsStreamFlowAnalysisCycle()
        //	=================================================================================================================
        {
            // SortedDictionary makes Export emit blocks in ascending key order, so blocks from all
            // files are interleaved by adjusted cycle number rather than by file.
            m_dictCycleStreams = new SortedDictionary<int, FileStream>();
            m_dictTempFilePath = new Dictionary<int, string>();
            m_listHeaders = new List<string>();

        }// End of ResultsStreamFlowAnalysisCycle()

        /// <summary>
        /// Needed even after Export, because Export closes and deletes the files but leaves both
        /// maps filled; ReleaseTempFiles then clears them.
        /// </summary>
        public override void Dispose()
        //	=================================================================================================================
        {
            ReleaseTempFiles(m_dictCycleStreams, m_dictTempFilePath);
            base.Dispose();
        }//	End of Dispose()

        override public bool ProcessLine(string strLine, BaseStream.Mode mode)
        //	=================================================================================================================
        {
            bool bSuccess = true;
            try
            {
                // A SubNet line opens a new block, so the current key is cleared and the next data
                // line chooses the temp file.
                if (-1 != strLine.IndexOf("SubNet     :"))
                {
                    m_nIndexSimNumberPlusINITSC = null;
                }

                // Lines with any of these labels are headers. They are stored in Load mode only,
                // so later files' copies are dropped, and they never go to a temp file.
                if (-1 != strLine.IndexOf("SubNet     :") ||
                    -1 != strLine.IndexOf("Product    :") ||
                    -1 != strLine.IndexOf("Stream ref :") ||
                    -1 != strLine.IndexOf("Prod Units :") ||
                    -1 != strLine.IndexOf("Cycl.\tInt."))
                {
                    if (Mode.Load == mode)
                    {
                        m_listHeaders.Add(strLine);
                    }
                }
                else
                {
                    // Any other line is data, and its first tab-separated field must be an integer
                    // cycle number. A non-numeric field makes int.Parse throw, which the catch
                    // turns into a false return.
                    int nCycleNumber = int.Parse(Utils.ExtractDelimitedString(strLine, '\t', 0, false, true));
                    // Offsets the cycle by the current file's INITSC number minus one; with
                    // Global_nThisINITSCNumber 5 a cycle 2 becomes 6, and with 1 it is unchanged.
                    int nAdjustedCycleNumber = nCycleNumber + (ResultsSpreadSheet.Global_nThisINITSCNumber - 1);
                    // The line is rewritten only when the offset is nonzero. The adjusted number,
                    // right-aligned in five characters, replaces everything before the first tab,
                    // e.g. "2\t..." with INITSC 5 becomes "    6\t...". A line without a tab keeps
                    // its text.
                    if (nCycleNumber != nAdjustedCycleNumber)
                    {
                        int nTabCharacterIndex = strLine.IndexOf('\t');
                        if (-1 != nTabCharacterIndex)
                        {
                            strLine = string.Format("{0,5}{1}", nAdjustedCycleNumber.ToString(), strLine.Substring(nTabCharacterIndex));
                        }
                    }

                    // The first data line after a header fixes the block's key. Later lines of the
                    // block go to the same file even if their own cycle numbers differ.
                    if (null == m_nIndexSimNumberPlusINITSC)
                    {
                        m_nIndexSimNumberPlusINITSC = nAdjustedCycleNumber;

                        // When a later file yields a key already seen, its lines are appended to
                        // the existing temp file instead of starting a new one.
                        if (!m_dictCycleStreams.ContainsKey((int)m_nIndexSimNumberPlusINITSC))
                        {
                            string strTempFileName = Utils.CreateTempFileWithExtension(".tmp");
                            // OpenOrCreate with ReadWrite keeps one stream open for the writes
                            // here and for the seek and read in Export.
                            m_dictCycleStreams.Add((int)m_nIndexSimNumberPlusINITSC, new FileStream(strTempFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite));
                            // The path is stored under the same key so Export and Dispose can
                            // delete the file.
                            m_dictTempFilePath.Add((int)m_nIndexSimNumberPlusINITSC, strTempFileName);
                        }
                    }

                    // Each stored line gets the section prefix and a CRLF terminator, because
                    // Export copies the bytes to the output without adding line breaks.
                    byte[] bytesExportLine = Utils.StrToByteArray("  39:" + strLine + "\r\n");
                    if (null != m_dictCycleStreams[(int)m_nIndexSimNumberPlusINITSC])
                    {
                        m_dictCycleStreams[(int)m_nIndexSimNumberPlusINITSC].Write(bytesExportLine, 0, bytesExportLine.GetLength(0));
                    }
                }
            }
            catch (Exception e)
            {
                // Logs the error to the batch log, and to Trace when error tracing is on, then
                // reports failure through the return value.
                MainForm.WriteBatchManagerLogMessage(e);
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
                bSuccess = false;
            }

            return bSuccess;
        }//	End of ProcessLine()

        /// <summary>
        /// Writes the headers, then each temp file's contents in key order, closing and deleting
        /// each file right after copying it. A null writer writes nothing and leaves the files for
        /// Dispose.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        //	=================================================================================================================
        {
            try
            {
                if (null != swOutfile)
                {
                    foreach (string strHeader in m_listHeaders)
                    {
                        // Headers were stored without the prefix, so it is added here; data lines
                        // already carry it.
                        swOutfile.WriteLine("  39:" + strHeader);
                    }

                    foreach (int nSimulationNumber in m_dictCycleStreams.Keys)
                    {
                        // Rewinds first, because after the writes in ProcessLine the position is
                        // at the end of the file.
                        m_dictCycleStreams[nSimulationNumber].Seek(0, SeekOrigin.Begin);
                        byte[] buf = new byte[(int)m_dictCycleStreams[nSimulationNumber].Length];
                        m_dictCycleStreams[nSimulationNumber].Read(buf, 0, (int)m_dictCycleStreams[nSimulationNumber].Length);
                        // The whole file is decoded as ASCII in one piece and written as-is,
                        // keeping the CRLF line ends added in ProcessLine.
                        string strSectionData = System.Text.Encoding.ASCII.GetString(buf);
                        swOutfile.Write(strSectionData);

                        // The map entries stay after the file is closed and deleted; Dispose
                        // clears them later.
                        m_dictCycleStreams[nSimulationNumber].Close();
                        m_dictCycleStreams[nSimulationNumber].Dispose();
                        if (m_dictTempFilePath.ContainsKey(nSimulationNumber))
                        {
                            Utils.DeleteFile(m_dictTempFilePath[nSimulationNumber]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged only. A failure part way leaves a partial section in the
                // output and the remaining files for Dispose to delete.
                MainForm.WriteBatchManagerLogMessage(e);
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
            }

        }//	End of Export()
        #endregion

        #region Protected Members

        protected SortedDictionary<int, FileStream> m_dictCycleStreams;
        protected Dictionary<int, string> m_dictTempFilePath;
        /// <summary>
        /// Key of the block now being filled; null from a SubNet header until the next data line.
        /// </summary>
        protected int? m_nIndexSimNumberPlusINITSC;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eStreamFlowAnalysisCycle;
        protected List<string> m_listHeaders = new List<string>();

        #endregion
    }

    #endregion

    #region ResultsResourceLog
    /// <summary>
    /// Copies the resource-log section from the first file only. Load-mode lines are kept, and
    /// Merge-mode lines are ignored, so Export writes the first file's section back unchanged.
    /// </summary>
    class ResultsResourceLog : BaseStream
    {
        #region Public Functions
        override public bool ProcessLine(string strLine, BaseStream.Mode mode)
        //	=================================================================================================================
        {
            try
            {
                if (Mode.Load == mode)
                {
                    // Stored exactly as received; Export adds no prefix or formatting.
                    m_strLines.Add(strLine);
                }
            }
            catch (Exception e)
            {
                MainForm.WriteBatchManagerLogMessage(e);
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
                return false;
            }
            return true;
        }//	End of ProcessLine()

        override public void Export(StreamWriter swOutfile)
        //	=================================================================================================================
        {
            try
            {
                foreach (string strLine in m_strLines)
                {
                    swOutfile.WriteLine(strLine);
                }
            }
            catch (Exception e)
            {
                MainForm.WriteBatchManagerLogMessage(e);
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
            }
        }//	End of Export()
        #endregion

        #region Private Attributes
        protected List<string> m_strLines = new List<string>();
        protected int m_iCurrentSim;

        #endregion
    }
    #endregion

    #region ResultsFlaringData
    /// <summary>
    /// One data row of a flare. Merge mode replaces each of its six values with a running mean.
    /// </summary>
    public class ResultsFlaringDataItem
    {
        public double NumOccurrences { get; set; }
        public double FlaringDuration { get; set; }
        public double FlaringVolume { get; set; }
        public double ShutInDuration { get; set; }
        public double ShutInVolume { get; set; }
        public double FlaringLimit { get; set; }
    }

    /// <summary>
    /// One flare block: its three header values, its data rows in file order, and a cursor that
    /// pairs each incoming Merge row with the stored row at the same position.
    /// </summary>
    public class ResultsFlaringDataFlare
    {
        public string FlareName { get; set; }
        public double NumAccountingPeriods { get; set; }
        public double VolumeLimit { get; set; }
        public double AccountingPeriod { get; set; }
        public List<ResultsFlaringDataItem> Data { get; set; } = new List<ResultsFlaringDataItem>();

        /// <summary>
        /// Position of the next stored row to merge. ProcessingNextFile resets it when a later
        /// file's name line for this flare is read.
        /// </summary>
        public int ProcessingIndex { get; set; }

        public void ProcessingNextFile()
        {
            ProcessingIndex = 0;
        }

        public ResultsFlaringDataItem GetNextProcessingItem()
        {
            // Throws when a later file has more rows for this flare than the first file: with 4
            // stored rows, a fifth row reaches index 4 and fails. A file with fewer rows raises
            // nothing, and stored rows past its last row keep their earlier values.
            if (ProcessingIndex < 0 || ProcessingIndex >= Data.Count)
            {
                throw new Exception(String.Format("Unexpected call to GetNextProcessingItem() for flare '{0}' found in stream 4444 of merge file - likely differing number of data items.", FlareName));
            }

            var currItem = Data[ProcessingIndex];
            ProcessingIndex++;
            return currItem;
        }
    }

    /// <summary>
    /// Parses the flaring section as a state machine over a fixed layout: initial header lines up
    /// to a line containing "4444.", then for each flare an "n of m" line, a line of three '|'
    /// values, a name line and data rows of six '|' values. Load mode builds the flares and keeps
    /// their first-seen order. Merge mode finds each flare by name and averages its rows position
    /// by position into the stored ones.
    /// </summary>
    public class ResultsFlaringData : BaseStream
    {
        #region Public Functions

        /// <summary>
        /// Which line of the layout the parser expects next. The field starts at eInitialHeader,
        /// the enum's default value of 0.
        /// </summary>
        public enum State
        {
            eInitialHeader = 0,
            eFlareHeader1 = 1,
            eFlareHeader2 = 2,
            eFlareHeader3 = 3,
            eData = 4
        }

        /// <summary>
        /// Returns the live dictionary, so changes made through it affect what Export writes.
        /// </summary>
        public Dictionary<string, ResultsFlaringDataFlare> Flares { get { return m_dictFlares; } }

        /// <summary>
        /// Resets the parser so the next file is read from its initial header again. Without this,
        /// that file's first lines would be taken as data rows of the previous file's last flare.
        /// </summary>
        public override void PerfomPostFileLoadOperations(int nFileNum, int nStoredSimulationRuns, int nThisSimulationRuns)
        {
            m_interpretState = State.eInitialHeader;
            m_currentFlare = null;
        }

        override public bool ProcessLine(string strLine, BaseStream.Mode mode)
        //	=================================================================================================================
        {
            // Simulations merged before this file, the global total less this file's runs; e.g. a
            // total of 30 with 10 runs in this file gives 20.
            int nFilePreExportNumberOfSimulations = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nFileNumberOfSimulations = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                // Blank lines are skipped in every state, so they can separate blocks without
                // moving the parser.
                if(String.IsNullOrWhiteSpace(strLine))
                {
                   return true;
                }

                // Among data rows, a line containing " of " starts the next flare. The state
                // changes before the branches below, so the same line is then handled by the
                // eFlareHeader1 branch.
                if (State.eData == m_interpretState)
                {
                    if (-1 != strLine.IndexOf(" of "))
                    {
                        m_interpretState = State.eFlareHeader1;
                    }
                }

                // Lines before the marker are stored in Load mode. The line holding "4444." is
                // stored as well, and the parser then waits for a flare's "n of m" line.
                if (State.eInitialHeader == m_interpretState)
                {
                    if (Mode.Load == mode)
                    {
                        m_strListHeaders.Add(strLine);
                    }

                    if (-1 != strLine.IndexOf("4444."))
                    {
                        m_interpretState = State.eFlareHeader1;
                    }
                    return true;
                }

                else if (State.eFlareHeader1 == m_interpretState)
                {
                    // A line without " of " leaves the state unchanged, so lines are passed over
                    // until one contains it. Export renumbers flares from its own list rather than
                    // from this line.
                    int nAccountPeriodIndex = strLine.IndexOf(" of ", StringComparison.InvariantCulture);
                    if (-1 != nAccountPeriodIndex)
                    {
                        int index = Utils.FastParseInt(strLine.Substring(0, nAccountPeriodIndex));
                        m_interpretState = State.eFlareHeader2;
                    }
                }

                else if (State.eFlareHeader2 == m_interpretState)
                {
                    double fNumAccountingPeriods;
                    double fVolumeLimit;
                    double fAccountingPeriod;

                    // The three values are parsed in both modes, but only Load keeps them, so a
                    // later file's header values for a flare are discarded.
                    ParseHeaderLineValues(strLine, out fNumAccountingPeriods, out fVolumeLimit, out fAccountingPeriod);

                    if (Mode.Load == mode)
                    {
                        // The new flare stays in m_currentFlare until the name line puts it into
                        // the dictionary.
                        m_currentFlare = new ResultsFlaringDataFlare
                        {
                            NumAccountingPeriods = fNumAccountingPeriods,
                            VolumeLimit = fVolumeLimit,
                            AccountingPeriod = fAccountingPeriod
                        };
                    }

                    m_interpretState = State.eFlareHeader3;
                }

                else if (State.eFlareHeader3 == m_interpretState)
                {
                    // Flares are matched across files by their trimmed name line.
                    string strFlareName = strLine.Trim();

                    if (Mode.Load == mode)
                    {
                        m_currentFlare.FlareName = strFlareName;
                        // Dictionary.Add throws on a name already present, so a repeated flare
                        // name fails the line. m_listFlareNames keeps first-seen order for Export.
                        m_dictFlares.Add(strFlareName, m_currentFlare);
                        m_listFlareNames.Add(strFlareName);
                    }
                    else
                    {
                        // In Merge mode every flare must have appeared in the first file, and an
                        // unknown name is an error. The cursor is rewound so this file's rows
                        // start at the flare's first stored row.
                        if (!m_dictFlares.ContainsKey(strFlareName))
                        {
                            throw new Exception(String.Format("Unexpected flare '{0}' found in stream 4444 of merge file.", strFlareName));
                        }

                        m_currentFlare = m_dictFlares[strFlareName];
                        m_currentFlare.ProcessingNextFile();
                    }

                    m_interpretState = State.eData;
                }
                else if (State.eData == m_interpretState)
                {
                    double fNumOccurrences;
                    double fFlaringDuration;
                    double fFlaringVolume;
                    double fShutInDuration;
                    double fShutInVolume;
                    double fFlaringLimit;

                    ParseDataLineValues(strLine, out fNumOccurrences, 
                        out fFlaringDuration, out fFlaringVolume, out fShutInDuration, out fShutInVolume, out fFlaringLimit);

                    if (Mode.Load == mode)
                    {
                        m_currentFlare.Data.Add(new ResultsFlaringDataItem { 
                            NumOccurrences = fNumOccurrences,
                            FlaringDuration = fFlaringDuration,
                            FlaringVolume = fFlaringVolume,
                            ShutInDuration = fShutInDuration,
                            ShutInVolume = fShutInVolume,
                            FlaringLimit = fFlaringLimit
                        });
                    }
                    else
                    {
                        // Pairs this row with the stored row at the cursor and advances the
                        // cursor; extra rows throw.
                        var currItem = m_currentFlare.GetNextProcessingItem();
                        if(currItem != null)
                        {
                            // Each field becomes MergeMethods.MeanCalculation of the stored value
                            // and this file's value, given the earlier run count and this file's
                            // run count computed at the top.
                            currItem.NumOccurrences = MergeMethods.MeanCalculation(currItem.NumOccurrences, 
                                fNumOccurrences, nFilePreExportNumberOfSimulations, nFileNumberOfSimulations);

                            currItem.FlaringDuration = MergeMethods.MeanCalculation(currItem.FlaringDuration,
                                fFlaringDuration, nFilePreExportNumberOfSimulations, nFileNumberOfSimulations);

                            currItem.FlaringVolume = MergeMethods.MeanCalculation(currItem.FlaringVolume,
                                fFlaringVolume, nFilePreExportNumberOfSimulations, nFileNumberOfSimulations);

                            currItem.ShutInDuration = MergeMethods.MeanCalculation(currItem.ShutInDuration,
                                fShutInDuration, nFilePreExportNumberOfSimulations, nFileNumberOfSimulations);

                            currItem.ShutInVolume = MergeMethods.MeanCalculation(currItem.ShutInVolume,
                                fShutInVolume, nFilePreExportNumberOfSimulations, nFileNumberOfSimulations);

                            currItem.FlaringLimit = MergeMethods.MeanCalculation(currItem.FlaringLimit,
                                fFlaringLimit, nFilePreExportNumberOfSimulations, nFileNumberOfSimulations);
                        }
                    }   
                }
            }
            catch (Exception e)
            {
                // Unlike the other handlers, this one traces the error but does not write it to
                // the batch log.
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);

                return false;
            }

            return true;
        }//	End of ProcessLine()

        /// <summary>
        /// Splits on '|' and expects exactly three fields: number of accounting periods, volume
        /// limit and accounting period. Any other count is passed to
        /// CustomExceptions.ThrowInvalidNumberOfFieldsException with the expected count and section
        /// number 4444.
        /// </summary>
        static void ParseHeaderLineValues(string strLine, out double fNumAccountingPeriods, out double fVolumeLimit, out double fAccountingPeriod)
        {
            fNumAccountingPeriods = 0;
            fVolumeLimit = 0;
            fAccountingPeriod = 0;

            List<string> listResult = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
            if (listResult.Count != 3)
            {
                CustomExceptions.ThrowInvalidNumberOfFieldsException(3, 4444, strLine);
            }

            for (int i = 0; i < 3; i++)
            {
                string strField = listResult[i];

                switch (i)
                {
                    case 0:
                        // The int cast cuts the period count to a whole number before it is stored
                        // as a double, e.g. 12.7 becomes 12.
                        fNumAccountingPeriods = (int)Utils.FastParseDouble(strField);
                        break;

                    case 1:
                        fVolumeLimit = Utils.FastParseDouble(strField);
                        break;

                    case 2:
                        fAccountingPeriod = Utils.FastParseDouble(strField);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Same pattern for data rows: six '|' fields, in the order of ResultsFlaringDataItem's
        /// properties.
        /// </summary>
        static void ParseDataLineValues(string strLine, out double fNumOccurrences, out double fFlaringDuration, 
            out double fFlaringVolume, out double fShutInDuration, out double fShutInVolume, out double fFlaringLimit)
        {
            fNumOccurrences = 0;
            fFlaringDuration = 0;
            fFlaringVolume = 0;
            fShutInDuration = 0;
            fShutInVolume = 0;
            fFlaringLimit = 0;

            List<string> listResult = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
            if (listResult.Count != 6)
            {
                CustomExceptions.ThrowInvalidNumberOfFieldsException(6, 4444, strLine);
            }

            for (int i = 0; i < listResult.Count; i++)
            {
                string strField = listResult[i];

                switch (i)
                {
                    case 0:
                        fNumOccurrences = Utils.FastParseDouble(strField);
                        break;

                    case 1:
                        fFlaringDuration = Utils.FastParseDouble(strField);
                        break;

                    case 2:
                        fFlaringVolume = Utils.FastParseDouble(strField);
                        break;

                    case 3:
                        fShutInDuration = Utils.FastParseDouble(strField);
                        break;

                    case 4:
                        fShutInVolume = Utils.FastParseDouble(strField);
                        break;

                    case 5:
                        fFlaringLimit = Utils.FastParseDouble(strField);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the section from memory rather than copying input lines. It writes the stored
        /// headers, then for each flare in first-seen order its index line, header values, name and
        /// rows, all with the "4444:" prefix. There is no try/catch here, so a failure propagates
        /// to the caller.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        //	=================================================================================================================
        {
            string linePrefix = "4444:";

            foreach (var line in m_strListHeaders)
            {
                swOutfile.WriteLine(String.Format("{0}{1}", linePrefix, line));
            }

            int nTotalFlares = m_listFlareNames.Count;
            for (int flareIdx = 1; flareIdx <= nTotalFlares; ++flareIdx)
            {
                var flareName = m_listFlareNames[flareIdx - 1];
                var flare = m_dictFlares[flareName];

                if(flare != null)
                {
                    // E.g. the second of 12 flares gives "4444:    2 of  12": two spaces, then
                    // each number right-aligned in three characters.
                    var lineToWrite = String.Format("{0}  {1,3} of {2,3}", linePrefix, flareIdx, nTotalFlares);
                    swOutfile.WriteLine(lineToWrite);

                    // Each value goes through Utils.SafeString with width 12 and format "E4", then
                    // through FormatWithScientificNotation.
                    var accPeriods = Utils.FormatWithScientificNotation(Utils.SafeString(flare.NumAccountingPeriods, 12, "E4"));

                    var volLimit = Utils.FormatWithScientificNotation(Utils.SafeString(flare.VolumeLimit, 12, "E4"));

                    var accPeriod = Utils.FormatWithScientificNotation(Utils.SafeString(flare.AccountingPeriod, 12, "E4"));

                    lineToWrite = String.Format("{0} {1}| {2}| {3}", linePrefix, accPeriods, volLimit, accPeriod);
                    swOutfile.WriteLine(lineToWrite);

                    lineToWrite = String.Format("{0}  {1}", linePrefix, flareName);
                    swOutfile.WriteLine(lineToWrite);

                    // Rows are written in stored order, which Merge kept aligned position by
                    // position with every file's rows.
                    foreach( ResultsFlaringDataItem item in flare.Data)
                    {
                        string strVolOccurrences = Utils.FormatWithScientificNotation(Utils.SafeString(item.NumOccurrences, 12, "E4"));
                        string strDuration = Utils.FormatWithScientificNotation(Utils.SafeString(item.FlaringDuration, 12, "E4"));
                        string strFlaringVol = Utils.FormatWithScientificNotation(Utils.SafeString(item.FlaringVolume, 12, "E4"));
                        string strShutInDuration = Utils.FormatWithScientificNotation(Utils.SafeString(item.ShutInDuration, 12, "E4"));
                        string strShutInVol = Utils.FormatWithScientificNotation(Utils.SafeString(item.ShutInVolume, 12, "E4"));
                        string strFlaringLimit = Utils.FormatWithScientificNotation(Utils.SafeString(item.FlaringLimit, 12, "E4"));

                        lineToWrite = String.Format("{0} {1}| {2}| {3}| {4}| {5}| {6}",
                            linePrefix, strVolOccurrences, strDuration, strFlaringVol, strShutInDuration, strShutInVol, strFlaringLimit);
                        swOutfile.WriteLine(lineToWrite);
                    }
                }
            }
        }//	End of Export()
        #endregion

        #region Protected Members

        protected List<string> m_strListHeaders = new List<string>();
        /// <summary>
        /// Flare names in first-seen order; Export numbers flares by their position in this list.
        /// </summary>
        protected List<string> m_listFlareNames = new List<string>();
        protected Dictionary<string, ResultsFlaringDataFlare> m_dictFlares = new Dictionary<string, ResultsFlaringDataFlare>();

        protected State m_interpretState;
        /// <summary>
        /// Flare whose lines are being read. It is created from the header line in Load mode,
        /// looked up from the name line in Merge mode, and cleared between files.
        /// </summary>
        protected ResultsFlaringDataFlare m_currentFlare;
        #endregion
    }
    #endregion

    #region ResultsStreamUnplannedDownTime

    /// <summary>
    /// Handles the unplanned-downtime section in the same way as the flow-analysis cycle handler,
    /// with different markers. Lines with "Cycle", "Unplanned" or a dashed rule are headers, a
    /// "Cycle" line starts a new block, and data lines are re-prefixed with " 509:" before going to
    /// a temp file per block.
    /// </summary>
    class ResultsStreamUnplannedDownTime : BaseStream
    {
        #region Public Functions
        public ResultsStreamUnplannedDownTime()
        //	=================================================================================================================
        {
            m_dictCycleStreams = new SortedDictionary<int, FileStream>();
            m_dictTempFilePath = new Dictionary<int, string>();
            m_listHeaders = new List<string>();
        }// End of ResultsStreamUnplannedDownTime()

        /// <summary>
        /// Needed even after Export, because Export deletes the files but leaves the maps filled.
        /// </summary>
        public override void Dispose()
        //	=================================================================================================================
        {
            ReleaseTempFiles(m_dictCycleStreams, m_dictTempFilePath);
            base.Dispose();
        }//	End of Dispose()

        override public bool ProcessLine(string strLine, BaseStream.Mode mode)
        //	=================================================================================================================
        {
            bool bSuccess = true;
            try
            {
                // A "Cycle" line starts a new block, so the next data line picks the block's key.
                if (-1 != strLine.IndexOf("Cycle"))
                {
                    m_nIndexSimNumberPlusINITSC = null;
                }

                // Matching is by substring, so any line containing "Cycle" anywhere counts as a
                // header. Headers are kept from the first file only.
                if (-1 != strLine.IndexOf("Cycle") ||
                    -1 != strLine.IndexOf("Unplanned") ||
                    -1 != strLine.IndexOf("---------"))
                {
                    if (Mode.Load == mode)
                    {
                        m_listHeaders.Add(strLine);
                    }
                }
                else
                {
                    // Replaces the line with its ':'-delimited field at index 1, dropping whatever
                    // precedes the first colon, so that the cycle number becomes the first tab
                    // field.
                    strLine = Utils.ExtractDelimitedString(strLine, ':', 1, true, true);
                    int nCycleNumber = int.Parse(Utils.ExtractDelimitedString(strLine, '\t', 0, false, true));
                    // Same offset as in the flow-cycle handler: the current INITSC number minus
                    // one is added.
                    int nAdjustedCycleNumber = nCycleNumber + (ResultsSpreadSheet.Global_nThisINITSCNumber - 1);
                    if (nCycleNumber != nAdjustedCycleNumber)
                    {
                        int nTabCharacterIndex = strLine.IndexOf('\t');
                        if (-1 != nTabCharacterIndex)
                        {
                            // Unlike the flow-cycle handler, the adjusted number is not padded;
                            // cycle 3 with INITSC 4 gives "6" followed by the text from the tab.
                            strLine = string.Format("{0}{1}", nAdjustedCycleNumber.ToString(), strLine.Substring(nTabCharacterIndex));
                        }
                    }

                    // The first data line of a block fixes its key, and a key already seen reuses
                    // that temp file.
                    if (null == m_nIndexSimNumberPlusINITSC)
                    {
                        m_nIndexSimNumberPlusINITSC = nAdjustedCycleNumber;

                        if (!m_dictCycleStreams.ContainsKey((int)m_nIndexSimNumberPlusINITSC))
                        {
                            string strTempFileName = Utils.CreateTempFileWithExtension(".tmp");
                            m_dictCycleStreams.Add((int)m_nIndexSimNumberPlusINITSC, new FileStream(strTempFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite));
                            m_dictTempFilePath.Add((int)m_nIndexSimNumberPlusINITSC, strTempFileName);
                        }
                    }

                    // Data lines get " 509:" and CRLF, whereas header lines are stored and later
                    // exported exactly as received.
                    byte[] bytesExportLine = Utils.StrToByteArray(" 509:" + strLine + "\r\n");
                    if (null != m_dictCycleStreams[(int)m_nIndexSimNumberPlusINITSC])
                    {
                        m_dictCycleStreams[(int)m_nIndexSimNumberPlusINITSC].Write(bytesExportLine, 0, bytesExportLine.GetLength(0));
                    }
                }
            }
            catch (Exception e)
            {
                MainForm.WriteBatchManagerLogMessage(e);
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
                bSuccess = false;
            }

            return bSuccess;
        }//	End of ProcessLine()

        /// <summary>
        /// Same copy-and-delete sequence as the flow-cycle Export, except that headers are written
        /// exactly as stored.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        //	=================================================================================================================
        {
            try
            {
                if (null != swOutfile)
                {
                    foreach (string strHeader in m_listHeaders)
                    {
                        swOutfile.WriteLine(strHeader);
                    }

                    foreach (int nSimulationNumber in m_dictCycleStreams.Keys)
                    {
                        m_dictCycleStreams[nSimulationNumber].Seek(0, SeekOrigin.Begin);
                        byte[] buf = new byte[(int)m_dictCycleStreams[nSimulationNumber].Length];
                        m_dictCycleStreams[nSimulationNumber].Read(buf, 0, (int)m_dictCycleStreams[nSimulationNumber].Length);
                        string strSectionData = System.Text.Encoding.ASCII.GetString(buf);
                        swOutfile.Write(strSectionData);

                        // Each file is closed and deleted after copying, but its map entries
                        // remain until Dispose.
                        m_dictCycleStreams[nSimulationNumber].Close();
                        m_dictCycleStreams[nSimulationNumber].Dispose();
                        if (m_dictTempFilePath.ContainsKey(nSimulationNumber))
                        {
                            Utils.DeleteFile(m_dictTempFilePath[nSimulationNumber]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MainForm.WriteBatchManagerLogMessage(e);
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
            }

        }//	End of Export()
        #endregion 

        #region Protected Members
        protected SortedDictionary<int, FileStream> m_dictCycleStreams;
        protected Dictionary<int, string> m_dictTempFilePath;
        protected int? m_nIndexSimNumberPlusINITSC;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eStreamUnplannedDownTime;
        protected List<string> m_listHeaders = new List<string>();
        #endregion
    }

    #endregion

    #region ResultsMaintCost

    /// <summary>
    /// Mean and standard deviation for one subnet in one reporting interval.
    /// </summary>
    public class ResultsMaintCostItemEntry
    {
        public double dMeanValue
        {
            get { return m_dMeanValue; }
            set { m_dMeanValue = value; }
        }

        public double dStandardDeviation
        {
            get { return m_dStandardDeviation; }
            set { m_dStandardDeviation = value; }
        }

        protected double m_dMeanValue;
        protected double m_dStandardDeviation;
    }

    /// <summary>
    /// All interval entries of one subnet, in the order of the first file's data lines. In Merge
    /// mode the list index is the interval number minus one.
    /// </summary>
    public class ResultsMaintCostItem
    {
        public string strSubnetName
        {
            get { return m_strSubnetName; }
            set { m_strSubnetName = value; }
        }

        protected string m_strSubnetName = "";
        public List<ResultsMaintCostItemEntry> m_listEntries = new List<ResultsMaintCostItemEntry>();
    }

    /// <summary>
    /// Merges the maintenance-cost table. The first file supplies headers, subnet names and one
    /// mean and standard deviation per subnet and interval, and later files update each pair in
    /// place with MergeMethods. Export rebuilds the table with "  62:" prefixes, splitting subnets
    /// into column blocks of at most m_iRowSize columns.
    /// </summary>
    public class ResultsMaintCost : BaseStream
    {
        #region Public Functions

        override public bool ProcessLine(string strLine, Mode mode)
        //	=================================================================================================================
        {
            bool bResult = true;

            int nFilePreExportNumberOfSimulations = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nFileNumberOfSimulations = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                // Column-heading and dashed rule lines are dropped in every mode, because Export
                // draws them itself.
                if (-1 == strLine.IndexOf("|Int.|") && -1 == strLine.IndexOf("-------"))
                {
                    // Lines with these labels are header text, stored from the first file only.
                    // Matching is by substring, so any line containing e.g. "Time" counts as a
                    // header.
                    if (-1 != strLine.IndexOf("Model ref") || -1 != strLine.IndexOf("Time") || -1 != strLine.IndexOf("Reports / Subnet") ||
                        -1 != strLine.IndexOf("Number of Subnets") || -1 != strLine.IndexOf("Reporting Interval") ||
                        -1 != strLine.IndexOf("Number of simulations") || -1 != strLine.IndexOf("Currency") || -1 != strLine.IndexOf("======="))
                    {
                        if (Mode.Load == mode)
                        {
                            m_strListHeaderLines.Add(strLine);
                        }
                    }
                    else if (-1 != strLine.IndexOf("SubNet :"))
                    {
                        // SubNet line
                        List<string> listStreamRefs = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                        // These names set the columns for the data lines that follow, until the
                        // next SubNet line.
                        m_strListCurrentStreamRefs = listStreamRefs;
                        if (Mode.Load == mode)
                        {
                            // In Load mode each name gets an empty item; Dictionary.Add throws on
                            // a name already seen, failing the line.
                            foreach (var strSubnetName in m_strListCurrentStreamRefs)
                            {
                                m_dictMaintCost.Add(strSubnetName, new ResultsMaintCostItem { strSubnetName = strSubnetName });
                            }
                        }

                        // Tracks the widest SubNet line seen, which Export uses as the number of
                        // columns per block.
                        m_iRowSize = Math.Max(m_strListCurrentStreamRefs.Count, m_iRowSize);
                    }
                    else // data line
                    {
                        List<string> listMaintCostResult = Utils.ExtractDelimitedStrings(strLine, '|', true, true);

                        // Each subnet on the current SubNet line takes two fields after the
                        // interval number: mean at 2i+1 and standard deviation at 2i+2, so the
                        // third subnet (i = 2) reads fields 5 and 6.
                        for (int i = 0; i < m_strListCurrentStreamRefs.Count; ++i)
                        {
                            // A line with fewer than three fields cannot hold even one subnet's
                            // pair, so it is skipped.
                            if(listMaintCostResult.Count < 3)
                            {
                                break;
                            }

                            // Field 0 holds a one-based interval number. nIndex is used only in
                            // Merge mode; Load appends entries in line order.
                            int nIndex = Utils.FastParseInt(listMaintCostResult[0]) - 1;
                            ResultsMaintCostItemEntry costEntry = new ResultsMaintCostItemEntry();
                            costEntry.dMeanValue = Utils.FastParseDouble(listMaintCostResult[2 * i + 1]);
                            costEntry.dStandardDeviation = Utils.FastParseDouble(listMaintCostResult[2 * i + 2]);

                            if (Mode.Load == mode)
                            {
                                m_dictMaintCost[m_strListCurrentStreamRefs[i]].m_listEntries.Add(costEntry);
                            }
                            else
                            {
                                // The old mean is saved first, because the next statement
                                // overwrites it and SigmaCalculation needs both means together
                                // with both deviations and run counts.
                                double dOldMean = m_dictMaintCost[m_strListCurrentStreamRefs[i]].m_listEntries[nIndex].dMeanValue;
                                m_dictMaintCost[m_strListCurrentStreamRefs[i]].m_listEntries[nIndex].dMeanValue = MergeMethods.MeanCalculation(
                                    m_dictMaintCost[m_strListCurrentStreamRefs[i]].m_listEntries[nIndex].dMeanValue,
                                    costEntry.dMeanValue,
                                    nFilePreExportNumberOfSimulations, nFileNumberOfSimulations);

                                m_dictMaintCost[m_strListCurrentStreamRefs[i]].m_listEntries[nIndex].dStandardDeviation =
                                    MergeMethods.SigmaCalculation(dOldMean,
                                    costEntry.dMeanValue,
                                    m_dictMaintCost[m_strListCurrentStreamRefs[i]].m_listEntries[nIndex].dStandardDeviation,
                                    costEntry.dStandardDeviation,
                                    nFilePreExportNumberOfSimulations, nFileNumberOfSimulations);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Parse and index errors end up here, e.g. a Merge interval beyond the first
                // file's count, or a line with too few fields for a subnet. The error is traced
                // but not written to the batch log.
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
                bResult = false;
            }

            return bResult;
        }//	End of ProcessLine()

        override public void Export(StreamWriter swOutfile)
        //	=================================================================================================================
        {
            // Number of column blocks; 7 subnets at 3 per block give ceil(7/3) = 3 blocks,
            // covering subnets 0-2, 3-5 and 6.
            int nBlockCount = (int)Math.Ceiling((double)m_dictMaintCost.Keys.Count / m_iRowSize);
            try
            {
                foreach (string strHeader in m_strListHeaderLines)
                {
                    // The stored simulation count is replaced by the merged total, right-aligned
                    // in four characters.
                    if (-1 != strHeader.IndexOf("Number of simulations"))
                    {
                        swOutfile.WriteLine("  62:| Number of simulations : {0,4}                                               |", MainForm.Global_nCurrentMergedSimulations.ToString());
                    }
                    else
                    {
                        swOutfile.WriteLine("  62:" + strHeader);
                    }
                }

                // Subnets are laid out in the dictionary's enumeration order.
                var arrSubnets = new string[m_dictMaintCost.Keys.Count];
                m_dictMaintCost.Keys.CopyTo(arrSubnets, 0);
                int endIndex = 0;
                for (int m = 0; m < nBlockCount; m++)
                {
                    // Exclusive end of this block's subnet range. The last block may be narrower,
                    // e.g. 7 for block 2 in the example above.
                    endIndex = Math.Min(m_dictMaintCost.Keys.Count, m_iRowSize * (m + 1));

                    // The rule matches the rows: six characters under "|Int.|", then 51 dashes for
                    // each column except the last, which has 50 dashes and a closing '|'.
                    swOutfile.Write("  62:|-----");
                    for (int i = m_iRowSize * m; i < endIndex - 1; i++)
                    {
                        swOutfile.Write("---------------------------------------------------");
                    }
                    swOutfile.WriteLine("--------------------------------------------------|");
                    swOutfile.Write("  62:|    |");

                    for (int i = m_iRowSize * m; i < endIndex; i++)
                    {
                        swOutfile.Write(" {0}|", m_dictMaintCost[arrSubnets[i]].strSubnetName);
                    }
                    swOutfile.WriteLine();
                    swOutfile.Write("  62:|Int.|");

                    for (int i = m_iRowSize * m; i < endIndex; i++)
                    {
                        // Each column heading is 51 characters long, the same as one column in the
                        // rule above.
                        swOutfile.Write("       Mean Cost         |        st.dev %        |");
                    }
                    swOutfile.WriteLine();
                    swOutfile.Write("  62:|----|");
                    for (int i = m_iRowSize * m; i < endIndex; i++)
                    {
                        swOutfile.Write("-------------------------|------------------------|");
                    }
                    swOutfile.WriteLine();
                    // The row count is taken from the first subnet's entry count and used for
                    // every block.
                    for (int p = 0; p < m_dictMaintCost[arrSubnets[0]].m_listEntries.Count; p++)
                    {
                        for (int s = m_iRowSize * m; s < endIndex; s++)
                        {
                            List<ResultsMaintCostItemEntry> listEntries = m_dictMaintCost[arrSubnets[s]].m_listEntries;
                            // A subnet without entries ends this row of the block early, after
                            // writing only the prefix.
                            if (0 == listEntries.Count)
                            {
                                swOutfile.Write("  62:");
                                break;
                            }

                            // The interval number opens a row only at a block's first column,
                            // where s is a multiple of m_iRowSize, e.g. s = 3 in block 1 with 3
                            // per block.
                            if (0 == s % m_iRowSize)
                            {
                                swOutfile.Write("  62:|{0,3} ", p + 1);
                            }
                            // The mean is formatted with "E5" and the deviation with "E3", each
                            // then right-aligned in its field.
                            swOutfile.Write("|{0,19}       |{1,18}       ", Utils.FormatWithScientificNotation(Utils.SafeString(listEntries[p].dMeanValue, 12, "E5")), Utils.FormatWithScientificNotation(Utils.SafeString(listEntries[p].dStandardDeviation, 12, "E3")));
                        }
                        swOutfile.WriteLine("|");
                    }
                }
                // The closing rule is sized to the last block using endIndex from the loop. With 7
                // subnets in blocks of 3, the last block has one column, so no extra dash groups
                // are drawn.
                swOutfile.Write("  62:|-----");
                for (int c = m_iRowSize * (nBlockCount - 1); c < endIndex - 1; c++)
                {
                    swOutfile.Write("---------------------------------------------------");
                }
                swOutfile.WriteLine("--------------------------------------------------|");
            }
            catch (Exception e)
            {
                MainForm.WriteBatchManagerLogMessage(e);
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
            }

        }//	End of Export()
        #endregion 

        #region Protected Members
        protected List<string> m_strListHeaderLines = new List<string>();
        protected Dictionary<string, ResultsMaintCostItem> m_dictMaintCost = new Dictionary<string, ResultsMaintCostItem>();
        /// <summary>
        /// Names from the most recent SubNet line; null until one is read, so a data line before
        /// any SubNet line fails.
        /// </summary>
        protected List<string> m_strListCurrentStreamRefs;
        /// <summary>
        /// Most columns on any SubNet line; 0 until one is read.
        /// </summary>
        protected int m_iRowSize = 0;

        #endregion
    }
    #endregion
}

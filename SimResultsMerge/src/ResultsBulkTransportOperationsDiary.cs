/*
 * Splits a bulk-transport operations diary into a header block and one temporary file per
 * simulation, then writes the header and those per-simulation files back out as one merged diary.
 * ProcessLine is fed the input line by line: header lines are collected in Extraction mode, and
 * body lines are appended to a temp FileStream keyed by the simulation index of the latest "Sim Nr
 * ," line. Export writes the header with a refreshed simulation count, then the temp files in
 * ascending index order, renumbering each block's "Sim Nr ," field. Export then closes and deletes
 * the temp files; Dispose releases them otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace SimResultsMerge {
    /// <summary>
    /// Diary stream for the bulk transport operations results, buffering body text on disk rather
    /// than in memory.
    /// </summary>
    class ResultsBulkTransportOperationsDiary : BaseStream {
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eTaroResBulkTransportOpsDiary;
        /// <summary>
        /// Maps a simulation index to its temp file stream; the sorted keys make Export emit
        /// simulations in ascending index order.
        /// </summary>
        protected SortedDictionary<int, FileStream> m_dictCycleStreams;
        /// <summary>
        /// Temp file path for each index in m_dictCycleStreams, kept so the files can be deleted
        /// after the streams are closed.
        /// </summary>
        protected Dictionary<int, string> m_dictTempFilePath;
        /// <summary>
        /// Index of the simulation currently being read, used as the key for both dictionaries.
        /// </summary>
        protected int m_nIndexSimNumberPlusINITSC;
        protected bool m_bDataStarted;
        protected bool m_bInHeader;

        protected List<string> m_strListHeaders = new List<string>();

        public ResultsBulkTransportOperationsDiary() {
            m_dictCycleStreams = new SortedDictionary<int, FileStream>();
            m_dictTempFilePath = new Dictionary<int, string>();
        }

        public override void Dispose() {
            ReleaseTempFiles(m_dictCycleStreams, m_dictTempFilePath);
            base.Dispose();
        }

        public override bool ProcessLine(string strLine, Mode mode) {
            bool bSuccess = true;
            int nSimNumber = 0;
            string strTempFile = "";
            Byte[] bytes = null;

            try {
                if (strLine.Contains("Filename :")) {
                    m_bInHeader = true;
                }

                if (strLine.Contains("Sim Nr ,")) {
                    nSimNumber = Int32.Parse(Utils.ExtractDelimitedString(strLine, ',', 1, false, false));
                    // Shifts the file-local simulation number by the global INITSC number, e.g.
                    // "Sim Nr" 3 with INITSC 11 gives index 3 + 10 = 13, so runs from different
                    // inputs get distinct keys.
                    m_nIndexSimNumberPlusINITSC = nSimNumber + (ResultsSpreadSheet.Global_nThisINITSCNumber - 1);
                    // In Merge mode a "Sim Nr ," line ends the header, and an extra "  91:" line
                    // is placed in front of it before it is written to the temp file.
                    if (mode == Mode.Merge && m_bInHeader) {
                        strLine = "  91:\r\n" + strLine;
                        m_bInHeader = false;
                    }
                }

                if (m_bInHeader) {
                    // Header lines are stored only during extraction, so Export's header comes
                    // from the extracted file alone.
                    if (mode == Mode.Extraction) {
                        m_strListHeaders.Add(strLine);
                    }
                    // This column-title line is the last header line; it is itself still stored as
                    // header.
                    if (strLine.Contains("Supplier Ref        ,")) {
                        m_bInHeader = false;
                    }

                } else {
                    // Opens a temp file the first time an index is seen; later lines with the same
                    // index append to the same stream.
                    if (!m_dictCycleStreams.ContainsKey(m_nIndexSimNumberPlusINITSC)) {
                        strTempFile = Utils.CreateTempFileWithExtension(".tmp");
                        m_dictCycleStreams.Add(m_nIndexSimNumberPlusINITSC,
                            new FileStream(
                                strTempFile,
                                FileMode.OpenOrCreate, FileAccess.ReadWrite));
                        m_dictTempFilePath.Add(m_nIndexSimNumberPlusINITSC, strTempFile);
                    }
                    // Each line is stored with a CRLF ending, so Export can write the file
                    // contents back unchanged.
                    bytes = Utils.StrToByteArray(strLine + "\r\n");
                    if (m_dictCycleStreams[m_nIndexSimNumberPlusINITSC] != null) {
                        m_dictCycleStreams[m_nIndexSimNumberPlusINITSC].Write(bytes, 0, bytes.GetLength(0));
                    }
                }

            } catch (Exception exception) {
                MainForm.WriteBatchManagerLogMessage(exception);
                if (MainForm.GetTraceSwitch().TraceError) {
                    Trace.WriteLine(exception.Message + exception.StackTrace);
                }
                bSuccess = false;
            }
            return bSuccess;
        }

        /// <summary>
        /// Writes nothing when swOutfile is null; any exception is logged and swallowed, so a
        /// failed export leaves the output partly written.
        /// </summary>
        public override void Export(StreamWriter swOutfile) {
            int nCounter = 0;
            string strLine = "";
            List<string> strList = new List<string>();
            string strTempFile = "";
            string strCounter = "";

            try {
                if (swOutfile != null) {
                    foreach (string HeaderLine in m_strListHeaders) {
                        // The stored simulation count is replaced by the global merged count,
                        // written right-aligned in six characters.
                        if (HeaderLine.IndexOf("Nr. Simulations") != -1) {
                            strCounter = String.Format("  91:     Nr. Simulations : {0,6}", MainForm.Global_nCurrentMergedSimulations.ToString());
                            swOutfile.WriteLine(strCounter);
                        } else {
                            swOutfile.WriteLine(HeaderLine);
                        }
                    }

                    // At most Global_nBTRLOG simulation blocks are written; those past the limit
                    // are left out of the output.
                    foreach (int key in m_dictCycleStreams.Keys) {
                        if (nCounter >= ResultsSpreadSheet.Global_nBTRLOG) {
                            break;
                        }
                        m_dictCycleStreams[key].Seek(0, SeekOrigin.Begin);
                        // The whole temp file is read back in one pass from its start, since
                        // writing left the position at its end.
                        Byte[] bytContents = new Byte[(int)m_dictCycleStreams[key].Length];
                        m_dictCycleStreams[key].Read(bytContents, 0, (int)m_dictCycleStreams[key].Length);
                        strLine = Encoding.ASCII.GetString(bytContents);
                        // Only the first "Sim Nr ," in the block is renumbered: the 8-character
                        // label and the 4 characters after it are replaced, so key 13 gives "Sim
                        // Nr ,  13".
                        int index = strLine.IndexOf("Sim Nr ,");
                        if (-1 != index) {
                            strLine = strLine.Substring(0, index) +
                                String.Format("Sim Nr ,{0,4}", key) + strLine.Substring(index + 12);
                        }
                        swOutfile.Write(strLine);
                        m_dictCycleStreams[key].Close();
                        m_dictCycleStreams[key].Dispose();
                        nCounter++;
                    } // end-foreach

                    // Second pass closes any stream still open, including those skipped by the
                    // Global_nBTRLOG limit, then deletes every recorded temp file.
                    foreach (int key in m_dictTempFilePath.Keys) {
                        if (m_dictCycleStreams.ContainsKey(key)) {
                            m_dictCycleStreams[key].Close();
                            m_dictCycleStreams[key].Dispose();
                        }
                        strTempFile = m_dictTempFilePath[key];
                        if (File.Exists(strTempFile)) {
                            Utils.DeleteFile(strTempFile);
                        }
                    }
                } // endif
            } catch (Exception exception) {
                MainForm.WriteBatchManagerLogMessage(exception);
                if (MainForm.GetTraceSwitch().TraceError) {
                    Trace.WriteLine(exception.Message + exception.StackTrace);
                }
            }
        }
    }
}

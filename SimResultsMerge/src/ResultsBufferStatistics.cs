/*
 * Collects the buffer statistics stream of several merged simulation result files and writes it
 * out as one block. ProcessLine keeps the header lines from the first reading. It sends every data
 * line, renumbered so simulation numbers continue across files, into a temporary file for that
 * simulation number. Export writes the header with a rewritten time and simulation count, then
 * copies the temp files in ascending simulation order, filtered by
 * ResultsSpreadSheet.Global_nTNKLEV, and deletes them. ProcessLine has to run for all inputs
 * before Export, and the two dictionaries share the same simulation-number keys.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;

namespace SimResultsMerge
{
    internal class ResultsBufferStatistics : BaseStream
    {
        /// <summary>
        /// Open temp-file stream for each renumbered simulation; being sorted, Export enumerates
        /// simulations in ascending number order whatever order their lines arrived in.
        /// </summary>
        protected SortedDictionary<int, FileStream> m_dictCycleStreams;
        /// <summary>
        /// Path of the temp file behind each stream, under the same key, so the file can be deleted
        /// once its stream is closed.
        /// </summary>
        protected Dictionary<int, string> m_dictTempFilePath;

        protected bool m_bPassedTheHeader;

        /// <summary>
        /// Header lines captured during the first reading only, replayed by Export with the Time
        /// and Nr. Simulations lines replaced.
        /// </summary>
        protected List<string> m_strListHeaders = new List<string>();
        protected int m_nSimNumCount;
        /// <summary>
        /// Simulation number of the latest data line after adding the offset of the current input
        /// file.
        /// </summary>
        protected int m_nIndexSimNumberPlusINITSC;
        /// <summary>
        /// True from a line containing "Filename :" up to and including the line containing "Format
        /// :"; while set, lines are treated as header rather than data.
        /// </summary>
        protected bool m_bInHeader;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eBufferStatistics;

        /// <summary>
        /// Time text taken from the header's Time line on the first reading; Export writes it into
        /// the merged header.
        /// </summary>
        protected string m_strTimeAndDate = "";

        public ResultsBufferStatistics()
        {
            m_dictCycleStreams = new SortedDictionary<int, FileStream>();
            m_dictTempFilePath = new Dictionary<int, string>();
        }

        public override void Dispose()
        {
            // Releases the per-simulation streams and temp files through the base class helper
            // before the base disposal runs.
            ReleaseTempFiles(m_dictCycleStreams, m_dictTempFilePath);
            base.Dispose();
        }

        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bReturn = true;
            List<string> strList = new List<string>();
            List<string> strValueList = new List<string>();

            byte[] bytBuffer = null;
            string strTempFilePath = "";
            bool bFormatFound = false;

            try
            {
                    // A Filename line opens a header block; the same line is then stored below as
                    // a header line.
                    if (-1 != strLine.IndexOf("Filename :"))
                    {
                        m_bInHeader = true;
                    }
                    
                    // Recorded before the header handling so the Format line itself is still
                    // stored as header before the block is closed.
                    if (-1 != strLine.IndexOf("Format :"))
                    {
                        bFormatFound = true;
                    }

                    if (m_bInHeader)
                    {
                        // Only the first reading keeps header lines, so headers of later files are
                        // skipped and the output has a single header.
                        if (mode == Mode.eFirstReading)
                        {
                            if (strLine.IndexOf("Time : ") != -1)
                            {
                                strList = Utils.ExtractDelimitedStrings(strLine, "Time : ", true, true);

                                if (mode == Mode.eFirstReading)
                                {
                                    // Takes the second piece produced by splitting the line around
                                    // "Time : ".
                                    m_strTimeAndDate = strList[1];
                                }
                            }

                            if (mode == Mode.eFirstReading)
                            {
                                m_strListHeaders.Add(strLine);
                            }
                        }
 
                        if (bFormatFound)
                        {
                            m_bInHeader = false;
                        }

                    }
                    else
                    {
                           // Data lines begin with a five-character stream prefix such as "  35:",
                           // which is stripped; the text up to the first comma is the simulation
                           // number within its source file. A line with no comma or a non-numeric
                           // number throws and ends in the catch.
                           string strRemainder = strLine.Remove(0, "  35:".Length);
                           int nIndexToFirstComa = strRemainder.IndexOf(",");
                           int nIndexSimulationNumber = int.Parse(strRemainder.Substring(0, nIndexToFirstComa));
                           // Shifts local numbers so files follow one another: with
                           // Global_nThisINITSCNumber 11, local simulation 3 becomes 3 + 10 = 13.
                           m_nIndexSimNumberPlusINITSC = nIndexSimulationNumber + (ResultsSpreadSheet.Global_nThisINITSCNumber - 1);
                           string strRestOflline = strRemainder.Substring(nIndexToFirstComa + 1);
                           // Rebuilds the line with the shifted number right-aligned in six
                           // characters, e.g. "  35:     13," followed by the rest of the line.
                           string strOutval = string.Format("  35: {0,6},{1}", m_nIndexSimNumberPlusINITSC , strRestOflline);

                            // The first line of a simulation creates its temp file and records
                            // stream and path under the shifted number; later lines with that
                            // number append to the same stream.
                            if (!m_dictCycleStreams.ContainsKey(m_nIndexSimNumberPlusINITSC))
                            {
                                strTempFilePath = Utils.CreateTempFileWithExtension(".tmp");
                                m_dictCycleStreams.Add(m_nIndexSimNumberPlusINITSC, new FileStream(strTempFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite));
                                m_dictTempFilePath.Add(m_nIndexSimNumberPlusINITSC, strTempFilePath);
                            }

                           // Each line is stored with a CRLF terminator, so Export can copy file
                           // contents as they are.
                           bytBuffer = Utils.StrToByteArray(strOutval + "\r\n");

                            if (!m_bInHeader)
                            {
                                if (m_dictCycleStreams[m_nIndexSimNumberPlusINITSC] != null)
                                {
                                    m_dictCycleStreams[m_nIndexSimNumberPlusINITSC].Write(bytBuffer, 0, bytBuffer.GetLength(0));
                                }
                            }
                    }

            }

            catch (Exception oEx)
            {
                // Failures are logged and traced, and false tells the caller this line was not
                // processed; lines already written stay in their temp files.
                MainForm.WriteBatchManagerLogMessage(oEx);

                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(oEx.Message + oEx.StackTrace);
                }

                bReturn = false;
            }

            return bReturn;

        }//ProcessLine
        
        public override void Export(StreamWriter swOutfile)
        {
            // Counts simulations already exported, used for the positive Global_nTNKLEV limit.
            int nCurentFileNumbePlusCurentSimulationNum = 0;
            string strContent = "";
            string strNewTime = "";
            string strNewNrSim = "";
            List<string> strValueList = new List<string>();
            string strPath = "";

            try
            {
                    // With a null writer nothing is written and the streams and temp files are
                    // left as they are.
                    if (null != swOutfile)
                    {
                        foreach (string strLine in m_strListHeaders)
                        {
                            if (strLine.IndexOf("Time : ") != -1)
                            {
                                // The Time header line is replaced with the time stored during the
                                // first reading.
                                strNewTime = string.Format("  35:     Time : {0}", m_strTimeAndDate);
                                swOutfile.WriteLine(strNewTime);
                            }
                            else if (strLine.IndexOf("Nr. Simulations") != -1)
                            {
                                // A positive Global_nTNKLEV below the merged count is reported as
                                // the count; otherwise the merged count is used, e.g. TNKLEV 50
                                // with 20 merged simulations gives 20.
                                if (ResultsSpreadSheet.Global_nTNKLEV > 0 & ResultsSpreadSheet.Global_nTNKLEV < MainForm.Global_nCurrentMergedSimulations)
                                {
                                        strNewNrSim = string.Format("  35:     Nr. Simulations : {0,6}", ResultsSpreadSheet.Global_nTNKLEV.ToString());
                                }
                                else
                                {
                                            strNewNrSim = string.Format("  35:     Nr. Simulations : {0,6}", MainForm.Global_nCurrentMergedSimulations.ToString());
                                }

                                swOutfile.WriteLine(strNewNrSim);
                            }
                            else
                            {
                                swOutfile.WriteLine(strLine);
                            }
                        }

                            foreach (int nSimulationNumber in m_dictCycleStreams.Keys)
                            {
                                bool bContinue = false;
                                // Picks the simulations to write: a negative Global_nTNKLEV keeps
                                // only the simulation numbered its absolute value, a positive one
                                // keeps the first that many in ascending order, zero keeps all.
                                // With keys 1, 5 and 9, TNKLEV 2 writes 1 and 5, and TNKLEV -5
                                // writes only 5.
                                if (ResultsSpreadSheet.Global_nTNKLEV < 0)
                                {
                                    if (nSimulationNumber == Math.Abs(ResultsSpreadSheet.Global_nTNKLEV))
                                    {
                                        bContinue = true;
                                    }
                                }
                                else if (ResultsSpreadSheet.Global_nTNKLEV > 0)
                                {
                                    if ((nCurentFileNumbePlusCurentSimulationNum + 1) <= ResultsSpreadSheet.Global_nTNKLEV)
                                    {
                                        bContinue = true;
                                    }
                                }
                                else
                                {
                                    bContinue = true;
                                }

                                if (!bContinue)
                                {
                                    continue;
                                }

                                // Rewinds the stream, which ProcessLine left at its end, then
                                // reads the whole file into memory and decodes it as ASCII before
                                // copying it out.
                                m_dictCycleStreams[nSimulationNumber].Seek(0, SeekOrigin.Begin);
                                byte[] bytContents = new byte[(int)m_dictCycleStreams[nSimulationNumber].Length];
                                m_dictCycleStreams[nSimulationNumber].Read(bytContents, 0, (int)m_dictCycleStreams[nSimulationNumber].Length);
                                strContent = Encoding.ASCII.GetString(bytContents);
                                swOutfile.Write(strContent);
                                // Written streams are closed here; streams of skipped simulations
                                // stay open until the cleanup loop below.
                                m_dictCycleStreams[nSimulationNumber].Close();
                                m_dictCycleStreams[nSimulationNumber].Dispose();
                                // Only written simulations advance the counter, so the positive
                                // limit counts what was exported.
                                nCurentFileNumbePlusCurentSimulationNum++;
                            }

                            // Closes every stream, including those filtered out, and deletes each
                            // temp file that still exists; closing an already closed FileStream
                            // again has no effect.
                            foreach (int nCycle in m_dictTempFilePath.Keys)
                            {
                                if(m_dictCycleStreams.ContainsKey(nCycle))
                                {
                                    m_dictCycleStreams[nCycle].Close();
                                    m_dictCycleStreams[nCycle].Dispose();
                                }
                                strPath = m_dictTempFilePath[nCycle];
                                if (File.Exists(strPath))
                                {
                                    Utils.DeleteFile(strPath);
                                }

                            }
                    }
            }
            catch (Exception oEx)
            {
                // Errors are logged and traced but not rethrown, so a failed export leaves
                // whatever was already written.
                MainForm.WriteBatchManagerLogMessage(oEx);

                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(oEx.Message + oEx.StackTrace);
                }
            }

        } //Export    
    }

}

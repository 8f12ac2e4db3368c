/*
 * Rebuilds one life-cycle efficiency section from several result files. ProcessLine tests each
 * line against header markers in a fixed order, keeps header text only from the first reading,
 * keeps the later time stamp on later files, and treats every other line as a nine-field data row.
 * A data row is stored under its simulation number shifted by
 * ResultsSpreadSheet.Global_nThisINITSCNumber, so that value must be set for each file before its
 * lines arrive. Export writes the tagged header lines, then the merged count from
 * MainForm.Global_nCurrentMergedSimulations, then every stored row.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;

namespace SimResultsMerge
{
    /// <summary>
    /// Collects per-simulation life-cycle efficiency rows across runs, keyed by the shifted
    /// simulation number so Export lists them in ascending order.
    /// </summary>
    public class ResultsLifeCycleEfficiency : BaseStream
    {
        /// <summary>
        /// Each value is the row's nine field strings, with field 6 already rewritten to the
        /// shifted number.
        /// </summary>
        protected SortedDictionary<int, List<string>> m_dictLifeCycleEfficiency;
        protected bool m_bLoaded = false;
        protected string m_strFileName = "";
        protected string m_strTimeAndDate = "";
        protected string m_strLifeCycleEfficiencyHeader = "";
        protected string m_strSimulationSeed = "";
        protected string m_strColumnHeader = "";
        /// <summary>
        /// Used only to tag the field-count exception with this stream's number.
        /// </summary>
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eLifeCycleEfficiency;

        /// <summary>
        /// Exposes the live dictionary, so callers see and can alter the same rows Export writes.
        /// </summary>
        public SortedDictionary<int, List<string>> DataDictionary
        {
            get { return m_dictLifeCycleEfficiency; }
        }

        public ResultsLifeCycleEfficiency()
        {
            try
            {
                m_dictLifeCycleEfficiency = new SortedDictionary<int, List<string>>();
            }
            catch (Exception oEx)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(oEx.Message + oEx.StackTrace);
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bReturn = true;
            List<string> strList = null;
            int nSimNumber = 0;

            try
            {
                // The tests run in this order and stop at the first match, so a line holding any
                // marker is never parsed as a data row.
                if (strLine.IndexOf("Filename") != -1)
                {
                    if (mode == Mode.eFirstReading)
                    {
                        m_strFileName = strLine;
                    }
                }


                else if (strLine.IndexOf("Time :") != -1)
                {
                    // Splits at the first colon on the line, which is the one after "Time".
                    int nIndex = strLine.IndexOf(":");
                    if (-1 != nIndex)
                    {
                        // Text after that colon is trimmed; colons inside the stamp itself are
                        // kept.
                        string strTimeAndDate = strLine.Substring(nIndex + 1).Trim();

                        if (mode == Mode.eFirstReading)
                        {
                            m_strTimeAndDate = strTimeAndDate;
                        }
                        else
                        {
                            //merge only
                            m_strTimeAndDate = Utils.LatestTimeAndDateComparison(m_strTimeAndDate, strTimeAndDate);
                        }
                    }
                }

                else if (strLine.IndexOf("Individual life-cycle") != -1)
                {
                    if (mode == Mode.eFirstReading)
                    {
                        m_strLifeCycleEfficiencyHeader = strLine;
                    }
                }

                else if (strLine.IndexOf("Nr. Simulations :") != -1)
                {
                }

                else if (strLine.IndexOf("Simulation Seed :") != -1)
                {
                    if (mode == Mode.eFirstReading)
                    {
                        m_strSimulationSeed = strLine;
                    }
                }

                else if (strLine.IndexOf("Sim. Nr.") != -1)
                {
                    if (mode == Mode.eFirstReading)
                    {
                        m_strColumnHeader = strLine;
                    }
                }

                else
                {
                    // Any line not matching a header marker is treated as data and must split into
                    // exactly nine whitespace-separated fields.
                    strList = Utils.ExtractDelimitedStringsFromWhiteSpace(strLine, true, true);

                    if (strList.Count != 9)
                    {
                        // If this call throws, the catch below traces it and the row is not
                        // stored.
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(9, (int)m_nStreamNum, strLine);
                    }

                        // The seventh field holds the simulation number; it is shifted by
                        // Global_nThisINITSCNumber minus one and written back so Export prints the
                        // merged number.
                        nSimNumber = Utils.FastParseInt(strList[6]) + (ResultsSpreadSheet.Global_nThisINITSCNumber - 1);
                        // Example: with Global_nThisINITSCNumber 11, a row numbered 3 is stored
                        // and printed as 13.
                        strList[6] = nSimNumber.ToString();

                        // On a duplicate shifted number the first row is kept and later ones are
                        // dropped.
                        if (!m_dictLifeCycleEfficiency.ContainsKey(nSimNumber))
                        {
                            // The list itself is stored, so the rewritten field 6 is what Export
                            // prints.
                            m_dictLifeCycleEfficiency.Add(nSimNumber, strList);
                        }
                }
            }

            catch (Exception oEx)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(oEx.Message + oEx.StackTrace);
                }

                // Rows stored from earlier lines stay in place; only this line is lost.
                bReturn = false;
            }

            return bReturn;
        }

        public override void Export(StreamWriter swOutFile)
        {
            try
            {
                    // Stored header strings are whole input lines and are written after the tag
                    // unchanged.
                    swOutFile.WriteLine(String.Format("{0}{1}", "  37:", m_strFileName));
                    // The time line is rebuilt around the kept stamp rather than copied from
                    // input.
                    swOutFile.WriteLine(String.Format("{0}     Time :   {1}", "  37:", m_strTimeAndDate));
                    swOutFile.WriteLine(String.Format("{0}{1}", "  37:", m_strLifeCycleEfficiencyHeader));
                    // The input count lines are never stored; the merged total is right-aligned in
                    // three columns, e.g. 25 becomes " 25".
                    swOutFile.WriteLine(String.Format("{0}     Nr. Simulations :        {1,3}", "  37:", MainForm.Global_nCurrentMergedSimulations));
                    swOutFile.WriteLine(String.Format("{0}{1}", "  37:", m_strSimulationSeed));
                    swOutFile.WriteLine(String.Format("{0}{1}", "  37:", m_strColumnHeader));

                    // A field longer than its column width is not cut, so it pushes the following
                    // columns to the right.
                    foreach (int nSimulationNumber in m_dictLifeCycleEfficiency.Keys)
                    {
                            // All nine fields are copied in their parsed order.
                            swOutFile.WriteLine("  37:{0, 10} {1, 9} {2, 18} {3, 15} {4, 11} {5, 10} {6, 7} {7, 12} {8, 11}",
                                m_dictLifeCycleEfficiency[nSimulationNumber][0],
                                m_dictLifeCycleEfficiency[nSimulationNumber][1],
                                m_dictLifeCycleEfficiency[nSimulationNumber][2],
                                m_dictLifeCycleEfficiency[nSimulationNumber][3],
                                m_dictLifeCycleEfficiency[nSimulationNumber][4],
                                m_dictLifeCycleEfficiency[nSimulationNumber][5],
                                m_dictLifeCycleEfficiency[nSimulationNumber][6],
                                m_dictLifeCycleEfficiency[nSimulationNumber][7],
                                m_dictLifeCycleEfficiency[nSimulationNumber][8]);
                    }
            }

            catch (Exception oEx)
            {
                // A failure part way only traces; lines already written stay in the output file.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(oEx.Message + oEx.StackTrace);
                }
            }
        }
    }
}

/*
 * Accumulates a table of per-interval values across several simulation result files, keeping a
 * running mean for each cell. ProcessLine is called once per line. In eCopyHeaders mode it stores
 * header lines and creates one row of values per interval; in the other mode it folds each new
 * value into the stored mean. Export then writes the headers and the merged rows with a fixed
 * prefix. Errors are traced and reported as false or swallowed, never rethrown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;

namespace SimResultsMerge
{
    public class ResultsBufferStatisticsAverageVolume : BaseStream
    {
        /// <summary>
        /// Maps an interval number to its column values, in the order the fields follow the
        /// interval field.
        /// </summary>
        protected Dictionary<Int32, List<Double>> m_dictBufferStatistics;
        protected List<String> m_strListHeaders;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eBufferStatisticsAverageVolume;

        public ResultsBufferStatisticsAverageVolume()
        {
            try
            {
                this.m_dictBufferStatistics = new Dictionary<Int32, List<Double>>();
                m_strListHeaders = new List<string>();
            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }

        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bSuccess = true;
            List<String> Items = null;

            // Counts the runs merged before this file, e.g. a merged total of 30 with 10 runs in
            // this file gives 20 prior and 10 added; these weight the mean.
            Int32 iPriorNumSims = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            Int32 iAddNumSims = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                // Lines without a separator, and the "  Int|" column heading line, are headers;
                // they are kept only in eCopyHeaders mode, so they are written once.
                if(strLine.IndexOf("|") == -1 || strLine.IndexOf("  Int|") != -1)
                {                    
                    if (mode == Mode.eCopyHeaders)
                    {
                        this.m_strListHeaders.Add(strLine);
                    }
                    return bSuccess;
                }

                Items = Utils.ExtractDelimitedStrings(strLine, '|', true, true);

                Int32 iInterval = Utils.FastParseInt(Items[0]);
                if (mode == Mode.eCopyHeaders)
                {
                    // Dictionary.Add throws on a repeated interval, which makes this call return
                    // false.
                    this.m_dictBufferStatistics.Add(iInterval, new List<Double>());
                    for (Int32 i = 1; i < Items.Count; i++)
                    {
                        this.m_dictBufferStatistics[iInterval].Add(Utils.FastParseDouble(Items[i]));
                    }
                }
                else
                {
                    for (Int32 i = 1; i < Items.Count; i++)
                    {
                        // Merging needs the interval and at least as many columns to exist from
                        // the copy pass; otherwise the indexer throws and the call returns false,
                        // possibly after some columns were already updated.
                        m_dictBufferStatistics[iInterval][i-1] =
                            MergeMethods.MeanCalculation(m_dictBufferStatistics[iInterval][i-1], Utils.FastParseDouble(Items[i]),
                            iPriorNumSims, iAddNumSims);
                    }
                }
            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
                bSuccess = false;
            }

            return bSuccess;
        }

        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                // Every output line carries the fixed "  31:" prefix.
                foreach (String strHeader in m_strListHeaders)
                {
                    swOutfile.WriteLine("  31:" + strHeader);
                }
                foreach (Int32 iInterval in m_dictBufferStatistics.Keys)
                {
                    swOutfile.Write("  31:{0, 5}|", iInterval);
                    for (Int32 i = 0; i < m_dictBufferStatistics[iInterval].Count; i++)
                    {
                        // After the interval field of width 5, each cell is right-aligned in 12
                        // characters and followed by "|".
                        swOutfile.Write("{0, 12}|", Utils.FormatWithScientificNotation(Utils.SafeString(m_dictBufferStatistics[iInterval][i], 7, "E4")));
                    }
                    swOutfile.WriteLine();
                }
            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }
    }
}

/*
 * Stores a production profile as rows of numbers, one row per whitespace-separated line, and
 * merges later files into it by row position. The title line is skipped. In fill mode each row is
 * appended; in any other mode the row at m_iCurrentIndex is merged value by value through
 * MergeMethods.MeanCalculation, after which the index advances. PerfomPostFileLoadOperations
 * resets the index to 0 after each file, so every file must list its rows in the same order as the
 * first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace SimResultsMerge
{

    internal class ResultsPlotProduction : BaseStream
    {
        protected List<List<double>> m_listValues;
        /// <summary>
        /// Position of the next stored row to merge into; it moves only in merge mode.
        /// </summary>
        protected int m_iCurrentIndex;

        public ResultsPlotProduction()
        {
            try
            {
                m_listValues = new List<List<double>>();
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bResult = true;

            int nStoredSimulationRuns = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nThisSimulationRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            // The title line holds no numbers and is skipped before parsing, in either mode.
            if (strLine.IndexOf("Production Profile Data") != -1)
            {
                return true;
            }
            try
            {

                List<string> strListTokens = Utils.ExtractDelimitedStringsFromWhiteSpace(strLine, true, true);
                List<double> dListValues = strListTokens.Select(x => Utils.FastParseDouble(x)).ToList();

                if (mode == Mode.eFillDataStructure)
                {
                    m_listValues.Add(dListValues);
                }
                else
                {
                    for (int i = 0; i < dListValues.Count; ++i)
                    {
                        // The nth data line of the current file merges into the nth stored row; if
                        // the file has more rows than were stored, the lookup throws, the line
                        // returns false and the index does not advance.
                        m_listValues[m_iCurrentIndex][i] = MergeMethods.MeanCalculation(m_listValues[m_iCurrentIndex][i], dListValues[i], nStoredSimulationRuns, nThisSimulationRuns);
                    }
                    ++m_iCurrentIndex;
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
                bResult = false;
            }
            return bResult;
        }

        public override void PerfomPostFileLoadOperations(int nFileNum, int nStoredSimulationRuns, int nThisSimulationRuns)
        {
            // Resetting here lets the next file's first data line merge into row 0.
            m_iCurrentIndex = 0;
        }

        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                swOutfile.WriteLine(
                        "1111:     1111.          Production Profile Data");
                foreach (List<double> dListValues in m_listValues)
                {
                    // A row with fewer than four values, such as a blank line, is written with the
                    // values it has, so every row keeps its place for a later positional merge.
                    if (dListValues.Count < 4)
                    {
                        swOutfile.WriteLine("1111:" + string.Concat(dListValues.Select((d, i) => string.Format("{0, 10}", Utils.SafeString(d, 10, i == 1 ? "F5" : "F3")))));
                        continue;
                    }
                    // Rows with four or more values print only the first four, each 10 wide, with
                    // the second value in "F5" and the others in "F3".
                    swOutfile.WriteLine(
                        "1111:{0, 10}{1, 10}{2, 10}{3, 10}",
                        Utils.SafeString(dListValues[0], 10, "F3"),
                        Utils.SafeString(dListValues[1], 10, "F5"),
                        Utils.SafeString(dListValues[2], 10, "F3"),
                        Utils.SafeString(dListValues[3], 10, "F3"));
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

    }
}

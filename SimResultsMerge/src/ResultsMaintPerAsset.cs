/*
 * Collects per-asset maintenance rows as a key plus a list of numbers and writes them back as a
 * fixed-width table. The first '|'-separated field is the key and the remaining fields are parsed
 * as doubles. Fill mode adds a new list per key. Any other mode merges each value by position into
 * the list stored under the same key, using MergeMethods.MeanCalculation and the global run
 * counts. Export prints the first four values of each list as integers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace SimResultsMerge
{
    internal class ResultsMaintPerAsset : BaseStream
    {
        protected Dictionary<string, List<double>> m_dictMaintPerAsset;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eMaintPerAsset;

        public ResultsMaintPerAsset()
        {
            try
            {
                m_dictMaintPerAsset = new Dictionary<string, List<double>>();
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
            try
            {
                List<string> strListTokens = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                string strKey = strListTokens[0];
                // Every field after the key is parsed, so the list length follows the line; in
                // merge mode a line with more values than the stored list fails on the index and
                // leaves earlier positions already updated.
                List<double> dListValues = strListTokens.Skip(1).Select(x => Utils.FastParseDouble(x)).ToList();

                if (mode == Mode.eFillDataStructure)
                {
                    // Add throws on a key already present, so a repeated asset key makes the line
                    // return false.
                    m_dictMaintPerAsset.Add(strKey, dListValues);
                }
                else
                {
                    for (int i = 0; i < dListValues.Count; ++i)
                    {
                        m_dictMaintPerAsset[strKey][i] = MergeMethods.MeanCalculation(m_dictMaintPerAsset[strKey][i], dListValues[i], nStoredSimulationRuns, nThisSimulationRuns);
                    }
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

        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                foreach (string strKey in m_dictMaintPerAsset.Keys)
                {
                    // The cast truncates toward zero, so 7.9 is written as 7; a list with fewer
                    // than four values throws here, and the catch ends the export at that row.
                    swOutfile.WriteLine(
                        " 116:{0, -43}|{1, 7}|{2, 7}|{3, 7}|{4, 8}"
                        , strKey
                        , (int)m_dictMaintPerAsset[strKey][0]
                        , (int)m_dictMaintPerAsset[strKey][1]
                        , (int)m_dictMaintPerAsset[strKey][2]
                        , (int)m_dictMaintPerAsset[strKey][3]);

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

/*
 * Reads a colon-delimited block of named material balance totals, one line per call, either as one
 * unnamed block or split into numbered PHASE sections, and writes it back out. Each block is a
 * ResultsGlobalMaterialBalanceChecksItem holding named values plus a delta and a delta percentage.
 * ProcessLine routes each data line into m_currentPhaseData, which a PHASE line retargets to that
 * phase's item. Load mode creates the items and keys, and Merge mode combines this file's values
 * with the stored ones through MergeMethods.MeanCalculation, so Load must come first. Export
 * rebuilds the separators, banners and line layout, with the " 336:" prefix on every line.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace SimResultsMerge
{
    /// <summary>
    /// One block of results: named values in dictValues, plus the delta and its percentage from the
    /// Delta line.
    /// </summary>
    public class ResultsGlobalMaterialBalanceChecksItem
    {
        public double dDelta
        {
            get { return m_dDelta; }
            set { m_dDelta = value; }
        }
        public double dDeltaPercentage
        {
            get { return m_dDeltaPercentage; }
            set { m_dDeltaPercentage = value; }
        }
        public Dictionary<string, double> dictValues
        {
            get { return m_dictValues; }
            set { m_dictValues = value; }
        }

        protected double m_dDelta = 0.0;
        protected double m_dDeltaPercentage = 0.0;
        protected Dictionary<string, double> m_dictValues = new Dictionary<string, double>();
    }

    public class ResultsGlobalMaterialBalanceChecks : BaseStream
    {
        /// <summary>
        /// Item that data lines are written into; without any PHASE line it stays the instance
        /// created in the constructor.
        /// </summary>
        protected ResultsGlobalMaterialBalanceChecksItem m_currentPhaseData;
        protected List<ResultsGlobalMaterialBalanceChecksItem> m_resListPhasedStreamDataItems;
        /// <summary>
        /// Set by the first PHASE line and never cleared; it makes Export write the phase list and
        /// ignore m_currentPhaseData.
        /// </summary>
        protected bool m_bIsPhasedFormat;
        protected List<string> m_strListHeaders;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eGlobalMaterialBalanceChecks;

        public ResultsGlobalMaterialBalanceChecks()
        {
            try
            {
                m_currentPhaseData = new ResultsGlobalMaterialBalanceChecksItem();
                m_resListPhasedStreamDataItems = new List<ResultsGlobalMaterialBalanceChecksItem>();
                m_bIsPhasedFormat = false;
                m_strListHeaders = new List<string>();
            }
            catch (Exception Exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(Exc.Message + Exc.StackTrace);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bRetVal = true;
            List<string> strListLine = null;
            List<string> strListDeltas = null;
            // Runs merged before this file and runs in this file, passed to every MeanCalculation
            // call below.
            int nMergedSimulationCount = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nProcessingSimulationCount = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                int nPhaseIdx = strLine.IndexOf("PHASE");

                // Title, bare-prefix and ruler lines are dropped, because Export writes its own
                // copies.
                if (strLine.IndexOf("Global Material Balance Checks") != -1 ||
                         strLine == " 336:" ||
                         strLine.IndexOf("========") != -1 ||
                         strLine.IndexOf("---------------") != -1)
                {
                    // don't want to keep or process any of these
                    // lines.
                }
                else if (nPhaseIdx != -1)
                {
                    // we're now dealing with a new set of data
                    m_bIsPhasedFormat = true;

                    // Load appends one item per PHASE line, so phases must appear in order 1, 2, 3
                    // for the number to match the list position.
                    if (mode == Mode.Load)
                        m_resListPhasedStreamDataItems.Add(new ResultsGlobalMaterialBalanceChecksItem());

                    // The number follows "PHASE " (six characters); e.g. "PHASE 2" parses to 2 and
                    // selects list index 1, and a phase number with no item makes the lookup
                    // throw.
                    int nPhaseCount = Int32.Parse(strLine.Substring(nPhaseIdx + 6).Trim());

                    m_currentPhaseData = m_resListPhasedStreamDataItems[nPhaseCount - 1];
                }
                else
                {
                    // A data line must split into three fields, the middle one the value name and
                    // the last its value.
                    strListLine = Utils.ExtractDelimitedStrings(strLine, ':', false, true);

                    if (strListLine.Count != 3)
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(3, (int)m_nStreamNum, strLine);

                    // Any line containing "Delta" is read as the delta line, not as a named value.
                    if (strLine.IndexOf("Delta") != -1)
                    {
                        // delta/percentage
                        strListDeltas = Utils.ExtractDelimitedStringsFromWhiteSpace(strListLine[2], true, true);
                        if (mode == Mode.Load)
                        {
                            m_currentPhaseData.dDelta = Utils.FastParseDouble(strListDeltas[0]);
                            m_currentPhaseData.dDeltaPercentage = Utils.FastParseDouble(strListDeltas[1]);
                        }
                        else
                        {
                            m_currentPhaseData.dDelta = MergeMethods.MeanCalculation(m_currentPhaseData.dDelta, Utils.FastParseDouble(strListDeltas[0]), nMergedSimulationCount, nProcessingSimulationCount);
                            m_currentPhaseData.dDeltaPercentage = MergeMethods.MeanCalculation(m_currentPhaseData.dDeltaPercentage, Utils.FastParseDouble(strListDeltas[1]), nMergedSimulationCount, nProcessingSimulationCount);
                        }
                    }
                    else
                    {
                        // generic key/value pair
                        if (mode == Mode.Load)
                            m_currentPhaseData.dictValues.Add(strListLine[1], Utils.FastParseDouble(strListLine[2]));
                        else
                            m_currentPhaseData.dictValues[strListLine[1]] = MergeMethods.MeanCalculation(m_currentPhaseData.dictValues[strListLine[1]], Utils.FastParseDouble(strListLine[2]), nMergedSimulationCount, nProcessingSimulationCount);
                    }
                }
            }
            catch (Exception Exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(Exc.Message + Exc.StackTrace);
                // Parse errors, unknown phases and missing names are traced and reported as false.
                bRetVal = false;
            }

            return bRetVal;
        }

        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                swOutfile.WriteLine(" 336:     Global Material Balance Checks");

                // Phased output writes a banner and the block for each phase, in list order.
                if (m_bIsPhasedFormat)
                {
                    for (int p = 0; p < m_resListPhasedStreamDataItems.Count; p++)
                    {
                        swOutfile.WriteLine(" 336:     ==============================");
                        swOutfile.WriteLine(" 336:         PHASE {0}", p + 1);
                        swOutfile.WriteLine(" 336:     ==============================");
                        swOutfile.WriteLine(" 336:");
                        this.writePhaseData(swOutfile, m_resListPhasedStreamDataItems[p]);
                        // Two bare-prefix lines separate phases, but none follow the last one.
                        if (p < (m_resListPhasedStreamDataItems.Count - 1))
                        {
                            swOutfile.WriteLine(" 336:");
                            swOutfile.WriteLine(" 336:");
                        }
                    }
                }
                else
                {
                    // Without phases the single block from m_currentPhaseData is written after one
                    // ruler line.
                    swOutfile.WriteLine(" 336:     ==============================");
                    swOutfile.WriteLine(" 336:");
                    this.writePhaseData(swOutfile, m_currentPhaseData);
                }
            }
            catch (Exception Exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(Exc.Message + Exc.StackTrace);
            }
        }

        /// <summary>
        /// Writes one block: each named value left-aligned in 20 characters, then a ruler, then the
        /// delta line.
        /// </summary>
        private void writePhaseData(StreamWriter swOutfile, ResultsGlobalMaterialBalanceChecksItem phaseData)
        {
            foreach (string strKey in phaseData.dictValues.Keys)
            {
                // Values use 8 significant places in E7 form, passed through
                // FormatWithScientificNotation, right-aligned in 15 characters.
                swOutfile.WriteLine(" 336:       {0, -20}: {1,15}", strKey, Utils.FormatWithScientificNotation((Utils.SafeString(phaseData.dictValues[strKey], 8, "E7"))));
            }

            swOutfile.WriteLine(" 336:     ----------------------------------");
            // The percentage uses F3 and is not passed through FormatWithScientificNotation,
            // unlike the delta.
            swOutfile.WriteLine(" 336:       Delta               : {0,15}     {1,4} %", Utils.FormatWithScientificNotation(Utils.SafeString(phaseData.dDelta, 8, "E7")), Utils.SafeString(phaseData.dDeltaPercentage, 4, "F3"));
        }
    }
}

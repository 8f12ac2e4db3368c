/*
 * Parses a production statistics table plus an optional mass-balance block, and writes the merged
 * result back out. Each line is sorted by its content: header and rule lines are kept verbatim
 * from the first file only, lines containing ':' update the mass-balance totals, and all other
 * lines are '|'-separated rows stored in a dictionary keyed by their first field. Fill mode
 * creates entries and sets values; any other mode looks up the same keys and combines numeric
 * columns with MergeMethods.MeanCalculation, using run counts from the MainForm and
 * ResultsSpreadSheet globals. Export repeats the headers, prints each row, and adds the
 * mass-balance lines only if such a line was seen.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace SimResultsMerge
{
    internal class ResultsProductionStats : BaseStream
    {
        /// <summary>
        /// Header and rule lines in the order read, added in fill mode only, so merged output keeps
        /// the first file's headers.
        /// </summary>
        protected List<string> m_strListHeaders = new List<string>();
        /// <summary>
        /// Rows keyed by their first '|' field; a key must appear in the fill file before any merge
        /// file refers to it.
        /// </summary>
        protected Dictionary<string, ResultsProductionStatsItem> m_dictProductionStats = new Dictionary<string, ResultsProductionStatsItem>();

        /// <summary>
        /// Key of the row being parsed, set by column 0 and used by the later columns of the same
        /// line.
        /// </summary>
        protected string m_strCurrentKey = "";
        /// <summary>
        /// Mass-balance values from the "sum of sources", "sum of exports" and "delta" lines, set
        /// in fill mode and combined in merge mode.
        /// </summary>
        protected double m_dSumOfSourcesPercentage;
        protected double m_dSumOfSourcesUnits;
        protected double m_dSumOfExportsPercentage;
        protected double m_dSumOfExportsUnits;
        protected double m_dDeltaPercentage;
        /// <summary>
        /// Unit label from the fourth token of the sources line, taken only in fill mode and
        /// printed after both the sources and the exports totals.
        /// </summary>
        protected string m_strVolumeUnits = "";
        /// <summary>
        /// Set by any line containing "MASS BALANCE CHECK", in either mode, and never cleared; it
        /// decides whether Export writes the three mass-balance lines.
        /// </summary>
        protected bool m_bHasMassBalanceCheck = false;

        /// <summary>
        /// Returns false when any exception occurs, and values updated earlier on the same line
        /// stay changed; in merge mode a row whose key was not seen in fill mode fails once column
        /// 1 is reached.
        /// </summary>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bResult = true;
            List<string> strListTokens = null;
            string strToken = "";
            // This file's run count and the runs already merged; 25 merged with 5 in this file
            // leaves 20 stored, and every MeanCalculation call below takes both.
            int nThisSimulationRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nStoredSimulationRuns = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            try
            {
                // The header test comes first, so any line with "|Make|", the "Reference      |"
                // column title or a long dash run is treated as a header even if it also holds ':'
                // or data. In merge mode these lines are ignored.
                if (strLine.IndexOf("|Make|") != -1
                    || strLine.IndexOf("Reference      |") != -1
                    || strLine.IndexOf("----------------") != -1)
                {
                    if (mode == Mode.eFillDataStructure)
                    {
                        m_strListHeaders.Add(strLine);
                    }
                }
                else
                {
                    // The flag is set before the ':' branch because the check line, as Export
                    // writes it, carries both "MASS BALANCE CHECK" and the "sum of sources"
                    // values.
                    if (strLine.IndexOf("MASS BALANCE CHECK") != -1)
                    {
                        m_bHasMassBalanceCheck = true;
                    }

                    List<string> strListTokensWhiteSpaceAllowed = null;
                    if (strLine.IndexOf(":") != -1)
                    {
                        // Takes the second ':'-separated field and splits it on whitespace: token
                        // 0 is the percentage, token 2 the volume and token 3 the unit label,
                        // while token 1 is not read.
                        string strRemainder = Utils.ExtractDelimitedString(strLine, ':', 1, true, true);
                        strListTokensWhiteSpaceAllowed = Utils.ExtractDelimitedStringsFromWhiteSpace(strRemainder, true, true);
                        // The tests run in this order, so a ':' line that names none of the three
                        // phrases is split and then ignored.
                        if (strLine.IndexOf("sum of sources") != -1)
                        {
                            if (mode == Mode.eFillDataStructure)
                            {
                                m_dSumOfSourcesPercentage = Utils.FastParseDouble(strListTokensWhiteSpaceAllowed[0]);
                                m_dSumOfSourcesUnits = Utils.FastParseDouble(strListTokensWhiteSpaceAllowed[2]);
                                // The unit label is not merged, so later files cannot change it.
                                m_strVolumeUnits = strListTokensWhiteSpaceAllowed[3];
                            }
                            else
                            {
                                m_dSumOfSourcesPercentage = MergeMethods.MeanCalculation(m_dSumOfSourcesPercentage, Utils.FastParseDouble(strListTokensWhiteSpaceAllowed[0]), nStoredSimulationRuns, nThisSimulationRuns);
                                m_dSumOfSourcesUnits = MergeMethods.MeanCalculation(m_dSumOfSourcesUnits, Utils.FastParseDouble(strListTokensWhiteSpaceAllowed[2]), nStoredSimulationRuns, nThisSimulationRuns);
                            }
                        }
                        else if (strLine.IndexOf("sum of exports") != -1)
                        {
                            if (mode == Mode.eFillDataStructure)
                            {
                                m_dSumOfExportsPercentage = Utils.FastParseDouble(strListTokensWhiteSpaceAllowed[0]);
                                m_dSumOfExportsUnits = Utils.FastParseDouble(strListTokensWhiteSpaceAllowed[2]);
                            }
                            else
                            {
                                m_dSumOfExportsPercentage = MergeMethods.MeanCalculation(m_dSumOfExportsPercentage, Utils.FastParseDouble(strListTokensWhiteSpaceAllowed[0]), nStoredSimulationRuns, nThisSimulationRuns);
                                m_dSumOfExportsUnits = MergeMethods.MeanCalculation(m_dSumOfExportsUnits, Utils.FastParseDouble(strListTokensWhiteSpaceAllowed[2]), nStoredSimulationRuns, nThisSimulationRuns);
                            }
                        }
                        else if (strLine.IndexOf("delta") != -1)
                        {
                            if (mode == Mode.eFillDataStructure)
                            {
                                // Only the percentage is kept for the delta line.
                                m_dDeltaPercentage = Utils.FastParseDouble(strListTokensWhiteSpaceAllowed[0]);
                            }
                            else
                            {
                                m_dDeltaPercentage = MergeMethods.MeanCalculation(m_dDeltaPercentage, Utils.FastParseDouble(strListTokensWhiteSpaceAllowed[0]), nStoredSimulationRuns, nThisSimulationRuns);
                            }
                        }
                    }
                    else
                    {
                        // Lines without ':' are treated as table rows split on '|'; fields past
                        // the eighth are ignored.
                        strListTokens = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        for (int i = 0; i < strListTokens.Count; ++i)
                        {
                            strToken = strListTokens[i];

                            switch (i)
                            {
                                // Reference      {0}
                                case 0:
                                    {
                                        m_strCurrentKey = strToken;
                                        if (mode == Mode.eFillDataStructure)
                                        {
                                            // Add throws on a duplicate reference, so a repeated
                                            // row in the fill file makes the line return false and
                                            // the first entry stays.
                                            m_dictProductionStats.Add(m_strCurrentKey, new ResultsProductionStatsItem());
                                        }
                                    }
                                    break;
                                // Type | {1}
                                case 1:
                                    {
                                        // Type is assigned in every mode, so after merging it
                                        // holds the last file's value.
                                        m_dictProductionStats[m_strCurrentKey].Type = strToken;
                                    }
                                    break;
                                // normal volume % | {2}
                                case 2:
                                    {
                                        if (mode == Mode.eFillDataStructure)
                                        {
                                            m_dictProductionStats[m_strCurrentKey].NormalVolumePercentage = Utils.FastParseDouble(strToken);
                                        }
                                        else
                                        {
                                            m_dictProductionStats[m_strCurrentKey].NormalVolumePercentage = MergeMethods.MeanCalculation(m_dictProductionStats[m_strCurrentKey].NormalVolumePercentage, Utils.FastParseDouble(strToken), nStoredSimulationRuns, nThisSimulationRuns);
                                        }
                                    }
                                    break;
                                // normal volume units | {3}
                                case 3:
                                    {
                                        if (mode == Mode.eFillDataStructure)
                                        {
                                            m_dictProductionStats[m_strCurrentKey].NormalVolumeUnits = Utils.FastParseDouble(strToken);
                                        }
                                        else
                                        {
                                            m_dictProductionStats[m_strCurrentKey].NormalVolumeUnits = MergeMethods.MeanCalculation(m_dictProductionStats[m_strCurrentKey].NormalVolumeUnits, Utils.FastParseDouble(strToken), nStoredSimulationRuns, nThisSimulationRuns);
                                        }
                                    }
                                    break;
                                // pri | {4}
                                case 4:
                                    {
                                        if (mode == Mode.eFillDataStructure)
                                        {
                                            // Pri is set from the fill file only and never merged.
                                            m_dictProductionStats[m_strCurrentKey].Pri = Utils.FastParseInt(strToken);
                                        }
                                    }
                                    break;
                                // # make ups | {5}
                                case 5:
                                    {
                                        if (mode == Mode.eFillDataStructure)
                                        {
                                            m_dictProductionStats[m_strCurrentKey].MakeUps = Utils.FastParseInt(strToken);
                                        }
                                        else
                                        {
                                            // The merge side parses the count with FastParseDouble
                                            // and passes it through MeanCalculation, while fill
                                            // mode parses it with FastParseInt.
                                            m_dictProductionStats[m_strCurrentKey].MakeUps = MergeMethods.MeanCalculation(m_dictProductionStats[m_strCurrentKey].MakeUps, Utils.FastParseDouble(strToken), nStoredSimulationRuns, nThisSimulationRuns);
                                        }
                                    }
                                    break;
                                // % make ups | {6}
                                case 6:
                                    {
                                        if (mode == Mode.eFillDataStructure)
                                        {
                                            // Make-up percentage and volume follow the same
                                            // fill-then-combine pattern as the normal-volume
                                            // columns.
                                            m_dictProductionStats[m_strCurrentKey].MakeUpVolumePercentage = Utils.FastParseDouble(strToken);
                                        }
                                        else
                                        {
                                            m_dictProductionStats[m_strCurrentKey].MakeUpVolumePercentage = MergeMethods.MeanCalculation(m_dictProductionStats[m_strCurrentKey].MakeUpVolumePercentage, Utils.FastParseDouble(strToken), nStoredSimulationRuns, nThisSimulationRuns);
                                        }
                                    }
                                    break;
                                // rate | {7}
                                case 7:
                                    {
                                        if (mode == Mode.eFillDataStructure)
                                        {
                                            m_dictProductionStats[m_strCurrentKey].MakeUpVolumeUnits = Utils.FastParseDouble(strToken);
                                        }
                                        else
                                        {
                                            m_dictProductionStats[m_strCurrentKey].MakeUpVolumeUnits = MergeMethods.MeanCalculation(m_dictProductionStats[m_strCurrentKey].MakeUpVolumeUnits, Utils.FastParseDouble(strToken), nStoredSimulationRuns, nThisSimulationRuns);
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are traced only when the trace switch enables error output.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Writes the headers, then the rows in dictionary enumeration order, each prefixed "
        /// 522:", then the mass-balance block; exceptions are only traced, so output can end
        /// partway.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                foreach (string strHeader in m_strListHeaders)
                {
                    swOutfile.WriteLine(" 522:" + strHeader);
                }

                foreach (string key in m_dictProductionStats.Keys)
                {
                    // Volumes go through SafeString with "E4" and then
                    // FormatWithScientificNotation, percentages use "F2" and the make-up count
                    // uses "F0"; Pri is printed as read.
                    swOutfile.WriteLine(
                        " 522: {0, -20}| {1, 6} | {2, 6} | {3} | {4, 3} |{5,4}|{6,6}| {7}"
                        , key, m_dictProductionStats[key].Type
                        , Utils.SafeString(m_dictProductionStats[key].NormalVolumePercentage, 6, "F2")
                        , Utils.FormatWithScientificNotation(Utils.SafeString(m_dictProductionStats[key].NormalVolumeUnits, 7, "E4"))
                        , m_dictProductionStats[key].Pri.ToString()
                        , Utils.SafeString(m_dictProductionStats[key].MakeUps, 4, "F0")
                        , Utils.SafeString(m_dictProductionStats[key].MakeUpVolumePercentage, 6, "F2")
                        , Utils.FormatWithScientificNotation(Utils.SafeString(m_dictProductionStats[key].MakeUpVolumeUnits, 7, "E4"))
                        );
                }

                // Both total lines reuse the same unit label, captured from the sources line.
                if (m_bHasMassBalanceCheck == true)
                {
                    swOutfile.WriteLine(
                        " 522:     MASS BALANCE CHECK  (+)sum of sources :{0, 8} %{1,14} {2}",
                        Utils.SafeString(m_dSumOfSourcesPercentage, 8, "F3"),
                        Utils.FormatWithScientificNotation(Utils.SafeString(m_dSumOfSourcesUnits, 7, "E4")),
                        m_strVolumeUnits);

                    swOutfile.WriteLine(
                        " 522:                         (-)sum of exports :{0, 8} %{1,14} {2}",
                        Utils.SafeString(m_dSumOfExportsPercentage, 8, "F3"),
                        Utils.FormatWithScientificNotation(Utils.SafeString(m_dSumOfExportsUnits, 7, "E4")),
                        m_strVolumeUnits);

                    // The delta line has no volume or unit column.
                    swOutfile.WriteLine(
                        " 522:                                   delta   :{0, 8} %",
                        Utils.SafeString(m_dDeltaPercentage, 8, "F3")
                    );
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

/*
 * Parses the rows of an equal-priority statistics table from simulation result text, one line per
 * call, and writes the combined table back out. ResultsEqualPriorityStatistics keeps one
 * ResultsEqualPriorityStatisticsItem per subnet and feed-branch pair, keyed as "subnet_feed". In
 * fill mode each data row creates a new entry. In any other mode each row's five percentages are
 * folded into the entry with the same key through MergeMethods.MeanCalculation, weighted by run
 * counts read from the MainForm and ResultsSpreadSheet globals. The fill pass therefore has to see
 * a row for every key before any merge pass, and Export then prints every stored entry under a
 * fixed header.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace SimResultsMerge
{

    /// <summary>
    /// Plain holder for one table row: two integer identifiers and five percentage columns, set by
    /// ProcessLine and read by Export.
    /// </summary>
    public class ResultsEqualPriorityStatisticsItem
    {
        protected int m_iSubnetID;
        protected int m_iFeedBranch;
        protected double m_dPercentagePreferredRate;
        protected double m_dPercentageBelowNormal;
        protected double m_dPercentageAboveNormal;
        protected double m_dPercentageTimeAtMin;
        protected double m_dPercentageTimeAtMax;

        public int SubnetID
        {
            get { return m_iSubnetID; }
            set { m_iSubnetID = value; }
        }

        public int FeedBranch
        {
            get { return m_iFeedBranch; }
            set { m_iFeedBranch = value; }
        }

        public double PercentagePrefferedRate
        {
            get { return m_dPercentagePreferredRate; }
            set { m_dPercentagePreferredRate = value; }
        }

        public double PercentageBelowNormal
        {
            get { return m_dPercentageBelowNormal; }
            set { m_dPercentageBelowNormal = value; }
        }

        public double PercentageAboveNormal
        {
            get { return m_dPercentageAboveNormal; }
            set { m_dPercentageAboveNormal = value; }
        }

        public double PercentageTimeAtMin
        {
            get { return m_dPercentageTimeAtMin; }
            set { m_dPercentageTimeAtMin = value; }
        }
        public double PercentageTimeAtMax
        {
            get { return m_dPercentageTimeAtMax; }
            set { m_dPercentageTimeAtMax = value; }
        }
    }

    public class ResultsEqualPriorityStatistics : BaseStream
    {
        /// <summary>
        /// Keyed by "SubnetID_FeedBranch", so subnet 3 with feed branch 12 gives "3_12"; entries
        /// are created only in fill mode and later updated in place.
        /// </summary>
        protected Dictionary<string, ResultsEqualPriorityStatisticsItem> m_dictEqualPriorityStatistics;
        /// <summary>
        /// Passed to the field-count error call so the report names the stream the bad line came
        /// from.
        /// </summary>
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eEqualPriorityStatistics;

        public ResultsEqualPriorityStatistics()
        {
            m_dictEqualPriorityStatistics = new Dictionary<string, ResultsEqualPriorityStatisticsItem>();
        }

        /// <summary>
        /// Returns true when the line was skipped or handled, and false when any exception was
        /// raised; in merge mode, columns merged before the failure keep their new values.
        /// </summary>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bResult = true;

            List<string> strListTokens = null;
            string strToken;
            string strKey = "";

            // Runs already folded into the stored values are the global merged total minus this
            // file's runs, so 30 merged with 10 in this file leaves 20 stored. Both counts go to
            // every MeanCalculation call below.
            int nStoredSimulationRuns = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nThisSimulationRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            try
            {
                // Title, rule, both header rows, the column separator row and empty lines carry no
                // data, so they are passed over and the method returns true without touching the
                // table.
                if (   strLine.IndexOf("Equal Priority Statistics") == -1
                    && strLine.IndexOf("==========") == -1
                    && strLine.IndexOf(" Subnet  |") == -1 
                    && strLine.IndexOf(" ID      |") == -1 
                    && strLine.IndexOf("---------|") == -1
                   && strLine  != "")
                {
                    // In fill mode this item becomes the new entry; in merge mode it only carries
                    // the two IDs so the key can be built, and is then dropped.
                    ResultsEqualPriorityStatisticsItem repsItem = new ResultsEqualPriorityStatisticsItem();
                    strListTokens = Utils.ExtractDelimitedStrings(strLine, "|", false, true);

                    // A data row must hold exactly seven '|'-separated fields; any other count
                    // goes to ThrowInvalidNumberOfFieldsException with the expected count, the
                    // stream number and the raw line.
                    if (strListTokens.Count != 7)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(7, (int)m_nStreamNum, strLine);
                    }

                    // Fields must be handled in column order: the key is finished in case 1, and
                    // in merge mode cases 2 to 6 look it up, so a key that was never filled raises
                    // KeyNotFoundException and the line fails.
                    for (int i = 0; i < strListTokens.Count; ++i)
                    {
                        strToken = strListTokens[i];
                        switch (i)
                        {
                            // Subnet  | 
                            case 0:
                                {
                                    repsItem.SubnetID = Utils.FastParseInt(strToken);
                                }
                                break;
                            // Feed    |
                            case 1:
                                {
                                    repsItem.FeedBranch = Utils.FastParseInt(strToken);

                                    // strKey starts empty and is appended to once per line, so it
                                    // ends as "3_12" for subnet 3 and feed branch 12.
                                    strKey += repsItem.SubnetID.ToString() + "_" + repsItem.FeedBranch.ToString();
                                }
                                break;
                            // Preferred | 
                            case 2:
                                {
                                    if (mode == Mode.eFillDataStructure)
                                    {
                                        repsItem.PercentagePrefferedRate = Utils.FastParseDouble(strToken);
                                    }
                                    else
                                    {
                                        // Replaces the stored value with MeanCalculation of the
                                        // stored value, this file's value and the two run counts;
                                        // columns 3 to 6 follow the same pattern.
                                        m_dictEqualPriorityStatistics[strKey].PercentagePrefferedRate = MergeMethods.MeanCalculation(m_dictEqualPriorityStatistics[strKey].PercentagePrefferedRate, Utils.FastParseDouble(strToken), nStoredSimulationRuns, nThisSimulationRuns);
                                    }
                                }
                                break;
                            // Below     |
                            case 3:
                                {
                                    if (mode == Mode.eFillDataStructure)
                                    {
                                        repsItem.PercentageBelowNormal = Utils.FastParseDouble(strToken);
                                    }
                                    else
                                    {
                                        m_dictEqualPriorityStatistics[strKey].PercentageBelowNormal = MergeMethods.MeanCalculation(m_dictEqualPriorityStatistics[strKey].PercentageBelowNormal, Utils.FastParseDouble(strToken), nStoredSimulationRuns, nThisSimulationRuns);
                                    }
                                }
                                break;
                            // Above     |
                            case 4:
                                {
                                    if (mode == Mode.eFillDataStructure)
                                    {
                                        repsItem.PercentageAboveNormal = Utils.FastParseDouble(strToken);
                                    }
                                    else
                                    {
                                        m_dictEqualPriorityStatistics[strKey].PercentageAboveNormal = MergeMethods.MeanCalculation(m_dictEqualPriorityStatistics[strKey].PercentageAboveNormal, Utils.FastParseDouble(strToken), nStoredSimulationRuns, nThisSimulationRuns);
                                    }
                                }
                                break;
                            // Time At   | 
                            case 5:
                                {
                                    if (mode == Mode.eFillDataStructure)
                                    {
                                        repsItem.PercentageTimeAtMin = Utils.FastParseDouble(strToken);
                                    }
                                    else
                                    {
                                        m_dictEqualPriorityStatistics[strKey].PercentageTimeAtMin = MergeMethods.MeanCalculation(m_dictEqualPriorityStatistics[strKey].PercentageTimeAtMin, Utils.FastParseDouble(strToken), nStoredSimulationRuns, nThisSimulationRuns);
                                    }
                                }
                                break;
                            // Time At   |
                            case 6:
                                {
                                    if (mode == Mode.eFillDataStructure)
                                    {
                                        repsItem.PercentageTimeAtMax = Utils.FastParseDouble(strToken);
                                    }
                                    else
                                    {
                                        m_dictEqualPriorityStatistics[strKey].PercentageTimeAtMax = MergeMethods.MeanCalculation(m_dictEqualPriorityStatistics[strKey].PercentageTimeAtMax, Utils.FastParseDouble(strToken), nStoredSimulationRuns, nThisSimulationRuns);
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    if (mode == Mode.eFillDataStructure)
                    {
                        // Add throws on a key already present, so a repeated subnet and feed pair
                        // in the fill file makes this line return false while the first row stays
                        // in place.
                        m_dictEqualPriorityStatistics.Add(strKey, repsItem);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are traced only when the trace switch enables error output; either way
                // the method then reports failure.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
                bResult = false;
            }
            return bResult;
        }

        /// <summary>
        /// Writes the five header lines, then one row per dictionary entry in enumeration order; an
        /// exception is only traced, so output may stop partway.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                swOutfile.WriteLine(
                    " 605:      Equal Priority Statistics");
                swOutfile.WriteLine(
                    " 605:    ================================================================================");
                swOutfile.WriteLine(
                    " 605:      Subnet  | Feed    | Preferred | Below     | Above     | Time At   | Time At");
                swOutfile.WriteLine(
                    " 605:      ID      | Branch  | Rate (%)  | Norm (%)  | Norm (%)  | Min (%)   | Max (%)");
                swOutfile.WriteLine(
                    " 605:     ---------|---------|-----------|-----------|-----------|-----------|-----------");

                foreach (string strKey in m_dictEqualPriorityStatistics.Keys)
                {
                    ResultsEqualPriorityStatisticsItem repsItem = m_dictEqualPriorityStatistics[strKey];
                    // The subnet is right-aligned in 12 characters and the feed branch in 6; each
                    // percentage goes through SafeString with width 6 and "F2", then is padded to
                    // 9.
                    swOutfile.WriteLine(
                        " 605:{0, 12}  |{1, 6}   |{2, 9}  |{3, 9}  |{4, 9}  |{5, 9}  |{6, 9}",
                        repsItem.SubnetID.ToString()
                        , repsItem.FeedBranch.ToString()
                        , Utils.SafeString(repsItem.PercentagePrefferedRate, 6, "F2")
                        , Utils.SafeString(repsItem.PercentageBelowNormal, 6, "F2")
                        , Utils.SafeString(repsItem.PercentageAboveNormal, 6, "F2")
                        , Utils.SafeString(repsItem.PercentageTimeAtMin, 6, "F2")
                        , Utils.SafeString(repsItem.PercentageTimeAtMax, 6, "F2"));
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
    };
}

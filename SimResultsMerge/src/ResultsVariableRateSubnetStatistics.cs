/*
 * Keeps the variable rate subnet statistics table from the first simulation report, folds each
 * later report into it, and writes the merged table back out in fixed-width form. ProcessLine is
 * fed one line at a time. In Load mode it stores header lines and builds one
 * ResultsVariableRateSubnetStatisticsItem per subnet ID; in Merge mode it looks each ID up and
 * updates that item column by column. Load must come first, since Merge fails any row whose ID was
 * not loaded. The dictionary and header list are the only state shared by ProcessLine and Export,
 * and the run counts come from MainForm and ResultsSpreadSheet globals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace SimResultsMerge
{
    /// <summary>
    /// One row of the variable rate subnet statistics: demand, produced and lost volumes, contract
    /// counts, loss frequency, and minimum, average and maximum duration in days.
    /// </summary>
    public class ResultsVariableRateSubnetStatisticsItem
    {
        /// <summary>
        /// Each property only wraps its protected backing field below; no checks or conversions are
        /// done on get or set.
        /// </summary>
        public double dTotalSalesDemand
        {
            get { return m_dTotalSalesDemand; }
            set { m_dTotalSalesDemand = value; }
        }
        public double dActualVolumeProduced
        {
            get { return m_dActualVolumeProduced; }
            set { m_dActualVolumeProduced = value; }
        }
        public double dTotalLostVolume
        {
            get { return m_dTotalLostVolume; }
            set { m_dTotalLostVolume = value; }
        }
        public string strUnits
        {
            get { return m_strUnits; }
            set { m_strUnits = value; }
        }
        public double dNrLostContracts
        {
            get { return m_dNrLostContracts; }
            set { m_dNrLostContracts = value; }
        }
        public double dFrequencyLosses
        {
            get { return m_dFrequencyLosses; }
            set { m_dFrequencyLosses = value; }
        }
        public double dNrRecoveredContracts
        {
            get { return m_dNrRecoveredContracts; }
            set { m_dNrRecoveredContracts = value; }
        }
        public double dMinimumDurationDays
        {
            get { return m_dMinimumDurationDays; }
            set { m_dMinimumDurationDays = value; }
        }
        public double dAverageDurationDays
        {
            get { return m_dAverageDurationDays; }
            set { m_dAverageDurationDays = value; }
        }
        public double dMaximumDurationDays
        {
            get { return m_dMaximumDurationDays; }
            set { m_dMaximumDurationDays = value; }
        }

        /// <summary>
        /// All numeric fields start at zero, and zero has meaning downstream: a zero minimum
        /// duration is treated as a run with no losses when merging, and zero durations are written
        /// as blanks on export.
        /// </summary>
        protected double m_dTotalSalesDemand = 0.0;
        protected double m_dActualVolumeProduced = 0.0;
        protected double m_dTotalLostVolume = 0.0;
        /// <summary>
        /// Units start as an empty string, and ProcessLine sets them only in Load mode.
        /// </summary>
        protected string m_strUnits = "";
        protected double m_dNrLostContracts = 0.0;
        protected double m_dFrequencyLosses = 0.0;
        protected double m_dNrRecoveredContracts = 0.0;
        protected double m_dMinimumDurationDays = 0.0;
        protected double m_dAverageDurationDays = 0.0;
        protected double m_dMaximumDurationDays = 0.0;
    }

    /// <summary>
    /// Holds the variable rate subnet statistics section, with one row per subnet ID. Each merged
    /// field is a run-weighted mean, except the minimum and maximum durations, which keep the
    /// extremes across runs.
    /// </summary>
    public class ResultsVariableRateSubnetStatistics : BaseStream
    {
        /// <summary>
        /// Keyed by the trimmed subnet ID from the first column. Export walks the keys in the
        /// dictionary's enumeration order, so rows are written in that order and are not sorted.
        /// </summary>
        protected Dictionary<string, ResultsVariableRateSubnetStatisticsItem> m_dictVariableRateSubnetStatistics;
        /// <summary>
        /// Passed to the invalid-field-count exception so the error names this stream.
        /// </summary>
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eVariableRateSubnetStatistics;
        /// <summary>
        /// Every header, separator and empty line seen in Load mode, kept in file order; Export
        /// replays them before the data rows.
        /// </summary>
        protected List<string> m_strListOfHeaders = new List<string>();

        /// <summary>
        /// A failure here is only traced, and the dictionary then stays null.
        /// </summary>
        public ResultsVariableRateSubnetStatistics()
        {
            try
            {
                m_dictVariableRateSubnetStatistics = new Dictionary<string, ResultsVariableRateSubnetStatisticsItem>();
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

        /// <summary>
        /// Parses one report line. It returns false, after tracing the error, on a wrong field
        /// count, an unknown subnet in Merge mode, or a duplicate subnet in Load mode.
        /// </summary>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            // Stays true unless the catch block below runs.
            bool bRetVal = true;
            // Set from column 0 and read by every later column of the same row. The loop visits
            // columns in index order, so the key is always set before it is used.
            string strKeyField = "";
            List<string> strListRowLine = null;
            string strField = "";
            // Created only in Load mode. In Merge mode it stays null, and values go straight into
            // the stored item.
            ResultsVariableRateSubnetStatisticsItem currentNewItem = null;
            // Runs already folded in before this report. With 12 merged in total and 4 in this
            // report, 8 prior runs are weighted against 4 new ones.
            int nMergedSimulationCount = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nProcessingSimulationCount = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            // These values carry from column 6 to column 9 of the same row, so the frequency
            // column has to be processed before the average duration column.
            double dValue1 = 0.0, dWeighting1 = 0.0, dWeighting2 = 0.0;
            
            try
            {
                // Any line with one of these markers, and any empty line, counts as header text.
                // In Merge mode such lines are dropped and the call still returns true.
                if (strLine.IndexOf("VARIABLE RATE") != -1 ||
                    strLine.IndexOf("============") != -1 ||
                    strLine.IndexOf("Total Sales |") != -1 ||
                    strLine.IndexOf("ID                Description") != -1 ||
                    strLine.IndexOf("------------") != -1 ||
                    strLine == "")
                {
                    if (mode == Mode.Load)
                        m_strListOfHeaders.Add(strLine);
                }
                else
                {
                    strListRowLine = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                    // Eleven columns are expected: ID, three volumes, units, lost contracts, loss
                    // frequency, recovered contracts, and minimum, average and maximum duration.
                    if (strListRowLine.Count != 11)
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(11, (int)m_nStreamNum, strLine);

                    if (mode == Mode.Load)
                        currentNewItem = new ResultsVariableRateSubnetStatisticsItem();

                    for (int y = 0; y < strListRowLine.Count; y++)
                    {
                        strField = strListRowLine[y];

                        if (y == 0)
                        {
                            // Trimmed so that the padding of the fixed-width ID column does not
                            // affect matching between reports.
                            strKeyField = strField.Trim();
                            
                            // This check runs before any other column is touched, so a row with an
                            // unknown ID leaves the stored data unchanged.
                            if (mode == Mode.Merge)
                                if (!m_dictVariableRateSubnetStatistics.ContainsKey(strKeyField))
                                    throw new Exception(string.Format("Error in VariableRateSubnetStatistics::ProcessLine - The primary key '{0}' doesn't exist in the main dictionary.", strKeyField));
                        }
                        else
                        {
                            switch (y)
                            {
                                // Cases 1, 2, 3, 5 and 7 share one pattern: MeanCalculation gets
                                // the stored merged value, this report's value, and the prior and
                                // new run counts.
                                case 1:
                                    if (mode == Mode.Load)
                                        currentNewItem.dTotalSalesDemand = Utils.FastParseDouble(strField);
                                    else
                                        m_dictVariableRateSubnetStatistics[strKeyField].dTotalSalesDemand = MergeMethods.MeanCalculation(m_dictVariableRateSubnetStatistics[strKeyField].dTotalSalesDemand, Utils.FastParseDouble(strField), nMergedSimulationCount, nProcessingSimulationCount);
                                    break;
                                case 2:
                                    if (mode == Mode.Load)
                                        currentNewItem.dActualVolumeProduced = Utils.FastParseDouble(strField);
                                    else
                                        m_dictVariableRateSubnetStatistics[strKeyField].dActualVolumeProduced = MergeMethods.MeanCalculation(m_dictVariableRateSubnetStatistics[strKeyField].dActualVolumeProduced, Utils.FastParseDouble(strField), nMergedSimulationCount, nProcessingSimulationCount);
                                    break;
                                case 3:
                                    if (mode == Mode.Load)
                                        currentNewItem.dTotalLostVolume = Utils.FastParseDouble(strField);
                                    else
                                        m_dictVariableRateSubnetStatistics[strKeyField].dTotalLostVolume = MergeMethods.MeanCalculation(m_dictVariableRateSubnetStatistics[strKeyField].dTotalLostVolume, Utils.FastParseDouble(strField), nMergedSimulationCount, nProcessingSimulationCount);
                                    break;
                                case 4:
                                    // The units column is taken from the loaded run only and is
                                    // never compared with the units of later runs.
                                    if (mode == Mode.Load)
                                        currentNewItem.strUnits = strField;
                                    break;
                                case 5:
                                    if (mode == Mode.Load)
                                        currentNewItem.dNrLostContracts = Utils.FastParseDouble(strField);
                                    else
                                        m_dictVariableRateSubnetStatistics[strKeyField].dNrLostContracts = MergeMethods.MeanCalculation(m_dictVariableRateSubnetStatistics[strKeyField].dNrLostContracts, Utils.FastParseDouble(strField), nMergedSimulationCount, nProcessingSimulationCount);
                                    break;
                                // In Load mode only dValue1 is set. The weightings stay zero, and
                                // case 9 reads them only in Merge mode.
                                case 6:
                                    if (mode == Mode.Load)
                                    {
                                        dValue1 = Utils.FastParseDouble(strField);
                                        currentNewItem.dFrequencyLosses = dValue1;
                                    }
                                    else
                                    {
                                        // dWeighting1 is the old merged frequency, dValue1 is this
                                        // run's frequency, and dWeighting2 is the new merged
                                        // frequency.
                                        dWeighting1 = m_dictVariableRateSubnetStatistics[strKeyField].dFrequencyLosses;  // these two are used for weighted average
                                        dValue1 = Utils.FastParseDouble(strField);
                                        m_dictVariableRateSubnetStatistics[strKeyField].dFrequencyLosses = MergeMethods.MeanCalculation(m_dictVariableRateSubnetStatistics[strKeyField].dFrequencyLosses, dValue1, nMergedSimulationCount, nProcessingSimulationCount);
                                        dWeighting2 = m_dictVariableRateSubnetStatistics[strKeyField].dFrequencyLosses;
                                    }
                                    break;
                                case 7:
                                    if (mode == Mode.Load)
                                        currentNewItem.dNrRecoveredContracts = Utils.FastParseDouble(strField);
                                    else
                                        m_dictVariableRateSubnetStatistics[strKeyField].dNrRecoveredContracts = MergeMethods.MeanCalculation(m_dictVariableRateSubnetStatistics[strKeyField].dNrRecoveredContracts, Utils.FastParseDouble(strField), nMergedSimulationCount, nProcessingSimulationCount);
                                    break;
                                case 8:
                                    if (mode == Mode.Load)
                                        currentNewItem.dMinimumDurationDays = Utils.FastParseDouble(strField);
                                    else
                                    {
                                        // A zero minimum means the run had no losses, so it does not take part.
                                        double dMinValue = Utils.FastParseDouble(strField);
                                        // Trace: stored 0 and new 3 give 3; stored 5 and new 0
                                        // keep 5; stored 5 and new 3 give 3.
                                        if (m_dictVariableRateSubnetStatistics[strKeyField].dMinimumDurationDays == 0.0)
                                            m_dictVariableRateSubnetStatistics[strKeyField].dMinimumDurationDays = dMinValue;
                                        else if (dMinValue != 0.0)
                                            m_dictVariableRateSubnetStatistics[strKeyField].dMinimumDurationDays = Math.Min(m_dictVariableRateSubnetStatistics[strKeyField].dMinimumDurationDays, dMinValue);
                                    }
                                    break;
                                case 9:
                                    if (mode == Mode.Load)
                                        currentNewItem.dAverageDurationDays = Utils.FastParseDouble(strField);
                                    else
                                    {
                                        // This computes a frequency-weighted mean of durations:
                                        // the mean of average times frequency, divided by the mean
                                        // frequency. For example, old avg 10 at freq 2 over 1 run
                                        // and new avg 4 at freq 6 over 1 run give (20+24)/2 = 22,
                                        // and 22/4 = 5.5.
                                        m_dictVariableRateSubnetStatistics[strKeyField].dAverageDurationDays = MergeMethods.MeanCalculation(m_dictVariableRateSubnetStatistics[strKeyField].dAverageDurationDays * dWeighting1, Utils.FastParseDouble(strField) * dValue1, nMergedSimulationCount, nProcessingSimulationCount);
                                        // When the merged frequency is zero, no division is done
                                        // and the weighted product is stored as it is.
                                        if (0 != dWeighting2)
                                            m_dictVariableRateSubnetStatistics[strKeyField].dAverageDurationDays /= dWeighting2;
                                    }
                                    break;
                                // The maximum is a plain Math.Max, so a run with a zero maximum
                                // never lowers it.
                                case 10:
                                    if (mode == Mode.Load)
                                        currentNewItem.dMaximumDurationDays = Utils.FastParseDouble(strField);
                                    else
                                        m_dictVariableRateSubnetStatistics[strKeyField].dMaximumDurationDays = Math.Max(m_dictVariableRateSubnetStatistics[strKeyField].dMaximumDurationDays, Utils.FastParseDouble(strField));
                                    break;
                                // Index 0 is handled before the switch and the field count is
                                // fixed at eleven, so no index reaches here.
                                default:
                                    break;
                            }
                        }
                    }

                    // Only Load mode adds rows. In Merge mode every change has already been made
                    // in place on the stored item.
                    if (mode == Mode.Load)
                    {
                        // Subnet IDs must be unique within the loaded run.
                        if (m_dictVariableRateSubnetStatistics.ContainsKey(strKeyField))
                            throw new Exception(string.Format("Error in VariableRateSubnetStatistics::ProcessLine - Received duplicate secondary key '{0}' when Loading initial file!", strKeyField));

                        // The placeholder added here is replaced on the next line by the parsed
                        // item, so the dictionary ends up holding currentNewItem itself.
                        m_dictVariableRateSubnetStatistics.Add(strKeyField, new ResultsVariableRateSubnetStatisticsItem());
                        m_dictVariableRateSubnetStatistics[strKeyField] = currentNewItem;
                    }
                }
            }
            catch (Exception Exc)
            {
                // Any exception thrown while checking, parsing or merging the row ends here. In
                // Merge mode, columns merged before the failing one keep their new values.
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(Exc.Message + Exc.StackTrace);
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Writes the stored headers, then one row per subnet from the merged values. Nothing in
        /// the stored data is changed.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            // Each cell is formatted into these strings first, so that zero values can be swapped
            // for blanks before the row is written.
            string strOut = "";
            string strTotalSales = "";
            string strActualVol = "";
            string strTotalLoss = "";
            string strNrLost = "";
            string strFreqLoss = "";
            string strRecovered = "";
            string strMinDuration = "";
            string strMaxDuration = "";
            string strAvgDuration = "";

            try
            {
                // A zero actual volume is written as a formatted zero in E notation, while the
                // zero durations below are written as blanks.
                string strDefaultBlank = Utils.FormatWithScientificNotation(Utils.SafeString(0.0, 6, "E5"));

                // Headers are written as stored, including empty lines, in the order they were
                // read in Load mode.
                foreach (string strHeader in m_strListOfHeaders)
                {
                    strOut = " 337:" + strHeader;

                    swOutfile.WriteLine(strOut);
                }

                // Each key gives one output row. With no loaded rows, only the headers are
                // written.
                foreach (string strSubnetId in m_dictVariableRateSubnetStatistics.Keys)
                {
                    strTotalSales = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictVariableRateSubnetStatistics[strSubnetId].dTotalSalesDemand, 6, "E5"));
                    strActualVol = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictVariableRateSubnetStatistics[strSubnetId].dActualVolumeProduced, 6, "E5"));

                    if (m_dictVariableRateSubnetStatistics[strSubnetId].dActualVolumeProduced == 0.0)
                        strActualVol = strDefaultBlank;

                    strTotalLoss = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictVariableRateSubnetStatistics[strSubnetId].dTotalLostVolume, 6, "E5"));
                    // Counts and the loss frequency use three fixed decimals, while the volumes
                    // above use E notation.
                    strNrLost = Utils.SafeString(m_dictVariableRateSubnetStatistics[strSubnetId].dNrLostContracts, 6, "F3");
                    strFreqLoss = Utils.SafeString(m_dictVariableRateSubnetStatistics[strSubnetId].dFrequencyLosses, 6, "F3");
                    strRecovered = Utils.SafeString(m_dictVariableRateSubnetStatistics[strSubnetId].dNrRecoveredContracts, 6, "F3");
                    strMinDuration = Utils.SafeString(m_dictVariableRateSubnetStatistics[strSubnetId].dMinimumDurationDays, 6, "F3");

                    // A zero minimum stands for a run with no losses, the same rule the merge
                    // uses, so it is left empty instead of shown as 0.000.
                    if (m_dictVariableRateSubnetStatistics[strSubnetId].dMinimumDurationDays == 0.0)
                        strMinDuration = "";

                    strAvgDuration = Utils.SafeString(m_dictVariableRateSubnetStatistics[strSubnetId].dAverageDurationDays, 6, "F3");

                    // An average of zero is also left blank. Case 9 leaves zero, for example, when
                    // both frequencies or both averages are zero.
                    if (m_dictVariableRateSubnetStatistics[strSubnetId].dAverageDurationDays == 0.0)
                        strAvgDuration = "";

                    strMaxDuration = Utils.SafeString(m_dictVariableRateSubnetStatistics[strSubnetId].dMaximumDurationDays, 6, "F3");

                    // A zero maximum is blanked in the same way.
                    if (m_dictVariableRateSubnetStatistics[strSubnetId].dMaximumDurationDays == 0.0)
                        strMaxDuration = "";

                    // The " 337:" prefix and the column widths recreate the fixed-width layout
                    // that ProcessLine parses. The ID is indented by two spaces to line up under
                    // the header.
                    swOutfile.WriteLine(" 337: {0,-46}|{1,13} |{2,13} |{3,13} |{4,7}|{5,12} |{6,12} |{7,12} |{8,8} |{9,8} |{10,8}"
                                                                        , "  " + strSubnetId
                                                                        , strTotalSales
                                                                        , strActualVol
                                                                        , strTotalLoss
                                                                        , m_dictVariableRateSubnetStatistics[strSubnetId].strUnits
                                                                        , strNrLost
                                                                        , strFreqLoss
                                                                        , strRecovered
                                                                        , strMinDuration
                                                                        , strAvgDuration
                                                                        , strMaxDuration);
                }
            }
            catch (Exception Exc)
            {
                // An exception stops the export partway. Lines already written stay in the writer,
                // and since the method returns nothing, the caller gets no sign of the failure.
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(Exc.Message + Exc.StackTrace);
            }
        }
    }
}

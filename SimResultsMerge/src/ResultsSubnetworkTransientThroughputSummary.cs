/*
 * Rebuilds the subnetwork transient liquid throughput table (stream 353) when results files are
 * merged. The first file's header lines are kept as they arrive, and each data row becomes one
 * item keyed by its time and date. Rows in later files that share a key with a stored item have
 * their four capacity columns averaged into it. Rows with a new key are only added. Export writes
 * the stored headers, then only the items whose ValidEntry flag is set; the matched-row branch of
 * ProcessLine is the only code shown that sets that flag.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

namespace SimResultsMerge
{
    class ResultsSubnetworkTransientThroughputSummary : BaseStream
    {
        /// <summary>
        /// Header lines from the initial file only, kept in arrival order so that Export writes a
        /// single header block.
        /// </summary>
        protected List<string> m_strListHeaders = new List<string>();
        /// <summary>
        /// Data rows keyed by the time value's string form followed by the date text, so two rows
        /// match only when both parts are identical.
        /// </summary>
        protected Dictionary<string, ResultsSubnetworkTransientThroughputSummaryItem>
            m_dictSubnetTransientSummary =
            new Dictionary<string, ResultsSubnetworkTransientThroughputSummaryItem>();

        // ---------------------------------------------------------------------------

        /// <summary>
        /// This method processes one of the 353 ouput lines of an .ERF file and breaks down the data within into the corresponding values for validation.
        /// </summary>
        /// <param name="strLine">The line to be processed, should start with '353: '.</param>
        /// <returns>True on successful completion.</returns>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            // Simulations already merged before this file. For example, a merged total of 30 after
            // this file's 10 runs gives 20 here and 10 below; these counts go with each pair of
            // values into MergeMethods.MeanCalculation.
            int nFirstFileSimsIfMergeMode = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nSecondaryFileSimsIfMergeMode = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            /*
353:  SubNetwork Transient Liquid Throughput Summary
353:  ============================================
353:    Time     |     Date    |   Feed Supply   |   Feed Supply   |  Sales Capacity |  Sales Capacity |
353:    (yrs)    |             |   Max Cap (m3)  |Amount Utilized  |   Max Cap (m3)  |Amount Utilized  |
353:  -----------|-------------|-----------------|-----------------|-----------------|-----------------|
353:  1.4999E-03|31-Dec-2000  |      3169.45    |      2366.53    |     22403.42    |      1709.94    |

*/

            try
            {
                // Skip the headers
                if ((strLine.IndexOf("SubNetwork Transient") != -1) ||
                    (strLine.IndexOf("============") != -1) ||
                    (strLine.IndexOf("  Time     |") != -1) ||
                    (strLine.IndexOf("  (yrs)    |") != -1) ||
                    (strLine.IndexOf("-----------|") != -1) ||
                    (strLine == ""))
                {
                    // Later files repeat the same headers, so they are matched to skip the line
                    // but not stored again.
                    if (mode == Mode.Initial)
                    {
                        m_strListHeaders.Add(strLine);
                    }
                }
                else // Process values
                {
                    // A row with fewer than six fields throws at the first missing index; the
                    // catch below then makes this call return false.
                    List<string> listValues = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                    ResultsSubnetworkTransientThroughputSummaryItem item = new ResultsSubnetworkTransientThroughputSummaryItem
                    {
                        Time = Utils.FastParseDouble(listValues[0]),
                        Date = listValues[1],
                        FeedSupplyMaxCap = Utils.FastParseDouble(listValues[2]),
                        FeedSupplyAmountUtilized = Utils.FastParseDouble(listValues[3]),
                        SalesCapacityMaxCap = Utils.FastParseDouble(listValues[4]),
                        SalesCapacityAmountUtilized = Utils.FastParseDouble(listValues[5]),
                    };

                    // Adding the double to the string gives the number's default text, so two rows
                    // with the same time written differently but parsed to the same double still
                    // share a key.
                    string strKey = item.Time + item.Date;

                    if (mode == Mode.Initial)
                    {
                        // A repeated time and date within the initial file makes Add throw, so
                        // ProcessLine returns false for that line.
                        m_dictSubnetTransientSummary.Add(strKey, item);
                    }

                    else if (m_dictSubnetTransientSummary.ContainsKey(strKey))
                    {
                        // Only the four capacity columns are averaged; the stored time and date
                        // stay as read from the initial file.
                        m_dictSubnetTransientSummary[strKey].FeedSupplyMaxCap =
                            MergeMethods.MeanCalculation(m_dictSubnetTransientSummary[strKey].FeedSupplyMaxCap, item.FeedSupplyMaxCap, nFirstFileSimsIfMergeMode, nSecondaryFileSimsIfMergeMode);
                        m_dictSubnetTransientSummary[strKey].FeedSupplyAmountUtilized =
                            MergeMethods.MeanCalculation(m_dictSubnetTransientSummary[strKey].FeedSupplyAmountUtilized, item.FeedSupplyAmountUtilized, nFirstFileSimsIfMergeMode, nSecondaryFileSimsIfMergeMode);
                        m_dictSubnetTransientSummary[strKey].SalesCapacityMaxCap =
                            MergeMethods.MeanCalculation(m_dictSubnetTransientSummary[strKey].SalesCapacityMaxCap, item.SalesCapacityMaxCap, nFirstFileSimsIfMergeMode, nSecondaryFileSimsIfMergeMode);
                        m_dictSubnetTransientSummary[strKey].SalesCapacityAmountUtilized =
                            MergeMethods.MeanCalculation(m_dictSubnetTransientSummary[strKey].SalesCapacityAmountUtilized, item.SalesCapacityAmountUtilized, nFirstFileSimsIfMergeMode, nSecondaryFileSimsIfMergeMode);

                        // Set the flag to true signifying that this is valid Subnet Transient Summary!
                        m_dictSubnetTransientSummary[strKey].ValidEntry = true;

                    }
                    else
                    {
                        // A merge-file row with no match is stored unchanged and is not flagged as
                        // valid here.
                        m_dictSubnetTransientSummary.Add(strKey, item);
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
                // Any parse or lookup failure is traced when error tracing is on and reported as
                // false; the partly read row is not stored.
                return false;
            }

            return true;
        }

        // ---------------------------------------------------------------------------

        /// <summary>
        /// Exports the 353 lines to the merged output file.
        /// </summary>
        /// <param name="swOutfile">The stream writer on the output file.</param>
        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                foreach (string strHeader in m_strListHeaders)
                {
                    // The headers were stored without the stream prefix, so it is put back in
                    // front of each one.
                    swOutfile.WriteLine(" 353:" + strHeader);
                }

                foreach (string strKey in m_dictSubnetTransientSummary.Keys)
                {
                    ResultsSubnetworkTransientThroughputSummaryItem item =
                        m_dictSubnetTransientSummary[strKey];

                    // Items that never had their flag set by a matching row are left out of the
                    // output.
                    if (item.ValidEntry)
                    {
                        // The time is formatted to four decimals and left-aligned in nine
                        // characters. The capacities use one decimal and are right-aligned in
                        // eleven, matching the column layout of the input table.
                        swOutfile.WriteLine(" 353:  {0, -9}| {1} |{2, 11}   |{3, 11}   |{4, 11}   |{5, 11}",
                                             Utils.SafeString(item.Time, 8, "F4"),
                                             item.Date,
                                             Utils.SafeString(item.FeedSupplyMaxCap, 10, "F1"),
                                             Utils.SafeString(item.FeedSupplyAmountUtilized, 10, "F1"),
                                             Utils.SafeString(item.SalesCapacityMaxCap, 10, "F1"),
                                             Utils.SafeString(item.SalesCapacityAmountUtilized, 10, "F1"));
                    }
                }
            }
            catch (Exception e)
            {
                // Export errors are only traced, so a failure part-way leaves the output with the
                // lines written up to that point.
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

    }
}

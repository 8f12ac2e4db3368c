/*
 * Merges the berth utilization table from several simulation result files into one averaged table.
 * `ProcessLine` takes one line at a time. In `MERGE_NO_ACCUMULATOR` mode it saves header lines and
 * builds one `ResultsBerthUtilizationStatisticsItem` per subnet number. In any other mode it folds
 * each numeric column into the stored item with `MergeMethods.MeanCalculation`, weighted by global
 * counts of runs merged so far and runs in the current file. `Export` then writes the saved
 * headers and one formatted row per stored item, each line tagged with the stream number. The
 * first-run mode has to see the file before any later mode does, because later rows only update
 * items that the first run created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SimStreams;

namespace SimResultsMerge
{
    /// <summary>
    /// Stats for stream 342.
    /// </summary>
    public class ResultsBerthUtilizationStatisticsItem
    {
        #region Data Members
        /// <summary>
        /// Every field starts at an empty string or zero. A row whose parse fails part way never
        /// reaches the dictionary, so these defaults do not leak into the merged output.
        /// </summary>
        protected string m_strBerthRef = "";
        protected int m_iSubnetworkID = 0;
        protected string m_strParentDock = "";
        /// <summary>
        /// The eight double fields are the values averaged across runs. The three strings and the
        /// subnet number come from the first run and are never changed by later runs.
        /// </summary>
        protected double m_dPercentageTimeOpen = 0;
        protected double m_dPercentageMaxLoad = 0;
        protected double m_dPercentageOccupied = 0;
        protected double m_dPercentageLoading = 0;
        protected double m_dThruPut = 0;
        protected string m_strUnits = "";
        protected double m_dPercentageDowntimeBerthing = 0;
        protected double m_dPercentageDowntimeDisembarking = 0;
        protected double m_dPercentageDowntimeLoadXfer = 0;
        #endregion

        /// <summary>
        /// These properties store values as given, with no range check, so a negative or
        /// out-of-range percentage read from a file passes straight through.
        /// </summary>
        public string strBerthRef { get { return m_strBerthRef; } set { m_strBerthRef = value; } }
        public int iSubnetworkID { get { return m_iSubnetworkID; } set { m_iSubnetworkID = value; } }
        public string strParentDock { get { return m_strParentDock; } set { m_strParentDock = value; } }
        public double dPercentageTimeOpen { get { return m_dPercentageTimeOpen; } set { m_dPercentageTimeOpen = value; } }
        public double dPercentageMaxLoad { get { return m_dPercentageMaxLoad; } set { m_dPercentageMaxLoad = value; } }
        public double dPercentageOccupied { get { return m_dPercentageOccupied; } set { m_dPercentageOccupied = value; } }
        public double dPercentageLoading { get { return m_dPercentageLoading; } set { m_dPercentageLoading = value; } }
        public double dThruPut { get { return m_dThruPut; } set { m_dThruPut = value; } }
        public string strUnits { get { return m_strUnits; } set { m_strUnits = value; } }
        public double dPercentageDowntimeBerthing { get { return m_dPercentageDowntimeBerthing; } set { m_dPercentageDowntimeBerthing = value; } }
        public double dPercentageDowntimeDisembarking { get { return m_dPercentageDowntimeDisembarking; } set { m_dPercentageDowntimeDisembarking = value; } }
        public double dPercentageDowntimeLoadXfer { get { return m_dPercentageDowntimeLoadXfer; } set { m_dPercentageDowntimeLoadXfer = value; } }
    }

    /// <summary>
    /// Parses stream 342, one row per berth, keyed by subnet number.
    /// </summary>
    public class ResultsBerthUtilizationStatistics : BaseStream
    {
        #region Data Members

        /// <summary>
        /// Keyed by subnet number and filled only in first-run mode. Later runs change the stored
        /// items in place, so the key set is fixed once the first file has been read.
        /// </summary>
        protected Dictionary<int, ResultsBerthUtilizationStatisticsItem> m_dictBerthUtilizationItems;
        protected bool m_bLoaded;

        /// <summary>
        /// This value is used only in the field count exception; `Export` writes the " 342:" tag as
        /// literal text.
        /// </summary>
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eBerthUtilizationStatistics;
        /// <summary>
        /// Header lines are stored in arrival order, and `Export` writes them back unchanged ahead
        /// of the data rows.
        /// </summary>
        protected List<String> m_strListHeaders = new List<String>();

        #endregion

        ///<summary>
        /// Actual constructor, used during runtime.
        ///</summary>
        public ResultsBerthUtilizationStatistics()
        {
            // If this allocation throws, the error is only traced and the object is still created
            // with a null dictionary.
            try
            {
                m_dictBerthUtilizationItems = new Dictionary<int, ResultsBerthUtilizationStatisticsItem>();
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// `Dispose` defers to the base class; the dictionary and header list are left for the
        /// garbage collector.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        // this is the guts of the class
        public override bool ProcessLine( string strLine, Mode mode )
        {
            // This stays true unless something in the try block throws. In later-run mode the
            // columns before a failing field have already been merged into the stored item, so a
            // bad field can leave that item partly updated.
            bool bReturn = true;
            List<string> strListFields = null;
            string strField = "";
            ResultsBerthUtilizationStatisticsItem berthItem = null;
            // these next 2 are used to modify the current record
            int nNumberOfPreviousSimulationRuns = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nSimulationsInThisRun = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            // Header detection matches a substring anywhere in the line, so any line containing
            // one of these texts takes the header path. In later runs such lines are dropped and
            // nothing is merged from them.
            try
            {
                // Title, underline, column header, separator and empty lines are copied through as
                // text; every other line must be a data row.
                if (strLine.Equals("") || strLine.IndexOf("| SbN |") != -1 || strLine.IndexOf("============================") != -1 || 
                    strLine.IndexOf("BERTH UTILIZATION STATISTICS") != -1 || strLine.IndexOf(" -----------------------------------------") != -1)
                {
                        // Headers are taken from the first run only.
                        if ( mode == Mode.MERGE_NO_ACCUMULATOR )
                        m_strListHeaders.Add( strLine );

                }

                else
                {
                    // The field count check and all the parses below see whatever strings this
                    // split returns for the '|'-delimited line.
                    strListFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    // Each berth row must split into exactly 12 fields on '|'.
                    if (12 != strListFields.Count)
                    {
                        // If this throws, the catch at the end of the method traces it and returns
                        // false. The malformed row is then skipped, and the merge carries on with
                        // the next line.
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(12, (int)m_nStreamNum, strLine);
                    }

                    // A new item is built for every data row. In later runs only its string fields
                    // are filled and it is then discarded, because the numeric values go straight
                    // into the stored item.
                    berthItem = new ResultsBerthUtilizationStatisticsItem();
                    // Field 1 is reached before any numeric column in the loop, so `iSubnet`
                    // always holds this row's subnet number by the time cases 3 onward use it as a
                    // key.
                    int iSubnet = 0;

                    for (int i = 0; i < strListFields.Count; i++)
                    {
                        strField = strListFields[i];
                        switch (i)
                        {
                            case 0:
                                // Set only on the new item, so in later runs this value never
                                // reaches the stored entry.
                                berthItem.strBerthRef = strField;
                                break;
                            case 1:
                                // The subnet number is field 1 and the dictionary key, so it has
                                // to be parsed before the numeric columns that merge by it in
                                // later runs.
                                berthItem.iSubnetworkID = Utils.FastParseInt(strField);
                                iSubnet = berthItem.iSubnetworkID;
                                break;
                            case 2:
                                berthItem.strParentDock = strField;
                                break;
                            case 3:
                                if (mode == Mode.MERGE_NO_ACCUMULATOR)
                                {
                                    // The first run's value is stored exactly as parsed and
                                    // becomes the starting mean that later runs fold into.
                                    berthItem.dPercentageTimeOpen = Utils.FastParseDouble(strField);
                                }
                                else // MERGE_COLLECT_TO_FILE_HANDLES
                                {
                                    // A later run whose subnet number was not in the first run
                                    // throws KeyNotFoundException and the line is rejected.
                                    m_dictBerthUtilizationItems[iSubnet].dPercentageTimeOpen = MergeMethods.MeanCalculation(m_dictBerthUtilizationItems[iSubnet].dPercentageTimeOpen, Utils.FastParseDouble(strField), nNumberOfPreviousSimulationRuns, nSimulationsInThisRun);
                                }
                                break;
                            // Cases 4 to 7 and 9 to 11 repeat the pattern of case 3 for their own
                            // column. Adding a column means a new field and property on the item,
                            // a case here, and a slot in the `Export` format string.
                            case 4:
                                if (mode == Mode.MERGE_NO_ACCUMULATOR)
                                {
                                    berthItem.dPercentageMaxLoad = Utils.FastParseDouble(strField);
                                }
                                else // MERGE_COLLECT_TO_FILE_HANDLES
                                {
                                    m_dictBerthUtilizationItems[iSubnet].dPercentageMaxLoad = MergeMethods.MeanCalculation(m_dictBerthUtilizationItems[iSubnet].dPercentageMaxLoad, Utils.FastParseDouble(strField), nNumberOfPreviousSimulationRuns, nSimulationsInThisRun);
                                }
                                break;
                            case 5:
                                if (mode == Mode.MERGE_NO_ACCUMULATOR)
                                {
                                    berthItem.dPercentageOccupied = Utils.FastParseDouble(strField);
                                }
                                else // MERGE_COLLECT_TO_FILE_HANDLES
                                {
                                    m_dictBerthUtilizationItems[iSubnet].dPercentageOccupied = MergeMethods.MeanCalculation(m_dictBerthUtilizationItems[iSubnet].dPercentageOccupied, Utils.FastParseDouble(strField), nNumberOfPreviousSimulationRuns, nSimulationsInThisRun);
                                }
                                break;
                            case 6:
                                if (mode == Mode.MERGE_NO_ACCUMULATOR)
                                {
                                    berthItem.dPercentageLoading = Utils.FastParseDouble(strField);
                                }
                                else // MERGE_COLLECT_TO_FILE_HANDLES
                                {
                                    m_dictBerthUtilizationItems[iSubnet].dPercentageLoading = MergeMethods.MeanCalculation(m_dictBerthUtilizationItems[iSubnet].dPercentageLoading, Utils.FastParseDouble(strField), nNumberOfPreviousSimulationRuns, nSimulationsInThisRun);
                                }
                                break;
                            case 7:
                                if (mode == Mode.MERGE_NO_ACCUMULATOR)
                                {
                                    berthItem.dThruPut = Utils.FastParseDouble(strField);
                                }
                                else // MERGE_COLLECT_TO_FILE_HANDLES
                                {
                                    // Throughput is averaged like the percentages. The units field
                                    // is not compared across runs, so a later run's value is
                                    // folded in whatever its units text says.
                                    m_dictBerthUtilizationItems[iSubnet].dThruPut = MergeMethods.MeanCalculation(m_dictBerthUtilizationItems[iSubnet].dThruPut, Utils.FastParseDouble(strField), nNumberOfPreviousSimulationRuns, nSimulationsInThisRun);
                                }
                                break;
                            // The units text is kept from the first run only; later runs do not
                            // change the stored item.
                            case 8:
                                berthItem.strUnits = strField;
                                break;
                            case 9:
                                if (mode == Mode.MERGE_NO_ACCUMULATOR)
                                {
                                    berthItem.dPercentageDowntimeBerthing = Utils.FastParseDouble(strField);
                                }
                                else // MERGE_COLLECT_TO_FILE_HANDLES
                                {
                                    m_dictBerthUtilizationItems[iSubnet].dPercentageDowntimeBerthing = MergeMethods.MeanCalculation(m_dictBerthUtilizationItems[iSubnet].dPercentageDowntimeBerthing, Utils.FastParseDouble(strField), nNumberOfPreviousSimulationRuns, nSimulationsInThisRun);
                                }
                                break;
                            case 10:
                                if (mode == Mode.MERGE_NO_ACCUMULATOR)
                                {
                                    berthItem.dPercentageDowntimeDisembarking = Utils.FastParseDouble(strField);
                                }
                                else // MERGE_COLLECT_TO_FILE_HANDLES
                                {
                                    m_dictBerthUtilizationItems[iSubnet].dPercentageDowntimeDisembarking = MergeMethods.MeanCalculation(m_dictBerthUtilizationItems[iSubnet].dPercentageDowntimeDisembarking, Utils.FastParseDouble(strField), nNumberOfPreviousSimulationRuns, nSimulationsInThisRun);
                                }
                                break;
                            case 11:
                                if (mode == Mode.MERGE_NO_ACCUMULATOR)
                                {
                                    berthItem.dPercentageDowntimeLoadXfer = Utils.FastParseDouble(strField);
                                }
                                else // MERGE_COLLECT_TO_FILE_HANDLES
                                {
                                    m_dictBerthUtilizationItems[iSubnet].dPercentageDowntimeLoadXfer = MergeMethods.MeanCalculation(m_dictBerthUtilizationItems[iSubnet].dPercentageDowntimeLoadXfer, Utils.FastParseDouble(strField), nNumberOfPreviousSimulationRuns, nSimulationsInThisRun);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    // When two rows share a subnet number, only the first is kept, and later runs
                    // merge every such row into that single entry.
                    if (mode == Mode.MERGE_NO_ACCUMULATOR)
                    {
                        if (!(m_dictBerthUtilizationItems.ContainsKey(iSubnet)))
                        {
                            // The item is added only after all 12 fields have parsed. A first-run
                            // row that throws part way is never stored, and in later runs that
                            // subnet's rows then fail at the dictionary lookup.
                            m_dictBerthUtilizationItems.Add(iSubnet, berthItem);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Parse errors, field count errors and missing keys all end here. They are written
                // to the trace only when its error level is on, and the caller sees just the false
                // return.
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// `Export` reads the merged items without changing them, so it can be called once all runs
        /// have been processed.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                // Each header line is written with the " 342:" tag put in front of its original
                // text, so the line's own spacing is kept after the tag.
                foreach (string strHeader in m_strListHeaders)
                {
                    swOutfile.WriteLine(" 342:" + strHeader );

                }

                // Rows are written in the order the dictionary returns its keys.
                foreach (int iSubnetNumber in m_dictBerthUtilizationItems.Keys)
                {

                    // The stored subnet number always equals its key, because the item was added
                    // under its own parsed ID.
                    string smBerthRef = m_dictBerthUtilizationItems[iSubnetNumber].strBerthRef;
                    int smSubnetNumber = m_dictBerthUtilizationItems[iSubnetNumber].iSubnetworkID;
                    string smParentDock = m_dictBerthUtilizationItems[iSubnetNumber].strParentDock;
                    // Each percentage goes through `Utils.SafeString` with width 6 and the "F2"
                    // two-decimal format before it is placed in the row.
                    string smOpen = Utils.SafeString(m_dictBerthUtilizationItems[iSubnetNumber].dPercentageTimeOpen, 6, "F2");
                    string smMaxLoad = Utils.SafeString(m_dictBerthUtilizationItems[iSubnetNumber].dPercentageMaxLoad, 6, "F2");
                    string smOccupied = Utils.SafeString(m_dictBerthUtilizationItems[iSubnetNumber].dPercentageOccupied, 6, "F2");
                    string smLoading = Utils.SafeString(m_dictBerthUtilizationItems[iSubnetNumber].dPercentageLoading, 6, "F2");
                    // Throughput is written in scientific notation; the other numbers are
                    // percentages with two decimals.
                    string smThruPut = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictBerthUtilizationItems[iSubnetNumber].dThruPut, 6, "E7"));
                    // The units text written here is the first run's, because later runs never
                    // update it.
                    string smUnits = m_dictBerthUtilizationItems[iSubnetNumber].strUnits;
                    string smDowntimeB = Utils.SafeString(m_dictBerthUtilizationItems[iSubnetNumber].dPercentageDowntimeBerthing, 6, "F2");
                    string smDowntimeD = Utils.SafeString(m_dictBerthUtilizationItems[iSubnetNumber].dPercentageDowntimeDisembarking, 6, "F2");
                    string smDowntimeL = Utils.SafeString(m_dictBerthUtilizationItems[iSubnetNumber].dPercentageDowntimeLoadXfer, 6, "F2");

                    // In these composite format items a negative width pads on the right and a
                    // positive width pads on the left. For example, berth ref "B1" in {0, -41}
                    // becomes "B1" followed by 39 spaces. A value longer than its width is not
                    // cut, so it pushes the later columns to the right.
                    swOutfile.WriteLine(" 342: {0, -41}| {1,3} | {2, -30} | {3, 8}   | {4, 8}   | {5, 8}   | {6, 8}   | {7, 12} | {8, -10} | {9,9}             | {10,9}                | {11,10}",
                                        smBerthRef,
                                        smSubnetNumber,
                                        smParentDock,
                                        smOpen,
                                        smMaxLoad,
                                        smOccupied,
                                        smLoading,
                                        smThruPut,
                                        smUnits,
                                        smDowntimeB,
                                        smDowntimeD,
                                        smDowntimeL);

                }
            }
            catch (Exception ex)
            {
                // An exception here is only traced. Lines already written stay in the output, so
                // the file can hold a partial table.
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }
    }
}

/*
 * Pools one section of a production revenue report across several result files, keeping
 * per-stream, per-interval mean, st.dev % and loss values. ProcessLine is fed each line in
 * Extraction mode for the first file and in Merge mode for later ones. Extraction stores header
 * lines and creates the stream entries. Merge finds the same entries by stream reference and
 * interval and folds the new batch's values in through MergeMethods, using the global run
 * counters. Stream ref, Product, Prod Units and SubNet lines set context fields that the following
 * measurement rows read, so each block's label lines must come before its rows. Export replays the
 * headers and writes the streams in enumeration order, two per block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

namespace SimResultsMerge {
    /// <summary>
    /// Pools one revenue report section across batches, keyed by stream reference and then by
    /// interval. A report line carries one or two streams side by side, so each "…1"/"…2" field
    /// pair tracks the left and right stream of the block being read.
    /// </summary>
    public class ResultsProductionRevenue : BaseStream {
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eStreamFlowAnalysis;
        /// <summary>
        /// Filled only while reading the first file, in Extraction mode. Export writes these lines
        /// back in their original order.
        /// </summary>
        protected List<string> m_strListHeaderLines;
        /// <summary>
        /// Maps a stream reference to its names and its per-interval values. Entries are added only
        /// in Extraction mode. In Merge mode a stream reference that is not already a key makes the
        /// line fail.
        /// </summary>
        protected Dictionary<int, ResultsProductionRevenueSubnet> m_dictProductionRevenue;
        /// <summary>
        /// Context fields for the block being read. The "1" fields describe the left stream and the
        /// "2" fields the right stream. Measurement rows use the ids to find entries and copy the
        /// names when they create a new entry.
        /// </summary>
        protected string m_strSubnetName1;
        /// <summary>
        /// Parsed from every Stream ref line in both modes. Each measurement row that follows uses
        /// it to find the left stream's entry.
        /// </summary>
        protected int m_nUniqueBranchId1;
        /// <summary>
        /// The "2" fields are overwritten only when a label line shows two streams. After a
        /// single-stream block they still hold the previous pair's right-hand values.
        /// </summary>
        protected string m_strSubnetName2;
        protected int m_nUniqueBranchId2;
        /// <summary>
        /// Product and unit texts are stored only in Extraction mode, because Merge mode never
        /// creates entries.
        /// </summary>
        protected string m_strProduct1;
        protected string m_strProductUnits1;
        protected string m_strProduct2;
        protected string m_strProductUnits2;

        /// <summary>
        /// Starting every name at "" means an entry created before any SubNet or Product line gets
        /// empty text rather than null.
        /// </summary>
        public ResultsProductionRevenue() {
            try {
                m_dictProductionRevenue = new Dictionary<int, ResultsProductionRevenueSubnet>();
                m_strListHeaderLines = new List<string>();
                m_strSubnetName1 = "";
                m_strSubnetName2 = "";
                m_strProduct1 = "";
                m_strProductUnits1 = "";
                m_strProduct2 = "";
                m_strProductUnits2 = "";
            } catch (Exception exception) {
                if (MainForm.GetTraceSwitch().TraceError) {
                    Trace.WriteLine(exception.Message + exception.StackTrace);
                }
            }
        }

        /// <summary>
        /// This class releases nothing of its own and leaves disposal to the base class.
        /// </summary>
        public override void Dispose() {
            base.Dispose();
        }

        /// <summary>
        /// Process a line of data in given mode
        /// </summary>
        /// <param name="strLine">The line to process</param>
        /// <param name="mode">Processing mode</param>
        /// <returns>true=OK, false=error occurred</returns>
        public override bool ProcessLine(string strLine, Mode mode) {
            // Stays true unless the catch block below runs.
            bool bSuccess = true;
            // Items are only created in Extraction mode. In Merge mode the existing dictionary
            // entries are updated in place instead.
            ResultsProductionRevenueItem RevenueItem1 = null;
            // Holds the right stream's values for a two-stream row. Like RevenueItem1, it stays
            // null in Merge mode.
            ResultsProductionRevenueItem RevenueItem2 = null;
            List<string> ListSplittedColumns = null;
            List<string> ListSplittedLines = null;
            List<string> ListSplittedIds = null;
            // Holds the field being parsed in the current switch iteration.
            string strValue = "";

            // Parsed from field 1 of a measurement row. It is the key into the stream's
            // per-interval values.
            int nInterval = 0;
            // Pre is the left stream's pooled mean before this batch, and Post is this batch's own
            // mean for that interval. Both are locals reset on every call, so they pass values
            // between columns of one row but never between rows.
            double dSubnetMean1Pre = 0.0d;
            double dSubnetMean1Post = 0.0d;
            // The right stream's counterparts of the two values above, captured in the column 5
            // case and read in the column 6 case.
            double dSubnetMean2Pre = 0.0d;
            double dSubnetMean2Post = 0.0d;

            // Counts the runs already pooled, excluding the batch being read now. For example, a
            // running total of 30 with 10 runs in this batch gives 20 previous runs, weighted
            // against 10 new ones.
            int nCurrentMergedSimulations = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            // The weight for the incoming batch, passed beside the previous-run count to every
            // MergeMethods call below.
            int nThisNumberOfSimulationRuns = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try {
                // Separator and column title lines carry no data and are skipped in both modes.
                // Export writes its own bars and titles.
                if ((strLine.IndexOf("Int.|") == -1) && (strLine.IndexOf("-------") == -1) &&
                    (strLine.IndexOf("=======") == -1)) {

                    // Header lines are kept only from the first file, during Extraction, and
                    // written back verbatim by Export. The one exception is the simulation count,
                    // which Export rewrites.
                    if ((strLine.IndexOf("Model ref") != -1) || (strLine.IndexOf("Time") != -1) ||
                        (strLine.IndexOf("Production Revenue Reports") != -1) || (strLine.IndexOf("Production Stream Flow Reports") != -1) ||
                        (strLine.IndexOf("Number of SubNets") != -1) || (strLine.IndexOf("Number of Streams") != -1) ||
                        (strLine.IndexOf("Reporting Interval") != -1) || (strLine.IndexOf("Number of simulations") != -1) ||
                        (strLine.IndexOf("cols 1 & 2") != -1) || (strLine.IndexOf("col  3") != -1)) {
                        // Header lines from later files are ignored, so Export writes each header
                        // once.
                        if (mode == BaseStream.Mode.Extraction) {
                            m_strListHeaderLines.Add(strLine);
                        }
                    } else if (strLine.IndexOf("Stream ref :") != -1) {
                        // The code reads piece 1 as the left stream's text and piece 2, when
                        // present, as the right stream's.
                        ListSplittedLines = Utils.ExtractDelimitedStrings(strLine, "Stream ref :", true, true);
                        // Splitting the text after the label on '|' keeps only the first field,
                        // the numeric stream reference. Box characters after it are dropped.
                        ListSplittedColumns = Utils.ExtractDelimitedStrings(ListSplittedLines[1], '|', true, true);
                        m_nUniqueBranchId1 = Utils.FastParseInt(ListSplittedColumns[0]);
                        // A merged file may not introduce a stream the first file lacked. Throwing
                        // here makes ProcessLine return false rather than adding a partial entry.
                        if (mode == Mode.Merge) {
                            if (!m_dictProductionRevenue.ContainsKey(m_nUniqueBranchId1)) {
                                throw new Exception(String.Format("Error in FlowAnalysis::ProcessLine - The primary key '{0}' isn't in the main dictionary.",
                                    m_nUniqueBranchId1));
                            }
                        }
                        // A third piece is only present when the block shows two streams side by
                        // side. Otherwise m_nUniqueBranchId2 keeps its previous value.
                        if (ListSplittedLines.Count >= 3) {
                            ListSplittedColumns = Utils.ExtractDelimitedStrings(ListSplittedLines[2], '|', true, true);
                            m_nUniqueBranchId2 = Utils.FastParseInt(ListSplittedColumns[0]);
                            if (mode == Mode.Merge) {
                                if (!m_dictProductionRevenue.ContainsKey(m_nUniqueBranchId2)) {
                                    throw new Exception(String.Format("Error in FlowAnalysis::ProcessLine - The primary key '{0}' isn't in the main dictionary.",
                                        m_nUniqueBranchId2));
                                }
                            }
                        }
                        ListSplittedLines.Clear();                        
                    } else if (strLine.IndexOf("Product    :") != -1) {
                        // Merge mode ignores this line because names are used only when an entry
                        // is created.
                        if (mode == Mode.Extraction) {
                            ListSplittedLines = Utils.ExtractDelimitedStrings(strLine, "Product    :", true, true);
                            m_strProduct1 = ListSplittedLines[1];
                            // When the line names one product, m_strProduct2 keeps its old value,
                            // the same as the right stream id does.
                            if (ListSplittedLines.Count >= 3) {
                                m_strProduct2 = ListSplittedLines[2];
                            }
                        }
                    } else if (strLine.IndexOf("Prod Units :") != -1) {
                        // The unit text follows the same rule as the product line: left piece
                        // always, right piece only when the line shows two streams.
                        if (mode == Mode.Extraction) {
                            ListSplittedLines = Utils.ExtractDelimitedStrings(strLine, "Prod Units :", true, true);
                            m_strProductUnits1 = ListSplittedLines[1];
                            if (ListSplittedLines.Count >= 3) {
                                m_strProductUnits2 = ListSplittedLines[2];
                            }
                        }
                    } else if (strLine.IndexOf("SubNet     :") != -1) {
                        // Subnet names are captured the same way. They are copied into an entry
                        // the first time a row for that stream is seen.
                        if (mode == Mode.Extraction) {
                            ListSplittedLines = Utils.ExtractDelimitedStrings(strLine, "SubNet     :", true, true);
                            m_strSubnetName1 = ListSplittedLines[1];
                            if (ListSplittedLines.Count >= 3) {
                                m_strSubnetName2 = ListSplittedLines[2];
                            }
                        }
                    } else { // measurements
                        // The code reads field 1 as the interval, fields 2 to 4 as the left
                        // stream's mean, st.dev % and loss, and fields 5 to 7 as the right
                        // stream's. A row with fewer than five fields throws at field 4 and the
                        // line returns false.
                        ListSplittedColumns = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                        nInterval = Utils.FastParseInt(ListSplittedColumns[1]);

                        if (mode == Mode.Extraction) {
                            // In Merge mode no item is built. Every update below goes straight
                            // into the existing dictionary entry.
                            RevenueItem1 = new ResultsProductionRevenueItem();
                        }

                        // first attribute
                        for (int i = 1; i <= 4; i++) {
                            // The loop starts at 1, so the interval field passes through the
                            // switch and matches no case.
                            strValue = ListSplittedColumns[i];
                            switch (i) {
                                // In Merge mode the mean before and after pooling must be captured
                                // here, because the st.dev case that follows needs both. Changing
                                // the case order would make it use zeroed values.
                                case 2:
                                    if (mode == Mode.Extraction) {
                                        RevenueItem1.dMeanValue = Utils.FastParseDouble(strValue);
                                    } else {
                                        // The pooled mean is read before it is overwritten,
                                        // because the st.dev case needs the old value.
                                        dSubnetMean1Pre = m_dictProductionRevenue[m_nUniqueBranchId1].m_sdRevenueAnalysis[nInterval].dMeanValue;
                                        dSubnetMean1Post = Utils.FastParseDouble(strValue);
                                        // MergeMethods.MeanCalculation receives the stored mean,
                                        // this batch's mean and both run counts, and the result
                                        // replaces the stored mean in place.
                                        m_dictProductionRevenue[m_nUniqueBranchId1].m_sdRevenueAnalysis[nInterval].dMeanValue = MergeMethods.MeanCalculation(m_dictProductionRevenue[m_nUniqueBranchId1].m_sdRevenueAnalysis[nInterval].dMeanValue,
                                            Utils.FastParseDouble(strValue), nCurrentMergedSimulations, nThisNumberOfSimulationRuns);
                                    }
                                    break;
                                case 3:
                                    if (mode == Mode.Extraction) {
                                        RevenueItem1.dStandardDeviation = Utils.FastParseDouble(strValue);
                                    } else {
                                        // This runs after the mean case, so the pooled mean passed
                                        // in is already the updated one.
                                        m_dictProductionRevenue[m_nUniqueBranchId1].m_sdRevenueAnalysis[nInterval].dStandardDeviation = MergeMethods.StandardDevPercentageCalculation(dSubnetMean1Pre, dSubnetMean1Post, m_dictProductionRevenue[m_nUniqueBranchId1].m_sdRevenueAnalysis[nInterval].dMeanValue,
                                            m_dictProductionRevenue[m_nUniqueBranchId1].m_sdRevenueAnalysis[nInterval].dStandardDeviation, Utils.FastParseDouble(strValue), nCurrentMergedSimulations, nThisNumberOfSimulationRuns);
                                    }
                                    break;
                                case 4:
                                    if (mode == Mode.Extraction) {
                                        RevenueItem1.dLoss = Utils.FastParseDouble(strValue);
                                    } else {
                                        // Loss is pooled with the same mean routine as the mean
                                        // itself, not with the st.dev routine.
                                        m_dictProductionRevenue[m_nUniqueBranchId1].m_sdRevenueAnalysis[nInterval].dLoss = MergeMethods.MeanCalculation(m_dictProductionRevenue[m_nUniqueBranchId1].m_sdRevenueAnalysis[nInterval].dLoss,
                                            Utils.FastParseDouble(strValue), nCurrentMergedSimulations, nThisNumberOfSimulationRuns);
                                    }
                                    break;
                            } // endswitch

                        } // endfor

                        // Creates the stream entry the first time one of its rows is seen, stamped
                        // with the names read from the preceding header lines.
                        if (mode == Mode.Extraction) {
                            if (!m_dictProductionRevenue.ContainsKey(m_nUniqueBranchId1)) {
                                // Only the first row of a new stream creates its entry. Later rows
                                // for that stream find the key and skip the name copy.
                                m_dictProductionRevenue.Add(m_nUniqueBranchId1, new ResultsProductionRevenueSubnet());
                                m_dictProductionRevenue[m_nUniqueBranchId1].strSubnetName = m_strSubnetName1;
                                m_dictProductionRevenue[m_nUniqueBranchId1].strProduct = m_strProduct1;
                                m_dictProductionRevenue[m_nUniqueBranchId1].strProductUnits = m_strProductUnits1;
                            }

                            // Add throws on a repeated interval id for the same stream. That
                            // aborts the line and returns false instead of overwriting.
                            m_dictProductionRevenue[m_nUniqueBranchId1].m_sdRevenueAnalysis.Add(nInterval, new ResultsProductionRevenueItem());
                            // The placeholder added on the line above is replaced at once by the
                            // parsed item.
                            m_dictProductionRevenue[m_nUniqueBranchId1].m_sdRevenueAnalysis[nInterval] = RevenueItem1;
                        }

                        // second attribute
                        if (ListSplittedColumns.Count > 5) {
                            if (mode == Mode.Extraction) {
                                RevenueItem2 = new ResultsProductionRevenueItem();
                            }

                            // The loop runs to the last column present, so a short row updates
                            // only the fields it actually contains.
                            for (int i = 5; i <= ListSplittedColumns.Count - 1; i++) {
                                // A row with exactly six fields updates only the right mean, and
                                // one with seven fields skips the loss.
                                strValue = ListSplittedColumns[i];
                                switch (i) {
                                    case 5:
                                        if (mode == Mode.Extraction) {
                                            RevenueItem2.dMeanValue = Utils.FastParseDouble(strValue);
                                        } else {
                                            // This uses the right stream id from the latest
                                            // two-stream Stream ref line.
                                            dSubnetMean2Pre = m_dictProductionRevenue[m_nUniqueBranchId2].m_sdRevenueAnalysis[nInterval].dMeanValue;
                                            dSubnetMean2Post = Utils.FastParseDouble(strValue);
                                            m_dictProductionRevenue[m_nUniqueBranchId2].m_sdRevenueAnalysis[nInterval].dMeanValue = MergeMethods.MeanCalculation(m_dictProductionRevenue[m_nUniqueBranchId2].m_sdRevenueAnalysis[nInterval].dMeanValue,
                                                Utils.FastParseDouble(strValue), nCurrentMergedSimulations, nThisNumberOfSimulationRuns);
                                        }
                                        break;
                                    case 6:
                                        if (mode == Mode.Extraction) {
                                            RevenueItem2.dStandardDeviation = Utils.FastParseDouble(strValue);
                                        } else {
                                            // This mirrors the left stream's st.dev merge, taking
                                            // the Pre and Post values captured in the column 5
                                            // case of this same row.
                                            m_dictProductionRevenue[m_nUniqueBranchId2].m_sdRevenueAnalysis[nInterval].dStandardDeviation = MergeMethods.StandardDevPercentageCalculation(dSubnetMean2Pre, dSubnetMean2Post, m_dictProductionRevenue[m_nUniqueBranchId2].m_sdRevenueAnalysis[nInterval].dMeanValue,
                                                m_dictProductionRevenue[m_nUniqueBranchId2].m_sdRevenueAnalysis[nInterval].dStandardDeviation, Utils.FastParseDouble(strValue), nCurrentMergedSimulations, nThisNumberOfSimulationRuns);
                                        }
                                        break;
                                    case 7:
                                        if (mode == Mode.Extraction) {
                                            RevenueItem2.dLoss = Utils.FastParseDouble(strValue);
                                        } else {
                                            // The right stream's loss is pooled with the mean
                                            // routine and this batch's run-count weights, the same
                                            // as the left stream's.
                                            m_dictProductionRevenue[m_nUniqueBranchId2].m_sdRevenueAnalysis[nInterval].dLoss = MergeMethods.MeanCalculation(m_dictProductionRevenue[m_nUniqueBranchId2].m_sdRevenueAnalysis[nInterval].dLoss,
                                                Utils.FastParseDouble(strValue), nCurrentMergedSimulations, nThisNumberOfSimulationRuns);
                                        }
                                        break;
                                } // endswitch

                            } // endfor

                            if (mode == Mode.Extraction) {
                                if (!m_dictProductionRevenue.ContainsKey(m_nUniqueBranchId2)) {
                                    // The right stream's entry takes the "2" names, which come
                                    // from the second piece of the preceding label lines.
                                    m_dictProductionRevenue.Add(m_nUniqueBranchId2, new ResultsProductionRevenueSubnet());
                                    m_dictProductionRevenue[m_nUniqueBranchId2].strSubnetName = m_strSubnetName2;
                                    m_dictProductionRevenue[m_nUniqueBranchId2].strProduct = m_strProduct2;
                                    m_dictProductionRevenue[m_nUniqueBranchId2].strProductUnits = m_strProductUnits2;
                                }

                                // As on the left side, a repeated interval for this stream makes
                                // Add throw.
                                m_dictProductionRevenue[m_nUniqueBranchId2].m_sdRevenueAnalysis.Add(nInterval, new ResultsProductionRevenueItem());
                                m_dictProductionRevenue[m_nUniqueBranchId2].m_sdRevenueAnalysis[nInterval] = RevenueItem2;
                            }
                        } // endif
                    } // endif
                } // endif
            } catch (Exception exception) {
                if (MainForm.GetTraceSwitch().TraceError) {
                    Trace.WriteLine(exception.Message + exception.StackTrace);
                }
                // Any failure on the line ends here: a parse error, a missing key or a duplicate
                // interval. Columns already merged earlier in the same row keep their updated
                // values.
                bSuccess = false;
            }

            // A false result reports only that this line failed. The caller decides whether to go
            // on.
            return bSuccess;
        }

        /// <summary>
        /// Output all accumulated Production Revenue information.
        /// </summary>
        /// <param name="swOutfile">The handle to the output file</param>        
        public override void Export(StreamWriter swOutfile) {
            // Formatted texts for the left stream of a pair, built from the buffered copy in
            // dictMeanStdDevLoss1.
            string strMean1 = "";
            string strStandardDeviation1 = "";
            string strLoss1 = "";
            // Formatted texts for the right stream of a pair, or for the only stream of a
            // single-column block.
            string strMean2 = "";
            string strStandardDeviation2 = "";
            string strLoss2 = "";
            string strLine = "";
            // Set to true after the first stream of a pair is buffered, and back to false once the
            // pair's block is written.
            bool bPairStarted = false;

            // The right edge where the padded stream-ref line is closed. 67 is used for a
            // single-stream header and 123 for a paired one.
            int nMaxEndColForHeader = 67;
            int nMaxEndColForHeader2x = 123;
            // The four label lines are built up over two loop iterations: the left stream's text
            // first, with the right stream's appended later.
            string strSubnetNames = String.Empty;
            string strSubnetProducts = String.Empty;
            string strUniqueBranchIds = String.Empty;
            string strProductUnits = String.Empty;

            // The 1-based position of the current key, used to spot the last stream.
            int nCounter = 0;
            int nStreamCount = 0;
            // Maps each interval to the left stream's mean, st.dev and loss, stored under the
            // names "dMeanValue", "dStandardDeviation" and "dLoss".
            Dictionary<int, Dictionary<string, double>> dictMeanStdDevLoss1
                = new Dictionary<int, Dictionary<string, double>>();
            // BarTwo frames the header section. BarLine2x goes before the first block and after
            // each paired block.
            string BarTwo = "  56:|============================================================================|";
            string BarLine2x = "  56:|--------------------------------------------------------------------------------------------------------------------|";

            // Column titles for a two-stream block. The "1x" pair below is the single-stream
            // version.
            string BarThree = "  56:|Int.|         mean         | st.dev %|         loss         |         mean         | st.dev %|         loss         |";
            string BarFour = "  56:|----|----------------------|---------|----------------------|----------------------|---------|----------------------|";

            string BarThree1x = "  56:|Int.|         mean         | st.dev %|         loss         |";
            string BarFour1x = "  56:|----|----------------------|---------|----------------------|";

            // Closes the single-column block written for an odd last stream.
            string BarFive = "  56:|------------------------------------------------------------|";
            try {
                // The stored header lines are written between two BarTwo bars.
                swOutfile.WriteLine(BarTwo);
                foreach (string strHeaderLine in m_strListHeaderLines) {
                    // The first file's simulation count is replaced by the merged total held in
                    // MainForm.Global_nCurrentMergedSimulations.
                    if (strHeaderLine.IndexOf("Number of simulations") != -1) {
                        strLine = String.Format("  56:| Number of simulations : {0,4}", MainForm.Global_nCurrentMergedSimulations.ToString());
                        // Pads to column 83 so the closing bar lines up with the surrounding
                        // header box.
                        strLine = Utils.PadTheLine(strLine, 83, '|');
                        swOutfile.WriteLine(strLine);
                    } else {
                        swOutfile.WriteLine(strHeaderLine);
                    }
                }

                swOutfile.WriteLine(BarTwo);
                // When no streams were collected, only the header box is written.
                nStreamCount = m_dictProductionRevenue.Count;
                if (nStreamCount > 0) {
                    swOutfile.WriteLine(BarLine2x);
                }

                foreach (int nUniqueBranchId in m_dictProductionRevenue.Keys) {
                    // Counting before the test makes the last key's counter equal nStreamCount.
                    // For example, with 4 streams the fourth key has counter 4, but 4 is even, so
                    // it still closes a pair.
                    nCounter++;
                    // Even counts are always paired. With an odd count, only the last key drops to
                    // the single-column branch, so 3 streams produce one pair plus one single
                    // block.
                    if ((nCounter != nStreamCount) || ((nStreamCount % 2) == 0)) {
                        // The first stream of a pair is only buffered here: its header text is
                        // started and its values are copied. Nothing is written until its partner
                        // arrives.
                        if (!bPairStarted) {
                            // The left stream's label lines are started but not written. The "|
                            // |" prefix leaves the interval column blank.
                            strSubnetNames = "  56:|    | SubNet     : " + m_dictProductionRevenue[nUniqueBranchId].strSubnetName;
                            strSubnetProducts = "  56:|    | Product    : " + m_dictProductionRevenue[nUniqueBranchId].strProduct;
                            strUniqueBranchIds = "  56:|    | Stream ref : " + nUniqueBranchId.ToString();
                            // Only the stream-ref line is padded at this point, so the right
                            // stream's reference starts at a fixed column. The other three lines
                            // place the right text according to the left name's length.
                            strUniqueBranchIds = Utils.PadTheLine(strUniqueBranchIds, nMaxEndColForHeader, '|');
                            strProductUnits = "  56:|    | Prod Units : " + m_dictProductionRevenue[nUniqueBranchId].strProductUnits;

                            // first subnet parameters, necessary for the second attribute division
                            foreach (int nInterval in m_dictProductionRevenue[nUniqueBranchId].m_sdRevenueAnalysis.Keys) {
                                // Each interval gets its own small dictionary before the three
                                // values are added to it.
                                if (!dictMeanStdDevLoss1.ContainsKey(nInterval)) {
                                    dictMeanStdDevLoss1[nInterval] = new Dictionary<string, double>();
                                }
                                // Add throws if an interval key is left over from an earlier pair.
                                // The Clear after each paired block prevents that.
                                dictMeanStdDevLoss1[nInterval].Add("dMeanValue", m_dictProductionRevenue[nUniqueBranchId].m_sdRevenueAnalysis[nInterval].dMeanValue);
                                dictMeanStdDevLoss1[nInterval].Add("dStandardDeviation", m_dictProductionRevenue[nUniqueBranchId].m_sdRevenueAnalysis[nInterval].dStandardDeviation);
                                dictMeanStdDevLoss1[nInterval].Add("dLoss", m_dictProductionRevenue[nUniqueBranchId].m_sdRevenueAnalysis[nInterval].dLoss);
                            }

                            // The next key will be written as the right half of this pair.
                            bPairStarted = true;
                        } else {
                            // The right stream's text is appended to each buffered line, and each
                            // line is written as soon as it is complete.
                            strSubnetNames += " SubNet     : " + m_dictProductionRevenue[nUniqueBranchId].strSubnetName;
                            swOutfile.WriteLine(strSubnetNames);

                            strSubnetProducts += " Product    : " + m_dictProductionRevenue[nUniqueBranchId].strProduct;
                            swOutfile.WriteLine(strSubnetProducts);

                            strUniqueBranchIds += " Stream ref : " + nUniqueBranchId.ToString();
                            // The combined stream-ref line is padded out to the wider two-column
                            // box edge.
                            strUniqueBranchIds = Utils.PadTheLine(strUniqueBranchIds, nMaxEndColForHeader2x, '|');
                            swOutfile.WriteLine(strUniqueBranchIds);

                            strProductUnits += " Prod Units : " + m_dictProductionRevenue[nUniqueBranchId].strProductUnits;
                            swOutfile.WriteLine(strProductUnits);

                            swOutfile.WriteLine(BarThree);
                            swOutfile.WriteLine(BarFour);

                            // The rows follow the right stream's interval keys, in that
                            // dictionary's enumeration order.
                            foreach (int nInterval in m_dictProductionRevenue[nUniqueBranchId].m_sdRevenueAnalysis.Keys) {

                                // Looks up the left stream's values by the right stream's interval
                                // ids. Both streams must share the same interval set, or the
                                // lookup throws.
                                strMean1 = Utils.FormatWithScientificNotation(Utils.SafeString(dictMeanStdDevLoss1[nInterval]["dMeanValue"], 6, "E5"));
                                strStandardDeviation1 = Utils.SafeString(dictMeanStdDevLoss1[nInterval]["dStandardDeviation"], 6, "F2");
                                // A NaN spread is printed as 0.00 so the column stays numeric.
                                if (strStandardDeviation1 == "NaN") {
                                    strStandardDeviation1 = "0.00";
                                }
                                strLoss1 = Utils.FormatWithScientificNotation(Utils.SafeString(dictMeanStdDevLoss1[nInterval]["dLoss"], 6, "E5"));

                                // The value is formatted as E5 first, then passed through
                                // Utils.FormatWithScientificNotation before being placed in an
                                // 18-wide field.
                                strMean2 = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictProductionRevenue[nUniqueBranchId].m_sdRevenueAnalysis[nInterval].dMeanValue, 6, "E5"));
                                strStandardDeviation2 = Utils.SafeString(m_dictProductionRevenue[nUniqueBranchId].m_sdRevenueAnalysis[nInterval].dStandardDeviation, 6, "F2");
                                if (strStandardDeviation2 == "NaN") {
                                    strStandardDeviation2 = "0.00";
                                }
                                strLoss2 = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictProductionRevenue[nUniqueBranchId].m_sdRevenueAnalysis[nInterval].dLoss, 6, "E5"));

                                // Each row holds a 4-wide interval field and then three
                                // right-aligned fields per stream. The st.dev fields are 7 wide
                                // and the others 18 wide, and every field is followed by spaces up
                                // to the next '|'.
                                swOutfile.WriteLine(
                                    "  56:|{0,4}|{1,18}     |{2,7}  |{3,18}     |{4,18}     |{5,7}  |{6,18}     |",
                                    nInterval, strMean1, strStandardDeviation1, strLoss1, strMean2, strStandardDeviation2, strLoss2);
                            }

                            // Clearing here empties the buffer, so the next pair's first stream
                            // starts with no interval keys.
                            dictMeanStdDevLoss1.Clear();
                            swOutfile.WriteLine(BarLine2x);
                            // Resetting the flag lets the next key start a new pair.
                            bPairStarted = false;
                        }
                    } else {
                        // last stream of an odd count, written in a single column
                        strSubnetNames = "  56:|    | SubNet     : " + m_dictProductionRevenue[nUniqueBranchId].strSubnetName;
                        swOutfile.WriteLine(strSubnetNames);

                        strSubnetProducts = "  56:|    | Product    : " + m_dictProductionRevenue[nUniqueBranchId].strProduct;
                        swOutfile.WriteLine(strSubnetProducts);

                        strUniqueBranchIds = "  56:|    | Stream ref : " + nUniqueBranchId.ToString();
                        // The single block is padded only to the narrow header edge, matching the
                        // one-stream layout.
                        strUniqueBranchIds = Utils.PadTheLine(strUniqueBranchIds, nMaxEndColForHeader, '|');
                        swOutfile.WriteLine(strUniqueBranchIds);

                        strProductUnits = "  56:|    | Prod Units : " + m_dictProductionRevenue[nUniqueBranchId].strProductUnits;
                        swOutfile.WriteLine(strProductUnits);

                        swOutfile.WriteLine(BarThree1x);
                        swOutfile.WriteLine(BarFour1x);

                        // Only this stream's own intervals are listed. The left-stream buffer is
                        // not used in this branch.
                        foreach (int nInterval in m_dictProductionRevenue[nUniqueBranchId].m_sdRevenueAnalysis.Keys) {
                            // The single-column block's field widths are 17 rather than 18.
                            strMean2 = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictProductionRevenue[nUniqueBranchId].m_sdRevenueAnalysis[nInterval].dMeanValue, 6, "E5"));
                            strStandardDeviation2 = Utils.SafeString(m_dictProductionRevenue[nUniqueBranchId].m_sdRevenueAnalysis[nInterval].dStandardDeviation, 6, "F2");
                            if (strStandardDeviation2 == "NaN") {
                                strStandardDeviation2 = "0.00";
                            }
                            strLoss2 = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictProductionRevenue[nUniqueBranchId].m_sdRevenueAnalysis[nInterval].dLoss, 6, "E5"));

                            // Uses the single-column layout with 17-wide mean and loss fields.
                            swOutfile.WriteLine(
                                "  56:|{0,4}|{1,17}     |{2,7}  |{3,17}     |",
                                nInterval, strMean2, strStandardDeviation2, strLoss2);
                        }

                        // BarFive is used instead of BarLine2x because this block is narrower.
                        swOutfile.WriteLine(BarFive);
                    }
                } // endforeach
            } catch (Exception exception) {
                // Export failures are only traced, not logged to the batch log. Any lines already
                // written remain in the output.
                if (MainForm.GetTraceSwitch().TraceError) {
                    Trace.WriteLine(exception.Message + exception.StackTrace);
                }
            }
        }
    }
}

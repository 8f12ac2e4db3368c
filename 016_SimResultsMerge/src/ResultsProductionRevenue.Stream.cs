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
        protected List<string> m_strListHeaderLines;
        protected Dictionary<int, ResultsProductionRevenueSubnet> m_dictFlowAnalysis;
        protected string m_strSubnetName1;
        protected int m_nUniqueBranchId1;
        protected string m_strSubnetName2;
        protected int m_nUniqueBranchId2;
        protected string m_strProduct1;
        protected string m_strProductUnits1;
        protected string m_strProduct2;
        protected string m_strProductUnits2;

        public ResultsProductionRevenue() {
            try {
                m_dictFlowAnalysis = new Dictionary<int, ResultsProductionRevenueSubnet>();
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
            bool bSuccess = true;
            // Items are only created in Extraction mode. In Merge mode the existing dictionary
            // entries are updated in place instead.
            ResultsProductionRevenueItem SingleObject1 = null;
            ResultsProductionRevenueItem SingleObject2 = null;
            List<string> ListSplittedColumns = null;
            List<string> ListSplittedLines = null;
            List<string> ListSplittedIds = null;
            string strValue = "";

            int nSubnetID = 0;
            double dSubnetMean1Pre = 0.0d;
            double dSubnetMean1Post = 0.0d;
            double dSubnetMean2Pre = 0.0d;
            double dSubnetMean2Post = 0.0d;

            // Counts the runs already pooled, excluding the batch being read now. For example, a
            // running total of 30 with 10 runs in this batch gives 20 previous runs, weighted
            // against 10 new ones.
            int nCurrentMergedSimulations = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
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
                        if (mode == BaseStream.Mode.Extraction) {
                            m_strListHeaderLines.Add(strLine);
                        }
                    } else if (strLine.IndexOf("Stream ref :") != -1) {
                        ListSplittedLines = Utils.ExtractDelimitedStrings(strLine, "Stream ref :", true, true);
                        ListSplittedColumns = Utils.ExtractDelimitedStrings(ListSplittedLines[1], '|', true, true);
                        m_nUniqueBranchId1 = Utils.FastParseInt(ListSplittedColumns[0]);
                        // A merged file may not introduce a stream the first file lacked. Throwing
                        // here makes ProcessLine return false rather than adding a partial entry.
                        if (mode == Mode.Merge) {
                            if (!m_dictFlowAnalysis.ContainsKey(m_nUniqueBranchId1)) {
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
                                if (!m_dictFlowAnalysis.ContainsKey(m_nUniqueBranchId2)) {
                                    throw new Exception(String.Format("Error in FlowAnalysis::ProcessLine - The primary key '{0}' isn't in the main dictionary.",
                                        m_nUniqueBranchId2));
                                }
                            }
                        }
                        ListSplittedLines.Clear();                        
                    } else if (strLine.IndexOf("Product    :") != -1) {
                        if (mode == Mode.Extraction) {
                            ListSplittedLines = Utils.ExtractDelimitedStrings(strLine, "Product    :", true, true);
                            m_strProduct1 = ListSplittedLines[1];
                            if (ListSplittedLines.Count >= 3) {
                                m_strProduct2 = ListSplittedLines[2];
                            }
                        }
                    } else if (strLine.IndexOf("Prod Units :") != -1) {
                        if (mode == Mode.Extraction) {
                            ListSplittedLines = Utils.ExtractDelimitedStrings(strLine, "Prod Units :", true, true);
                            m_strProductUnits1 = ListSplittedLines[1];
                            if (ListSplittedLines.Count >= 3) {
                                m_strProductUnits2 = ListSplittedLines[2];
                            }
                        }
                    } else if (strLine.IndexOf("SubNet     :") != -1) {
                        if (mode == Mode.Extraction) {
                            ListSplittedLines = Utils.ExtractDelimitedStrings(strLine, "SubNet     :", true, true);
                            m_strSubnetName1 = ListSplittedLines[1];
                            if (ListSplittedLines.Count >= 3) {
                                m_strSubnetName2 = ListSplittedLines[2];
                            }
                        }
                    } else { // measurements
                        ListSplittedColumns = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                        nSubnetID = Utils.FastParseInt(ListSplittedColumns[1]);

                        if (mode == Mode.Extraction) {
                            SingleObject1 = new ResultsProductionRevenueItem();
                        }

                        // first attribute
                        for (int i = 1; i <= 4; i++) {
                            strValue = ListSplittedColumns[i];
                            switch (i) {
                                // In Merge mode the mean before and after pooling must be captured
                                // here, because the st.dev case that follows needs both. Changing
                                // the case order would make it use zeroed values.
                                case 2:
                                    if (mode == Mode.Extraction) {
                                        SingleObject1.dMeanValue = Utils.FastParseDouble(strValue);
                                    } else {
                                        dSubnetMean1Pre = m_dictFlowAnalysis[m_nUniqueBranchId1].m_sdRevenueAnalysis[nSubnetID].dMeanValue;
                                        dSubnetMean1Post = Utils.FastParseDouble(strValue);
                                        m_dictFlowAnalysis[m_nUniqueBranchId1].m_sdRevenueAnalysis[nSubnetID].dMeanValue = MergeMethods.MeanCalculation(m_dictFlowAnalysis[m_nUniqueBranchId1].m_sdRevenueAnalysis[nSubnetID].dMeanValue,
                                            Utils.FastParseDouble(strValue), nCurrentMergedSimulations, nThisNumberOfSimulationRuns);
                                    }
                                    break;
                                case 3:
                                    if (mode == Mode.Extraction) {
                                        SingleObject1.dStandardDeviation = Utils.FastParseDouble(strValue);
                                    } else {
                                        // This runs after the mean case, so the pooled mean passed
                                        // in is already the updated one.
                                        m_dictFlowAnalysis[m_nUniqueBranchId1].m_sdRevenueAnalysis[nSubnetID].dStandardDeviation = MergeMethods.StandardDevPercentageCalculation(dSubnetMean1Pre, dSubnetMean1Post, m_dictFlowAnalysis[m_nUniqueBranchId1].m_sdRevenueAnalysis[nSubnetID].dMeanValue,
                                            m_dictFlowAnalysis[m_nUniqueBranchId1].m_sdRevenueAnalysis[nSubnetID].dStandardDeviation, Utils.FastParseDouble(strValue), nCurrentMergedSimulations, nThisNumberOfSimulationRuns);
                                    }
                                    break;
                                case 4:
                                    if (mode == Mode.Extraction) {
                                        SingleObject1.dLoss = Utils.FastParseDouble(strValue);
                                    } else {
                                        m_dictFlowAnalysis[m_nUniqueBranchId1].m_sdRevenueAnalysis[nSubnetID].dLoss = MergeMethods.MeanCalculation(m_dictFlowAnalysis[m_nUniqueBranchId1].m_sdRevenueAnalysis[nSubnetID].dLoss,
                                            Utils.FastParseDouble(strValue), nCurrentMergedSimulations, nThisNumberOfSimulationRuns);
                                    }
                                    break;
                            } // endswitch

                        } // endfor

                        // Creates the stream entry the first time one of its rows is seen, stamped
                        // with the names read from the preceding header lines.
                        if (mode == Mode.Extraction) {
                            if (!m_dictFlowAnalysis.ContainsKey(m_nUniqueBranchId1)) {
                                m_dictFlowAnalysis.Add(m_nUniqueBranchId1, new ResultsProductionRevenueSubnet());
                                m_dictFlowAnalysis[m_nUniqueBranchId1].strSubnetName = m_strSubnetName1;
                                m_dictFlowAnalysis[m_nUniqueBranchId1].strProduct = m_strProduct1;
                                m_dictFlowAnalysis[m_nUniqueBranchId1].strProductUnits = m_strProductUnits1;
                            }

                            // Add throws on a repeated interval id for the same stream. That
                            // aborts the line and returns false instead of overwriting.
                            m_dictFlowAnalysis[m_nUniqueBranchId1].m_sdRevenueAnalysis.Add(nSubnetID, new ResultsProductionRevenueItem());
                            m_dictFlowAnalysis[m_nUniqueBranchId1].m_sdRevenueAnalysis[nSubnetID] = SingleObject1;
                        }

                        // second attribute
                        if (ListSplittedColumns.Count > 5) {
                            if (mode == Mode.Extraction) {
                                SingleObject2 = new ResultsProductionRevenueItem();
                            }

                            // The loop runs to the last column present, so a short row updates
                            // only the fields it actually contains.
                            for (int i = 5; i <= ListSplittedColumns.Count - 1; i++) {
                                strValue = ListSplittedColumns[i];
                                switch (i) {
                                    case 5:
                                        if (mode == Mode.Extraction) {
                                            SingleObject2.dMeanValue = Utils.FastParseDouble(strValue);
                                        } else {
                                            dSubnetMean2Pre = m_dictFlowAnalysis[m_nUniqueBranchId2].m_sdRevenueAnalysis[nSubnetID].dMeanValue;
                                            dSubnetMean2Post = Utils.FastParseDouble(strValue);
                                            m_dictFlowAnalysis[m_nUniqueBranchId2].m_sdRevenueAnalysis[nSubnetID].dMeanValue = MergeMethods.MeanCalculation(m_dictFlowAnalysis[m_nUniqueBranchId2].m_sdRevenueAnalysis[nSubnetID].dMeanValue,
                                                Utils.FastParseDouble(strValue), nCurrentMergedSimulations, nThisNumberOfSimulationRuns);
                                        }
                                        break;
                                    case 6:
                                        if (mode == Mode.Extraction) {
                                            SingleObject2.dStandardDeviation = Utils.FastParseDouble(strValue);
                                        } else {
                                            m_dictFlowAnalysis[m_nUniqueBranchId2].m_sdRevenueAnalysis[nSubnetID].dStandardDeviation = MergeMethods.StandardDevPercentageCalculation(dSubnetMean2Pre, dSubnetMean2Post, m_dictFlowAnalysis[m_nUniqueBranchId2].m_sdRevenueAnalysis[nSubnetID].dMeanValue,
                                                m_dictFlowAnalysis[m_nUniqueBranchId2].m_sdRevenueAnalysis[nSubnetID].dStandardDeviation, Utils.FastParseDouble(strValue), nCurrentMergedSimulations, nThisNumberOfSimulationRuns);
                                        }
                                        break;
                                    case 7:
                                        if (mode == Mode.Extraction) {
                                            SingleObject2.dLoss = Utils.FastParseDouble(strValue);
                                        } else {
                                            m_dictFlowAnalysis[m_nUniqueBranchId2].m_sdRevenueAnalysis[nSubnetID].dLoss = MergeMethods.MeanCalculation(m_dictFlowAnalysis[m_nUniqueBranchId2].m_sdRevenueAnalysis[nSubnetID].dLoss,
                                                Utils.FastParseDouble(strValue), nCurrentMergedSimulations, nThisNumberOfSimulationRuns);
                                        }
                                        break;
                                } // endswitch

                            } // endfor

                            if (mode == Mode.Extraction) {
                                if (!m_dictFlowAnalysis.ContainsKey(m_nUniqueBranchId2)) {
                                    m_dictFlowAnalysis.Add(m_nUniqueBranchId2, new ResultsProductionRevenueSubnet());
                                    m_dictFlowAnalysis[m_nUniqueBranchId2].strSubnetName = m_strSubnetName2;
                                    m_dictFlowAnalysis[m_nUniqueBranchId2].strProduct = m_strProduct2;
                                    m_dictFlowAnalysis[m_nUniqueBranchId2].strProductUnits = m_strProductUnits2;
                                }

                                m_dictFlowAnalysis[m_nUniqueBranchId2].m_sdRevenueAnalysis.Add(nSubnetID, new ResultsProductionRevenueItem());
                                m_dictFlowAnalysis[m_nUniqueBranchId2].m_sdRevenueAnalysis[nSubnetID] = SingleObject2;
                            }
                        } // endif
                    } // endif
                } // endif
            } catch (Exception exception) {
                if (MainForm.GetTraceSwitch().TraceError) {
                    Trace.WriteLine(exception.Message + exception.StackTrace);
                }
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Output all accumulated Production Revenue information.
        /// </summary>
        /// <param name="swOutfile">The handle to the output file</param>        
        public override void Export(StreamWriter swOutfile) {
            string strMean1 = "";
            string strStandardDeviation1 = "";
            string strLoss1 = "";
            string strMean2 = "";
            string strStandardDeviation2 = "";
            string strLoss2 = "";
            string strLine = "";
            bool bUniqueBranchId = false;

            // The right edge where the padded stream-ref line is closed. 67 is used for a
            // single-stream header and 123 for a paired one.
            int nMaxEndColForHeader = 67;
            int nMaxEndColForHeader2x = 123;
            string strSubnetNames = String.Empty;
            string strSubnetProducts = String.Empty;
            string strUniqueBranchIds = String.Empty;
            string strProductUnits = String.Empty;

            int nCounter = 0;
            int nFlowAnalysisDictCount = 0;
            Dictionary<int, Dictionary<string, double>> dictMeanStdDevLoss1
                = new Dictionary<int, Dictionary<string, double>>();
            string BarTwo = "  56:|============================================================================|";
            string BarLine2x = "  56:|--------------------------------------------------------------------------------------------------------------------|";

            string BarThree = "  56:|Int.|         mean         | st.dev %|         loss         |         mean         | st.dev %|         loss         |";
            string BarFour = "  56:|----|----------------------|---------|----------------------|----------------------|---------|----------------------|";

            string BarThree1x = "  56:|Int.|         mean         | st.dev %|         loss         |";
            string BarFour1x = "  56:|----|----------------------|---------|----------------------|";

            string BarFive = "  56:|------------------------------------------------------------|";
            try {
                swOutfile.WriteLine(BarTwo);
                foreach (string strHeaderLine in m_strListHeaderLines) {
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
                nFlowAnalysisDictCount = m_dictFlowAnalysis.Count;
                if (nFlowAnalysisDictCount > 0) {
                    swOutfile.WriteLine(BarLine2x);
                }

                foreach (int nUniqueBranchId in m_dictFlowAnalysis.Keys) {
                    nCounter++;
                    // Even counts are always paired. With an odd count, only the last key drops to
                    // the single-column branch, so 3 streams produce one pair plus one single
                    // block.
                    if ((nCounter != nFlowAnalysisDictCount) || ((nFlowAnalysisDictCount % 2) == 0)) {
                        // The first stream of a pair is only buffered here: its header text is
                        // started and its values are copied. Nothing is written until its partner
                        // arrives.
                        if (!bUniqueBranchId) {
                            strSubnetNames = "  56:|    | SubNet     : " + m_dictFlowAnalysis[nUniqueBranchId].strSubnetName;
                            strSubnetProducts = "  56:|    | Product    : " + m_dictFlowAnalysis[nUniqueBranchId].strProduct;
                            strUniqueBranchIds = "  56:|    | Stream ref : " + nUniqueBranchId.ToString();
                            strUniqueBranchIds = Utils.PadTheLine(strUniqueBranchIds, nMaxEndColForHeader, '|');
                            strProductUnits = "  56:|    | Prod Units : " + m_dictFlowAnalysis[nUniqueBranchId].strProductUnits;

                            // first subnet parameters, necessary for the second attribute division
                            foreach (int nSubnetID in m_dictFlowAnalysis[nUniqueBranchId].m_sdRevenueAnalysis.Keys) {
                                if (!dictMeanStdDevLoss1.ContainsKey(nSubnetID)) {
                                    dictMeanStdDevLoss1[nSubnetID] = new Dictionary<string, double>();
                                }
                                // Add throws if an interval key is left over from an earlier pair.
                                // The Clear after each paired block prevents that.
                                dictMeanStdDevLoss1[nSubnetID].Add("dMeanValue", m_dictFlowAnalysis[nUniqueBranchId].m_sdRevenueAnalysis[nSubnetID].dMeanValue);
                                dictMeanStdDevLoss1[nSubnetID].Add("dStandardDeviation", m_dictFlowAnalysis[nUniqueBranchId].m_sdRevenueAnalysis[nSubnetID].dStandardDeviation);
                                dictMeanStdDevLoss1[nSubnetID].Add("dLoss", m_dictFlowAnalysis[nUniqueBranchId].m_sdRevenueAnalysis[nSubnetID].dLoss);
                            }

                            bUniqueBranchId = true;
                        } else {
                            strSubnetNames += " SubNet     : " + m_dictFlowAnalysis[nUniqueBranchId].strSubnetName;
                            swOutfile.WriteLine(strSubnetNames);

                            strSubnetProducts += " Product    : " + m_dictFlowAnalysis[nUniqueBranchId].strProduct;
                            swOutfile.WriteLine(strSubnetProducts);

                            strUniqueBranchIds += " Stream ref : " + nUniqueBranchId.ToString();
                            strUniqueBranchIds = Utils.PadTheLine(strUniqueBranchIds, nMaxEndColForHeader2x, '|');
                            swOutfile.WriteLine(strUniqueBranchIds);

                            strProductUnits += " Prod Units : " + m_dictFlowAnalysis[nUniqueBranchId].strProductUnits;
                            swOutfile.WriteLine(strProductUnits);

                            swOutfile.WriteLine(BarThree);
                            swOutfile.WriteLine(BarFour);

                            foreach (int nSubnetID in m_dictFlowAnalysis[nUniqueBranchId].m_sdRevenueAnalysis.Keys) {

                                // Looks up the left stream's values by the right stream's interval
                                // ids. Both streams must share the same interval set, or the
                                // lookup throws.
                                strMean1 = Utils.FormatWithScientificNotation(Utils.SafeString(dictMeanStdDevLoss1[nSubnetID]["dMeanValue"], 6, "E5"));
                                strStandardDeviation1 = Utils.SafeString(dictMeanStdDevLoss1[nSubnetID]["dStandardDeviation"], 6, "F2");
                                // A NaN spread is printed as 0.00 so the column stays numeric.
                                if (strStandardDeviation1 == "NaN") {
                                    strStandardDeviation1 = "0.00";
                                }
                                strLoss1 = Utils.FormatWithScientificNotation(Utils.SafeString(dictMeanStdDevLoss1[nSubnetID]["dLoss"], 6, "E5"));

                                strMean2 = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictFlowAnalysis[nUniqueBranchId].m_sdRevenueAnalysis[nSubnetID].dMeanValue, 6, "E5"));
                                strStandardDeviation2 = Utils.SafeString(m_dictFlowAnalysis[nUniqueBranchId].m_sdRevenueAnalysis[nSubnetID].dStandardDeviation, 6, "F2");
                                if (strStandardDeviation2 == "NaN") {
                                    strStandardDeviation2 = "0.00";
                                }
                                strLoss2 = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictFlowAnalysis[nUniqueBranchId].m_sdRevenueAnalysis[nSubnetID].dLoss, 6, "E5"));

                                swOutfile.WriteLine(
                                    "  56:|{0,4}|{1,18}     |{2,7}  |{3,18}     |{4,18}     |{5,7}  |{6,18}     |",
                                    nSubnetID, strMean1, strStandardDeviation1, strLoss1, strMean2, strStandardDeviation2, strLoss2);
                            }

                            dictMeanStdDevLoss1.Clear();
                            swOutfile.WriteLine(BarLine2x);
                            bUniqueBranchId = false;
                        }
                    } else {
                        // last stream of an odd count, written in a single column
                        strSubnetNames = "  56:|    | SubNet     : " + m_dictFlowAnalysis[nUniqueBranchId].strSubnetName;
                        swOutfile.WriteLine(strSubnetNames);

                        strSubnetProducts = "  56:|    | Product    : " + m_dictFlowAnalysis[nUniqueBranchId].strProduct;
                        swOutfile.WriteLine(strSubnetProducts);

                        strUniqueBranchIds = "  56:|    | Stream ref : " + nUniqueBranchId.ToString();
                        strUniqueBranchIds = Utils.PadTheLine(strUniqueBranchIds, nMaxEndColForHeader, '|');
                        swOutfile.WriteLine(strUniqueBranchIds);

                        strProductUnits = "  56:|    | Prod Units : " + m_dictFlowAnalysis[nUniqueBranchId].strProductUnits;
                        swOutfile.WriteLine(strProductUnits);

                        swOutfile.WriteLine(BarThree1x);
                        swOutfile.WriteLine(BarFour1x);

                        foreach (int nSubnetID in m_dictFlowAnalysis[nUniqueBranchId].m_sdRevenueAnalysis.Keys) {
                            // The single-column block's field widths are 17 rather than 18.
                            strMean2 = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictFlowAnalysis[nUniqueBranchId].m_sdRevenueAnalysis[nSubnetID].dMeanValue, 6, "E5"));
                            strStandardDeviation2 = Utils.SafeString(m_dictFlowAnalysis[nUniqueBranchId].m_sdRevenueAnalysis[nSubnetID].dStandardDeviation, 6, "F2");
                            if (strStandardDeviation2 == "NaN") {
                                strStandardDeviation2 = "0.00";
                            }
                            strLoss2 = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictFlowAnalysis[nUniqueBranchId].m_sdRevenueAnalysis[nSubnetID].dLoss, 6, "E5"));

                            swOutfile.WriteLine(
                                "  56:|{0,4}|{1,17}     |{2,7}  |{3,17}     |",
                                nSubnetID, strMean2, strStandardDeviation2, strLoss2);
                        }

                        swOutfile.WriteLine(BarFive);
                    }
                } // endforeach
            } catch (Exception exception) {
                if (MainForm.GetTraceSwitch().TraceError) {
                    Trace.WriteLine(exception.Message + exception.StackTrace);
                }
            }
        }
    }
}

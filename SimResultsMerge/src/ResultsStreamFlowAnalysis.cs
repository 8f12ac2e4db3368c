/*
 * Merges a paged stream flow table across several simulation result files. Each column is
 * identified by subnet, product and stream reference and holds per-interval mean, standard
 * deviation percentage and loss. ProcessLine must see each page's SubNet, Product, Stream ref and
 * Prod Units lines before its data rows, because these set the current keys that data columns map
 * to. In eCopyHeaders mode the first file creates the entries and appends rows; in later passes
 * matching cells are updated by interval index. Export rebuilds the headers, rules and column
 * pages from the merged entries.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

namespace SimResultsMerge
{
    public class ResultsStreamFlowAnalysis : BaseStream
    {
        protected List<String> m_strListHeaderLines;
        /// <summary>
        /// Keyed by GenerateKey, so the same column in a later file finds the entry created in the
        /// copy pass.
        /// </summary>
        protected Dictionary<string, ResultsStreamFlowAnalysisSubnet> m_dictFlowAnalysis;
        /// <summary>
        /// Holds the keys of the columns on the page being read, in left-to-right order; data rows
        /// index into this list.
        /// </summary>
        protected List<String> m_listCurrentKeys;
        protected List<String> m_listSubnetNames;
        protected List<String> m_listProductNames;
        /// <summary>
        /// Holds the largest number of fields seen on any SubNet line; Export uses it as the number
        /// of columns per page.
        /// </summary>
        protected Int32 m_iRowSize;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eStreamFlowAnalysis;

        public ResultsStreamFlowAnalysis()
        {
            try
            {
                this.m_dictFlowAnalysis = new Dictionary<string, ResultsStreamFlowAnalysisSubnet>();
                m_strListHeaderLines = new List<string>();
            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool bSuccess = true;

            Int32 iPriorNumSims = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            Int32 iAddNumSims = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                // Interval heading and dash rule lines are dropped because Export writes its own.
                if (strLine.IndexOf("|Int.|") != -1 || strLine.IndexOf("-------") != -1)
                {
                }
                else if ((strLine.IndexOf("| Model ref") != -1) || (strLine.IndexOf("| Time") != -1) ||
                        (strLine.IndexOf("Production Stream Flow Reports") != -1) ||
                        (strLine.IndexOf("Number of SubNets") != -1) || (strLine.IndexOf("Number of Streams") != -1) ||
                        (strLine.IndexOf("Reporting Interval") != -1) || (strLine.IndexOf("Number of simulations") != -1) ||
                        (strLine.IndexOf("| cols 1 & 2") != -1) || (strLine.IndexOf("| col  3") != -1) || (strLine.IndexOf("=======") != -1))
                {
                    // Summary and title lines are kept only in the copy pass; the simulation count
                    // line among them is rebuilt in Export.
                    if (mode == Mode.eCopyHeaders)
                    {
                        this.m_strListHeaderLines.Add(strLine);
                    }
                }
                else if (strLine.IndexOf("SubNet     :") != -1)   //Subnet name line
                {
                    // Starts a new page: the previous page's keys are discarded, so the Product
                    // and Stream ref lines must follow before any data row.
                    m_listSubnetNames = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                    m_listCurrentKeys = new List<string>();
                    m_iRowSize = Math.Max(m_listSubnetNames.Count, m_iRowSize);
                }
                else if (strLine.IndexOf("Product    :") != -1)   //Product Name
                {
                    m_listProductNames = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                }
                else if (strLine.IndexOf("Stream ref :") != -1)    //Stream Name
                {
                    List<String> streamRefs = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                    for (int i = 0; i < streamRefs.Count; i++)
                    {
                        // Names are paired by position, so the SubNet and Product lines need at
                        // least as many fields as this line or the indexer throws.
                        String subnet = m_listSubnetNames[i];
                        String product = m_listProductNames[i];
                        String streamRef = streamRefs[i];
                        String key = this.GenerateKey(subnet, product, streamRef);
                        if (mode == Mode.eCopyHeaders)
                        {
                            ResultsStreamFlowAnalysisSubnet sub = new ResultsStreamFlowAnalysisSubnet();
                            sub.SubnetName = subnet;
                            sub.Product = product;
                            sub.StreamRef = streamRef;
                            // A repeated key throws here, ending this line with false and leaving
                            // the rest of the page's columns out of m_listCurrentKeys.
                            m_dictFlowAnalysis.Add(key, sub);
                        }
                        // Keys are recorded in both modes, so data rows in later files can find
                        // their columns.
                        m_listCurrentKeys.Add(key);
                    }
                }
                else if (strLine.IndexOf("Prod Units :") != -1)
                {
                    List<String> units = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                    // Units are taken only in the copy pass.
                    if (mode == Mode.eCopyHeaders)
                    {
                        for (int i = 0; i < m_listCurrentKeys.Count; i++)
                        {
                            String key = m_listCurrentKeys[i];
                            m_dictFlowAnalysis[key].ProductUnits = units[i];
                        }
                    }
                }
                else
                {
                    List<String> items = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                    for (int i = 0; i < m_listCurrentKeys.Count; i++)
                    {
                        // A row with fewer than four fields cannot hold the interval and one
                        // column's three values, so it is skipped.
                        if (items.Count < 4)
                        {
                            break;
                        }
                        String key = m_listCurrentKeys[i];
                        ResultsStreamFlowAnalysisSubnet sub = m_dictFlowAnalysis[key];
                        // Intervals in the file are one-based; the stored list is zero-based.
                        Int32 iInterval = Utils.FastParseInt(items[0]) - 1;
                        ResultsStreamFlowAnalysisItem ri = new ResultsStreamFlowAnalysisItem();
                        // Column i occupies three fields after the interval, e.g. i = 2 reads
                        // fields 7, 8 and 9.
                        ri.dMeanValue = Utils.FastParseDouble(items[(3 * i) + 1]);
                        ri.dStandardDeviation = Utils.FastParseDouble(items[(3 * i) + 2]);
                        ri.dLoss = Utils.FastParseDouble(items[(3 * i) + 3]);
                        if (mode == Mode.eCopyHeaders)
                        {
                            // The copy pass appends in row order, so a list position matches the
                            // interval only if rows arrive as 1, 2, 3 and so on.
                            sub.m_iListFlowAnalysis.Add(ri);
                        }
                        else
                        {
                            // The old mean is saved before it is overwritten, because the standard
                            // deviation merge needs both the previous and the updated mean.
                            double dOldMeanValue = m_dictFlowAnalysis[key].m_iListFlowAnalysis[iInterval].dMeanValue;
                            sub.m_iListFlowAnalysis[iInterval].dMeanValue = MergeMethods.MeanCalculation(
                                sub.m_iListFlowAnalysis[iInterval].dMeanValue, ri.dMeanValue, iPriorNumSims, iAddNumSims);
                            sub.m_iListFlowAnalysis[iInterval].dStandardDeviation =
                                MergeMethods.StandardDevPercentageCalculation(dOldMeanValue, ri.dMeanValue,
                                sub.m_iListFlowAnalysis[iInterval].dMeanValue,
                                sub.m_iListFlowAnalysis[iInterval].dStandardDeviation,
                                ri.dStandardDeviation, iPriorNumSims, iAddNumSims);
                            // Loss is merged as a weighted mean, the same way as the mean value.
                            sub.m_iListFlowAnalysis[iInterval].dLoss =
                                MergeMethods.MeanCalculation(
                                sub.m_iListFlowAnalysis[iInterval].dLoss, ri.dLoss,
                                iPriorNumSims, iAddNumSims);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
                bSuccess = false;
            }

            return bSuccess;
        }
        private String GenerateKey(String subnetName, String productName, String streamName)
        {
            // Joins stream, product and subnet with hyphens, e.g. subnet A, product Oil and stream
            // S1 give "S1-Oil-A".
            return String.Format("{0}-{1}-{2}", streamName, productName, subnetName);
        }

        public override void Export(StreamWriter swOutfile)
        {
            // Counts the pages needed to show every column at m_iRowSize per page, e.g. 7 columns
            // at 3 per page give 3 pages of 3, 3 and 1 columns.
            Int32 iPages = (Int32)(Math.Ceiling((Double)m_dictFlowAnalysis.Keys.Count / m_iRowSize));
            try
            {
                foreach (String i in m_strListHeaderLines)
                {
                    // The count line is rebuilt with the merged total instead of the first file's
                    // count.
                    if (i.IndexOf("Number of simulations") != -1)
                    {
                        swOutfile.WriteLine("  41:| Number of simulations : {0,4}                                               |", MainForm.Global_nCurrentMergedSimulations.ToString());
                        continue;
                    }
                    swOutfile.WriteLine("  41:" + i);
                }

                // Copies the keys into an array so columns can be addressed by position; pages
                // take consecutive slices in the dictionary's enumeration order.
                String[] subnetKeys = new String[m_dictFlowAnalysis.Keys.Count];
                m_dictFlowAnalysis.Keys.CopyTo(subnetKeys, 0);
                for (Int32 page = 0; page < iPages; page++)
                {
                    // Marks the exclusive end of this page's columns, e.g. page 2 of 7 columns at
                    // 3 per page covers index 6 only.
                    Int32 iMaxColumns = Math.Min(m_dictFlowAnalysis.Keys.Count, m_iRowSize * (page + 1));
                    // Each column block is 56 characters wide. The rule adds 56 dashes per extra
                    // column and 55 plus "|" for the last, so it spans the label and data rows
                    // exactly.
                    swOutfile.Write("  41:|-----");
                    for (Int32 i = (m_iRowSize * page); i < iMaxColumns - 1; i++)
                    {
                        swOutfile.Write("--------------------------------------------------------");
                    }
                    swOutfile.WriteLine("-------------------------------------------------------|");

                    // Four label rows follow, for subnet, product, stream reference and units,
                    // each left-aligned in 54 characters.
                    swOutfile.Write("  41:|    |");
                    for (Int32 i = (m_iRowSize * page); i < iMaxColumns; i++)
                    {
                        swOutfile.Write(" {0, -54}|", m_dictFlowAnalysis[subnetKeys[i]].SubnetName);
                    }
                    swOutfile.WriteLine();
                    swOutfile.Write("  41:|    |");
                    for (Int32 i = (m_iRowSize * page); i < iMaxColumns; i++)
                    {
                        swOutfile.Write(" {0, -54}|", m_dictFlowAnalysis[subnetKeys[i]].Product);
                    }
                    swOutfile.WriteLine();
                    swOutfile.Write("  41:|    |");
                    for (Int32 i = (m_iRowSize * page); i < iMaxColumns; i++)
                    {
                        swOutfile.Write(" {0, -54}|", m_dictFlowAnalysis[subnetKeys[i]].StreamRef);
                    }
                    swOutfile.WriteLine();
                    swOutfile.Write("  41:|    |");
                    for (Int32 i = (m_iRowSize * page); i < iMaxColumns; i++)
                    {
                        swOutfile.Write(" {0, -54}|", m_dictFlowAnalysis[subnetKeys[i]].ProductUnits);
                    }
                    swOutfile.WriteLine();
                    swOutfile.Write("  41:|Int.|");
                    for (Int32 i = (m_iRowSize * page); i < iMaxColumns; i++)
                    {
                        swOutfile.Write("         mean         | st.dev %|         loss         |");
                    }
                    swOutfile.WriteLine();
                    swOutfile.Write("  41:|----|");
                    for (Int32 i = (m_iRowSize * page); i < iMaxColumns; i++)
                    {
                        swOutfile.Write("----------------------|---------|----------------------|");
                    }
                    swOutfile.WriteLine();
                    // The row count comes from the first column overall. Every column on the page
                    // needs at least that many rows, or the indexer throws and the rest of the
                    // export is lost after tracing.
                    for (Int32 row = 0; row < m_dictFlowAnalysis[subnetKeys[0]].m_iListFlowAnalysis.Count; row++)
                    {
                        StringBuilder sb = new StringBuilder();
                        for (Int32 col = (m_iRowSize * page); col < iMaxColumns; col++)
                        {
                            List<ResultsStreamFlowAnalysisItem> list = m_dictFlowAnalysis[subnetKeys[col]].m_iListFlowAnalysis;
                            // A column with no rows writes only the prefix and stops this row's
                            // remaining columns.
                            if (list.Count == 0)
                            {
                                swOutfile.Write("  41:");
                                break;
                            }
                            // This is true for the first column of every page, since each page
                            // starts at a multiple of m_iRowSize, so each line gets one prefix
                            // with the one-based interval.
                            if (col % m_iRowSize == 0)  //New row
                            {
                                sb.AppendFormat("  41:|{0,5}", (row + 1));
                            }
                            sb.AppendFormat("|{0,18}    |{1, 7}  |{2,18}    ", 
                                Utils.FormatWithScientificNotation(Utils.SafeString(list[row].dMeanValue, 12, "E5")), 
                                Utils.SafeString(list[row].dStandardDeviation, 6, "F2"), 
                                Utils.FormatWithScientificNotation(Utils.SafeString(list[row].dLoss, 12, "E5")));
                        }
                        // TrimEnd with an empty array removes trailing white space, which drops
                        // the last column's padding.
                        swOutfile.WriteLine(sb.ToString().TrimEnd(new char[0]));
                    }
                    // Closes each page with the same per-column rule used under the headings.
                    swOutfile.Write("  41:|----|");
                    for (Int32 i = (m_iRowSize * page); i < iMaxColumns; i++)
                    {
                        swOutfile.Write("----------------------|---------|----------------------|");
                    }
                    swOutfile.WriteLine();
                }
            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }
    }
}

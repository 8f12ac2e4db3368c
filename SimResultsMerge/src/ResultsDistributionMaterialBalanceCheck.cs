/*
 * Reads a pipe-delimited table of per-subnet material balance rows, one line per call, and writes
 * a combined copy of it back out. In Load mode ProcessLine keeps the header and separator lines
 * and builds a nested dictionary of items keyed by subnet ID and by row position within that
 * subnet. In Merge mode it only finds those same entries and combines their numeric columns with
 * the new file's values through MergeMethods.MeanCalculation, so a Load pass must come first.
 * Export then replays the kept header lines and one formatted row per stored item, with the "
 * 335:" prefix on every line.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace SimResultsMerge
{
    public class ResultsDistributionMaterialBalanceCheck : BaseStream
    {
        /// <summary>
        /// Outer key is the subnet ID from the second column; inner key is the row's position
        /// inside that subnet's block, counting from 0.
        /// </summary>
        protected Dictionary<string, Dictionary<int, ResultsDistributionMaterialBalanceCheckItem>> m_dictMainDistributionMaterialBalanceCheckItem;
        /// <summary>
        /// Row position within the current subnet block; it keeps its value between calls so that
        /// rows with no subnet ID can be numbered.
        /// </summary>
        protected int m_nResultsItemLineCount;
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eDistributionMaterialBalanceCheck;
        /// <summary>
        /// Subnet ID from the most recent row that had one; continuation rows are filed under it.
        /// </summary>
        protected string m_strSubnetIdKey = "";
        /// <summary>
        /// Header, separator and blank lines, kept verbatim during Load and written back first by
        /// Export.
        /// </summary>
        protected List<string> m_strListHeaders = new List<string>();

        public ResultsDistributionMaterialBalanceCheck()
        {
            try
            {
                m_dictMainDistributionMaterialBalanceCheckItem = new Dictionary<string, Dictionary<int, ResultsDistributionMaterialBalanceCheckItem>>();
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
            List<string> strListRowLine = null;
            ResultsDistributionMaterialBalanceCheckItem currentNewItem = null;
            string strField = "";
            double dDistributionMaterialBalanceCheckItemData1 = 0.0;
            double dDistributionMaterialBalanceCheckItemData2 = 0.0;
            // Runs already merged before this file, and runs in this file; e.g. 30 merged in total
            // with 10 in this file gives 20 and 10.
            int nMergedSimulationCount = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nProcessingSimulationCount = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                // Title, column-header, ruler and empty lines carry no data.
                if (strLine.IndexOf("Distribution Material Balance Checks") != -1 ||
                    strLine.IndexOf("SubNet                  |") != -1 ||
                    strLine.IndexOf("-------") != -1 ||
                    strLine.IndexOf("========") != -1 ||
                    strLine == "")
                {
                    // Headers are collected only on Load, so merging further files does not repeat
                    // them in the output.
                    if (mode == Mode.Load)
                        m_strListHeaders.Add(strLine);
                }
                else
                {
                    // A data row must split into six fields: subnet name, subnet ID, stream
                    // reference, volume produced, sum distributed and delta.
                    strListRowLine = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                    if (strListRowLine.Count != 6)
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(6, (int)m_nStreamNum, strLine);

                    if (mode == Mode.Load)
                        currentNewItem = new ResultsDistributionMaterialBalanceCheckItem();

                    // A non-empty ID starts a new subnet block at row 0; e.g. an ID row followed
                    // by two rows with an empty ID gives rows 0, 1 and 2 under that ID.
                    if (strListRowLine[1] != "")
                    {
                        m_strSubnetIdKey = strListRowLine[1];

                        // In Merge the subnet must already have been seen during Load; otherwise
                        // the exception below makes the method return false.
                        if (mode == Mode.Merge)
                            if (!m_dictMainDistributionMaterialBalanceCheckItem.ContainsKey(m_strSubnetIdKey))
                                throw new Exception(string.Format("Error in DistributionMaterialBalanceCheck::ProcessLine - The primary key '{0}' doesn't exist in the main dictionary.", m_strSubnetIdKey));

                        m_nResultsItemLineCount = 0;

                        if (mode == Mode.Merge)
                            if (!m_dictMainDistributionMaterialBalanceCheckItem[m_strSubnetIdKey].ContainsKey(m_nResultsItemLineCount))
                                throw new Exception(string.Format("Error in DistributionMaterialBalanceCheck::ProcessLine - The secondary key '{0}' doesn't exist in the main dictionary.", m_nResultsItemLineCount));
                    }
                    else
                    {
                        // A row with an empty ID continues the current subnet block, so the rows
                        // must arrive in order after their ID row.
                        m_nResultsItemLineCount++;
                    }

                    // Merging needs every file to have the same number of rows per subnet in the
                    // same order, because entries are matched only by ID and row position.
                    if (mode == Mode.Merge)
                        if (!m_dictMainDistributionMaterialBalanceCheckItem[m_strSubnetIdKey].ContainsKey(m_nResultsItemLineCount))
                            throw new Exception(string.Format("Error in DistributionMaterialBalanceCheck::ProcessLine - The secondary key '{0}' doesn't exist in the main dictionary.", m_nResultsItemLineCount));

                    for (int y = 0; y < strListRowLine.Count; y++)
                    {
                        strField = strListRowLine[y];

                        switch (y)
                        {
                            case 0:
                                if (mode == Mode.Load)
                                    currentNewItem.strSubnetName = strField;
                                break;
                            // The ID was already taken as the dictionary key above, so it is not
                            // stored on the item.
                            case 1:
                                break;
                            case 2:
                                if (mode == Mode.Load)
                                    currentNewItem.strStreamReference = strField;
                                break;
                            case 3:
                                if (mode == Mode.Load)
                                    currentNewItem.dVolProduced = Utils.FastParseDouble(strField);
                                else
                                {
                                    // The stored value, this file's value and both run counts are
                                    // passed to MeanCalculation, and the result replaces the
                                    // stored volume.
                                    dDistributionMaterialBalanceCheckItemData1 = m_dictMainDistributionMaterialBalanceCheckItem[m_strSubnetIdKey][m_nResultsItemLineCount].dVolProduced;
                                    dDistributionMaterialBalanceCheckItemData2 = Utils.FastParseDouble(strField);
                                    m_dictMainDistributionMaterialBalanceCheckItem[m_strSubnetIdKey][m_nResultsItemLineCount].dVolProduced = MergeMethods.MeanCalculation(dDistributionMaterialBalanceCheckItemData1, dDistributionMaterialBalanceCheckItemData2, nMergedSimulationCount, nProcessingSimulationCount);
                                }
                                break;
                            case 4:
                                if (mode == Mode.Load)
                                    currentNewItem.dSumDistributed = Utils.FastParseDouble(strField);
                                else
                                    m_dictMainDistributionMaterialBalanceCheckItem[m_strSubnetIdKey][m_nResultsItemLineCount].dSumDistributed = MergeMethods.MeanCalculation(m_dictMainDistributionMaterialBalanceCheckItem[m_strSubnetIdKey][m_nResultsItemLineCount].dSumDistributed, Utils.FastParseDouble(strField), nMergedSimulationCount, nProcessingSimulationCount);
                                break;
                            case 5:
                                if (mode == Mode.Load)
                                    currentNewItem.dDelta = Utils.FastParseDouble(strField);
                                else
                                    m_dictMainDistributionMaterialBalanceCheckItem[m_strSubnetIdKey][m_nResultsItemLineCount].dDelta = MergeMethods.MeanCalculation(m_dictMainDistributionMaterialBalanceCheckItem[m_strSubnetIdKey][m_nResultsItemLineCount].dDelta, Utils.FastParseDouble(strField), nMergedSimulationCount, nProcessingSimulationCount);
                                break;
                            default:
                                break;
                        }
                    }

                    // In Load the new item is filed under its subnet and row; an ID and row pair
                    // that is already present keeps its first item.
                    if (mode == Mode.Load)
                    {
                        if (!m_dictMainDistributionMaterialBalanceCheckItem.ContainsKey(m_strSubnetIdKey))
                            m_dictMainDistributionMaterialBalanceCheckItem.Add(m_strSubnetIdKey, new Dictionary<int, ResultsDistributionMaterialBalanceCheckItem>());

                        if (!m_dictMainDistributionMaterialBalanceCheckItem[m_strSubnetIdKey].ContainsKey(m_nResultsItemLineCount))
                        {
                            m_dictMainDistributionMaterialBalanceCheckItem[m_strSubnetIdKey].Add(m_nResultsItemLineCount, new ResultsDistributionMaterialBalanceCheckItem());
                            m_dictMainDistributionMaterialBalanceCheckItem[m_strSubnetIdKey][m_nResultsItemLineCount] = currentNewItem;
                        }
                    }
                }
            }
            catch (Exception Exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(Exc.Message + Exc.StackTrace);
                // Any failure, including a parse error or a missing key, is traced and reported to
                // the caller as false.
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Writes the kept headers and then every stored row, each subnet's rows in dictionary
        /// enumeration order; a failure is traced and leaves the output partly written.
        /// </summary>
        public override void Export(StreamWriter swOutfile)
        {
            bool bSkipped = false;

            string strOut = "";
            string strID = "";
            string strVolProduced = "";
            string strSumDistributed = "";
            string strDelta = "";

            try
            {
                foreach (string strHeader in m_strListHeaders)
                {
                    strOut = " 335:" + strHeader;

                    swOutfile.WriteLine(strOut);
                }

                foreach (string strSubnetIdKey in m_dictMainDistributionMaterialBalanceCheckItem.Keys)
                {
                    // Reset for each subnet so that only the subnet's first row prints the ID, as
                    // in the input layout.
                    bSkipped = false;

                    foreach (int nLineIdKey in m_dictMainDistributionMaterialBalanceCheckItem[strSubnetIdKey].Keys)
                    {
                        strVolProduced = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictMainDistributionMaterialBalanceCheckItem[strSubnetIdKey][nLineIdKey].dVolProduced, 5, "E4"));
                        strSumDistributed = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictMainDistributionMaterialBalanceCheckItem[strSubnetIdKey][nLineIdKey].dSumDistributed, 5, "E4"));
                        double dDelta = m_dictMainDistributionMaterialBalanceCheckItem[strSubnetIdKey][nLineIdKey].dDelta;

                        // A zero delta is written as an empty column, not as a formatted zero.
                        if (Math.Abs(dDelta) != 0)
                            strDelta = Utils.FormatWithScientificNotation(Utils.SafeString(dDelta, 5, "E4"));
                        else
                            strDelta = "";

                        if (!bSkipped)
                            strID = strSubnetIdKey;
                        else
                            strID = "";

                        // Fixed column widths rebuild the table layout; TrimEnd drops the padding
                        // left behind when the delta column is empty.
                        string strLine = string.Format(" 335:  {0,-41}|{1,4} | {2,-46} |{3,15}   |{4,15}   |{5,15}",
                                                                    m_dictMainDistributionMaterialBalanceCheckItem[strSubnetIdKey][nLineIdKey].strSubnetName,
                                                                    strID,
                                                                    m_dictMainDistributionMaterialBalanceCheckItem[strSubnetIdKey][nLineIdKey].strStreamReference,
                                                                    strVolProduced,
                                                                    strSumDistributed,
                                                                    strDelta).TrimEnd();

                        swOutfile.WriteLine(strLine);
                        // Rows after the first in this subnet get an empty ID column.
                        bSkipped = true;
                    }
                }
            }
            catch (Exception Exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(Exc.Message + Exc.StackTrace);
            }
        }
    }
}

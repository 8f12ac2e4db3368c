/*
 * Reads the start-up utilization report section into groups of rows, merges numeric columns from
 * further files, and writes the section back out under the 316 tag. A row with a source subnet ID
 * in its second column opens a group keyed by that ID. The rows after it with that column empty
 * join the same group and are numbered 1, 2 and so on by a counter kept in fields between calls,
 * so lines must arrive in file order. Load mode builds the groups and stores header lines. Merge
 * mode requires every group and row number to exist already and folds the amount and destination
 * amount in through MergeMethods.MeanCalculation. Export prints each group in row-number order,
 * showing the subnet ID only on its first row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SimResultsMerge
{
    /// <summary>
    /// One data row of the report. Only dAmount and dDestinationAmount change on a merge; the
    /// strings, including the mix ratio and utilization percentage, are never parsed and keep the
    /// loaded file's text.
    /// </summary>
    public class ResultsStartUpUtilizationReportItem
    {
        public ResultsStartUpUtilizationReportItem() { }

        protected string m_strSourceNetworkSubnetName = "";
        public string strSourceNetworkSubnetName
        {
            get { return m_strSourceNetworkSubnetName; }
            set { m_strSourceNetworkSubnetName = value; }
        }

        protected string m_strSubnetSequenceNumber = "";
        public string strSubnetSequenceNumber
        {
            get { return m_strSubnetSequenceNumber; }
            set { m_strSubnetSequenceNumber = value; }
        }

        protected string m_strFeedStockBlend = "";
        public string strFeedStockBlend
        {
            get { return m_strFeedStockBlend; }
            set { m_strFeedStockBlend = value; }
        }

        protected string m_strBranchNumber = "";
        public string strBranchNumber
        {
            get { return m_strBranchNumber; }
            set { m_strBranchNumber = value; }
        }

        protected double m_dAmount;
        public double dAmount
        {
            get { return m_dAmount; }
            set { m_dAmount = value; }
        }

        protected string m_strUnits = "";
        public string strUnits
        {
            get { return m_strUnits; }
            set { m_strUnits = value; }
        }

        protected string m_strMixRatio = "";
        public string strMixRatio
        {
            get { return m_strMixRatio; }
            set { m_strMixRatio = value; }
        }

        protected string m_strUtilizationPercentage = "";
        public string strUtilizationPercentage
        {
            get { return m_strUtilizationPercentage; }
            set { m_strUtilizationPercentage = value; }
        }

        protected string m_strDestinationStreamName = "";
        public string strDestinationStreamName
        {
            get { return m_strDestinationStreamName; }
            set { m_strDestinationStreamName = value; }
        }

        protected string m_strDestinationBranchNumber = "";
        public string strDestinationBranchNumber
        {
            get { return m_strDestinationBranchNumber; }
            set { m_strDestinationBranchNumber = value; }
        }

        protected string m_strDestinationSubnetName = "";
        public string strDestinationSubnetName
        {
            get { return m_strDestinationSubnetName; }
            set { m_strDestinationSubnetName = value; }
        }

        protected string m_strDestinationSubnetNumber = "";
        public string strDestinationSubnetNumber
        {
            get { return m_strDestinationSubnetNumber; }
            set { m_strDestinationSubnetNumber = value; }
        }

        protected double m_dDestinationAmount = 0;
        public double dDestinationAmount
        {
            get { return m_dDestinationAmount; }
            set { m_dDestinationAmount = value; }
        }
    }

    public class ResultsStartUpUtilizationReport : BaseStream
    {
        /// <summary>
        /// The outer key is the source subnet ID and the inner key is the row number within that
        /// group, 0 for the row carrying the ID; the SortedDictionary keeps Export in row order.
        /// </summary>
        protected Dictionary<string, SortedDictionary<int, ResultsStartUpUtilizationReportItem>> m_dictStartUpUtilizationReportItem;
        /// <summary>
        /// Header, separator and blank lines, taken from the loaded file only.
        /// </summary>
        protected List<string> m_strListHeaders;
        /// <summary>
        /// Row number within the current group; it is reset to 0 on each ID row, incremented on
        /// each continuation row and carried between ProcessLine calls.
        /// </summary>
        protected int m_nStartUpUtilizationReportLineCount;

        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eStartUpUtilizationReport;
        /// <summary>
        /// ID of the group the current line belongs to, carried between calls so continuation rows
        /// know their group.
        /// </summary>
        protected string m_strSubnetIdKey = "";

        public ResultsStartUpUtilizationReport()
        {
            try
            {
                m_dictStartUpUtilizationReportItem = new Dictionary<string, SortedDictionary<int, ResultsStartUpUtilizationReportItem>>();
                m_strListHeaders = new List<string>();
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(e.Message + e.StackTrace);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Returns false after tracing when the field count is not 14, a key is duplicated on load
        /// or missing on merge, or a continuation row arrives before any ID row (no group exists
        /// under an empty key).
        /// </summary>
        override public bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            bool retVal = true;

            ResultsStartUpUtilizationReportItem myReportItem = null;
            List<string> myTokens = null;
            string strToken = "";

            // e.g. a total of 30 merged simulations with 10 runs in this file gives preMergeSims
            // 20 and postMergeSims 10.
            int preMergeSims = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int postMergeSims = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                //preliminary check to see if it's a header line
                if (strLine.IndexOf("Start-up Utilization") != -1
                    || strLine.IndexOf("Slate Ref.") != -1
                    || strLine.IndexOf("SubNet                  |") != -1
                    || strLine.IndexOf("-------") != -1
                    || strLine.IndexOf("========") != -1
                    || strLine.IndexOf("ID                     |") != -1
                    || strLine == "")
                {
                    // Only the loaded file's header and blank lines are kept, so Export reproduces
                    // the first file's headers.
                    if (mode == Mode.Load)
                        m_strListHeaders.Add(strLine);
                }
                else
                {
                    // Data rows need exactly 14 pipe-delimited fields; column 1, the subnet ID,
                    // decides whether a row opens a group.
                    myTokens = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    if (myTokens.Count != 14)
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(14, (int)m_nStreamNum, strLine);

                    //determine if it's a normal line or a header line
                    if (myTokens[1] != "")
                    {
                        //it's a normal line containing source subnet ID
                        m_strSubnetIdKey = myTokens[1];
                        // For example, an ID row followed by two continuation rows gives row
                        // numbers 0, 1 and 2 under that ID.
                        m_nStartUpUtilizationReportLineCount = 0; //reset the line count

                        if (mode == Mode.Load)
                        {   //construct all new dictionaries if it's the main file
                            // A second group with the same subnet ID is rejected instead of being
                            // mixed into the first.
                            if (m_dictStartUpUtilizationReportItem.ContainsKey(m_strSubnetIdKey))
                                throw new Exception(string.Format("Error in StartUpUtilizationReport::ProcessLine - Received duplicate primary key '{0}' when Loading initial file!", m_strSubnetIdKey));
                            m_dictStartUpUtilizationReportItem.Add(m_strSubnetIdKey, new SortedDictionary<int, ResultsStartUpUtilizationReportItem>());
                        }
                        else
                        {   //if it's a file being merged in
                            // A merged file may not introduce a new group.
                            if (!m_dictStartUpUtilizationReportItem.ContainsKey(m_strSubnetIdKey))
                                throw new Exception(string.Format("Error in StartUpUtilizationReport::ProcessLine - The primary key '{0}' doesn't exist in the main dictionary.", m_strSubnetIdKey));
                        }
                    }
                    else
                    {
                        //it's a header line with missing source subnet ID
                        m_nStartUpUtilizationReportLineCount++;

                        if (mode == Mode.Merge)
                        {   //for merging tests if the secondary condition exists already - in other words, if the report changes row sizes a new row will appear, which we can't account for!
                            if (!m_dictStartUpUtilizationReportItem[m_strSubnetIdKey].ContainsKey(m_nStartUpUtilizationReportLineCount))
                                throw new Exception(string.Format("Error in StartUpUtilizationReport::ProcessLine - The secondary key '{0}' doesn't exist in the main dictionary.", m_nStartUpUtilizationReportLineCount));
                        }
                    }

                    if (mode == Mode.Load)
                        myReportItem = new ResultsStartUpUtilizationReportItem();

                    //now either load up or merge depending on the running mode
                    for (int i = 0; i < myTokens.Count; i++)
                    {
                        strToken = myTokens[i];

                        // Column 1 has no case because the ID lives only in the outer key. Columns
                        // 5 and 13 are the only ones merged; the rest are copied on load and
                        // ignored on merge.
                        switch (i)
                        {
                            case 0:  //basically just assign the item for later storage; we aren't actually merging anything here at all, since our identification key is the first identified cell)
                                if (mode == Mode.Load)
                                    myReportItem.strSourceNetworkSubnetName = strToken;
                                break;
                            case 2:
                                if (mode == Mode.Load)
                                    myReportItem.strSubnetSequenceNumber = strToken;
                                break;
                            case 3:
                                if (mode == Mode.Load)
                                    myReportItem.strFeedStockBlend = strToken;
                                break;
                            case 4:
                                if (mode == Mode.Load)
                                    myReportItem.strBranchNumber = strToken;
                                break;
                            case 5:
                                // Merge passes the stored amount, this row's amount and both
                                // simulation counts to MergeMethods.MeanCalculation and overwrites
                                // the stored amount with the result.
                                if (mode == Mode.Load)
                                    myReportItem.dAmount = Utils.FastParseDouble(strToken);
                                else
                                    m_dictStartUpUtilizationReportItem[m_strSubnetIdKey][m_nStartUpUtilizationReportLineCount].dAmount = MergeMethods.MeanCalculation(m_dictStartUpUtilizationReportItem[m_strSubnetIdKey][m_nStartUpUtilizationReportLineCount].dAmount, Utils.FastParseDouble(strToken), preMergeSims, postMergeSims);
                                break;
                            case 6:
                                if (mode == Mode.Load)
                                    myReportItem.strUnits = strToken;
                                break;
                            case 7:
                                if (mode == Mode.Load)
                                    myReportItem.strMixRatio = strToken;
                                break;
                            case 8:
                                if (mode == Mode.Load)
                                    myReportItem.strUtilizationPercentage = strToken;
                                break;
                            case 9:
                                if (mode == Mode.Load)
                                    myReportItem.strDestinationStreamName = strToken;
                                break;
                            case 10:
                                if (mode == Mode.Load)
                                    myReportItem.strDestinationBranchNumber = strToken;
                                break;
                            case 11:
                                if (mode == Mode.Load)
                                    myReportItem.strDestinationSubnetName = strToken;
                                break;
                            case 12:
                                if (mode == Mode.Load)
                                    myReportItem.strDestinationSubnetNumber = strToken;
                                break;
                            case 13:
                                // The destination amount is parsed and merged the same way as the
                                // amount in column 5.
                                if (mode == Mode.Load)
                                    myReportItem.dDestinationAmount = Utils.FastParseDouble(strToken);
                                else
                                    m_dictStartUpUtilizationReportItem[m_strSubnetIdKey][m_nStartUpUtilizationReportLineCount].dDestinationAmount = MergeMethods.MeanCalculation(m_dictStartUpUtilizationReportItem[m_strSubnetIdKey][m_nStartUpUtilizationReportLineCount].dDestinationAmount, Utils.FastParseDouble(strToken), preMergeSims, postMergeSims);
                                break;
                            default:
                                break;
                        }
                    }

                    //push the new loaded item into the dictionary (load mode only)
                    if (mode == Mode.Load)
                    {
                        // The item is stored only after every column has been read, so a failing
                        // line leaves no partial row behind.
                        if (m_dictStartUpUtilizationReportItem[m_strSubnetIdKey].ContainsKey(m_nStartUpUtilizationReportLineCount))
                            throw new Exception(string.Format("Error in StartUpUtilizationReport::ProcessLine - Received duplicate secondary key '{0}' when Loading initial file!", m_nStartUpUtilizationReportLineCount));
                        m_dictStartUpUtilizationReportItem[m_strSubnetIdKey].Add(m_nStartUpUtilizationReportLineCount, new ResultsStartUpUtilizationReportItem());
                        m_dictStartUpUtilizationReportItem[m_strSubnetIdKey][m_nStartUpUtilizationReportLineCount] = myReportItem;
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(e.Message + e.StackTrace);
                // The key and counter fields keep whatever was set before the failure, so later
                // continuation rows still number against that group.
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Writes the loaded headers, then every group's rows in row-number order, one fixed-width
        /// line each. An exception is traced and ends the output early.
        /// </summary>
        override public void Export(System.IO.StreamWriter swOutfile)
        {
            //prep some more variables
            bool bSubnetIdWritten = false;
            string strSubnetIdOutput = "";
            string strDestinationAmountTemp = "";
            string strAmountTemp = "";

            try
            {
                //output quantity summary table
                foreach (string strLine in m_strListHeaders)
                {
                    swOutfile.WriteLine(String.Format(" 316:{0}", strLine));
                }

                foreach (string myStringKey in m_dictStartUpUtilizationReportItem.Keys)
                {
                    // Reset for each group so the subnet ID column is filled only on the group's
                    // first row.
                    bSubnetIdWritten = false;
                    foreach (int nStringSecondaryKey in m_dictStartUpUtilizationReportItem[myStringKey].Keys)
                    {
                        // An amount of 0 with an empty branch number prints blank; e.g. dAmount 0
                        // with branch "" leaves the column empty, while dAmount 0 with branch "2"
                        // still goes through Utils.SafeString with format F3.
                        if (m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].dAmount == 0 && m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strBranchNumber == "")
                            strAmountTemp = "";
                        else
                            strAmountTemp = Utils.SafeString(m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].dAmount, 6, "F3");

                        // The destination amount is blank when it is 0 and either the destination
                        // branch number or the destination subnet name is empty; otherwise it goes
                        // through Utils.SafeString with format F3.
                        if (m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].dDestinationAmount == 0 && m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strDestinationBranchNumber == "")
                            strDestinationAmountTemp = "";
                        else if (m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strDestinationSubnetName == "" && m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].dDestinationAmount == 0)
                            strDestinationAmountTemp = "";
                        else
                            strDestinationAmountTemp = Utils.SafeString(m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].dDestinationAmount, 6, "F3");

                        if (bSubnetIdWritten)
                            strSubnetIdOutput = "";
                        else
                            strSubnetIdOutput = myStringKey;

                        // Non-empty units are padded to 10 characters, wider than the 5 the format
                        // gives that column.
                        string strUnits = m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strUnits;
                        // The fourteen columns come out in their loaded order, except that column
                        // 1 shows the subnet ID only once per group. TrimEnd(null) strips trailing
                        // whitespace, so rows ending in blank columns carry no padding.
                        string OutLine = string.Format(" 316: {0,-40}|{1,3}|{2,3}| {3,-41}|{4,3}|{5,12}|{6,-5}|{7,8}|{8,6}| {9,-41}|{10,3}| {11,-41}|{12,3}|{13,12}",
                                                       m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strSourceNetworkSubnetName,
                                                       strSubnetIdOutput,
                                                       m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strSubnetSequenceNumber,
                                                       m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strFeedStockBlend,
                                                       m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strBranchNumber,
                                                       strAmountTemp,
                                                       strUnits == "" ? "" : strUnits.PadRight(10),
                                                       m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strMixRatio,
                                                       m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strUtilizationPercentage,
                                                       m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strDestinationStreamName,
                                                       m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strDestinationBranchNumber,
                                                       m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strDestinationSubnetName,
                                                       m_dictStartUpUtilizationReportItem[myStringKey][nStringSecondaryKey].strDestinationSubnetNumber,
                                                       strDestinationAmountTemp
                                                      ).TrimEnd(null);

                        swOutfile.WriteLine(OutLine);

                        bSubnetIdWritten = true;
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(e.Message + e.StackTrace);
            }
        }
    }
}

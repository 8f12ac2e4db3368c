using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;

namespace SimResultsMerge
{
    /// <summary>
    /// Aggregates individual connectivity lines that display the stream and source connections for each Subnetwork.
    /// </summary>
    public class ResultsSubnetworksConnectivitySummaryItem
    {
        protected string m_strSubnetName = "";
        protected string m_strSequenceNumber = "";
        protected string m_strFeedStreamReference = "";
        protected string m_strFeedSourceReference = "";
        protected string m_strFeedPriority = "";
        protected string m_strProductReference = "";
        protected double m_dProductionYieldPercentage;
        protected string m_strProductDestination = "";

        public string strSubnetName
        {
            get { return m_strSubnetName; }
            set { m_strSubnetName = value; }
        }

        public string strSequenceNumber
        {
            get { return m_strSequenceNumber; }
            set { m_strSequenceNumber = value; }
        }

        public string strFeedStreamReference
        {
            get { return m_strFeedStreamReference; }
            set { m_strFeedStreamReference = value; }
        }

        public string strFeedSourceReference
        {
            get { return m_strFeedSourceReference; }
            set { m_strFeedSourceReference = value; }
        }

        public string strFeedPriority
        {
            get { return m_strFeedPriority; }
            set { m_strFeedPriority = value; }
        }

        public string strProductReference
        {
            get { return m_strProductReference; }
            set { m_strProductReference = value; }
        }

        public double dProductionYieldPercentage
        {
            get { return m_dProductionYieldPercentage; }
            set { m_dProductionYieldPercentage = value; }
        }

        public string strProductDestination
        {
            get { return m_strProductDestination; }
            set { m_strProductDestination = value; }
        }
    }

    /// <summary>
    /// Handles the export of 354 results to the output file.  The 354 data has a particular incrementing algorithm that aligns the order of the entries with
    /// the 286/287 lines (the entries in the Results Spreadsheet).
    /// </summary>
    public class ResultsSubnetworksConnectivitySummary : BaseStream
    {
        #region Fields

        /// <summary>
        /// The outer key is the subnet ID. The inner key is the position of the row within that
        /// subnet's block, counted from zero. A later file merges by that same position, so every
        /// file must list its rows in the same order.
        /// </summary>
        protected Dictionary<string, Dictionary<Int32, ResultsSubnetworksConnectivitySummaryItem>>
            m_dictMainSubnetworksConnectivitySummary;

        /// <summary>
        /// Carries on across calls. A row with an empty ID field continues the block of the last
        /// row that had a non-empty ID.
        /// </summary>
        protected Int32 m_nResultsItemLineCount;

        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eSubnetworksConnectivitySummary;
        protected String m_strSubnetIdKey = "";

        // Array for holding the 354 headers present in the .erf file
        protected List<string> m_strListHeaders = new List<string>();

        #endregion // Fields

        // ---------------------------------------------------------------------------

        #region Constructors

        /// <summary>
        /// ResultsSubnetworksConnectivitySummary default constructor.
        /// </summary>
        public ResultsSubnetworksConnectivitySummary()
        {
            try
            {
                m_dictMainSubnetworksConnectivitySummary =
                    new Dictionary<string, Dictionary<Int32, ResultsSubnetworksConnectivitySummaryItem>>();
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        #endregion // Constructors

        // ---------------------------------------------------------------------------

        #region Public Interface

        // ---------------------------------------------------------------------------

        /// <summary>
        /// Allows us to clean up resources before destruction.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        // ---------------------------------------------------------------------------

        /// <summary>
        /// This method processes one of the 354 ouput lines of an .ERF file and breaks down the data within into the corresponding values for validation.
        /// </summary>
        /// <param name="strLine">The line to be processed, should start with '354: '.</param>
        /// <param name="mode"></param>
        /// <returns>True on successful completion.</returns>
        public override bool ProcessLine(string strLine, Mode mode)
        {
            bool lStatus = true;

            List<string> strDataList = null;
            ResultsSubnetworksConnectivitySummaryItem RecordItem = null;

            string strField = "";

            // Weights as in the 353 section: runs already merged, and runs in this file.
            int nFirstFileSimsIfMergeMode = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nSecondaryFileSimsIfMergeMode = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            /* 
354: SAMPLE REFINERY SUBNETWORK |X99|x01|FEED4|1000001  |001 |NNAPHTHA                       |    0.651 |SOFTENED NAPHTHA
354: SAMPLE REFINERY SUBNETWORK |X99|x01|FEED5|1000001  |001 |USW2EXCS                       |    0.349 |to disposal sink
354: SAMPLE REFINERY SUBNETWORK |X99|x02|x20  |1000001  |001 |WAXYPET1                       |   30.763 |1000   10mm tonnes/yr XXX
*/

            try
            {
                // Skip the headers
                if ((strLine.IndexOf("Subnetworks Connectivity Summary") != -1) ||
                    (strLine.IndexOf("SubNet                  |") != -1) ||
                    (strLine.IndexOf("-------") != -1) ||
                    (strLine.IndexOf("========") != -1) ||
                    (strLine.IndexOf("ID                     |") != -1) ||
                    (strLine == ""))
                {
                    if (mode == Mode.Initial)
                    {
                        m_strListHeaders.Add(strLine);
                    }
                    // Returns early, so header lines never move the block counter.
                    return lStatus;
                }

                // Separate results lines using the delimiter
                strDataList = Utils.ExtractDelimitedStrings(strLine, '|', false);

                // Check that there are the correct number of fields first
                if (strDataList.Count != 9)
                {
                    // Inform the user about the invalid number of fields on this line

                    CustomExceptions.ThrowInvalidNumberOfFieldsException(
                        9, (Int32)m_nStreamNum, strLine);
                }

                RecordItem = new ResultsSubnetworksConnectivitySummaryItem();

                // Check for a new subnetwork name, if so rest our 'result item' counter, otherwise incriment it.
                // This is how we detect if we should add a new record or merge with an existing one.

                if (strDataList[1] != "")
                {
                    // A non-empty ID starts a new block, so the count goes back to zero. Rows that
                    // follow with an empty ID take indexes 1, 2 and so on.
                    m_strSubnetIdKey = strDataList[1];
                    m_nResultsItemLineCount = 0;
                }
                else
                {
                    m_nResultsItemLineCount++;
                }

                // Stream Data
                for (Int32 i = 0; i < strDataList.Count; i++)
                {
                    strField = strDataList[i];

                    switch (i)
                    {
                        case 0:
                            // In merge mode the text fields are skipped and only the yield in
                            // field 7 is changed. A merged row therefore keeps the text from the
                            // initial file.
                            if (mode != Mode.Initial) continue;

                            // Store the subnet name
                            RecordItem.strSubnetName = strField;
                            break;

                        case 2:
                            if (mode != Mode.Initial) continue;

                            // Store the sequence number
                            RecordItem.strSequenceNumber = strField;
                            break;

                        case 3:
                            if (mode != Mode.Initial) continue;

                            // Store the feed stream reference
                            RecordItem.strFeedStreamReference = strField;
                            break;

                        case 4:
                            if (mode != Mode.Initial) continue;

                            // Store the feed source reference
                            RecordItem.strFeedSourceReference = strField;
                            break;

                        case 5:
                            if (mode != Mode.Initial) continue;

                            // Store the feed priority
                            RecordItem.strFeedPriority = strField;
                            break;

                        case 6:
                            if (mode != Mode.Initial) continue;

                            // Store the product reference
                            RecordItem.strProductReference = strField;
                            break;

                        case 7:
                            if (mode == Mode.Initial)
                            {
                                // Store the production yield percentage
                                RecordItem.dProductionYieldPercentage = Utils.FastParseDouble(strField);
                            }
                            else
                            {
                                // In merge mode the subnet and position must already exist from
                                // the initial file. If not, the indexer throws and the line is
                                // reported as failed.
                                m_dictMainSubnetworksConnectivitySummary[m_strSubnetIdKey][m_nResultsItemLineCount].dProductionYieldPercentage =
                                    MergeMethods.MeanCalculation(
                                        m_dictMainSubnetworksConnectivitySummary[m_strSubnetIdKey][m_nResultsItemLineCount].dProductionYieldPercentage,
                                        Utils.FastParseDouble(strField), nFirstFileSimsIfMergeMode, nSecondaryFileSimsIfMergeMode);
                            }

                            break;

                        case 8:

                            // Break and continue do the same thing here, since this is the last
                            // case in the loop body.
                            if (mode != Mode.Initial) break;

                            // Store the product destination
                            RecordItem.strProductDestination = strField;
                            break;
                    }
                }

                if (mode == Mode.Initial)
                {
                    // Try to use the subnetwork keys to merge simulations together

                    if (!m_dictMainSubnetworksConnectivitySummary.ContainsKey(m_strSubnetIdKey))
                    {
                        // This is a subnetwork that we have not encountered before.  Add it.

                        m_dictMainSubnetworksConnectivitySummary.Add(
                            m_strSubnetIdKey, new Dictionary<Int32, ResultsSubnetworksConnectivitySummaryItem>());
                    }

                    // Two identical ID and position pairs in the initial file mean the block order
                    // is broken, so the line is rejected.
                    if (m_dictMainSubnetworksConnectivitySummary[m_strSubnetIdKey].ContainsKey(m_nResultsItemLineCount))
                    {
                        throw new Exception(string.Format(
                            "Error in MainSubnetworksConnectivitySummary::ProcessLine - " +
                            "Received duplicate secondary key '{0}' count when Loading initial file!",
                            m_nResultsItemLineCount));
                    }

                    // Add new instance to the secondary dictionary and populate it
                    m_dictMainSubnetworksConnectivitySummary[m_strSubnetIdKey].Add(
                        m_nResultsItemLineCount, new ResultsSubnetworksConnectivitySummaryItem());

                    // Store the results item
                    m_dictMainSubnetworksConnectivitySummary[m_strSubnetIdKey][m_nResultsItemLineCount] =
                        RecordItem;
                }

                return lStatus;
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
                lStatus = false;
            }

            return lStatus;
        }

        // ---------------------------------------------------------------------------

        /// <summary>
        /// Exports the 354 lines to the merged output file while retaining the exact same order of the EUC 286/287 results.
        /// </summary>
        /// <param name="swOutfile">The stream writer on the output file.</param>
        public override void Export(StreamWriter swOutfile)
        {
            bool lHasPreviouslyOutputSameSubnet = false;
            string strLine = "";
            string strSubnetHeaderName = "";
            string strTempPYValue = "";

            try
            {
                // Spit out the headers
                foreach (string strHeader in m_strListHeaders)
                {
                    strLine = " 354:" + strHeader;

                    swOutfile.WriteLine(strLine);
                }

                // Rows come out grouped by subnet. The ID is printed on the first row of each
                // block only, which rebuilds the layout that the block counter reads back in.
                foreach (string strKey in m_dictMainSubnetworksConnectivitySummary.Keys)
                {
                    lHasPreviouslyOutputSameSubnet = false;

                    foreach (Int32 nSubKey in m_dictMainSubnetworksConnectivitySummary[strKey].Keys)
                    {
                        // A yield of zero with an empty product reference prints a blank, so rows
                        // without a yield stay blank instead of showing 0.000.
                        if ((m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].dProductionYieldPercentage != 0) ||
                            (m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strProductReference != ""))
                        {
                            strTempPYValue =
                                Utils.SafeString(m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].dProductionYieldPercentage, 7,
                                    "F3");
                        }
                        else
                        {
                            // Supports a unit ops only subnetwork (tank) that does not have any production yield percentage
                            strTempPYValue = " ";
                        }

                        if (lHasPreviouslyOutputSameSubnet == false)
                        {
                            strSubnetHeaderName = strKey;
                        }
                        else
                        {
                            strSubnetHeaderName = "";
                        }

                        // The two formats differ only by a space before an empty destination, so
                        // rows with no destination carry no trailing space.
                        if (m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strProductDestination == "")
                        {
                            swOutfile.WriteLine(
                                " 354: {0,-40}|{1,3}|{2,3}| {3,-31}| {4,-31}|{5,4}| {6,-31}|{7,8} |{8}",
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strSubnetName,
                                strSubnetHeaderName,
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strSequenceNumber,
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strFeedStreamReference,
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strFeedSourceReference,
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strFeedPriority,
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strProductReference,
                                strTempPYValue,
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strProductDestination);
                        }
                        else
                        {
                            swOutfile.WriteLine(
                                " 354: {0,-40}|{1,3}|{2,3}| {3,-31}| {4,-31}|{5,4}| {6,-31}|{7,8} | {8}",
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strSubnetName,
                                strSubnetHeaderName,
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strSequenceNumber,
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strFeedStreamReference,
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strFeedSourceReference,
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strFeedPriority,
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strProductReference,
                                strTempPYValue,
                                m_dictMainSubnetworksConnectivitySummary[strKey][nSubKey].strProductDestination);
                        }

                        lHasPreviouslyOutputSameSubnet = true;
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError == true)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

        #endregion // Public Interface
    }
}

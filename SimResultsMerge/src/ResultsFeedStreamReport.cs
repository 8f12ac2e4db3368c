/*
 * Reads the feed stream report section of simulation result files, keeps one entry per branch and
 * writes the section back out. ProcessLine is called once per line. In Load mode it records header
 * lines and builds a ResultsFeedStreamReportItem from each five-column data row, keyed by the
 * branch number found after the comma in the third column. In Merge mode it looks up the same key
 * and folds the new maximum capacity into the stored one through MergeMethods.MeanCalculation, so
 * a file must be loaded before anything is merged into it, and merged files may only contain
 * branch keys the loaded file had. Export writes the stored headers and then one reformatted row
 * per entry, each tagged 318.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SimResultsMerge
{
    /// <summary>
    /// One data row of the feed stream report; dMaximumCapacity is its only numeric value and the
    /// only one a merge changes, while the strings keep the loaded file's text.
    /// </summary>
    public class ResultsFeedStreamReportItem
    {
        public ResultsFeedStreamReportItem() { }

        protected string m_strSubnetName = "";
        public string strSubnetName
        {
            get { return m_strSubnetName; }
            set { m_strSubnetName = value; }
        }

        protected string m_strSubnetId = "";
        public string strSubnetId
        {
            get { return m_strSubnetId; }
            set { m_strSubnetId = value; }
        }
        
        protected string m_strFeedStream = "";
        public string strFeedStream
        {
            get { return m_strFeedStream; }
            set { m_strFeedStream = value; }
        }

        protected string m_strBranchNumber = "";

        protected double m_dMaximumCapacity;
        public double dMaximumCapacity
        {
            get { return m_dMaximumCapacity; }
            set { m_dMaximumCapacity = value; }
        }

        protected string m_strUnits = "";
        public string strUnits
        {
            get { return m_strUnits; }
            set { m_strUnits = value; }
        }
    }

    public class ResultsFeedStreamReport : BaseStream
    {
        /// <summary>
        /// Entries keyed by the branch number token; Load accepts each key once, and Merge rejects
        /// any key not already here.
        /// </summary>
        protected Dictionary<string, ResultsFeedStreamReportItem> m_dictResultsFeedStreamReportItem;
        /// <summary>
        /// Header, separator and blank lines, captured in Load mode only and replayed verbatim by
        /// Export.
        /// </summary>
        protected List<string> m_strListHeaders;

        /// <summary>
        /// Passed to the invalid-field-count exception so the error names this report.
        /// </summary>
        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eFeedStreamReport;
        /// <summary>
        /// Branch key of the current data row; it is assigned before every use within ProcessLine.
        /// </summary>
        protected string m_strBranchNumberKey = "";

        /// <summary>
        /// Creates the empty collections; an exception here is only traced, which would leave the
        /// fields null.
        /// </summary>
        public ResultsFeedStreamReport()
        {
            try
            {
                m_dictResultsFeedStreamReportItem = new Dictionary<string, ResultsFeedStreamReportItem>();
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
        /// Returns true when the line is handled and false when any step throws: a wrong field
        /// count, too few comma-separated parts in the third column, or a key that is duplicated on
        /// load or absent on merge. The exception is only traced, so callers must check the result.
        /// </summary>
        override public bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            bool retVal = true;

            ResultsFeedStreamReportItem myReportItem = null;
            List<string> myTokens = null;
            List<string> myTokens2 = null;
            string strToken = "";

            // preMergeSims is the total merged count minus this file's runs; e.g. a total of 30
            // with 10 runs in this file gives preMergeSims 20 and postMergeSims 10.
            int preMergeSims = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int postMergeSims = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                //preliminary check to see if it's a header line
                if (strLine.IndexOf("Feed Stream Report") != -1
                    || strLine.IndexOf("SubNet                  |") != -1
                    || strLine.IndexOf("-------") != -1
                    || strLine.IndexOf("========") != -1
                    || strLine.IndexOf("ID                     |") != -1
                    || strLine == "")
                {
                    // Header and blank lines are kept only from the loaded file; in Merge mode
                    // they are dropped, so Export reproduces the first file's headers.
                    if (mode == Mode.Load)
                        m_strListHeaders.Add(strLine);
                }
                else
                {
                    // Data rows must split into exactly five pipe-delimited fields: subnet name,
                    // subnet ID, feed stream with branch, maximum capacity and units. Any other
                    // count throws into the catch below.
                    myTokens = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    if (myTokens.Count != 5)
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(5, (int)m_nStreamNum, strLine);

                    // In Merge mode no item is built; values go straight into the existing entry.
                    if (mode == Mode.Load)
                        myReportItem = new ResultsFeedStreamReportItem();

                    //deal with tokenizing the string and gathering the feed stream location
                    myTokens2 = Utils.ExtractDelimitedStrings(myTokens[2], ',', false, false);
                    if (mode == Mode.Load)
                        myReportItem.strFeedStream = myTokens2[0];
                    // The part after the comma is the dictionary key; e.g. a third column of
                    // "StreamA,3" stores "StreamA" as the feed stream and uses "3" as the key.
                    m_strBranchNumberKey = myTokens2[1];
                    if (mode == Mode.Merge)
                    {   //for merging tests if the secondary condition exists already - in other words, if the report changes row sizes a new row will appear, which we can't account for!
                        if (!m_dictResultsFeedStreamReportItem.ContainsKey(m_strBranchNumberKey))
                            throw new Exception(string.Format("Error in FeedStreamReport::ProcessLine - The key '{0}' doesn't exist in the main dictionary.", m_strBranchNumberKey));
                    }

                    //now either load up or merge depending on the running mode
                    for (int i = 0; i < myTokens.Count; i++)
                    {
                        strToken = myTokens[i];

                        // Column 2 has no case because it was split above; column 3 is the only
                        // one merged, and every other column is copied on load and ignored on
                        // merge.
                        switch (i)
                        {
                            case 0:  //basically just assign the item for later storage; we aren't actually merging anything here at all, since our identification key is the first identified cell)
                                if (mode == Mode.Load)
                                    myReportItem.strSubnetName = strToken;
                                break;
                            case 1:
                                if (mode == Mode.Load)
                                    myReportItem.strSubnetId = strToken;
                                break;
                            case 3:
                                // Load parses the capacity; Merge passes the stored value, this
                                // row's value and both simulation counts to
                                // MergeMethods.MeanCalculation and stores the result back in the
                                // entry.
                                if (mode == Mode.Load)
                                    myReportItem.dMaximumCapacity = Utils.FastParseDouble(strToken);
                                else
                                    m_dictResultsFeedStreamReportItem[m_strBranchNumberKey].dMaximumCapacity = MergeMethods.MeanCalculation(m_dictResultsFeedStreamReportItem[m_strBranchNumberKey].dMaximumCapacity, Utils.FastParseDouble(myTokens[3]), preMergeSims, postMergeSims);
                                break;
                            case 4:
                                if (mode == Mode.Load)
                                    myReportItem.strUnits = strToken;
                                break;
                            default:
                                break;
                        }
                    }

                    //push the new loaded item into the dictionary (load mode only)
                    if (mode == Mode.Load)
                    {
                        // A repeated branch key on load is rejected rather than overwritten, so
                        // each key maps to one row of the loaded file.
                        if (m_dictResultsFeedStreamReportItem.ContainsKey(m_strBranchNumberKey))
                            throw new Exception(string.Format("Error in FeedStreamReport::ProcessLine - Received duplicate key '{0}' when Loading initial file!", m_strBranchNumberKey));
                        m_dictResultsFeedStreamReportItem.Add(m_strBranchNumberKey, new ResultsFeedStreamReportItem());
                        m_dictResultsFeedStreamReportItem[m_strBranchNumberKey] = myReportItem;
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    Trace.WriteLine(e.Message + e.StackTrace);
                // A failing line stores nothing in Load mode, because the item is only added after
                // every column has been read.
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Writes the stored headers and then one fixed-width row per entry. An exception is traced
        /// and ends the export partway through.
        /// </summary>
        override public void Export(System.IO.StreamWriter swOutfile)
        {
            string strAvgProductionCapacityTemp = "";
            string myOutputString = "";

            try
            {
                foreach (string strLine in m_strListHeaders)
                {
                    // No space is inserted after the tag here because header lines keep their own
                    // original text.
                    myOutputString = String.Format(" 318:{0}", strLine);
                    swOutfile.WriteLine(myOutputString);
                }

                foreach (string strBranchNumberKey in m_dictResultsFeedStreamReportItem.Keys)
                {
                    // The capacity goes through Utils.SafeString with format F2 before being
                    // right-aligned in 12 characters.
                    strAvgProductionCapacityTemp = Utils.SafeString(m_dictResultsFeedStreamReportItem[strBranchNumberKey].dMaximumCapacity, 6, "F2");
                    // Rebuilds the five-column layout: the feed stream and branch key are rejoined
                    // with a comma, names are left-aligned in 40 characters, and the ID and branch
                    // are right-aligned in 4 and 3.
                    swOutfile.WriteLine(" 318: {0,-40}|{1,4} | {2,-40},{3,3}|{4,12}   |{5,-9}", m_dictResultsFeedStreamReportItem[strBranchNumberKey].strSubnetName,
                                                                                               m_dictResultsFeedStreamReportItem[strBranchNumberKey].strSubnetId,
                                                                                               m_dictResultsFeedStreamReportItem[strBranchNumberKey].strFeedStream,
                                                                                               strBranchNumberKey,
                                                                                               strAvgProductionCapacityTemp,
                                                                                               m_dictResultsFeedStreamReportItem[strBranchNumberKey].strUnits);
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

/*
 * Merges the equal priority mix report from several simulation result streams into one copy.
 * ResultsEqualPriorityMixReport.ProcessLine first reads a stream in Create mode and builds a
 * two-level structure: subnetwork id, then sequence number, with a
 * ResultsEqualPriorityMixSubnetworkItem at each leaf. Later streams are read in Merge mode, and
 * only their amount per day and blend ratio are folded into the existing leaves through
 * MergeMethods.MeanCalculation. Header lines are kept only from the Create pass. Export writes
 * those headers and then every row, each line prefixed with ' 328:'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace SimResultsMerge
{
    /// <summary>
    /// Groups all rows of one subnetwork. The subnet name is stored once here, and each row sits in
    /// dictEqualPriorityMixReport under the sequence number taken from the fourth pipe-separated
    /// field.
    /// </summary>
    public class ResultsEqualPriorityMixReportItem
    {

        // destination members

        public string strSubnetName
        {
            get { return m_strSubnetName; }
            set { m_strSubnetName = value; }
        }

        // dictionary of dictEqualPriorityMixReport's with keys of strSequenceNumber
        public Dictionary<string, ResultsEqualPriorityMixSubnetworkItem> dictEqualPriorityMixReport;

        protected string m_strSubnetName = "";


        /// <summary>
        /// Creating the inner dictionary in the constructor lets ProcessLine add and index rows
        /// without a null check.
        /// </summary>
        public ResultsEqualPriorityMixReportItem()
        {
            dictEqualPriorityMixReport = new Dictionary<string, ResultsEqualPriorityMixSubnetworkItem>();
        }
    }

    /// <summary>
    /// One row under a subnetwork. The feed branch and priority are text copied during the Create
    /// pass only; the amount per day and blend ratio are the numbers that Merge averages.
    /// </summary>
    public class ResultsEqualPriorityMixSubnetworkItem
    {

        // destination members

        public string strFeedBranch
        {
            get { return m_strFeedBranch; }
            set { m_strFeedBranch = value; }
        }

        public string strPriority
        {
            get { return m_strPriority; }
            set { m_strPriority = value; }
        }

        protected double m_dAmountPerDay;
        public double dAmountPerDay
        {
            get { return m_dAmountPerDay; }
            set { m_dAmountPerDay = value; }
        }

        protected double m_dBlendRatio;
        public double dBlendRatio
        {
            get { return m_dBlendRatio; }
            set { m_dBlendRatio = value; }
        }


        protected string m_strFeedBranch = "";
        protected string m_strPriority = "";

    }


    public class ResultsEqualPriorityMixReport : BaseStream
    {

        /////////////////////////////////////////////////////////////////////////////////////////////////

        // members

        // the DICTIONARY for ALL the data is:
        protected Dictionary<string, ResultsEqualPriorityMixReportItem> m_dictEqualPriorityMixReportItem;

        /// <summary>
        /// Every title, rule, column heading and blank line from the Create stream, in arrival
        /// order. Export writes all of them before any data row.
        /// </summary>
        protected List<string> m_strListHeaders;

        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eEqualPriorityMixReport;
        /// <summary>
        /// The last non-empty id seen, kept across calls. Lines must arrive in stream order,
        /// because a row with an empty id column attaches to whichever subnetwork this field still
        /// names.
        /// </summary>
        protected string m_strSubnetIdKey = "";


        /////////////////////////////////////////////////////////////////////////////////////////////////

        // methods

        public ResultsEqualPriorityMixReport()
        {
            // Only the two collections are created here. A failure is traced when error tracing is
            // switched on and is otherwise ignored.
            try
            {

                m_dictEqualPriorityMixReportItem = new Dictionary<string, ResultsEqualPriorityMixReportItem>();
                m_strListHeaders = new List<string>();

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


        /// <summary>
        /// Returns false when any step throws, after tracing the error. The exception is not
        /// rethrown, so callers learn of a bad line only through the return value. Create builds
        /// new entries; the other mode updates entries that already exist.
        /// </summary>
        public override bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            bool ret_val = true;
            string strThisSequence = "";

            ResultsEqualPriorityMixSubnetworkItem destination_item = null;

            List<string> strListFields = null;
            string strVal = "";

            // nRemainder is the number of simulations already merged minus the runs in the stream
            // now being read, and nNumerator is that stream's run count. With 10 merged and 4 in
            // this stream they are 6 and 4. Both are passed unchanged to every MeanCalculation
            // below.
            int nRemainder = MainForm.Global_nCurrentMergedSimulations
                              - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nNumerator = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                // A line counts as header text if it contains any of these fixed fragments
                // anywhere, or is empty. Such lines never reach the field parsing, so a blank line
                // never raises a field count error.
                if (strLine.IndexOf("     Equal Priority Mix Report") != -1
                    || strLine.IndexOf("     =========================") != -1
                    || strLine.IndexOf("                 SubNet                   |") != -1
                    || strLine.IndexOf("                  ID                      |") != -1
                    || strLine.IndexOf(" -----------------------------------------|") != -1
                    || strLine == "")
                {
                    // the header and the trailing separator line - 
                    // if headers - these can ONLY come from the MASTER stream
                    if (mode == Mode.Create)
                    {
                        // Lines from Merge streams are dropped here, so the output holds one copy
                        // of the headers.
                        m_strListHeaders.Add(strLine);
                    }
                }
                else
                {
                    // Data rows are split on '|'. The switch below reads them as seven fields:
                    // name, id, feed branch, sequence, priority, amount per day and blend ratio.
                    strListFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    if (strListFields.Count != 7)
                    {
                        // The expected count, this stream's number and the raw line are passed on.
                        // An exception raised from here lands in the catch below and makes the
                        // method return false.
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(7, (int)m_nStreamNum, strLine);
                    }

                    // only get the subnetwork ID when it exists
                    if (strListFields[1] != "")
                    {
                        // Kept in the field so that following rows with an empty id column attach
                        // to this subnetwork.
                        m_strSubnetIdKey = strListFields[1];
                        // add subnetwork if it is not there
                        if (!m_dictEqualPriorityMixReportItem.ContainsKey(m_strSubnetIdKey))
                        {
                            // The subnetwork entry is created here in either mode, before the
                            // sequence dictionary is used further down.
                            m_dictEqualPriorityMixReportItem.Add(m_strSubnetIdKey, new ResultsEqualPriorityMixReportItem());
                        }

                        // set the subnetwork name
                        m_dictEqualPriorityMixReportItem[m_strSubnetIdKey].strSubnetName = strListFields[0];

                        if (mode == Mode.Merge
                            && !m_dictEqualPriorityMixReportItem.ContainsKey(m_strSubnetIdKey))
                        {
                            throw (new Exception(string.Format("Error in EqualPriorityMixReport::ProcessLine - The primary key '{0}' doesn't exist in the main dictionary.",
                                                                m_strSubnetIdKey)));
                        }
                    }

                    // Only Create needs a fresh row object. In Merge destination_item stays null
                    // and is never touched, because the text fields are skipped and the numbers go
                    // straight to the stored row.
                    if (mode == Mode.Create)
                    {
                        destination_item = new ResultsEqualPriorityMixSubnetworkItem();
                    }


                    // The sequence number from the fourth field is the inner key. In Merge the
                    // stored row for this subnetwork and sequence must already exist; otherwise
                    // the dictionary lookup throws and the line returns false.
                    strThisSequence = strListFields[3];
                    // The loop starts at field 2 because name and id were handled above. Field 3
                    // is used only as the key, so it falls through to the default branch.
                    for (int nFieldCoutner = 2; nFieldCoutner < strListFields.Count; ++nFieldCoutner)
                    {
                        strVal = strListFields[nFieldCoutner];
                        switch (nFieldCoutner)
                        {
                            case 2:     // strFeedBranch
                                // Text fields come once from the Create stream and are left
                                // unchanged by later streams. Inside the loop, continue simply
                                // moves on to the next field.
                                if (mode != Mode.Create)
                                {
                                    continue;
                                }
                                destination_item.strFeedBranch = strVal;
                                break;
                            case 4:     // strPriority
                                if (mode != Mode.Create)
                                {
                                    continue;
                                }
                                destination_item.strPriority = strVal;
                                break;
                            case 5:     // dAmountPerDay
                                if (mode == Mode.Create)
                                {
                                    destination_item.dAmountPerDay = Utils.FastParseDouble(strVal);
                                }
                                else
                                {
                                    // Folds this stream's value into the stored one, using the run
                                    // counts computed at the top.
                                    m_dictEqualPriorityMixReportItem[m_strSubnetIdKey].
                                        dictEqualPriorityMixReport[strThisSequence].dAmountPerDay =
                                        MergeMethods.MeanCalculation(m_dictEqualPriorityMixReportItem[m_strSubnetIdKey].
                                                                        dictEqualPriorityMixReport[strThisSequence].dAmountPerDay,
                                                                        Utils.FastParseDouble(strVal),
                                                                        nRemainder, nNumerator);
                                }
                                break;
                            case 6:     // dBlendRatio
                                if (mode == Mode.Create)
                                {
                                    destination_item.dBlendRatio = Utils.FastParseDouble(strVal);
                                }
                                else
                                {
                                    m_dictEqualPriorityMixReportItem[m_strSubnetIdKey].
                                        dictEqualPriorityMixReport[strThisSequence].dBlendRatio =
                                        MergeMethods.MeanCalculation(m_dictEqualPriorityMixReportItem[m_strSubnetIdKey].
                                                                        dictEqualPriorityMixReport[strThisSequence].dBlendRatio,
                                                                        Utils.FastParseDouble(strVal),
                                                                        nRemainder, nNumerator);
                                }
                                break;
                            default:
                                // no default actions
                                continue;
                        }
                    }
                    // finally add this processed item to the all important dictionary
                    if (mode == Mode.Create)
                    {
                        // very nested dictionaries
                        // add this product if not there already
                        if (!m_dictEqualPriorityMixReportItem[m_strSubnetIdKey].dictEqualPriorityMixReport.ContainsKey(strThisSequence))
                        {
                            // In Create a repeated sequence number under the same subnetwork
                            // replaces the earlier row instead of adding a second one. The empty
                            // placeholder added here is replaced on the very next step.
                            m_dictEqualPriorityMixReportItem[m_strSubnetIdKey].dictEqualPriorityMixReport.Add(strThisSequence, new ResultsEqualPriorityMixSubnetworkItem());
                        }
                        // and update it
                        m_dictEqualPriorityMixReportItem[m_strSubnetIdKey].dictEqualPriorityMixReport[strThisSequence] = destination_item;
                    }
                }

            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
                ret_val = false;
            }

            return ret_val;
        }



        public override void Export(StreamWriter swOutfile)
        {
            bool bDone = false;
            string strLine = "";
            string strAmount = "";
            string strBlendRatio = "";

            try
            {
                // write out headers
                foreach (string strThisHeader in m_strListHeaders)
                {
                    // Each stored line gets the ' 328:' prefix. The headers are written as one
                    // block ahead of all data, wherever they appeared in the input.
                    strLine = " 328:" + strThisHeader;
                    swOutfile.WriteLine(strLine);
                }
                // output data
                foreach (string strThisSubnet in m_dictEqualPriorityMixReportItem.Keys)
                {
                    // Reset for each subnetwork so only its first row prints the name and id.
                    // Later rows leave those two columns blank, matching the layout that
                    // ProcessLine reads.
                    bDone = false;
                    foreach (string strThisSeq in m_dictEqualPriorityMixReportItem[strThisSubnet].dictEqualPriorityMixReport.Keys)
                    {
                        // Amount per day is written with four decimals and blend ratio with two,
                        // both via Utils.SafeString.
                        strAmount = Utils.SafeString(m_dictEqualPriorityMixReportItem[strThisSubnet].dictEqualPriorityMixReport[strThisSeq].dAmountPerDay, 6, "F4");
                        strBlendRatio = Utils.SafeString(m_dictEqualPriorityMixReportItem[strThisSubnet].dictEqualPriorityMixReport[strThisSeq].dBlendRatio, 6, "F2");
                        if (!bDone)
                        {
                            // first row of the subnetwork carries its name and id
                            swOutfile.WriteLine(" 328: {0,-41}|{1,3}| {2,-41}|{3,4} |{4,4} |{5,13} |{6,7}",
                                                        m_dictEqualPriorityMixReportItem[strThisSubnet].strSubnetName,
                                                        strThisSubnet,
                                                        m_dictEqualPriorityMixReportItem[strThisSubnet].dictEqualPriorityMixReport[strThisSeq].strFeedBranch,
                                                        strThisSeq,
                                                        m_dictEqualPriorityMixReportItem[strThisSubnet].dictEqualPriorityMixReport[strThisSeq].strPriority,
                                                        strAmount,
                                                        strBlendRatio);
                            bDone = true;
                        }
                        else
                        {
                            swOutfile.WriteLine(" 328: {0,-41}|{1,3}| {2,-41}|{3,4} |{4,4} |{5,13} |{6,7}",
                                                        "", "",
                                                        m_dictEqualPriorityMixReportItem[strThisSubnet].dictEqualPriorityMixReport[strThisSeq].strFeedBranch,
                                                        strThisSeq,
                                                        m_dictEqualPriorityMixReportItem[strThisSubnet].dictEqualPriorityMixReport[strThisSeq].strPriority,
                                                        strAmount,
                                                        strBlendRatio);
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                // Errors are traced and swallowed. A failure part way through leaves the lines
                // already written in the file.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }
    }    
}

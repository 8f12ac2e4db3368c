/*
 * Merges the ullage report from several simulation streams, keeping one item per subnetwork id
 * with design capacity, normal capacity and ullage per day. In Create mode, ProcessLine stores
 * header lines and builds each item from a seven-field pipe-separated row. In Merge mode it
 * requires the id to exist already, and it folds the three numbers into the stored item with
 * MergeMethods.MeanCalculation while leaving the text columns unchanged. Export writes the saved
 * headers and then one row per item, each prefixed with ' 325:'.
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
    /// One report row. The subnetwork id is the dictionary key, so it is not stored in the item
    /// itself.
    /// </summary>
    public class ResultsUllageReportItem
    {

        // destination members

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

        protected double m_dDesignCapacity;
        public double dDesignCapacity
        {
            get { return m_dDesignCapacity; }
            set { m_dDesignCapacity = value; }
        }

        public string strUnits
        {
            get { return m_strUnits; }
            set { m_strUnits = value; }
        }

        protected double m_dNormalCapacity;
        public double dNormalCapacity
        {
            get { return m_dNormalCapacity; }
            set { m_dNormalCapacity = value; }
        }

        protected double m_dUllagePerDay;
        public double dUllagePerDay
        {
            get { return m_dUllagePerDay; }
            set { m_dUllagePerDay = value; }
        }

        protected string m_strSubnetName = "";
        protected string m_strSequenceNumber = "";
        protected string m_strUnits = "";

    }


    public class ResultsUllageReport : BaseStream
    {

        /////////////////////////////////////////////////////////////////////////////////////////////////

        // members

        // the DICTIONARY for ALL the data is:
        protected Dictionary<string, ResultsUllageReportItem> m_dictResultsUllageReportItem;

        /// <summary>
        /// Title, rule, column heading and blank lines from the Create stream, in arrival order.
        /// </summary>
        protected List<string> m_strListHeaders;

        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eUllageReport;
        /// <summary>
        /// The last non-empty id seen, kept across calls. A row with an empty id column is stored
        /// or merged under it.
        /// </summary>
        protected string m_strSubnetIdKey = "";


        /////////////////////////////////////////////////////////////////////////////////////////////////

        // methods

        public ResultsUllageReport()
        {
            try
            {

                m_dictResultsUllageReportItem = new Dictionary<string, ResultsUllageReportItem>();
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
        /// Returns false after tracing when any step throws; the exception is not rethrown. Create
        /// builds items and the other mode averages into existing ones.
        /// </summary>
        public override bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
            bool ret_val = true;

            ResultsUllageReportItem destination_item = null;

            List<string> strListFields = null;
            string strVal = "";

            // The same run counts as in the other reports: merged simulations minus this stream's
            // runs, and this stream's runs. With 10 and 4 they are 6 and 4.
            int nRemainder = MainForm.Global_nCurrentMergedSimulations
                              - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nNumerator = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

            try
            {
                // Matching is by substring anywhere in the line. Any line with one of these
                // fragments, or an empty line, is header text and is never parsed as data.
                if (strLine.IndexOf("Ullage Report") != -1
                    || strLine.IndexOf("Sbn|") != -1
                    || strLine.IndexOf("-------") != -1
                    || strLine.IndexOf("========") != -1
                    || strLine.IndexOf("ID|") != -1
                    || strLine == "")
                {
                    // the header and the trailing separator line - 
                    // if headers - these can ONLY come from the MASTER stream
                    if (mode == Mode.Create)
                    {
                        m_strListHeaders.Add(strLine);
                    }
                }
                else
                {
                    strListFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    // A data row must split into seven fields: name, id, sequence number, design
                    // capacity, units, normal capacity and ullage per day.
                    if (strListFields.Count != 7)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(7, (int)m_nStreamNum, strLine);
                    }

                    // only get the subnetwork ID when it exists
                    if (strListFields[1] != "")
                    {
                        m_strSubnetIdKey = strListFields[1];
                        // In Merge an id not seen during the Create pass is an error, caught below
                        // so the line returns false. The Create stream therefore fixes the set of
                        // subnetworks.
                        if (mode == Mode.Merge
                            && !m_dictResultsUllageReportItem.ContainsKey(m_strSubnetIdKey))
                        {
                            throw (new Exception(string.Format("Error in ResultsUllageReport::ProcessLine - The primary key '{0}' doesn't exist in the main dictionary.",
                                                                m_strSubnetIdKey)));
                        }
                    }
                    // A new item is built in both modes but is stored only in Create; in Merge its
                    // fields go unused.
                    destination_item = new ResultsUllageReportItem();
                    for (int nFieldCoutner = 0; nFieldCoutner < strListFields.Count; ++nFieldCoutner)
                    {
                        strVal = strListFields[nFieldCoutner];
                        switch (nFieldCoutner)
                        {
                            // Text columns are taken from the Create stream only; continue just
                            // moves on to the next field.
                            case 0:     // strSubnetName
                                if (mode != Mode.Create)
                                {
                                    continue;
                                }
                                destination_item.strSubnetName = strVal;
                                break;
                            case 2:     // strSequenceNumber
                                if (mode != Mode.Create)
                                {
                                    continue;
                                }
                                destination_item.strSequenceNumber = strVal;
                                break;
                            // In Merge each number updates the item stored under the current key
                            // directly.
                            case 3:     // dDesignCapacity
                                if (mode == Mode.Create)
                                {
                                    destination_item.dDesignCapacity = Utils.FastParseDouble(strVal);
                                }
                                else
                                {
                                    m_dictResultsUllageReportItem[m_strSubnetIdKey].dDesignCapacity =
                                        MergeMethods.MeanCalculation(m_dictResultsUllageReportItem[m_strSubnetIdKey].dDesignCapacity,
                                                                        Utils.FastParseDouble(strVal),
                                                                        nRemainder, nNumerator);
                                }
                                break;
                            case 4:     // strUnits
                                if (mode != Mode.Create)
                                {
                                    continue;
                                }
                                destination_item.strUnits = strVal;
                                break;
                            case 5:     // dNormalCapacity
                                if (mode == Mode.Create)
                                {
                                    destination_item.dNormalCapacity = Utils.FastParseDouble(strVal);
                                }
                                else
                                {
                                    m_dictResultsUllageReportItem[m_strSubnetIdKey].dNormalCapacity =
                                        MergeMethods.MeanCalculation(m_dictResultsUllageReportItem[m_strSubnetIdKey].dNormalCapacity,
                                                                        Utils.FastParseDouble(strVal),
                                                                        nRemainder, nNumerator);
                                }
                                break;
                            case 6:     // dUllagePerDay
                                if (mode == Mode.Create)
                                {
                                    destination_item.dUllagePerDay = Utils.FastParseDouble(strVal);
                                }
                                else
                                {
                                    m_dictResultsUllageReportItem[m_strSubnetIdKey].dUllagePerDay =
                                        MergeMethods.MeanCalculation(m_dictResultsUllageReportItem[m_strSubnetIdKey].dUllagePerDay,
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
                    if (!m_dictResultsUllageReportItem.ContainsKey(m_strSubnetIdKey))
                    {
                        m_dictResultsUllageReportItem.Add(m_strSubnetIdKey, new ResultsUllageReportItem());
                    }

                    if (mode == Mode.Create)
                    {
                        // There is one item per key. A row with an empty id column replaces the
                        // item of the previous id, and a repeated id replaces its earlier row.
                        m_dictResultsUllageReportItem[m_strSubnetIdKey] = destination_item;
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
            string strLine = "";
            string strDesignCap = "";
            string strNormalCap = "";
            string strUllage = "";

            try
            {
                // write out headers
                foreach (string strThisHeader in m_strListHeaders)
                {
                    // All saved header lines are written as one block with the ' 325:' prefix
                    // before any data.
                    strLine = " 325:" + strThisHeader;
                    swOutfile.WriteLine(strLine);
                }
                // output data
                foreach (string strThisKey in m_dictResultsUllageReportItem.Keys)
                {
                    // All three numbers are written with one decimal place.
                    strDesignCap = Utils.SafeString(m_dictResultsUllageReportItem[strThisKey].dDesignCapacity, 6, "F1");
                    strNormalCap = Utils.SafeString(m_dictResultsUllageReportItem[strThisKey].dNormalCapacity, 6, "F1");
                    strUllage = Utils.SafeString(m_dictResultsUllageReportItem[strThisKey].dUllagePerDay, 6, "F1");
                    // The key is written back into the id column, between the name and the
                    // sequence number.
                    swOutfile.WriteLine(" 325: {0,-40}|{1,3}|{2,3}|{3,12} | {4,-10} |{5,12} |{6,12}",
                                                m_dictResultsUllageReportItem[strThisKey].strSubnetName,
                                                strThisKey,
                                                m_dictResultsUllageReportItem[strThisKey].strSequenceNumber,
                                                strDesignCap,
                                                m_dictResultsUllageReportItem[strThisKey].strUnits,
                                                strNormalCap,
                                                strUllage);
                }


            }
            catch (Exception exc)
            {
                // Errors are traced and swallowed. Lines already written stay in the file.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
            }
        }
    }
}

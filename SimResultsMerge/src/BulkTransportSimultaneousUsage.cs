/*
 * Reads the lines of stream 341, which hold a percentage of time for each subnetwork and number in
 * use, and writes them back as one merged table. ProcessLine is called once per line. In
 * MERGE_NO_ACCUMULATOR mode it keeps the header lines and builds one list of rows per subnetwork
 * key. In the other mode it averages each new percentage into the row already stored under the
 * same subnetwork key and position. That first pass must therefore come before any other call, and
 * Export then writes the kept headers and the stored rows, each with the " 341:" prefix.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SimStreams;

namespace SimResultsMerge
{
    /// <summary>
	/// Stats for stream 341.
	/// </summary>
	public class ResultsBulkTransportSimultaneousUsageItem
	{
        protected string m_strBulkTransportRef = "";
        protected int m_iSubnetworkID = 0;
        protected int m_iNumberInUse = 0;
        protected double m_dPercentageTimeInUse = 0;

        /// <summary>
        /// BerthRef is backed by m_strBulkTransportRef and holds the first field of a row; Export
        /// prints it only for the first row of each subnetwork.
        /// </summary>
        public string BerthRef { get { return m_strBulkTransportRef; } set { m_strBulkTransportRef = value; } }
        public int SubnetworkID { get { return m_iSubnetworkID; } set { m_iSubnetworkID = value; } }
        /// <summary>
        /// In accumulate mode this parsed value becomes the list index of the row to update; Export
        /// prints the list position rather than this value.
        /// </summary>
        public int NumberInUse { get { return m_iNumberInUse; } set { m_iNumberInUse = value; } }
        public double PercentageTimeInUse { get { return m_dPercentageTimeInUse; } set { m_dPercentageTimeInUse = value; } }

    }

    class ResultsBulkTransportSimultaneousUsage : BaseStream
    {
        #region Data Members

        /// <summary>
        /// Rows are grouped by subnetwork number, and each list keeps the order in which the first
        /// pass read them. Position i is therefore expected to match a number in use of i in later
        /// files.
        /// </summary>
        protected Dictionary<int, List<ResultsBulkTransportSimultaneousUsageItem>> m_dictBulkTransportSimultaneousUsageItems;
        protected bool m_bLoaded;
        /// <summary>
        /// Key of the most recent row with a non-empty subnetwork field; rows whose field is blank
        /// keep this key and join that subnetwork's list.
        /// </summary>
        protected int m_iCurrentKey;

        protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eBulkTransportSimultaneousUsage;
        /// <summary>
        /// Filled only in MERGE_NO_ACCUMULATOR mode, so header lines from later files are not
        /// repeated.
        /// </summary>
        protected List<String> m_strListHeaders = new List<String>();

        #endregion

        ///<summary>
        /// Actual constructor, used during runtime.
        ///</summary>
        public ResultsBulkTransportSimultaneousUsage()
        {
            try
            {
                m_dictBulkTransportSimultaneousUsageItems = new Dictionary<int, List<ResultsBulkTransportSimultaneousUsageItem>>();
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        
        public override bool ProcessLine( string strLine, Mode mode )
        {
            bool bReturn = true;
            List<string> strListFields = null;
            string strField = "";

            ResultsBulkTransportSimultaneousUsageItem usageItem = null;
            // these next 2 are used to modify the current record
            int nNumberOfPreviousSimulationRuns = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nSimulationsInThisRun = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            
            try
            {
                // Empty, title, column-heading and rule lines carry no data, so they are only kept
                // as headers.
                if ( strLine.Equals("") || strLine.IndexOf("=================================") != -1 || strLine.IndexOf("BULK TRANSPORT SIMULTANEOUS USAGE") != -1 ||
                    strLine.IndexOf("| SbN ") != -1 || strLine.IndexOf(" -----------------------------------------") != -1)
                {
                    if ( mode == Mode.MERGE_NO_ACCUMULATOR )
                    
                    m_strListHeaders.Add( strLine );

                }

                else
                {
                    strListFields = Utils.ExtractDelimitedStrings( strLine, '|', false, true );
                    // A data row must split into exactly four '|'-separated fields; a mismatch is
                    // passed to CustomExceptions with the expected count and the stream number.
                    if ( 4 != strListFields.Count )
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException( 4, (int) m_nStreamNum, strLine);
                    }

                    // In accumulate mode this item is filled but never stored; only the existing
                    // row is updated.
                    usageItem = new ResultsBulkTransportSimultaneousUsageItem();
                
                    int iNumberInUse = 0;
                    
                    for ( int i=0; i<strListFields.Count; i++ )
                    {
                        strField = strListFields[ i ];
                        switch( i )
                        {
                            case 0:
                                usageItem.BerthRef = strField;
                                break;
                            case 1:
                                // A blank subnetwork field leaves SubnetworkID at 0 and
                                // m_iCurrentKey unchanged.
                                if (strField == "")
                                    break;
                                usageItem.SubnetworkID = Utils.FastParseInt(strField);
                                m_iCurrentKey = usageItem.SubnetworkID;
                                break;
                            case 2:
                                usageItem.NumberInUse = Utils.FastParseInt(strField);
                                iNumberInUse = usageItem.NumberInUse;
                                break;
                            case 3:
                                if (mode == Mode.MERGE_NO_ACCUMULATOR)
                                {
                                    usageItem.PercentageTimeInUse = Utils.FastParseDouble(strField);
                                }
                                else // MERGE_COLLECT_TO_FILE_HANDLES
                                {
                                    // Finds the row stored for the current subnetwork at position
                                    // NumberInUse. If the first file had no such key or position,
                                    // the indexer throws, the catch logs it and ProcessLine
                                    // returns false.
                                    m_dictBulkTransportSimultaneousUsageItems[m_iCurrentKey][iNumberInUse].PercentageTimeInUse = MergeMethods.MeanCalculation(m_dictBulkTransportSimultaneousUsageItems[m_iCurrentKey][iNumberInUse].PercentageTimeInUse, Utils.FastParseDouble(strField), nNumberOfPreviousSimulationRuns, nSimulationsInThisRun); 
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    // Only the first pass stores rows, creating a subnetwork's list the first time
                    // that key appears.
                    if (mode == Mode.MERGE_NO_ACCUMULATOR)
                    {
                            if (!(m_dictBulkTransportSimultaneousUsageItems.ContainsKey(m_iCurrentKey)))
                            {
                                m_dictBulkTransportSimultaneousUsageItems.Add(m_iCurrentKey, new List<ResultsBulkTransportSimultaneousUsageItem>());
                            }
                            m_dictBulkTransportSimultaneousUsageItems[m_iCurrentKey].Add(usageItem);
                    }
                }

            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                // Parse and lookup failures are traced only when the switch has error tracing on,
                // and the caller sees false.
                bReturn = false;
            }
            return bReturn;
        }

        public override void Export(StreamWriter swOutfile)
        {
            try
            {
                foreach (string strHeader in m_strListHeaders)
                {
                    // Headers are written in the order they were read, each with the stream
                    // prefix.
                    swOutfile.WriteLine(" 341:" + strHeader );

                }

                foreach (int iSubnetNumber in m_dictBulkTransportSimultaneousUsageItems.Keys)
                {
                    for (int i = 0; i < m_dictBulkTransportSimultaneousUsageItems[iSubnetNumber].Count; i++)
                    {

                        // Only the first row of a subnetwork prints the berth ref and subnet
                        // number; the rows after it leave both columns blank.
                        string smBerthRef = (i == 0) ? m_dictBulkTransportSimultaneousUsageItems[iSubnetNumber][i].BerthRef : "";
                        string smSubnetNumber = (i == 0) ? iSubnetNumber.ToString() : "";
                        // The number-in-use column comes from the list position, not the stored
                        // NumberInUse.
                        string smNumInUse = i.ToString();
                        // The percentage is formatted with two decimals at width 6 before being
                        // padded into its column.
                        string smPercInUse = Utils.SafeString(m_dictBulkTransportSimultaneousUsageItems[iSubnetNumber][i].PercentageTimeInUse, 6, "F2");

                        swOutfile.WriteLine(" 341: {0, -40} | {1, 3} |   {2, 4}   |    {3, 6}",
                                                smBerthRef,
                                                smSubnetNumber,
                                                smNumInUse,
                                                smPercInUse);


                    }


                }
            }
            catch (Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }
    }
}

/*
 * Reads the feed stream report and inserts one ResultsFeedStreamReport row per pipe-delimited data
 * line. InterpretSimulatorDataLine is fed the report one line at a time and builds the insert
 * command on first use. It ignores everything up to the dashed separator. For each data line it
 * resolves the source node and the feed stream to tag/reference pairs, parses capacity and units,
 * and executes the insert. Lines after the separator that contain no '|' are skipped.
 */
using System;
using System.Data.OleDb;

using System.Diagnostics;

using Syvenor;

namespace CYLATRO.SimulatorManager
{
    public class ResultsFeedStreamReport : ResultsBase
    {
        /// <summary>
        /// Set once the dashed separator is seen and never cleared, so each instance handles one
        /// report.
        /// </summary>
        protected bool m_bDataStarted;

        public ResultsFeedStreamReport()
        {
            m_nStreamNum = SimStreams.Nums.eFeedStreamReport;
            
        } // Constructor

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            // OleDb matches parameters by position, so the Add calls must follow the VALUES order;
            // the parser fills them by index 0 to 5.
            m_dbCommand.CommandText = 
              "INSERT INTO ResultsFeedStreamReport " +
              "([NodeTag],[NodeRef],[FeedStreamTag], [FeedStreamRef]" +
              ",[MaxCapacity], [Units])" +
              "VALUES " +
              "(@NodeTag,@NodeRef,@FeedStreamTag,@FeedStreamRef, @MaxCapacity, @Units)";

            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@FeedStreamTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@FeedStreamRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@MaxCapacity", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Units", OleDbType.BSTR);

            m_dbCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, 
            int? nStreamNum = null)
        {
            bool bSuccess = true;
            string strField="";
            StringArrayList alFields = null;
            int nNodeRef = 0;
            int tagNode = 0;
            int nBranchRef = 0;
            int tagBranch = 0;
            float fMaxCapacity = 0;
            string strUnits="";
            string strBranchRef = "";
            string strDescription = "";

            try
            {
                // Built on the first line passed in, not in the constructor.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!m_bDataStarted)
                {
                    // The separator line only switches to data mode; it is not parsed itself.
                    m_bDataStarted = (strLine.IndexOf("----------------")==-1) ? false : true;
                }
                else
                {
                    if (strLine.IndexOf('|')!=-1)
                    {
                        alFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        // Data lines must have exactly five fields; a wrong count is handed to the
                        // field-count exception helper, and anything thrown is caught below,
                        // returning false.
                        if (alFields.Count != 5)
                        {
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(5, 
                                (int)m_nStreamNum, strLine);
                        }

                        for (int i = 0; i < alFields.Count; i++)
                        {
                            strField = alFields[i];
                            if (i == 0)
                            {
                                // 'To Subnet'- Note: this is technically different from the 'NodeRef'
                                // column, which is supposed to represent the source Node of the 
                                // feed stream, and not the destination Subnet.  However, at this 
                                // time (9/20/2010) it is not possible to manually enter a feedstream
                                // directly into a Subnet.  In any event, we ignore this column and
                                // instead use the 'NodeRef' column which will always provide a
                                // Node and not a Subnet, since a Subnet cannot be the source of a 
                                // feedstream, only a destination.
                            }
                            else if (i == 1)
                            {
                                // The tag is reset to 0 so that an unresolved node reference is
                                // stored with tag 0 alongside the parsed reference.
                                nNodeRef = Utils.FastParseInt(strField);

                                tagNode = 0;
                                RetrieveSubnetTagFromReference(nNodeRef,
                                    ref tagNode);
                            }
                            else if (i == 2)
                            {
                                // The stream field is split at a comma, and the output written to
                                // strDescription is what gets parsed as the branch reference. If
                                // the split reports failure, both the branch tag and the reference
                                // stay 0.
                                if (Utils.ExtractSeparatedValues(strField, ",",
                                    ref strBranchRef, ref strDescription, true))
                                {
                                    nBranchRef = Utils.FastParseInt(strDescription);

                                    tagBranch = 0;
                                    RetrieveTagFromReference(nBranchRef, 
                                        HierTypeConstants.kHIERTYPE_BRANCH, 
                                        ref tagBranch);
                                }
                            }
                            else if (i == 3)
                            {
                                // Capacity goes into a Single column as a single-precision float;
                                // units are stored as the extracted field text.
                                fMaxCapacity = Utils.FastParseFloat(strField);
                            }
                            else if (i == 4)
                            {
                                strUnits = strField;
                            }
                        }

                        // Values are set by index, which ties this block to the Add order in
                        // PrepareDBCommand.
                        m_dbCommand.Parameters[0].Value = tagNode;
                        m_dbCommand.Parameters[1].Value = nNodeRef;
                        m_dbCommand.Parameters[2].Value = tagBranch;
                        m_dbCommand.Parameters[3].Value = nBranchRef;
                        m_dbCommand.Parameters[4].Value = fMaxCapacity;
                        m_dbCommand.Parameters[5].Value = strUnits;

                        m_dbCommand.ExecuteNonQuery();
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

    } // ResultsFeedStreamReport
}

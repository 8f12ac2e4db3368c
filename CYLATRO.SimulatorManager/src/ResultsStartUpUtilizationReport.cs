/*
 * Parses the start-up utilization report, a '|'-separated table of 14 fields, into a node table
 * and two child tables, one for feedstock blends and one for distributions. Lines are skipped up
 * to a dash rule; after that, each line containing '|' is walked column by column. Columns 1 and 2
 * set the parent node and its sequence number in fields that carry over to later lines. Columns 4
 * to 7 make a blend row, column 8 makes the node's utilization row, and columns 10, 12 and 13 make
 * a distribution row. Fields 3, 9 and 11 have no case, so their text is not stored.
 */
using System;
using System.Linq;
using System.Data.OleDb;
using System.Diagnostics;  // Used for the WriteLine method

namespace CYLATRO.SimulatorManager
{
    //****************************************************************************
    //****************************************************************************
    public class ResultsStartUpUtilizationReport : ResultsBase {

        /// <summary>
        /// Set by the first line containing the dash rule; lines up to and including it are
        /// skipped.
        /// </summary>
        protected bool m_bDataStarted;
        /// <summary>
        /// Extra commands owned by this class, created in PrepareDBCommand and released in Dispose.
        /// </summary>
        protected OleDbCommand m_dbBlendDataCommand;
        protected OleDbCommand m_dbDistDataCommand;
        /// <summary>
        /// Parent node tag, sequence and reference from the last non-blank columns 1 and 2. A line
        /// with those columns blank reuses these values.
        /// </summary>
        protected int m_tagParentNode;
        protected int m_nParenSeqNum;
        protected int m_nParentNodeRef;
       
        public ResultsStartUpUtilizationReport()
        {
            // The stream number is also passed to the field-count exception.
            m_nStreamNum = SimStreams.Nums.eStartUpUtilizationReport;          
        }

        public override void Dispose()
        {
            // The base cleanup runs first. Each extra command is then disposed and nulled, so a
            // repeat call skips it.
            base.Dispose();

            if (null != m_dbBlendDataCommand)
            {
                m_dbBlendDataCommand.Dispose();
                m_dbBlendDataCommand = null;
            }

            if (null != m_dbDistDataCommand)
            {
                m_dbDistDataCommand.Dispose();
                m_dbDistDataCommand = null;
            }
        }

        //****************************************************************************
        //********
        //******** protected PrepareDBCommand 
        //******** 
        //****************************************************************************
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            
            // Node rows are written at column 8, with parameters by position: tag, reference,
            // sequence, utilization.
            m_dbCommand.CommandText = "INSERT INTO ResultsStartUpUtilizationReport ([NodeTag], [NodeRef],[SequenceNumber],[Utilization]) VALUES (@NodeTag, @NodeRef, @SequenceNumber , @Utilization)";
            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@SequenceNumber", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Utilization", OleDbType.Single);
            m_dbCommand.Prepare();



            // The blend and distribution commands take the manager's connection and transaction as
            // they stand at setup.
            m_dbBlendDataCommand = new OleDbCommand();
            m_dbBlendDataCommand.Connection = m_Manager.DBConnection;
            m_dbBlendDataCommand.Transaction = m_Manager.DBTransaction;

            // Filled at column 7: parent tag, feed tag and reference from column 4, amount from
            // column 5, units from column 6, and mix ratio from column 7.
            m_dbBlendDataCommand.CommandText = "INSERT INTO ResultsStartUpUtilizationReportBlend ([ParentNodeTag], [FeedstockBlendTag], [FeedstockBlendRef], [Amount], [Units], [MixRatio]) VALUES (@ParentNodeTag, @FeedstockBlendTag, @FeedstockBlendRef, @Amount, @Units, @MixRatio)";
            m_dbBlendDataCommand.Parameters.Add("@ParentNodeTag", OleDbType.Integer);
            m_dbBlendDataCommand.Parameters.Add("@FeedstockBlendTag", OleDbType.Integer);
            m_dbBlendDataCommand.Parameters.Add("@FeedstockBlendRef", OleDbType.Integer);
            m_dbBlendDataCommand.Parameters.Add("@Amount", OleDbType.Single);
            m_dbBlendDataCommand.Parameters.Add("@Units", OleDbType.BSTR);
            m_dbBlendDataCommand.Parameters.Add("@MixRatio", OleDbType.Single);

            m_dbBlendDataCommand.Prepare();


            m_dbDistDataCommand = new OleDbCommand();
            m_dbDistDataCommand.Connection = m_Manager.DBConnection;
            m_dbDistDataCommand.Transaction = m_Manager.DBTransaction;

            // Filled at column 13: stream tag and reference from column 10, node tag and reference
            // from column 12, and the amount from column 13.
            m_dbDistDataCommand.CommandText = "INSERT INTO ResultsStartUpUtilizationReportDistribution ([ParentNodeTag], [DistributionStreamTag], [DistributionStreamRef], [DistributionNodeTag], [DistributionNodeRef], [Amount]) VALUES (@ParentNodeTag, @DistributionStreamTag, @DistributionStreamRef, @DistributionNodeTag, @DistributionNodeRef, @Amount)";
            m_dbDistDataCommand.Parameters.Add("@ParentNodeTag", OleDbType.Integer);
            m_dbDistDataCommand.Parameters.Add("@DistributionStreamTag", OleDbType.Integer);
            m_dbDistDataCommand.Parameters.Add("@DistributionStreamRef", OleDbType.Integer);
            m_dbDistDataCommand.Parameters.Add("@DistributionNodeTag", OleDbType.Integer);
            m_dbDistDataCommand.Parameters.Add("@DistributionNodeRef", OleDbType.Integer);
            m_dbDistDataCommand.Parameters.Add("@Amount", OleDbType.Single);

            m_dbDistDataCommand.Prepare();
        }

        //****************************************************************************
        //********
        //******** public InterpreteSimulatorDataLine 
        //******** 
        //****************************************************************************
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            // Returns false only when an exception is caught. Rows inserted for earlier columns of
            // the failing line stay in place.
            bool bRetVal = true;
         
            const string kstrSeperator = "|";
            StringArrayList arr = null;

            string strValue = "";
            int nNodeRef = 0;
            int nNodeOrigSeq = 0;
            int nTag = 0;
            int nFeedStrRef = 0;
            int nFeedSourceTag = 0;

            int nDistStreamRef = 0;
            int nDistStreamTag = 0;

            int nDistNodeRef = 0;
            int nDistNodeTag = 0;

            // Holds the blend amount from column 5 and is later overwritten by the distribution
            // amount at column 13. The blend insert at column 7 runs first, so it still gets the
            // column 5 value.
            float fConnectionAmt = 0;
            
            float fFeedTonnage = 0;
            float fMixRatio = 0;

            // Starts empty on each call, so a blend row on a line with a blank column 6 stores an
            // empty units string.
            string strActualUnits = "";
            
            

            // These are field indexes used as case labels. Read them by number: 4 is the feed
            // stream reference, 5 the amount, 6 the units, and 7 the mix ratio, which triggers the
            // blend insert.
            const int FEED_TONNAGE = 4;
            const int FEED_UNIT = 5;
            const int FEED_RATIO = 6;
            const int FEEDBACK_BLEND_DATA_ENTRY_DONE = 7;

            // By number: 10 is the distribution stream reference, 12 the distribution node
            // reference, and 13 the distribution amount, which triggers the insert.
            const int DIST_NODE_TAG = 10;
            const int DIST_NODE_REF = 12;
            const int DIST_DATA_ENTRY_DONE = 13;


             

            try
            {
                if (m_dbCommand == null)
                {
                    // The command is built on the first line passed in; the same call also creates
                    // the blend and distribution commands.
                    PrepareDBCommand();
                }

                if (!m_bDataStarted)
                {
                    //--Skip the header lines of section--//
                    m_bDataStarted = (strLine.IndexOf("----------------") != -1);
                }

                //--Extract and process data line only if there is '|' seperator--//
                else if (-1 != strLine.IndexOf('|'))
                {
                    // After the dash rule, lines without '|' are ignored. This split must give
                    // exactly 14 fields, or the line fails.
                    arr = Utils.ExtractDelimitedStrings(strLine, kstrSeperator[0], false, true);

                    // Field 0 is never read by the loop; fields 1 to 13 are the columns handled
                    // below.
                    if (arr.Count != 14)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(14, (int)m_nStreamNum, strLine);
                    }

               
                    //--Extract data value(s) and assign it to local variable--//
                    for (int i = 1; i < arr.Count; i++)
                    {
                        strValue = arr[i];

                        // For example, a line with column 1 = 7, column 2 = 2 and column 8 = 0.85
                        // stores node 7 and sequence 2, and then at column 8 inserts (tag of 7, 7,
                        // 2, 0.85). A next line with those columns blank and columns 10, 12 and 13
                        // filled adds a distribution row under node 7.
                        switch (i)
                        {

                            case 1:

                                //Validate the string value. If it is empty skip.
                                if (String.IsNullOrWhiteSpace(arr[i])) continue;
                                nNodeRef = Utils.FastParseInt(strValue);

                                nTag = 0;
                                // The tag is reset to 0 before the subnet lookup; the lookup
                                // result is not checked.
                                RetrieveSubnetTagFromReference(nNodeRef, ref nTag);
                                m_tagParentNode = nTag;
                                m_nParentNodeRef = nNodeRef;
                                continue;

                            case 2:
                                
                                if (String.IsNullOrWhiteSpace(arr[i])) continue;

                                nNodeOrigSeq = Utils.FastParseInt(strValue);
                                // Kept in a field so that a utilization value on a later line
                                // reuses it.
                                m_nParenSeqNum = nNodeOrigSeq;

                                continue;


                            case FEED_TONNAGE:
                           
                                if (String.IsNullOrWhiteSpace(arr[i])) continue; 
                                // The feed stream reference is looked up as a branch; the lookup
                                // result does not change what follows.
                                nFeedStrRef = Utils.FastParseInt(strValue);
                                nFeedSourceTag = 0;

                                //Get the feed source tag,and also act as the parent branch ID for blend feed
                                if (RetrieveTagFromReference(nFeedStrRef, Syvenor.HierTypeConstants.kHIERTYPE_BRANCH, ref nFeedSourceTag))
                                {

                                    //do nothing
                                }
                                continue;

                            case FEED_UNIT:
                                if (String.IsNullOrWhiteSpace(arr[i])) continue;
                                // Parsed as the blend amount, not the units.
                                fConnectionAmt = Utils.FastParseFloat(strValue);
                                continue;

                            case FEED_RATIO:

                                
                                if (String.IsNullOrWhiteSpace(arr[i])) continue;
                                // The raw cell text is stored as the units; it is not parsed.
                                strActualUnits = strValue;
                                continue;

                            case FEEDBACK_BLEND_DATA_ENTRY_DONE:
                                if (String.IsNullOrWhiteSpace(arr[i])) continue;
                                fMixRatio = Utils.FastParseFloat(strValue);
                                // A blend row is written whenever column 7 is non-blank. Any of
                                // columns 4 to 6 left blank on this line is written as 0 or as an
                                // empty string.
                                m_dbBlendDataCommand.Parameters[0].Value = m_tagParentNode;
                                m_dbBlendDataCommand.Parameters[1].Value = nFeedSourceTag; 
                                m_dbBlendDataCommand.Parameters[2].Value = nFeedStrRef; 
                                m_dbBlendDataCommand.Parameters[3].Value = fConnectionAmt;
                                m_dbBlendDataCommand.Parameters[4].Value = strActualUnits;
                                m_dbBlendDataCommand.Parameters[5].Value = fMixRatio;


                                m_dbBlendDataCommand.ExecuteNonQuery();
                                continue;

                            case 8:
                             
                                if (String.IsNullOrWhiteSpace(arr[i])) continue;
                                fFeedTonnage = Utils.FastParseFloat(strValue);

                               

                                // The utilization row takes the node and the sequence from the
                                // fields, so they may come from an earlier line.
                                m_dbCommand.Parameters[0].Value = m_tagParentNode;
                                m_dbCommand.Parameters[1].Value = m_nParentNodeRef;
                                m_dbCommand.Parameters[2].Value = m_nParenSeqNum;
                                m_dbCommand.Parameters[3].Value = fFeedTonnage;


                                m_dbCommand.ExecuteNonQuery();

                                continue;
                         

                            case DIST_NODE_TAG:

                                if (String.IsNullOrWhiteSpace(arr[i]) || String.IsNullOrWhiteSpace(arr[i])) continue;

                                // The distribution stream reference, looked up as a branch.
                                nDistStreamRef = Utils.FastParseInt(strValue);

                                nDistStreamTag = 0;
                                if (RetrieveTagFromReference(nDistStreamRef, Syvenor.HierTypeConstants.kHIERTYPE_BRANCH, ref nDistStreamTag))
                                {

                                }

                                continue;

                            case DIST_NODE_REF:

                                if (String.IsNullOrWhiteSpace(arr[i])) continue;
                                // The distribution node reference, looked up as a subnet.
                                nDistNodeRef = Utils.FastParseInt(strValue);

                                nDistNodeTag = 0;
                                if (RetrieveSubnetTagFromReference(nDistNodeRef, ref nDistNodeTag))
                                {

                                }

                                continue;


                            case DIST_DATA_ENTRY_DONE:

                                if (String.IsNullOrWhiteSpace(arr[i])) continue;
                                fConnectionAmt = Utils.FastParseFloat(strValue);

                                // Written only when column 13 is non-blank. The stream and node
                                // values come from columns 10 and 12 of this same line, or are 0
                                // if those columns are blank.
                                m_dbDistDataCommand.Parameters[0].Value = m_tagParentNode;
                                m_dbDistDataCommand.Parameters[1].Value = nDistStreamTag;
                                m_dbDistDataCommand.Parameters[2].Value = nDistStreamRef;
                                m_dbDistDataCommand.Parameters[3].Value = nDistNodeTag;
                                m_dbDistDataCommand.Parameters[4].Value = nDistNodeRef;
                                m_dbDistDataCommand.Parameters[5].Value = fConnectionAmt;


                                m_dbDistDataCommand.ExecuteNonQuery();
                                continue;

                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    // Errors reach the trace only when the error level is on; otherwise the false
                    // return is the only sign of failure.
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                bRetVal = false;
            }
            return (bRetVal);
        }

    }
}

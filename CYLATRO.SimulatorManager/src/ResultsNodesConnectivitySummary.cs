/*
 * Parses the nodes connectivity summary section, a '|'-separated table, and spreads each line over
 * four insert commands: node rows, feeds, products, and the destinations of those products.
 * Columns are read left to right. A non-blank column 1 sets the parent node, which is kept in
 * fields, so later lines with column 1 blank attach their feeds, products and destinations to the
 * same node. Column 2 writes the node row, column 5 writes a feed row from columns 3 to 5, column
 * 7 writes a product row from columns 6 and 7, and column 8 writes a destination row tied to the
 * last product seen. All four commands are created on the first line and released in Dispose.
 */
using System;
using System.Linq;
using System.Data.OleDb;
using System.Diagnostics;  // Used for the WriteLine method

namespace CYLATRO.SimulatorManager
{
    //****************************************************************************
    //****************************************************************************
    public class ResultsNodesConnectivitySummary : ResultsBase {

        /// <summary>
        /// Set by the first line containing the dash rule; lines up to and including it are
        /// skipped.
        /// </summary>
        protected bool m_bDataStarted;
        /// <summary>
        /// Extra commands owned by this class; they are created in PrepareDBCommand, then disposed
        /// and nulled in Dispose.
        /// </summary>
        protected OleDbCommand m_dbFeedDataCommand;
        protected OleDbCommand m_dbProductDataCommand;
        protected OleDbCommand m_dbProdDestDataCommand;
        /// <summary>
        /// Tag and reference of the parent node from the last non-blank column 1. They outlive a
        /// single line, so continuation lines attach to that node.
        /// </summary>
        protected int m_tagParentNode;
        protected int m_nParentNodeRef;
        /// <summary>
        /// Tag and reference from the last non-blank column 6. Each destination row is filed under
        /// this product until another column 6 value arrives.
        /// </summary>
        protected int m_tagParentProductNode;
        protected int m_nParentProductNodeRef;
       
        public ResultsNodesConnectivitySummary()
        {
            m_nStreamNum = SimStreams.Nums.eNodesConnectivitySummary;          
        }

        public override void Dispose()
        {
            // The base cleanup runs first. Each extra command is then disposed and nulled, so a
            // repeat call skips it.
            base.Dispose();

            if (null != m_dbFeedDataCommand)
            {
                m_dbFeedDataCommand.Dispose();
                m_dbFeedDataCommand = null;
            }

            if (null != m_dbProductDataCommand)
            {
                m_dbProductDataCommand.Dispose();
                m_dbProductDataCommand = null;
            }

            if (null != m_dbProdDestDataCommand)
            {
                m_dbProdDestDataCommand.Dispose();
                m_dbProdDestDataCommand = null;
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

            {
        

            // Node rows are filled by position (tag, reference, sequence) when column 2 is read.
            m_dbCommand.CommandText = "INSERT INTO ResultsNodesConnectivitySummary ([NodeTag], [NodeRef],[SequenceNumber]) VALUES (@NodeTag, @NodeRef, @SequenceNumber)";
            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@SequenceNumber", OleDbType.Integer);

            m_dbCommand.Prepare();

            // Each extra command takes the manager's connection and transaction as they stand at
            // setup; this class does not refresh them later.
            m_dbFeedDataCommand = new OleDbCommand();
            m_dbFeedDataCommand.Connection = m_Manager.DBConnection;
            m_dbFeedDataCommand.Transaction = m_Manager.DBTransaction;
            // Feed rows, filled at column 5 in the order of this column list.
            m_dbFeedDataCommand.CommandText = "INSERT INTO ResultsNodesConnectivitySummaryFeed ([ParentNodeTag], [FeedStreamTag], [FeedStreamRef], [FeedSourceTag], [FeedSourceRef], [FeedPriority]) VALUES (@ParentNodeTag, @FeedStreamTag, @FeedStreamRef, @FeedSourceTag, @FeedSourceRef , @FeedPriority)";
            m_dbFeedDataCommand.Parameters.Add("@ParentNodeTag", OleDbType.Integer);
            m_dbFeedDataCommand.Parameters.Add("@FeedStreamTag", OleDbType.Integer);
            m_dbFeedDataCommand.Parameters.Add("@FeedStreamRef", OleDbType.Integer);
            m_dbFeedDataCommand.Parameters.Add("@FeedSourceTag", OleDbType.Integer);
            m_dbFeedDataCommand.Parameters.Add("@FeedSourceRef", OleDbType.Integer);
            m_dbFeedDataCommand.Parameters.Add("@FeedPriority", OleDbType.Integer);
            m_dbFeedDataCommand.Prepare();


            m_dbProductDataCommand = new OleDbCommand();
            m_dbProductDataCommand.Connection = m_Manager.DBConnection;
            m_dbProductDataCommand.Transaction = m_Manager.DBTransaction;
            // Product rows; Yield is a Single to match the float parsed from column 7.
            m_dbProductDataCommand.CommandText = "INSERT INTO ResultsNodesConnectivitySummaryProduct ([ParentNodeTag], [ProductTag], [ProductRef], [Yield]) VALUES (@ParentNodeTag, @ProductTag, @ProductRef, @Yield)";
            m_dbProductDataCommand.Parameters.Add("@ParentNodeTag", OleDbType.Integer);
            m_dbProductDataCommand.Parameters.Add("@ProductTag", OleDbType.Integer);
            m_dbProductDataCommand.Parameters.Add("@ProductRef", OleDbType.Integer);
            m_dbProductDataCommand.Parameters.Add("@Yield", OleDbType.Single);
            m_dbProductDataCommand.Prepare();

            
            m_dbProdDestDataCommand = new OleDbCommand();
            m_dbProdDestDataCommand.Connection = m_Manager.DBConnection;
            m_dbProdDestDataCommand.Transaction = m_Manager.DBTransaction;
            // Destination rows. ExternalDestination holds the raw column 8 text when that text
            // does not parse as a bracketed node, and an empty string otherwise.
            m_dbProdDestDataCommand.CommandText = "INSERT INTO ResultsNodesConnectivitySummaryProductDest ([ParentNodeTag], [ParentProductTag], [DestinationTag], [DestinationRef] , [ExternalDestination]) VALUES (@ParentNodeTag, @ParentProductTag, @DestinationTag, @DestinationRef, @ExternalDestination)";
            m_dbProdDestDataCommand.Parameters.Add("@ParentNodeTag", OleDbType.Integer);
            m_dbProdDestDataCommand.Parameters.Add("@ParentProductTag", OleDbType.Integer);
            m_dbProdDestDataCommand.Parameters.Add("@DestinationTag", OleDbType.Integer);
            m_dbProdDestDataCommand.Parameters.Add("@DestinationRef", OleDbType.Integer);
            m_dbProdDestDataCommand.Parameters.Add("@ExternalDestination", OleDbType.BSTR);
            m_dbProductDataCommand.Prepare();
            }
        }

        //****************************************************************************
        //********
        //******** public InterpreteSimulatorDataLine 
        //******** 
        //****************************************************************************
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            // Returns false only when an exception is caught. Rows already inserted for earlier
            // columns of the failing line are not removed here.
            bool bRetVal = true;
         
            const string kstrSeperator = "|";
            StringArrayList arr = null;

            string strValue = "";
            // These locals start at 0 on each call, so a feed or product row built on a line with
            // blank source columns carries zeros for those values.
            int nNodeRef = 0;
            int nNodeOrigSeq = 0;
            int nStreamRef = 0;
            int nTag = 0;
            int nFeedStreamTag = 0;
            int nFeedNodeTag = 0;
            int nFeedNodeRef = 0;
            int nFeedPriority = 0;

            int nAdjacentNodeTag = 0;
            int nAdjNodeRef = 0;

            float fProductYield = 0;

            int nProductNodeTag = 0;
            int nProductNodeRef = 0;

            string strDestination;

            try
            {
                // The command is built on the first line passed in; the same call also creates the
                // three extra commands.
                if (m_dbCommand == null)
                {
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
                    // exactly 9 fields, or the line fails.
                    arr = Utils.ExtractDelimitedStrings(strLine, kstrSeperator[0], false, true);

                    // Field 0 is never read by the loop; fields 1 to 8 are the columns handled
                    // below.
                    if (arr.Count != 9)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(9, (int)m_nStreamNum, strLine);
                    }

                    //--Extract data value(s) and assign it to local variable--//
                    for (int i = 1; i < arr.Count; i++)
                    {
                        strValue = arr[i];

                        // For example, a line with column 1 = 12 and column 2 = 3 looks up the tag
                        // for node 12, stores it, and then inserts the node row (tag, 12, 3). A
                        // following line with columns 1 and 2 blank and columns 3 to 5 filled
                        // inserts a feed row under node 12.
                        switch (i)
                        {

                            case 1:

                                //Validate the string value. If it is empty skip.
                                if (String.IsNullOrWhiteSpace(arr[i])) continue;
                                nNodeRef = Utils.FastParseInt(strValue);

                                // The tag is reset to 0 before the subnet lookup, so no value from
                                // an earlier column or line is passed in.
                                nTag = 0;
                                RetrieveSubnetTagFromReference(nNodeRef, ref nTag);
                                // Stored in fields so that later columns and later lines use this
                                // node.
                                m_tagParentNode = nTag;
                                m_nParentNodeRef = nNodeRef;
                                continue;

                            case 2:
                                
                                if (String.IsNullOrWhiteSpace(arr[i])) continue;

                                nNodeOrigSeq = Utils.FastParseInt(strValue);

                                // Each non-blank column 2 inserts one node row for the current
                                // parent node.
                                m_dbCommand.Parameters[0].Value = m_tagParentNode;
                                m_dbCommand.Parameters[1].Value = m_nParentNodeRef;
                                m_dbCommand.Parameters[2].Value = nNodeOrigSeq;

                                m_dbCommand.ExecuteNonQuery();

                                continue;

                            case 3:
                             
                                if (String.IsNullOrWhiteSpace(arr[i])) continue;

                                nStreamRef = Utils.FastParseInt(strValue); ;
                                nFeedStreamTag = 0;

                                string strTemp = " ";
                                strTemp = arr[i];
                                // The cell is split into a stream tag and a reference, and the
                                // branch lookup then sets the tag from that reference. A failed
                                // lookup only ends this column and keeps the values already set.
                                ExtractBracketedStreamTagAndRef(strTemp, out nFeedStreamTag, out nStreamRef);
                                if (!RetrieveTagFromReference(nStreamRef, Syvenor.HierTypeConstants.kHIERTYPE_BRANCH, ref nFeedStreamTag))
                                {
                                    continue;
                                }
                                continue;

                            case 4:
    
                                if (String.IsNullOrWhiteSpace(arr[i])) continue;

                                nFeedNodeRef = Utils.FastParseInt(strValue);
                                nFeedNodeTag = 0;


                                string strTemp1 = " ";
                                strTemp1 = arr[i];
                                // The feed source node follows the same pattern, but uses the
                                // subnet lookup instead of the branch lookup.
                                ExtractBracketedNodeTagAndRef(strTemp1, out nFeedNodeTag, out nFeedNodeRef);
                                if (!RetrieveSubnetTagFromReference(nFeedNodeRef, ref nFeedNodeTag))
                                {
                                    continue;
                                }


                                continue;

                            case 5:
                              
                                if (String.IsNullOrWhiteSpace(arr[i])) continue;

                                nFeedPriority = Utils.FastParseInt(strValue);

                               

                                // The feed row is written only when column 5 is non-blank. It
                                // takes columns 3 and 4 from this same line, because those values
                                // are locals.
                                m_dbFeedDataCommand.Parameters[0].Value = m_tagParentNode;
                                m_dbFeedDataCommand.Parameters[1].Value = nFeedStreamTag;
                                m_dbFeedDataCommand.Parameters[2].Value = nStreamRef;
                                m_dbFeedDataCommand.Parameters[3].Value = nFeedNodeTag;
                                m_dbFeedDataCommand.Parameters[4].Value = nFeedNodeRef;
                                m_dbFeedDataCommand.Parameters[5].Value = nFeedPriority;


                                m_dbFeedDataCommand.ExecuteNonQuery();

                                continue;
                            case 6:
                                
                                if (String.IsNullOrWhiteSpace(arr[i])) continue;

                                nAdjNodeRef = Utils.FastParseInt(strValue);
                                nAdjacentNodeTag = 0;


                                string strTempVal = " ";
                                strTempVal = arr[i];
                                // The product is looked up as a branch, like the feed stream in
                                // column 3; the lookup result is not checked.
                                ExtractBracketedStreamTagAndRef(strTempVal, out nAdjacentNodeTag, out nAdjNodeRef);
                                RetrieveTagFromReference(nAdjNodeRef, Syvenor.HierTypeConstants.kHIERTYPE_BRANCH, ref nAdjacentNodeTag);
                                // Kept in fields so that destination rows on later lines attach to
                                // this product.
                                m_tagParentProductNode = nAdjacentNodeTag;
                                m_nParentProductNodeRef = nAdjNodeRef;

                                continue;
                            case 7:
                                
                                if (String.IsNullOrWhiteSpace(arr[i])) continue;

                                fProductYield = Utils.FastParseFloat(strValue);

                                // Product rows take the parent node from the fields, but the
                                // product values from this line only.
                                m_dbProductDataCommand.Parameters[0].Value = m_tagParentNode;
                                m_dbProductDataCommand.Parameters[1].Value = nAdjacentNodeTag;
                                m_dbProductDataCommand.Parameters[2].Value = nAdjNodeRef;
                                m_dbProductDataCommand.Parameters[3].Value = fProductYield;


                                m_dbProductDataCommand.ExecuteNonQuery();


                                continue;
                            case 8:
                                

                                if (String.IsNullOrWhiteSpace(arr[i])) continue;

                                nProductNodeRef = Utils.FastParseInt(strValue);
                                
                                nProductNodeTag = 0;


                                string strTemp2 = " ";
                                strTemp2 = arr[i];
                                // When the cell does not parse as a bracketed node, its text is
                                // kept as an external destination, and the tag and reference are
                                // whatever the parser returned through its out parameters.
                                if (!ExtractBracketedNodeTagAndRef(strTemp2, out nProductNodeTag, out nProductNodeRef))
                                {
                                    strDestination = strTemp2;
                                }
                                else
                                {
                                    strDestination = "";
                                    RetrieveSubnetTagFromReference(nProductNodeRef, ref nProductNodeTag);
                                }




                                // The destination is filed under the current parent node and under
                                // the last product from column 6, which may come from an earlier
                                // line.
                                m_dbProdDestDataCommand.Parameters[0].Value = m_tagParentNode;
                                m_dbProdDestDataCommand.Parameters[1].Value = m_tagParentProductNode;
                                m_dbProdDestDataCommand.Parameters[2].Value = nProductNodeTag;
                                m_dbProdDestDataCommand.Parameters[3].Value = nProductNodeRef;
                                m_dbProdDestDataCommand.Parameters[4].Value = strDestination;


                                m_dbProdDestDataCommand.ExecuteNonQuery();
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

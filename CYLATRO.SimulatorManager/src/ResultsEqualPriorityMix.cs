/*
 * Records equal-priority mix results in two tables: ResultsEqualPriorityMix gets one row per node
 * line and ResultsEqualPriorityMixFeed gets one row per feed line. After a dashed separator, each
 * line containing '|' must split into seven fields. A non-empty second field starts a new node,
 * which is inserted at once and remembered in m_tagParentNode. Every such line then writes a feed
 * row under the most recent node, so lines with a blank node column inherit the node above them.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
    public class ResultsEqualPriorityMix : ResultsBase
    {
        // private data

        protected bool m_bDataStarted; // set to true after discovering the header row
        /// <summary>
        /// Second prepared insert, for the feed table; it is created in PrepareDBCommand and
        /// released in Dispose.
        /// </summary>
        protected System.Data.OleDb.OleDbCommand m_dbDataCommand;

        /// <summary>
        /// Tag of the most recent node line. It is kept across calls so that following lines with a
        /// blank node column attach to it, and it is 0 until the first node line.
        /// </summary>
        protected int m_tagParentNode;


        /// <summary>
        /// default constructor
        /// </summary>
        public ResultsEqualPriorityMix()
        {
            m_nStreamNum = SimStreams.Nums.eEqualPriorityMix;
        }

        public override void Dispose()
        {
            base.Dispose();

            // The feed command exists only once PrepareDBCommand has run, hence the null check.
            // Clearing the field afterwards makes a repeated Dispose harmless.
            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            // now upate it with our specific info
            m_dbCommand.CommandText = "INSERT INTO ResultsEqualPriorityMix " +
               "([NodeTag], [NodeRef]) " +
               "VALUES (@NodeTag, @NodeRef)";
            m_dbCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", System.Data.OleDb.OleDbType.Integer);


            m_dbCommand.Prepare();

            // The feed command is built here by hand. Its connection and transaction are read from
            // m_Manager at this moment, so both must already be set when the first line arrives.
            m_dbDataCommand = new System.Data.OleDb.OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;

            // now upate it with our specific info
            m_dbDataCommand.CommandText = "INSERT INTO ResultsEqualPriorityMixFeed " +
               "([NodeTag], [FeedTag], [FeedRef], [Priority], [DailyAmount], [BlendRatio]) " +
               "VALUES (@NodeTag, @FeedTag, @FeedRef, @Priority, @DailyAmount, @BlendRatio)";
            // Positional binding: these six Add calls must match the INSERT column order and the
            // Parameters[0] to Parameters[5] assignments below.
            m_dbDataCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@FeedTag", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@FeedRef", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@Priority", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@DailyAmount", System.Data.OleDb.OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@BlendRatio", System.Data.OleDb.OleDbType.Single);


            m_dbDataCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRet = true;

            StringArrayList fields = null;

            string strToken = "";

            int nNodeTag = 0;
            int nNodeRef = 0;
            int nFeedTag = 0;
            int nFeedRef = 0;
            int nPriority = 0;
            float fDailyAmount = 0.0f;
            float fBlendRatio = 0.0f;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                // skip all lines until we see the header/separator line
                if (!m_bDataStarted)
                {
                    // The flag is never cleared in this class, so later separator lines are
                    // ignored because they have no '|'.
                    m_bDataStarted = (strLine.IndexOf("----------------") != -1);
                }
                else
                {
                    // read in line to database

                    // skip lines that do not contain '|'
                    if (-1 != strLine.IndexOf('|'))
                    {
                        // tokenize the line
                        fields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                        // verify it

                        if (fields.Count != 7)
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(7, (int)m_nStreamNum, strLine);

                        // parse the relevant columns
                        for (int ii = 1; ii < fields.Count; ii++)
                        {
                            // Fields 0 and 2 are never read: the loop starts at 1 and the switch
                            // has no case for 2.
                            strToken = fields[ii];

                            switch (ii)
                            {
                                case 1:
                                    // An empty node column marks a line under the previous node,
                                    // so only lines with a node number insert a node row. Example:
                                    // a line with node 12 followed by two lines with blank node
                                    // columns gives one node row and three feed rows, all carrying
                                    // node 12's tag.
                                    if (fields[ii] != "") // Make sure it's not a group line                         
                                    {
                                        nNodeRef = Utils.FastParseInt(strToken);
                                        nNodeTag = 0;
                                        // The lookup result is not checked. nNodeTag, and with it
                                        // m_tagParentNode, stays 0 unless the lookup sets it.
                                        RetrieveSubnetTagFromReference(nNodeRef, ref nNodeTag);

                                        m_tagParentNode = nNodeTag;

                                        m_dbCommand.Parameters[0].Value = nNodeTag;
                                        m_dbCommand.Parameters[1].Value = nNodeRef;


                                        m_dbCommand.ExecuteNonQuery();
                                    }

                                    break;

                                case 3:
                                    nFeedRef = Utils.FastParseInt(strToken);
                                    nFeedTag = 0;
                                    // The branch lookup's result is not used. nFeedTag stays 0
                                    // unless the lookup sets it, and the row is written either
                                    // way.
                                    if (RetrieveTagFromReference(nFeedRef, HierTypeConstants.kHIERTYPE_BRANCH, ref nFeedTag, false))
                                    {
                                    }

                                    break;

                                case 4:
                                    nPriority = Utils.FastParseInt(strToken);
                                    break;

                                case 5:
                                    fDailyAmount = Utils.FastParseFloat(strToken);
                                    break;

                                case 6:
                                    fBlendRatio = Utils.FastParseFloat(strToken);
                                    break;

                                default:
                                    break;
                            }
                        }

                        // The feed row takes m_tagParentNode rather than a local value, which is
                        // what links lines with a blank node column to the last node.
                        m_dbDataCommand.Parameters[0].Value = m_tagParentNode;
                        m_dbDataCommand.Parameters[1].Value = nFeedTag;
                        m_dbDataCommand.Parameters[2].Value = nFeedRef;
                        m_dbDataCommand.Parameters[3].Value = nPriority;
                        m_dbDataCommand.Parameters[4].Value = fDailyAmount;
                        m_dbDataCommand.Parameters[5].Value = fBlendRatio;

                        // This runs for every line with '|', after the node insert when there is
                        // one, so a node line also contributes one feed row.
                        m_dbDataCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Errors are written to the trace only at error level. Inserts already executed
                // for this line, such as a node row, are not undone here.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }

                bRet = false;
            }

            return bRet;
        } // end readout of the line
    };
};

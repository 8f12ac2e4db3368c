/*
 * Parses the pipe-delimited lines of the distribution material balance check output and writes two
 * rows for each data line. A node row goes to one table, and a stream row with the produced,
 * distributed and delta volumes goes to a data table. InterpretSimulatorDataLine prepares both
 * commands on the first line it sees. It resolves subnet and branch references to tags with
 * RetrieveTagFromReference. The node and stream tags are kept in fields, so a line with a blank
 * node column or no bracketed stream reference reuses values from an earlier line, and lines must
 * arrive in file order.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using Syvenor.Core;
using Syvenor.Core.Expressions;
using Syvenor.Core.Interfaces;
using Syvenor.Jemnet;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Handler for DistributionMaterialBalanceChecks.
    /// </summary>
    public class ResultsDistributionMaterialBalanceChecks : ResultsBase
    {
        /// <summary>
        /// Used only as carry-over state between lines. An empty node column reuses the last
        /// subnet.
        /// </summary>
        protected int m_nCycleNumber;

        /// <summary>
        /// OleDb command for data batches.
        /// </summary>
        protected System.Data.OleDb.OleDbCommand m_dbDataCommand = null;

        /// <summary>
        /// Holds the last parsed subnet reference. It persists across calls, so a blank node column
        /// inherits it.
        /// </summary>
        protected int m_nNodeRef;
        protected int m_ntagNode;
        /// <summary>
        /// Holds the branch tag from the last line whose stream column had a bracketed reference.
        /// It is never reset, so it can belong to an earlier stream.
        /// </summary>
        protected int m_ntagStreamBranch;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ResultsDistributionMaterialBalanceChecks()
        {
            m_nStreamNum = SimStreams.Nums.eDistributionMaterialBalanceChecks;
        }

        /// <summary>
        /// Dispose of this object.
        /// </summary>
        public override void Dispose()
        {
            // The data command is created in this class's PrepareDBCommand, so it is disposed here
            // before the base cleanup. Setting it to null prevents a second dispose.
            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// Prepare db command.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            // m_dbCommand is used straight after this call, so the base call is what creates it.
            // This override then fills it with the node insert.
            base.PrepareDBCommand();

            m_dbCommand.CommandText = "INSERT INTO ResultsDistributionMaterialBalanceChecks ([NodeTag], [NodeRef]) VALUES (@NodeTag, @NodeRef);";

            m_dbCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", System.Data.OleDb.OleDbType.Integer);

            m_dbCommand.Prepare();

            // A second command for the per-stream rows, on the manager's connection and
            // transaction.
            m_dbDataCommand = new System.Data.OleDb.OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;

            m_dbDataCommand.CommandText = "INSERT INTO ResultsDistributionMaterialBalanceChecksData ([NodeTag],[NodeRef], [StreamTag], [StreamRef],[VolProduced],[SumDistributed],[Delta])"
            + "VALUES (@NodeTag,@NodeRef, @StreamTag, @StreamRef,@VolProduced,@SumDistributed,@Delta)";

            // OleDb binds parameters by position, so this order must match the VALUES list and the
            // indexes used in WriteChildDataItems.
            m_dbDataCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@NodeRef", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@StreamTag", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@StreamRef", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@VolProduced", System.Data.OleDb.OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@SumDistributed", System.Data.OleDb.OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Delta", System.Data.OleDb.OleDbType.Single);

            m_dbDataCommand.Prepare();
        }


        /// <summary>
        /// Writes one stream row. It rethrows after tracing, so a failed insert makes
        /// InterpretSimulatorDataLine return false.
        /// </summary>
        private void WriteChildDataItems(int nNodeTag, int nNodeRef,int nStreamTag,int nStreamRef, Single fVolProduced, Single fSumDistributed, Single fDelta)
        {
            try
            {
                m_dbDataCommand.Parameters[0].Value = nNodeTag;
                m_dbDataCommand.Parameters[1].Value = nNodeRef;
                m_dbDataCommand.Parameters[2].Value = nStreamTag;
                m_dbDataCommand.Parameters[3].Value = nStreamRef;
                m_dbDataCommand.Parameters[4].Value = fVolProduced;
                m_dbDataCommand.Parameters[5].Value = fSumDistributed;
                m_dbDataCommand.Parameters[6].Value = fDelta;
                m_dbDataCommand.ExecuteNonQuery();

            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                throw;
            }
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            Boolean bSuccess = true;
            StringArrayList list = null;
            string strNode = ""; // B_1_010
            Single fVolProduced = 0;
            Single fSumDistributed = 0;
            Single fDelta = 0;


            try
            {
                // Commands are prepared lazily on the first line. PrepareDBCommand does not run
                // again while m_dbCommand stays set.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }
                strLine = strLine.Trim();
                // The column indexes used below are fixed: 1 is the node, 2 the stream, and 3 to 5
                // the produced, distributed and delta volumes.
                list = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                // Only rows with exactly 6 fields are accepted. Header rows containing "SubNet"
                // and separator rows are excluded.
                if ((list.Count == 6) && (strLine.IndexOf("SubNet") == -1) && (strLine.IndexOf("------------------") == -1))
                {
                    strNode = list[1].ToString();
                    // The volumes are parsed before both inserts. If parsing throws, nothing is
                    // written for the line.
                    fVolProduced = Utils.FastParseFloat(list[3].ToString());
                    fSumDistributed = Utils.FastParseFloat(list[4].ToString());
                    fDelta = Utils.FastParseFloat(list[5].ToString());

                    if (strNode != "")
                    {
                        // For example, a node column of "12" sets m_nNodeRef to 12 and looks up
                        // that subnet's tag into m_ntagNode.
                        m_nNodeRef = Utils.FastParseInt(strNode);
                        RetrieveTagFromReference(m_nNodeRef, Syvenor.HierTypeConstants.kHIERTYPE_SUBNET, ref m_ntagNode, false);
                    }
                    // A node row is inserted for every accepted line, even when the subnet carries
                    // over from the line before.
                    m_dbCommand.Parameters[0].Value = m_ntagNode;
                    m_dbCommand.Parameters[1].Value = m_nNodeRef;
                    m_dbCommand.ExecuteNonQuery();

                    string strStreamRef = list[2];
                    // The stream reference is the number inside parentheses in column 2. When
                    // there is no "(", streamRef is 0 but the previous stream tag is kept.
                    int startOfstreamRef = strStreamRef.IndexOf("(");
                    // For example, "Main (42)" gives start 5 and end 8. Substring(6, 2) is then
                    // "42", so streamRef is 42.
                    int endOfstreamRef = strStreamRef.IndexOf(")");
                    int streamRef = 0;
                    if(startOfstreamRef != -1)
                    {
                        // A "(" with no matching ")" makes the length negative, so Substring
                        // throws. The line is then traced and reported as failed.
                        streamRef = Utils.FastParseInt(strStreamRef.Substring(startOfstreamRef+1,endOfstreamRef-startOfstreamRef-1).Trim());
                        RetrieveTagFromReference(streamRef, Syvenor.HierTypeConstants.kHIERTYPE_BRANCH, ref m_ntagStreamBranch, false);
                    }

                    // The node row is already inserted at this point. If this insert throws, the
                    // node row remains and the line is still reported as failed.
                    WriteChildDataItems(m_ntagNode, m_nNodeRef, m_ntagStreamBranch, streamRef, fVolProduced, fSumDistributed, fDelta);
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                // Any step's exception ends up here. The line is reported as failed, but fields
                // that were already updated keep their new values.
                bSuccess = false;
            }

            return (bSuccess);
        }
    }
}

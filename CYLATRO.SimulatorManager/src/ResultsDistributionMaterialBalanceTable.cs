/*
 * Parses the pipe-delimited lines of the distribution material balance table output into parent
 * and child rows in two tables. For each accepted data line, InterpretSimulatorDataLine raises a
 * counter and writes a parent row holding the subnet and stream, using the counter as its ID. It
 * then writes a child row with the destination node and volumes, whose ParentID is the same
 * counter, and this shared value links the two rows. Subnet and stream values carry over in fields
 * when their columns are blank, so lines must arrive in file order on one handler instance.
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
    /// Handler for DistributionMaterialBalanceTable.
    /// </summary>
    public class ResultsDistributionMaterialBalanceTable : ResultsBase
    {
        protected int m_nCycleNumber;

        /// <summary>
        /// OleDb command for data batches.
        /// </summary>
        protected System.Data.OleDb.OleDbCommand m_dbDataCommand = null;

        protected int m_nNodeRef;
        /// <summary>
        /// This counter provides the ID that links each parent row to its child data row. It
        /// increases once for every accepted line and is never reset.
        /// </summary>
        protected int m_nParentIDIndexer = 0;
        protected int m_ntagNode;
        /// <summary>
        /// Holds the stream reference from the last line whose stream column was not blank.
        /// </summary>
        protected int m_nStreamRefID;
        protected int m_ntagStreamBranch;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ResultsDistributionMaterialBalanceTable()
        {
            m_nStreamNum = SimStreams.Nums.eDistributionMaterialBalanceTable;
        }

        /// <summary>
        /// Dispose of this object.
        /// </summary>
        public override void Dispose()
        {
            // The data command is created in this class's PrepareDBCommand, so it is disposed here
            // before the base cleanup.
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
            // m_dbCommand is used right after this call, so the base call creates it. This
            // override then turns it into the parent-row insert.
            base.PrepareDBCommand();

            m_dbCommand.CommandText = "INSERT INTO ResultsDistributionMaterialBalanceTable ([ID],[NodeTag], [NodeRef], [StreamTag], [StreamRef])" +
                                        "VALUES (@id,@NodeTag, @NodeRef,@StreamTag, @StreamRef)";

            // OleDb parameters are positional, so this order must match the VALUES list and the
            // indexes set in InterpretSimulatorDataLine.
            m_dbCommand.Parameters.Add("@id", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@StreamTag", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@StreamRef", System.Data.OleDb.OleDbType.Integer);

            m_dbCommand.Prepare();

            m_dbDataCommand = new System.Data.OleDb.OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;

            // Child rows point to their parent through ParentID and do not repeat the source
            // subnet or stream.
            m_dbDataCommand.CommandText = "INSERT INTO ResultsDistributionMaterialBalanceTableData"
            + "([ParentID],[DestNodeTag],[DestNodeRef],[VolProduced],[AnnualVol],[DailyVol],[DailyNormal],[Units],[DestNodeText])"
            + "VALUES (@ParentID,@DestNodeTag,@DestNodeRef,@VolProduced,@AnnualVol,@DailyVol,@DailyNormal,@Units,@DestNodeText)";

            m_dbDataCommand.Parameters.Add("@ParentID", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@DestNodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@DestNodeRef", System.Data.OleDb.OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@VolProduced", System.Data.OleDb.OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@AnnualVol", System.Data.OleDb.OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@DailyVol", System.Data.OleDb.OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@DailyNormal", System.Data.OleDb.OleDbType.Single);
            // Units and the destination text are passed as strings.
            m_dbDataCommand.Parameters.Add("@Units", System.Data.OleDb.OleDbType.BSTR);
            m_dbDataCommand.Parameters.Add("@DestNodeText", System.Data.OleDb.OleDbType.BSTR);
            m_dbDataCommand.Prepare();
        }


        /// <summary>
        /// Writes one child row. Any exception is traced and swallowed, so a parent row can be left
        /// with no child.
        /// </summary>
        private void WriteChildDataItems(int nParentID,int nNodeTag, int nNodeRef, Single fVolProduced, Single fAnnualVol, Single fDailyVol, Single fDailyNormal, string strUnits, string strDestNodeText)
        {
            try
            {
                m_dbDataCommand.Parameters[0].Value = nParentID;
                m_dbDataCommand.Parameters[1].Value = nNodeTag;
                m_dbDataCommand.Parameters[2].Value = nNodeRef;
                m_dbDataCommand.Parameters[3].Value = fVolProduced;
                m_dbDataCommand.Parameters[4].Value = fAnnualVol;
                m_dbDataCommand.Parameters[5].Value = fDailyVol;
                m_dbDataCommand.Parameters[6].Value = fDailyNormal;
                m_dbDataCommand.Parameters[7].Value = strUnits;
                m_dbDataCommand.Parameters[8].Value = strDestNodeText;
                m_dbDataCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }



        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            Boolean bSuccess = true;
            StringArrayList list = null;
            string  strNode = ""; // B_1_010
            string strDestNodeText = "";
            string strUnits = "";
            Single fVolProduced = 0;
            Single fAnnualVol = 0;
            Single fDailyVol = 0;
            Single fDailyNormal = 0;

            try
            {
                // Prepared lazily on the first line seen.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }
                strLine = strLine.Trim();
                // Data rows are read from fixed positions: 1 subnet, 3 stream, 4 destination text,
                // 5 destination reference, 6 units, and 7 to 10 volumes.
                list = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                // Only data rows with exactly 11 fields are processed. Title, separator and header
                // rows are excluded by their text.
                if ((list.Count == 11) && (strLine.IndexOf("Distribution Material Balance Table") == -1) && (strLine.IndexOf("------------------") == -1) && (strLine.IndexOf("Source") == -1) && (strLine.IndexOf("SubNetwork") == -1))
                {
                    m_nParentIDIndexer = m_nParentIDIndexer + 1;
                    strNode = list[1].ToString();
                    // An empty node column means the row continues the previous subnet, so
                    // m_nNodeRef and m_ntagNode carry over from the last row that named one.
                    if (strNode != "")
                    {
                        m_nNodeRef = Utils.FastParseInt(strNode);
                        RetrieveTagFromReference(m_nNodeRef, Syvenor.HierTypeConstants.kHIERTYPE_SUBNET, ref m_ntagNode, false);
                    }
                    // An empty stream column keeps the previous stream reference and tag in the
                    // same way.
                    if (!string.IsNullOrWhiteSpace(list[3]))
                    {
                        m_nStreamRefID = Utils.FastParseInt(list[3]);
                        RetrieveTagFromReference(m_nStreamRefID, Syvenor.HierTypeConstants.kHIERTYPE_BRANCH, ref m_ntagStreamBranch, false);
                    }


                    int destNodeRef = 0;
                    int destNodeTag = 0;
                    // A blank destination column leaves destNodeRef at 0 and takes the current
                    // subnet's tag. A non-blank 0 leaves both values at 0.
                    if (!string.IsNullOrWhiteSpace(list[5]))
                    {
                        destNodeRef = Utils.FastParseInt(list[5]);
                        // A destination reference of 0 keeps destNodeTag at 0 and skips the
                        // lookup.
                        if (destNodeRef != 0)
                        {
                            // The destination is looked up as a subnet, the same type as the
                            // source node.
                            RetrieveTagFromReference(destNodeRef, Syvenor.HierTypeConstants.kHIERTYPE_SUBNET, ref destNodeTag, false);
                        }
                    }
                    else
                    {
                        // just give it itself!
                        destNodeTag = m_ntagNode;
                    }



                    // A parent row is written for every accepted line, even when the node and
                    // stream carry over. Its ID is the current counter value.
                    m_dbCommand.Parameters[0].Value = m_nParentIDIndexer;
                    m_dbCommand.Parameters[1].Value = m_ntagNode;
                    m_dbCommand.Parameters[2].Value = m_nNodeRef;
                    m_dbCommand.Parameters[3].Value = m_ntagStreamBranch;
                    m_dbCommand.Parameters[4].Value = m_nStreamRefID;
                    m_dbCommand.ExecuteNonQuery();

                    // These values are read only after the parent row is written. If parsing
                    // throws here, a parent row is left with no child and the method returns
                    // false.
                    fVolProduced = Utils.FastParseFloat(list[7]);
                    fAnnualVol = Utils.FastParseFloat(list[8]);
                    fDailyVol = Utils.FastParseFloat(list[9]);
                    fDailyNormal = Utils.FastParseFloat(list[10]);
                    strUnits = list[6].ToString();
                    strDestNodeText = list[4].ToString();

                    // Failures here are traced but do not change this method's return value,
                    // because WriteChildDataItems handles its own exceptions.
                    WriteChildDataItems(m_nParentIDIndexer, destNodeTag, destNodeRef, fVolProduced, fAnnualVol, fDailyVol, fDailyNormal, strUnits, strDestNodeText);
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                // The line fails as a whole, but the counter increase and any field updates
                // already made are kept.
                bSuccess = false;
            }
            return (bSuccess);
        }
    }
}

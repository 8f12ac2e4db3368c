/*
 * Turns each trimmed, pipe-delimited line of the fleet utilisation stream into summary or detail
 * rows. The first call prepares both insert commands. After that, each ten-cell line that is
 * neither a header nor a separator is parsed in full and routed by the text of its first cell. The
 * group reference in m_nBTRef is kept between calls, so a detail row with empty first and second
 * cells depends on the earlier lines having been fed in order. Exceptions raised while routing a
 * line, including a failed summary insert, are traced and make it return false; detail-insert
 * errors are only traced.
 */
using Syvenor;
using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.Windows.Forms;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Parses the fleet utilisation table: "Group Stats" rows go to the summary table, other rows
    /// become per-vessel detail rows under the current group reference.
    /// </summary>
    public class ResultsBulkTransportUtilizationStatistics : ResultsBase
    {        
        protected int m_nCycleNumber;        
        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// Last group reference set, either by a "Group Stats" row or by a detail row with a
        /// non-empty first cell; it starts at 0.
        /// </summary>
        protected int m_nBTRef;

        #region constructor, destructor and properties
        public ResultsBulkTransportUtilizationStatistics()
        {
            m_nStreamNum = SimStreams.Nums.eBulkTransportUtilization;
        }
        public override void Dispose()
        {
            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
            base.Dispose();
        }
        #endregion

        #region Private methods
        protected override void PrepareDBCommand()
        {
            // Must run first, because the lines below use the m_dbCommand it leaves in place.
            base.PrepareDBCommand();            
            // The summary table has no NrInGroup or Units column, so those two cells are parsed
            // but dropped for "Group Stats" rows. The eight Add calls below must keep the order of
            // the placeholders, because OleDb binds by position.
            m_dbCommand.CommandText = "INSERT INTO ResultsBulkTransportUtilization ([BTTag],[BTRef],[NrLoads],[TotalCarried],[Utiln],[Queuing],[Idle],[OutOfService]) " +
                "VALUES (@BTTag, @BTRef,@NrLoads,@TotalCarried,@Utiln,@Queuing,@Idle,@OutOfService)";
            m_dbCommand.Parameters.Add("@BTTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@BTRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NrLoads", OleDbType.Single);
            m_dbCommand.Parameters.Add("@TotalCarried", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Utiln", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Queuing", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Idle", OleDbType.Single);
            m_dbCommand.Parameters.Add("@OutOfService", OleDbType.Single);
            m_dbCommand.Prepare();
            // Built on the manager's connection and transaction, so summary and detail rows are
            // written in the same transaction.
            m_dbDataCommand = new OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsBulkTransportUtilizationData ([BTRef], [NrInGroup], [NrLoads],[TotalCarried],[Units],[Utiln],[Queuing],[Idle],[OutOfService]) " +
                "VALUES (@BTRef,@NrInGroup,@NrLoads,@TotalCarried,@Units,@Utiln,@Queuing,@Idle,@OutOfService)";
            m_dbDataCommand.Parameters.Add("@BTRef", OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@NrInGroup", OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@NrLoads", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@TotalCarried", OleDbType.Single);
            // Units is the only text column, so it is bound as BSTR, while the rest are numeric.
            m_dbDataCommand.Parameters.Add("@Units", OleDbType.BSTR);
            m_dbDataCommand.Parameters.Add("@Utiln", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Queuing", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Idle", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@OutOfService", OleDbType.Single);
            m_dbDataCommand.Prepare();
        }
        /// <summary>
        /// Detail-row insert errors are only traced, so InterpretSimulatorDataLine still returns
        /// true for that line.
        /// </summary>
        private void WriteChildDataItems(int BTRef, int NrInGroup, float NrLoads, float TotalCarried, string Units, float Utiln, float Queuing, float Idle, float OutOfService)
        {
            try
            {
                // Indices 0 to 8 follow the order of the Add calls in PrepareDBCommand.
                m_dbDataCommand.Parameters[0].Value = BTRef;
                m_dbDataCommand.Parameters[1].Value = NrInGroup;
                m_dbDataCommand.Parameters[2].Value = NrLoads;
                m_dbDataCommand.Parameters[3].Value = TotalCarried;
                m_dbDataCommand.Parameters[4].Value = Units;
                m_dbDataCommand.Parameters[5].Value = Utiln;
                m_dbDataCommand.Parameters[6].Value = Queuing;
                m_dbDataCommand.Parameters[7].Value = Idle;
                m_dbDataCommand.Parameters[8].Value = OutOfService;
                m_dbDataCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
            }
        } 
        #endregion

        #region Inherited methods

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRetVal = true;
            StringArrayList strData = null;
            string tags = "";
            string strGroupRef = "";
            int nBTGroupTag = 0;
            int nNrInGroup = 0;
            float fNrLoads = 0.0f;
            float fTotalCarried = 0.0f;
            string strUnits = "";
            float fUtiln = 0.0f;
            float fQueuing = 0.0f;
            float fIdle = 0.0f;
            float fOutOfService = 0.0f;
            try
            {
                // PrepareDBCommand also creates m_dbDataCommand, so this one check covers both
                // commands.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }
                strLine = strLine.Trim();
                strData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                // skip lines with BT refs and bars
                if ((strData.Count == 10) && (strLine.IndexOf("Bulk Transport ref") == -1) && (strLine.IndexOf("------------------------") == -1))
                {
                    nNrInGroup = Utils.FastParseInt(strData[2]);
                    fNrLoads = Utils.FastParseFloat(strData[3]);
                    fTotalCarried = Utils.FastParseFloat(strData[4]);
                    strUnits = strData[5];
                    fUtiln = Utils.FastParseFloat(strData[6]);
                    fQueuing = Utils.FastParseFloat(strData[7]);
                    fIdle = Utils.FastParseFloat(strData[8]);
                    fOutOfService = Utils.FastParseFloat(strData[9]);

                    tags = strData[0].ToString();
                    strGroupRef = strData[1].ToString();
                    // The exact case matters: "Group Stats" writes the summary row, while the
                    // lowercase "Group stats" test below only excludes that form from the detail
                    // branch.
                    if (tags == "Group Stats")
                    {
                        // m_nBTRef persists across calls, so following rows with empty first and
                        // second cells inherit this group reference.
                        m_nBTRef = Utils.FastParseInt(strGroupRef);
                        // Looks up the tag for this reference as a subnet-type item; the result
                        // fills the BTTag column of the summary row.
                        RetrieveTagFromReference(m_nBTRef, HierTypeConstants.kHIERTYPE_SUBNET, ref nBTGroupTag, false);
                        m_dbCommand.Parameters[0].Value = nBTGroupTag;
                        m_dbCommand.Parameters[1].Value = m_nBTRef;
                        // From here, summary parameters are offset from the cells because count
                        // and units are skipped: Parameters[2] takes cell 3, and Parameters[4]
                        // takes cell 6.
                        m_dbCommand.Parameters[2].Value = fNrLoads;
                        m_dbCommand.Parameters[3].Value = fTotalCarried;
                        m_dbCommand.Parameters[4].Value = fUtiln;
                        m_dbCommand.Parameters[5].Value = fQueuing;
                        m_dbCommand.Parameters[6].Value = fIdle;
                        m_dbCommand.Parameters[7].Value = fOutOfService;
                        m_dbCommand.ExecuteNonQuery();
                    }
                    else if (!(tags == "" || tags == "Group stats"))
                    {// group number is present then write back stats and update with current group number and continue 
                        // Convert.ToInt32 throws on a non-numeric cell, unlike the other fields,
                        // which fails the line.
                        m_nBTRef = Convert.ToInt32(strData[1]);
                        // Example: cells "Group Stats", "5" set m_nBTRef to 5. A later row with a
                        // non-empty first cell and "9" in cell 1 is written under 9 and changes
                        // the reference, so the rows with empty first two cells that follow it are
                        // also written under 9.
                        WriteChildDataItems(m_nBTRef, nNrInGroup, fNrLoads, fTotalCarried, strUnits, fUtiln, fQueuing, fIdle, fOutOfService);
                    }
                    else if (tags == "" && strGroupRef == "")
                    {
                        WriteChildDataItems(m_nBTRef, nNrInGroup, fNrLoads, fTotalCarried, strUnits, fUtiln, fQueuing, fIdle, fOutOfService);
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
                // Tells the caller this line failed, for example on a non-numeric reference in a
                // detail row or a failed summary insert.
                bRetVal = false;
            }
            return bRetVal;
        }
        #endregion
    }
}

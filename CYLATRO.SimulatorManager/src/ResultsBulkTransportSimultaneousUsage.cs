/*
 * Turns each trimmed, pipe-delimited line of the simultaneous-usage stream into database rows. On
 * the first call InterpretSimulatorDataLine prepares two insert commands, one for group rows and
 * one for count/time rows. After that, each four-cell line that is neither a header nor a
 * separator is parsed; a non-empty reference cell writes a group row, and every such line writes a
 * data row keyed by the reference held in m_nBTRef. Because that field carries over between calls,
 * the lines must arrive in stream order. Errors are traced; a failed group insert makes the line
 * return false, while data-row failures do not.
 */
using Syvenor;
using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.Windows.Forms;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Parses the simultaneous-usage table: a row with a group reference starts a group, and every
    /// data row, including that one, adds a count/time pair to it.
    /// </summary>
    public class ResultsBulkTransportSimultaneousUsage : ResultsBase
    {        

        protected int m_nCycleNumber;        
        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// Group reference from the most recent line whose reference cell was non-empty; it stays
        /// the same across lines that leave that cell empty.
        /// </summary>
        protected int m_nBTRef;

        #region constructor, destructor and properties
        public ResultsBulkTransportSimultaneousUsage()
        {
            m_nStreamNum = SimStreams.Nums.eBulkTransportSimultaneousUsage;
        }
        /// <summary>
        /// Disposes the second command, which this class creates in PrepareDBCommand, before the
        /// base clean-up; nulling it makes a repeat call skip it.
        /// </summary>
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
            m_dbCommand.CommandText = "INSERT INTO ResultsBulkTransportSimultaneousUsage"+
                " ([BTTag], [BTRef]) VALUES (@BTTag, @BTRef);";
            // OleDb binds parameters by position, not by name, so the Add order must match the
            // VALUES list, and the code indexes Parameters by that order.
            m_dbCommand.Parameters.Add("@BTTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@BTRef", OleDbType.Integer);            
            m_dbCommand.Prepare();
            // Built on the manager's connection and transaction, so group rows and data rows are
            // written in the same transaction.
            m_dbDataCommand = new OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsBulkTransportSimultaneousUsageData" +
                " ([BTRef], [NrInUse], [TimeInUse])" +
                " VALUES (@BTRef, @NrInUse, @TimeInUse)";
            m_dbDataCommand.Parameters.Add("@BTRef", OleDbType.Integer);
            m_dbDataCommand.Parameters.Add("@NrInUse", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@TimeInUse", OleDbType.Single);
            // Prepared once here; each line afterwards only sets values and executes.
            m_dbDataCommand.Prepare();
        }
        /// <summary>
        /// Uses m_nBTRef as left by the last row that carried a group reference; before any such
        /// row it is 0.
        /// </summary>
        private void WriteChildDataItems(int nNrInUse, float fTimeInUse)
        {
            try
            {
                m_dbDataCommand.Parameters[0].Value = m_nBTRef;
                m_dbDataCommand.Parameters[1].Value = nNrInUse;
                m_dbDataCommand.Parameters[2].Value = fTimeInUse;                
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
            string strGroupRef = "";
            int nBTGroupTag = 0;
            int nNrInUse = 0;
            float fTimeInUse = 0.0f;
            try
            {
                // PrepareDBCommand also creates m_dbDataCommand, so checking m_dbCommand alone is
                // enough to know both commands exist.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }
                strLine = strLine.Trim();
                strData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                // skip lines with BT refs and bars
                if ((strData.Count == 4) && (strLine.IndexOf("Bulk Transport ref") == -1) && (strLine.IndexOf("------------------------") == -1))
                {
                    // Cell 0 is never read here. Example: cells "", "7", "3", "12.5" set m_nBTRef
                    // to 7, insert a group row for 7, then insert the data row (7, 3, 12.5); a
                    // following line with cells "", "", "2", "4.0" adds (7, 2, 4.0).
                    nNrInUse = Utils.FastParseInt(strData[2]);
                    fTimeInUse = Utils.FastParseFloat(strData[3]);

                    strGroupRef = strData[1].ToString();
                    if (strGroupRef != "")
                    {
                        m_nBTRef = Utils.FastParseInt(strGroupRef);
                        // Looks up the tag for this reference as a subnet-type item; the result
                        // fills the BTTag column of the group row.
                        RetrieveTagFromReference(m_nBTRef, HierTypeConstants.kHIERTYPE_SUBNET, ref nBTGroupTag, false);
                        m_dbCommand.Parameters[0].Value = nBTGroupTag;
                        m_dbCommand.Parameters[1].Value = m_nBTRef;
                        m_dbCommand.ExecuteNonQuery();
                    }
                    // Runs for the group row too, so the first count/time pair sits on the same
                    // line as the reference.
                    WriteChildDataItems(nNrInUse, fTimeInUse);
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
                // Tells the caller this line failed, including when the group insert throws.
                bRetVal = false;
            }
            return bRetVal;
        }
        #endregion
    }
}

/*
 * Collects each tank's shutdown block from simulator output, one labelled line at a time, and
 * writes one ResultsTankerShutdownData row per tank. A "Tank ref" line starts a block, taking its
 * description and zeroing the stored figures. The following labelled lines fill in the figures,
 * and the "Average nr." line stores the last figure and triggers the insert. Because the values
 * live in fields between calls, lines must arrive in block order.
 */
using CYLATRO.SimulatorManager.Exceptions;
using System;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    public class ResultsTankerShutdownSummary : ResultsBase
    {
        /// <summary>
        /// Figures of the current tank block, kept across calls until the insert. Any label missing
        /// from a block is written as 0 after the reset.
        /// </summary>
        protected float m_fAveQueuingDowntime;
        protected float m_fMinShutdownDuration;
        protected float m_fMaxShutdownDuration;
        protected float m_fAveShutdownDuration;
        protected float m_fAveNumShutdowns;
        /// <summary>
        /// Description from the latest Tank ref line. It stays empty if an Average nr. line comes
        /// before any Tank ref.
        /// </summary>
        protected string m_strDescription = "";

        public ResultsTankerShutdownSummary()
        {
            m_nStreamNum = SimStreams.Nums.eTankShutdown;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            m_dbCommand.CommandText = "INSERT INTO ResultsTankerShutdownData ([Description], [AveQueuingDowntime], [MinShutdownDuration], [MaxShutdownDuration], [AveShutdownDuration], [AveNumShutdowns]) VALUES (@Description, @AveQueuingDowntime, @MinShutdownDuration, @MaxShutdownDuration, @AveShutdownDuration, @AveNumShutdowns)";
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@AveQueuingDowntime", OleDbType.Single);
            m_dbCommand.Parameters.Add("@MinShutdownDuration", OleDbType.Single);
            m_dbCommand.Parameters.Add("@MaxShutdownDuration", OleDbType.Single);
            m_dbCommand.Parameters.Add("@AveShutdownDuration", OleDbType.Single);
            m_dbCommand.Parameters.Add("@AveNumShutdowns", OleDbType.Single);
            m_dbCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRetVal = true;
            string strValue = "";
            float fValue = 0;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                // Labels are tried in this order and the first match wins, so a line feeds at most
                // one field. The string overload reads the description, and the float overload
                // reads the figures.
                if (Utils.ExtractData(strLine, "Tank ref", ":", false, ref strValue))
                {
                    m_strDescription = strValue;

                    // Clear out old variables
                    m_fAveQueuingDowntime = 0;
                    m_fMinShutdownDuration = 0;
                    m_fMaxShutdownDuration = 0;
                    m_fAveShutdownDuration = 0;
                    m_fAveNumShutdowns = 0;
                }
                else if (Utils.ExtractData(strLine, "Average queuing downtime", ":", ref fValue))
                {
                    // Store variable
                    m_fAveQueuingDowntime = fValue;
                }
                else if (Utils.ExtractData(strLine, "Minimum shutdown duration", ":", ref fValue))
                {
                    // Store variable
                    m_fMinShutdownDuration = fValue;
                }
                else if (Utils.ExtractData(strLine, "Maximum shutdown duration", ":", ref fValue))
                {
                    // Store variable
                    m_fMaxShutdownDuration = fValue;
                }
                else if (Utils.ExtractData(strLine, "Average shutdown duration", ":", ref fValue))
                {
                    // Store variable
                    m_fAveShutdownDuration = fValue;
                }
                else if (Utils.ExtractData(strLine, "Average nr.", ":", ref fValue))
                {
                    // Last value

                    // Store variable
                    m_fAveNumShutdowns = fValue;

                    // INSERT row
                    m_dbCommand.Parameters[0].Value = m_strDescription;
                    // Values are bound by position, in the order of the Add calls in
                    // PrepareDBCommand.
                    m_dbCommand.Parameters[1].Value = m_fAveQueuingDowntime;
                    m_dbCommand.Parameters[2].Value = m_fMinShutdownDuration;
                    m_dbCommand.Parameters[3].Value = m_fMaxShutdownDuration;
                    m_dbCommand.Parameters[4].Value = m_fAveShutdownDuration;
                    m_dbCommand.Parameters[5].Value = m_fAveNumShutdowns;
                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception exc)
            {
                // No access to StreamManager.TraceSwitch, so form's trace switch is used instead
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
                // A failed parse or insert leaves the stored figures in place until the next Tank
                // ref line resets them.
                bRetVal = false;
            }

            return bRetVal;
        }
    }
}

/*
 * Loads berth utilization statistics from the simulator output stream into the
 * ResultsBerthUtilizationStatistics table, one call per text line. Lines are ignored until one
 * containing a run of dashes appears. From then on m_bDataStarted stays set, and every later line
 * is split on '|' and must give exactly 12 fields. Fields 1 to 11 are parsed, the berth reference
 * is mapped to a tag, and the values are written through the single prepared INSERT that
 * PrepareDBCommand builds on first use. A line that fails anywhere is traced and reported as
 * false, and later lines are still processed.
 */
using Syvenor;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data.OleDb;


namespace CYLATRO.SimulatorManager
{
    public class ResultsBerthUtilizationStatistics : ResultsBase
    {
        /// <summary>
        /// Set once the dashed separator line has been seen and never cleared, so every line after
        /// the separator is treated as a data row.
        /// </summary>
        protected bool m_bDataStarted = false;
        #region constructor, destructor and properties
        public ResultsBerthUtilizationStatistics()
        {
            m_nStreamNum = SimStreams.Nums.eBerthUtilization;
        }
        public override void Dispose()
        {
            base.Dispose();            
        } 
        #endregion

        #region Private methods
        /// <summary>
        /// Builds the prepared INSERT on the command that the base call sets up. OleDb binds
        /// parameters by position rather than by name, so the Add order here must match both the
        /// VALUES list and the index used for each Parameters[n] in InterpretSimulatorDataLine.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsBerthUtilizationStatistics" +
                "([BerthTag],[BerthRef],[ParentDock],[TimeOpen], [MaxLoad],[Occupied], [Loading], [ThruPut], [Units], [BerthingDowntime], [DisembarkingDowntime], [LoadXferDowntime])" +
                "VALUES (@BerthTag,@BerthRef,@ParentDock,@TimeOpen, @MaxLoad, @Occupied, @Loading, @ThruPut, @Units, @BerthingDowntime,@DisembarkingDowntime, @LoadXferDowntime)";
            m_dbCommand.Parameters.Add("@BerthTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@BerthRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@ParentDock", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@TimeOpen", OleDbType.Single);
            m_dbCommand.Parameters.Add("@MaxLoad", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Occupied", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Loading", OleDbType.Single);
            m_dbCommand.Parameters.Add("@ThruPut", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Units", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@BerthingDowntime", OleDbType.Single);
            m_dbCommand.Parameters.Add("@DisembarkingDowntime", OleDbType.Single);
            m_dbCommand.Parameters.Add("@LoadXferDowntime", OleDbType.Single);
            m_dbCommand.Prepare();
        } 
        #endregion

        #region Inherited methods

        /// <summary>
        /// Returns false when parsing or the insert throws, and true otherwise, including for lines
        /// skipped before the separator. The command is prepared lazily on the first call, so no
        /// setup call is needed before lines are fed in.
        /// </summary>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRetVal = true;
            StringArrayList strData = null;
            string strData1 = "";
            int nBerthTag = 0, nBerthRef = 0;
            string strParentDock = "";
            float fTimeOpen = 0.0f, fMaxLoad = 0.0f, fOccupiedTime = 0.0f, fLoadingTime = 0.0f, fThruput = 0.0f;
            string strUnits = "";
            float fBerthingDowntime = 0.0f, fDisemarkingDowntime = 0.0f, fLoadXferDowntime = 0.0f;
            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }
                if (!m_bDataStarted)
                {
                    // The separator line itself only sets the flag and is not inserted.
                    m_bDataStarted = (strLine.IndexOf("----------------") != -1);
                }
                else
                {
                    strData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    // Any other count raises through the helper and lands in the catch below
                    // before any parameter is set, so the malformed row is not inserted and the
                    // call returns false.
                    if (strData.Count != 12)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(12, (int)m_nStreamNum, strLine);
                    }
                    for (int i = 0; i < strData.Count; i++)
                    {
                        strData1 = strData[i];
                        // Field 0 is passed over; fields 1 to 11 map one to one onto the locals,
                        // e.g. field 3 becomes fTimeOpen and field 8 the units text.
                        if (i != 0)
                        {
                            if (i == 1)
                            {
                                nBerthRef = Utils.FastParseInt(strData1);
                                // The tag written to the first column comes from this lookup on
                                // the reference in field 1.
                                RetrieveTagFromReference(nBerthRef, HierTypeConstants.kHIERTYPE_SUBNET, ref nBerthTag, false);
                            }
                            else if (i == 2)
                                strParentDock = strData1;
                            else if (i == 3)
                                fTimeOpen = Utils.FastParseFloat(strData1);
                            else if (i == 4)
                                fMaxLoad = Utils.FastParseFloat(strData1);
                            else if (i == 5)
                                fOccupiedTime = Utils.FastParseFloat(strData1);
                            else if (i == 6)
                                fLoadingTime = Utils.FastParseFloat(strData1);
                            else if (i == 7)
                                fThruput = Utils.FastParseFloat(strData1);
                            else if (i == 8)
                                strUnits = strData1;
                            else if (i == 9)
                                fBerthingDowntime = Utils.FastParseFloat(strData1);
                            else if (i == 10)
                                fDisemarkingDowntime = Utils.FastParseFloat(strData1);
                            else if (i == 11)
                                fLoadXferDowntime = Utils.FastParseFloat(strData1);
                        }
                    }
                    // The indices follow the parameter order set up in PrepareDBCommand: 0 is
                    // BerthTag and 11 is LoadXferDowntime.
                    m_dbCommand.Parameters[0].Value = nBerthTag;
                    m_dbCommand.Parameters[1].Value = nBerthRef;
                    m_dbCommand.Parameters[2].Value = strParentDock;
                    m_dbCommand.Parameters[3].Value = fTimeOpen;
                    m_dbCommand.Parameters[4].Value = fMaxLoad;
                    m_dbCommand.Parameters[5].Value = fOccupiedTime;
                    m_dbCommand.Parameters[6].Value = fLoadingTime;
                    m_dbCommand.Parameters[7].Value = fThruput;
                    m_dbCommand.Parameters[8].Value = strUnits;
                    m_dbCommand.Parameters[9].Value = fBerthingDowntime;
                    m_dbCommand.Parameters[10].Value = fDisemarkingDowntime;
                    m_dbCommand.Parameters[11].Value = fLoadXferDowntime;
                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                // Errors are traced only when the trace switch allows it; the data flag is
                // untouched, so the next line is still read as data.
                if (MainForm.GetTraceSwitch().TraceError) Trace.WriteLine(e.Message + e.StackTrace);
                bRetVal = false;
            }
            return bRetVal;
        }
        #endregion
    }
}

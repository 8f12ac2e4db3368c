/*
 * Turns each transient flow line into either one ResultsTransientFlow row or a pair of summary
 * records. InterpretSimulatorDataLine prepares the insert command on its first call, splits the
 * line on '|' and routes it by field count. Zero fields means a summary line, keyed by its label.
 * Four or five fields are parsed into time, date parts, potential flow, producing sources and
 * deferred flow. The shared m_nFormat field is set by the first data row and picks which switch
 * reads every later row. Any exception is traced and becomes a false return.
 */
using CYLATRO.SimulatorManager.Exceptions;
using System;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Parses the transient flow time series. Lines without '|' are summary lines, and their value
    /// and units are written to the summary table.
    /// </summary>
    public class ResultsTransientFlow : ResultsBase
    {
        /// <summary>
        /// Picks which pair of summary keys, one for the value and one for the units, receives a
        /// summary line.
        /// </summary>
        public enum FlowType
        {
            eExtendedLife,
            eOriginal,
            eExtendedPlateau,
            eRecoverable
        }

        /// <summary>
        /// -1 until the first valid row. After that, 1 means 4 columns and 2 means 5 columns, with
        /// deferred flow.
        /// </summary>
        private int m_nFormat = -1;

        public ResultsTransientFlow()
        {
            m_nStreamNum = SimStreams.Nums.eTransientFlow;
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            // The parameters are later filled by index (0 to 7), so their order must follow the
            // column order in the INSERT text.
            m_dbCommand.CommandText = "INSERT INTO ResultsTransientFlow ([Time], [Year], [Month], [Day], [Hour], [PotentialFlow], [NumProducingSources], [DeferredFlow]) VALUES (@Time, @Year, @Month, @Day, @Hour, @PotentialFlow, @NumProducingSources, @DeferredFlow)";
            m_dbCommand.Parameters.Add("@Time", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Year", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@Month", OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@Day", OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@Hour", OleDbType.TinyInt);
            m_dbCommand.Parameters.Add("@PotentialFlow", OleDbType.Single);
            m_dbCommand.Parameters.Add("@NumProducingSources", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@DeferredFlow", OleDbType.Single);
            m_dbCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRetVal = true;
            // If a line matches no label, this default means the value is stored as Extended life.
            FlowType nFlowType = FlowType.eExtendedLife;
            StringArrayList strFields = null;
            string strField = "";
            int nNumFields = 0;
            // This is a double: format 1 fills it with FastParseDouble, and format 2 fills it with
            // FastParseFloat widened to double.
            double fTime = 0f;
            int nYear = 0;
            int nMonth = 0;
            int nDay = 0;
            int nHour = 0;
            float fPotentialFlow = 0;
            int nNumProducingSources = 0;
            float fDeferredFlow = 0;
            string strDescription = "";
            float fFlow = 0;
            string strUnits = "";

            try
            {
                // The command is built once and reused. Format-2 parsing and the summary writes
                // also depend on m_Manager being set by then.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                strFields = Utils.ExtractDelimitedStrings(strLine, '|');
                nNumFields = strFields.Count;

                if (nNumFields == 0)
                {
                    // Last lines
                    if (strLine.IndexOf("Extended life by") != -1)
                    {
                        // The labels are tested in this order, so a line containing two labels
                        // takes the first one tested.
                        nFlowType = FlowType.eExtendedLife;
                    }
                    else if (strLine.IndexOf("Original plateau") != -1)
                    {
                        nFlowType = FlowType.eOriginal;
                    }
                    else if (strLine.IndexOf("Extended plateau") != -1)
                    {
                        nFlowType = FlowType.eExtendedPlateau;
                    }
                    else if (strLine.IndexOf("Recoverable reserve") != -1)
                    {
                        nFlowType = FlowType.eRecoverable;
                    }

                    // The value is taken from the text after the first ':'. For example, "Original
                    // plateau : 5.2 yr" yields 5.2 and "yr", provided Utils.ExtractValueAndUnits
                    // splits it that way.
                    strDescription = Utils.ExtractDelimitedString(strLine, ':', 1);
                    Utils.ExtractValueAndUnits(strDescription, ref fFlow, ref strUnits);

                    // Each branch writes two records, the parsed number and its units string. A
                    // line with "Original plateau" writes under OriginalPlateau and
                    // OriginalPlateauUnits.
                    if (nFlowType == FlowType.eExtendedLife)
                    {
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eResultsTransientFlowExtendedLife, fFlow);
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eResultsTransientFlowExtendedLifeUnits, strUnits);
                    }
                    else if (nFlowType == FlowType.eOriginal)
                    {
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eResultsTransientFlowOriginalPlateau, fFlow);
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eResultsTransientFlowOriginalPlateauUnits, strUnits);
                    }
                    else if (nFlowType == FlowType.eExtendedPlateau)
                    {
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eResultsTransientFlowExtendedPlateau, fFlow);
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eResultsTransientFlowExtendedPlateauUnits, strUnits);
                    }
                    else if (nFlowType == FlowType.eRecoverable)
                    {
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eResultsTransientFlowRecoverableReserves, fFlow);
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eResultsTransientFlowRecoverableReservesUnits, strUnits);
                    }
                }
                else if ((nNumFields != 4) && (nNumFields != 5))
                {
                    // This error always reports 4 expected fields, even though 5 is also accepted.
                    CustomExceptions.ThrowInvalidNumberOfFieldsException(4, (int)m_nStreamNum, strLine);
                }
                else if (m_nFormat == -1)
                {
                    // The layout is fixed by the first valid row, and whether deferred data exists
                    // is recorded only once. A later row of the other width is read using the
                    // first layout.
                    m_nFormat = (nNumFields == 4 ? 1 : 2);
                    // Written once per run: true for a first row of 5 fields, false for 4.
                    m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eResultsTransientFlowHaveDeferredProcessing, (m_nFormat == 2));
                }

                // Summary lines have no fields, so no row is inserted for them below.
                for (int nFieldNum = 0; nFieldNum < nNumFields; nFieldNum++)
                {
                    // By this point m_nFormat has been set, even for the very first data row,
                    // because the block above runs before the loop.
                    strField = strFields[nFieldNum];

                    // With format 1, a 5-field row never reaches a case 4, so its deferred value
                    // is dropped and DeferredFlow is stored as 0. With format 2, a 4-field row
                    // simply leaves fDeferredFlow at 0.
                    if (m_nFormat == 1)
                    {
                        switch (nFieldNum)
                        {
                            case 0:
                                // Time
                                fTime = Utils.FastParseDouble(strField);
                                break;
                            case 1:
                                // Month, Day, Year, Hour
                                Utils.InterpretTime(strField, m_Manager.StartYear, ref nYear, ref nMonth, ref nDay, ref nHour);
                                break;
                            case 2:
                                // Potential
                                fPotentialFlow = Utils.FastParseFloat(strField);
                                break;
                            case 3:
                                // No. of Producing Sources
                                nNumProducingSources = Utils.FastParseInt(strField);
                                break;
                        }
                    }
                    else
                    {
                        switch (nFieldNum)
                        {
                            case 0:
                                // Time
                                fTime = Utils.FastParseFloat(strField);
                                break;
                            case 1:
                                // Month, Day, Year, Hour
                                Utils.InterpretTime(strField, m_Manager.StartYear, ref nYear, ref nMonth, ref nDay, ref nHour);
                                break;
                            case 2:
                                // Potential
                                fPotentialFlow = Utils.FastParseFloat(strField);
                                break;
                            case 3:
                                // No. of Producing Sources
                                nNumProducingSources = Utils.FastParseInt(strField);
                                break;
                            case 4:
                                // Deferred flow
                                fDeferredFlow = Utils.FastParseFloat(strField);
                                break;
                        }
                    }
                }

                // Values not filled by the loop keep their starting values of 0. For example, a
                // format-1 row always stores 0 in DeferredFlow.
                m_dbCommand.Parameters[0].Value = fTime;
                m_dbCommand.Parameters[1].Value = nYear;
                m_dbCommand.Parameters[2].Value = nMonth;
                m_dbCommand.Parameters[3].Value = nDay;
                m_dbCommand.Parameters[4].Value = nHour;
                m_dbCommand.Parameters[5].Value = fPotentialFlow;
                m_dbCommand.Parameters[6].Value = nNumProducingSources;
                m_dbCommand.Parameters[7].Value = fDeferredFlow;
                // Summary lines reach this point too, so the parameter values above are set but
                // never sent for them.
                if (nNumFields != 0)
                {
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
                // A data row's parse failure happens before ExecuteNonQuery, so no row is written.
                // A summary line that fails on its second InsertRecord keeps the first record, and
                // an m_nFormat already set stays set.
                bRetVal = false;
            }

            return bRetVal;
        }
    }
}

/*
 * Turns the scheduled-event stream of simulator output into rows of ResultsScheduledEventSummary,
 * one call to InterpretSimulatorDataLine per line. The first line that splits into 7 or 9 fields
 * is treated as the column heading. The units in brackets for the range and delay columns are
 * saved into the manager's summary table through ExtractUnits, and m_bDataStarted is then set.
 * Every later line is split on '|', its fields are mapped to positions chosen by the field count,
 * and it is inserted through a command prepared on the first call. Failures are traced and
 * returned as false, not thrown.
 */
#region Using Directives

using System;
using System.Data.OleDb;
using CYLATRO.General.BatchFile;

#endregion

namespace CYLATRO.SimulatorManager
{
    public class ResultsScheduledEvents : ResultsBase
    {
        #region Variables

        /// <summary>
        /// Stays false until a heading line has been read. If the heading fails the field-count
        /// check, the flag is not set, so the next line is tried as the heading instead.
        /// </summary>
        protected bool m_bDataStarted;

        #endregion

        #region Constructors and Destructor

        public ResultsScheduledEvents()
        {
            // The stream number is reported in the field-count exception raised by
            // InterpretSimulatorDataLine.
            m_nStreamNum = SimStreams.Nums.eScheduledEvents;
        }

        #endregion

        #region Method:       Dispose

        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion

        #region Method:       PrepareDBCommand

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            // OleDb binds parameters by position, not by name. The order of the Add calls must
            // therefore match both the VALUES list and the Parameters[0..11] assignments in
            // InterpretSimulatorDataLine.
            m_dbCommand.CommandText = "INSERT INTO ResultsScheduledEventSummary ([Tag], [ID], [Description], [ActivityCode], [MinRange], [MaxRange], [PlannedOccurrences], [ActualOccurrences], [MaxDelay], [AverageDelay], [NumMasks], [NumAligns]) VALUES (@Tag, @ID, @Description, @ActivityCode, @MinRange, @MaxRange, @PlannedOccurrences, @ActualOccurrences, @MaxDelay, @AverageDelay, @NumMasks, @NumAligns)";
            m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@ID", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@ActivityCode", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@MinRange", OleDbType.Single);
            m_dbCommand.Parameters.Add("@MaxRange", OleDbType.Single);
            m_dbCommand.Parameters.Add("@PlannedOccurrences", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@ActualOccurrences", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@MaxDelay", OleDbType.Single);
            m_dbCommand.Parameters.Add("@AverageDelay", OleDbType.Single);
            m_dbCommand.Parameters.Add("@NumMasks", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@NumAligns", OleDbType.SmallInt);
            m_dbCommand.Prepare();
        }

        #endregion

        #region Method:       InterpretSimulatorDataLine

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool functionReturnValue = true;
            StringArrayList items = null;
            string strField = "";
            int nTag = 0;
            int nID = 0;
            string strDescription = "";
            string strActivityCode = "";
            float fMinRange = 0;
            float fMaxRange = 0;
            int nPlannedOccurrences = 0;
            int nActualOccurrences = 0;
            float fMaxDelay = 0;
            float fAvgDelay = 0;
            int nMasks = 0;
            int nAligns = 0;
            string strMinRange = "";
            string strMaxRange = "";
            int nCtr = 0;

            try
            {
                // The command is built on the first line processed, so PrepareDBCommand runs only
                // once per instance.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                //Parse the fields
                items = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                // Only 7- or 9-field lines are accepted. Any other count throws, which the catch
                // below turns into a false return with nothing written.
                if (items.Count != 7 && items.Count != 9)
                {
                    CustomExceptions.ThrowInvalidNumberOfFieldsException(9, (int)m_nStreamNum, strLine);
                }

                int iID, iDescription, iScheduledRange, iPlannedOccurrences, iActualOccurrences;
                int iMaxDelay, iAverageDelay, iNumMasks, iNumAligns;
                // The 7-field layout has no mask or align columns. Index 9999 never equals a loop
                // counter, so nMasks and nAligns keep their initial 0 and are inserted as 0.
                if (items.Count == 7)
                {
                    iID = 0; iDescription = 1;
                    iScheduledRange = 2;
                    iPlannedOccurrences = 3; iActualOccurrences = 4;
                    iMaxDelay = 5; iAverageDelay = 6;
                    iNumMasks = 9999; iNumAligns = 9999;
                }
                else
                {
                    // In the 9-field layout, masks sit at index 4 and push actual occurrences, max
                    // delay and average delay one place right. Aligns take the last index, 8.
                    iID = 0; iDescription = 1;
                    iScheduledRange = 2;
                    iPlannedOccurrences = 3; iNumMasks = 4; iActualOccurrences = 5;
                    iMaxDelay = 6; iAverageDelay = 7;
                    iNumAligns = 8;
                }

                //Parse the data
                if (!m_bDataStarted)
                {
                    // For a heading cell such as "Scheduled Days (Days)", ExtractUnits yields
                    // "Days". Nothing is inserted into the database for the heading line.
                    m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eScheduledEventSummaryScheduledRangeUnits, ExtractUnits(items[iScheduledRange]));
                    m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eScheduledEventSummaryMaxDelayUnits, ExtractUnits(items[iMaxDelay]));
                    m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eScheduledEventSummaryAverageDelayUnits, ExtractUnits(items[iAverageDelay]));
                    m_bDataStarted = true;
                }
                else
                {
                    // Fields are dispatched by position. The ID at index 0 comes before the
                    // description at index 1, so nTag is already set when the description branch
                    // needs it for the activity-code lookup.
                    for (nCtr = 0; nCtr <= (items.Count - 1); nCtr++)
                    {
                        strField = items[nCtr];
                        if (nCtr == iID)
                        {
                            nID = Utils.FastParseInt(strField);
                            System.Collections.ArrayList alLocationType = new System.Collections.ArrayList();
                            alLocationType.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFACT);
                            alLocationType.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFMOD);
                            // The reference lookup is limited to the two hierarchy types in
                            // alLocationType, and its result is written into nTag.
                            RetrieveTagFromReference(nID, alLocationType, ref nTag, false);
                        }
                        else if (nCtr == iDescription)
                        {
                            // A description of the form "text;code" is split into description and
                            // activity code. Without the separator, the whole field becomes the
                            // description and the code is looked up from the tag, falling back to
                            // an empty string.
                            if (!Utils.ExtractSeparatedValues(strField, ";", ref strDescription, ref strActivityCode, true))
                            {
                                strDescription = strField;
                                if (!GetSchedActivityActCode(nTag, ref strActivityCode))
                                {
                                    strActivityCode = "";
                                }
                            }
                        }
                        else if (nCtr == iScheduledRange)
                        {
                            // The range cell is "min,max". If it cannot be split, both fMinRange
                            // and fMaxRange stay 0.
                            if (Utils.ExtractSeparatedValues(strField, ",", ref strMinRange, ref strMaxRange, true))
                            {
                                fMinRange = Utils.FastParseFloat(strMinRange);
                                fMaxRange = Utils.FastParseFloat(strMaxRange);
                            }
                        }
                        else if (nCtr == iPlannedOccurrences)
                        {
                            nPlannedOccurrences = Utils.FastParseInt(strField);
                        }
                        else if (nCtr == iActualOccurrences)
                        {
                            nActualOccurrences = Utils.FastParseInt(strField);
                        }
                        else if (nCtr == iMaxDelay)
                        {
                            fMaxDelay = Utils.FastParseFloat(strField);
                        }
                        else if (nCtr == iAverageDelay)
                        {
                            fAvgDelay = Utils.FastParseFloat(strField);
                        }
                        else if (nCtr == iNumMasks)
                        {
                            nMasks = Utils.FastParseInt(strField);
                        }
                        else if (nCtr == iNumAligns)
                        {
                            nAligns = Utils.FastParseInt(strField);
                        }
                    }

                    // The parameter indices follow the Add order in PrepareDBCommand.
                    m_dbCommand.Parameters[0].Value = nTag;
                    m_dbCommand.Parameters[1].Value = nID;
                    m_dbCommand.Parameters[2].Value = strDescription;
                    m_dbCommand.Parameters[3].Value = strActivityCode;
                    m_dbCommand.Parameters[4].Value = fMinRange;
                    m_dbCommand.Parameters[5].Value = fMaxRange;
                    m_dbCommand.Parameters[6].Value = nPlannedOccurrences;
                    m_dbCommand.Parameters[7].Value = nActualOccurrences;
                    m_dbCommand.Parameters[8].Value = fMaxDelay;
                    m_dbCommand.Parameters[9].Value = fAvgDelay;
                    m_dbCommand.Parameters[10].Value = nMasks;
                    m_dbCommand.Parameters[11].Value = nAligns;
                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                // Errors are written to the trace only when the trace switch enables errors. The
                // caller sees just the false result.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                functionReturnValue = false;
            }

            return functionReturnValue;
        }

        #endregion

        #region Method:       ExtractUnits

        /// <summary>
        /// Field comes in a string similar to:  Scheduled Days (Days) or  Actual Occurrences(Occurrences)
        /// </summary>
        public string ExtractUnits(string strField)
        {
            string functionReturnValue = "";
            int lPos = 0;

            // The result is the text between the first "(" and the next ")" after it. For "Actual
            // Occurrences(Occurrences)" this gives "Occurrences". If either bracket is missing,
            // the result is an empty string.
            lPos = strField.IndexOf("(");
            if (lPos != -1)
            {
                strField = strField.Substring(lPos + 1);
                lPos = strField.IndexOf(")");
                if (lPos != -1)
                {
                    functionReturnValue = strField.Substring(0, lPos);
                }
            }
            return functionReturnValue;
        }

        #endregion
    }
}

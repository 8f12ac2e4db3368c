/*
 * Loads the variable-rate node statistics report, writing one ResultsVariableRateNodeStatistics
 * row per pipe-delimited data line after the dashed separator. InterpretSimulatorDataLine builds
 * the insert on its first call. It then reads eleven positional fields: a node reference with a
 * description, demand and volume figures, units, contract loss and recovery figures, and three
 * optional duration columns. The optional durations are kept as nullable floats and stored as NULL
 * when absent. The other numbers are stored as floats, with zero as their starting value.
 */
using System;
using System.Data.OleDb;

using System.Diagnostics;

using Syvenor;

namespace CYLATRO.SimulatorManager
{
    public class ResultsVariableRateNodeStatistics : ResultsBase
    {
        /// <summary>
        /// Turns true at the separator and stays true, so one instance parses one report.
        /// </summary>
        protected bool m_bDataStarted;

        public ResultsVariableRateNodeStatistics()
        {
            m_nStreamNum = SimStreams.Nums.eVariableRateNodeStatistics;
            
        } // Constructor

        public override void Dispose()
        {
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            // Twelve parameters bound by position under OleDb; the Add order below has to match
            // VALUES and the indexes used when filling them.
            m_dbCommand.CommandText =
             "INSERT INTO ResultsVariableRateNodeStatistics " +
             "([NodeTag],[NodeRef],[SalesDemand], [VolumeProduced],[LostVolume], [Units], [NumLostContracts]" +
             ",[FrequencyOfLosses],[NumRecoveredContracts],[MinDurationDays],[AverageDurationDays],[MaxDurationDays])" +
             "VALUES " +
             "(@NodeTag,@NodeRef,@SalesDemand,@VolumeProduced, @LostVolume, @Units, @NumLostContracts,@FrequencyOfLosses,@NumRecoveredContracts,@MinDurationDays,@AverageDurationDays,@MaxDurationDays)";

            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@SalesDemand", OleDbType.Single);
            m_dbCommand.Parameters.Add("@VolumeProduced", OleDbType.Single);
            m_dbCommand.Parameters.Add("@LostVolume", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Units", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@NumLostContracts", OleDbType.Single);
            m_dbCommand.Parameters.Add("@FrequencyOfLosses", OleDbType.Single);
            m_dbCommand.Parameters.Add("@NumRecoveredContracts", OleDbType.Single);
            m_dbCommand.Parameters.Add("@MinDurationDays", OleDbType.Single);
            m_dbCommand.Parameters.Add("@AverageDurationDays", OleDbType.Single);
            m_dbCommand.Parameters.Add("@MaxDurationDays", OleDbType.Single);

            m_dbCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, 
            int? nStreamNum = null)
        {
            bool bSuccess = true;
            string strField="";
            StringArrayList alFields = null;
            int nNodeRef = 0;
            int tagNode = 0;
            float fSalesDemand = 0;
            float fVolumeProduced = 0;
            float fLostVolume = 0;
            string strUnits="";
            float fNumLostContracts = 0;
            float fFrequencyOfLosses = 0;
            float fNumRecoveredContracts = 0;
            // Nullable so that a duration the report leaves out can be stored as NULL rather than
            // 0.
            float? fMinDurationDays = null;
            float? fAverageDurationDays = null;
            float? fMaxDurationDays = null;

            string strNodeRef = "";
            string strDescription = "";

            try
            {
                // Built on the first line received, not in the constructor.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!m_bDataStarted)
                {
                    // Header lines are skipped until the sixteen-dash separator, which is itself
                    // not parsed.
                    m_bDataStarted = (strLine.IndexOf("----------------")==-1) ? false : true;
                }
                else
                {
                    if (strLine.IndexOf('|')!=-1)
                    {
                        alFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        // A data line must split into eleven fields; a different count goes to the
                        // field-count exception helper, and any exception ends in a false return.
                        if (alFields.Count != 11)
                        {
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(11, 
                                (int)m_nStreamNum, strLine);
                        }

                        for (int i = 0; i < alFields.Count; i++)
                        {
                            strField = alFields[i];
                            if (i == 0)
                            {
                                // Field 0 holds a node reference and a description separated by a
                                // comma. The output written to strNodeRef is parsed as the
                                // reference and resolved to a subnet tag, which is reset to 0
                                // beforehand so an unresolved reference stores tag 0. If the split
                                // fails, both stay 0.
                                if (Utils.ExtractSeparatedValues(strField, ",",
                                    ref strNodeRef, ref strDescription, true))
                                {
                                    nNodeRef = Utils.FastParseInt(strNodeRef);

                                    tagNode = 0;
                                    RetrieveSubnetTagFromReference(nNodeRef,
                                        ref tagNode);
                                }
                            }
                            else if (i == 1)
                            {
                                fSalesDemand = Utils.FastParseFloat(strField);
                            }
                            else if (i == 2)
                            {
                                fVolumeProduced = Utils.FastParseFloat(strField);
                            }
                            else if (i == 3)
                            {
                                fLostVolume = Utils.FastParseFloat(strField);
                            }
                            else if (i == 4)
                            {
                                // Units are kept as the field text.
                                strUnits = strField;
                            }
                            else if (i == 5)
                            {
                                fNumLostContracts = Utils.FastParseFloat(strField);
                            }
                            else if (i == 6)
                            {
                                fFrequencyOfLosses = Utils.FastParseFloat(strField);
                            }
                            else if (i == 7)
                            {
                                fNumRecoveredContracts = Utils.FastParseFloat(strField);
                            }
                            else if (i == 8)
                            {
                                // The three duration columns use the optional parser and keep a
                                // null result instead of defaulting to 0.
                                fMinDurationDays = Utils.FastParseFloatOptional(strField);
                            }
                            else if (i == 9)
                            {
                                fAverageDurationDays = Utils.FastParseFloatOptional(strField);
                            }
                            else if (i == 10)
                            {
                                fMaxDurationDays = Utils.FastParseFloatOptional(strField);
                            }
                        }

                        m_dbCommand.Parameters[0].Value = tagNode;
                        m_dbCommand.Parameters[1].Value = nNodeRef;
                        m_dbCommand.Parameters[2].Value = fSalesDemand;
                        m_dbCommand.Parameters[3].Value = fVolumeProduced;
                        m_dbCommand.Parameters[4].Value = fLostVolume;
                        m_dbCommand.Parameters[5].Value = strUnits;
                        m_dbCommand.Parameters[6].Value = fNumLostContracts;
                        m_dbCommand.Parameters[7].Value = fFrequencyOfLosses;
                        m_dbCommand.Parameters[8].Value = fNumRecoveredContracts;

                        // Boxing a null float? yields null, so ?? substitutes DBNull.Value and the
                        // column is written as NULL; a value such as 2.5 boxes to a float and is
                        // written as is.
                        m_dbCommand.Parameters[9].Value = (object)fMinDurationDays ?? DBNull.Value;
                        m_dbCommand.Parameters[10].Value = (object)fAverageDurationDays ?? DBNull.Value;
                        m_dbCommand.Parameters[11].Value = (object)fMaxDurationDays ?? DBNull.Value;

                        m_dbCommand.ExecuteNonQuery();
                    }

                }

            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }

                bSuccess = false;
            }

            return bSuccess;

        } 

    } // ResultsVariableRateNodeStatistics
}

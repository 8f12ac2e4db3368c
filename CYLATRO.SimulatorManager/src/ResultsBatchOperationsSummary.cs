/*
 * Turns the simulator's batch-operations result stream into rows of the
 * ResultsBatchOperationsSummary table, one row per data line. Lines are ignored until a line
 * containing a run of dashes appears. Each later line is split on '|' into seven fields. The first
 * field is resolved to a buffer tag and, where one exists, a stored description; the other six are
 * parsed as numbers. All eight values are then bound to a prepared INSERT, which is built on the
 * first line passed in.
 */
using System;

using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    public  class ResultsBatchOperationsSummary:ResultsBase
    {
        /// <summary>
        /// Becomes true once the dashed separator line has been read. Nothing in this class resets
        /// it, so every line after the separator is treated as data for the life of the object.
        /// </summary>
        protected bool m_bDataStarted;


        public ResultsBatchOperationsSummary()
        {
            // The stream number also goes into the field-count exception raised in
            // InterpretSimulatorDataLine.
            m_nStreamNum = SimStreams.Nums.eBatchOperations;
        }

        public override void Dispose()
        {


            base.Dispose();
        }

        /// <summary>
        /// The base call runs first so that m_dbCommand exists. Parameters are added in the order
        /// of the VALUES list because OleDb binds them by position. That is also why
        /// InterpretSimulatorDataLine sets them by index 0 to 7.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsBatchOperationsSummary " +
                "([TankTag], [Description], [Number], [NumCycles], [AverageVolume], [TotalVolume], [DelayedFills], [DelayedEmpties]) " +
                "VALUES (@TankTag, @Description, @Number, @NumCycles, @AverageVolume, @TotalVolume, @DelayedFills, @DelayedEmpties)";
            m_dbCommand.Parameters.Add("@TankTag", OleDbType.Integer); //0
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR); //1
            m_dbCommand.Parameters.Add("@Number", OleDbType.SmallInt); //2
            m_dbCommand.Parameters.Add("@NumCycles", OleDbType.Integer); //3
            m_dbCommand.Parameters.Add("@AverageVolume", OleDbType.Single); //4
            m_dbCommand.Parameters.Add("@TotalVolume", OleDbType.Single); //5
            m_dbCommand.Parameters.Add("@DelayedFills", OleDbType.Single); //6
            m_dbCommand.Parameters.Add("@DelayedEmpties", OleDbType.Single); //7
            m_dbCommand.Prepare();

        }
        /// <summary>
        /// Returns false when any step throws: a wrong field count, a failed parse, a failed lookup
        /// or a failed insert. The error is traced and no row is written for that line. Lines
        /// before the separator, and the separator itself, return true and write nothing.
        /// </summary>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {

            bool ret = true;
            StringArrayList values = null;
            string strValue = "";
            string strDescription = "";
            int ntag = 0;
            int nNumber = 0;
            int nNumCycles = 0;
            float fAverageVolume = 0.0f;
            float fTotalVolume = 0.0f;
            float fDelayedFills = 0.0f;
            float fDelayedEmpties = 0.0f;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }
                if (!m_bDataStarted)
                {
                    // The separator line only switches the state; it is not parsed as data.
                    m_bDataStarted = (strLine.IndexOf("---------------------") != -1);
                }
                else
                {
                    // With seven fields, index 0 becomes the description, indexes 1 and 2 become
                    // integers, and indexes 3 to 6 become floats.
                    values = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    if (values.Count != 7)
                    {
                        // Any line whose field count is not seven is reported here with the
                        // expected count, the stream number and the raw text.
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(7, (int)m_nStreamNum, strLine);
                    }

                    //Loop round all the fields in the line
                    //Convert the text data to the correct type and set values accordingly
                    for (int i = 0; i < values.Count; i++)
                    {
                        strValue = values[i];
                        switch (i)
                        {
                            case 0:
                                strDescription = strValue;
                                // The return value is ignored. If the lookup does not set ntag, it
                                // keeps its starting value of 0, and that 0 is what gets stored.
                                RetrieveTagFromReference(strDescription, Syvenor.HierTypeConstants.kHIERTYPE_BUFFER, ref ntag, false);
                                string strLookUpDescription = "";
                                // The raw field text stays as the description unless a stored
                                // description is found for the tag.
                                if (GetItemDescription(ntag, ref strLookUpDescription))
                                {
                                    strDescription = strLookUpDescription;
                                }
                                break;
                            case 1:
                                nNumber = Utils.FastParseInt(strValue);
                                break;
                            case 2:
                                nNumCycles = Utils.FastParseInt(strValue);
                                break;
                            case 3:
                                fAverageVolume = Utils.FastParseFloat(strValue);
                                break;
                            case 4:
                                fTotalVolume = Utils.FastParseFloat(strValue);
                                break;
                            case 5:
                                fDelayedFills = Utils.FastParseFloat(strValue);
                                break;
                            case 6:
                                fDelayedEmpties = Utils.FastParseFloat(strValue);
                                break;
                        }
                    }


                    //Now store all the data in the database
                    m_dbCommand.Parameters[0].Value = ntag;
                    m_dbCommand.Parameters[1].Value = strDescription;
                    m_dbCommand.Parameters[2].Value = nNumber;
                    m_dbCommand.Parameters[3].Value = nNumCycles;
                    m_dbCommand.Parameters[4].Value = fAverageVolume;
                    m_dbCommand.Parameters[5].Value = fTotalVolume;
                    m_dbCommand.Parameters[6].Value = fDelayedFills;
                    m_dbCommand.Parameters[7].Value = fDelayedEmpties;
                    // Exactly one row is inserted for each data line that parses fully.
                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The trace is written only when the switch enables error level; the false return
                // is set either way.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(ex.Message + ex.StackTrace);
                }
                ret = false;
            }

            return ret;
        }

    }
}

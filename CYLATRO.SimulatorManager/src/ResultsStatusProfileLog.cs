using System;
using System.Diagnostics;
using System.Collections;


namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Summary description for ResultsStatusProfileLog.
    /// This is the object that is responsible for reading the simulator output for the status profile log and inserting 
    /// records into the appropriate table
    /// </summary>
    public class ResultsStatusProfileLog : ResultsBase
    {

        /// <summary>
        /// Whether we have started gathering output data or not
        /// </summary>
        protected bool m_bDataStarted = false;

        /// <summary>
        /// ResultsStatusProfileLog constructor
        /// </summary>
        public ResultsStatusProfileLog()
        {
            // Lines reach this object only after the stream number is set here; the base class
            // uses it to route simulator output and to tag field-count errors.
            m_nStreamNum = SimStreams.Nums.eStatusProfileLog;
        }


        /// <summary>
        /// Dispose of memory properly
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }


        /// <summary>
        /// Prepares the Database Command that the object uses to store records into the results database.
        /// The database command is just an object that holds the SQL command and connection
        /// </summary>
        protected override void PrepareDBCommand()
        {
            // create the database command
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsStatusProfileLog ([CycleNum],[FailTime],[RepairStartTime], [RepairEndTime])" +
                                      "VALUES (@CycleNum,@FailTime,@RepairStartTime,@RepairEndTime)";
            m_dbCommand.Parameters.Add("@CycleNum", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@FailTime", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@RepairStartTime", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@RepairEndTime", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Prepare();
        }


        /// <summary>
        /// Interprets a line of text from the simulator and enters applicable data into the results database
        /// </summary>
        /// <param name="strLine">Simulator text to interpret</param>
        /// <param name="nStreamNum">The stream that the line was taken from, not used for this stream, but might be useful for subclasses</param>
        /// <returns>True if the data lines were valid</returns> 
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bDataLinesValid = true;
            string strData = "";
            StringArrayList aFields = null;
            int nTagNode = 0;
            int nCycleNum = 0;
            float fFailTime, fRepairStartTime, fRepairEndTime;
            fFailTime = fRepairStartTime = fRepairEndTime = 0.0f;
            int nRefNode = 0;
            ArrayList arrNodeTypes = new ArrayList();

            try
            {
                // lazy loading of command
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                // different scenarios
                if (!m_bDataStarted)
                {
                    // we are trying to locate the tagNode in the simulator output (used as a foreign key)
                    if (strLine.Contains("Tracing Status Profile"))
                    {
                        // The element number is read from the text between the prefix and the next
                        // space; the tag is looked up among the three hierarchy types added below,
                        // and nothing is recorded in the summary table if the lookup fails.
                        Utils.ExtractData(strLine, "Tracing Status Profile for Element Nr.", " ", ref nRefNode);
                        arrNodeTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_UFMOD);
                        arrNodeTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFMOD);
                        arrNodeTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_CELMT);
                        if (RetrieveTagFromReference(nRefNode, arrNodeTypes, ref nTagNode))
                        {
                            m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eStatusProfileLogTagNode, nTagNode);
                        }
                    }
                    // check that the output we are pasing is valid for this stream
                    else if (strLine.IndexOf("     Nr. Simulations : ") != -1)
                    {
                        // Only the simulator count line switches parsing to data rows, so every
                        // line before it is treated as header text and never inserted.
                        m_bDataStarted = true;
                    }

                }
                else
                {
                    // Each data row must hold exactly four comma-separated fields: cycle, fail
                    // time, repair start and repair end.
                    aFields = Utils.ExtractDelimitedStrings(strLine, ',', false, true);
                    if (aFields.Count != 4)
                    {
                        // A wrong field count throws, so the catch below reports the line as
                        // invalid and no row is inserted for it.
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(4, (int)m_nStreamNum, strLine);
                    }

                    for (int i = 0; i < aFields.Count; ++i)
                    {
                        strData = aFields[i];

                        switch (i)
                        {
                            // Cycle Num
                            case 0:
                                {
                                    // The cycle number is kept as a full int to match the
                                    // integer column.
                                    nCycleNum = Utils.FastParseInt(strData);
                                    break;
                                }

                            // Fail Time
                            case 1:
                                {
                                    fFailTime = Utils.FastParseFloat(strData);
                                    break;
                                }
                            case 2:
                                {
                                    fRepairStartTime= Utils.FastParseFloat(strData);
                                    break;
                                }
                            case 3:
                                {
                                    fRepairEndTime = Utils.FastParseFloat(strData);
                                    break;
                                }

                            default:
                                {
                                    break;
                                }
                                

                        }  // switch(i)
                    } // end for

                    // Entry the processed line into the database table
                    m_dbCommand.Parameters[0].Value = nCycleNum;
                    m_dbCommand.Parameters[1].Value = fFailTime;
                    m_dbCommand.Parameters[2].Value = fRepairStartTime;
                    m_dbCommand.Parameters[3].Value = fRepairEndTime;
                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (System.Exception e)
            {
                // Any parse or database failure is only traced and turned into a false return, so
                // one bad line does not stop later lines from being read.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
                bDataLinesValid = false;
            }
            return bDataLinesValid;
        }

    }

}

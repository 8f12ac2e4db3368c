using System;
using System.Diagnostics;


namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Summary description for ResultsBulkTransportScheduleSummary.
    /// This is the object that is responsible for reading the simulator output for the bulk transport schedule summary and inserting 
    /// records into the appropriate table
    /// </summary>
    public class ResultsBulkTransportScheduleSummary : ResultsBase
    {

        /// <summary>
        /// Whether we have started gathering output data or not
        /// </summary>
        protected bool m_bDataStarted = false;

        /// <summary>
        /// ResultsBulkTransportScheduleSummary constructor
        /// </summary>
        public ResultsBulkTransportScheduleSummary()
        {
            // The base class uses this stream number to route simulator output and to tag
            // field-count errors.
            m_nStreamNum = SimStreams.Nums.eBulkTransportScheduleSummary; 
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
            // The column order here must match the parameter order below, because OleDb binds
            // parameters by position, not by name.
            m_dbCommand.CommandText = "INSERT INTO ResultsBulkTransportScheduleSummary ([NumSlots],[NumAssignSlots],[NumEmptySlots], [AvgNumUsedSlots]," +
                                      "[AvgNumUnusedSlots], "+
                                      "[AvgNumCargoLostToLateArr], [AvgNumCargoLostToUnload] , [AvgNumCargoLostToExcessQueue], [AvgDelay], [AvgUnloadDelay], "+
                                      "[AvgVolDelivered],[AvgVolLost])" +
                                      "VALUES (@NumSlots,@NumAssignSlots,@NumEmptySlots,@AvgNumUsedSlots, @AvgNumUnusedSlots, " +
                                       " @AvgNumCargoLostToLateArr, @AvgNumCargoLostToUnload, @AvgNumCargoLostToExcessQueue, @AvgDelay, @AvgUnloadDelay , "+
                                       " @AvgVolDelivered , @AvgVolLost)";
            m_dbCommand.Parameters.Add("@NumSlots", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NumAssignSlots", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NumEmptySlots", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@AvgNumUsedSlots", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@AvgNumUnusedSlots", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@AvgNumCargoLostToLateArr", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@AvgNumCargoLostToUnload", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@AvgNumCargoLostToExcessQueue", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@AvgDelay", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@AvgUnloadDelay", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@AvgVolDelivered", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@AvgVolLost", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Prepare();
        }


        /// <summary>
        /// Interprets a line of text from the simulator and enters applicable data into the results database
        /// </summary>
        /// <param name="strLine">Simulator text to interpret</param>
        /// <param name="nStreamNum">The stream that the line was taken from, not used for this stream, but might be useful for subclasses</param>
        /// <returns>True if the data lines were valid and there were no issues</returns> 
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bDataLinesValid = true;
            string strData = "";
            StringArrayList aFields = null;
            int nNumSlots=0;
            int nNumAssignSlots =0;
            int nNumEmptySlots =0;
            float fAvgNumUsedSlots = 0.0f;
            float fAvgNumUnusedSlots = 0.0f;
            float fAvgNumCargoLostToLateArr = 0.0f;
            float fAvgNumCargoLostToUnload = 0.0f;
            float fAvgNumCargoLostToExcessQueue = 0.0f;
            float fAvgDelay=0.0f;
            float fAvgUnloadDelay = 0.0f;
            float fAvgVolDelivered = 0.0f;
            float fAvgVolLost = 0.0f;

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
                    // check that the output we are pasing is valid for this stream
                    if (strLine.IndexOf("-----------") != -1)
                    {
                        // Any line holding the dash run starts the data; earlier lines are
                        // headings and are never parsed.
                        m_bDataStarted = true;
                    }
                    
                }
                else
                {

                    // though it seems unusual to use multiple ‘|’ characters in one line, then treat ‘|’ as a special field separation character and extract fields using that
                    // character (HACK)
                    if (strLine.IndexOf('|') != -1)
                    {
                        aFields = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                        // A row must have exactly twelve fields, in the same order as the insert
                        // columns: three integer counts followed by nine averages.
                        if (aFields.Count != 12)
                        {
                            // A wrong count throws and the catch below returns false, so no
                            // partial row is inserted.
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(12, (int)m_nStreamNum, strLine);
                        }

                        for (int i = 0; i <aFields.Count; ++i)
                        {
                            strData = aFields[i];

                            if (i == 0)
                            {
                                nNumSlots = Utils.FastParseInt(strData);
                            }
                            else if (i == 1)
                            {
                                nNumAssignSlots = Utils.FastParseInt(strData);
                            }
                            else if (i == 2)
                            {
                                nNumEmptySlots = Utils.FastParseInt(strData);
                            }
                            else if (i == 3)
                            {
                                fAvgNumUsedSlots = Utils.FastParseFloat(strData);
                            }
                            else if ( i == 4)
                            {
                                fAvgNumUnusedSlots = Utils.FastParseFloat(strData);

                            }
                            else if ( i ==5)
                            {
                                fAvgNumCargoLostToLateArr = Utils.FastParseFloat(strData);
                            }
                            else if ( i == 6)
                            {
                                fAvgNumCargoLostToUnload = Utils.FastParseFloat(strData);                               
                            }
                            else if ( i == 7)
                            {
                                fAvgNumCargoLostToExcessQueue = Utils.FastParseFloat(strData);                                
                            }
                            else if ( i ==8)
                            {
                                fAvgDelay =  Utils.FastParseFloat(strData);
                                
                            }
                            else if ( i ==9)
                            {
                                fAvgUnloadDelay= Utils.FastParseFloat(strData);                              

                            }
                            else if ( i == 10)
                            {
                                fAvgVolDelivered= Utils.FastParseFloat(strData);
                                
                            }  
                            else if ( i == 11)
                            {
                                fAvgVolLost = Utils.FastParseFloat(strData);
                               
                            }                        
                           
                        }

                        // Entry the processed line into the database table
                        m_dbCommand.Parameters[0].Value = nNumSlots;
                        m_dbCommand.Parameters[1].Value = nNumAssignSlots;
                        m_dbCommand.Parameters[2].Value = nNumEmptySlots;
                        m_dbCommand.Parameters[3].Value = fAvgNumUsedSlots;
                        m_dbCommand.Parameters[4].Value = fAvgNumUnusedSlots;
                        m_dbCommand.Parameters[5].Value = fAvgNumCargoLostToLateArr;
                        m_dbCommand.Parameters[6].Value = fAvgNumCargoLostToUnload;
                        m_dbCommand.Parameters[7].Value = fAvgNumCargoLostToExcessQueue;
                        m_dbCommand.Parameters[8].Value = fAvgDelay;
                        m_dbCommand.Parameters[9].Value = fAvgUnloadDelay;
                        m_dbCommand.Parameters[10].Value = fAvgVolDelivered;
                        m_dbCommand.Parameters[11].Value = fAvgVolLost;
                        m_dbCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception e)
            {
                // Errors are only traced and returned as false; reading continues with the next
                // line.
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

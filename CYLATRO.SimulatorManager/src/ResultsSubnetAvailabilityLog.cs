using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data.OleDb;


namespace  CYLATRO.SimulatorManager
{
    /// <summary>
    /// Last values stored for one subnet; both stay null until its first data row is written.
    /// </summary>
    public class ResultsSubnetAvailabilityLogState
    {
        public float? LastAvailability {get;set;}
        public int? LastDominantEvent { get; set; }
    }

    /// <summary>
    /// Summary description for ResultsSubnetAvailabilityLog.
    /// This is the object that is responsible for reading the simulator output for the subnet availabillity log results and inserting 
    /// records into the appropriate table, there are two tables: ResultsSubnetAvailabilityLog and ResultsSubnetAvailabilityLogData
    /// Thats is why there are two commands and two sets of database prep methods
    /// The first table mostly contains the names and references of the subnet items references in the simulator results
    /// The second table is where the time-variant data for the subnet availabilitys is stored
    /// </summary>
    public class ResultsSubnetAvailabilityLog : ResultsBase
    {

        /// <summary>
        /// Whether we have started gathering output data or not
        /// </summary>
        protected bool m_bDataStarted = false;
        /// <summary>
        /// Whether the output that we are trying to read is complete
        /// </summary>
        protected bool m_bDataComplete = false;

        protected OleDbCommand m_dbDataCommand;
        // stores the index of a column to the id of the subnet item that it corresponds to
        protected Dictionary<int, int> m_dictColumnIndexToID = new Dictionary<int, int>();

        /// <summary>
        /// One state per subnet id, holding the last availability and dominant event written, so
        /// unchanged repeats can be skipped.
        /// </summary>
        protected Dictionary<int, ResultsSubnetAvailabilityLogState> m_dictIDToState =
            new Dictionary<int, ResultsSubnetAvailabilityLogState>();

        /// <summary>
        /// Running row counter shared across all subnets; it is written only when the schema number
        /// is 10 or more, starting at 1.
        /// </summary>
        protected int nRowNumber = 1;
        /// <summary>
        /// ResultsSubnetAvailabilityLog constructor
        /// </summary>
        public ResultsSubnetAvailabilityLog()
        {
            m_nStreamNum = SimStreams.Nums.eSubnetAvailabilityLog;
        }


        /// <summary>
        /// Dispose of memory properly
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


        /// <summary>
        /// Prepares the Database Command that the object uses to store records into the results database.
        /// The database command is just an object that holds the SQL command and connection
        /// </summary>
        protected override void PrepareDBCommand()
        {
            // create the database command
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsSubnetAvailabilityLog ([ID],[NodeTag],[NodeRef], [OutFlow])" +
                                      "VALUES (@ID, @NodeTag, @NodeRef, @OutFlow);";
            m_dbCommand.Parameters.Add("@ID", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@OutFlow", System.Data.OleDb.OleDbType.SmallInt);
            m_dbCommand.Prepare();

            m_dbDataCommand = new OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;

            // Older schemas have no RowNumber column, so the data insert has four parameters there
            // and five otherwise; the same test guards setting parameter 4 below.
            if(m_Manager.DatabaseSchemaNumber < 10)
            {
                m_dbDataCommand.CommandText =
                                  "INSERT INTO ResultsSubnetAvailabilityLogData ([ParentId], [Time], [Availability], [DominantEvent]) " +
                                  "VALUES (@ParentId, @Time, @Availability, @DominantEvent);";
                m_dbDataCommand.Parameters.Add("@ParentId", System.Data.OleDb.OleDbType.Integer);
                m_dbDataCommand.Parameters.Add("@Time", System.Data.OleDb.OleDbType.Single);
                m_dbDataCommand.Parameters.Add("@Availability", System.Data.OleDb.OleDbType.Single);
                m_dbDataCommand.Parameters.Add("@DominantEvent", System.Data.OleDb.OleDbType.Integer);
                
            }
            else
            {
                m_dbDataCommand.CommandText =
                                  "INSERT INTO ResultsSubnetAvailabilityLogData ([ParentId], [Time], [Availability], [DominantEvent], [RowNumber]) " +
                                  "VALUES (@ParentId, @Time, @Availability, @DominantEvent, @RowNumber);";
                m_dbDataCommand.Parameters.Add("@ParentId", System.Data.OleDb.OleDbType.Integer);
                m_dbDataCommand.Parameters.Add("@Time", System.Data.OleDb.OleDbType.Single);
                m_dbDataCommand.Parameters.Add("@Availability", System.Data.OleDb.OleDbType.Single);
                m_dbDataCommand.Parameters.Add("@DominantEvent", System.Data.OleDb.OleDbType.Integer);
                m_dbDataCommand.Parameters.Add("@RowNumber", System.Data.OleDb.OleDbType.Integer);
            }

            m_dbDataCommand.Prepare();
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

            try
            {
                // Once a second "SubNet Availability" heading appears after the data started,
                // every later line is ignored.
                if (!m_bDataComplete)
                {
                    // lazy loading of command
                    if (m_dbCommand == null)
                    {
                        PrepareDBCommand();
                    }

                    if (!string.IsNullOrWhiteSpace(strLine))
                    {
                        // check if the output is complete
                        if (strLine.Contains("SubNet Availability") && m_bDataStarted && !m_bDataComplete)
                        {
                            m_bDataComplete = true;
                        }

                        StringArrayList aFields = null;
                        // different scenarios
                        if (!m_bDataStarted)
                        {
                            // header information or the declaration of the actual output
                            if (strLine.Contains("SubNet"))
                            {
                                aFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                                int id = 1;
                                // Fields step by two from index 1 because each subnet fills two
                                // columns, availability and dominant event.
                                for (int i = 1; i < aFields.Count; i += 2)
                                {
                                    int nSubnetRef = 0;
                                    byte bOutflow = 0;
                                    // there are empty strings in the aFields array where the data wasnt stored
                                    if (aFields[i] != "")
                                    {
                                        Utils.ExtractData(aFields[i], "SubNet", "", ref nSubnetRef);
                                        // A negative reference marks an outflow subnet; the sign
                                        // is dropped, so "SubNet-12" stores reference 12 with
                                        // OutFlow 1.
                                        if (nSubnetRef < 0)
                                        {
                                            bOutflow = 1;
                                            Utils.ExtractData(nSubnetRef.ToString(), "-", "", ref nSubnetRef);
                                        }

                                        int nSubnetTag = 0;
                                        RetrieveSubnetTagFromReference(nSubnetRef, ref nSubnetTag);

                                        // The header table gets one row per non-empty subnet
                                        // field, with ids numbered from 1 in column order.
                                        m_dbCommand.Parameters[0].Value = id;
                                        m_dbCommand.Parameters[1].Value = nSubnetTag;
                                        m_dbCommand.Parameters[2].Value = nSubnetRef;
                                        m_dbCommand.Parameters[3].Value = bOutflow;
                                        m_dbCommand.ExecuteNonQuery();

                                        // store a mapping of the columns in the output with respect to an id, the id will be the ParentId in the data (foreign key)
                                        // we are storing the ID twice for each subnet because each subnet takes up two columns in the simulator output respectively
                                        // but are the same item: availability and dominantEvent
                                        m_dictColumnIndexToID.Add(i, id);
                                        m_dictColumnIndexToID.Add(i + 1, id);
                                        m_dictIDToState.Add(id, new ResultsSubnetAvailabilityLogState());

                                        id++;
                                    }
                                }
                            }
                            // start of the aoutput proper
                            else if (strLine.Contains("Time"))
                            {
                                // The column header line with "Time" starts the data section; the
                                // subnet headers must have come before it or no columns are
                                // mapped.
                                m_bDataStarted = true;
                            }
                        }
                        else
                        {
                            // get the number of data items that we are expecting:
                            // number of columns + 1 for Time
                            int nDataItemsExpected = m_dictColumnIndexToID.Count+1;

                            aFields = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                            if (aFields.Count == nDataItemsExpected)
                            {
                                // processed output variables
                                float fTime = 0.0f;

                                fTime = Utils.FastParseFloat(aFields[0]);
                                // variables used in the loop for the column specific data
                                int nId = 0;
                                float fData = 0.0f;
                                int nData = 0;
                                for (int i = 1; i < aFields.Count; ++i)
                                {
                                    // Odd columns hold availability and are only kept; the pair is
                                    // written when its even dominant-event column is read.
                                    if (i % 2 != 0)
                                    {
                                        fData = Utils.FastParseFloat(aFields[i]);
                                    }
                                    else
                                    {
                                        if (m_dictColumnIndexToID.ContainsKey(i))
                                        {
                                            nId = m_dictColumnIndexToID[i];
                                        }
                                        nData = Utils.FastParseInt(aFields[i]);

                                        ResultsSubnetAvailabilityLogState state = m_dictIDToState[nId];
                                        if (state != null)
                                        {
                                            // condition: if the data that we are going to input is the exact same to the previous record that was entered, dont enter it
                                            // this keeps data size manageable 
                                            if (state.LastAvailability != null &&
                                                state.LastDominantEvent != null &&
                                                fData == state.LastAvailability && 
                                                nData == state.LastDominantEvent)
                                            {
                                                // A pair equal to the last one written for that
                                                // subnet is not stored, so the table holds only
                                                // changes; the first row of each subnet is always
                                                // written.
                                                continue;
                                            }
                                        

                                            m_dbDataCommand.Parameters[0].Value = nId;
                                            m_dbDataCommand.Parameters[1].Value = fTime;
                                            m_dbDataCommand.Parameters[2].Value = fData;
                                            m_dbDataCommand.Parameters[3].Value = nData;
                                            if (m_Manager.DatabaseSchemaNumber >= 10)
                                            {
                                                m_dbDataCommand.Parameters[4].Value = nRowNumber;
                                            }
                                            m_dbDataCommand.ExecuteNonQuery();

                                            // store the same values for efficiency gains
                                            state.LastAvailability = fData;
                                            state.LastDominantEvent = nData;

                                            // The counter grows only for rows actually written, so
                                            // skipped repeats leave no gaps.
                                            nRowNumber++;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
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

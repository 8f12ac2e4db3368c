using System;
using System.Diagnostics;
using System.Collections.Generic;


namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Summary description for ResultsRateManagementOperationsLog.
    /// This is the object that is responsible for reading the simulator output for the rate management operations log results and inserting 
    /// records into the appropriate table, RateManagementOperationsLogNode saves the state of each subnet item at the current time
    /// </summary>
    public class ResultsRateManagementOperationsLogNode
    {
        protected int m_tagNode;
        public int NodeTag { get { return m_tagNode; } set { m_tagNode = value; } }

        protected byte m_nAction;
        public byte Action { get { return m_nAction; } set { m_nAction = value; } }

        protected float m_fTime;
        public float Time { get { return m_fTime; } set { m_fTime = value; } }

        protected string m_strState = "";
        public string State { get { return m_strState; } set { m_strState = value; } }

        
    };

    public class ResultsRateManagementOperationsLog : ResultsBase
    {

        /// <summary>
        /// Whether we have started gathering output data or not
        /// </summary>
        protected bool m_bDataStarted = false;

        /// <summary>
        /// Maps a data column index, counting from 1 after the Time column, to the subnet tag,
        /// action and last state of that column.
        /// </summary>
        protected Dictionary<int, ResultsRateManagementOperationsLogNode> m_dictHeaderActs = new Dictionary<int, ResultsRateManagementOperationsLogNode>();

        /// <summary>
        /// ResultsRateManagementOperationsLog constructor
        /// </summary>
        public ResultsRateManagementOperationsLog()
        {
            m_nStreamNum = SimStreams.Nums.eRateManagementOperationsLog;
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
            m_dbCommand.CommandText = "INSERT INTO ResultsRateManagementOperationsLog ([NodeTag], [Action],[Time],[State]) " +
                                      "VALUES (@NodeTag, @Action, @Time, @State);";
            m_dbCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Action", System.Data.OleDb.OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@Time", System.Data.OleDb.OleDbType.Single);
            m_dbCommand.Parameters.Add("@State", System.Data.OleDb.OleDbType.BSTR);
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
            StringArrayList aFields = null;

            try
            {
                // lazy loading of command
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!string.IsNullOrWhiteSpace(strLine))
                {
                    // different scenarios
                    if (!m_bDataStarted)
                    {
                        // get the Name of the subnet HEADERS and store the foreign key (tag) that corresponds to the reference in the results
                        if (strLine.Contains("Time"))
                        {
                            // Columns whose heading has no subnet reference or whose tag cannot be
                            // found get no entry, and their data is ignored.
                            aFields = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                            
                            for (int i = 1; i < aFields.Count; ++i)
                            {
                                int nSubnetTag = 0, nSubnetRef = 0;
                                ResultsRateManagementOperationsLogNode dataToUpload = new ResultsRateManagementOperationsLogNode();
                                if (Utils.ExtractData(aFields[i], "SubNet", " ", ref nSubnetRef) &&
                                    RetrieveSubnetTagFromReference(nSubnetRef, ref nSubnetTag))
                                {
                                    dataToUpload.NodeTag = nSubnetTag;
                                    m_dictHeaderActs.Add(i, dataToUpload);
                                }
                            }
                        }
                        // get the action types that each subnets has (also HEADER data)
                        else if (strLine.Contains("Action"))
                        {
                            aFields = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                            for (int i = 0; i < aFields.Count; ++i)
                            {
                                int nAct=0;
                                ResultsRateManagementOperationsLogNode dataToUpload = new ResultsRateManagementOperationsLogNode();
                                // The Action row has no Time column in front, so its field i
                                // belongs to data column i + 1.
                                if (Utils.ExtractData(aFields[i], "Action", " ", ref nAct) &&
                                    m_dictHeaderActs.ContainsKey(i+1))
                                {
                                    dataToUpload = m_dictHeaderActs[i + 1];
                                    // The action number is narrowed to byte; values above 255
                                    // wrap.
                                    dataToUpload.Action = (byte)nAct;
                                    m_dictHeaderActs[i + 1] = dataToUpload;
                                }
                            }
                        }
                        // check that the output we are pasing is valid for this stream
                        // HACK: when the data begins the output is denoted by ---
                        else if (strLine.Contains("----------"))
                        {
                            m_bDataStarted = true;
                        }
                    }
                    else
                    {
                        aFields = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                        for (int i = 1; i < aFields.Count; ++i)
                        {
                            ResultsRateManagementOperationsLogNode dataToUpload = new ResultsRateManagementOperationsLogNode();
                            // process the information in the HEADER arrays that we have processed, build a new tuple object for each column in the results and enter that data into
                            // the appropriate table in the results database
                            float fTime = 0.0f;
                            // check that the dictionary does contain the column (linked that the output row that we are reading), if it does, get that data for processing
                            if (m_dictHeaderActs.ContainsKey(i))
                            {
                                dataToUpload = m_dictHeaderActs[i];
                                fTime = Utils.FastParseFloat(aFields[0]);
                                // different scenarios: data to upload has no state, then we initialize it with the time and state in the data output so that we can process the state and time
                                // for the next row
                                if (dataToUpload.State == "")
                                {
                                    dataToUpload.State = aFields[i];
                                    dataToUpload.Time = fTime;
                                    m_dictHeaderActs[i] = dataToUpload;
                                }
                                // check that it isnt the same state
                                else if (fTime > dataToUpload.Time && dataToUpload.State != aFields[i])
                                {
                                    m_dbCommand.Parameters[0].Value = dataToUpload.NodeTag;
                                    m_dbCommand.Parameters[1].Value = dataToUpload.Action;
                                    m_dbCommand.Parameters[2].Value = dataToUpload.Time;
                                    m_dbCommand.Parameters[3].Value = dataToUpload.State;
                                    m_dbCommand.ExecuteNonQuery();
                                    if (dataToUpload.State != aFields[i])
                                    {
                                        dataToUpload.Time = fTime;
                                        dataToUpload.State = aFields[i];
                                        m_dictHeaderActs[i] = dataToUpload;
                                    }
                                }
                                // this is the case when no new states happen, we only need to update the recorded time
                                else if (fTime == dataToUpload.Time)
                                {
                                    dataToUpload.State = aFields[i];
                                    dataToUpload.Time = fTime;
                                    m_dictHeaderActs[i] = dataToUpload;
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


        /// <summary>
        /// The manager calls this method when the simulator has finished running, so we can perform cleanup operations
        /// For this class, this method is used to store any potential hanging/remaining state for each subnet
        /// By remaining we mean that there are no more state changes, so we store the states in the dictionary one last time
        /// </summary>
        public override void SimulatorFinishedCleanUp()
        {
            try
            {
                ResultsRateManagementOperationsLogNode dataToUpload = new ResultsRateManagementOperationsLogNode();

                if (m_dictHeaderActs != null)
                {
                    foreach (ResultsRateManagementOperationsLogNode node in m_dictHeaderActs.Values)
                    {
                        // Every mapped column is written, whichever data column index it has.
                        dataToUpload = node;

                        m_dbCommand.Parameters[0].Value = dataToUpload.NodeTag;
                        m_dbCommand.Parameters[1].Value = dataToUpload.Action;
                        m_dbCommand.Parameters[2].Value = dataToUpload.Time;
                        m_dbCommand.Parameters[3].Value = dataToUpload.State;
                        m_dbCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (System.Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }

    }

}

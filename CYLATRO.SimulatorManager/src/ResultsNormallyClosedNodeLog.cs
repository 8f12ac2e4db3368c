using System;
using System.Diagnostics;
using System.Collections.Generic;


namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Summary description for ResultsNormallyClosedNodeLogNode.
    /// Holds information abouth the normally closed node log node, usefull when parsing the results for that steam.
    /// </summary>
    public class ResultsNormallyClosedNodeLogNode
    {
        protected int m_tagNode;
        public int NodeTag { get { return m_tagNode; } set { m_tagNode = value; } }

        protected float m_fTime;
        public float Time { get { return m_fTime; } set { m_fTime = value; } }

        protected string m_strState = "";
        public string State { get { return m_strState; } set { m_strState = value; } }

        
    }

    /// <summary>
    /// Summary description for ResultsNormallyClosedNodeLog.
    /// This is the object that is responsible for reading the simulator output for the Results Normally Closed Node Log 
    /// stream, and inserting  records into the table where its stored.
    /// </summary>
    public class ResultsNormallyClosedNodeLog : ResultsBase
    {

        /// <summary>
        /// Whether we have started gathering output data or not
        /// </summary>
        protected bool m_bDataStarted = false;

        /// <summary>
        /// Holds the number of the next record number to enter
        /// </summary>
        protected int m_nRecNum;

        /// <summary>
        /// Filled nowhere in this class; rows are written straight from the parsed fields.
        /// </summary>
        protected List<ResultsNormallyClosedNodeLogNode> m_listNodes = new List<ResultsNormallyClosedNodeLogNode>();
        /// <summary>
        /// Maps a column number to a node tag in the database
        /// </summary>
        protected Dictionary<int, int> m_dictHeader = new Dictionary<int, int>();
        /// <summary>
        /// Keeps track of the last state (charged or discharged) of a node 
        /// </summary>
        protected Dictionary<int, string> m_dictHistState = new Dictionary<int, string>();
        /// <summary>
        /// ResultsNormallyClosedNodeLog constructor
        /// </summary>
        public ResultsNormallyClosedNodeLog()
        {
            m_nStreamNum = SimStreams.Nums.eNormallyClosedNodeLog;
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
            m_dbCommand.CommandText = "INSERT INTO ResultsNormallyClosedNodeLog ([Id],[NodeTag],[Time],[State]) " +
                                      "VALUES (@Id, @NodeTag, @Time, @State);";
            m_dbCommand.Parameters.Add("@Id", System.Data.OleDb.OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeTag", System.Data.OleDb.OleDbType.Integer);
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
                        // get the reference for the subnet(s), convert it to tag and store it in the mapping dictionary, use the column as the key
                        if (strLine.Contains("Time"))
                        {   
                            aFields = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                            for (int i = 1; i < aFields.Count; ++i)
                            {
                                int nSubnetTag = 0, nSubnetRef = 0;

                                // Columns whose heading has no subnet reference or no tag are left
                                // unmapped, and a column already mapped keeps its first tag.
                                if (Utils.ExtractData(aFields[i], "SubNet", " ", ref nSubnetRef) &&
                                    RetrieveSubnetTagFromReference(nSubnetRef, ref nSubnetTag) && 
                                    !m_dictHeader.ContainsKey(i))
                                {
                                    m_dictHeader.Add(i, nSubnetTag);
                                }
                            }
                        }
                        // check that the output we are pasing is valid for this stream
                        // HACK: when the data begins the output is denoted by ----
                        else if (strLine.Contains("----------"))
                        {
                            m_bDataStarted = true;
                        }
                    }
                    else
                    {
                        // A column whose heading gave no subnet is skipped.
                        int nNodeTag = 0;
                        aFields = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                        for (int i = 1; i < aFields.Count; ++i)
                        {
                            // again, this conditional statement is not very good, but we have to do it because there is no consistent way to determine when the data ends,
                            //  the data doesnt end with the typical markings for the stream
                            if (!m_dictHeader.TryGetValue(i, out nNodeTag))
                            {
                                continue;
                            } 
                            
                            // intuition: if the nodes state has already been recorded, only update it if its changed and then update the mapping dictionary
                            if (m_dictHistState.ContainsKey(nNodeTag))
                            {
                                if (m_dictHistState[nNodeTag] != aFields[i])
                                {
                                    m_dictHistState[nNodeTag] = aFields[i];
                                    m_dbCommand.Parameters[0].Value = m_nRecNum;
                                    m_dbCommand.Parameters[1].Value = nNodeTag;
                                    // The time is bound as the raw text of the first field and
                                    // left for the provider to convert to a single.
                                    m_dbCommand.Parameters[2].Value = aFields[0];
                                    m_dbCommand.Parameters[3].Value = aFields[i];
                                    m_dbCommand.ExecuteNonQuery();

                                    // Record ids start at 0 and grow only with written rows, so
                                    // they stay dense across lines.
                                    m_nRecNum++;
                                }
                            }
                            // HACK: intuition: we never recorded the state of this node, so update the mapping dictionary to reflect that
                            else
                            {
                                m_dictHistState.Add(nNodeTag, aFields[i]);

                                m_dbCommand.Parameters[0].Value = m_nRecNum;
                                m_dbCommand.Parameters[1].Value = nNodeTag;
                                m_dbCommand.Parameters[2].Value = aFields[0];
                                m_dbCommand.Parameters[3].Value = aFields[i];
                                m_dbCommand.ExecuteNonQuery();

                                m_nRecNum++;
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

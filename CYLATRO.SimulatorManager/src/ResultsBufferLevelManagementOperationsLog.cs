/*
 * Turns the buffer-level management operations log stream into database rows. A header line gives
 * each tank column a node tag and a name. The "Action" line writes one
 * ResultsBufferLevelManagementOperationsLog row per tank and switches to data mode. Time rows then
 * feed ResultsBufferLevelManagementOperationsLogData with each state and the time it began.
 * InterpretSimulatorDataLine handles one line per call and prepares both commands on its first
 * call. A per-column history holds each state until a different one appears, so
 * SimulatorFinishedCleanUp must run after the last line to write the states still held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Server;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Holds one column's current state and the time that state was first seen in the data rows.
    /// </summary>
    public class ResultsBufferLevelManagementOperationsLogData
    {
        protected float m_fTime = 0;
        protected string m_strState = "";

        public float Time
        {
            get
            {
                return m_fTime;
            }
            set
            {
                m_fTime = value;
            }
        }

        public string State
        {
            get
            {
                return m_strState;
            }
            set
            {
                m_strState = value;
            }
        }

        public ResultsBufferLevelManagementOperationsLogData() { }
    }

    public class ResultsBufferLevelManagementOperationsLog : ResultsBase
    {
        /// <summary>
        /// Set at the end of the "Action" line, so the line after it is already read as data.
        /// </summary>
        protected bool m_bDataStarted = false;
        protected OleDbCommand m_dbDataCommand;

        /// <summary>
        /// Both maps are keyed by header column position (1 upward) and are filled together, so
        /// they hold the same keys.
        /// </summary>
        protected Dictionary<int, string> m_dictColumnIndexToTankName = new Dictionary<int, string>();
        protected Dictionary<int, int> m_dictColumnIndexToNodeTag = new Dictionary<int, int>();
        /// <summary>
        /// Maps column position to the state being tracked and the time that state began; entries
        /// are written on a change of state or at clean-up.
        /// </summary>
        protected Dictionary<int, ResultsBufferLevelManagementOperationsLogData> m_dictStateHist = new Dictionary<int, ResultsBufferLevelManagementOperationsLogData>();
        protected ResultsBufferLevelManagementOperationsLogData m_nodeData = new ResultsBufferLevelManagementOperationsLogData();



        public ResultsBufferLevelManagementOperationsLog() : base()
        {
            m_nStreamNum = SimStreams.Nums.eBufferLevelManagementOperationsLog;
        }

        public override void Dispose()
        {
            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
            base.Dispose();
        }

        protected override void PrepareDBCommand()
        {
            // The base preparation runs first; OleDb binds parameters by position, so the Add
            // order must match the VALUES list for both commands.
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsBufferLevelManagementOperationsLog " +
                                                 "([ID], [NodeTag], [TankName],[ActionNum]) " +
                                         "VALUES (@ID, @NodeTag, @TankName, @ActionNum);";

            m_dbCommand.Parameters.Add("@ID", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@TankName", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@ActionNum", OleDbType.SmallInt);


            m_dbCommand.Prepare();

            m_dbDataCommand = new OleDbCommand();
            // The data command uses the manager's connection and transaction, like the header
            // command.
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsBufferLevelManagementOperationsLogData " +
                                                "([ParentID], [Time], [State]) " +
                                         "VALUES (@ParentID, @Time, @State);";
            m_dbDataCommand.Parameters.Add("@ParentID", OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@Time",     OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@State",    OleDbType.BSTR);

            m_dbDataCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool blnResult = true;
            StringArrayList slData = null;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!(String.IsNullOrWhiteSpace(strLine)))
                {
                    if (!m_bDataStarted)
                    {
                        // A line containing "|(" is taken as the tank header; the "Action" check
                        // is only reached for other lines.
                        if (strLine.Contains("|("))
                        {
                            // beginning of the header lines.
                            slData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                            // Each non-blank cell from position 1 gives a node tag from its
                            // bracketed prefix (the reference is read but not kept) and a tank
                            // name. The name is the text after the first ')', e.g. "(x)T1" keeps
                            // "T1".
                            for (int index = 1; index < slData.Count; index++)
                            {
                                string tankName = slData[index];
                                if (!(String.IsNullOrWhiteSpace(tankName)))
                                {
                                    int nodeTag = 0; int nodeRef = 0;

                                    this.ExtractBracketedNodeTagAndRef(tankName, out nodeTag, out nodeRef);

                                    int indexBracket = tankName.IndexOf(')');
                                    if (indexBracket != -1)
                                    {
                                        tankName = tankName.Substring(indexBracket + 1);
                                    }

                                    // Add throws on a column already mapped, so a repeated header
                                    // line fails here and the line returns false.
                                    m_dictColumnIndexToTankName.Add(index, tankName);
                                    m_dictColumnIndexToNodeTag.Add(index, nodeTag);
                                }
                            }
                        }
                        else if (strLine.Contains("Action"))
                        {
                            slData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                            // Each non-blank cell at position index writes header row ID index
                            // with the tank in that column. A cell in a column that had no tank
                            // makes the lookup throw.
                            for (int index = 1; index < slData.Count; index++)
                            {
                                int actionNum = 0;
                                if (!(slData[index] == ""))
                                {
                                    Utils.ExtractData(slData[index], "Action", "", ref actionNum);

                                    m_dbCommand.Parameters[0].Value = index;
                                    m_dbCommand.Parameters[1].Value = m_dictColumnIndexToNodeTag[index];
                                    m_dbCommand.Parameters[2].Value = m_dictColumnIndexToTankName[index];
                                    m_dbCommand.Parameters[3].Value = actionNum;

                                    m_dbCommand.ExecuteNonQuery();
                                }
                            }
                            // Data mode starts after this line, even if no cell on it was written.
                            m_bDataStarted = true;
                        }

                    }
                    else
                    {
                        // Rows whose field count differs from the tank columns plus the time field
                        // are skipped without error. This drops separator or partial lines; e.g.
                        // with 3 tanks, only rows of 4 fields are read.
                        int expectedCount = m_dictColumnIndexToTankName.Count + 1;
                        slData = Utils.ExtractDelimitedStrings(strLine, '|', true, true);
                        if (slData.Count == expectedCount)
                        {
                            float time = 0;
                            time = Utils.FastParseFloat(slData[0]);

                            string state = "";

                            // Each column's first row stores (time, state). A later time with a
                            // new state writes the stored pair and replaces it, so rows t=1 "Low",
                            // t=3 "Low", t=6 "High" write only (column, 1, "Low") here. An equal
                            // time overwrites the stored state, and an earlier time is ignored.
                            for (int index = 1; index < slData.Count; index++)
                            {
                                Nullable<int> arrayIndex = index;

                                m_nodeData = new ResultsBufferLevelManagementOperationsLogData();

                                state = slData[index];
                                if (!m_dictStateHist.ContainsKey(index))
                                {
                                    m_nodeData.Time = time;
                                    m_nodeData.State = state;
                                    m_dictStateHist.Add(index, m_nodeData);
                                }
                                else
                                {
                                    m_nodeData = m_dictStateHist[index];
                                    if (time == m_nodeData.Time)
                                    {
                                        m_nodeData.Time = time;
                                        m_nodeData.State = state;
                                        m_dictStateHist[index] = m_nodeData;
                                    }
                                    else if (time > m_nodeData.Time && state != m_nodeData.State)
                                    {
                                        // The column position is the ParentID of the data row and
                                        // matches the ID given to that column's header row.
                                        m_dbDataCommand.Parameters[0].Value = arrayIndex;
                                        m_dbDataCommand.Parameters[1].Value = m_nodeData.Time;
                                        m_dbDataCommand.Parameters[2].Value = m_nodeData.State;

                                        m_dbDataCommand.ExecuteNonQuery();

                                        m_nodeData.Time = time;
                                        m_nodeData.State = state;
                                        m_dictStateHist[index] = m_nodeData;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is traced when error tracing is on and becomes a false return; fields
                // set before it keep their values.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                blnResult = false;
            }

            return blnResult;
        }

        public override void SimulatorFinishedCleanUp()
        {
            try
            {
                // Writes the state each column still holds, e.g. (column, 6, "High") after the
                // trace above. Data rows add columns in order from 1, so the keys run 1..Count and
                // index + 1 reaches every entry.
                if (m_dictStateHist != null)
                {
                    for (int index = 0; index < m_dictStateHist.Count; index++)
                    {
                        Nullable<int> arrayIndex = index + 1;
                        m_nodeData = m_dictStateHist[(int)arrayIndex];
                        m_dbDataCommand.Parameters[0].Value = arrayIndex;
                        m_dbDataCommand.Parameters[1].Value = m_nodeData.Time;
                        m_dbDataCommand.Parameters[2].Value = m_nodeData.State;

                        m_dbDataCommand.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
        }
    }
}

/*
 * Turns the blending-management operations log stream into database rows. Header lines give one
 * ResultsBlendingManagementOperationsLog row per tank column with its action number. Later data
 * lines give ResultsBlendingManagementOperationsLogData rows, each holding a state and the time
 * that state began. InterpretSimulatorDataLine is called once per line, creates both prepared
 * commands on its first call and switches from header to data mode at the dashed separator. A
 * per-column history keeps each state until a different one appears, so SimulatorFinishedCleanUp
 * must run after the last line to write the states still held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Server;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    public class ResultsBlendingManagementOperationsLog : ResultsBase
    {
        /// <summary>
        /// Set by the dashed separator line; from then on every non-blank line is read as a time
        /// row.
        /// </summary>
        protected bool m_bDataStarted = false;
        protected OleDbCommand m_dbDataCommand;

        /// <summary>
        /// Filled from the "Time" header line: maps header column position (1 upward) to the tank
        /// found in that column, for the "Action" line to read.
        /// </summary>
        protected Dictionary<int, ResultsBlendingManagementOperationsLogTank> m_dictColumnIndexToTank = new Dictionary<int, ResultsBlendingManagementOperationsLogTank>();
        /// <summary>
        /// Maps column position to the state being tracked and the time that state began; an entry
        /// is written only once the column changes to another state or the stream ends.
        /// </summary>
        protected Dictionary<int, ResultsBlendingManagementOperationsLogData> m_dictStateHist = new Dictionary<int, ResultsBlendingManagementOperationsLogData>();
        /// <summary>
        /// Scratch slot shared by the parse and clean-up loops; it points either at a new entry or
        /// at the one already held in the history.
        /// </summary>
        protected ResultsBlendingManagementOperationsLogData m_nodeData = new ResultsBlendingManagementOperationsLogData();



        public ResultsBlendingManagementOperationsLog() : base()
        {
            m_nStreamNum = SimStreams.Nums.eBlendingManagementOperationsLog;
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
            // The base preparation runs first, and this override then sets m_dbCommand's text and
            // parameters. OleDb binds parameters by position, so the Add calls must stay in the
            // same order as the VALUES list.
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsBlendingManagementOperationsLog ([Id],[TankTag],[TankId],[ActionNum])" +
                                                "VALUES (@Id, @TankTag, @TagId, @ActionNum);";

            m_dbCommand.Parameters.Add("@Id", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@TankTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@TankId", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@ActionNum", OleDbType.SmallInt);

            m_dbCommand.Prepare();

            // The second command uses the manager's connection and transaction, so data rows go in
            // alongside the tank rows.
            m_dbDataCommand = new OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsBlendingManagementOperationsLogData " +
                                                "([ParentId], [Time], [State]) " +
                                         "VALUES (@ParentId, @Time, @State);";
            m_dbDataCommand.Parameters.Add("@ParentId", OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@Time", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@State", OleDbType.BSTR);

            m_dbDataCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool blnResult = true;
            StringArrayList slData = null;

            try
            {
                // Commands are prepared lazily, on the first line this object is given.
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!(String.IsNullOrWhiteSpace(strLine)))
                {
                    // Header mode tests its three cases in this order, so a line containing both
                    // "Time" and "Action" is taken as the tank header.
                    if (!m_bDataStarted)
                    {
                        if (strLine.Contains("Time"))
                        {
                            slData = Utils.ExtractDelimitedStrings(strLine, '|', true, true);

                            // Position 0 is skipped. Each non-blank cell from 1 on gets a tank
                            // whose ID is the number after "SubNet" and whose tag is looked up
                            // from that number; the tag stays 0 when no number is extracted.
                            for (int index = 1; index < slData.Count; index++)
                            {
                                int tankTag = 0; int tankId = 0;
                                var tank = new ResultsBlendingManagementOperationsLogTank();
                                if (slData[index] != "")
                                {
                                    if (Utils.ExtractData(slData[index], "SubNet", "", ref tankId))
                                    {
                                        RetrieveSubnetTagFromReference(tankId, ref tankTag);
                                    }
                                    tank.TankTag = tankTag;
                                    tank.TankId = tankId;

                                    // A repeated header line keeps the first tank found for each
                                    // column.
                                    if (!m_dictColumnIndexToTank.ContainsKey(index))
                                    {
                                        m_dictColumnIndexToTank.Add(index, tank);
                                    }
                                }
                            }
                        }
                        else if (strLine.Contains("Action"))
                        {
                            slData = Utils.ExtractDelimitedStrings(strLine, '|', true, true);

                            // Action cells are counted from 0, so the cell at position index pairs
                            // with the tank stored for column index + 1 and is written with Id
                            // index + 1; the first cell goes with header column 1. A non-blank
                            // cell with no tank at that column makes the lookup throw, which ends
                            // the line with false.
                            for (int index = 0; index < slData.Count; index++)
                            {
                                int actionNum = 0;
                                if (!(slData[index] == ""))
                                {
                                    Utils.ExtractData(slData[index], "Action", "", ref actionNum);

                                    m_dbCommand.Parameters[0].Value = index + 1;
                                    m_dbCommand.Parameters[1].Value = m_dictColumnIndexToTank[index + 1].TankTag;
                                    m_dbCommand.Parameters[2].Value = m_dictColumnIndexToTank[index + 1].TankId;
                                    m_dbCommand.Parameters[3].Value = (byte)actionNum;

                                    m_dbCommand.ExecuteNonQuery();
                                }
                            }
                        }
                        else if (strLine.Contains("----------"))
                        {
                            m_bDataStarted = true;
                        }
                    }
                    else
                    {
                        // Data row: field 0 is the time, and fields 1 onward hold one state per
                        // tank column.
                        slData = Utils.ExtractDelimitedStrings(strLine, '|', true, true);

                        float time = 0;
                        time = Utils.FastParseFloat(slData[0]);

                        string state = "";

                        // For one column: t=0 "Idle" is stored; t=5 "Idle" changes nothing, so the
                        // start time stays 0; t=10 "Mixing" writes (column, 0, "Idle") and stores
                        // (10, "Mixing"). A row at an equal time overwrites the stored state, and
                        // a row at an earlier time is ignored.
                        for (int index = 1; index < slData.Count; index++)
                        {
                            m_nodeData = new ResultsBlendingManagementOperationsLogData();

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
                                    // The time written is when the old state began, not the
                                    // current row's time.
                                    m_dbDataCommand.Parameters[0].Value = (byte)index;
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
            catch (Exception e)
            {
                // A failure is traced when error tracing is on and becomes a false return; nothing
                // is rethrown, and fields set before the failure keep their values.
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
                // Writes the state each column still holds at the end of the stream, e.g. (column,
                // 10, "Mixing") after the trace above. Data rows add columns in order from 1, so
                // the keys run 1..Count and index + 1 reaches every entry.
                if (m_dictStateHist != null)
                {
                    for (int index = 0; index < m_dictStateHist.Count; index++)
                    {
                        m_nodeData = m_dictStateHist[index + 1];
                        m_dbDataCommand.Parameters[0].Value = (byte)index + 1;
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

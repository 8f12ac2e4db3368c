/*
 * Turns the flaring log stream into database rows. The "Time" header line writes one
 * ResultsFlaringLog row per flare column, with its subnet reference, its tag and the name in
 * brackets. Each data row writes a ResultsFlaringLogData row whenever a column's state first
 * appears or changes. InterpretSimulatorDataLine handles one line per call, prepares both commands
 * on its first call and switches to data mode at the dashed separator. Because each change is
 * written as soon as it is seen, no rows are left pending at the end of the stream.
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
    /// Holds the last state written for a column and the time of that write.
    /// </summary>
    public class ResultsFlaringLogData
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

        public ResultsFlaringLogData() { }
    }

    public class ResultsFlaringLog : ResultsBase
    {
        protected bool m_bDataStarted = false;
        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// Next header ID. It advances for every column position on the header line, blank or not,
        /// so IDs follow column positions; e.g. cells "SubNet 3 (Flare A)", "", "SubNet 7 (Flare
        /// B)" give IDs 1 and 3.
        /// </summary>
        protected int m_recId = 1;

        /// <summary>
        /// Maps header column position (1 upward) to the ID written for that column, which data
        /// rows use as ParentId.
        /// </summary>
        protected Dictionary<int, int> m_dictColumnIndexToId = new Dictionary<int, int>();
        /// <summary>
        /// Maps column position to the last state written and its time.
        /// </summary>
        protected Dictionary<int, ResultsFlaringLogData> m_dictStateHist = new Dictionary<int, ResultsFlaringLogData>();



        public ResultsFlaringLog() : base()
        {
            m_nStreamNum = SimStreams.Nums.eFlaringLog;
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
            base.PrepareDBCommand();
            // OleDb binds parameters by position, so the Add calls keep the order of the VALUES
            // list for both commands.
            m_dbCommand.CommandText = "INSERT INTO ResultsFlaringLog ([ID],[NodeTag],[NodeRef], [FlareName])" +
                                                "VALUES (@ID, @NodeTag, @NodeRef, @FlareName);";

            m_dbCommand.Parameters.Add("@ID", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@NodeRef", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@FlareName", OleDbType.BSTR);

            m_dbCommand.Prepare();

            m_dbDataCommand = new OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsFlaringLogData " +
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
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!String.IsNullOrWhiteSpace(strLine))
                {
                    if (!m_bDataStarted)
                    {
                        if (strLine.Contains("Time"))
                        {
                            slData = Utils.ExtractDelimitedStrings(strLine, '|', true, true);

                            // Each non-blank cell from position 1 gives a subnet reference (the
                            // number after "SubNet"), a tag looked up from it, and a name from the
                            // bracket text.
                            for (int index = 1; index < slData.Count; index++)
                            {
                                int subnet = 0;
                                string name = "";

                                if (slData[index] != "")
                                {
                                    Utils.ExtractData(slData[index], "SubNet", "", ref subnet);
                                    int subnetTag = 0;
                                    RetrieveSubnetTagFromReference(subnet, ref subnetTag);

                                    name = GetDescriptionInsideBrackets(slData[index]);

                                    // A column keeps the first ID it was given, but the header row
                                    // is inserted every time the line is seen.
                                    if (!m_dictColumnIndexToId.ContainsKey(index))
                                    {
                                        m_dictColumnIndexToId.Add(index, m_recId);
                                    }

                                    m_dbCommand.Parameters[0].Value = m_recId;
                                    m_dbCommand.Parameters[1].Value = subnetTag;
                                    m_dbCommand.Parameters[2].Value = subnet;
                                    m_dbCommand.Parameters[3].Value = name;

                                    m_dbCommand.ExecuteNonQuery();
                                }
                                m_recId++;
                            }
                        }
                        else if (strLine.Contains("------"))
                        {
                            m_bDataStarted = true;
                        }
                    }
                    else
                    {
                        // Data rows have two fields before the states (position 0 is unused, and
                        // the time is at 1). A row is read only when it has exactly two fields
                        // plus one per mapped column, e.g. 4 fields for 2 flares.
                        int expSL = m_dictColumnIndexToId.Count + 2;
                        slData = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        if (slData.Count == expSL)
                        {
                            float time = 0;

                            time = Utils.FastParseFloat(slData[1]);

                            byte id = 0;
                            string state = "";
                            for (int index = 2; index < slData.Count; index++)
                            {
                                ResultsFlaringLogData node = new ResultsFlaringLogData();
                                // Data field index corresponds to header column index - 1, which
                                // is also the key for the state history.
                                if (m_dictColumnIndexToId.ContainsKey(index - 1))
                                {
                                    id = (byte)m_dictColumnIndexToId[index - 1];
                                }

                                state = slData[index];
                                // Blank states are skipped and leave the stored state untouched.
                                if (state != "")
                                {
                                    // The state history is keyed by column, for both the test and
                                    // the Add.
                                    if (!m_dictStateHist.ContainsKey(index - 1))
                                    {
                                        node.Time = time;
                                        node.State = state;
                                        m_dictStateHist.Add(index - 1, node);

                                        m_dbDataCommand.Parameters[0].Value = id;
                                        m_dbDataCommand.Parameters[1].Value = time;
                                        m_dbDataCommand.Parameters[2].Value = state;

                                        m_dbDataCommand.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        node = m_dictStateHist[index - 1];
                                        // For one column: t=0 "Off" is written on first sight as
                                        // (id, 0, "Off"); t=2 "Off" writes nothing; t=4 "On"
                                        // writes (id, 4, "On"). A new state at the same time is
                                        // written as well, while an earlier time is ignored.
                                        if (node.Time <= time && node.State != state)
                                        {
                                            node.Time = time;
                                            node.State = state;
                                            m_dictStateHist[index - 1] = node;

                                            m_dbDataCommand.Parameters[0].Value = id;
                                            m_dbDataCommand.Parameters[1].Value = time;
                                            m_dbDataCommand.Parameters[2].Value = state;

                                            m_dbDataCommand.ExecuteNonQuery();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is traced when error tracing is on and becomes a false return; rows
                // already written for the line stay written.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
                blnResult = false;
            }

            return blnResult;
        }

        /// <summary>
        /// Returns the text between the last '(' and the last ')', trimmed. If the last ')' comes
        /// before the last '(' or is absent, the text after that '(' is used. With no '(' at all,
        /// the input comes back unchanged. E.g. "SubNet 4 (North Flare)" gives "North Flare" and
        /// "SubNet 4 (North" gives "North".
        /// </summary>
        private string GetDescriptionInsideBrackets(string description)
        {
            var desc = description;
            var indexFirstBracket = desc.LastIndexOf("(");
            var indexLastBracket = desc.LastIndexOf(")");
            if (indexLastBracket < indexFirstBracket)
            {
                description = desc.Substring(indexFirstBracket + 1).Trim();
            }
            else if (indexFirstBracket != -1 && indexLastBracket != -1)
            {
                description = desc.Substring(indexFirstBracket + 1, (indexLastBracket - indexFirstBracket - 1)).Trim();
            }
            return description;
        }
    }
}

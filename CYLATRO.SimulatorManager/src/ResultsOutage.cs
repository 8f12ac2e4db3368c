using System;
using System.Data.OleDb;
using System.Collections;
using System.IO;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// Class to handle results from the "Outage Simulation VxxxxOutage.txt" file.
    /// </summary>
    public class ResultsOutage : ResultsBase
    {
        /// <summary>
        /// First "data row" started?
        /// </summary>
        protected bool m_bDataStarted;

        /// <summary>
        /// Database commmand object used for the contributors table in the database.
        /// </summary>
        protected OleDbCommand m_dbContributorsCommand;

        /// <summary>
        /// Current simulation cycle.
        /// </summary>
        protected Int16 m_nCycle;

        /// <summary>
        /// Have we processed at least one outage?
        /// </summary>
        protected bool m_bReceivedAtLeastOneOutage;

        /// <summary>
        /// Memory of the global outages blob, before inserting it in the database.
        /// We won't put anything in this, unless the Properties.Settings.Default.WriteDataToBlob
        /// flag is true.
        /// </summary>
        protected MemoryStream m_stream;

        /// <summary>
        /// Memory of the contributors blob, before inserting it in the database.
        /// We won't put anything in this, unless the Properties.Settings.Default.WriteDataToBlob
        /// flag is true.
        /// </summary>
        protected MemoryStream m_streamContributors;

        /// <summary>
        /// ID of the global outages.
        /// </summary>
        protected Int32 m_nID;


        /// <summary>
        /// Constructor.
        /// </summary>
        public ResultsOutage()
            : base()
        {
            // When blob mode is on, rows are collected in memory and written to the database once,
            // in SimulatorFinishedCleanUp.
            m_nStreamNum = SimStreams.Nums.eOutageGlobalUtilization;

            // If we're writing to blobs, prepare the initial content of the blob with a version identifier.
            if (Properties.Settings.Default.WriteDataToBlob > 0)
            {
                m_stream = new MemoryStream();
                // Each blob starts with a short version number of 1 that readers must expect
                // before any data.
                Utils.WriteToStream(m_stream, (short)1); // Currently at version 1.

                m_streamContributors = new MemoryStream();
                Utils.WriteToStream(m_streamContributors, (short)1); // Currently at version 1.
            }
        }

        /// <summary>
        /// Dispose of resources.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // The second command and both streams are owned by this class, so they are released
            // here.
            if (m_dbContributorsCommand != null)
            {
                m_dbContributorsCommand.Dispose();
                m_dbContributorsCommand = null;
            }

            if (m_stream != null)
            {
                m_stream.Close();
                m_stream = null;
            }

            if (m_streamContributors != null)
            {
                m_streamContributors.Close();
                m_streamContributors = null;
            }
        }

        /// <summary>
        /// Prepare database save command.
        /// </summary>
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsOutage"
                                    + " (ID, Cycle, OutageNumber, StartTime, EndTime, Duration, NodeTag) "
                                    + "VALUES (@ID, @Cycle, @OutageNumber, @StartTime, @EndTime, @Duration, @NodeTag)";
            m_dbCommand.Parameters.Add("@ID", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@Cycle", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@OutageNumber", OleDbType.Integer);
            m_dbCommand.Parameters.Add("@StartTime", OleDbType.Single);
            m_dbCommand.Parameters.Add("@EndTime", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Duration", OleDbType.Single);
            m_dbCommand.Parameters.Add("@NodeTag", OleDbType.Integer);
            m_dbCommand.Prepare();

            // Prepare another db command for the contributors.
            m_dbContributorsCommand = new OleDbCommand();
            m_dbContributorsCommand.Connection = m_Manager.DBConnection;
            m_dbContributorsCommand.Transaction = m_Manager.DBTransaction;
            m_dbContributorsCommand.CommandText = "INSERT INTO ResultsOutageContributors"
                                                + " (ParentID, Cycle, OutageNumber, ContributorTag, ContributorNumber) "
                                                + "VALUES (@ParentID, @Cycle, @OutageNumber, @ContributorTag, @ContributorNumber)";
            m_dbContributorsCommand.Parameters.Add("@ParentID", OleDbType.Integer);
            m_dbContributorsCommand.Parameters.Add("@Cycle", OleDbType.SmallInt);
            m_dbContributorsCommand.Parameters.Add("@OutageNumber", OleDbType.Integer);
            m_dbContributorsCommand.Parameters.Add("@ContributorTag", OleDbType.Integer);
            // ContributorNumber is a TinyInt, so contributor positions are limited to the byte
            // range.
            m_dbContributorsCommand.Parameters.Add("@ContributorNumber", OleDbType.TinyInt);
            m_dbContributorsCommand.Prepare();
        }

        /// <summary>
        /// Interpret a simulator data line.
        /// </summary>
        /// <param name="strLine">Single, raw data line from simulator.</param>
        /// <param name="nStreamNum">If not null, the stream number being interpreted.</param>
        /// <returns>True if successful; false if any problem.</returns>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bSuccess = true;
            string strData = "";
            StringArrayList strItems = null;
            StringArrayList contributors = null;
            string contributorsStr = "";
            int nOutageNumber = 0;
            float start = 0, end = 0, duration = 0;
            int nSubnetNodeID = 0;
            int nSubnetTag = 0;
            int nContributorID = 0;
            int nContributorTag = 0;
            string strContributorNotFoundErrors = "";
            int x = 0;
            int tmpPos = 0;

            try
            {
                if (m_dbCommand == null) { PrepareDBCommand(); }

                // A "SIMULATION" header line starts a new cycle and updates the cycle number used
                // by every row that follows.
                if (strLine.IndexOf("SIMULATION") != -1) // This signifies the start of each cycle.
                {
                    Utils.ExtractData(strLine, "SIMULATION NR.", "", ref m_nCycle);

                    if (Properties.Settings.Default.WriteDataToBlob > 0)
                    {
                        // Prepare marker in blob noting begin of new cycle.
                        Utils.WriteToStream(m_stream, (byte)0);
                        Utils.WriteToStream(m_stream, m_nCycle);

                        // Same in the blob of the contributors.
                        Utils.WriteToStream(m_streamContributors, (byte)0);
                        Utils.WriteToStream(m_streamContributors, m_nCycle);
                    }
                }
                else if (!m_bDataStarted)
                {
                    // Proceding lines must be skiped, we're not interested in this data here.
                    // Wait until first row of data is found.
                    m_bDataStarted = (strLine.IndexOf("---------") > 0);
                }
                else if (strLine.Length > 10 && strLine.IndexOf("Outages") == -1 && strLine.IndexOf("-----") == -1)
                {
                    // First, look for the contributors string.
                    contributorsStr = "";
                    // Everything after the first colon is the contributor list, and it is cut off
                    // before the numeric fields are split.
                    tmpPos = strLine.IndexOf(":");
                    if (-1 != tmpPos)
                    {
                        // We found "Sn.Conn:". That signifies that the outage has contributors.
                        // The delimiter for the contributors is ":"
                        contributorsStr = strLine.Substring(tmpPos + 1).Trim();
                        strLine = strLine.Substring(0, tmpPos);
                    }

                    // First, retrieve data for report.
                    strItems = Utils.ExtractDelimitedStrings(strLine, ' ', true, true);
                    // At least five space-separated fields are needed; any extra ones are ignored.
                    if (strItems.Count < 5)
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(5, (int)m_nStreamNum, strLine);

                    // First, extract the numeric data.
                    for (x = 0; x < 5; x++)
                    {
                        strData = strItems[x];

                        switch (x)
                        {
                            case 0:
                                nOutageNumber = Utils.FastParseInt(strData);
                                break;
                            case 1:
                                start = Utils.FastParseFloat(strData);
                                break;
                            case 2:
                                end = Utils.FastParseFloat(strData);
                                break;
                            case 3:
                                duration = Utils.FastParseFloat(strData);
                                break;
                            case 4:
                                nSubnetNodeID = Utils.FastParseInt(strData);
                                break;
                        }
                    }

                    // Retrieve the subnet tag from ID.
                    RetrieveSubnetTagFromReference(nSubnetNodeID, ref nSubnetTag);

                    // Write data to DB.
                    m_bReceivedAtLeastOneOutage = true;
                    // m_nID counts outages across all cycles and links each outage to its
                    // contributor rows as ParentID.
                    m_nID++;
                    if (Properties.Settings.Default.WriteDataToBlob > 0)
                    {
                        // Row layout: byte 1, Int32 ID, three floats, Int32 subnet tag. The cycle
                        // is implied by the last marker and the outage number is not written.
                        Utils.WriteToStream(m_stream, (byte)1); // Marker that we're inserting an actual row (rather than the cycle marker).
                        Utils.WriteToStream(m_stream, m_nID);
                        Utils.WriteToStream(m_stream, start);
                        Utils.WriteToStream(m_stream, end);
                        Utils.WriteToStream(m_stream, duration);
                        Utils.WriteToStream(m_stream, nSubnetTag);
                    }
                    else
                    {
                        // Write each row in the DB.
                        m_dbCommand.Parameters[0].Value = m_nID;
                        m_dbCommand.Parameters[1].Value = m_nCycle;
                        m_dbCommand.Parameters[2].Value = nOutageNumber;
                        m_dbCommand.Parameters[3].Value = start;
                        m_dbCommand.Parameters[4].Value = end;
                        m_dbCommand.Parameters[5].Value = duration;
                        m_dbCommand.Parameters[6].Value = nSubnetTag;
                        m_dbCommand.ExecuteNonQuery();
                    }

                    // Now process the contributors, if we have any.
                    if (!string.IsNullOrWhiteSpace(contributorsStr))
                    {
                        // Contributors are comma-separated IDs, each mapped to a component tag.
                        contributors = Utils.ExtractDelimitedStrings(contributorsStr, ',', true, true);

                        ArrayList componentTypes = new ArrayList();
                        componentTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_UFMOD);
                        componentTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFMOD);
                        componentTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_SFACT);
                        componentTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_CELMT);
                        componentTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_FLARINGLIMIT);
                        componentTypes.Add(Syvenor.HierTypeConstants.kHIERTYPE_BYPASSOP);

                        if (Properties.Settings.Default.WriteDataToBlob > 0)
                        {
                            Utils.WriteToStream(m_streamContributors, (byte)1); // Marker that we're inserting an actual row (rather than the cycle marker).
                            Utils.WriteToStream(m_streamContributors, m_nID);
                            Utils.WriteToStream(m_streamContributors, nOutageNumber);
                            // The count is written as a byte, so more than 255 contributors would
                            // wrap the stored count.
                            Utils.WriteToStream(m_streamContributors, (byte)contributors.Count);
                        }

                        // Iterate over the contributors.
                        for (x = 0; x < contributors.Count; x++)
                        {
                            // Retrieve contributor's ID.
                            strData = contributors[x];
                            nContributorID = Utils.FastParseInt(strData);

                            // Now retrieve its component tag and insert it in the database.
                            if (Properties.Settings.Default.WriteDataToBlob > 0)
                            {
                                // Write contributor tag.
                                if (!RetrieveTagFromReference(nContributorID, componentTypes, ref nContributorTag, false))
                                {
                                    nContributorTag = 0;
                                    strContributorNotFoundErrors += string.Format("Couldn't locate tag for ID {0}.\n", nContributorID.ToString());
                                }
                                Utils.WriteToStream(m_streamContributors, nContributorTag);
                            }
                            else if (RetrieveTagFromReference(nContributorID, componentTypes, ref nContributorTag, false))
                            {
                                m_dbContributorsCommand.Parameters[0].Value = m_nID;
                                m_dbContributorsCommand.Parameters[1].Value = m_nCycle;
                                m_dbContributorsCommand.Parameters[2].Value = nOutageNumber;
                                m_dbContributorsCommand.Parameters[3].Value = nContributorTag;
                                // Numbering is 1-based, so the first contributor is stored as 1.
                                m_dbContributorsCommand.Parameters[4].Value = (byte)(x + 1); // It's counted from 1, not from 0.
                                m_dbContributorsCommand.ExecuteNonQuery();
                            }
                            else
                            {
                                strContributorNotFoundErrors += string.Format("Couldn't locate tag for ID {0}.\n", nContributorID.ToString());
                            }
                        }

                        // Rows already inserted stay in place; the missing IDs are raised together
                        // and end up as a false return.
                        if (strContributorNotFoundErrors.Length > 0)
                        {
                            throw new ApplicationException(strContributorNotFoundErrors);
                        }
                    } // if we have contributors left a side for this outage.
                } // if it's a valid outage row.
            }
            catch (Exception exc)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
                }
                bSuccess = false;
            }

            return bSuccess;
        }


        /// <summary>
        /// Clean up actions after the simulator finishes running.
        /// </summary>
        public override void SimulatorFinishedCleanUp()
        {
            try
            {
                // If we've been inserting data in blobs, we need to insert that blob in the table now.
                if (Properties.Settings.Default.WriteDataToBlob > 0 && m_bReceivedAtLeastOneOutage)
                {
                    DataUtils.InsertBlobIntoTableInChunks(m_Manager.DBConnection, m_Manager.DBTransaction,
                                                          "ResultsOutageBLOB", "Data",
                                                          m_stream.GetBuffer(), m_stream.Length,
                                                          Properties.Settings.Default.WriteDataBlobChunkSize, false);

                    // Also for the contributors.
                    DataUtils.InsertBlobIntoTableInChunks(m_Manager.DBConnection, m_Manager.DBTransaction,
                                                          "ResultsOutageContributorsBLOB", "Data",
                                                          m_streamContributors.GetBuffer(), m_streamContributors.Length,
                                                          Properties.Settings.Default.WriteDataBlobChunkSize, false);
                }
            }
            catch (Exception exception)
            {
                // Failures here are only traced; cleanup never throws to its caller.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(exception.Message + exception.StackTrace);
                }
            }
        }
    }
}

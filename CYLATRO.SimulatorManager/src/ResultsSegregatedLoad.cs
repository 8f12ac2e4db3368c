/*
 * Reads the segregated-load stream into a per-tank summary table and a per-tank, per-year table.
 * Until a line containing "Tank ref" appears, lines are scanned for labelled totals, such as
 * queuing occasions, aggregate queuing time and longest wait, which go to the manager's summary
 * table with their units. After that, each "Tank ref" line starts a new tank numbered by
 * m_nTankerID, and a "Year" heading supplies the volume units. Each year row goes to
 * ResultsSegregatedLoadSummaryData, and the "Total" row writes the tank's summary to
 * ResultsSegregatedLoadSummary. Both commands are prepared on the first call and share the
 * manager's connection and transaction.
 */
#region Using Directives

using System;
using System.Data.OleDb;
using CYLATRO.General.BatchFile;

#endregion

namespace CYLATRO.SimulatorManager
{
    public class ResultsSegregatedLoad : ResultsBase
    {
        #region Variables

        /// <summary>
        /// Once set, this flag is never cleared. The line that sets it is also processed in the
        /// same call, because the second check below reads the updated flag.
        /// </summary>
        protected bool m_bDataStarted;
        /// <summary>
        /// Starts at 0 and is incremented on each "Tank ref" line, so the first tank is 1. Both
        /// tables are keyed by this counter.
        /// </summary>
        protected short m_nTankerID;
        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// The description and volume units are carried between calls. They come from the "Tank
        /// ref" and "Year" lines and are written only when the later "Total" row arrives.
        /// </summary>
        protected string m_strDescription = "";
        protected string m_strVolumeUnits = "";

        #endregion

        #region Constructors and Destructor

        public ResultsSegregatedLoad()
        {
            m_nStreamNum = SimStreams.Nums.eSegregatedLoad;
        }

        #endregion

        #region Method:       Dispose

        public override void Dispose()
        {
            base.Dispose();
            // The second command is created and owned here, so it is disposed alongside the base
            // class's command.
            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
        }

        #endregion

        #region Method:       PrepareDBCommand

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsSegregatedLoadSummary ([TankID], [Description], [VolumeUnits], [NumLoads], [VolumeExported], [NumBerthDelays], [AggDuration]) VALUES (@TankID, @Description, @VolumeUnits, @NumLoads, @VolumeExported, @NumBerthDelays, @AggDuration)";
            m_dbCommand.Parameters.Add("@TankID", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@VolumeUnits", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@NumLoads", OleDbType.Single);
            m_dbCommand.Parameters.Add("@VolumeExported", OleDbType.Single);
            m_dbCommand.Parameters.Add("@NumBerthDelays", OleDbType.Single);
            m_dbCommand.Parameters.Add("@AggDuration", OleDbType.Single);
            m_dbCommand.Prepare();

            m_dbDataCommand = new OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            // On a connection with an open transaction, OleDb requires each command to carry that
            // transaction. This keeps the per-year inserts in the same unit of work as the summary
            // inserts.
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsSegregatedLoadSummaryData ([TankID], [Year], [MaxVol], [NumLoads], [VolumeExported], [NumBerthDelays], [AggDuration], [MaxDuration]) VALUES (@TankID, @Year, @MaxVol, @NumLoads, @VolumeExported, @NumBerthDelays, @AggDuration, @MaxDuration)";
            m_dbDataCommand.Parameters.Add("@TankID", OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@Year", OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@MaxVol", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@NumLoads", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@VolumeExported", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@NumBerthDelays", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@AggDuration", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@MaxDuration", OleDbType.Single);
            // Both commands use positional parameters, so the Add order must match the
            // Parameters[n] assignments below.
            m_dbDataCommand.Prepare();
        }

        #endregion

        #region Method:       InterpretSimulatorDataLine

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool functionReturnValue = true;
            string sTemp = "";
            float fTemp = 0;
            string strUnits = "";
            StringArrayList items = null;
            string strField = "";
            short nCol = 0;
            int nYear = 0;
            float fMaxVol = 0;
            float fNumLoads = 0;
            float fVolExported = 0;
            float fNumBerthDelays = 0;
            float fAggDuration = 0;
            float fMaxDuration = 0;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                //Checks for the lines containing the summary data
                if (!m_bDataStarted)
                {
                    m_bDataStarted = (strLine.IndexOf("Tank ref") != -1);
                }

                //Parse the fields
                if (!m_bDataStarted)
                {
                    // The occasions count is read directly as a number. The two time entries are
                    // read as text and split into value and units, and each is stored twice: once
                    // as the value and once as its units.
                    if (Utils.ExtractData(strLine, "Nr. Occasions tankers", ":", ref fTemp))
                    {
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eSegregatedExportNrOccasionsTankersQueuedAtBerth, fTemp);
                    }
                    else if (Utils.ExtractData(strLine, "Aggregate queuing time", ":", false, ref sTemp))
                    {
                        Utils.ExtractValueAndUnits(sTemp, ref fTemp, ref strUnits);
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eSegregatedExportAggregateQueuingTimeAtBerth, fTemp);
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eSegregatedExportAggregateQueuingTimeAtBerthUnits, strUnits);
                    }
                    else if (Utils.ExtractData(strLine, "Longest waiting time", ":", false, ref sTemp))
                    {
                        Utils.ExtractValueAndUnits(sTemp, ref fTemp, ref strUnits);
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eSegregatedExportLongestWaitingTimeInQueue, fTemp);
                        m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eSegregatedExportLongestWaitingTimeInQueueUnits, strUnits);
                    }
                }
                else
                {
                    // Trimming lets the StartsWith checks match headings that are indented in the
                    // stream.
                    strLine = strLine.Trim();
                    // Branches are tested in this order: "Tank ref", "Year", "Total". Any other
                    // line is taken as a year row.
                    if (Utils.ExtractData(strLine, "Tank ref", ":", false, ref sTemp))
                    {
                        m_strDescription = sTemp;
                        m_nTankerID++;
                    }
                    else if (strLine.Trim().StartsWith("Year"))
                    {
                        m_strVolumeUnits = Utils.ExtractDelimitedString(strLine, '|', 1, false, true);
                    }
                    else if (strLine.Trim().StartsWith("Total"))
                    {
                        // In the Total row, only columns 2 to 5 are read: loads, volume exported,
                        // berth delays and aggregate duration. Columns 0, 1 and 6 are not read.
                        items = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        if (items.Count != 7)
                        {
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(7, (int)m_nStreamNum, strLine);
                        }

                        for (nCol = 2; nCol <= 5; nCol++)
                        {
                            strField = items[nCol];
                            switch (nCol)
                            {
                                case 2:
                                    fNumLoads = Utils.FastParseFloat(strField);
                                    break;
                                case 3:
                                    fVolExported = Utils.FastParseFloat(strField);
                                    break;
                                case 4:
                                    fNumBerthDelays = Utils.FastParseFloat(strField);
                                    break;
                                case 5:
                                    fAggDuration = Utils.FastParseFloat(strField);
                                    break;
                            }
                        }

                        // This row combines the current tank number with the description and units
                        // captured earlier. A Total row arriving before any "Tank ref" line would
                        // be written with TankID 0 and an empty description.
                        m_dbCommand.Parameters[0].Value = m_nTankerID;
                        m_dbCommand.Parameters[1].Value = m_strDescription;
                        m_dbCommand.Parameters[2].Value = m_strVolumeUnits;
                        m_dbCommand.Parameters[3].Value = fNumLoads;
                        m_dbCommand.Parameters[4].Value = fVolExported;
                        m_dbCommand.Parameters[5].Value = fNumBerthDelays;
                        m_dbCommand.Parameters[6].Value = fAggDuration;
                        m_dbCommand.ExecuteNonQuery();
                    }
                    else
                    {
                        // Every other line after the data starts must split into exactly 7 fields.
                        // Otherwise the call returns false and nothing is inserted.
                        items = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                        if (items.Count != 7)
                        {
                            CustomExceptions.ThrowInvalidNumberOfFieldsException(7, (int)m_nStreamNum, strLine);
                        }
                        for (nCol = 0; nCol < items.Count; nCol++)
                        {
                            strField = items[nCol];
                            switch (nCol)
                            {
                                case 0:
                                    // The year is narrowed to short and then held in an int for
                                    // the SmallInt parameter.
                                    nYear = (short)Utils.FastParseInt(strField);
                                    break;
                                case 1:
                                    fMaxVol = Utils.FastParseFloat(strField);
                                    break;
                                case 2:
                                    fNumLoads = Utils.FastParseFloat(strField);
                                    break;
                                case 3:
                                    fVolExported = Utils.FastParseFloat(strField);
                                    break;
                                case 4:
                                    fNumBerthDelays = Utils.FastParseFloat(strField);
                                    break;
                                case 5:
                                    fAggDuration = Utils.FastParseFloat(strField);
                                    break;
                                case 6:
                                    fMaxDuration = Utils.FastParseFloat(strField);
                                    break;
                            }
                        }

                        // Year rows use the tank number of the latest "Tank ref" line.
                        m_dbDataCommand.Parameters[0].Value = m_nTankerID;
                        m_dbDataCommand.Parameters[1].Value = nYear;
                        m_dbDataCommand.Parameters[2].Value = fMaxVol;
                        m_dbDataCommand.Parameters[3].Value = fNumLoads;
                        m_dbDataCommand.Parameters[4].Value = fVolExported;
                        m_dbDataCommand.Parameters[5].Value = fNumBerthDelays;
                        m_dbDataCommand.Parameters[6].Value = fAggDuration;
                        m_dbDataCommand.Parameters[7].Value = fMaxDuration;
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
                functionReturnValue = false;
            }

            return functionReturnValue;
        }

        #endregion
    }
}

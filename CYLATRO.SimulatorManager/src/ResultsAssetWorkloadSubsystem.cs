/*
 * Writes one ResultsAssetWorkloadSubsystem row per data line of the asset workload stream. Lines
 * are skipped until the first one longer than 75 characters after trimming. From then on, each
 * line is split at fixed widths into a 40-character "Reference: Description" prefix and
 * space-separated values starting at character 41. The first three of those values become the
 * corrective, intrusive planned and preventative maintenance figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYLATRO.SimulatorManager;
using System.Diagnostics;
using System.Data.OleDb;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
    //Handles the asset workload subsystem stream
    public class ResultsAssetWorkloadSubsystem : ResultsBase
    {
        //Are we currently processing data
        protected bool m_bDataStarted;

        //Constructor
        public ResultsAssetWorkloadSubsystem()
        {
            // Identifies the stream this reader consumes.
            m_nStreamNum = SimStreams.Nums.ePlotAssetWorkload;
        }

        //Destructor
        public override void Dispose()
        {
            base.Dispose();
        }

        //Prepare the database command
        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            m_dbCommand.CommandText = "INSERT INTO ResultsAssetWorkloadSubsystem ([Tag], [Reference], [Description], [CorrectiveMaintenance], [IntruisivePlannedMaintenance], [PreventativeMaintenanceRoutines]) "
                + "VALUES (@Tag, @Reference, @Description, @CorrectiveMaintenance, @IntruisivePlannedMaintenance, @PreventativeMaintenanceRoutines)";

            //Prepare the command parameters
            m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer);
            // Parameters bind by position, so the Add order must match the column list and the
            // indexes 0 to 5 set before each insert.
            m_dbCommand.Parameters.Add("@Reference", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@CorrectiveMaintenance", OleDbType.Single);
            m_dbCommand.Parameters.Add("@IntruisivePlannedMaintenance", OleDbType.Single);
            m_dbCommand.Parameters.Add("@PreventativeMaintenanceRoutines", OleDbType.Single);
            m_dbCommand.Prepare();
        }

        /// <summary>
        /// The main function for reading simulator output stream data.  This function is called for each and every simulation output line for the 
        /// respective file stream, after it has been routed to this results file.
        /// </summary>
        /// <param name="strLine">The raw stream output line, which is interpreted and the simulation results are inserted into the 
        /// respective results database table.</param>
        /// <returns>Bool value.  True if the function succeeded.</returns>
        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRetVal = true;
            List<string> listFields = null;
            string strCurrStr = "";
            string strDescription = "";
            float fCorrectiveMaintenance = 0;
            float fIntrusivePlannedMaintenance = 0;
            float fPreventativeMaintenanceRoutines = 0;

            try
            {
                //First line, prepare the statement
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                // Trimming first means the length test and the fixed column offsets count from the
                // first non-blank character.
                strLine = strLine.Trim();
                //Data lines are the long lines
                if (!m_bDataStarted)
                {
                    // Once a long line is seen the flag is never cleared, so every later line,
                    // short ones included, goes through the fixed-width parse. A line under 41
                    // characters makes Substring throw, and the call returns false.
                    m_bDataStarted = (strLine.Length > 75);
                }

                if (m_bDataStarted)
                {
                    //The first 40 characters hold 'Reference: Description'
                    strDescription = strLine.Substring(0, 40);
                    string strReference = "";
                    // Without a colon, the whole 40-character prefix becomes the description and
                    // the reference stays empty.
                    int nColonPos = strDescription.IndexOf(":");
                    if (nColonPos != -1)
                    {
                        // The reference is the text before the colon without trailing blanks, and the
                        // description starts right after it, untrimmed: "PUMP1 : Main pump" gives "PUMP1" and
                        // " Main pump".
                        strReference = strDescription.Substring(0, nColonPos).TrimEnd();
                        strDescription = strDescription.Substring(nColonPos + 1);
                    }

                    //The rest holds the values
                    strLine = strLine.Substring(41);
                    // Exactly four values are expected; any other count is passed to
                    // CustomExceptions.ThrowInvalidNumberOfFieldsException.
                    listFields = Utils.ExtractDelimitedStringsList(strLine, ' ', true, true);
                    if (listFields.Count != 4)
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(4, (int)m_nStreamNum, strLine);

                    // The bound Count - 1 limits the loop to indexes 0 to 2, so the fourth value
                    // is counted but not parsed.
                    for (int i = 0; i < listFields.Count - 1; i++)
                    {
                        strCurrStr = listFields[i];
                        if (i == 0) //Corrective maintenance
                            fCorrectiveMaintenance = Utils.FastParseFloat(strCurrStr);
                        else if (i == 1) //Intrusive planned maintenance
                            fIntrusivePlannedMaintenance = Utils.FastParseFloat(strCurrStr);
                        else if (i == 2) //Preventative maintenance routines
                            fPreventativeMaintenanceRoutines = Utils.FastParseFloat(strCurrStr);
                    }

                    //Insert into the database
                    m_dbCommand.Parameters[0].Value = 0;
                    // Tag is written as 0 on every row, and the remaining values come from the
                    // parse above.
                    m_dbCommand.Parameters[1].Value = strReference;
                    m_dbCommand.Parameters[2].Value = strDescription;
                    m_dbCommand.Parameters[3].Value = fCorrectiveMaintenance;
                    m_dbCommand.Parameters[4].Value = fIntrusivePlannedMaintenance;
                    m_dbCommand.Parameters[5].Value = fPreventativeMaintenanceRoutines;
                    m_dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception except)
            {
                // Failures are traced when error tracing is on and reported as false, and
                // m_bDataStarted stays set for the next line.
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(except.Message + except.StackTrace);
                }
                bRetVal = false;
            }
            return bRetVal;
        }
    }
}

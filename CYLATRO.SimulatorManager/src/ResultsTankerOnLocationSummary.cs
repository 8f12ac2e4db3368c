/*
 * Reads the tanker on-location summary table from simulator output and stores it as two linked
 * tables. The column headings become numbered rows of ResultsTankerOnLocationSummary. Each data
 * row becomes one ResultsTankerOnLocationSummaryData record per column, keyed by year and the same
 * column number. InterpretSimulatorDataLine is fed the stream line by line. m_bDataStarted flips
 * from heading mode to data mode at the first line holding "------------" and is not reset here.
 * Both insert commands are prepared together on the first call.
 */
using CYLATRO.SimulatorManager.Exceptions;
using System;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
    public class ResultsTankerOnLocationSummary : ResultsBase
    {
        protected bool m_bDataStarted;
        /// <summary>
        /// Second prepared insert, for the per-year values. It is created in this class, so this
        /// class disposes it.
        /// </summary>
        protected OleDbCommand m_dbDataCommand;

        public ResultsTankerOnLocationSummary()
        {
            m_nStreamNum = SimStreams.Nums.eTankerOnLocation;
        }

        public override void Dispose()
        {
            base.Dispose();

            // Clearing the field after disposal makes a repeated Dispose skip the data command.
            if (m_dbDataCommand != null)
            {
                m_dbDataCommand.Dispose();
                m_dbDataCommand = null;
            }
        }

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();

            m_dbCommand.CommandText = "INSERT INTO ResultsTankerOnLocationSummary ([ID], [Description]) VALUES (@ID, @Description)";
            m_dbCommand.Parameters.Add("@ID", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Prepare();

            m_dbDataCommand = new OleDbCommand();
            // Attached to the manager's connection and current transaction, so those must be set
            // before the first line is interpreted.
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsTankerOnLocationSummaryData ([Year], [ID], [DaysOnLocation]) VALUES (@Year, @ID, @DaysOnLocation)";
            m_dbDataCommand.Parameters.Add("@Year", OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@ID", OleDbType.TinyInt);
            m_dbDataCommand.Parameters.Add("@DaysOnLocation", OleDbType.Single);
            m_dbDataCommand.Prepare();
        }

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool bRetVal = true;
            StringArrayList strFields = null;
            string strField = "";
            int nFieldNum;
            short nYear = 0;
            float fValue = 0;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                if (!m_bDataStarted)
                {
                    // Heading row. Field 0 is the Year label and is skipped, so columns are
                    // numbered from 1. For example, "Year | T1 | T2" inserts (1, T1) and (2, T2).
                    if (strLine.IndexOf("Year") != -1)
                    {
                        // Heading row
                        // Extract fields
                        strFields = Utils.ExtractDelimitedStrings(strLine, '|');

                        nFieldNum = 1;
                        while (nFieldNum < strFields.Count)
                        {
                            m_dbCommand.Parameters[0].Value = (short)nFieldNum;
                            m_dbCommand.Parameters[1].Value = strFields[nFieldNum];
                            m_dbCommand.ExecuteNonQuery();
                            nFieldNum++;
                        }
                    }

                    // This must come after processing the Year line
                    m_bDataStarted = strLine.IndexOf("------------") != -1;
                }
                else
                {
                    // Total lines and separator lines in the data section write nothing.
                    if ((strLine.IndexOf("Total") == -1) && (strLine.IndexOf("------------") == -1))
                    {
                        // Data row
                        // Extract fields
                        strFields = Utils.ExtractDelimitedStrings(strLine, '|');
                        nFieldNum = 0;

                        // Field 0 gives the year, and each later field n is stored with ID n,
                        // matching heading n. For example, "3 | 1.5 | 2" writes (3, 1, 1.5) and
                        // (3, 2, 2).
                        foreach (string strFieldValue in strFields)
                        {
                            strField = strFieldValue;
                            if (nFieldNum == 0)
                            {
                                // The year
                                nYear = (short)Utils.FastParseInt(strField);
                            }
                            else
                            {
                                // Value for the heading column
                                fValue = Utils.FastParseFloat(strField);

                                m_dbDataCommand.Parameters[0].Value = nYear;
                                m_dbDataCommand.Parameters[1].Value = (short)nFieldNum;
                                m_dbDataCommand.Parameters[2].Value = fValue;
                                m_dbDataCommand.ExecuteNonQuery();
                            }

                            nFieldNum++;
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                // No access to StreamManager.TraceSwitch, so form's trace switch is used instead
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    Trace.WriteLine(exc.Message + exc.StackTrace);
                }
                // Inserts already executed for earlier fields of this line are kept; the failure
                // only shows as the false return.
                bRetVal = false;
            }

            return bRetVal;
        }
    }
}

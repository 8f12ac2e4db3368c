/*
 * Records shuttle export results as a tanker list and per-year loads and volumes. A line
 * containing "Year" is a heading whose fields after the first name tankers. Each tanker gets the
 * next sequential ID and is inserted into ResultsShuttleExportSummary, while the heading's ID
 * range is kept in m_nTankerLowID and m_nTankerHighID. Later data lines hold a year followed by
 * one cell per tanker, and each cell is written to ResultsShuttleExportSummaryData with the ID
 * taken from its column position. IDs keep increasing across headings, so a second heading block
 * numbers its tankers after the first.
 */
#region Using Directives

using System;
using System.Data.OleDb;
using CYLATRO.General.BatchFile;

#endregion

namespace CYLATRO.SimulatorManager
{
    public class ResultsShuttleExportSummary : ResultsBase
    {
        #region Variables

        protected OleDbCommand m_dbDataCommand;
        /// <summary>
        /// These hold the IDs given to the tankers of the latest heading. The low value anchors the
        /// mapping from column to ID for the data rows.
        /// </summary>
        protected short m_nTankerLowID;
        protected short m_nTankerHighID;

        #endregion

        #region Constructors and Destructor

        public ResultsShuttleExportSummary()
        {
            m_nStreamNum = SimStreams.Nums.eShuttleExport;
        }

        #endregion

        #region Method:       Dispose

        public override void Dispose()
        {
            base.Dispose();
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
            m_dbCommand.CommandText = "INSERT INTO ResultsShuttleExportSummary ([ID], [Description]) VALUES (@ID, @Description)";
            m_dbCommand.Parameters.Add("@ID", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Prepare();

            m_dbDataCommand = new OleDbCommand();
            m_dbDataCommand.Connection = m_Manager.DBConnection;
            m_dbDataCommand.Transaction = m_Manager.DBTransaction;
            m_dbDataCommand.CommandText = "INSERT INTO ResultsShuttleExportSummaryData ([Year], [ID], [Loads], [Volume]) VALUES (@Year, @ID, @Loads, @Volume)";
            m_dbDataCommand.Parameters.Add("@Year", OleDbType.SmallInt);
            m_dbDataCommand.Parameters.Add("@ID", OleDbType.TinyInt);
            m_dbDataCommand.Parameters.Add("@Loads", OleDbType.Single);
            m_dbDataCommand.Parameters.Add("@Volume", OleDbType.Single);
            m_dbDataCommand.Prepare();
        }

        #endregion

        #region Method:       InterpretSimulatorDataLine

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool functionReturnValue = true;
            StringArrayList items = null;
            string strField = "";
            short nYear = 0;
            float fLoads = 0;
            float fVolume = 0;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                //Determines the summary line type
                strLine = strLine.Trim();
                if ((strLine.IndexOf("Year") != -1))
                {
                    items = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    // Example: a first heading with three tanker columns gives low 1 and high 3. A
                    // second heading with two columns then gives low 4 and high 5.
                    m_nTankerLowID = (short)(m_nTankerHighID + 1);
                    for (int i = 1; i <= (items.Count - 1); i++)
                    {
                        m_nTankerHighID = (short)(m_nTankerHighID + 1);
                        m_dbCommand.Parameters[0].Value = m_nTankerHighID;
                        m_dbCommand.Parameters[1].Value = items[i];
                        m_dbCommand.ExecuteNonQuery();
                    }
                }
                else if (strLine.Length > 0 && strLine.IndexOf("Totl") == -1 && strLine.IndexOf("------------") == -1 && strLine.IndexOf("|Loads") == -1)
                {
                    items = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    for (int i = 0; i <= (items.Count - 1); i++)
                    {
                        strField = items[i];
                        if (i == 0)
                        {
                            // The year is kept as a short to match the SmallInt column.
                            nYear = (short)Utils.FastParseInt(strField);
                        }
                        else
                        {
                            // Each tanker cell holds two numbers, loads then volume, which are
                            // parsed together.
                            Utils.ExtractTwoValues(strField, ref fLoads, ref fVolume);
                            m_dbDataCommand.Parameters[0].Value = nYear;
                            // Column i maps to ID m_nTankerLowID + i - 1. With low 4, column 2
                            // gives ID 5. The value must fit the TinyInt @ID parameter.
                            m_dbDataCommand.Parameters[1].Value = m_nTankerLowID + i - 1;
                            m_dbDataCommand.Parameters[2].Value = fLoads;
                            m_dbDataCommand.Parameters[3].Value = fVolume;
                            m_dbDataCommand.ExecuteNonQuery();
                        }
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

/*
 * Turns the shuttle arrivals stream into rows of ResultsShuttleArrivalsSummary. Lines are skipped
 * until one containing "Tanker  ID" appears. That heading line is consumed, and every later line
 * is parsed as an 8-field row: a description followed by seven counts grouped by how early or late
 * the arrival was, plus on-schedule arrivals. The insert command is prepared on the first call,
 * and any failure is traced and reported as a false return.
 */
#region Using Directives

using System;
using System.Data.OleDb;
using CYLATRO.General.BatchFile;

#endregion

namespace CYLATRO.SimulatorManager
{
    public class ResultsShuttleArrivalsSummary : ResultsBase
    {
        #region Variables

        /// <summary>
        /// Set by the heading line and never cleared. The heading itself is not inserted, because
        /// the data branch runs only on later calls.
        /// </summary>
        protected bool m_bDataStarted;

        #endregion

        #region Constructors and Destructor

        public ResultsShuttleArrivalsSummary()
        {
            m_nStreamNum = SimStreams.Nums.eShuttleArrivals;
        }

        #endregion

        #region Method:       Dispose

        public override void Dispose()
        {
            base.Dispose();
        }

        #endregion

        #region Method:       PrepareDBCommand

        protected override void PrepareDBCommand()
        {
            base.PrepareDBCommand();
            m_dbCommand.CommandText = "INSERT INTO ResultsShuttleArrivalsSummary ([Description], [LessThanSixHoursEarly], [SixToTwelveHoursEarly], [OverTwelveHoursEarly], [LessThanSixHoursLate], [SixToTwelveHoursLate], [OverTwelveHoursLate], [ArrivalsOnSchedule]) VALUES (@Description, @LessThanSixHoursEarly, @SixToTwelveHoursEarly, @OverTwelveHoursEarly, @LessThanSixHoursLate, @SixToTwelveHoursLate, @OverTwelveHoursLate, @ArrivalsOnSchedule)";
            m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@LessThanSixHoursEarly", OleDbType.Single);
            m_dbCommand.Parameters.Add("@SixToTwelveHoursEarly", OleDbType.Single);
            m_dbCommand.Parameters.Add("@OverTwelveHoursEarly", OleDbType.Single);
            m_dbCommand.Parameters.Add("@LessThanSixHoursLate", OleDbType.Single);
            m_dbCommand.Parameters.Add("@SixToTwelveHoursLate", OleDbType.Single);
            m_dbCommand.Parameters.Add("@OverTwelveHoursLate", OleDbType.Single);
            m_dbCommand.Parameters.Add("@ArrivalsOnSchedule", OleDbType.Single);
            m_dbCommand.Prepare();
        }

        #endregion

        #region Method:       InterpretSimulatorDataLine

        public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
        {
            bool functionReturnValue = true;
            StringArrayList items = null;
            string strField = "";
            string strDescription = "";
            float fLessThanSixHoursEarly = 0;
            float fSixToTwelveHoursEarly = 0;
            float fOverTwelveHoursEarly = 0;
            float fLessThanSixHoursLate = 0;
            float fSixToTwelveHoursLate = 0;
            float fOverTwelveHoursLate = 0;
            float fArrivalsOnSchedule = 0;

            try
            {
                if (m_dbCommand == null)
                {
                    PrepareDBCommand();
                }

                //Checks for the lines containing the summary data
                if (!m_bDataStarted)
                {
                    // The match is literal, including the two spaces, so a heading spaced
                    // differently leaves every line ignored.
                    m_bDataStarted = strLine.IndexOf("Tanker  ID") != -1;
                }
                else
                {
                    //Parse the fields
                    items = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    // Every line after the heading must split into 8 fields, including any
                    // trailing separator or blank lines. Otherwise the call returns false and
                    // nothing is written.
                    if (items.Count != 8)
                    {
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(8, (int)m_nStreamNum, strLine);
                    }

                    // Column 0 is kept as text, and columns 1 to 7 are parsed as floats in the
                    // order of the table's columns.
                    for (short nCol = 0; nCol <= items.Count - 1; nCol++)
                    {
                        strField = items[nCol];
                        switch (nCol)
                        {
                            case 0:
                                strDescription = strField;
                                break;
                            case 1:
                                fLessThanSixHoursEarly = Utils.FastParseFloat(strField);
                                break;
                            case 2:
                                fSixToTwelveHoursEarly = Utils.FastParseFloat(strField);
                                break;
                            case 3:
                                fOverTwelveHoursEarly = Utils.FastParseFloat(strField);
                                break;
                            case 4:
                                fLessThanSixHoursLate = Utils.FastParseFloat(strField);
                                break;
                            case 5:
                                fSixToTwelveHoursLate = Utils.FastParseFloat(strField);
                                break;
                            case 6:
                                fOverTwelveHoursLate = Utils.FastParseFloat(strField);
                                break;
                            case 7:
                                fArrivalsOnSchedule = Utils.FastParseFloat(strField);
                                break;
                        }
                    }

                    // OleDb binds by position, so these indices must follow the Add order in
                    // PrepareDBCommand.
                    m_dbCommand.Parameters[0].Value = strDescription;
                    m_dbCommand.Parameters[1].Value = fLessThanSixHoursEarly;
                    m_dbCommand.Parameters[2].Value = fSixToTwelveHoursEarly;
                    m_dbCommand.Parameters[3].Value = fOverTwelveHoursEarly;
                    m_dbCommand.Parameters[4].Value = fLessThanSixHoursLate;
                    m_dbCommand.Parameters[5].Value = fSixToTwelveHoursLate;
                    m_dbCommand.Parameters[6].Value = fOverTwelveHoursLate;
                    m_dbCommand.Parameters[7].Value = fArrivalsOnSchedule;
                    m_dbCommand.ExecuteNonQuery();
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

/*
 * Turns each pipe-delimited line of the shuttle tanker statistics stream into one row of
 * ResultsShuttleTankerStatistics. Each row holds a year and five single-precision values for
 * Spring, Summer, Autumn, Winter and Total. InterpretSimulatorDataLine builds the parameterised
 * INSERT through PrepareDBCommand on its first call and reuses that command for every later line.
 * Because of this, the order in which PrepareDBCommand adds parameters must match the positional
 * assignments made for each line. Lines containing Total are passed over, and any field-count,
 * parse or database error is traced and reported as a false return rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Data.OleDb;
//
using Syvenor.Core;
using Syvenor.Core.Schedule;
using Syvenor.SyvenorResults;

namespace CYLATRO.SimulatorManager
{
    /// <summary>
    /// 
    /// Used for The Shuttle Tanker Statistics Data
    /// 
    /// </summary>
    public class ResultsShuttleTankerStatistics : ResultsBase
	{
		#region Constructor / Deconstructor

		/// <summary>
		/// 
		/// Default public constructor
		/// 
		/// </summary>
		public ResultsShuttleTankerStatistics()
			: base()
		{
			// The stream number is passed, cast to int, into the field-count error raised while
			// interpreting lines.
			m_nStreamNum = SimStreams.Nums.eShuttleTankerStatistics;
		}

		/// <summary>
		///
		/// Deconstructor
		/// 
		/// </summary>
		override public void Dispose()
		{
			base.Dispose();
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// 
		/// Prepare a command object to output the data to the database
		/// 
		/// </summary>
		override protected void PrepareDBCommand()
		{
            //
			base.PrepareDBCommand();
            //
			m_dbCommand.CommandText = "INSERT INTO ResultsShuttleTankerStatistics ([Year], [Spring], [Summer], [Autumn], [Winter], [Total]) " +
                    "VALUES (@Year, @Spring, @Summer, @Autumn, @Winter, @Total)";
			//
			m_dbCommand.Parameters.Add("@Year", OleDbType.TinyInt);
			// Values are later assigned by index, so index 0 is @Year and indexes 1 to 5 follow
			// this Add order; inserting or reordering an Add here shifts every value written in
			// InterpretSimulatorDataLine.
			m_dbCommand.Parameters.Add("@Spring", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Summer", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Autumn", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Winter", OleDbType.Single);
            m_dbCommand.Parameters.Add("@Total", OleDbType.Single);
			//
			m_dbCommand.Prepare();
		}

		#endregion

		#region Public Overridden Methods

        /// <summary>
        /// 
        /// Go through the line of data extracting all necessary information
        /// 
        /// </summary>
        /// <param name="strLine">
        /// The line of text to be analysed
        /// </param>
        /// <returns>
        /// Whether the interpretation has succeeded
        /// </returns>
        override public bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
		{
			// Stays true for skipped lines as well as inserted ones; only the catch below sets it
			// false.
			bool bRet = true;
			//
			try
			{
				// Make sure the database objects are ready
				//
				if (m_dbCommand == null)
				{
					// Built on the first call only, so the command and its prepared parameters are
					// reused for every later line.
					PrepareDBCommand();
				}
				// Parameter values
				//
				StringArrayList sList = null;
				string strRead = "";
                //
                byte nYear_sim = 0;
                // Each value keeps its zero default if no field position in the line matches its
                // case below.
                float fSpring_Dbl = 0.0f;
                float fSummer_Dbl = 0.0f;
                float fAutumn_Dbl = 0.0f;
                float fWinter_Dbl = 0.0f;
                float fTotalDbl = 0.0f;

                // A line containing Total anywhere, such as a heading that names the Total column,
                // is skipped without an insert and still returns true; the check is
                // case-sensitive.
                if (strLine.IndexOf("Total") == -1)
                {
                    // Check the number of columns
                    sList = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
                    //
                    if (sList.Count != 7)
                    {
                        // Seven fields are required although six values are stored; any other
                        // count reaches this call, and an exception raised here lands in the catch
                        // below, so the line writes no row.
                        CustomExceptions.ThrowInvalidNumberOfFieldsException(7, (int)m_nStreamNum, strLine);
                    }
                    //
                    for (int i = 0; i < sList.Count; i++)
                    {
                        strRead = sList[i];

                        // The field position is cast to the column enumeration to pick a case; a
                        // position matching no case is read but ignored.
                        switch ((SimStreams.ColumnsShuttleTankerStatistics)i)
                        {
                            case SimStreams.ColumnsShuttleTankerStatistics.eYear:
                                {
                                    // Narrowed to byte to fit the TinyInt @Year parameter.
                                    nYear_sim = (byte)Utils.FastParseInt(strRead);
                                    break;
                                }
                            case SimStreams.ColumnsShuttleTankerStatistics.eSpring:
                                {
                                    fSpring_Dbl = Utils.FastParseFloat(strRead);
                                    break;
                                }
                            case SimStreams.ColumnsShuttleTankerStatistics.eSummer:
                                {
                                    fSummer_Dbl = Utils.FastParseFloat(strRead);
                                    break;
                                }
                            case SimStreams.ColumnsShuttleTankerStatistics.eAutumn:
                                {
                                    fAutumn_Dbl = Utils.FastParseFloat(strRead);
                                    break;
                                }
                            case SimStreams.ColumnsShuttleTankerStatistics.eWinter:
                                {
                                    fWinter_Dbl = Utils.FastParseFloat(strRead);
                                    break;
                                }
                            case SimStreams.ColumnsShuttleTankerStatistics.eTotal:
                                {
                                    fTotalDbl = Utils.FastParseFloat(strRead);
                                    break;
                                }
                        }
                    }
                    // Values go in by position in the order the parameters were added, and one row
                    // is inserted per accepted line.
                    m_dbCommand.Parameters[0].Value = nYear_sim;
                    m_dbCommand.Parameters[1].Value = fSpring_Dbl;
                    m_dbCommand.Parameters[2].Value = fSummer_Dbl;
                    m_dbCommand.Parameters[3].Value = fAutumn_Dbl;
                    m_dbCommand.Parameters[4].Value = fWinter_Dbl;
                    m_dbCommand.Parameters[5].Value = fTotalDbl;
                    m_dbCommand.ExecuteNonQuery();
                }
			}
			catch (Exception ex)
			{
				// The exception is logged only when the trace switch enables errors and is not
				// rethrown, so the caller learns of a failure only through the false return.
				if (MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(ex.Message + ex.StackTrace);
				}
				bRet = false;
			}
			//
			return bRet;
		}

		#endregion
	}
}

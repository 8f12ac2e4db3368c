/*
 * Stores seasonal loading-interrupt figures in ResultsLoadingInterruptsSummary, one row per
 * pipe-separated line passed to InterpretSimulatorDataLine. The insert command is prepared on the
 * first call and reused afterwards. Any line containing the word "Total" is skipped. Every other
 * line, with no check for blank lines, is split, checked for field count and inserted.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Summary description for ResultsLoadingInterruptsSummary.
	/// </summary>
	public class ResultsLoadingInterruptsSummary : ResultsBase
	{
		/// <summary>
		/// constructor
		/// </summary>
		public ResultsLoadingInterruptsSummary() 
		{				
			m_nStreamNum = SimStreams.Nums.eLoadingInterrupts;
		}

		/// <summary>
		/// clean up
		/// </summary>
		public override void Dispose() 
		{
			base.Dispose();			
		}

		/// <summary>
		/// prepare columns for db
		/// </summary>
		protected override void PrepareDBCommand()
		{
			base.PrepareDBCommand ();
			m_dbCommand.CommandText = "INSERT INTO ResultsLoadingInterruptsSummary " + 
				"([Year], [Spring], [Summer], [Autumn], [Winter], [Total]) " + 
				"VALUES (@Year, @Spring, @Summer, @Autumn, @Winter, @Total)";
			// Year is bound as TinyInt, and the parsed value is cast to byte before binding.
			// Parameters are assigned by index below, so this Add order must match the VALUES
			// list.
			m_dbCommand.Parameters.Add ("@Year", OleDbType.TinyInt);
			m_dbCommand.Parameters.Add ("@Spring", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@Summer", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@Autumn", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@Winter", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@Total", OleDbType.Single);
			m_dbCommand.Prepare ();
		}

		/// <summary>
		/// read data line from simulator file and store in DB
		/// </summary>
		/// <param name="strLine"></param>
		/// <param name="nStreamNum">optional for looping streams</param>
		/// <returns></returns>
		public override bool InterpretSimulatorDataLine (String strLine, int? nStreamNum = null)
		{
			bool bRet = true;
			StringArrayList strValues = null;
			String strValue = "";

			byte nYear = 0;
			float fSpring = 0.0f;
			float fSummer = 0.0f;
			float fAutumn = 0.0f;
			float fWinter = 0.0f;
			float fTotal = 0.0f;

			try 
			{								
				// prepare sql command
				if (m_dbCommand == null)
				{
					PrepareDBCommand ();
				}
				
				// The test is case-sensitive and matches anywhere in the line, so any line holding
				// that text is skipped, whether it is a heading or a totals row.
				if (strLine.IndexOf ("Total") == -1)
				{	
					strValues = Utils.ExtractDelimitedStrings (strLine, '|');
					// Seven fields are expected, but only six are stored. There is no case for
					// index 5, so that field is read and ignored, and index 6 supplies Total. For
					// fields "1|2|3|4|5|14|28" the row gets Year 1, Spring 2 through Winter 5 and
					// Total 28, and 14 is not kept.
					if (strValues.Count != 7)
					{
						CustomExceptions.ThrowInvalidNumberOfFieldsException (7, (int) m_nStreamNum, strLine);
					}
						
					// do not trim - need white space to preserve format
					for (int i = 0; i < strValues.Count; i ++)
					{
						strValue = strValues [i];
						switch (i)
						{
							case 0:
								nYear = (byte) Utils.FastParseInt (strValue);
								break;
							case 1:
								fSpring = Utils.FastParseFloat (strValue);
								break;
							case 2:
								fSummer = Utils.FastParseFloat (strValue);
								break;
							case 3:
								fAutumn = Utils.FastParseFloat (strValue);
								break;
							case 4:
								fWinter = Utils.FastParseFloat (strValue);
								break;
							case 6:
								fTotal = Utils.FastParseFloat (strValue);
								break;
						}
					}
	
					// set params
					m_dbCommand.Parameters [0].Value = nYear;
					m_dbCommand.Parameters [1].Value = fSpring;
					m_dbCommand.Parameters [2].Value = fSummer;
					m_dbCommand.Parameters [3].Value = fAutumn; 
					m_dbCommand.Parameters [4].Value = fWinter;
					m_dbCommand.Parameters [5].Value = fTotal;

					// issue command
					m_dbCommand.ExecuteNonQuery ();
				}
			}
			catch (Exception exc) 
			{
				if (MainForm.GetTraceSwitch ().TraceError) 
				{
					Trace.WriteLine (exc.Message + exc.StackTrace);
				}
				// Errors are only traced and turned into a false return, and the prepared command
				// stays in place for the next line.
				bRet = false;
			}
			return bRet;
		}
	}
}

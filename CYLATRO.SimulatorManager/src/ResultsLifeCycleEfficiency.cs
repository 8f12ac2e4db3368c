/*
 * Loads life-cycle efficiency results into the ResultsLifeCycleEfficiency table, one row per
 * space-separated data line. The caller feeds lines one at a time to InterpretSimulatorDataLine,
 * which builds and prepares the insert command on its first call and reuses it for every later
 * line. Lines are ignored until one containing "DeltaLevs" is seen. That header line is itself
 * skipped, and every line after it is treated as data. The m_bDataStarted flag and the prepared
 * command live on the instance, so one instance follows one pass through the stream.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Summary description for ResultLifeCycleEfficiency.
	/// </summary>
	public class ResultsLifeCycleEfficiency : ResultsBase
	{
		/// <summary>
		/// keep track of whether data parsing should begin (based on header line)
		/// </summary>
		protected bool m_bDataStarted;
	
		/// <summary>
		/// constructor
		/// </summary>
		public ResultsLifeCycleEfficiency() 
		{	
			m_nStreamNum = SimStreams.Nums.eLifeCycleEfficiency;
		}

		/// <summary>
		/// clean up
		/// </summary>
		public override void Dispose() 
		{
			base.Dispose();			
		}

		/// <summary>
		/// prepare sql statement
		/// </summary>
		protected override void PrepareDBCommand()
		{
			base.PrepareDBCommand ();
			// The parameters are later set by index, not by name, so the Add calls must stay in
			// the same order as the names in VALUES. A new column has to go at the same position
			// in the column list, the VALUES list, the Add calls and the assignments below.
			m_dbCommand.CommandText = "INSERT INTO ResultsLifeCycleEfficiency (Cycle, MeanEfficiency, NumEvents, TotImport, TotExport, DeltaLevs, MatBal, Phase1, Phase3) VALUES (@Cycle, @MeanEfficiency, @NumEvents, @TotImport, @TotExport, @DeltaLevs, @MatBal, @Phase1, @Phase3)";
			m_dbCommand.Parameters.Add ("@Cycle", OleDbType.Integer);
			m_dbCommand.Parameters.Add ("@MeanEfficiency", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@NumEvents", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@TotImport", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@TotExport", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@DeltaLevs", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@MatBal", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@Phase1", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@Phase3", OleDbType.Single);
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
			
			short nCycle = 0;
			float fMeanEfficiency = 0.0f;
			float fNumEvents = 0.0f;
			float fTotImport = 0.0f;
			float fTotExport = 0.0f;
			float fDeltaLevs = 0.0f;
			float fMatBal = 0.0f;
			float fPhase1 = 0.0f;
			float fPhase3 = 0.0f;

			try 
			{
				
				// prepare sql command
				if (m_dbCommand == null)
				{
					PrepareDBCommand ();
				}

				// have we started with data
				if (m_bDataStarted == false)
				{
					// yes - begin extracting data (based on header line)
					m_bDataStarted = (strLine.IndexOf ("DeltaLevs") != -1);
				}
				else
				{
					// extract fields - assume space delimited
					strValues = Utils.ExtractDelimitedStrings (strLine, ' ', true);
					// Nine fields are required. With any other count the helper is called with the
					// expected count and the stream number. If it throws, the catch below takes
					// over, no row is inserted and false is returned.
					if (strValues.Count != 9)
					{
						CustomExceptions.ThrowInvalidNumberOfFieldsException (9, (int) m_nStreamNum, strLine);
					}
					for (int i = 0; i < strValues.Count; i ++)
					{
						strValue = strValues [i];
						switch (i)
						{
							case 0:
								fMeanEfficiency = Utils.FastParseFloat (strValue);
								break;
							case 1:
								fNumEvents = Utils.FastParseFloat (strValue);
								break;
							case 2: 
								fTotImport = Utils.FastParseFloat (strValue);
								break;
							case 3: 
								fTotExport = Utils.FastParseFloat (strValue);
								break;
							case 4: 
								fDeltaLevs = Utils.FastParseFloat (strValue);
								break;
							case 5:
								fMatBal = Utils.FastParseFloat (strValue);
								break;
							case 6:
								// The file carries the cycle number as the seventh field (index
								// 6), while the insert binds it first. For example, a line whose
								// seventh value is "3" is stored with Cycle 3. The parsed int is
								// narrowed to short before being bound to the Integer parameter.
								nCycle = (short) Utils.FastParseInt (strValue);
								break;
							case 7: 
								fPhase1 = Utils.FastParseFloat (strValue);
								break;
							case 8:
								fPhase3 = Utils.FastParseFloat (strValue);
								break;
						}
					}
					
					// set params
					m_dbCommand.Parameters [0].Value = nCycle;
					m_dbCommand.Parameters [1].Value = fMeanEfficiency;
					m_dbCommand.Parameters [2].Value = fNumEvents;
					m_dbCommand.Parameters [3].Value = fTotImport;
					m_dbCommand.Parameters [4].Value = fTotExport;
					m_dbCommand.Parameters [5].Value = fDeltaLevs;
					m_dbCommand.Parameters [6].Value = fMatBal;
					m_dbCommand.Parameters [7].Value = fPhase1;
					m_dbCommand.Parameters [8].Value = fPhase3;
	
					// issue command
					m_dbCommand.ExecuteNonQuery ();
				}
			}
			catch (Exception exc) 
			{
				// Any failure in preparing, parsing or inserting stops here. The trace is written
				// only when the error level is enabled, and the caller learns of the failure only
				// through the false return.
				if (MainForm.GetTraceSwitch ().TraceError) 
				{
					Trace.WriteLine (exc.Message + exc.StackTrace);
				}
				bRet = false;
			}
			return bRet;
		}
	}
}

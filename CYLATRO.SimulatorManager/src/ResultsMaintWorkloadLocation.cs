/*
 * Writes maintenance workload figures per location into ResultsMaintenanceWorkloadLocation, one
 * row per pipe-separated line given to InterpretSimulatorDataLine. Each accepted line gets the
 * next m_nOrderID, so rows keep the order in which lines arrived. Its first field supplies the
 * description and is also looked up to find a tag under the installation-data hierarchy type. The
 * insert command is prepared on the first call and reused. The order counter lives on the
 * instance, so numbering runs on across every call made to the same object.
 */
using System;
using System.Data.OleDb;
using System.Diagnostics;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Summary description for ResultsMaintWorkloadLocation.
	/// </summary>
	public class ResultsMaintWorkloadLocation : ResultsBase
	{
		/// <summary>
		/// index to keep track of current order.
		/// </summary>
		protected int m_nOrderID;
		
		/// <summary>
		/// constructor
		/// </summary>
		public ResultsMaintWorkloadLocation() 
		{				
			m_nStreamNum = SimStreams.Nums.eMaintWorkloadLocation;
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
			m_dbCommand.CommandText = "INSERT INTO ResultsMaintenanceWorkloadLocation " + 
				"([OrderID], [Tag], [Description], [CM], [IPM], [PMR], [Total], [CMPM]) " + 
				"VALUES (@OrderID, @Tag, @Description, @CM, @IPM, @PMR, @Total, @CMPM)";
			// OrderID is an int counter bound as SmallInt. Parameters are assigned by index below,
			// so this Add order must match the VALUES list.
			m_dbCommand.Parameters.Add ("@OrderID", OleDbType.SmallInt);
			m_dbCommand.Parameters.Add ("@Tag", OleDbType.Integer);
			m_dbCommand.Parameters.Add ("@Description", OleDbType.BSTR);
			m_dbCommand.Parameters.Add ("@CM", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@IPM", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@PMR", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@Total", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@CMPM", OleDbType.Single);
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

			int nTag = 0;
			String strDescription = "";
			float fCM = 0.0f;
			float fIPM = 0.0f;
			float fPMR = 0.0f;
			float fTotal = 0.0f;
			float fCMPMR = 0.0f;

			try 
			{			
				// prepare sql command
				if (m_dbCommand == null)
				{
					PrepareDBCommand ();
				}

			
				// Blank lines and lines containing "Total |" (with a space before the pipe) are
				// skipped and do not consume an order id.
				if ((strLine.Trim ().Length > 0) && (strLine.IndexOf ("Total |") == -1))
				{	
					strValues = Utils.ExtractDelimitedStrings (strLine, '|');
					// Six fields are required. The order id is incremented only after this check
					// but before parsing. A line that fails later, in parsing or inserting, still
					// uses up an id and leaves a gap in the numbering. The first stored line gets
					// 1, because the field starts at 0.
					if (strValues.Count != 6)
					{
						CustomExceptions.ThrowInvalidNumberOfFieldsException (6, (int) m_nStreamNum, strLine);
					}
					
					// increment order id
					m_nOrderID ++;
						
					// do not trim - need white space to preserve format
					for (int i = 0; i < strValues.Count; i ++)
					{
						strValue = strValues [i];
						switch (i)
						{
							case 0:
								strDescription = strValue;
								// The untrimmed description text is passed to the lookup, so the
								// tag search sees the same spacing as the description that gets
								// stored.
								RetrieveTagFromDescription (HierTypeConstants.kHIERTYPE_TAROINSTALLATIONDATA, strDescription, ref nTag);
								break;
							case 1:
								fCM = Utils.FastParseFloat (strValue);
								break;
							case 2:
								fIPM = Utils.FastParseFloat (strValue);
								break;
							case 3:
								fPMR = Utils.FastParseFloat (strValue);
								break;
							case 4:
								fTotal = Utils.FastParseFloat (strValue);
								break;
							case 5:
								// The sixth field is held in fCMPMR and written to the CMPM
								// column.
								fCMPMR = Utils.FastParseFloat (strValue);
								break;
						}
					}
	
					// set params
					m_dbCommand.Parameters [0].Value = m_nOrderID;
					m_dbCommand.Parameters [1].Value = nTag;
					m_dbCommand.Parameters [2].Value = strDescription;
					m_dbCommand.Parameters [3].Value = fCM;
					m_dbCommand.Parameters [4].Value = fIPM;
					m_dbCommand.Parameters [5].Value = fPMR;
					m_dbCommand.Parameters [6].Value = fTotal;
					m_dbCommand.Parameters [7].Value = fCMPMR;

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
				bRet = false;
			}
			return bRet;
		}
	}
}

using System;
using System.Data.OleDb;
using System.Diagnostics;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Summary description for ResultsLevelOnePriority.
	/// </summary>
	public class ResultsLevelOnePriority : ResultsBase
	{
		/// <summary>
		/// index to keep track of current order.
		/// </summary>
		protected int m_nOrderID;

		/// <summary>
		/// constructor
		/// </summary>
		public ResultsLevelOnePriority() 
		{				
			// Selects which simulator result stream this reader handles; the stream number is also
			// reported when a line has the wrong field count.
			m_nStreamNum = SimStreams.Nums.eLevelOnePriority;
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
			// Parameters are bound by position, so the Add calls below must stay in the same order
			// as the VALUES list and the Parameters[0..5] assignments.
			m_dbCommand.CommandText = "INSERT INTO ResultsLevelOnePriority " + 
				"([OrderID], [Tag], [Description], [CM], [NumMobilizations], [NumMobilizationsOffshift]) " + 
				"VALUES (@OrderID, @Tag, @Description, @CM, @NumMobilizations, @NumMobilizationsOffshift)";
			m_dbCommand.Parameters.Add ("@OrderID", OleDbType.SmallInt);
			m_dbCommand.Parameters.Add ("@Tag", OleDbType.Integer);
			m_dbCommand.Parameters.Add ("@Description", OleDbType.BSTR);
			m_dbCommand.Parameters.Add ("@CM", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@NumMobilizations", OleDbType.Single);
			m_dbCommand.Parameters.Add ("@NumMobilizationsOffshift", OleDbType.Single);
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
			float fNumMobilizations = 0.0f;
			float fNumMobilizationsOffshift = 0.0f;

			try 
			{								
				// prepare sql command
				if (m_dbCommand == null)
				{
					PrepareDBCommand ();
				}
				
				// Blank lines and the "Total |" summary row are skipped without inserting anything
				// and still return true, so totals are not stored as an item row.
				if ((strLine.Trim ().Length > 0) && (strLine.IndexOf ("Total |") == -1))
				{	
					strValues = Utils.ExtractDelimitedStrings (strLine, '|');
					if (strValues.Count != 4)
					{
						// Throws, and the catch below turns this into a false return, so a
						// malformed line inserts nothing and does not advance the order id.
						CustomExceptions.ThrowInvalidNumberOfFieldsException (4, (int) m_nStreamNum, strLine);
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
								// nTag stays 0 when no installation item matches the description;
								// the row is still inserted with tag 0 and the raw text.
								RetrieveTagFromDescription (HierTypeConstants.kHIERTYPE_TAROINSTALLATIONDATA, strDescription, ref nTag);
								break;
							case 1:
								fCM = Utils.FastParseFloat (strValue);
								break;
							case 2:
								fNumMobilizations = Utils.FastParseFloat (strValue);
								break;
							case 3:
								fNumMobilizationsOffshift = Utils.FastParseFloat (strValue);
								break;
						}
					}
	
					// set params
					m_dbCommand.Parameters [0].Value = m_nOrderID;
					// OrderID is declared SmallInt, so it only holds values up to 32767; it counts
					// rows from the start of this instance and is never reset here.
					m_dbCommand.Parameters [1].Value = nTag;
					m_dbCommand.Parameters [2].Value = strDescription;
					m_dbCommand.Parameters [3].Value = fCM; 
					m_dbCommand.Parameters [4].Value = fNumMobilizations;
					m_dbCommand.Parameters [5].Value = fNumMobilizationsOffshift;

					// issue command
					m_dbCommand.ExecuteNonQuery ();
				}
			}
			catch (Exception exc) 
			{
				// Every failure, whether from parsing, lookup or the insert, is reduced to a false
				// return; the detail is only traced when error tracing is on.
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

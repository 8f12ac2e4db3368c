/*
 * Loads cost estimates into ResultsMaintenanceCostEstimates, one row of tag, description and cost
 * per pipe-separated line handed to InterpretSimulatorDataLine. The first line an instance
 * receives is always discarded, whatever it contains. After that, blank lines and lines containing
 * "Total |" are skipped. For each remaining line the first field is matched against a list of
 * hierarchy types to find a tag. When a nonzero tag results, the description stored for that item
 * replaces the text from the file.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using System.Diagnostics;
using Syvenor;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Summary description for ResultsMaintenanceCostEstimates.
	/// </summary>
	public class ResultsMaintenanceCostEstimates : ResultsBase
	{
		/// <summary>
		/// keep track of whether data parsing should begin (based on header line)
		/// </summary>
		protected bool m_bDataStarted;
		
		/// <summary>
		/// constructor
		/// </summary>
		public ResultsMaintenanceCostEstimates() 
		{	
			m_nStreamNum = SimStreams.Nums.eMaintenanceCostEstimates;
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
			// The three parameters are filled by index, so their Add order must follow the VALUES
			// list.
			m_dbCommand.CommandText = "INSERT INTO ResultsMaintenanceCostEstimates ([Tag], [Description], [Cost]) VALUES (@Tag, @Description, @Cost)";
			m_dbCommand.Parameters.Add ("@Tag", OleDbType.Integer);
			m_dbCommand.Parameters.Add ("@Description", OleDbType.BSTR);
			m_dbCommand.Parameters.Add ("@Cost", OleDbType.Single);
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
			float fCost = 0.0f;
			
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
					// yes - we have started with data
					m_bDataStarted = true;
				}
				else // extract data
				{
					// Only non-blank lines without "Total |" are stored. Unlike the other
					// pipe-separated readers, this one trims the line before splitting, so outer
					// whitespace does not reach the first or last field.
					if (strLine.IndexOf ("Total |") == -1 && strLine.Trim ().Length > 0)
					{
						// get rid of new lines
						strLine = strLine.Trim ();

						// extract fields
						strValues = Utils.ExtractDelimitedStrings (strLine, '|');
						// Exactly two fields are expected: index 0 is the item name and index 1 is
						// the cost. With any other count the helper is called, and if it throws,
						// no row is written and false is returned.
						if (strValues.Count != 2)
						{
							CustomExceptions.ThrowInvalidNumberOfFieldsException (2, (int) m_nStreamNum, strLine);
						}
						for (int i = 0; i < strValues.Count; i ++)
						{
							strValue = strValues [i];
							if (i == 0)
							{
								// The list of 17 hierarchy types is rebuilt for each stored line
								// and passed whole to the lookup, so an item of any of these kinds
								// can supply the tag.
								ArrayList arrPossibleHierTypes = new ArrayList ();
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_TAROSPREADSHEETUTILITY);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_RESOURCEPROF);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_TARORESSKILL);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_TARORESCREW);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_TARORESSPARE);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_TARORESSAFETY);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_TARORESTRANSPORT);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_TARORESACCESSORY);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_TAROINSTALLATIONDATA);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_MAROSRESOURCEPROF);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_MAROSRESVESSEL);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_MAROSRESMANPOWER);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_MAROSRESTOOL);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_MAROSRESSPARE);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_MAROSRESGROUP);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_MAROSRESMISC);
								arrPossibleHierTypes.Add (HierTypeConstants.kHIERTYPE_MAROSWORKZONE);

								// may not find this in database
								RetrieveTagFromDescription (arrPossibleHierTypes, strValue, ref nTag);
								// nTag starts at 0 on every call. If it is still 0 after the
								// lookup, the text from the file is kept as the description. Any
								// other value has its description fetched by tag instead.
								if (nTag != 0)
								{
									GetItemDescription (nTag, ref strDescription);
								}
								else
								{
									strDescription = strValue;
								}
							}
							else
							{
								// Every field after the first is parsed as the cost, and with the
								// count check above that is only index 1.
								fCost = Utils.FastParseFloat (strValue);
							}
						}
					
						// set params
						m_dbCommand.Parameters [0].Value = nTag;
						m_dbCommand.Parameters [1].Value = strDescription;
						m_dbCommand.Parameters [2].Value = fCost;
	
						// issue command
						m_dbCommand.ExecuteNonQuery ();
					}
				}
			}
			catch (Exception exc) 
			{
				// Any exception is only traced: the row is not written and the caller sees false.
				// The first-line flag stays set, so later lines are still treated as data.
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

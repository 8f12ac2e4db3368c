/*
 * Reads the spares consumption stream line by line and writes each data line as one row of
 * ResultsSparesConsumption, numbered with a running OrderID. Two instance fields carry state
 * between calls to InterpretSimulatorDataLine: a flag that stays false until a line of dashes is
 * seen, and the counter that supplies OrderID. Each data line must split into ten pipe-delimited
 * fields. The description and location fields are also resolved to tags through
 * RetrieveTagFromDescription, and the lead-time and jobs-delayed fields are split further into two
 * and three numbers. The INSERT is built once on the first call and reused, and failures are
 * traced and returned as false.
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
    /// Used for the spares' consumption data
    /// 
    /// </summary>
    public class ResultsSparesConsumption : ResultsBase
    {
		#region Class Member Variable Declarations

		//
		// Variables which retain their values across each interpretSimulatorDataLine() call
		//
		protected bool m_bDataStarted;
		/// <summary>
		/// Starts at 0 and is raised once per data line before that line is parsed, so the first
		/// row after the dashes gets OrderID 1. Nothing in this class resets it or m_bDataStarted,
		/// so a reused instance continues the numbering and treats every line as data.
		/// </summary>
		protected int m_nOrderID;

		#endregion

		#region Constructor / Deconstructor

		/// <summary>
		/// 
		/// Default public constructor
		/// 
		/// </summary>
		public ResultsSparesConsumption()
			: base()
		{
			// Identifies this stream in the field-count error raised while interpreting lines.
			m_nStreamNum = SimStreams.Nums.eSparesConsumption;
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
			base.PrepareDBCommand();
			//
			m_dbCommand.CommandText = "INSERT INTO ResultsSparesConsumption "	+
										"([OrderID], [Tag], [Description], [StoresLocation], [StoresLocationTag], [NumInStock], " +
										"[LeadTimeLow], [LeadTimeHigh], [RestockLevel], [ReorderNumber], [TotalUsed], " +
										"[NrRefurbished], [NrRestocks], [NrSchedJobDelays], [NrUnschedJobDelays], [NrPMRJobDelays]) " +
									"VALUES (@OrderID, @Tag, @Description, @StoresLocation, @StoresLocationTag, @NumInStock, " +
											 "@LeadTimeLow, @LeadTimeHigh, @RestockLevel, @ReorderNumber, @TotalUsed, " +
											 "@NrRefurbished, @NrRestocks, @NrSchedJobDelays, @NrUnschedJobDelays, @NrPMRJobDelays)";
			//
			m_dbCommand.Parameters.Add("@OrderID", OleDbType.SmallInt);
			// Parameter positions 0 to 15 follow this Add order, and InterpretSimulatorDataLine
			// assigns values by those positions, so the two lists must change together.
			m_dbCommand.Parameters.Add("@Tag", OleDbType.Integer);
			// Description and location text are sent as BSTR strings exactly as read from the
			// line.
			m_dbCommand.Parameters.Add("@Description", OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@StoresLocation", OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@StoresLocationTag", OleDbType.Integer);
			m_dbCommand.Parameters.Add("@NumInStock", OleDbType.SmallInt);
			m_dbCommand.Parameters.Add("@LeadTimeLow", OleDbType.Single);
			m_dbCommand.Parameters.Add("@LeadTimeHigh", OleDbType.Single);
			// This parameter is Single to match the float value assigned to it, so a
			// fractional restock level is written as read.
			m_dbCommand.Parameters.Add("@RestockLevel", OleDbType.Single);
			m_dbCommand.Parameters.Add("@ReorderNumber", OleDbType.Single);
			m_dbCommand.Parameters.Add("@TotalUsed", OleDbType.Single);
			m_dbCommand.Parameters.Add("@NrRefurbished", OleDbType.Single);
			m_dbCommand.Parameters.Add("@NrRestocks", OleDbType.Single);
			m_dbCommand.Parameters.Add("@NrSchedJobDelays", OleDbType.Single);
			m_dbCommand.Parameters.Add("@NrUnschedJobDelays", OleDbType.Single);
			m_dbCommand.Parameters.Add("@NrPMRJobDelays", OleDbType.Single);
			//
			m_dbCommand.Prepare();
		}

		#endregion

		#region Overridden Base Methods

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
			// Lines before the dashes, and the dashes line itself, return true without writing a
			// row.
			bool bRet = true;
			//
			try
			{
				// Make sure the database objects are ready
				//
				if (m_dbCommand == null)
				{
					// Built on the first call only; later calls reuse the prepared command and its
					// parameters.
					PrepareDBCommand();
				}
				// Parameter values
				//
				StringArrayList sList = null;
				string strRead = "";
                //
                int nPartTag = 0;	
				string strDescription = "";									
				string strLocation = "";
				int nLocationTag = 0;											
				short nNumInStock_sim = 0;									
				float fLeadTimeLowDbl = 0.0f;								
				float fLeadTimeHighDbl = 0.0f;								
				float fRestockLevelDbl = 0.0f;									
				float fReorderNumberDbl = 0.0f;								
				float fTotalUsedDbl = 0.0f;									
				float fNrRefurbishedDbl = 0.0f;								
				float fNrRestocksDbl = 0.0f;
				float fNrSchedJobDelaysDbl = 0.0f;							
				float fNrUnschedJobDelaysDbl = 0.0f;
				float fNrPMWJobDelaysDbl = 0.0f;
                //
                if (!m_bDataStarted)
				{
					// Every line before the first one containing the run of dashes is ignored. The
					// dashes line itself only sets the flag and is not inserted, and from the next
					// call on each line is treated as data.
					m_bDataStarted = strLine.IndexOf("-----------") != -1;
				}
				else
				{
                    // Check the number of columns
                    sList = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
					//
					if (sList.Count != 10)
					{
						// If this call throws for a count other than ten, the catch is reached
						// before the counter below is raised, so no OrderID is used. A line that
						// passes this check but then fails in parsing or in ExecuteNonQuery has
						// already used its OrderID, leaving a gap such as 1, 2, 4.
						CustomExceptions.ThrowInvalidNumberOfFieldsException(10, (int)m_nStreamNum, strLine);
					}
					//
					// Increment counter
					//
					m_nOrderID++;
					//
					for (int i = 0; i < sList.Count; i++)
					{
						strRead = sList[i];

						// Each field's position is cast to the column enumeration to pick its
						// case; a position with no case is ignored.
						switch ((SimStreams.ColumnsSpareConsumption)i)
						{
							case SimStreams.ColumnsSpareConsumption.eDescription:
							{
								strDescription = strRead;
								// The description is also looked up under kHIERTYPE_TARORESSPARE
								// to fill nPartTag by reference; the tag stays 0 unless this call
								// sets it.
								RetrieveTagFromDescription(Syvenor.HierTypeConstants.kHIERTYPE_TARORESSPARE, strDescription, ref nPartTag);
								break;
							}
							case SimStreams.ColumnsSpareConsumption.eLocation:
							{
								strLocation = strRead;
								// The location is looked up the same way under
								// kHIERTYPE_TAROINSTALLATIONDATA to fill nLocationTag, which also
								// starts at 0.
								RetrieveTagFromDescription(Syvenor.HierTypeConstants.kHIERTYPE_TAROINSTALLATIONDATA, strLocation, ref nLocationTag);
								break;
							}
							case SimStreams.ColumnsSpareConsumption.eNumUsed:
							{
								// The eNumUsed field is narrowed to short and is written to the
								// NumInStock column, whose parameter is SmallInt.
								nNumInStock_sim = (short)Utils.FastParseInt(strRead);
								break;
							}
							case SimStreams.ColumnsSpareConsumption.eLeadTime:
							{
								// The lead time arrives as a low-high range split on '-': for
								// 5-10, piece 0 gives 5 for LeadTimeLow and piece 1 gives 10 for
								// LeadTimeHigh.
								fLeadTimeLowDbl = Utils.FastParseFloat(Utils.ExtractDelimitedString(strRead, '-', 0, false, false));
								fLeadTimeHighDbl = Utils.FastParseFloat(Utils.ExtractDelimitedString(strRead, '-', 1, false, false));
								break;
							}
							case SimStreams.ColumnsSpareConsumption.eRestockLevel:
							{
								fRestockLevelDbl = Utils.FastParseFloat(strRead);
								break;
							}
							case SimStreams.ColumnsSpareConsumption.eRestockOrder:
							{
								fReorderNumberDbl = Utils.FastParseFloat(strRead);
								break;
							}
							case SimStreams.ColumnsSpareConsumption.eTotalUsed:
							{
								fTotalUsedDbl = Utils.FastParseFloat(strRead);
								break;
							}
							case SimStreams.ColumnsSpareConsumption.eRefurbished:
							{
								fNrRefurbishedDbl = Utils.FastParseFloat(strRead);
								break;
							}
							case SimStreams.ColumnsSpareConsumption.eRestocked:
							{
								fNrRestocksDbl = Utils.FastParseFloat(strRead);
								break;
							}
							case SimStreams.ColumnsSpareConsumption.eJobsDelayed:
							{
								// The jobs-delayed field holds three comma-separated counts: for
								// 2,0,1, scheduled delays are 2, unscheduled delays 0, and the
								// third value 1 goes to the NrPMRJobDelays column.
								fNrSchedJobDelaysDbl = Utils.FastParseFloat(Utils.ExtractDelimitedString(strRead, ',', 0, false, false));
								fNrUnschedJobDelaysDbl = Utils.FastParseFloat(Utils.ExtractDelimitedString(strRead, ',', 1, false, false));
								fNrPMWJobDelaysDbl = Utils.FastParseFloat(Utils.ExtractDelimitedString(strRead, ',', 2, false, false));
								break;
							}
						}
					}
                    //
                    // Prepare params
                    //
                    m_dbCommand.Parameters[0].Value = m_nOrderID;									// [OrderID]
					m_dbCommand.Parameters[1].Value = nPartTag;										// [Tag]
					m_dbCommand.Parameters[2].Value = strDescription;										// [Description]
					m_dbCommand.Parameters[3].Value = strLocation;										// [StoresLocation]
					m_dbCommand.Parameters[4].Value = nLocationTag;										// [StoresLocationTag]
					m_dbCommand.Parameters[5].Value = nNumInStock_sim;										// [NumInStock]
					m_dbCommand.Parameters[6].Value = fLeadTimeLowDbl;									// [LeadTimeLow]
					m_dbCommand.Parameters[7].Value = fLeadTimeHighDbl;										// [LeadTimeHigh]
					m_dbCommand.Parameters[8].Value = fRestockLevelDbl;									// [RestockLevel]
					m_dbCommand.Parameters[9].Value = fReorderNumberDbl;									// [ReorderNumber]
					m_dbCommand.Parameters[10].Value = fTotalUsedDbl;										// [TotalUsed]
					m_dbCommand.Parameters[11].Value = fNrRefurbishedDbl;									// [NrRefurbished]
					m_dbCommand.Parameters[12].Value = fNrRestocksDbl;										// [NrRestocks]
					m_dbCommand.Parameters[13].Value = fNrSchedJobDelaysDbl;									// [NrSchedJobDelays]
					m_dbCommand.Parameters[14].Value = fNrUnschedJobDelaysDbl;								// [NrUnschedJobDelays]
					m_dbCommand.Parameters[15].Value = fNrPMWJobDelaysDbl;									// [NrPMRJobDelays]
					//
					m_dbCommand.ExecuteNonQuery();
                }
			}
			catch (Exception ex)
			{
				// Any exception from parsing, tag lookup or the insert is logged when error
				// tracing is on and is not rethrown. The false return is the caller's only signal,
				// and the flag and counter keep whatever values they had reached.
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

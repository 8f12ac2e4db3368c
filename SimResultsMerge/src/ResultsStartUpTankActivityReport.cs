/*
 * Parses the start-up tank activity section of a simulation results file into one record per tank
 * and writes it back after merging several files. ProcessLine keeps header and dashed lines,
 * requires 12 '|' fields on every other line, and keys each record by field 1. In Load mode it
 * creates the records; in Merge mode it combines the numeric columns of existing records with
 * MergeMethods.MeanCalculation, weighted by the old and new run counts. Export writes the stored
 * headers and one rebuilt row per record, each prefixed with " 324:", formatting capacity and
 * initial level in scientific notation and centring the type column.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SimResultsMerge
{
	/// <summary>
	/// One tank row; numeric members are merged across files, while the string members keep the
	/// loaded text. Export also rewrites strType in place.
	/// </summary>
	public class ResultsStartUpTankActivityReportItem
	{
		public string strTankReferenceId
		{
			get { return m_strTankReferenceId; }
			set { m_strTankReferenceId = value; }
		}
		public string strSubnetId
		{
			get { return m_strSubnetId; }
			set { m_strSubnetId = value; }
		}
		public string strType
		{
			get { return m_strType; }
			set { m_strType = value; }
		}
		public double dCapacity
		{
			get { return m_dCapacity; }
			set { m_dCapacity = value; }
		}
		public string strUnits
		{
			get { return m_strUnits; }
			set { m_strUnits = value; }
		}
		public double dInitialLevel
		{
			get { return m_dInitialLevel; }
			set { m_dInitialLevel = value; }
		}
		public double dInflowPerDay
		{
			get { return m_dInflowPerDay; }
			set { m_dInflowPerDay = value; }
		}
		public double dOutflowPerDay
		{
			get { return m_dOutflowPerDay; }
			set { m_dOutflowPerDay = value; }
		}
		public double dDrawdownPerDay
		{
			get { return m_dDrawdownPerDay; }
			set { m_dDrawdownPerDay = value; }
		}
		public double dNormalPercentageUtilisation
		{
			get { return m_dNormalPercentageUtilisation; }
			set { m_dNormalPercentageUtilisation = value; }
		}
		public double dTimeToFillOrEmptyInDays
		{
			get { return m_dTimeToFillOrEmptyInDays; }
			set { m_dTimeToFillOrEmptyInDays = value; }
		}
		protected string m_strTankReferenceId = "";
		protected string m_strSubnetId = "";
		protected string m_strType = "";
		protected double m_dCapacity;
		protected string m_strUnits = "";
		protected double m_dInitialLevel;
		protected double m_dInflowPerDay;
		protected double m_dOutflowPerDay;
		protected double m_dDrawdownPerDay;
		protected double m_dNormalPercentageUtilisation;
		protected double m_dTimeToFillOrEmptyInDays;
	}

	/// <summary>
	/// Accumulates one start-up tank section; Merge passes rely on the keys created by the Load
	/// pass.
	/// </summary>
	public class ResultsStartUpTankActivityReport : BaseStream
	{
		protected Dictionary<string, ResultsStartUpTankActivityReportItem> m_dictResultsStartUpTankActivityItem;
		protected List<string> m_strListHeaders;
		protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eStartUpTankActivityReport;
		/// <summary>
		/// Key of the current row, kept between calls; it is only replaced when field 1 of a line
		/// is non-empty.
		/// </summary>
		protected string m_strStreamNrKey = "";

		public ResultsStartUpTankActivityReport()
		{
			try
			{
				m_dictResultsStartUpTankActivityItem = new Dictionary<string, ResultsStartUpTankActivityReportItem>();
				m_strListHeaders = new List<string>();
			} // Try
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError) System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
			}
		} // constructor

		public override void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// Returns true when the line was handled; unknown keys in Merge, duplicates in Load and
		/// any parse failure are traced and returned as false.
		/// </summary>
		public override bool ProcessLine(string strLine, Mode mode)
		{
			bool bRes = true;
			ResultsStartUpTankActivityReportItem resultsStartUpTankActivityReportItem = null;
			List<string> strListOfFields = null;
			string strItem = "";
			int nOldSimulations = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
			int nNewSimulations = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

			try
			{
				// Unlike the other sections, dashed lines are kept as ordinary header lines, so
				// they are replayed in their original place among the headers.
				if (strLine.IndexOf("Start-Up Tank") != -1 ||
					strLine.IndexOf("Tank Ref.           |") != -1 ||
					strLine.IndexOf("-------") != -1 ||
					strLine.IndexOf("========") != -1 ||
					strLine.IndexOf("ID                |") != -1 ||
					strLine == "")
				{
					// Header lines are kept as they are
					if (mode == Mode.Load) m_strListHeaders.Add(strLine);
				}
				else
				{
					//                                 0                        |   1 |       2        |   3   |        4       | 5 |       6      |      7      |      8      |       9     |  10  |    11   
					// Start -Up Tank               |ID |SubNet          | Type |    Capacity    |   |Initial Level |Inflow /day  |Outflow /day | Dwdn. /day  | % Max| Time to empty / fill (days)
					// 293-Kerrobert unit Upstream Tank|  3|Kerrobert       | Base|        30.00   | m3|         5.00|       .0000 |       .0000 |     .0000   |     .0| .0
					strListOfFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
					// If theres a mismatch of the fields number
					if (strListOfFields.Count != 12)
					{
						// Every non-header line is expected to split into exactly 12 fields, from
						// the tank reference through the time to empty or fill.
						CustomExceptions.ThrowInvalidNumberOfFieldsException(12, (int)this.m_nStreamNum, strLine);
					}

					// This is the primary key
					if (strListOfFields[1] != "")
					{
						// If field 1 is empty the previous line's key is reused, so in Merge the
						// row updates that earlier tank and in Load the duplicate check below
						// rejects it.
						this.m_strStreamNrKey = strListOfFields[1];
						if (mode == Mode.Merge && !m_dictResultsStartUpTankActivityItem.ContainsKey(this.m_strStreamNrKey))
						{
							throw new System.Exception(string.Format("Error in StartUpTankActivity::ProcessLine - The primary key '{0}' doesn't exist in the main dictionary.", this.m_strStreamNrKey));
						}
					}
					// Merge writes into the existing record for the key, so no new item is
					// created.
					if (mode == Mode.Load) resultsStartUpTankActivityReportItem = new ResultsStartUpTankActivityReportItem();

					// All fields
					for (int n = 0; n < strListOfFields.Count; n++)
					{
						// Field 1 has no case because it is the key and is stored only as the
						// dictionary key.
						strItem = strListOfFields[n];
						switch (n)
						{
							case 0: // The tank reference id
								if (mode == Mode.Load) resultsStartUpTankActivityReportItem.strTankReferenceId = strItem;
								break;
							case 2:
								if (mode == Mode.Load) resultsStartUpTankActivityReportItem.strSubnetId = strItem;
								break;
							case 3:
								if (mode == Mode.Load) resultsStartUpTankActivityReportItem.strType = strItem;
								break;
							case 4:
								// Each numeric column is parsed at load time, or folded into the
								// stored value at merge time.
								if (mode == Mode.Load) resultsStartUpTankActivityReportItem.dCapacity = Utils.FastParseDouble(strItem);
								else m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dCapacity = MergeMethods.MeanCalculation(m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dCapacity, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
								break;
							case 5:
								if (mode == Mode.Load) resultsStartUpTankActivityReportItem.strUnits = strItem;
								break;
							case 6:
								if (mode == Mode.Load) resultsStartUpTankActivityReportItem.dInitialLevel = Utils.FastParseDouble(strItem);
								else m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dInitialLevel = MergeMethods.MeanCalculation(m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dInitialLevel, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
								break;
							case 7:
								if (mode == Mode.Load) resultsStartUpTankActivityReportItem.dInflowPerDay = Utils.FastParseDouble(strItem);
								else m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dInflowPerDay = MergeMethods.MeanCalculation(m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dInflowPerDay, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
								break;
							case 8:
								if (mode == Mode.Load) resultsStartUpTankActivityReportItem.dOutflowPerDay = Utils.FastParseDouble(strItem);
								else m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dOutflowPerDay = MergeMethods.MeanCalculation(m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dOutflowPerDay, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
								break;
							case 9:
								if (mode == Mode.Load) resultsStartUpTankActivityReportItem.dDrawdownPerDay = Utils.FastParseDouble(strItem);
								else m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dDrawdownPerDay = MergeMethods.MeanCalculation(m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dDrawdownPerDay, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
								break;
							case 10:
								if (mode == Mode.Load) resultsStartUpTankActivityReportItem.dNormalPercentageUtilisation = Utils.FastParseDouble(strItem);
								else m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dNormalPercentageUtilisation = MergeMethods.MeanCalculation(m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dNormalPercentageUtilisation, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
								break;
							case 11:
								if (mode == Mode.Load) resultsStartUpTankActivityReportItem.dTimeToFillOrEmptyInDays = Utils.FastParseDouble(strItem);
								else m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dTimeToFillOrEmptyInDays = MergeMethods.MeanCalculation(m_dictResultsStartUpTankActivityItem[m_strStreamNrKey].dTimeToFillOrEmptyInDays, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
								break;
						}
					} // For each field
					if (mode == Mode.Load)
					{
						// A key already loaded from the initial file makes the whole line fail
						// instead of replacing the earlier tank.
						if (m_dictResultsStartUpTankActivityItem.ContainsKey(this.m_strStreamNrKey))
						{
							throw new System.Exception(string.Format("Error in StartUpTankActivityReport::ProcessLine - Received duplicate key '{0}' when Loading initial file!", this.m_strStreamNrKey));
						}
						else
						{
							// The new placeholder is immediately replaced by the parsed item, so
							// the stored record is the populated one.
							this.m_dictResultsStartUpTankActivityItem.Add(this.m_strStreamNrKey, new ResultsStartUpTankActivityReportItem());
							this.m_dictResultsStartUpTankActivityItem[this.m_strStreamNrKey] = resultsStartUpTankActivityReportItem;
						}
					}
				} // If line needed
			} // End Try
			catch (Exception ex)
			{
				// Errors go to the trace only when the error level is enabled, and the caller sees
				// only false.
				if (MainForm.GetTraceSwitch().TraceError) System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
				bRes = false;
			}
			return bRes;
		} // ProcessLine()

		/// <summary>
		/// Headers come first, then one row per key in dictionary enumeration order; an exception
		/// is traced and ends the output at that point.
		/// </summary>
		public override void Export(StreamWriter swOutfile)
		{
			string strToWrite = "";
			string strCapacity = "";
			string strInitial = "";
			string strInflow = "";
			string strOutflow = "";
			string strDrawdown = "";
			string strPercent = "";
			string strTime = "";

			try
			{
				//                                   0                      |  1  |       2       |  3   |       4        | 5 |      6      |      7      |      8      |     9       | 10   | 11
				// Start -Up Tank                 |ID |SubNet         | Type |    Capacity    |   |Initial Level |Inflow /day  |Outflow /day | Dwdn. /day  | %Max | Time to empty / fill (days)
				// 293-Kerrobert unit Upstream Tank|  3| Kerrobert     | Base |        30.00   | m3|       5.00   |       .0000 |       .0000 |     .0000   |    .0   | .0

				foreach (string strFileLine in m_strListHeaders)
				{
					// Header lines are stored without a prefix, so " 324:" is added here.
					strToWrite = " 324:" + strFileLine;
					swOutfile.WriteLine(strToWrite);
				}
				foreach (string strKey in m_dictResultsStartUpTankActivityItem.Keys)
				{
					// Note: we need to reconstruct the string due to the variability of the data we come with
					// at the moment
					strCapacity = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictResultsStartUpTankActivityItem[strKey].dCapacity, 6, "E4"));
					strInitial = Utils.FormatWithScientificNotation(Utils.SafeString(m_dictResultsStartUpTankActivityItem[strKey].dInitialLevel, 6, "E4"));
					strInflow = Utils.SafeString(m_dictResultsStartUpTankActivityItem[strKey].dInflowPerDay, 6, "F4");
					strOutflow = Utils.SafeString(m_dictResultsStartUpTankActivityItem[strKey].dOutflowPerDay, 6, "F4");
					strDrawdown = Utils.SafeString(m_dictResultsStartUpTankActivityItem[strKey].dDrawdownPerDay, 6, "F4");
					strPercent = Utils.SafeString(m_dictResultsStartUpTankActivityItem[strKey].dNormalPercentageUtilisation, 6, "F2");
					// A time of exactly zero is written as blank, and TrimEnd later removes the
					// resulting trailing spaces.
					if (m_dictResultsStartUpTankActivityItem[strKey].dTimeToFillOrEmptyInDays == 0)
						strTime = "";
					else
						strTime = Utils.SafeString(m_dictResultsStartUpTankActivityItem[strKey].dTimeToFillOrEmptyInDays, 6, "F2");

					// Centring example: "Base" has length 4, so it is padded left to 4/2 + 5 = 7
					// characters, giving "   Base", then right to 10. The padded text is stored
					// back, and a 10-character value stays unchanged on a later Export.
					double dTypeLength = m_dictResultsStartUpTankActivityItem[strKey].strType.Length;
					m_dictResultsStartUpTankActivityItem[strKey].strType = m_dictResultsStartUpTankActivityItem[strKey].strType.PadLeft((int)(dTypeLength / 2) + 5).PadRight(10);
					// The key is right-aligned in 3 characters, the subnet in 3 and the type in 9;
					// the centred 10-character type overflows that width and is written whole.
					string strLineSoFar = string.Format(" 324: {0,-30}|{1,3}|{2,3}|{3,-9}| {4,12} |{5,-10}| {6,12} |{7,11} |{8,11} |{9,11} |{10,7}|{11,10}",
						m_dictResultsStartUpTankActivityItem[strKey].strTankReferenceId,
						strKey,
						m_dictResultsStartUpTankActivityItem[strKey].strSubnetId,
						m_dictResultsStartUpTankActivityItem[strKey].strType,
						strCapacity,
						m_dictResultsStartUpTankActivityItem[strKey].strUnits,
						strInitial,
						strInflow,
						strOutflow,
						strDrawdown,
						strPercent,
						strTime);
					// Trailing blanks are trimmed so that a blank last column leaves no padding at
					// the end of the line.
					swOutfile.WriteLine(strLineSoFar.TrimEnd());
				} // foreach line
			} // Try
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError) System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
			}
		} // Export(…)
	} // End class ResultsStartUpTankActivityReport
}

/*
 * Parses the plant performance summary section of a simulation results text file, keeps a
 * per-product record of capacities and utilisation figures, and writes the section back in a
 * fixed-width layout. ProcessLine is called once per line, first in Load mode for the initial file
 * and then in Merge mode for each further file. Load builds the dictionary and the header list;
 * Merge only folds the numeric columns of rows whose key already exists into the stored values
 * through MergeMethods.MeanCalculation. Export then writes the stored headers followed by one
 * rebuilt row per dictionary entry, each line prefixed with " 322:".
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SimResultsMerge
{
	/// <summary>
	/// One parsed data row of the summary; the numeric members are the ones merged across runs,
	/// while the sequence number and units keep the text from the loaded file.
	/// </summary>
	public class ResultsPlantPerformanceSummaryItem
	{
		public string strProductSequenceNumber
		{
			get { return m_strProductSequenceNumber; }
			set { m_strProductSequenceNumber = value; }
		}
		public double dMaxCapacityDay
		{
			get { return m_dMaxCapacityDay; }
			set { m_dMaxCapacityDay = value; }
		}
		public double dNormalCapacityDay
		{
			get { return m_dNormalCapacityDay; }
			set { m_dNormalCapacityDay = value; }
		}
		public double dMinCapacityDay
		{
			get { return m_dMinCapacityDay; }
			set { m_dMinCapacityDay = value; }
		}
		public string strUnits
		{
			get { return m_strUnits; }
			set { m_strUnits = value; }
		}
		public double dAvailablilityPercentage
		{
			get { return m_dAvailablilityPercentage; }
			set { m_dAvailablilityPercentage = value; }
		}
		public double dNormalUtilization
		{
			get { return m_dNormalUtilization; }
			set { m_dNormalUtilization = value; }
		}
		public double dActualUtilization
		{
			get { return m_dActualUtilization; }
			set { m_dActualUtilization = value; }
		}
		public double dOpenPercentage
		{
			get { return m_dOpenPercentage; }
			set { m_dOpenPercentage = value; }
		}
		/// <summary>
		/// String members start as empty strings, so an item whose string columns were never
		/// assigned still formats as blank columns in Export.
		/// </summary>
		protected string m_strProductSequenceNumber = "";
		protected double m_dMaxCapacityDay;
		protected double m_dNormalCapacityDay;
		protected double m_dMinCapacityDay;
		protected string m_strUnits = "";
		protected double m_dAvailablilityPercentage;
		protected double m_dNormalUtilization;
		protected double m_dActualUtilization;
		protected double m_dOpenPercentage;
	}

	/// <summary>
	/// Accumulator for one results section; its state is only valid after a Load pass, and Merge
	/// passes assume every key they see was created then.
	/// </summary>
	public class ResultsPlantPerformanceSummary : BaseStream
	{
		/// <summary>
		/// Keyed by the trimmed text of field 0 of each data row; the value holds the loaded row
		/// and is updated in place by later merges.
		/// </summary>
		protected Dictionary<string, ResultsPlantPerformanceSummaryItem> m_dictPlantPerformanceSummaryItems;
		protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.ePlantPerformance;
		/// <summary>
		/// Header and separator lines, filled only in Load mode and replayed verbatim by Export, so
		/// headers always come from the first file.
		/// </summary>
		protected List<string> m_strListOfHeaders = new List<string>();

		public ResultsPlantPerformanceSummary()
		{
			try
			{
				m_dictPlantPerformanceSummaryItems = new Dictionary<string, ResultsPlantPerformanceSummaryItem>();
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
		/// Returns true when the line was handled; any exception, including a missing key in Merge
		/// or a duplicate key in Load, is traced and turned into false. Numeric columns updated
		/// before the failing step stay updated.
		/// </summary>
		public override bool ProcessLine(string strLine, Mode mode)
		{
			bool bRes = true;
			string strKey = "";

			ResultsPlantPerformanceSummaryItem resultsPlantPerformanceSummaryItem = null;
			List<string> strListOfFields = null;
			string strItem = "";

			// Run counts for the mean: if the merged total is 30 and this file holds 10 runs, the
			// stored value stands for 20 old runs and the parsed value for 10 new ones.
			int nOldSimulations = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
			int nNewSimulations = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

			try
			{
				// These lines are kept as headers
				if (strLine.IndexOf("Plant Performance") != -1 ||
					strLine.IndexOf("============") != -1 ||
					strLine.IndexOf("Prod.|") != -1 ||
					strLine.IndexOf("Seq.|") != -1 ||
					strLine.IndexOf("------------") != -1 ||
					strLine == "")
				{
					// In Merge mode header lines are recognised and skipped, so they never reach
					// the field parser.
					if (mode == Mode.Load) m_strListOfHeaders.Add(strLine);
				}
				else
				{
					//                                        1               2                                                       3
					//                                0        |         1    |         2         |         3          |         4        |          5          |          6        |         7        |         8          |    9
					// NAF                             :Stream - Plant Output - Max Capacity /day -Normal Capacity /day - Min Capacity /day - Units         - Availability % - Normal Util % - Actual Util %   - % Open
					// Bo-NAF                          :  16  |    1         |             .0000 |                    . |             .0000 | kt/y         |     .00 |        . |             .0   |     .0
					strListOfFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

					// If theres a mismatch of the fields number
					if (strListOfFields.Count != 10)
					{
						// A data row must split into exactly 10 '|' fields: key, sequence number,
						// three capacities, units, availability, two utilisations and percent
						// open.
						CustomExceptions.ThrowInvalidNumberOfFieldsException(10, (int)this.m_nStreamNum, strLine);
					}

					// Only Load needs a fresh item; Merge writes straight into the existing
					// dictionary entry for the key.
					if (mode == Mode.Load) resultsPlantPerformanceSummaryItem = new ResultsPlantPerformanceSummaryItem();

					// All fields
					for (int n = 0; n < strListOfFields.Count; n++)
					{
						// is primary key
						if (n == 0)
						{
							// Field 0 is always visited first, so strKey is set before any other
							// column is merged into its entry.
							strKey = strListOfFields[n].Trim();
							// Merge never adds rows; a key absent from the loaded file aborts the
							// line here before any column is merged.
							if (mode == Mode.Merge && !m_dictPlantPerformanceSummaryItems.ContainsKey(strKey))
							{
								throw new System.Exception(string.Format("Error in PlantPerformanceSummary::ProcessLine - The key '{0}' isn't in the main dictionary.", strKey));
							}
						}
						else
						{
							strItem = strListOfFields[n];
							switch (n)
							{
								case 1:
									// Text columns are taken only at load time, so merged files
									// cannot change them.
									if (mode == Mode.Load) resultsPlantPerformanceSummaryItem.strProductSequenceNumber = strItem;
									break;
								case 2:
									// In Merge the stored value and the newly parsed value are
									// combined with the old and new run counts, and the result
									// replaces the stored value.
									if (mode == Mode.Load) resultsPlantPerformanceSummaryItem.dMaxCapacityDay = Utils.FastParseDouble(strItem);
									else this.m_dictPlantPerformanceSummaryItems[strKey].dMaxCapacityDay = MergeMethods.MeanCalculation(m_dictPlantPerformanceSummaryItems[strKey].dMaxCapacityDay, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
									break;
								case 3:
									if (mode == Mode.Load) resultsPlantPerformanceSummaryItem.dNormalCapacityDay = Utils.FastParseDouble(strItem);
									else this.m_dictPlantPerformanceSummaryItems[strKey].dNormalCapacityDay = MergeMethods.MeanCalculation(m_dictPlantPerformanceSummaryItems[strKey].dNormalCapacityDay, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
									break;
								case 4:
									if (mode == Mode.Load) resultsPlantPerformanceSummaryItem.dMinCapacityDay = Utils.FastParseDouble(strItem);
									else this.m_dictPlantPerformanceSummaryItems[strKey].dMinCapacityDay = MergeMethods.MeanCalculation(m_dictPlantPerformanceSummaryItems[strKey].dMinCapacityDay, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
									break;
								case 5:
									if (mode == Mode.Load) resultsPlantPerformanceSummaryItem.strUnits = strItem;
									break;
								case 6:
									if (mode == Mode.Load) resultsPlantPerformanceSummaryItem.dAvailablilityPercentage = Utils.FastParseDouble(strItem);
									else this.m_dictPlantPerformanceSummaryItems[strKey].dAvailablilityPercentage = MergeMethods.MeanCalculation(m_dictPlantPerformanceSummaryItems[strKey].dAvailablilityPercentage, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
									break;
								case 7:
									if (mode == Mode.Load) resultsPlantPerformanceSummaryItem.dNormalUtilization = Utils.FastParseDouble(strItem);
									else this.m_dictPlantPerformanceSummaryItems[strKey].dNormalUtilization = MergeMethods.MeanCalculation(m_dictPlantPerformanceSummaryItems[strKey].dNormalUtilization, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
									break;
								case 8:
									if (mode == Mode.Load) resultsPlantPerformanceSummaryItem.dActualUtilization = Utils.FastParseDouble(strItem);
									else this.m_dictPlantPerformanceSummaryItems[strKey].dActualUtilization = MergeMethods.MeanCalculation(m_dictPlantPerformanceSummaryItems[strKey].dActualUtilization, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
									break;
								case 9:
									if (mode == Mode.Load) resultsPlantPerformanceSummaryItem.dOpenPercentage = Utils.FastParseDouble(strItem);
									else this.m_dictPlantPerformanceSummaryItems[strKey].dOpenPercentage = MergeMethods.MeanCalculation(m_dictPlantPerformanceSummaryItems[strKey].dOpenPercentage, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
									break;
							}
						} // if is Product | is primary key
					} // For each field
					if (mode == Mode.Load)
					{
						// Duplicate keys within the loaded file are rejected rather than
						// overwritten, which keeps one row per key for Merge to match against.
						if (m_dictPlantPerformanceSummaryItems.ContainsKey(strKey))
						{
							throw new System.Exception(string.Format("Error in PlantPerformanceSummary::ProcessLine - Received duplicate key '{0}' when Loading initial file!", strKey));
						}
						else
						{
							// The placeholder item is replaced by the fully parsed one on the next
							// line, so the dictionary ends up holding the populated item.
							this.m_dictPlantPerformanceSummaryItems.Add(strKey, new ResultsPlantPerformanceSummaryItem());
							this.m_dictPlantPerformanceSummaryItems[strKey] = resultsPlantPerformanceSummaryItem;
						}
					}
				} // If !ignore
			} // End Try
			catch (Exception ex)
			{
				// Errors are only written to the trace when the error level is enabled; callers
				// learn of them solely through the false return.
				if (MainForm.GetTraceSwitch().TraceError) System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
				bRes = false;
			}
			return bRes;
		} // ProcessLine()

		/// <summary>
		/// Writes headers first, then one row per key in dictionary enumeration order; exceptions
		/// are traced and stop the output at the failing line.
		/// </summary>
		public override void Export(StreamWriter swOutfile)
		{
			string strToWrite = "";
			string strMax = "";
			string strNormal = "";
			string strMin = "";
			string strAvail = "";
			string strMaxUtil = "";
			string strActUtil = "";
			string strOpen = "";

			try
			{
				//                                0 |         1    |         2       |       3          |        4              |        5          |      6         |          7        |       8        |          9
				// NAF                            :  Stream - Plant Output - Max Capac - Normal Capacity -  Min Capacity / day - units         - Availability - Normal Utilization - Actual Utilization - % Open
				// Bo-NAF                          :  16 |    1         |             .0000 |                . |             .0000 |  kt/y        |     .00 |        . |             . |     .0

				foreach (string strFileLine in m_strListOfHeaders)
				{
					// Each stored header line gets the same " 322:" prefix as the rebuilt data
					// rows.
					strToWrite = " 322:" + strFileLine;
					swOutfile.WriteLine(strToWrite);
				}
				foreach (string strKey in m_dictPlantPerformanceSummaryItems.Keys)
				{
					// Note: we need to reconstruct the string due to the variability of the data we come with
					// at the moment
					strMax = Utils.SafeString(m_dictPlantPerformanceSummaryItems[strKey].dMaxCapacityDay, 6, "F2");
					// A normal capacity of exactly zero is written as a blank column rather than a
					// formatted zero.
					if (m_dictPlantPerformanceSummaryItems[strKey].dNormalCapacityDay == 0)
						strNormal = "";
					else
						strNormal = Utils.SafeString(m_dictPlantPerformanceSummaryItems[strKey].dNormalCapacityDay, 6, "F2");
					strMin = Utils.SafeString(m_dictPlantPerformanceSummaryItems[strKey].dMinCapacityDay, 5, "F2");
					strAvail = Utils.SafeString(m_dictPlantPerformanceSummaryItems[strKey].dAvailablilityPercentage, 5, "F2");
					strMaxUtil = Utils.SafeString(m_dictPlantPerformanceSummaryItems[strKey].dNormalUtilization, 6, "F2");
					strActUtil = Utils.SafeString(m_dictPlantPerformanceSummaryItems[strKey].dActualUtilization, 5, "F2");
					strOpen = Utils.SafeString(m_dictPlantPerformanceSummaryItems[strKey].dOpenPercentage, 5, "F2");

					// Fixed column widths rebuild the row: the key left-aligned in 32 characters,
					// the sequence number right-aligned in 4, capacities in 14, units left-aligned
					// in 10 and the percentages in 7.
					swOutfile.WriteLine(string.Format(" 322: {0,-32} |{1,4} |{2,14}   |{3,14}   |{4,14}   | {5,-10} |{6,7} |{7,7} |{8,7} |{9,7}",
						strKey,
						m_dictPlantPerformanceSummaryItems[strKey].strProductSequenceNumber,
						strMax,
						strNormal,
						strMin,
						m_dictPlantPerformanceSummaryItems[strKey].strUnits,
						strAvail,
						strMaxUtil,
						strActUtil,
						strOpen));
				} // foreach line
			} // Try
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError) System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
			}
		} // Export(…)
	} // End class ResultsPlantPerformanceSummary
}

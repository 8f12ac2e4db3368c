/*
 * Reads the buffer efficiency section of a simulation results report and writes a merged copy of
 * it. ProcessLine is called once per line. In Load mode it records header lines and builds one
 * ResultsBufferEfficiencySummaryItem per data row. In Merge mode it folds the matching row of a
 * later file into the stored item through MergeMethods.MeanCalculation. The Load file must be
 * processed before any Merge file, because Merge only updates items that Load created, and Export
 * then writes the saved headers followed by one formatted row per stored item.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SimResultsMerge
{
	/// <summary>
	/// Holds the parsed values of one data row. ProcessLine fills every field in Load mode, and in
	/// Merge mode it rewrites only the numeric fields, so strBufferID keeps the text from the Load
	/// file.
	/// </summary>
	public class ResultsBufferEfficiencySummaryItem
	{
		protected string	m_strBufferID = "";
		/// <summary>
		/// Filled from pipe field 2 of a row, which is 61.10 in the sample row shown in
		/// ProcessLine.
		/// </summary>
		protected double	m_dVolumeBbls;
		protected double	m_dInitialLevel;
		/// <summary>
		/// Both this count and m_dFullUpDataPercentageDuration come from pipe field 4 after a
		/// whitespace split; the sample cell "2255.0      0.70" gives 2255.0 here and 0.70 there.
		/// </summary>
		protected double	m_dFullUpDataNr;
		protected double	m_dFullUpDataPercentageDuration;
		/// <summary>
		/// Both this count and m_dEmptyDataPercentageDuration come from pipe field 5; the sample
		/// cell "3.0      0.00" gives 3.0 here and 0.00 there.
		/// </summary>
		protected double	m_dEmptyDataNr;
		protected double	m_dEmptyDataPercentageDuration;
		protected double	m_dAverageLevelPercentage;
		protected double	m_dEndLevelPercentage;

		public string strBufferID
		{
			get { return m_strBufferID; }
			set { m_strBufferID = value; }
		}

		public double dVolumeBbls
		{
			get { return m_dVolumeBbls; }
			set { m_dVolumeBbls = value; }
		}

		public double dInitialLevel
		{
			get { return m_dInitialLevel; }
			set { m_dInitialLevel = value; }
		}

		public double dFullUpDataNr
		{
			get { return m_dFullUpDataNr; }
			set { m_dFullUpDataNr = value; }
		}

		public double dFullUpDataPercentageDuration
		{
			get { return m_dFullUpDataPercentageDuration; }
			set { m_dFullUpDataPercentageDuration = value; }
		}

		public double dEmptyDataNr
		{
			get { return m_dEmptyDataNr; }
			set { m_dEmptyDataNr = value; }
		}

		public double dEmptyDataPercentageDuration
		{
			get { return m_dEmptyDataPercentageDuration; }
			set { m_dEmptyDataPercentageDuration = value; }
		}

		public double dAverageLevelPercentage
		{
			get { return m_dAverageLevelPercentage; }
			set { m_dAverageLevelPercentage = value; }
		}

		public double dEndLevelPercentage
		{
			get { return m_dEndLevelPercentage; }
			set { m_dEndLevelPercentage = value; }
		}

		public ResultsBufferEfficiencySummaryItem()
		{
		}
	}

	/// <summary>
	/// Buffer efficiency section: rows are keyed by the trimmed second column, the first column
	/// holds the buffer ID kept from the Load file.
	/// </summary>
	public class ResultsBufferEfficiencySummary : BaseStream
	{
		/// <summary>
		/// Populated only in Load mode; Merge mode looks entries up and overwrites their values but
		/// never adds a key.
		/// </summary>
		protected Dictionary<string, ResultsBufferEfficiencySummaryItem>		m_dictBufferEfficiencySummaryItems;
		/// <summary>
		/// Passed as an int to the invalid-field-count exception together with the offending line.
		/// </summary>
		protected SimStreams.Nums																											m_nStreamNum					= SimStreams.Nums.eBufferEfficiency;
		/// <summary>
		/// Header, separator and blank lines seen in Load mode, kept in arrival order so Export can
		/// write them back ahead of the data rows; header lines from Merge files are not stored.
		/// </summary>
		protected List<string>																												m_strListOfHeaders				= new List<string>();

		public ResultsBufferEfficiencySummary()
		{
			try
			{
				m_dictBufferEfficiencySummaryItems = new Dictionary<string, ResultsBufferEfficiencySummaryItem>();
			}
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
				}
			}
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// Returns false instead of throwing whenever parsing or merging fails, and the exception
		/// is only traced. A line matching any header pattern is never parsed as data.
		/// </summary>
		public override bool ProcessLine(string strLine, BaseStream.Mode mode)
		{
			bool									bSuccessful						= true;
			string									strKey							= "";

			List<string>							strFields						= null;
			List<string>							strSubFields					= null;
			ResultsBufferEfficiencySummaryItem		theItem							= null;
			string									strValue						= "";
			// With Global_nCurrentMergedSimulations at 10 and this file's run count at 4,
			// nPrevNumberOfSims is 6 and nNextNumberOfSims is 4; both are passed to every
			// MeanCalculation call below.
			int										nPrevNumberOfSims				= MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
			int										nNextNumberOfSims				= ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

			try
			{
				// Test for Header or Footer Lines
// 			 125: BUFFER EFFICIENCY SUMMARY REPORT 
// 			 125: =================================
// 			 125: Volume    |                                |     | Initial |       Full Up data   |    Empty data     |  Ave%  | End% 
// 			 125: Buffer ID |                                | Nr. | Level % |    Nr.     Percent   |    Nr.    Percent |  Level | Level
// 			 125: -------------------------------------------------------------------------------------------------------------------------
				if	(
					(strLine.IndexOf("BUFFER EFFICIENCY") != -1) ||
					(strLine.IndexOf("============") != -1) ||
					(strLine.IndexOf("Volume    |") != -1) ||
					(strLine.IndexOf("Nr. |") != -1) ||
					(strLine.IndexOf("------------") != -1) ||
					(strLine == "")
					)
				{
					// An empty line counts as a header, so blank lines inside the section are also
					// stored and written out again by Export.
					if (mode == BaseStream.Mode.Load)
					{
						m_strListOfHeaders.Add(strLine);
					}
				}
				else
				{
					// The sample row splits into eight fields, from "Buffer-2" in field 0 to
					// "92.6" in field 7.
					strFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

					// Exactly eight pipe fields are expected; fields 4 and 5 each pack a count and
					// a percentage separated by whitespace.
					if (strFields.Count != 8)
					{
						// The thrown exception is caught at the end of this method, so a wrong
						// field count only makes the call return false.
						CustomExceptions.ThrowInvalidNumberOfFieldsException(8, (int)m_nStreamNum, strLine);
					}

					if (mode == BaseStream.Mode.Load)
					{
						// In Merge mode theItem stays null, which is why every assignment to it
						// below is guarded by a Load-mode check.
						theItem = new ResultsBufferEfficiencySummaryItem();
					}

					for (int nField = 0; nField < strFields.Count; nField++)
					{
						strValue = strFields[nField];

						// The key comes from field 1 but field 0 is handled first, so field 0 must
						// not need the key.
						if (nField == 1)
						{
							// In the sample row this key is "1", taken from the short column after
							// the buffer name.
							strKey = strValue.Trim();

							// Merge refuses keys absent from the Load file, so every later batch
							// must list only buffers that appeared in the first one.
							if	(
								(mode == BaseStream.Mode.Merge) &&
								(m_dictBufferEfficiencySummaryItems.ContainsKey(strKey) == false)
								)
							{
								throw new Exception(String.Format("Error in ResultsBufferEfficiencySummary::ProcessLine - The key '{0}' isn't in the main dictionary.", strKey));
							}
						}
						else
						{
							switch (nField)
							{
								// 125: Buffer-2                       |  1 |  61.10 |    157079.00 | 2255.0      0.70  |    3.0      0.00 | 93.1 | 92.6 
								case 0: if (mode == BaseStream.Mode.Load) { theItem.strBufferID = strValue; } break;
								case 2:
									if (mode == BaseStream.Mode.Load)
									{
										theItem.dVolumeBbls = Utils.FastParseDouble(strValue);
									}
									else
									{
										// Each Merge branch replaces the stored value with
										// MeanCalculation of that value, the newly parsed value
										// and the two simulation counts. Fields are updated in
										// column order, so a parse failure later on the line
										// leaves the earlier fields of this row already merged.
										m_dictBufferEfficiencySummaryItems[strKey].dVolumeBbls = MergeMethods.MeanCalculation(m_dictBufferEfficiencySummaryItems[strKey].dVolumeBbls, Utils.FastParseDouble(strValue), nPrevNumberOfSims, nNextNumberOfSims);
									}
									break;
								case 3:
									if (mode == BaseStream.Mode.Load)
									{
										theItem.dInitialLevel = Utils.FastParseDouble(strValue);
									}
									else
									{
										m_dictBufferEfficiencySummaryItems[strKey].dInitialLevel = MergeMethods.MeanCalculation(m_dictBufferEfficiencySummaryItems[strKey].dInitialLevel, Utils.FastParseDouble(strValue), nPrevNumberOfSims, nNextNumberOfSims);
									}
									break;
								case 4:
									// Splits on whitespace; fewer than two tokens throws on the
									// index and the whole line fails.
									strSubFields = Utils.ExtractDelimitedStringsFromWhiteSpace(strFields[4], true, true);

									if (mode == BaseStream.Mode.Load)
									{
										theItem.dFullUpDataNr = Utils.FastParseDouble(strSubFields[0]);
										theItem.dFullUpDataPercentageDuration = Utils.FastParseDouble(strSubFields[1]);
									}
									else
									{
										m_dictBufferEfficiencySummaryItems[strKey].dFullUpDataNr = MergeMethods.MeanCalculation(m_dictBufferEfficiencySummaryItems[strKey].dFullUpDataNr, Utils.FastParseDouble(strSubFields[0]), nPrevNumberOfSims, nNextNumberOfSims);
										m_dictBufferEfficiencySummaryItems[strKey].dFullUpDataPercentageDuration = MergeMethods.MeanCalculation(m_dictBufferEfficiencySummaryItems[strKey].dFullUpDataPercentageDuration, Utils.FastParseDouble(strSubFields[1]), nPrevNumberOfSims, nNextNumberOfSims);
									}
									break;
								case 5:
									// Uses the same count-and-percentage split as field 4, applied
									// to the empty-data cell.
									strSubFields = Utils.ExtractDelimitedStringsFromWhiteSpace(strFields[5], true, true);

									if (mode == BaseStream.Mode.Load)
									{
										theItem.dEmptyDataNr = Utils.FastParseDouble(strSubFields[0]);
										theItem.dEmptyDataPercentageDuration = Utils.FastParseDouble(strSubFields[1]);
									}
									else
									{
										m_dictBufferEfficiencySummaryItems[strKey].dEmptyDataNr = MergeMethods.MeanCalculation(m_dictBufferEfficiencySummaryItems[strKey].dEmptyDataNr, Utils.FastParseDouble(strSubFields[0]), nPrevNumberOfSims, nNextNumberOfSims);
										m_dictBufferEfficiencySummaryItems[strKey].dEmptyDataPercentageDuration = MergeMethods.MeanCalculation(m_dictBufferEfficiencySummaryItems[strKey].dEmptyDataPercentageDuration, Utils.FastParseDouble(strSubFields[1]), nPrevNumberOfSims, nNextNumberOfSims);
									}
									break;
								case 6:
									if (mode == BaseStream.Mode.Load)
									{
										theItem.dAverageLevelPercentage = Utils.FastParseDouble(strValue);
									}
									else
									{
										m_dictBufferEfficiencySummaryItems[strKey].dAverageLevelPercentage = MergeMethods.MeanCalculation(m_dictBufferEfficiencySummaryItems[strKey].dAverageLevelPercentage, Utils.FastParseDouble(strValue), nPrevNumberOfSims, nNextNumberOfSims);
									}
									break;
								case 7:
									if (mode == BaseStream.Mode.Load)
									{
										theItem.dEndLevelPercentage = Utils.FastParseDouble(strValue);
									}
									else
									{
										m_dictBufferEfficiencySummaryItems[strKey].dEndLevelPercentage = MergeMethods.MeanCalculation(m_dictBufferEfficiencySummaryItems[strKey].dEndLevelPercentage, Utils.FastParseDouble(strValue), nPrevNumberOfSims, nNextNumberOfSims);
									}
									break;
							}
						}
					}

					// Unlike the other sections, a duplicate key while loading is an error rather
					// than being overwritten or ignored.
					if (mode == BaseStream.Mode.Load)
					{
						if (m_dictBufferEfficiencySummaryItems.ContainsKey(strKey))
						{
							throw new Exception(String.Format("Error in ResultsBufferEfficiencySummary::ProcessLine - Received duplicate key '{0}' when Loading initial file!", strKey));
						}

						// The placeholder item added here is replaced at once by theItem, so the
						// stored entry is the one filled in the loop above.
						m_dictBufferEfficiencySummaryItems.Add(strKey, new ResultsBufferEfficiencySummaryItem());
						m_dictBufferEfficiencySummaryItems[strKey] = theItem;
					}
				}
			}
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
				}
				// Any failure, including the missing-key and duplicate-key exceptions thrown
				// above, ends up here and turns into a false return.
				bSuccessful = false;
			}

			return bSuccessful;
		}

		/// <summary>
		/// Writes each stored header with a " 125:" prefix, then one row per dictionary entry in
		/// the dictionary's enumeration order. After Merge runs, these rows carry the merged
		/// values. An exception stops the export and is only traced, so the writer may be left
		/// holding a partial section.
		/// </summary>
		public override void Export(StreamWriter swOutfile)
		{
			string									strLine							= "";

			string									strVolBbls						= "";
			string									strInitLevel					= "";
			string									strFullUpNr						= "";
			string									strFullUpPerc					= "";
			string									strEmptyNr						= "";
			string									strEmptyPerc					= "";
			string									strAvgLevelPerc					= "";
			string									strEndLevelPerc					= "";

			try
			{
				foreach (var varHdr in m_strListOfHeaders)
				{
					// The prefix is added only on output; header lines were stored exactly as they
					// were received.
					strLine = " 125:" + varHdr;
					swOutfile.WriteLine(strLine);
				}

				foreach (var varBufferItem in m_dictBufferEfficiencySummaryItems.Keys)
				{
					// Each value is first turned into text by Utils.SafeString, given a width and
					// a fixed-point format string, F2 or F1, before the composite format pads it
					// into its column.
					strVolBbls = Utils.SafeString(m_dictBufferEfficiencySummaryItems[varBufferItem].dVolumeBbls, 6, "F2");
					strInitLevel = Utils.SafeString(m_dictBufferEfficiencySummaryItems[varBufferItem].dInitialLevel, 6, "F2");
					strFullUpNr = Utils.SafeString(m_dictBufferEfficiencySummaryItems[varBufferItem].dFullUpDataNr, 5, "F1");
					strFullUpPerc = Utils.SafeString(m_dictBufferEfficiencySummaryItems[varBufferItem].dFullUpDataPercentageDuration, 6, "F2");
					strEmptyNr = Utils.SafeString(m_dictBufferEfficiencySummaryItems[varBufferItem].dEmptyDataNr, 6, "F1");
					strEmptyPerc = Utils.SafeString(m_dictBufferEfficiencySummaryItems[varBufferItem].dEmptyDataPercentageDuration, 6, "F2");
					strAvgLevelPerc = Utils.SafeString(m_dictBufferEfficiencySummaryItems[varBufferItem].dAverageLevelPercentage, 5, "F1");
					// In the row format below, {0,-30} left-aligns the buffer ID in 30 characters
					// and the other placeholders right-align in the widths given. Each count
					// shares one pipe cell with its percentage, separated by a single space.
					strEndLevelPerc = Utils.SafeString(m_dictBufferEfficiencySummaryItems[varBufferItem].dEndLevelPercentage, 5, "F1");

					// Buffer ID is written before the key, mirroring the input order of the first
					// two columns.
					swOutfile.WriteLine(" 125: {0,-30}|{1,3}|{2,11}|{3,11}|{4,8} {5,6}|{6,8} {7,6}|{8,5} |{9,5}", m_dictBufferEfficiencySummaryItems[varBufferItem].strBufferID, varBufferItem, strVolBbls, strInitLevel, strFullUpNr, strFullUpPerc, strEmptyNr, strEmptyPerc, strAvgLevelPerc, strEndLevelPerc);
				}
			}
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
				}
			}
		}
	}

}

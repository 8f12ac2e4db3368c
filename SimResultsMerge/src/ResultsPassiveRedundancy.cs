/*
 * Reads the pipe-delimited passive redundancy section and merges it across result files into rows
 * kept in ascending order of their integer number. ProcessLine sends Load lines to
 * InterpretTheLine, which replaces the row for that number, and Merge lines to MergeTheLine, which
 * averages each numeric column with the stored value, weighted by simulation counts. A per-row
 * flag and a class-wide flag record what the current file touched. PerfomPostFileLoadOperations
 * after each file, or Export at the end, uses those flags to average untouched rows with zero. No
 * header filtering is done here, so every line passed in must have six fields.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SimResultsMerge
{
	public class ResultsPassiveRedundancy : BaseStream
	{
		/// <summary>
		/// A SortedDictionary is used so that Export writes rows in ascending number order.
		/// </summary>
		protected SortedDictionary<int, ResultsPassiveRedundancyItem>	m_dictPassiveRedundancy;
		/// <summary>
		/// Set by any Merge line and cleared by Load lines and after each file; untouched rows are
		/// zero-filled only while it is set.
		/// </summary>
		protected bool													m_bHasBeenMerged				= false;
		protected SimStreams.Nums										m_nStreamNum					= SimStreams.Nums.ePassiveRedundancy;

		public ResultsPassiveRedundancy()
		{
			try
			{
				m_dictPassiveRedundancy = new SortedDictionary<int, ResultsPassiveRedundancyItem>();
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
		/// Parses one Load-mode row into a fresh item. Field 0 is the integer number, followed by
		/// description, fails on demand, passive fails, transactions and percentage of maximum
		/// potential runtime.
		/// </summary>
		public bool InterpretTheLine(string strLine)
		{
			bool									bSuccessful						= true;

			int										nCriticalityNr					= 0;
			ResultsPassiveRedundancyItem			redundancyItem				= null;
			List<string>							strFields						= null;
			string									strValue						= "";

			try
			{
				// Loading clears the merged flag, so rows are only zero-filled after a file in
				// which at least one Merge call has run.
				m_bHasBeenMerged = false;
				strFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

				// Any other field count goes to ThrowInvalidNumberOfFieldsException, and the line
				// returns false through the catch.
				if (strFields.Count != 6)
				{
					CustomExceptions.ThrowInvalidNumberOfFieldsException(6, (int)m_nStreamNum, strLine);
				}

				redundancyItem = new ResultsPassiveRedundancyItem();

				for (int nField = 0; nField < strFields.Count; nField++)
				{
					strValue = strFields[nField];

					if (nField == 0)
					{
						nCriticalityNr = Utils.FastParseInt(strValue.Trim());
					}
					else
					{
						switch (nField)
						{
								// 117:  10 | Vac Relief & Vac Brkr Sys.............. |   0.00 |     1599.10  |     67658.80 |  100.000000
							case 1:	redundancyItem.strDescription = strValue; break;
							case 2:	redundancyItem.dFailsOnDemand = Utils.FastParseDouble(strValue); break;
							case 3:	redundancyItem.dPassiveFails = Utils.FastParseDouble(strValue); break;
							case 4:	redundancyItem.dTransactions = Utils.FastParseDouble(strValue); break;
							case 5:	redundancyItem.dPercentageMaxPotentialRuntime = Utils.FastParseDouble(strValue); break;
						}
					}

					// Every freshly loaded row starts unmerged; the end of each later file relies on
					// this flag to find rows that the file did not report.
					redundancyItem.bBeenMergedWithAnotherBlock = false;
				}

				// Taken together, these steps replace a repeated number with the last row loaded
				// for it; nothing from the earlier row is kept.
				if (!m_dictPassiveRedundancy.ContainsKey(nCriticalityNr))
				{
					m_dictPassiveRedundancy.Add(nCriticalityNr, new ResultsPassiveRedundancyItem());
				}

				m_dictPassiveRedundancy[nCriticalityNr] = redundancyItem;
			}
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
				}
				bSuccessful = false;
			}

			return bSuccessful;
		}

		/// <summary>
		/// Merge-mode counterpart of InterpretTheLine: averages a row's four numeric columns with
		/// the stored values, and takes a description only for numbers not yet stored.
		/// </summary>
		public bool MergeTheLine(string strLine)
		{
			bool									bSuccessful						= true;

			int										nCriticalityNr					= 0;
			List<string>							strFields						= null;
			string									strValue						= "";
			// Computed from the global counters the same way as in Export, e.g. 30 runs merged in
			// total with 10 in this file gives 20 previous and 10 next.
			int										nPrevNumberOfSims				= MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
			int										nNextNumberOfSims				= ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

			try
			{
				// The flag is set before the field-count check, so even a rejected line turns on
				// zero-filling at the end of the file.
				m_bHasBeenMerged = true;
				strFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

				if (strFields.Count != 6)
				{
					CustomExceptions.ThrowInvalidNumberOfFieldsException(6, (int)m_nStreamNum, strLine);
				}

				for (int nField = 0; nField < strFields.Count; nField++)
				{
					strValue = strFields[nField];

					if (nField == 0)
					{
						nCriticalityNr = Utils.FastParseInt(strValue.Trim());
					}
					else
					{
						// For an unseen number this branch runs once, at field 1: it adds a new
						// item and stores the description. Fields 2 to 5 then find the row, take
						// the else branch, and are averaged against the new item's starting values
						// with the previous runs' weight.
						if (!m_dictPassiveRedundancy.ContainsKey(nCriticalityNr))
						{
							m_dictPassiveRedundancy.Add(nCriticalityNr, new ResultsPassiveRedundancyItem());
						
							switch (nField)
							{
								// 117:  10 | Vac Relief & Vac Brkr Sys.............. |   0.00 |     1599.10  |     67658.80 |  100.000000
								case 1:	m_dictPassiveRedundancy[nCriticalityNr].strDescription = strValue; break;
								case 2:	m_dictPassiveRedundancy[nCriticalityNr].dFailsOnDemand = MergeMethods.MeanCalculation(Utils.FastParseDouble(strValue), 0.0, nPrevNumberOfSims, nNextNumberOfSims); m_dictPassiveRedundancy[nCriticalityNr].bBeenMergedWithAnotherBlock = true; break;
								case 3: m_dictPassiveRedundancy[nCriticalityNr].dPassiveFails = MergeMethods.MeanCalculation(Utils.FastParseDouble(strValue), 0.0, nPrevNumberOfSims, nNextNumberOfSims); m_dictPassiveRedundancy[nCriticalityNr].bBeenMergedWithAnotherBlock = true; break;
								case 4: m_dictPassiveRedundancy[nCriticalityNr].dTransactions = MergeMethods.MeanCalculation(Utils.FastParseDouble(strValue), 0.0, nPrevNumberOfSims, nNextNumberOfSims); m_dictPassiveRedundancy[nCriticalityNr].bBeenMergedWithAnotherBlock = true; break;
								case 5: m_dictPassiveRedundancy[nCriticalityNr].dPercentageMaxPotentialRuntime = MergeMethods.MeanCalculation(Utils.FastParseDouble(strValue), 0.0, nPrevNumberOfSims, nNextNumberOfSims); m_dictPassiveRedundancy[nCriticalityNr].bBeenMergedWithAnotherBlock = true; break;
							}

							continue;
						}
						else
						{
							// Known rows keep their loaded description; each numeric column
							// becomes a weighted running mean and marks the row as merged for this
							// file.
							switch (nField)
							{
								// 117:  10 | Vac Relief & Vac Brkr Sys.............. |   0.00 |     1599.10  |     67658.80 |  100.000000
								case 2: m_dictPassiveRedundancy[nCriticalityNr].dFailsOnDemand = MergeMethods.MeanCalculation(m_dictPassiveRedundancy[nCriticalityNr].dFailsOnDemand, Utils.FastParseDouble(strValue), nPrevNumberOfSims, nNextNumberOfSims); m_dictPassiveRedundancy[nCriticalityNr].bBeenMergedWithAnotherBlock = true; break;
								case 3: m_dictPassiveRedundancy[nCriticalityNr].dPassiveFails = MergeMethods.MeanCalculation(m_dictPassiveRedundancy[nCriticalityNr].dPassiveFails, Utils.FastParseDouble(strValue), nPrevNumberOfSims, nNextNumberOfSims); m_dictPassiveRedundancy[nCriticalityNr].bBeenMergedWithAnotherBlock = true; break;
								case 4: m_dictPassiveRedundancy[nCriticalityNr].dTransactions = MergeMethods.MeanCalculation(m_dictPassiveRedundancy[nCriticalityNr].dTransactions, Utils.FastParseDouble(strValue), nPrevNumberOfSims, nNextNumberOfSims); m_dictPassiveRedundancy[nCriticalityNr].bBeenMergedWithAnotherBlock = true; break;
								case 5: m_dictPassiveRedundancy[nCriticalityNr].dPercentageMaxPotentialRuntime = MergeMethods.MeanCalculation(m_dictPassiveRedundancy[nCriticalityNr].dPercentageMaxPotentialRuntime, Utils.FastParseDouble(strValue), nPrevNumberOfSims, nNextNumberOfSims); m_dictPassiveRedundancy[nCriticalityNr].bBeenMergedWithAnotherBlock = true; break;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
				}
				// A failure partway keeps the columns already merged from this line and returns
				// false.
				bSuccessful = false;
			}

			return bSuccessful;
		}

		/// <summary>
		/// Dispatches a line by mode; the boolean results of the Load and Merge helpers are
		/// passed on, so a bad line yields false here.
		/// </summary>
		public override bool ProcessLine(string strLine, BaseStream.Mode mode)
		{
			bool									bSuccessful						= true;

			try
			{
				// Select Mode
				if (mode == BaseStream.Mode.Load)
				{
					// Interpret the Line
					bSuccessful = InterpretTheLine(strLine);
				}
				else if (mode == BaseStream.Mode.Merge)
				{
					// Merge With Previous Data Using Running Means
					bSuccessful = MergeTheLine(strLine);
				}
				else
				{
					// Any mode other than Load or Merge is rejected.
					bSuccessful = false;
				}
			}
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
				}
				bSuccessful = false;
			}

			return bSuccessful;
		}

		/// <summary>
		/// After each file, a row that the file's section left out is averaged with 0.0 for its
		/// runs, and every row starts the next file unmerged.
		/// </summary>
		public override void PerfomPostFileLoadOperations(int nFileNum, int nStoredSimulationRuns, int nThisSimulationRuns)
		{
			// Unlike Export, the weights here come from the parameters, e.g. 20 stored runs and 10
			// in this file.
			foreach (ResultsPassiveRedundancyItem redundancyItem in m_dictPassiveRedundancy.Values)
			{
				if ((!redundancyItem.bBeenMergedWithAnotherBlock) && (m_bHasBeenMerged == true))
				{
					redundancyItem.dFailsOnDemand = MergeMethods.MeanCalculation(redundancyItem.dFailsOnDemand, 0.0, nStoredSimulationRuns, nThisSimulationRuns);
					redundancyItem.dPassiveFails = MergeMethods.MeanCalculation(redundancyItem.dPassiveFails, 0.0, nStoredSimulationRuns, nThisSimulationRuns);
					redundancyItem.dTransactions = MergeMethods.MeanCalculation(redundancyItem.dTransactions, 0.0, nStoredSimulationRuns, nThisSimulationRuns);
					redundancyItem.dPercentageMaxPotentialRuntime = MergeMethods.MeanCalculation(redundancyItem.dPercentageMaxPotentialRuntime, 0.0, nStoredSimulationRuns, nThisSimulationRuns);
				}
				redundancyItem.bBeenMergedWithAnotherBlock = false;
			}
			// Clearing it means a following file that has no Merge line leaves every row as it is.
			m_bHasBeenMerged = false;
		}

		public override void Export(StreamWriter swOutfile)
		{
			string									strFailsOnDemand				= "";
			string									strPassiveFails					= "";
			string									strTransactions					= "";
			string									strPercMaxPotentialRunTime		= "";

			// Weights are taken from the global counters at Export time, the same way MergeTheLine
			// derives them.
			int										nPrevNumberOfSims				= MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
			int										nNextNumberOfSims				= ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;


			try
			{
				// First pass: any row not touched by the latest merge batch is averaged with 0.0
				// for that batch's runs, e.g. 5.0 over 20 previous runs with 10 new runs becomes
				// about 3.33. PerfomPostFileLoadOperations does this after each file, so none are
				// left here once MainForm has called it.
				foreach (var varPassiveRedundancyItem in m_dictPassiveRedundancy.Keys)
				{
					if ((!m_dictPassiveRedundancy[varPassiveRedundancyItem].bBeenMergedWithAnotherBlock) && (m_bHasBeenMerged == true))
					{
						// Marking the row as merged keeps a second Export call from averaging it
						// with zero again.
						m_dictPassiveRedundancy[varPassiveRedundancyItem].dFailsOnDemand = MergeMethods.MeanCalculation(m_dictPassiveRedundancy[varPassiveRedundancyItem].dFailsOnDemand, 0.0, nPrevNumberOfSims, nNextNumberOfSims); m_dictPassiveRedundancy[varPassiveRedundancyItem].bBeenMergedWithAnotherBlock = true;
						m_dictPassiveRedundancy[varPassiveRedundancyItem].dPassiveFails = MergeMethods.MeanCalculation(m_dictPassiveRedundancy[varPassiveRedundancyItem].dPassiveFails, 0.0, nPrevNumberOfSims, nNextNumberOfSims); m_dictPassiveRedundancy[varPassiveRedundancyItem].bBeenMergedWithAnotherBlock = true;
						m_dictPassiveRedundancy[varPassiveRedundancyItem].dTransactions = MergeMethods.MeanCalculation(m_dictPassiveRedundancy[varPassiveRedundancyItem].dTransactions, 0.0, nPrevNumberOfSims, nNextNumberOfSims); m_dictPassiveRedundancy[varPassiveRedundancyItem].bBeenMergedWithAnotherBlock = true;
						m_dictPassiveRedundancy[varPassiveRedundancyItem].dPercentageMaxPotentialRuntime = MergeMethods.MeanCalculation(m_dictPassiveRedundancy[varPassiveRedundancyItem].dPercentageMaxPotentialRuntime, 0.0, nPrevNumberOfSims, nNextNumberOfSims); m_dictPassiveRedundancy[varPassiveRedundancyItem].bBeenMergedWithAnotherBlock = true;
					}
				}

				// Rows come out in ascending number order, and all four numeric columns go through
				// SafeString with width 4 and format F2.
				foreach (var varPassiveRedundancyItem in m_dictPassiveRedundancy.Keys)
				{
					strFailsOnDemand = Utils.SafeString(m_dictPassiveRedundancy[varPassiveRedundancyItem].dFailsOnDemand, 4, "F2");
					strPassiveFails = Utils.SafeString(m_dictPassiveRedundancy[varPassiveRedundancyItem].dPassiveFails, 4, "F2");
					strTransactions = Utils.SafeString(m_dictPassiveRedundancy[varPassiveRedundancyItem].dTransactions, 4, "F2");
					strPercMaxPotentialRunTime = Utils.SafeString(m_dictPassiveRedundancy[varPassiveRedundancyItem].dPercentageMaxPotentialRuntime, 4, "F2");

					// The number is right-aligned in 3 characters and the description left-aligned
					// in 20; longer values widen their column rather than being cut.
					swOutfile.WriteLine(" 117: {0,3}  | {1, -20}|{2,8} |{3,9}    |{4,10}    |{5,10}", varPassiveRedundancyItem, m_dictPassiveRedundancy[varPassiveRedundancyItem].strDescription, strFailsOnDemand, strPassiveFails, strTransactions, strPercMaxPotentialRunTime);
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

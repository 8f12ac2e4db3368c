/*
 * Reads the pipe-delimited element criticality section, keyed by trimmed element name, and merges
 * it across result files. In Load mode ProcessLine keeps header-like lines verbatim and stores one
 * item per element. In Merge mode it folds each later file's values into the stored items as
 * running means weighted by simulation counts. Export must run after all lines are processed: it
 * recomputes each element's relative losses as its share of the summed production downtime, then
 * writes the headers and rows back with a " 119:" prefix.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SimResultsMerge
{
	/// <summary>
	/// Holds one element's merged figures; RelLosses is never parsed and, in this file, only Export
	/// sets it.
	/// </summary>
	public class ResultsElementCriticalityItem
	{
		protected double m_dRelLosses;
		protected double m_dMeanFailures;
		protected double m_dProductionDownTime;
		protected double m_dMTBF;

		public double RelLosses
		{
			get { return m_dRelLosses; }
			set { m_dRelLosses = value; }
		}

		public double dMeanFailures
		{
			get { return m_dMeanFailures; }
			set { m_dMeanFailures = value; }
		}

		public double dProductionDownTime
		{
			get { return m_dProductionDownTime; }
			set { m_dProductionDownTime = value; }
		}

		public double dMTBF
		{
			get { return m_dMTBF; }
			set { m_dMTBF = value; }
		}

		public ResultsElementCriticalityItem()
		{
		}
    }

	internal class ResultsElementCriticality : BaseStream
	{
		/// <summary>
		/// Maps element name to its figures; Load mode keeps the first row for a name and drops
		/// later duplicates.
		/// </summary>
		private Dictionary<string, ResultsElementCriticalityItem>		m_dictElementCriticality;
		protected Double												m_dTotalProductionDownTime		= 0;
		protected SimStreams.Nums										m_nStreamNum					= SimStreams.Nums.eElementCategoryCriticality;

		/// <summary>
		/// Holds the header, separator and blank lines captured in Load mode, which Export replays
		/// in the same order.
		/// </summary>
		protected List<string>											m_strListOfHeaders				= new List<string>();

		public ResultsElementCriticality()
		{
			try
			{
				m_dictElementCriticality = new Dictionary<string, ResultsElementCriticalityItem>();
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

		public override bool ProcessLine(string strLine, BaseStream.Mode mode)
        {
			bool									bSuccessful						= true;

			List<string>							strFields						= null;
			string									strValue						= "";
			string									strKey							= "";
			ResultsElementCriticalityItem			theItem							= null;

            double                                  dPrevMean                       = 0;
            double                                  dPrevVariance                   = 0;

			// These are the weights for every running mean below: runs merged before this file and
			// runs in this file. For example, 30 merged in total with 10 in this file gives 20 and
			// 10.
			int										nPrevNumberOfSims				= MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
			int										nNextNumberOfSims				= ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

			try
			{
				// Any line containing one of these substrings anywhere counts as a header, even a
				// data row whose name includes one of them. Headers seen in Merge mode are
				// dropped.
				if	(
					(strLine.IndexOf("description") != -1) ||
					(strLine.IndexOf("Element") != -1) ||
					(strLine.IndexOf("CRITICALITY DATA") != -1) ||
					(strLine.IndexOf("==========") != -1) ||
					(strLine.IndexOf("-------------") != -1) ||
					(strLine == "")
					)
				{
					if (mode == BaseStream.Mode.Load)
					{
						m_strListOfHeaders.Add(strLine);
					}
				}
				else
				{
					// Data rows must split into exactly five fields: name, relative losses, mean
					// failures, production downtime and MTBF. Any other count goes to
					// ThrowInvalidNumberOfFieldsException.
					strFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

					if (strFields.Count != 5)
					{
						CustomExceptions.ThrowInvalidNumberOfFieldsException(5, (int)m_nStreamNum, strLine);
					}

					if (mode == BaseStream.Mode.Load)
					{
						theItem = new ResultsElementCriticalityItem();
					}

					// Fields are visited in order, so the key is set before any lookup, and field
					// 2 has filled dPrevMean and dPrevVariance before field 4 uses them.
					for (int nField = 0; nField < strFields.Count; nField++)
					{
						strValue = strFields[nField];

						if (nField == 0)
						{
							strKey = strValue.Trim();
						}
						else
						{
							switch (nField)
							{
								// 119:  Gearbox Drag Units.......................  |    0.0159 |     1121.0000 |     801.090 | 0.0001164
								case 1: break;
								case 2:
									if (mode == BaseStream.Mode.Load)
									{
										theItem.dMeanFailures = Utils.FastParseDouble(strValue);
									}
									else
									{
                                        // In Merge mode the element must already exist from Load;
                                        // an unknown name throws KeyNotFoundException, which is
                                        // caught below and fails the line. The stored mean is
                                        // captured before it is overwritten, and dPrevVariance
                                        // gets this line's parsed mean-failures value; both feed
                                        // the MTBF merge.
                                        dPrevMean = m_dictElementCriticality[strKey].dMeanFailures;
                                        dPrevVariance = Utils.FastParseDouble(strValue);

										m_dictElementCriticality[strKey].dMeanFailures = MergeMethods.MeanCalculation(m_dictElementCriticality[strKey].dMeanFailures, Utils.FastParseDouble(strValue), nPrevNumberOfSims, nNextNumberOfSims);
									}
									break;
								case 3:
									if (mode == BaseStream.Mode.Load)
									{
										theItem.dProductionDownTime = Utils.FastParseDouble(strValue);
									}
									else
									{
										m_dictElementCriticality[strKey].dProductionDownTime = MergeMethods.MeanCalculation(m_dictElementCriticality[strKey].dProductionDownTime, Utils.FastParseDouble(strValue), nPrevNumberOfSims, nNextNumberOfSims);
										m_dTotalProductionDownTime += m_dictElementCriticality[strKey].dProductionDownTime;
									}
									break;
								case 4:
									if (mode == BaseStream.Mode.Load)
									{
										theItem.dMTBF = Utils.FastParseDouble(strValue);
									}
									else
									{
                                        m_dictElementCriticality[strKey].dMTBF = MergeMethods.MTBFCalculation(m_dictElementCriticality[strKey].dMTBF, Utils.FastParseDouble(strValue), dPrevMean, dPrevVariance, nPrevNumberOfSims, nNextNumberOfSims);
									}
									break;
							}
						}
					}

					if (mode == BaseStream.Mode.Load)
					{
						// Only Load mode adds entries, so Merge never creates an element absent
						// from the loaded data.
						if (!m_dictElementCriticality.ContainsKey(strKey))
						{
							m_dictElementCriticality.Add(strKey, theItem);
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
				// A failure partway returns false but keeps any fields already merged from this
				// line.
				bSuccessful = false;
			}

			return bSuccessful;
		}

		public override void Export(StreamWriter swOutfile)
		{
			string									strLine							= "";
			double									dTotalProductionDownTime		= 0;

			try
			{
				foreach (var varHdr in m_strListOfHeaders)
				{
					strLine = " 119:" + varHdr;
					swOutfile.WriteLine(strLine);
				}

				foreach (var varCriticality in m_dictElementCriticality.Keys)
				{
					dTotalProductionDownTime += m_dictElementCriticality[varCriticality].dProductionDownTime;
				}


				foreach (var varCriticality in m_dictElementCriticality.Keys)
				{
					// Relative loss is the element's percentage of total downtime, e.g. downtimes
					// of 30 and 10 give 75 and 25. A zero total yields NaN or infinity rather than
					// an exception.
					m_dictElementCriticality[varCriticality].RelLosses = (m_dictElementCriticality[varCriticality].dProductionDownTime / dTotalProductionDownTime) * 100;
				}

				foreach (var varCriticality in m_dictElementCriticality.Keys)
				{
					string	strRelLosses								= Utils.SafeString(m_dictElementCriticality[varCriticality].RelLosses,					6,	"F4");
					string	strMeanFailures								= Utils.SafeString(m_dictElementCriticality[varCriticality].dMeanFailures,				5,	"E4");
					string	strProductionDownTime						= Utils.SafeString(m_dictElementCriticality[varCriticality].dProductionDownTime,		6,	"F3");
					string	strMTBF										= Utils.SafeString(m_dictElementCriticality[varCriticality].dMTBF,						6,	"E4");

					strMeanFailures										= Utils.FormatWithScientificNotation(strMeanFailures);
					strMTBF												= Utils.FormatWithScientificNotation(strMTBF);

					// The name is left-aligned in 39 characters and the numbers right-aligned;
					// longer values widen their column rather than being cut.
					swOutfile.WriteLine(" 119: {0, -39}  | {1, 9} |{2, 13}|{3, 11} | {4, 7}", varCriticality, strRelLosses, strMeanFailures, strProductionDownTime, strMTBF);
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

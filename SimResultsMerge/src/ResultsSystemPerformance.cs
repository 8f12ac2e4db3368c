/*
 * Parses the system performance section of a results file into rows keyed by the time in the first
 * column, and writes them back in one of two layouts. Header lines are stored and also set two
 * layout flags. A "(yrs)" time column switches time output to exponent form. An "Actual
 * Production" heading selects the layout whose fourth column carries actual efficiency and
 * production volume together. The Initial pass stores every column; Merge passes update existing
 * rows through MergeMethods.MeanCalculation, except required efficiency, which keeps its first
 * value.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

namespace SimResultsMerge
{
	public class ResultsSystemPerformance : BaseStream
	{
		/// <summary>
		/// Rows keyed by the parsed time. A Merge line whose time is not stored fails at the
		/// indexer, so ProcessLine returns false.
		/// </summary>
		protected Dictionary<double, ResultsSystemPerformanceItem> m_dictSystemPerformance;
		protected bool m_bLoaded;
        /// <summary>
        /// Set when a header's fourth field is "Actual Production". ProcessLine only ever sets it
        /// to true, so it holds for all later lines and for Export.
        /// </summary>
        protected bool m_bSevenColumns;
        /// <summary>
        /// Set when a header's first field is "(yrs)". ProcessLine only ever sets it to true.
        /// </summary>
        protected bool m_bFirstColumnScientific;
		protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eSystemPerformance;
        protected List<string> m_strListHeaders = new List<string>();

		public ResultsSystemPerformance () 
		{
			try
			{
                m_dictSystemPerformance = new Dictionary<double, ResultsSystemPerformanceItem>();
            }
			catch (Exception exc)
			{
				if (MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(exc.Message+exc.StackTrace);
			}
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		override public bool ProcessLine(string strLine, Mode mode)
		{
			bool bReturn = true;
            List<string> listFields = null, list7Fields = null;
            string strField = "";
            double dTime = 0.0;
            ResultsSystemPerformanceItem SPItem = null;

            int nPreviousSimulations = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nThisNumSimulations = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

			try
			{
				// Fields are split before the header test because the header's own fields decide
				// the layout flags.
				listFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

                if ((strLine.IndexOf("Time |") != -1) || (strLine.IndexOf("(yrs)") != -1) ||
                    (strLine.IndexOf("=======|") != -1) || strLine.IndexOf("PRODUCTIVITY-EFFICIENCY REPORT") != -1)
                {
                    // Only headers with more than three fields are inspected, so indexing field 3
                    // stays in range.
                    if (listFields.Count > 3)
                    {
                        if (listFields[0].Equals("(yrs)")) { m_bFirstColumnScientific = true; }
                        if (listFields[3].Equals("Actual Production")) { m_bSevenColumns = true; }
                    }
                    if (mode == Mode.Initial)
						m_strListHeaders.Add(strLine);
					return bReturn;
				}

				// Data rows may have six or seven fields; any other count is reported with the
				// six-field message. A seventh field matches no case below and is ignored.
				if (listFields.Count != 6 && listFields.Count != 7)
					CustomExceptions.ThrowInvalidNumberOfFieldsException(6, (int)m_nStreamNum, strLine);

				if (mode == Mode.Initial)
					SPItem = new ResultsSystemPerformanceItem();

				for (int i = 0; i < listFields.Count; i++)
				{
					strField = listFields[i];
					switch(i)
					{
						case 0:
							// Time is parsed first and keys every later column of the same row.
							dTime = Utils.FastParseDouble(strField);
                            break;
                        case 1:
                            if (mode == Mode.Initial)
                                SPItem.dPotentialEfficiency = Utils.FastParseDouble(strField);
                            else
                                m_dictSystemPerformance[dTime].dPotentialEfficiency =
                                    MergeMethods.MeanCalculation(m_dictSystemPerformance[dTime].dPotentialEfficiency,
                                        Utils.FastParseDouble(strField), nPreviousSimulations, nThisNumSimulations);
                            break;
						case 2:
							// Required efficiency is taken only from the Initial file and is never
							// merged.
							if (mode == Mode.Initial)
                                SPItem.dRequiredEfficiency = Utils.FastParseDouble(strField);
							break;
						case 3:
                            if (m_bSevenColumns)
                            {
                                // In the seven-column layout this field holds two space-separated
                                // numbers. For example, "85.20 1.2345E+06" gives actual efficiency
                                // 85.20 and production volume 1.2345E+06. With fewer than two
                                // parts the list index throws and the line returns false.
                                list7Fields = Utils.ExtractDelimitedStrings(strField, ' ', true, true);
                                if (mode == Mode.Initial)
                                {
                                    SPItem.dActualEfficiency = Utils.FastParseDouble(list7Fields[0]);
                                    SPItem.dProductionVolume = Utils.FastParseDouble(list7Fields[1]);
                                }
                                else
                                {
                                    m_dictSystemPerformance[dTime].dActualEfficiency =
                                        MergeMethods.MeanCalculation(m_dictSystemPerformance[dTime].dActualEfficiency,
                                            Utils.FastParseDouble(list7Fields[0]), nPreviousSimulations, nThisNumSimulations);
                                    m_dictSystemPerformance[dTime].dProductionVolume =
                                        MergeMethods.MeanCalculation(m_dictSystemPerformance[dTime].dProductionVolume,
                                            Utils.FastParseDouble(list7Fields[1]), nPreviousSimulations, nThisNumSimulations);
                                }
                            }
                            else
                            {
                                if (mode == Mode.Initial)
                                    SPItem.dActualEfficiency = Utils.FastParseDouble(strField);
                                else
                                    m_dictSystemPerformance[dTime].dActualEfficiency =
                                        MergeMethods.MeanCalculation(m_dictSystemPerformance[dTime].dActualEfficiency,
                                            Utils.FastParseDouble(strField), nPreviousSimulations, nThisNumSimulations);
                            }
							break;
						case 4:
							if (mode == Mode.Initial)
								SPItem.dVolumeLoss = Utils.FastParseDouble(strField);
							else
								if (mode == Mode.Merge)
									m_dictSystemPerformance[dTime].dVolumeLoss  = Math.Max(0.0,
                                        MergeMethods.MeanCalculation(m_dictSystemPerformance[dTime].dVolumeLoss,
                                            Utils.FastParseDouble(strField), nPreviousSimulations, nThisNumSimulations));
							break;
						case 5:
							if (mode == Mode.Initial)
								SPItem.dProductionEfficiency = Utils.FastParseDouble(strField);
							else
								m_dictSystemPerformance[dTime].dProductionEfficiency =
									MergeMethods.MeanCalculation(m_dictSystemPerformance[dTime].dProductionEfficiency,
                                        Utils.FastParseDouble(strField), nPreviousSimulations, nThisNumSimulations);
							break;
					}

					// This check runs after every field, so the item is added as soon as the time
					// is parsed and later fields fill the same stored object. If the time is
					// already stored, the new item is dropped and the first row's values stay.
					if ((mode == Mode.Initial) && (!m_dictSystemPerformance.ContainsKey(dTime)))
						m_dictSystemPerformance.Add(dTime, SPItem);
				}
			}
			catch (Exception exc)
			{
				if (MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(exc.Message+exc.StackTrace);
				bReturn = false;
			}
			return bReturn;
		}

		public override void Export(StreamWriter swOutfile)
		{
			string strTime="";
			string strPotentialEfficiency = "";
			string strRequiredEfficiency = "";
			string strActualEfficiency = "";
            string strProductionVolume = "";
            string strVolumeLoss = "";
			string strProductionEfficiency = "";

			try
			{
                foreach (string strHeader in m_strListHeaders)
                {
                    swOutfile.WriteLine(" 142:" + strHeader);
                }

				foreach (double dKey in m_dictSystemPerformance.Keys)
				{
                    // With the years flag, time is written in exponent form. Otherwise it is cast
                    // to int, which truncates, so 12.7 is written as 12.
                    if (m_bFirstColumnScientific)
                    {
                        strTime = Utils.SafeString(dKey, 6, "E4");
                        strTime = Utils.FormatWithScientificNotation(strTime);

                    }
                    else { strTime = ((int)dKey).ToString(); }
                    strPotentialEfficiency = Utils.SafeString(m_dictSystemPerformance[dKey].dPotentialEfficiency, 6, "F2");
					strRequiredEfficiency = Utils.SafeString(m_dictSystemPerformance[dKey].dRequiredEfficiency, 6, "F2");
					strActualEfficiency = Utils.SafeString(m_dictSystemPerformance[dKey].dActualEfficiency, 6, "F2");
                    // Production volume is formatted for every row, but only the seven-column
                    // template has a {4} slot to print it.
                    strProductionVolume = Utils.SafeString(m_dictSystemPerformance[dKey].dProductionVolume, 6, "E4");
                    strProductionVolume = Utils.FormatWithScientificNotation(strProductionVolume);
                    // Volume loss uses exponent form in the seven-column layout and two decimals
                    // otherwise.
                    strVolumeLoss = (m_bSevenColumns) ?
                        Utils.FormatWithScientificNotation(Utils.SafeString(m_dictSystemPerformance[dKey].dVolumeLoss, 6, "E4")) :
                        Utils.SafeString(m_dictSystemPerformance[dKey].dVolumeLoss, 6, "F2");
					strProductionEfficiency = Utils.SafeString(m_dictSystemPerformance[dKey].dProductionEfficiency, 6, "F2");


                    string strLine = (m_bSevenColumns) ?
                        " 142: {0, 12} |{1, 8}   |{2, 8}   | {3, 6}  {4, 12}  |{5, 13}|{6, 7}" :
                        " 142:{0, 7} |{1, 8}   |{2, 8}   | {3, 6} |{5, 12}|{6, 7}";
					swOutfile.WriteLine (strLine,
                                strTime,
								strPotentialEfficiency,
								strRequiredEfficiency,
                                strActualEfficiency,
                                strProductionVolume,
								strVolumeLoss,
								strProductionEfficiency);
				}
			}
			catch (Exception exc)
			{
				if (MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(exc.Message+exc.StackTrace);
			}
		}
	}
}

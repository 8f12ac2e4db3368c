/*
 * Parses the resource utilization section of a results file into eight-column rows and writes them
 * back in a fixed-width layout. Each row is keyed by its group name plus its position since the
 * last header. The Initial pass stores every column. Merge passes update only usage, mobilizations
 * and repairs through MergeMethods.MeanCalculation, and leave the descriptive columns as first
 * read. Because the key depends on a counter kept between calls, lines must arrive in file order,
 * and every merged file must list its groups in the Initial file's order.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

namespace SimResultsMerge
{
	public class ResultsResourceUtilizationSummary : BaseStream
	{
		/// <summary>
		/// Rows keyed as group name, underscore, then ordinal; Export enumerates this dictionary.
		/// </summary>
		protected Dictionary<string, ResultsResourceUtilizationItem> m_dictResultsResourceUtilizationItem;
		protected List<string> m_strListHeaders;
		/// <summary>
		/// Counts named rows since the last "|group|" header; every such header resets it, in both
		/// modes.
		/// </summary>
		protected int			m_iNrKey;
		protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eResourceUtilization;
		/// <summary>
		/// Key of the most recent named row. It persists across calls, so a row with an empty group
		/// field reuses it.
		/// </summary>
		protected string	   m_strStreamNrKey="";

		public ResultsResourceUtilizationSummary() 
		{
			try
			{
				m_dictResultsResourceUtilizationItem = new Dictionary<string, ResultsResourceUtilizationItem>();
				m_strListHeaders	= new List<string>();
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
            ResultsResourceUtilizationItem RRUItem = null;
            List<string> listFields = null;
            string strField = "";
            
            // Runs merged before this file versus runs in this file, passed to every
            // MeanCalculation below.
            int nPreviousSimulations = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nThisNumSimulations = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

			try
			{
				// A line containing "|group|" starts a new table section and restarts the key
				// ordinal at zero.
				if (strLine.IndexOf("|group|") != -1)
				{
					m_iNrKey=0;
					if (mode == Mode.Initial)
						m_strListHeaders.Add(strLine);
					return bReturn;
				}

				listFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

				// Expected columns: group, count in group, mobilization range (min and max
				// together), availability type, usage, mobilizations, repairs, location.
				if (listFields.Count != 8)
					CustomExceptions.ThrowInvalidNumberOfFieldsException(8, (int)m_nStreamNum, strLine);

				// A row with an empty first field has no key of its own, so in Merge mode it is
				// rejected rather than averaged into the last named group.
				if (listFields[0] != "")
				{
					// For example, after a header, rows "Crane" then "Barge" get the keys
					// "Crane_1" and "Barge_2". A group name that appears twice in one section
					// therefore still gets distinct keys.
					m_iNrKey++;
					m_strStreamNrKey = listFields[0] +"_"+ m_iNrKey.ToString();
					if ((mode == Mode.Merge) && !m_dictResultsResourceUtilizationItem.ContainsKey(m_strStreamNrKey))
        			    throw new Exception(string.Format("Error in ResultsResourceUtilizationSummary::ProcessLine - The primary key '{0}' doesn't exist in the main dictionary.", m_strStreamNrKey));
				}
				else if (mode == Mode.Merge)
					throw new Exception(string.Format("Error in ResultsResourceUtilizationSummary::ProcessLine - Received a row without a group after key '{0}' when merging!", m_strStreamNrKey));

				// In Initial mode, a row with an empty group reuses the previous row's key and is
				// rejected as a duplicate below if that key is already stored.
				if (mode == Mode.Initial)
					RRUItem = new ResultsResourceUtilizationItem();

				for (int i = 0; i < listFields.Count; i++)
				{
					strField = listFields[i];
					switch (i)
					{
						case 0:
							if (mode == Mode.Initial)
								RRUItem.strGroup = strField; break;
						case 1:
							if (mode == Mode.Initial)
								RRUItem.dNumInGroup = Utils.FastParseDouble(strField); break;
						case 2:
							if (mode == Mode.Initial) 
							{
								// The range column is trimmed and split at its first space. For
								// example, " 2.00   5.00 " gives min 2.00 and max 5.00. With no
								// space, IndexOf returns -1, Substring throws, and the line
								// returns false.
								strField = strField.Trim();
								int index = strField.IndexOf (' ');
								string strMinMob = strField.Substring(0, index).Trim();
								string strMaxMob = strField.Substring(index).Trim();
								RRUItem.dMinMobRange = Utils.FastParseDouble(strMinMob);
								RRUItem.dMaxMobRange = Utils.FastParseDouble(strMaxMob);
							}
							break;
						case 3:
							if (mode == Mode.Initial)
								RRUItem.strAvailabilityType = strField; break;
						case 4:
							// Only this column and the next two are merged; every other column
							// keeps the Initial file's value.
							if (mode == Mode.Initial)
								RRUItem.dUsageGroup = Utils.FastParseDouble(strField);
							else
								m_dictResultsResourceUtilizationItem[m_strStreamNrKey].dUsageGroup =
									MergeMethods.MeanCalculation(m_dictResultsResourceUtilizationItem[m_strStreamNrKey].dUsageGroup, Utils.FastParseDouble(strField), nPreviousSimulations, nThisNumSimulations);
							break;
						case 5:
							if (mode == Mode.Initial)
								RRUItem.dNumMobilizations = Utils.FastParseDouble(strField);
							else
                                m_dictResultsResourceUtilizationItem[m_strStreamNrKey].dNumMobilizations =
                                    MergeMethods.MeanCalculation(m_dictResultsResourceUtilizationItem[m_strStreamNrKey].dNumMobilizations, Utils.FastParseDouble(strField), nPreviousSimulations, nThisNumSimulations);
                            break;
						case 6:
							if (mode == Mode.Initial)
								RRUItem.dNumRepairs = Utils.FastParseDouble(strField);
							else
								m_dictResultsResourceUtilizationItem[m_strStreamNrKey].dNumRepairs =
									MergeMethods.MeanCalculation(m_dictResultsResourceUtilizationItem[m_strStreamNrKey].dNumRepairs, Utils.FastParseDouble(strField), nPreviousSimulations, nThisNumSimulations);
							break;
						case 7:
                            if (mode == Mode.Initial)
								RRUItem.strLocation = strField; 
							break;
					}
				}

                if (mode == Mode.Initial)
				{
					// A duplicate key in the Initial file makes the line return false, and the
					// first row stays stored.
					if (m_dictResultsResourceUtilizationItem.ContainsKey(m_strStreamNrKey))
						throw new Exception(string.Format("Error in ResultsResourceUtilizationSummary::ProcessLine - Received duplicate key '{0}' when Loading initial file!", m_strStreamNrKey));

					// The empty item added here is replaced at once by RRUItem, the item filled
					// from the parsed fields.
					m_dictResultsResourceUtilizationItem.Add(m_strStreamNrKey, new ResultsResourceUtilizationItem());
					m_dictResultsResourceUtilizationItem[m_strStreamNrKey] = RRUItem;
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
			string strGroup = "";
            string strNumInGroup = "";
            string strMinMobRange = "";
            string strMaxMobRange = "";
            string strAvailabilityType = "";
            string strUsageGroup = "";
            string strNumMob = "";
            string strNumRepair = "";
            string strLocation = "";
			try
			{
				foreach (string strHeader in m_strListHeaders)
				{
					// Headers are written first, with the " 130:" prefix used on every line of
					// this section.
					string strLine = " 130:" + strHeader;
					swOutfile.WriteLine (strLine);
				}

				foreach (string strKey in m_dictResultsResourceUtilizationItem.Keys)
				{
					strGroup = m_dictResultsResourceUtilizationItem[strKey].strGroup;
					strNumInGroup = Utils.SafeString(m_dictResultsResourceUtilizationItem[strKey].dNumInGroup, 6, "F0");
					strMinMobRange = Utils.SafeString(m_dictResultsResourceUtilizationItem[strKey].dMinMobRange, 6, "F2");
					strMaxMobRange = Utils.SafeString(m_dictResultsResourceUtilizationItem[strKey].dMaxMobRange, 6, "F2");
					strAvailabilityType = m_dictResultsResourceUtilizationItem[strKey].strAvailabilityType;
                    // Usage is formatted as an exponent with three decimals, then passed through
                    // FormatWithScientificNotation.
                    strUsageGroup = Utils.SafeString( m_dictResultsResourceUtilizationItem[strKey].dUsageGroup, 6, "E3");
                    strUsageGroup = Utils.FormatWithScientificNotation(strUsageGroup);
                    
					strNumMob = Utils.SafeString(m_dictResultsResourceUtilizationItem[strKey].dNumMobilizations, 5, "F1");
                                        
                    // If the one-decimal text is longer than five characters, everything from the
                    // point onward is cut. "1234.5" becomes "1234", while "12.5" is kept as is.
                    int pos = strNumMob.IndexOf(".");
                    if (strNumMob.Length > 5 && pos != -1)
                        strNumMob = strNumMob.Substring(0, pos);

					strNumRepair = Utils.SafeString( m_dictResultsResourceUtilizationItem[strKey].dNumRepairs, 5, "F1");
        			              
                    pos = strNumRepair.IndexOf(".");
                    if (strNumRepair.Length > 5 && pos != -1)
                        strNumRepair = strNumRepair.Substring(0, pos);

					strLocation = m_dictResultsResourceUtilizationItem[strKey].strLocation;
					// Group and availability type are left-aligned in 36 and 11 characters. The
					// literal "." after the count and the space between min and max are part of
					// the output layout.
					swOutfile.WriteLine(" 130:   {0,-36}|{1,4}.|{2, 6} {3, 6}|  {4,-11}| {5} |{6,5} | {7,5} | {8}",
								strGroup,
								strNumInGroup,
								strMinMobRange, strMaxMobRange,
								strAvailabilityType,
								strUsageGroup,
								strNumMob,
								strNumRepair,
                                strLocation);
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

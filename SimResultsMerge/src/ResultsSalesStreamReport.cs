/*
 * Parses the sales stream report section of a simulation results file and rebuilds it after
 * merging several files. ProcessLine sorts each line into headers, the two separator lines, data
 * rows, the totals row or the volume swell line. Data rows are keyed by the branch number split
 * out of the sales stream column. Load fills the dictionary, totals and separators; Merge combines
 * numeric values into them through MergeMethods.MeanCalculation using the old and new run counts.
 * Export writes headers, the header separator, one row per key, the footer separator and a totals
 * line, all prefixed with " 319:".
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SimResultsMerge
{
	/// <summary>
	/// Holds the state of one sales stream section: per-branch rows, three totals and the volume
	/// swell value.
	/// </summary>
	public class ResultsSalesStreamReport : BaseStream
	{
		protected Dictionary<string, ResultsSalesStreamReportItem> m_dictResultsSalesStreamReportItem;
		/// <summary>
		/// Parsed volume swell value; loaded once and then merged like the other numeric columns.
		/// </summary>
		protected double m_dVolumeSwellNumber;
		protected List<string> m_strListHeaders;
		/// <summary>
		/// Totals slots: 0 and 1 take fields 1 and 2 of the totals row, and slot 2 takes field 4,
		/// skipping the units column at field 3.
		/// </summary>
		protected double[] m_dArrayTotals = new double[3];
		protected string m_strVolumeSwellLine = "";
		protected string m_strVolumeSwellUnits = "";
		protected string m_strHeaderSeparator = "";
		protected string m_strFooterSeparator = "";
		protected SimStreams.Nums m_nStreamNum = SimStreams.Nums.eSalesStreamReport;
		/// <summary>
		/// Key of the data row being processed; it is assigned on each data line before the field
		/// loop uses it.
		/// </summary>
		protected string m_strBranchNumberKey = "";

		public ResultsSalesStreamReport()
		{
			try
			{
				m_dictResultsSalesStreamReportItem = new Dictionary<string, ResultsSalesStreamReportItem>();
				m_strListHeaders = new List<string>();
			}
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError) System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
			}
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// Returns true if the line was handled; any exception, such as an unknown key in Merge or
		/// a duplicate in Load, is traced and reported as false.
		/// </summary>
		public override bool ProcessLine(string strLine, Mode mode)
		{
			bool bRes = true;
			ResultsSalesStreamReportItem resultsSalesStreamReportItem = null;
			List<string> strListOfFields = null;
			List<string> strListOfSalesStreamFields = null;
			string strItem = "";
			int nOldSimulations = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
			int nNewSimulations = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

			try
			{
				// The checks run in order, so a line matching a header marker is never treated as
				// a separator, data row or volume swell line.
				if (strLine.IndexOf("Sales Stream") != -1 || 
					strLine.IndexOf("SubNet                  |") != -1 || 
					strLine.IndexOf("========") != -1 || 
					strLine.IndexOf("ID                     |") != -1 || 
					strLine == "")
				{
					// Header lines are kept as they are
					if (mode == Mode.Load) m_strListHeaders.Add(strLine);
				}
				else if (strLine.IndexOf(@"----,---") != -1)
				{
					// The "----,---" test runs before the plain "-------" test, so the header
					// separator is routed here even when it also contains a long run of dashes;
					// the prefix is stored with the line, so Export writes it as is.
					if (mode == Mode.Load) this.m_strHeaderSeparator = " 319:" + strLine;
				}
				else if (strLine.IndexOf(@"-------") != -1)
				{
					// Separators are kept only from the loaded file; in Merge both separator lines
					// are ignored.
					if (mode == Mode.Load) this.m_strFooterSeparator = " 319:" + strLine;
				}
				else if (strLine.IndexOf('|') != -1)
				{
					//  0       1                                        2                              3                  4                    5                               6
					// SubNet                  |  ID | Sales Stream                          ,Branch#  | Maximum Cap.(kt/d) | Committed Cap.(kt/d) | Current Capacity (Kt/y) | Current Percentage
					// CM-EC Edmonton Terminal |   10| Isobutane,                           1       |         0.0101818  |            0.0101818 | kt/d                    |   100.0
					strListOfFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);

					// Totals line (the last one)
					// .............................................................................................. |              |              |
					// 319:                                                                                           | 2347.588750  | 2347.588750  |   kt/d | 100.0
					if (strListOfFields.Count == 5)
					{
						// A row that splits into exactly 5 '|' fields is taken as the totals row;
						// every other '|' line is treated as a data row.
						if (mode == Mode.Load)
						{
							this.m_dArrayTotals[0] = Utils.FastParseDouble(strListOfFields[1]);
							this.m_dArrayTotals[1] = Utils.FastParseDouble(strListOfFields[2]);
							this.m_dArrayTotals[2] = Utils.FastParseDouble(strListOfFields[4]);
						}
						else
						{
							this.m_dArrayTotals[0] = MergeMethods.MeanCalculation(m_dArrayTotals[0], Utils.FastParseDouble(strListOfFields[1]), nOldSimulations, nNewSimulations);
							this.m_dArrayTotals[1] = MergeMethods.MeanCalculation(m_dArrayTotals[1], Utils.FastParseDouble(strListOfFields[2]), nOldSimulations, nNewSimulations);
							this.m_dArrayTotals[2] = MergeMethods.MeanCalculation(m_dArrayTotals[2], Utils.FastParseDouble(strListOfFields[4]), nOldSimulations, nNewSimulations);
						}
					}
					else
					{
						// Data rows are not checked for a field count; a row with fewer than three
						// fields fails at the index below and the line returns false.
						if (mode == Mode.Load) resultsSalesStreamReportItem = new ResultsSalesStreamReportItem();
						// This is part subFields to the next previous array containinig 
						// the delimiter pattern ",", we need to cut it again.
						strListOfSalesStreamFields = Utils.ExtractDelimitedStrings(strListOfFields[2], ',', true, false);

						// Field 2 holds "name, branch"; the part before the comma becomes the
						// stream name and the part after it the key.
						if (mode == Mode.Load) resultsSalesStreamReportItem.strSalesStreamName = strListOfSalesStreamFields[0];

						// This is the primary key 1
						this.m_strBranchNumberKey = strListOfSalesStreamFields[1];
						// Merge only updates rows whose branch number was created during Load.
						if (mode == Mode.Merge && !m_dictResultsSalesStreamReportItem.ContainsKey(this.m_strBranchNumberKey))
						{
							throw new System.Exception(string.Format("Error in SalesStreamReport::ProcessLine - The key '{0}' doesn't exist in the main dictionary.", this.m_strBranchNumberKey));
						}

						// All fields
						for (int n = 0; n < strListOfFields.Count; n++)
						{
							// Field 2 has no case here because it was already split into name and
							// key above.
							strItem = strListOfFields[n];
							switch (n)
							{
								case 0: // Subnet name
									if (mode == Mode.Load) resultsSalesStreamReportItem.strSubnetName = strItem;
									break;
								case 1: // Subnet id
									if (mode == Mode.Load) resultsSalesStreamReportItem.strSubnetId = strItem;
									break;
								case 3: // Max Capacity
									if (mode == Mode.Load) resultsSalesStreamReportItem.dMaximumCapacity = Utils.FastParseDouble(strItem);
									else this.m_dictResultsSalesStreamReportItem[this.m_strBranchNumberKey].dMaximumCapacity = MergeMethods.MeanCalculation(m_dictResultsSalesStreamReportItem[m_strBranchNumberKey].dMaximumCapacity, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
									break;
								case 4: // Sales Capacity
									if (mode == Mode.Load) resultsSalesStreamReportItem.dSalesCapacity = Utils.FastParseDouble(strItem);
									else this.m_dictResultsSalesStreamReportItem[this.m_strBranchNumberKey].dSalesCapacity = MergeMethods.MeanCalculation(m_dictResultsSalesStreamReportItem[m_strBranchNumberKey].dSalesCapacity, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
									break;
								case 5: // Units
									if (mode == Mode.Load) resultsSalesStreamReportItem.strUnitsPerDay = strItem;
									break;
								case 6:
									if (mode == Mode.Load) resultsSalesStreamReportItem.dPercentage = Utils.FastParseDouble(strItem);
									else this.m_dictResultsSalesStreamReportItem[this.m_strBranchNumberKey].dPercentage = MergeMethods.MeanCalculation(m_dictResultsSalesStreamReportItem[m_strBranchNumberKey].dPercentage, Utils.FastParseDouble(strItem), nOldSimulations, nNewSimulations);
									break;
							}
						} // For each field
						if (mode == Mode.Load)
						{
							// A branch number seen twice while loading aborts that line instead of
							// replacing the first row.
							if (m_dictResultsSalesStreamReportItem.ContainsKey(this.m_strBranchNumberKey))
							{
								throw new System.Exception(string.Format("Error in SalesStreamReport::ProcessLine - Received duplicate key '{0}' when Loading initial file!", this.m_strBranchNumberKey));
							}
							else
							{
								this.m_dictResultsSalesStreamReportItem.Add(this.m_strBranchNumberKey, new ResultsSalesStreamReportItem());
								this.m_dictResultsSalesStreamReportItem[this.m_strBranchNumberKey] = resultsSalesStreamReportItem;
							}
						}
					} // Else of Totals
				}	// Else if ('|' != -1) (line with fields)
				else
				{
					//     0         1     2         3
					// Volume Swell : 47,967.205  kt/y
					strListOfFields = Utils.ExtractDelimitedStrings(strLine, ':', true, true);
					// The value is split from its units at the first blank: "47,967.205  kt/y"
					// gives "47967.205" to be parsed (thousands separators removed), and the
					// units come from the part after the blank.
					string strSwellValue = strListOfFields[1].Trim();
					// If the value has no blank or tab, the whole text is treated as the number
					// and the units become an empty string.
					int nUnitsStart = strSwellValue.IndexOfAny(new char[] { ' ', '\t' });
					if (nUnitsStart < 0) nUnitsStart = strSwellValue.Length;
					strListOfSalesStreamFields = new List<string> { strSwellValue.Substring(0, nUnitsStart).Replace(",", ""), strSwellValue.Substring(nUnitsStart).Trim() };
					if (mode == Mode.Load)
					{
						// The label and units come only from the loaded file; Merge changes only
						// the number.
						this.m_strVolumeSwellLine = "          " + strListOfFields[0] + " :      ";
						this.m_strVolumeSwellUnits = strListOfSalesStreamFields[1];
						this.m_dVolumeSwellNumber = Utils.FastParseDouble(strListOfSalesStreamFields[0]);
					}
					else
					{
						// The volume swell number is merged with the same old and new run counts
						// as the table columns.
						this.m_dVolumeSwellNumber = MergeMethods.MeanCalculation(m_dVolumeSwellNumber, Utils.FastParseDouble(strListOfSalesStreamFields[0]), nOldSimulations, nNewSimulations);
					}
				} // Else
			} // End Try
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError) System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
				bRes = false;
			}
			return bRes;
		} // ProcessLine()

		/// <summary>
		/// Output order is headers, header separator, data rows, footer separator and totals; if a
		/// separator was never loaded, an empty line is written in its place.
		/// </summary>
		public override void Export(StreamWriter swOutfile)
		{
			string strToWrite = "";
			string strMaxCapacity = "";
			string strSalesCap = "";
			string strPercentage = "";

			try
			{
				// We write the headers
				foreach (string strHeader in m_strListHeaders)
				{
					// This is the whole reason why these headers are all seprated.
					strToWrite = " 319:" + strHeader;
					// Header lines were stored without a prefix, so the " 319:" tag is added here,
					// unlike the separators.
					swOutfile.WriteLine(strToWrite);
				}
				// We write the first separator (the '----,---...' line)
				swOutfile.WriteLine(this.m_strHeaderSeparator);

				// Rows are written in dictionary enumeration order, with the branch number key
				// written back after the comma of the stream name column.
				foreach (string strKey in this.m_dictResultsSalesStreamReportItem.Keys)
				{
					// Capacities are passed to SafeString with 6 and "F4", the percentage with 3
					// and "F1".
					strMaxCapacity = Utils.SafeString(m_dictResultsSalesStreamReportItem[strKey].dMaximumCapacity, 6, "F4");
					strSalesCap = Utils.SafeString(m_dictResultsSalesStreamReportItem[strKey].dSalesCapacity, 6, "F4");
					strPercentage = Utils.SafeString(m_dictResultsSalesStreamReportItem[strKey].dPercentage, 3, "F1");
					// The name columns are left-aligned in 40 characters, the key right-aligned in
					// 3, and both capacities right-aligned in 13.
					swOutfile.WriteLine(string.Format(" 319: {0,-40}|{1,4} | {2,-40},{3,3}|{4,13} |{5, 13} |{6,-10}|{7, 5}",
						m_dictResultsSalesStreamReportItem[strKey].strSubnetName,
						m_dictResultsSalesStreamReportItem[strKey].strSubnetId,
						m_dictResultsSalesStreamReportItem[strKey].strSalesStreamName,
						strKey,
						strMaxCapacity,
						strSalesCap,
						m_dictResultsSalesStreamReportItem[strKey].strUnitsPerDay,
						strPercentage));
				} // foreach line

				// We write the footer (the '------------ ------------ ...' line)
				swOutfile.WriteLine(this.m_strFooterSeparator);

				// The empty first argument padded to 93 characters lines the totals up under the
				// capacity columns; the units column is left blank.
				swOutfile.WriteLine(string.Format
					(" 319: {0,93}|{1,14}|{2,14}|{3,-5}|{4, 5}",
					"",
					Utils.SafeString(m_dArrayTotals[0], 6, "F2"),
					Utils.SafeString(m_dArrayTotals[1], 6, "F2"),
					"",
					Utils.SafeString(m_dArrayTotals[2], 3, "F1")));
			} // Try
			catch (Exception ex)
			{
				if (MainForm.GetTraceSwitch().TraceError) System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
			}
		} // Export(…)
	} // End class ResultsSalesStreamReport
}

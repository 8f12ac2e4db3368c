/*
 * Reads the availability section of a results file one line at a time. It keeps the header lines
 * and a table of two numbers per row, keyed by the row's first column, and writes them back out.
 * ProcessLine first runs in Initial mode on one file to build the rows. It then runs in Merge mode
 * on further files, where each existing key's values are replaced by the
 * MergeMethods.MeanCalculation result built from the global run counts. Export writes the stored
 * headers and rows, each with the section's line prefix.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

namespace SimResultsMerge
{
	public class ResultsAvailability : BaseStream
	{
		/// <summary>
		/// Rows are keyed by the trimmed first column. Only Initial mode adds rows; Merge mode only
		/// updates rows that already exist.
		/// </summary>
		protected Dictionary<string, ResultsAvailabilityItem> dictAvailability;
		/// <summary>
		/// Header lines from the Initial file, which Export writes back unchanged.
		/// </summary>
		protected List<string> m_strListHeaders;
		protected SimStreams.Nums	m_nStreamNum = SimStreams.Nums.eAvailability;

		public ResultsAvailability () 
		{
			try
			{
				dictAvailability = new Dictionary<string, ResultsAvailabilityItem>();
                m_strListHeaders = new List<string>();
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
			string strKey="";
            ResultsAvailabilityItem AVItem = null;
            List<string> listFields = null;
            string strField = "";

            // Splits the global run count into runs merged before this file and runs in this file.
            // For example, a merged count of 30 with 10 runs here gives 20 previous and 10
            // current, and both go to MeanCalculation.
            int nPreviousSimulations = MainForm.Global_nCurrentMergedSimulations - ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;
            int nThisNumSimulations = ResultsSpreadSheet.Global_nThisNumberOfSimulationRuns;

			try
			{
				// A line with any of these substrings is taken as a header and never parsed as
				// data. In Merge mode it is skipped without being stored.
				if (strLine.IndexOf("Production") != -1 || strLine.IndexOf("Interval") != -1 || strLine.IndexOf("-------") != -1)
				{
					if (mode == Mode.Initial)
						m_strListHeaders.Add(strLine);
					return bReturn;
				}
				// A data row must split into exactly three pipe-delimited fields: the key, the
				// life value and the transactions value.
				listFields = Utils.ExtractDelimitedStrings(strLine, '|', false, true);
				if (listFields.Count != 3)
					CustomExceptions.ThrowInvalidNumberOfFieldsException(3, (int)m_nStreamNum, strLine);

				if (mode == Mode.Initial)
					AVItem = new ResultsAvailabilityItem();

				for (int i = 0; i < listFields.Count; i++)
				{
					strField = listFields[i];
					if (i == 0)
					{
						strKey = strField.Trim();
						// The key check runs at field 0, before either value is touched. An
						// unknown key in Merge mode throws, the catch below returns false, and
						// nothing in that row changes.
						if ((mode == Mode.Merge) && !dictAvailability.ContainsKey(strKey))
							throw new Exception(string.Format("Error in Availability::ProcessLine - The key '{0}' doesn't exist in the main dictionary.", strKey));
					}
					switch (i)
					{
						case 1:
							if (mode == Mode.Initial)
								AVItem.dOccurenceDataLife = Utils.FastParseDouble(strField);
							else
								dictAvailability[strKey].dOccurenceDataLife =
									MergeMethods.MeanCalculation(dictAvailability[strKey].dOccurenceDataLife, Utils.FastParseDouble(strField), nPreviousSimulations, nThisNumSimulations);
							break;
						case 2:
							if (mode == Mode.Initial)
								AVItem.dOccurenceDataTransactions = Utils.FastParseDouble(strField);
							else
								dictAvailability[strKey].dOccurenceDataTransactions =
									MergeMethods.MeanCalculation(dictAvailability[strKey].dOccurenceDataTransactions, Utils.FastParseDouble(strField), nPreviousSimulations, nThisNumSimulations);
							break;

					}
				}

				if (mode == Mode.Initial)
				{
					// A repeated key in the Initial file is rejected, so the first row's values
					// stay stored.
					if (dictAvailability.ContainsKey(strKey))
					throw new Exception(string.Format("Error in Availability::ProcessLine - Received duplicate key '{0}' when Loading initial file!", strKey));

					// The placeholder added here is replaced at once by AVItem, so the stored
					// entry holds the parsed values.
					dictAvailability.Add(strKey, new ResultsAvailabilityItem());
					dictAvailability[strKey] = AVItem;
				}
				
			}
			catch (Exception exc)
			{
				// A failure is only traced when error tracing is enabled; the caller learns of it
				// only through the false return.
				if (MainForm.GetTraceSwitch().TraceError)
					Trace.WriteLine(exc.Message+exc.StackTrace);
				bReturn = false;
			}
			return bReturn;
		}

		public override void Export(StreamWriter swOutfile)
		{
			string strLine = "";
			string strOccurenceDataLife = "";
			string strOccurenceDataTransactions = "";
			try
			{
				foreach (string strHeader in m_strListHeaders)
				{
					// Headers get the same " 145:" prefix as the data rows.
					strLine = " 145:" + strHeader;
					swOutfile.WriteLine (strLine);
				}

				foreach (string strKey in dictAvailability.Keys)
				{
					// Values are cast to float and formatted with two decimals. In the output line
					// the key is right-aligned in 15 characters, life in 8 and transactions in 10.
					strOccurenceDataLife = Utils.SafeString((float)dictAvailability[strKey].dOccurenceDataLife, 5, "F2");
					strOccurenceDataTransactions = Utils.SafeString((float)dictAvailability[strKey].dOccurenceDataTransactions , 5, "F2");

					swOutfile.WriteLine (" 145:{0,15}   |{1,8}   |{2,10}", 
												strKey,
												strOccurenceDataLife,
												strOccurenceDataTransactions);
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

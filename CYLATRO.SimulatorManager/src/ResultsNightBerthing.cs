/*
 * Parses the night berthing stream line by line into the manager's summary data table. Two labels
 * carry free text: a period, split at the word "and" into start and end records, and the earliest
 * loading time, which is stored as given. The delay count and the two delay times are parsed
 * numbers, each stored with a flag record of 1 marking that the statistic appeared, and the delay
 * times also keep their units. Unrecognised lines are ignored, and exceptions are traced and yield
 * false.
 */
using System;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Night berthing simulator stream.
	/// </summary>
	public class ResultsNightBerthing : ResultsBase
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public ResultsNightBerthing()
			: base()
		{
			m_nStreamNum = SimStreams.Nums.eNightBerthing;
		}

		/// <summary>
		/// Dispose of resources.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// Interpret a simulator data line.
		/// </summary>
		/// <param name="strLine">Single, raw data line from simulator.</param>
		/// <param name="nStreamNum">If not null, the stream number being interpreted.</param>
		/// <returns>True if successful; false if any problem.</returns>
		public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
		{
			bool bSuccess = true;
			string strData = "";
			string startDate = "";
			string endDate = "";
			int index = 0;

			float value = 0;
			int ivalue = 0;
			string units = "";

			try
			{
				if (Utils.ExtractData(strLine, "No Night Berthing between", " ", false, ref strData))
				{
					// The period is cut at the first "and": for "A and B" the start is "A" and the
					// end is "B", taken from index + 3, just past the three letters. Without
					// "and", IndexOf gives -1, Substring throws, and the line returns false.
					index = strData.IndexOf("and");
					startDate = strData.Substring(0, index).Trim();
					endDate = strData.Substring(index+3).Trim();
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eNightBerthingNoNightBerthingFrom, startDate);
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eNightBerthingNoNightBerthingTo, endDate);
				}
				else if (Utils.ExtractData(strLine, "Earliest loading commences", " ", false, ref strData))
				{
					// Stored as the raw text after the label, without any parsing.
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eNightBerthingEarliestLoadingCommences, strData);
				}
				else 
				{
					if (Utils.ExtractData(strLine, "Nr. Night Berthing delays", ":", ref ivalue))
					{
						// The flag of 1 is written before the value, so if a later insert throws,
						// the flag stays recorded without its value.
						m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eNightBerthingHaveNumNightBerthingDelays, 1);
						m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eNightBerthingNumNightBerthingDelays, ivalue);
					}
					else if (Utils.ExtractData(strLine, "Aggregate delay time", ":", false, ref strData))
					{
						Utils.ExtractValueAndUnits(strData, ref value, ref units);
						m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eNightBerthingHaveAggregateDelayTime, 1);
						m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eNightBerthingAggregateDelayTime, value);
						m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eNightBerthingAggregateDelayTimeUnits, units);
					}
					else if (Utils.ExtractData(strLine, "Average annual delay time", ":", false, ref strData))
					{
						Utils.ExtractValueAndUnits(strData, ref value, ref units);
						m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eNightBerthingHaveAverageDelayTime, 1);
						m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eNightBerthingAverageDelayTime, value);
						m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eNightBerthingAverageDelayTimeUnits, units);
					}
				}


			}
			catch (Exception exc)
			{
				if(MainForm.GetTraceSwitch().TraceError)
				{
					System.Diagnostics.Trace.WriteLine(exc.Message+exc.StackTrace);
				}
				bSuccess = false;
			}

			return bSuccess;
		}
	}
}

/*
 * Reads the mechanical downtime stream one line at a time and copies each recognised statistic
 * into the manager's summary data table under its own key. Each line is tested against five labels
 * in turn, and the text after the colon becomes either a number or, for the three shutdown
 * durations, a number plus a units string stored as two records. A line matching no label is
 * ignored and still counts as success. Any exception is traced and turns the result to false.
 */
using System;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Mechanical downtime statistics.
	/// </summary>
	public class ResultsMechanicalDowntimeStatistics : ResultsBase
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public ResultsMechanicalDowntimeStatistics()
			: base()
		{
			m_nStreamNum = SimStreams.Nums.eMechanicalDowntime;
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
			float value = 0;
			string units = "";

			try
			{
				// The labels are tried in an else-if chain, so each line writes to at most one
				// statistic. The first and last tests use the overload that fills a float
				// directly, while the shutdown tests fetch raw text so it can be split into value
				// and units.
				if (Utils.ExtractData(strLine, "Average mechanical", ":", ref value))
				{
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eMechanicalDowntimeStatisticsAveMechanicalDowntimePerYear, value);
				}
				else if (Utils.ExtractData(strLine, "Minimum shutdown", ":", false, ref strData))
				{
					Utils.ExtractValueAndUnits(strData, ref value, ref units);
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eMechanicalDowntimeStatisticsMinShutdownDuration, value);
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eMechanicalDowntimeStatisticsMinShutdownUnits, units);
				}
				else if (Utils.ExtractData(strLine, "Maximum shutdown", ":", false, ref strData))
				{
					Utils.ExtractValueAndUnits(strData, ref value, ref units);
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eMechanicalDowntimeStatisticsMaxShutdownDuration, value);
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eMechanicalDowntimeStatisticsMaxShutdownUnits, units);
				}
				else if (Utils.ExtractData(strLine, "Average shutdown", ":", false, ref strData))
				{
					Utils.ExtractValueAndUnits(strData, ref value, ref units);
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eMechanicalDowntimeStatisticsAveShutdownDuration, value);
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eMechanicalDowntimeStatisticsAveShutdownUnits, units);
				}
				else if (Utils.ExtractData(strLine, "Average nr. shutdowns", ":", ref value))
				{
					m_Manager.SummaryDataTable.InsertRecord(ResultsSummaryData.Key.eMechanicalDowntimeStatisticsAveNumShutdownsPerYear, value);
				}

			}
			catch (Exception exc)
			{
				if(MainForm.GetTraceSwitch().TraceError)
				{
					System.Diagnostics.Trace.WriteLine(exc.Message+exc.StackTrace);
				}
				// The records are inserted one after another, so a failure on the second insert of
				// a shutdown branch leaves the duration stored without its units.
				bSuccess = false;
			}

			return bSuccess;
		}
	}
}

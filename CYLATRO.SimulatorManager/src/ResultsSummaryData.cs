/*
 * Writes key/value records into the ResultsSummaryData table, one row per call, with each value
 * stored as text under a numeric key from the Key enumeration. The bool, int and float overloads
 * of InsertRecord turn their value into a string and pass it to the string overload. The string
 * overload prepares the insert command on first use, then reuses it for every later row. It binds
 * the key, the value and an empty comment, and runs the insert. Failures are traced and reported
 * through a false return rather than an exception.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;
using System.Data.OleDb;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Interpreter for the smh_Results. Used in upstream and in downstream.
	/// </summary>
	public class ResultsSummaryData : ResultsBase
	{
		/// <summary>
		/// Key used for each summary data record
		/// </summary>
		public enum Key : int
		{
			/// <summary>
			/// Each key is written as its integer value into a SMALLINT column. Values count up
			/// from 0 in declaration order, so inserting, removing or reordering members changes
			/// the stored number of every key that follows.
			/// </summary>
			eUnknown = 0,
			eEventCritBuffering,
			eEventCritTotalMeanFailures,
			eEventCritTotalSigmaFailures,
			eEventCritTotalAbsLossMean,

			eResourceUtilisationTotalNumMobilisations,
			eResourceUtilisationTotalNumRepairs,

			eFlaringOperationsSummaryVolumeUnits,
			eFlaringOperationsSummaryDurationUnits,
			eFlaringOperationsSummaryShutdownUnits,

			eReasonsForBuffersFillingSummaryNrBadWeatherPreventingExportTopOuts,
			eReasonsForBuffersFillingSummaryNrMechanicalDowntimeTopOuts,
			eReasonsForBuffersFillingSummaryNrSegregatedLoadsQueueingTopOuts,
			eReasonsForBuffersFillingSummaryNrShuttleLateArrivalTopOuts,
			eReasonsForBuffersFillingSummaryNrTanksFullAtStartTopOuts,
			eReasonsForBuffersFillingSummaryNrCombinationTopOuts,

			eTankerDemurrageExcessDays,
			eTankerDemurrageAggregateCosts,

			eWeatherDowntimeStatisticsAveWeatherDowntimePerYear,
			eWeatherDowntimeStatisticsAveWeatherDowntimePerYearUnits,
			eWeatherDowntimeStatisticsMinShutdownDuration,
			eWeatherDowntimeStatisticsMinShutdownDurationUnits,
			eWeatherDowntimeStatisticsMaxShutdownDuration,
			eWeatherDowntimeStatisticsMaxShutdownDurationUnits,
			eWeatherDowntimeStatisticsAveShutdownDuration,
			eWeatherDowntimeStatisticsAveShutdownDurationUnits,
			eWeatherDowntimeStatisticsAveNumberShutdownsPerYear,

			eMechanicalDowntimeStatisticsAveMechanicalDowntimePerYear,
			eMechanicalDowntimeStatisticsMinShutdownDuration,
			eMechanicalDowntimeStatisticsMinShutdownUnits,
			eMechanicalDowntimeStatisticsMaxShutdownDuration,
			eMechanicalDowntimeStatisticsMaxShutdownUnits,
			eMechanicalDowntimeStatisticsAveShutdownDuration,
			eMechanicalDowntimeStatisticsAveShutdownUnits,
			eMechanicalDowntimeStatisticsAveNumShutdownsPerYear,

			eAllTanksFullAnyOccasionsWhenAllTanksFull,
			eAllTanksFullNumOccasionsPerYear,
			eAllTanksFullMeanAnnualDuration,
			eAllTanksFullMeanAnnualDurationUnits,
			eAllTanksFullMaxDurationPerLife,
			eAllTanksFullMaxDurationPerLifeUnits,
			eAllTanksFullMinDurationPerLife,
			eAllTanksFullMinDurationPerLifeUnits,

			eNightBerthingNoNightBerthingFrom,
			eNightBerthingNoNightBerthingTo,
			eNightBerthingEarliestLoadingCommences,
			eNightBerthingHaveNumNightBerthingDelays,
			eNightBerthingNumNightBerthingDelays,
			eNightBerthingHaveAggregateDelayTime,
			eNightBerthingAggregateDelayTime,
			eNightBerthingAggregateDelayTimeUnits,
			eNightBerthingHaveAverageDelayTime,
			eNightBerthingAverageDelayTime,
			eNightBerthingAverageDelayTimeUnits,

			eConcurrentLoadingOperationsSummaryNumConcurrentLoadsPerYear,
			eConcurrentLoadingOperationsSummaryTotalDurationConcurrentOpsPerYear,
			eConcurrentLoadingOperationsSummaryTotalDurationConcurrentOpsPerYearUnits,
			eConcurrentLoadingOperationsSummaryMaximumDurationConcurrentOps,
			eConcurrentLoadingOperationsSummaryMaximumDurationConcurrentOpsUnits,

			eResultsTransientFlowHaveDeferredProcessing,
			eResultsTransientFlowExtendedLife,
			eResultsTransientFlowExtendedLifeUnits,
			eResultsTransientFlowOriginalPlateau,
			eResultsTransientFlowOriginalPlateauUnits,
			eResultsTransientFlowExtendedPlateau,
			eResultsTransientFlowExtendedPlateauUnits,
			eResultsTransientFlowRecoverableReserves,
			eResultsTransientFlowRecoverableReservesUnits,

			eResultsProductionStatisticsHaveSources,
			eResultsProductionStatisticsSourcesSumPercentage,
			eResultsProductionStatisticsSourcesSumVolume,
			eResultsProductionStatisticsSourcesSumUnits,

			eResultsProductionStatisticsHaveFeeds,
			eResultsProductionStatisticsFeedsSumPercentage,
			eResultsProductionStatisticsFeedsSumVolume,
			eResultsProductionStatisticsFeedsSumUnits,

			eResultsProductionStatisticsHaveTank,

			eResultsProductionStatisticsTankSumPercentage,
			eResultsProductionStatisticsTankSumVolume,
			eResultsProductionStatisticsTankSumUnits,

			eResultsProductionStatisticsHaveFlares,
			eResultsProductionStatisticsFlaresSumPercentage,
			eResultsProductionStatisticsFlaresSumVolume,
			eResultsProductionStatisticsFlaresSumUnits,

			eResultsProductionStatisticsHaveMakeUp,
			eResultsProductionStatisticsMakeUpSumPercentage,
			eResultsProductionStatisticsMakeUpSumVolume,
			eResultsProductionStatisticsMakeUpSumUnits,

			eResultsProductionStatisticsHaveExports,
			eResultsProductionStatisticsExportsSumPercentage,
			eResultsProductionStatisticsExportsSumVolume,
			eResultsProductionStatisticsExportsSumUnits,

			eResultsProductionStatisticsHaveDelta,
			eResultsProductionStatisticsDelta,

			eResultsAvailabilityType,

			eStreamFlowAnalysisReportingInterval,
			eStreamFlowAnalysisReportingIntervalUnits,
			eStreamFlowAnalysisReportingIntervalOver,
			eStreamFlowAnalysisReportingIntervalOverUnits,
			eStreamFlowAnalysisConversionFactor,
			eStreamFlowAnalysisConversionFactorUnits,

			eProductionProfileNumDataSteps,
			eProductionProfileStepLength,
			eProductionProfileBoostingFlag,

			eFlaringDataNumAccountingPeriods,
			eFlaringDataVolumeLimit,
			eFlaringDataAccountingPeriod,

			eStatusProfileElementTag,
			eStatusProfileElementDescription,
			eStatusProfileElementType,

			eProductionRecoveryOperationsMeanVolRecoveredPerLife,
			eProductionRecoveryOperationsMeanVolRecoveredPerLifeVol,
			eProductionRecoveryOperationsMeanVolRecoveredPerLifeVolUnits,

			eContractLossesMeanLossesRecordedPerLife,
			eContractLossesMeanLossesRecordedPerLifeVol,
			eContractLossesMeanLossesRecordedPerLifeUnits,

			eStreamFlowAnalysisConversionFactorProduct2,
			eStreamFlowAnalysisConversionFactorUnitsProduct2,
			eStreamFlowAnalysisConversionFactorProduct3,
			eStreamFlowAnalysisConversionFactorUnitsProduct3,

			eFlaringDataNumTimeSteps,

			eGasBankStatisticsUnits,

			eBufferStatisticsUnits,
			eBufferStatisticsNumAverageVolumeSamples,
			eBufferStatisticsAveNumTopOuts,
			eBufferStatisticsAveTopOutDuration,
			eBufferStatisticsAveNumBottomOuts,
			eBufferStatisticsAveBottomOutDuration,

			eSegregatedExportNrOccasionsTankersQueuedAtBerth,
			eSegregatedExportAggregateQueuingTimeAtBerth,
			eSegregatedExportAggregateQueuingTimeAtBerthUnits,
			eSegregatedExportLongestWaitingTimeInQueue,
			eSegregatedExportLongestWaitingTimeInQueueUnits,

			eWeatherDowntimeStatisticsNoMechanicalDowntimeInModel,

			eScheduledEventSummaryScheduledRangeUnits,
			eScheduledEventSummaryMaxDelayUnits,
			eScheduledEventSummaryAverageDelayUnits,

			eStreamFlowAnalysisHaveFocalBranchDataProduct1,
			eStreamFlowAnalysisHaveFocalBranchDataProduct2,
			eStreamFlowAnalysisHaveFocalBranchDataProduct3,

			eBlendingIterationLoopReportNote,

			eSalesStreamMaxCapcity,
			eSalesStreamSalesCapcity,
			eSalesStreamPercentage,
			eSalesStreamReport,

			eRevenueProfileReportingInterval,
			eRevenueProfileReportingIntervalUnits,
			eRevenueProfileReportingIntervalOver,
			eRevenueProfileReportingIntervalOverUnits,

			eTradeManhourStatsNote,
			eStatusProfileLogTagNode,

			eMaintenanceCostProfileReportingInterval,
			eMaintenanceCostProfileReportingIntervalUnits,
			eMaintenanceCostProfileReportingIntervalOver,
			/// <summary>
			/// A key added after this last member leaves every existing number unchanged.
			/// </summary>
			eMaintenanceCostProfileReportingIntervalOverUnits
		}

		#region Constructors and Destructors
		/// <summary>
		/// Constructor
		/// </summary>
		public ResultsSummaryData() : base()
		{
			m_nStreamNum = SimStreams.Nums.eUnknown;
		}

		/// <summary>
		/// Performs tidying operations when object is destroyed.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}
		#endregion  // Constructors and Destructors

		#region Protected Functions
		/// <summary>
		/// Function prepares the summary data table insertion command
		/// </summary>
		protected override void PrepareDBCommand()
		{
			base.PrepareDBCommand();

			// SQL text
			m_dbCommand.CommandText = "INSERT INTO ResultsSummaryData " +
				"(SummaryKey, SummaryData, Comment) " +
				"VALUES (@SummaryKey, @SummaryData, @Comment)";

			// Parameters
			m_dbCommand.Parameters.Add("@SummaryKey", OleDbType.SmallInt);
			// InsertRecord binds values by index, so the order of these Add calls must match the
			// column order of the INSERT above.
			m_dbCommand.Parameters.Add("@SummaryData", OleDbType.BSTR);
			m_dbCommand.Parameters.Add("@Comment", OleDbType.BSTR);

			m_dbCommand.Prepare();
		}
		#endregion  // Protected Functions


		// Function inserts a record
		public bool InsertRecord(Key summaryKey, bool bSummaryData)
		{
			// Booleans are stored as "1" for true and "0" for false.
			return InsertRecord(summaryKey, bSummaryData ? "1" : "0");
		}

		// Function inserts a record
		public bool InsertRecord(Key summaryKey, int nSummaryData)
		{
			// Integers are formatted with the current culture.
			return InsertRecord(summaryKey, nSummaryData.ToString());
		}

		// Function inserts a record
		public bool InsertRecord(Key summaryKey, float fSummaryData)
		{
			// The invariant culture always uses a period as the decimal separator, whatever the
			// machine's locale, so 2.5 is stored as "2.5" and never as "2,5".
			return InsertRecord(summaryKey, fSummaryData.ToString(CultureInfo.InvariantCulture));
		}

		// Function inserts a record
		public bool InsertRecord(Key summaryKey, string strSummaryData)
		{
			bool					bRetVal = true;

			try
			{
				// The command is built on the first insert and reused for every later one.
				if (m_dbCommand == null)
				{
					PrepareDBCommand();
				}

				// Set the parameters
				m_dbCommand.Parameters[0].Value = (int)summaryKey;
				m_dbCommand.Parameters[1].Value = strSummaryData;
				// The comment column is always written as an empty string.
				m_dbCommand.Parameters[2].Value = "";

				m_dbCommand.ExecuteNonQuery();
			}
			catch (Exception exc)
			{
				// Any failure, including one while preparing the command, is traced with the key
				// name and the value and becomes a false return; nothing is rethrown, so callers
				// must check the result.
				if (MainForm.GetTraceSwitch().TraceError) 
				{
					Trace.WriteLine("Problem at ResultsSummaryData.InsertRecord(" + 
						summaryKey.ToString() + 
						", " + strSummaryData + ")\n" + exc.Message + exc.StackTrace);
				}

				bRetVal = false;
			}

			return bRetVal;
		}
	}
}

/*
 * Turns the lines of a simulator's key-results text report into rows of a ResultsKPI database
 * table. The constructor fills m_typeArray with ResultsKPIItem entries; each entry pairs a
 * KPIIdentifier with the text a report line starts with, a data format and a placeholder count.
 * InterpretSimulatorDataLine is called once per report line. It prepares the insert command on
 * first use, then skips leading blanks and header rows. Next it finds the first entry whose prefix
 * matches the line, pulls out up to three parameters and extra info, and writes a row through
 * InsertRecord. The m_nRecordNumber field carries over between calls and gives each written row
 * its place in the sequence, so lines must be fed in report order to the same instance.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Text.RegularExpressions;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Parser and writer for the KPI results stream; all row writes share the single prepared
	/// command held in m_dbCommand.
	/// </summary>
	public class ResultsKPI : ResultsBase
	{
		#region Constructor / Destructor

		/// <summary>
		/// Runs the base setup first, then tags the instance with its stream number and loads the
		/// prefix table it will match against.
		/// </summary>
		public ResultsKPI() : base()
		{ 
			// Marks this parser as the handler for the KPI stream among the SimStreams numbers.
			m_nStreamNum = SimStreams.Nums.eKPI;

			// Must run before any InterpretSimulatorDataLine call, because matching walks
			// m_typeArray and an empty list would match nothing.
			Initialize();
		}

		/// <summary>
		/// Has no resources of its own to release; m_typeArray is a managed list, so this only
		/// passes the call on to the base class.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
		}

		#endregion Constructor / Destructor

		#region Enums

        /// <summary>
        /// Its values are written to the SmallInt SummaryKey column through a short cast, so every
        /// member must stay within the range of a short. Members without an explicit value count up
        /// from the last explicit one: eProductionStatistics is 3, ePotentialSalesEfficiency 4, and
        /// so on up to eModelValidation at 55.
        /// </summary>
        public enum KPIIdentifier
        {
            eUnknown = 0,
            eProductionStatistics = 3,
            ePotentialSalesEfficiency = 4,
            ePotentialImportEfficiency,
            eVolSwellDeltaFeedAndSales,
            eAverageEfficiency,
            eUnallocatedStreamsLeadingToLossInSalesPotential,
            eActualVolumeProduced,
            eTotalProductionLosses,
            eAverageLossPerAnnum,
            eAverageNrLostQuotasPerAnnum,
            eFreqOfUnderdeliveriesPerYear,
            eFreqOfQuotaLossesPerAnnum,
            eNrOcsRampingOccurred,
            eRevenueStatistics,
            eAnnualFeedCost,
            eAnnualSalesRevenue,
            eAnnualNetRevenue,
            eTotalNetRevenue,
            eMaintenanceStatistics,
            eRepairDelayIndicator,
            eTotalManhoursExpended,
            eNrDelayedRepairsDueTo,
            eShiftClippingViaCLIPSH,
            eRepairDelaysFromShiftStops,
            eMaxNrLevel3JobsOnQueue,
            eMutualExclusionCovertDelays,
            eANormalSteadyStateHasNotBeenFound,
            eQAChecks,
            eDeltaMaterialBalance,
            eDeltaMaterialBalancePer,
            eMaxMaterialBalancePerLife,
            eProcessCharacteristics,
            eEqualPrioritiesInModel,
            eUnallocatedStreamsInModel,
            eBlendingInstabilitiesInModel,
            eDisposedProductInModel,
            eIterationLoopsInModel,
            eKeywordsUsedInModel,
            eOtherResources,
            eNrCrewsModelled,
            eNrDifferentSkills,
            eNrAccessoriesModelled,
            eNrTransportsModelled,
            eNrSafetyResourceModelled,
            eGroupCompensationInModel,
            eMiscellaneous,
            eModelContents,
            eTransientSubnetsInModel,
            eNrOutOfSyncBLMOps,
            eNrBlendingInstabilities,
            eNrLostTransitionsInModel,
            eLostTransitionsInModel,
            eModelValidation,
            /// <summary>
            /// Restarts numbering at 60, which leaves 56 to 59 unassigned. From here
            /// eTotalNrOfEvents is 61, eDeltaMaterialBalancePhase1 65, eProducedVolumeOf 71 and
            /// eAveragedProducedVolumePlantCapacity 81.
            /// </summary>
            eGeneral = 60,
            eTotalNrOfEvents,
            eComputerUsage,
            eRunStartedAt,
            eRunFinishedAt,
            eDeltaMaterialBalancePhase1,
            eDeltaMaterialBalancePerPhase1,
            eMaxMaterialBalancePerLifePhase1,
            eDeltaMaterialBalancePhase2,
            eDeltaMaterialBalancePerPhase2,
            eMaxMaterialBalancePerLifePhase2,
            eProducedVolumeOf,
            eFlaredVolumeOf,
            ePotentialVolume,
            eProducedVolumeNode,
            eAverageRequired,
            eTotalShutdownTime,
            eAverageNumOutagesPerAnnum,
            eAverageDurationOfOutages,
            eLongestDurationOfOutages,
            eShortestDurationOfOutages,
            eAveragedProducedVolumePlantCapacity,
            /// <summary>
            /// The model-count group starts at 200, so eNrStreams is 201 and eNrSparePartsModelled
            /// is 211.
            /// </summary>
            eNrSubNets = 200,
            eNrStreams,
            eNrTanks,
            eNrProductsMonitored,
            eNrBerths,
            eNrBulkTransportFleets,
            eNrUnscheduledElements,
            eNrScheduledElements,
            eNrConditionalElements,
            eNrParallelBlocks,
            eNrBlackBoxes,
            eNrSparePartsModelled,
        }

        /// <summary>
        /// Uses its own numbering. Members with the same name as in KPIIdentifier often have a
        /// different value, for example eAverageEfficiency is 5 here and 7 there, so values cannot
        /// be converted between the two enums by number.
        /// </summary>
        public enum KPIIdentifierSyvenor8
        {
            eUnknown = 0,
            ePotentialEfficiency = 3,
            eRequiredEfficiency = 4,
            eAverageEfficiency,
            eAverageRequired,
            eAvailabilityOfMaxCapacity,
            eTotalShutdownTime,
            eOfflineShutdowns,
            eAverageOfflineShutdowns,
            eConversionToPotentialFromAbsolute,
            eActualVolumeProduced,
            eTotalQuotaLosses,
            eTotalProductionLosses,
            eAverageLossAnnum,
            eBufferStorageSavings,
            /// <summary>
            /// Jumps to 18, so 17 is unassigned after eBufferStorageSavings at 16.
            /// </summary>
            eTotalRevenueEstimated =18,
            eMutualExclusionCovertDelays,
            eTypeFiveLoadingDelaysPerYear,
            eGainsFromRecoveryOperations,
            eAverageNumLostQuotasPerAnnum,
            eFreqOfQuotaLossesPerAnnum,
            eAverageNumOutagesPerAnnum,
            eAverageDurationOfOutages,
            eLongestDurationOfOutages,
            eShortestDurationOfOutages,
            eNoRecordedOutages,
            eNumOccasionsRampingOccurred,
            eRepairServiceLosses,
            eTotalManhoursExpended,
            eLostRevenueEstimated,
            eTypeSixRepairDelaysPerYear,
            eWeatherDtimeRepairDelaysPerYear,
            eRepairDelaysFromShiftStops,
            eTotalVolumeFlared,
            eBoostedInflowSavings,
            eAveNumUnderdeliveryDaysPerYear,
            eFreqOfUnderdeliveriesPerYear,
            eMaxNumlevelThreeJobsOnQueue,
            eReservesRecovered,
            eFieldLifeExtendedBy,
            ePlateauRateExtendedBy,
            ePotentialSalesEfficiency,
            eVolSwellDeltaFeedsAndSales,
            eNBUnallocatedStreamsLeadingToLossInSalesPotential,
            eNORMALSteadyStateHasNotBeenFound,
            eTotalSecondaryProduction,
            eTotalTertiaryProduction,
            /// <summary>
            /// eTotalTertiaryProduction is 49, so the jump to 52 leaves 50 and 51 unassigned.
            /// </summary>
            eTotalNumOfEvents = 52,
            eComputerUsage,
            eRunStartedAt,
            eRunFinishedAt,
            /// <summary>
            /// eRunFinishedAt is 55, so 56 is unassigned. The run continues from 57 up to
            /// ePercentageOfTimeWithoutProductionLoss at 69.
            /// </summary>
            eAnnualFeedCost = 57,
            eAnnualSalesRevenue,
            eAnnualNetRevenue,
            eTotalNetRevenue,
            eActualVolumeDelivered,
            eTotalDeliveryLosses,
            eAverageDeliveryLossPerAnnum,
            eAverageProductionPerAnnum,
            eLocalGasSales,
            eRepairDelayIndicator,
            eNrDelayedRepairs,
            eShiftClipping,
            ePercentageOfTimeWithoutProductionLoss
        };

		#endregion Enums
	
		#region Member Variables

		/// <summary>
		/// Running row counter, starting at 0. It is raised before every insert, so the first row
		/// written gets 1. While it is still 0, blank lines are skipped. As a short in the default
		/// unchecked context, it wraps from 32767 to -32768.
		/// </summary>
		protected short m_nRecordNumber;
        /// <summary>
        /// Prefix table of ResultsKPIItem entries. It is searched in insertion order, and the first
        /// match wins.
        /// </summary>
        protected ArrayList m_typeArray = new ArrayList();

		#endregion Member Variables

		#region Properties

		#endregion Properties

		#region Methods

        /// <summary>
        /// Appends one entry per recognised report line. In every entry the last argument equals
        /// the number of {n} placeholders in the format. Entries with an empty format, such as
        /// section headings, get no parameter extraction. Each call appends again, so a second call
        /// would add duplicate entries that never match, because the earlier copies win.
        /// </summary>
        protected void Initialize()
        {
		        // Heading rows like this one carry an empty format and a count of 0, so only the
		        // prefix is matched and the row is stored with empty parameters.
		        m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eProductionStatistics, "Production Statistics", "", 0));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.ePotentialSalesEfficiency, "potential sales efficiency", "{0} % {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.ePotentialImportEfficiency, "potential import efficiency", "{0} % {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eVolSwellDeltaFeedAndSales, "vol swell delta feeds & sales", "{0} % {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eAverageEfficiency, "average efficiency", "{0} % + / - {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eAverageRequired, "average/required", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eAveragedProducedVolumePlantCapacity, "Average/Plant Capacity", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eUnallocatedStreamsLeadingToLossInSalesPotential, "NB : Unallocated streams leading to loss in sales potential", "", 0));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eActualVolumeProduced, "actual volume produced", "{0} {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eTotalProductionLosses, "total production losses", "{0} {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eAverageLossPerAnnum, "average loss/annum", "{0} {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eAverageNrLostQuotasPerAnnum, "average nr. lost quotas/annum", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eFreqOfUnderdeliveriesPerYear, "freq. of underdeliveries/yr", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eFreqOfQuotaLossesPerAnnum, "freq. of quota losses/annum", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrOcsRampingOccurred, "nr. ocs ramping occurred", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eRevenueStatistics, "Revenue Statistics", "", 0));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eAnnualFeedCost, "Annual Feed Cost", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eAnnualSalesRevenue, "Annual Sales revenue", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eAnnualNetRevenue, "Annual Net Revenue", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eTotalNetRevenue, "Total Net Revenue", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eMaintenanceStatistics, "Maintenance Statistics", "", 0));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eRepairDelayIndicator, "Repair delay indicator", "{0} ({1}) / ({2}) / item", 3));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eTotalManhoursExpended, "Total manhours expended", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrDelayedRepairsDueTo, "nr. delayed repairs due to ", "", 0));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eShiftClippingViaCLIPSH, "shift clipping (via CLIPSH)", "{0} / life", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eRepairDelaysFromShiftStops, "repair delays from shift stops", "{0} ({1})", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eMaxNrLevel3JobsOnQueue, "max nr. level 3 jobs on queue", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eMutualExclusionCovertDelays, "mutual exclusion/covert delays", "{0} ({1}) / ({2}) / item", 3));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eANormalSteadyStateHasNotBeenFound, "A ~NORMAL~ steady-state has not been found, using utilisations at start-up as Norms", "", 0));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eQAChecks, "QA Checks", "", 0));
                // The Phase 1 and Phase 2 entries must come before the plain "Delta Material
                // Balance" entry. Otherwise a line such as "Delta Material Balance (Phase 1) ..."
                // would match the shorter prefix first.
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eDeltaMaterialBalancePhase1, "Delta Material Balance (Phase 1)", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eDeltaMaterialBalancePerPhase1, "Delta Material Balance % (Phase 1)", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eMaxMaterialBalancePerLifePhase1, "Max Material Balance per Life (Phase 1)", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eDeltaMaterialBalancePhase2, "Delta Material Balance (Phase 2)", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eDeltaMaterialBalancePerPhase2, "Delta Material Balance % (Phase 2)", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eMaxMaterialBalancePerLifePhase2, "Max Material Balance per Life (Phase 2)", "{0}", 1));
                // For the same reason, the "%" variant must come before the plain "Delta Material
                // Balance" entry. A line starting "Delta Material Balance %" would otherwise be
                // taken as the plain balance.
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eDeltaMaterialBalancePer, "Delta Material Balance %", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eDeltaMaterialBalance, "Delta Material Balance", "{0} {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eMaxMaterialBalancePerLife, "Max Material Balance per Life", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eProcessCharacteristics, "Process Characteristics", "", 0));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eEqualPrioritiesInModel, "Equal Priorities in model", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eUnallocatedStreamsInModel, "Unallocated Streams in model", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eBlendingInstabilitiesInModel, "Blending Instabilities in model", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eDisposedProductInModel, "Disposed Product in model", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eIterationLoopsInModel, "Iteration Loops in model", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eKeywordsUsedInModel, "Keywords used in model", "", 0));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eOtherResources, "Other Resources", "", 0));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrCrewsModelled, "Nr. Crews Modelled", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrDifferentSkills, "Nr. Different Skills", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrAccessoriesModelled, "Nr. Accessories Modelled", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrTransportsModelled, "Nr. Transports Modelled", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrSafetyResourceModelled, "Nr. Safety Resources Modelled", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eGroupCompensationInModel, "Group compensation in model", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eMiscellaneous, "Miscellaneous", "", 0));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eModelContents, "Model Contents", "", 0));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eTransientSubnetsInModel, "Transient Subnets in model", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrOutOfSyncBLMOps, "Nr. Out of Sync BLM ops", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrBlendingInstabilities, "Nr. Blending Instabilities", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrLostTransitionsInModel, "Nr. Lost Transitions in Model", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eLostTransitionsInModel, "Lost Transitions in model", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eModelValidation, "Model Validation", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eGeneral, "General", "", 0));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eTotalNrOfEvents, "Total nr. of events", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eComputerUsage, "Computer usage", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eRunStartedAt, "Run started at", "{0} {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eRunFinishedAt, "Run finished at", "{0} {1}", 2));
                // These volume entries are later relabelled with the text before the colon of the
                // line, so each stored row keeps its node name instead of this fixed prefix.
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eProducedVolumeOf, "Produced Volume of", "{0} {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eFlaredVolumeOf, "Flared   Volume -", "{0} {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.ePotentialVolume, "Potential Volume", "{0} {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eProducedVolumeNode, "Produced Volume -", "{0} {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrSubNets, "Nr. SubNets", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrStreams, "Nr. Streams", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrTanks, "Nr. Tanks", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrProductsMonitored, "Nr. Products Monitored", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrBerths, "Nr. Berths", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrBulkTransportFleets, "Nr. Bulk Transport Fleets", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrUnscheduledElements, "Nr. Unscheduled Elements", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrScheduledElements, "Nr. Scheduled Elements", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrConditionalElements, "Nr. Conditional Elements", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrParallelBlocks, "Nr. Parallel Blocks", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrBlackBoxes, "Nr. Black Boxes", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eNrSparePartsModelled, "Nr. Spare Parts Modelled", "{0}", 1));
                // These outage entries were appended after the model counts. Their position does
                // not affect matching, because their prefixes do not overlap with any earlier
                // entry.
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eTotalShutdownTime, "total shutdown time", "{0} % + / - {1}", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eAverageNumOutagesPerAnnum, "average nr. outages/annum", "{0}", 1));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eAverageDurationOfOutages, "average  duration of outages", "{0} ({1})", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eLongestDurationOfOutages, "longest  duration of outages", "{0} ({1})", 2));
                m_typeArray.Add(new ResultsKPIItem(KPIIdentifier.eShortestDurationOfOutages, "shortest duration of outages", "{0} ({1})", 2));
        }

		/// <summary>
		/// Builds the single insert command once, so later rows only need to rebind values. The
		/// base call must run first, since the text and parameters are set on the m_dbCommand it
		/// provides.
		/// </summary>
		protected override void PrepareDBCommand()
		{
			base.PrepareDBCommand();
			// Eight columns: SummaryKey holds the KPIIdentifier value, RecordNumber holds the
			// running counter, and the rest take text.
			m_dbCommand.CommandText = "INSERT INTO ResultsKPI (SummaryKey, RecordNumber, IDLine, Summary, Parameter1, Parameter2, Parameter3, AdditionalInfo) VALUES (@SummaryKey, @RecordNumber, @IDLine, @Summary, @Parameter1, @Parameter2, @Parameter3, @AdditionalInfo)";
            // InsertRecord sets values by index, so the order of these Add calls fixes which value
            // reaches which column.
            m_dbCommand.Parameters.Add("@SummaryKey", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@RecordNumber", OleDbType.SmallInt);
            m_dbCommand.Parameters.Add("@IDLine", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@Summary", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@Parameter1", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@Parameter2", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@Parameter3", OleDbType.BSTR);
            m_dbCommand.Parameters.Add("@AdditionalInfo", OleDbType.BSTR);
			// Prepares the command after all parameters are added, so the later ExecuteNonQuery
			// calls reuse it.
			m_dbCommand.Prepare();
		}

		/// <summary>
		/// Handles one report line. It returns true when the line was ignored or written, and false
		/// when parameter extraction failed or an exception was caught. The nStreamNum argument is
		/// not read here. A null line throws on Trim, and the catch below turns that into false.
		/// </summary>
		public override bool InterpretSimulatorDataLine(string strLine, int? nStreamNum = null)
		{
			bool bSuccess = true;

			KPIIdentifier id = KPIIdentifier.eUnknown;
            string strParam1 = "";
            string strParam2 = "";
            string strParam3 = "";
            ResultsKPIItem itemFound = null;
			bool bStreamFound = false;
            string strLineToCompare = "";
            string strAdditionalInfo = "";
            // Stays "Unknown" when no prefix matches. Such a line is still written, with
            // identifier eUnknown (0), as long as it is not skipped below.
            string strPreDefinedString = "Unknown";

			try
			{
                // Prepares the command lazily on the first line, so a freshly constructed instance
                // can be fed lines directly.
                if (m_dbCommand == null)
                {
					PrepareDBCommand();
                }

			    strLineToCompare = strLine.Trim();

                // Only blank lines before the first stored row are dropped. Later blank lines
                // match no prefix and are stored as eUnknown rows with an empty summary.
                if (0 == m_nRecordNumber && string.IsNullOrWhiteSpace(strLineToCompare))
                {
                    return true; //ignore
                }

                // Check if header or some other junk
                if (-1 != strLineToCompare.IndexOf("Key Simulation Results") ||
                    -1 != strLineToCompare.IndexOf("================="))
                {
                    return true; //Ignore the line
                }

				// Look through each item type in the array
				for ( int nTypeIndex = 0; nTypeIndex < m_typeArray.Count; nTypeIndex++ )
				{       
					// If the loop ends without a match, itemFound is left holding the last entry,
					// but it is only used when bStreamFound is true.
					itemFound = (ResultsKPIItem)m_typeArray[nTypeIndex];
					if ( null != itemFound )
					{
						// Case-insensitive prefix test over the length of the prefix. For example,
						// "AVERAGE EFFICIENCY 92.1 % + / - 1.3" matches "average efficiency". A
						// trimmed line shorter than the prefix compares unequal, so it cannot
						// match.
						if ( 0 == string.Compare(strLineToCompare, 0, itemFound.IDLine, 0, itemFound.IDLine.Length, true /*ignore case*/) )
						{
							id = itemFound.Identifier;
						    strPreDefinedString = itemFound.IDLine;
                            bStreamFound = true;
                            break;
						}
					}
				}

                if (bStreamFound)
				{
                    // Extraction only runs when the entry has a format. When it fails, the
                    // function will return false, but the row is still written below with whatever
                    // the parameters hold and with no extra info.
                    if (itemFound.DataFormat.Length > 0 && !Utils.ExtractParametersFromData(strLine, itemFound.Delimiter, itemFound.DataFormat, ref strParam1, ref strParam2, ref strParam3))
					{
						bSuccess = false;
						if ( MainForm.GetTraceSwitch().TraceError )
						{
                            System.Diagnostics.Trace.WriteLine(String.Format("Failed to interpret KPI results properly- line='{0}', format='{1}'.", strLine, itemFound.DataFormat) );
						}
					}
					else
					{
                        // For the three volume entries, the matched prefix is replaced by the text
                        // before the first colon of the raw line. This keeps the product or node
                        // name in the IDLine column.
                        if (id == KPIIdentifier.eProducedVolumeOf || id == KPIIdentifier.eFlaredVolumeOf || id == KPIIdentifier.eProducedVolumeNode) //Get Node Name for Produced Volume of
                        {
                            int _idx = strLine.IndexOf(":");
                            if (_idx != -1)
                            {
                                // Substring(0, _idx-1) also drops the character just before the
                                // colon, and Trim removes the rest of the padding. For example, "
                                // Produced Volume of GAS : 12 m3" gives "Produced Volume of GAS".
                                strPreDefinedString = strLine.Substring(0, _idx-1).Trim();

                            }
                        }
					    // Fills the AdditionalInfo column with the text after the first space that
					    // follows the entry's delimiter, as worked out in GetAdditionalInfo.
					    strAdditionalInfo = GetAdditionalInfo(itemFound, strLine);
					}
                    // For the four revenue entries, the extra info is always the manager's
                    // currency. This replaces the text taken from the line, even when extraction
                    // failed.
                    if( id == KPIIdentifier.eAnnualFeedCost
                             || id == KPIIdentifier.eAnnualSalesRevenue
                             || id == KPIIdentifier.eAnnualNetRevenue
                             || id == KPIIdentifier.eTotalNetRevenue
                        )
                         strAdditionalInfo = m_Manager.Currency;
                }

                #region do not write table when fields are missed
                // For upstream models, the QA heading and every material-balance row are left out
                // of the table. Because the QA heading is skipped, the Model Validation row that
                // follows it is not written either.
                bool bskip = false;
                if (m_Manager.IsUpstreamModel )
                {
                        if ( 
                             id == KPIIdentifier.eQAChecks
                             || id == KPIIdentifier.eDeltaMaterialBalance
                             || id == KPIIdentifier.eDeltaMaterialBalancePer
                             || id == KPIIdentifier.eMaxMaterialBalancePerLife
                             || id == KPIIdentifier.eDeltaMaterialBalancePhase1
                             || id == KPIIdentifier.eDeltaMaterialBalancePerPhase1
                             || id == KPIIdentifier.eMaxMaterialBalancePerLifePhase1
                             || id == KPIIdentifier.eDeltaMaterialBalancePhase2
                             || id == KPIIdentifier.eDeltaMaterialBalancePerPhase2
                             || id == KPIIdentifier.eMaxMaterialBalancePerLifePhase2)
                            bskip = true;
                }
                // A first parameter of "NaN" in any letter case stops the write, and the counter
                // is not raised. The return value is unaffected, so the line still counts as
                // handled.
                if ( !bskip && strParam1.ToUpper() != "NAN")
                #endregion
                {
                        // The counter is raised before the insert and even if the insert then
                        // fails, so a failed write leaves a gap in the RecordNumber sequence.
                        m_nRecordNumber++;
                        InsertRecord(id, m_nRecordNumber, strPreDefinedString, strLine, strParam1, strParam2, strParam3, strAdditionalInfo);
                        //always add "Model Validation" after QAChecks.
                        if (id == KPIIdentifier.eQAChecks)
                        {
                            m_nRecordNumber++;
                            // Adds a fixed companion row with identifier 55 and empty text fields,
                            // directly after the QA heading, numbered one higher.
                            InsertRecord(KPIIdentifier.eModelValidation, m_nRecordNumber, "Model Validation", "", "", "", "", "");
                        }
                }
			}
			catch ( Exception e )
			{
				if ( MainForm.GetTraceSwitch().TraceError )
				{
					System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
				}
				// Any exception during matching, relabelling or writing ends the line with false.
				// Rows already written for this line stay in the table.
				bSuccess = false;
			}

			return bSuccess;
		}

        /// <summary>
        /// Binds one row's values to the prepared command and runs it. Call PrepareDBCommand first,
        /// because the indices 0 to 7 assume its parameters exist in that order.
        /// </summary>
        protected void InsertRecord(KPIIdentifier id, int nRecNum, string strIDLine, string strLine, string strParam1, string strParam2, string strParam3, string strAdditionalInfo)
			{
				try
				{
                    // The enum is narrowed to short to fit the SmallInt SummaryKey column. For
                    // example, eNrSubNets is stored as 200.
                    m_dbCommand.Parameters[0].Value = (short)id;
					m_dbCommand.Parameters[1].Value = nRecNum;
					m_dbCommand.Parameters[2].Value = strIDLine;
					m_dbCommand.Parameters[3].Value = strLine;
					m_dbCommand.Parameters[4].Value = strParam1;
					m_dbCommand.Parameters[5].Value = strParam2;
					m_dbCommand.Parameters[6].Value = strParam3;
					m_dbCommand.Parameters[7].Value = strAdditionalInfo;
					// Runs the prepared insert, writing one row per call.
					m_dbCommand.ExecuteNonQuery();
				}
				catch ( Exception e )
				{
					// Insert errors are only traced, never raised. The caller still treats the
					// line as a success and has already raised the record number.
					if ( MainForm.GetTraceSwitch().TraceError )
					{
						System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
					}
				}
		}
        /// <summary>
        /// Returns the text after the first space that follows the first delimiter of the line. For
        /// example, with a ':' delimiter, "actual volume produced : 1234.5 m3/d" gives "1234.5
        /// m3/d" after the delimiter, and "m3/d" is returned. It returns an empty string for a null
        /// item, a missing delimiter, or no space after it.
        /// </summary>
        public string GetAdditionalInfo(ResultsKPIItem kpiItem, string strLine)
        {
            var strAdditionalInfo = "";
            var strComment = "";
            int nDelimiterIndex = 0;
            try
            {
                if (kpiItem != null)
                {
                    //Get start of AdditionalOption
                    nDelimiterIndex = strLine.IndexOf(kpiItem.Delimiter);
                    if (nDelimiterIndex != -1)
                    {
                        // Keeps everything after the first occurrence of the delimiter, trimmed.
                        // If the delimiter is absent, strAdditionalInfo stays empty, and the space
                        // search below finds nothing.
                        strAdditionalInfo = strLine.Substring(strLine.IndexOf(kpiItem.Delimiter) + 1).Trim();
                    }

                    //Clean Additional Info
                    nDelimiterIndex = strAdditionalInfo.IndexOf(" ");
                    if (nDelimiterIndex != -1)
                    {
                        // Drops the first word, usually the value already captured as a parameter,
                        // and keeps the rest as the comment, such as a unit.
                        strComment = strAdditionalInfo.Substring(nDelimiterIndex + 1).Trim();
                    }
                }

            }
            catch (Exception e)
            {
                if (MainForm.GetTraceSwitch().TraceError)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }
            }
            // Only the comment part is returned. The full text after the delimiter is used only as
            // a step toward it.
            return strComment;
        }
		#endregion Methods
	}
}

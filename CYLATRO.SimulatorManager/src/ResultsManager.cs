/*
 * Turns the simulator's stream-prefixed output lines into rows of the results database and
 * finishes the run. The expected order of calls is OpenDatabase, which opens the connection,
 * begins the single transaction and loads the model data, then InterpretSimulatorDataLine once per
 * output line, then SimulatorFinishedCleanUp, which commits, and finally Dispose. Each line's
 * "NNNN:" prefix selects a Route, and the route's interpreter is created only when the first line
 * of one of its streams arrives. Every interpreter gets this manager as its Manager, through which
 * it reaches the shared connection, transaction and model data. Per-stream time and line counts
 * are gathered along the way and stored at the end.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using CYLATRO.Animation;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Converts the simulator's output into the results database: holds the connection and
	/// transaction, the model data the interpreters look up, and routes each output line to the
	/// interpreter of its stream by the table in the constructor (the interpreters' own stream
	/// numbers are for their messages only).
	/// </summary>
	public class ResultsManager : IDisposable
	{
		/// <summary>
		/// An interpreter, created when its first line arrives, and the streams it reads.
		/// </summary>
		protected class Route
		{
			/// <summary>
			/// Factory for the interpreter; it is called at most once per route, when Handler is
			/// still null.
			/// </summary>
			public Func<ResultsBase> Create;
			/// <summary>
			/// Null until a line of one of the route's streams arrives; streams listed together in
			/// AddRoute share this one instance.
			/// </summary>
			public ResultsBase Handler;
		}

		/// <summary>
		/// Created and opened only by OpenDatabase; it is null before that and after Dispose.
		/// </summary>
		protected OleDbConnection m_dbConnection;
		/// <summary>
		/// Set to null once SimulatorFinishedCleanUp commits, which is how Dispose knows whether
		/// there is still something to roll back.
		/// </summary>
		protected OleDbTransaction m_dbTransaction;
		/// <summary>
		/// Several keys can point to the same Route object, as with the four error and warning
		/// streams.
		/// </summary>
		protected Dictionary<SimStreams.Nums, Route> m_routes = new Dictionary<SimStreams.Nums, Route>();
		/// <summary>
		/// Streams whose payload goes to a dedicated method instead of the handler's
		/// InterpretSimulatorDataLine; the route still decides which handler is used.
		/// </summary>
		protected Dictionary<SimStreams.Nums, Func<ResultsBase, string, bool>> m_readers = new Dictionary<SimStreams.Nums, Func<ResultsBase, string, bool>>();
		/// <summary>
		/// Routes whose handler exists, in the order their first line arrived; cleanup and disposal
		/// walk this list, so interpreters never created are skipped.
		/// </summary>
		protected List<Route> m_activeRoutes = new List<Route>();
		/// <summary>
		/// One stopwatch per stream that has had a line, started and stopped around each line so
		/// that it sums the stream's total processing time.
		/// </summary>
		protected Dictionary<SimStreams.Nums, Stopwatch> m_streamTimes = new Dictionary<SimStreams.Nums, Stopwatch>();
		/// <summary>
		/// Count of lines handed on per stream; it has the same keys as m_streamTimes because both
		/// are updated in the same call.
		/// </summary>
		protected Dictionary<SimStreams.Nums, int> m_streamLines = new Dictionary<SimStreams.Nums, int>();
		/// <summary>
		/// Starts at 0, so the first dummy tag handed out is -1.
		/// </summary>
		protected int m_nLastDummyTag = 0;
		protected DiagnosticPerformanceStorage m_diagnosticStorage;
		protected VersionInfo m_versionInfo;

		/// <summary>
		/// The model-data objects are built here but filled only in OpenDatabase; ProductsData,
		/// LegacyFileOptions and SystemConfigurationData are created there as well, so they are
		/// null until a database has been opened.
		/// </summary>
		public ResultsManager()
		{
			HierTypeCollection = new DocHierTypeCollection(this);
			HierTypeInformation = new DocHierTypeInformation(this);
			BranchData = new DocBranchData(this);
			ModelDetails = new DocModelDetails();
			AnimationData = new AnimationCycleContainer();
			FailureModeCodes = new DocFailureModeCodes(this);
			ScheduledActivityCodes = new DocScheduledActivityCodes(this);
			SummaryDataTable = new ResultsSummaryData();
			SummaryDataTable.Manager = this;
			m_diagnosticStorage = new DiagnosticPerformanceStorage(this);
			m_versionInfo = new VersionInfo(this);

			// The error, warning, scanner and run-time streams keep their "NN:" prefix, which
			// ResultsErrorsWarnings reads to tell them apart.
			AddRoute(() => new ResultsErrorsWarnings(), SimStreams.Nums.eScanner, SimStreams.Nums.eError, SimStreams.Nums.eWarning, SimStreams.Nums.eRunTimeErrorWarning);
			AddRoute(() => new ResultsStreamFlowAnalysis(), SimStreams.Nums.eStreamFlowAnalysis, SimStreams.Nums.eStreamFlowAnalysisCycle);
			AddRoute(() => new ResultsEventCriticality(), SimStreams.Nums.eEventCriticality);
			// The lambda reads AnimationData when the first line arrives, so the event and flow
			// interpreters share whatever container the property holds at that time.
			AddRoute(() => new ResultsAnimationEvent(AnimationData), SimStreams.Nums.eSyvenorAnimationEventLog);
			AddRoute(() => new ResultsAnimationFlow(AnimationData), SimStreams.Nums.eSyvenorAnimationFlowLog);
			AddRoute(() => new ResultsAnnualUseOfResources(), SimStreams.Nums.eAnnualUseOfResources);
			AddRoute(() => new ResultsAssetWorkloadSubsystem(), SimStreams.Nums.ePlotAssetWorkload);
			AddRoute(() => new ResultsBatchOperationsSummary(), SimStreams.Nums.eBatchOperations);
			AddRoute(() => new ResultsBerthUtilizationStatistics(), SimStreams.Nums.eBerthUtilization);
			AddRoute(() => new ResultsBlendConcentrations(), SimStreams.Nums.eBlendConcentrations);
			AddRoute(() => new ResultsBlendExportRates(), SimStreams.Nums.eBlendExportRates);
			AddRoute(() => new ResultsBlendingIterationLoopReport(), SimStreams.Nums.eBlendingIterationLoopReport);
			AddRoute(() => new ResultsBlendingManagementOperationsLog(), SimStreams.Nums.eBlendingManagementOperationsLog);
			AddRoute(() => new ResultsBufferLevelManagementLifecycleLog(), SimStreams.Nums.eBufferLevelManagementLifecycleLog);
			AddRoute(() => new ResultsBufferLevelManagementOperationsLog(), SimStreams.Nums.eBufferLevelManagementOperationsLog);
			AddRoute(() => new ResultsBufferLevelManagementSummary(), SimStreams.Nums.eBufferLevelSummary);
			// The buffer statistics interpreter reads the average volumes (31) and the durations
			// (30, so named by 016) with readers of their own. Its older-format reader
			// (InterpretSimulatorDataLineSyvenor8Format) has no stream or switch in the code.
			AddRoute(() => new ResultsBufferStatistics(), SimStreams.Nums.eBufferStatistics, SimStreams.Nums.eBufferStatisticsAverageVolume, SimStreams.Nums.eBufferStatisticsDuration);
			// The cast is valid because these two stream keys share the route above, whose factory
			// creates a ResultsBufferStatistics.
			m_readers.Add(SimStreams.Nums.eBufferStatisticsAverageVolume, (handler, strLine) => ((ResultsBufferStatistics)handler).InterpretSimulatorDataLineAverages(strLine));
			m_readers.Add(SimStreams.Nums.eBufferStatisticsDuration, (handler, strLine) => ((ResultsBufferStatistics)handler).InterpretSimulatorDataLineDurations(strLine));
			AddRoute(() => new ResultsBulkTransportLifecycleStatistics(), SimStreams.Nums.eBulkTransportLifecycleStatistics);
			AddRoute(() => new ResultsBulkTransportLoadStatistics(), SimStreams.Nums.eBulkTransportLoad);
			AddRoute(() => new ResultsBulkTransportLogisticsStatusLog(), SimStreams.Nums.eBulkTransportLogisticsStatusLog);
			AddRoute(() => new ResultsBulkTransportOperationsDiary(), SimStreams.Nums.eBulkTransportOperationsDiary);
			AddRoute(() => new ResultsBulkTransportOperationsStatistics(), SimStreams.Nums.eBulkTransportOperations);
			AddRoute(() => new ResultsBulkTransportScheduleSummary(), SimStreams.Nums.eBulkTransportScheduleSummary);
			AddRoute(() => new ResultsBulkTransportSimultaneousUsage(), SimStreams.Nums.eBulkTransportSimultaneousUsage);
			AddRoute(() => new ResultsBulkTransportUtilizationStatistics(), SimStreams.Nums.eBulkTransportUtilization);
			AddRoute(() => new ResultsContractLosses(), SimStreams.Nums.eContractLosses);
			AddRoute(() => new ResultsContractLossesContributors(), SimStreams.Nums.eContractLossesContributors);
			AddRoute(() => new ResultsContractLossesMostCriticalContributors(), SimStreams.Nums.eContractLossesMostCriticalContributors);
			AddRoute(() => new ResultsCustomerFleet(), SimStreams.Nums.eCustomerFleetSummary);
			AddRoute(() => new ResultsDetailedCargoStatistics(), SimStreams.Nums.eDetailedCargoStats);
			AddRoute(() => new ResultsDistributionMaterialBalanceChecks(), SimStreams.Nums.eDistributionMaterialBalanceChecks);
			AddRoute(() => new ResultsDistributionMaterialBalanceTable(), SimStreams.Nums.eDistributionMaterialBalanceTable);
			AddRoute(() => new ResultsElementCategoryCriticality(), SimStreams.Nums.eElementCategoryCriticality);
			AddRoute(() => new ResultsEqualPriorityMix(), SimStreams.Nums.eEqualPriorityMix);
			AddRoute(() => new ResultsEqualPriorityStatistics(), SimStreams.Nums.eEqualPriorityStatistics);
			AddRoute(() => new ResultsEquipmentMaintenanceCostsPerGroup(), SimStreams.Nums.eGroupMaintCost);
			AddRoute(() => new ResultsFeedStreamReport(), SimStreams.Nums.eFeedStreamReport);
			AddRoute(() => new ResultsFlaringLog(), SimStreams.Nums.eFlaringLog);
			AddRoute(() => new ResultsGasBankData(), SimStreams.Nums.eGasBank);
			AddRoute(() => new ResultsGlobalMaterialBalanceChecks(), SimStreams.Nums.eGlobMaterialBalance);
			AddRoute(() => new ResultsGroupLifeCostCriticalityData(), SimStreams.Nums.eGroupLifeCost);
			AddRoute(() => new ResultsJobSummaryPerElement(), SimStreams.Nums.eJobSummaryPerElement);
			AddRoute(() => new ResultsKPI(), SimStreams.Nums.eKPI);
			AddRoute(() => new ResultsLevelOnePriority(), SimStreams.Nums.eLevelOnePriority);
			AddRoute(() => new ResultsLifeCycleEfficiency(), SimStreams.Nums.eLifeCycleEfficiency);
			AddRoute(() => new ResultsLoadingInterruptsSummary(), SimStreams.Nums.eLoadingInterrupts);
			AddRoute(() => new ResultsMaintWorkloadLocation(), SimStreams.Nums.eMaintWorkloadLocation);
			AddRoute(() => new ResultsMaintenanceCostEstimates(), SimStreams.Nums.eMaintenanceCostEstimates);
			AddRoute(() => new ResultsMaintenanceCostProfile(), SimStreams.Nums.eMaintCost);
			AddRoute(() => new ResultsMaintenanceWorkloadSummaryPerAsset(), SimStreams.Nums.eMaintPerAsset);
			AddRoute(() => new ResultsMaterialBalanceLog(), SimStreams.Nums.eMaterialBalanceLog);
			AddRoute(() => new ResultsMechanicalDowntimeStatistics(), SimStreams.Nums.eMechanicalDowntime);
			AddRoute(() => new ResultsMultiProductRevenueSummary(), SimStreams.Nums.eMultiProductRevenueSummary);
			AddRoute(() => new ResultsNightBerthing(), SimStreams.Nums.eNightBerthing);
			AddRoute(() => new ResultsNodeAvailabilityAndUtilizationLog(), SimStreams.Nums.eNodeAvailabilityAndUtilizationLog);
			AddRoute(() => new ResultsNodeLossTracking(), SimStreams.Nums.eNodeLossTracking);
			AddRoute(() => new ResultsNodeProductionRateDiary(), SimStreams.Nums.eLogNodeProdRateDiary);
			AddRoute(() => new ResultsNodesConnectivitySummary(), SimStreams.Nums.eNodesConnectivitySummary);
			AddRoute(() => new ResultsNormallyClosedNodeLog(), SimStreams.Nums.eNormallyClosedNodeLog);
			AddRoute(() => new ResultsOpCostEstimates(), SimStreams.Nums.eOpCostEstimates);
			AddRoute(() => new ResultsOperatingExpenditureData(), SimStreams.Nums.eOpex);
			AddRoute(() => new ResultsOpportunityMaintenance(), SimStreams.Nums.eOpportunityMaintenance);
			AddRoute(() => new ResultsOutage(), SimStreams.Nums.eOutageGlobalUtilization);
			AddRoute(() => new ResultsParallelBlockData(), SimStreams.Nums.eParallelBlockData);
			AddRoute(() => new ResultsPassiveRedundancy(), SimStreams.Nums.ePassiveRedundancy);
			AddRoute(() => new ResultsPlannedMaintenance(), SimStreams.Nums.ePlannedMaintenance);
			AddRoute(() => new ResultsPlantPerformanceProfile(), SimStreams.Nums.ePlantPerformanceProfile);
			AddRoute(() => new ResultsPlantPerformanceSummary(), SimStreams.Nums.ePlantPerformanceSummary);
			AddRoute(() => new ResultsRateManagementOperationsDiary(), SimStreams.Nums.eRateManagementOperationsDiary);
			AddRoute(() => new ResultsRateManagementOperationsLog(), SimStreams.Nums.eRateManagementOperationsLog);
			AddRoute(() => new ResultsRateManagementSummary(), SimStreams.Nums.eRateManagementSummary);
			AddRoute(() => new ResultsRevenueProfile(), SimStreams.Nums.eRevenueProf);
			AddRoute(() => new ResultsSalesStreamReport(), SimStreams.Nums.eSalesStreamReport);
			AddRoute(() => new ResultsScheduledEvents(), SimStreams.Nums.eScheduledEvents);
			AddRoute(() => new ResultsSegregatedLoad(), SimStreams.Nums.eSegregatedLoad);
			AddRoute(() => new ResultsShipActivitySummary(), SimStreams.Nums.eShipActivitySummary);
			AddRoute(() => new ResultsShuttleArrivalsSummary(), SimStreams.Nums.eShuttleArrivals);
			AddRoute(() => new ResultsShuttleExportSummary(), SimStreams.Nums.eShuttleExport);
			AddRoute(() => new ResultsShuttleTankerStatistics(), SimStreams.Nums.eShuttleTankerStatistics);
			AddRoute(() => new ResultsSparesConsumption(), SimStreams.Nums.eSparesConsumption);
			AddRoute(() => new ResultsStartUpTankActivityReport(), SimStreams.Nums.eStartUpTankActivityReport);
			AddRoute(() => new ResultsStartUpUtilizationReport(), SimStreams.Nums.eStartUpUtilizationReport);
			AddRoute(() => new ResultsStatusProfileLog(), SimStreams.Nums.eStatusProfileLog);
			AddRoute(() => new ResultsSubnetAvailabilityLog(), SimStreams.Nums.eSubnetAvailabilityLog);
			AddRoute(() => new ResultsSubnetLifecycleLog(), SimStreams.Nums.eSubnetLifecycleLog);
			AddRoute(() => new ResultsSubnetworkOutageSummary(), SimStreams.Nums.eSubnetworkOutageSummary);
			AddRoute(() => new ResultsSystemPerformance(), SimStreams.Nums.eSystemPerformance);
			AddRoute(() => new ResultsTankerOnLocationSummary(), SimStreams.Nums.eTankerOnLocation);
			AddRoute(() => new ResultsTankerShutdownSummary(), SimStreams.Nums.eTankShutdown);
			AddRoute(() => new ResultsTradeManhourStatistics(), SimStreams.Nums.eTradeManhourStatistics);
			AddRoute(() => new ResultsTransientFlow(), SimStreams.Nums.eTransientFlow);
			AddRoute(() => new ResultsUllage(), SimStreams.Nums.eUllage);
			AddRoute(() => new ResultsUnallocatedStreamReport(), SimStreams.Nums.eUnallocatedStreamReport);
			AddRoute(() => new ResultsVariableRateDemandProfiles(), SimStreams.Nums.eVariableRateSubnetworkDemandProfiles);
			AddRoute(() => new ResultsVariableRateNodeStatistics(), SimStreams.Nums.eVariableRateNodeStatistics);
		}

		/// <summary>
		/// Dictionary.Add throws on a stream already present, so listing one stream in two AddRoute
		/// calls makes the constructor fail.
		/// </summary>
		protected void AddRoute(Func<ResultsBase> create, params SimStreams.Nums[] streams)
		{
			// A single Route is shared by every stream in the list, so those streams end up with
			// one interpreter instance.
			Route route = new Route();
			route.Create = create;
			foreach (SimStreams.Nums nStream in streams)
			{
				m_routes.Add(nStream, route);
			}
		}

		#region Properties
		public OleDbConnection DBConnection { get { return m_dbConnection; } }
		public OleDbTransaction DBTransaction { get { return m_dbTransaction; } }
		public ResultsSummaryData SummaryDataTable { get; protected set; }
		public DocHierTypeCollection HierTypeCollection { get; protected set; }
		public DocHierTypeInformation HierTypeInformation { get; protected set; }
		public DocBranchData BranchData { get; protected set; }
		public DocModelDetails ModelDetails { get; protected set; }
		public AnimationCycleContainer AnimationData { get; protected set; }
		public DocFailureModeCodes FailureModeCodes { get; protected set; }
		public DocScheduledActivityCodes ScheduledActivityCodes { get; protected set; }
		public DocProductsData ProductsData { get; protected set; }
		public SystemConfigurationData SystemConfigurationData { get; protected set; }
		public DocLegacyFileOptions LegacyFileOptions { get; protected set; }
		public string Currency { get; protected set; } = "";
		public bool IsUpstreamModel { get; protected set; }
		/// <summary>
		/// Holds the current schema until OpenDatabase replaces it with the value from the system
		/// configuration.
		/// </summary>
		public int DatabaseSchemaNumber { get; protected set; } = kCurrentDatabaseSchemaNumber;

		/// <summary>
		/// The schema the interpreters write by default (RowNumber columns present).
		/// </summary>
		public const int kCurrentDatabaseSchemaNumber = 10;

		public int StartYear
		{
			// Reads ModelDetails, which receives the header-stream lines, so the value reflects
			// only the header lines seen so far.
			get { return ModelDetails.StartYear; }
		}
		#endregion

		/// <summary>
		/// Opens the results database, starts the transaction the results are written in and
		/// reads the model data. False (with the reason traced) when the database cannot be used.
		/// </summary>
		public bool OpenDatabase(string strDatabasePath)
		{
			try
			{
				// The {0} in the connection string is replaced by the database path.
				m_dbConnection = new OleDbConnection(string.Format(kstrConnectionString, strDatabasePath));
				m_dbConnection.Open();
				// The transaction must exist before the loads below, because with OLE DB a command
				// on a connection that has a local transaction has to be enlisted in it, and
				// ReadTable enlists in m_dbTransaction.
				m_dbTransaction = m_dbConnection.BeginTransaction();

				HierTypeCollection.LoadFromDatabase();
				HierTypeInformation.LoadFromDatabase();
				FailureModeCodes.LoadFromDatabase();
				ScheduledActivityCodes.LoadFromDatabase();
				// These three are created here rather than in the constructor, so they exist only
				// after an open has got this far.
				ProductsData = new DocProductsData(this);
				ProductsData.LoadFromDatabase();
				LegacyFileOptions = new DocLegacyFileOptions(this);
				LegacyFileOptions.LoadFromDatabase();
				SystemConfigurationData = new SystemConfigurationData(this);
				SystemConfigurationData.LoadFromDatabase();
				m_versionInfo.LoadFromDatabase();

				// Each local starts at the same value passed as the default, so it keeps that
				// value if the lookup leaves the ref argument unchanged.
				string strCurrency = "";
				int nUpstream = 0;
				int nSchema = kCurrentDatabaseSchemaNumber;
				SystemConfigurationData.GetDataValue(SystemConfigurationData.Key.eCurrency, 1, "", ref strCurrency);
				SystemConfigurationData.GetDataValue(SystemConfigurationData.Key.eUpstreamModel, 1, 0, ref nUpstream);
				SystemConfigurationData.GetDataValue(SystemConfigurationData.Key.eDatabaseSchemaNumber, 1, kCurrentDatabaseSchemaNumber, ref nSchema);
				Currency = strCurrency;
				// Any nonzero stored value counts as an upstream model.
				IsUpstreamModel = nUpstream != 0;
				DatabaseSchemaNumber = nSchema;
				return true;
			}
			catch (Exception e)
			{
				// The caller reads the reason from LastError; this path writes no trace and does
				// not roll back or close anything.
				LastError = string.Format("Cannot open the results database '{0}': {1}", strDatabasePath, e.Message);
				return false;
			}
		}

		/// <summary>
		/// Jet OLE DB provider string; the database path is substituted for {0}.
		/// </summary>
		public const string kstrConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0}";

		/// <summary>
		/// Why the database could not be opened.
		/// </summary>
		public string LastError { get; protected set; } = "";

		/// <summary>
		/// Runs a query in the results transaction and hands each row to readRow.
		/// </summary>
		public bool ReadTable(string strSelect, Action<OleDbDataReader> readRow)
		{
			try
			{
				// Enlisting in the results transaction lets the query see rows already written
				// earlier in this run; the using blocks dispose the reader and command even when
				// readRow throws.
				using (OleDbCommand command = new OleDbCommand(strSelect, m_dbConnection, m_dbTransaction))
				using (OleDbDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						// An exception from readRow ends the loop and makes the method return
						// false, but rows handled before it keep whatever readRow did with them.
						readRow(reader);
					}
				}
				return true;
			}
			catch (Exception e)
			{
				if (MainForm.GetTraceSwitch().TraceError)
				{
					Trace.WriteLine(e.Message + e.StackTrace);
				}
				return false;
			}
		}

		/// <summary>
		/// Splits an output line "NNNN:payload" into its stream and payload; false for a line
		/// without that prefix.
		/// </summary>
		public static bool GetStreamNum(string strLine, out SimStreams.Nums nStream, out string strPayload)
		{
			// The out values are set first because the early return must also assign them.
			nStream = SimStreams.Nums.eUnknown;
			strPayload = "";
			int nNumber;
			// For example, "0042:abc" gives stream 42 and payload "abc", while "42:abc" fails
			// because its fifth character is not a colon; the length test stops the index from
			// going past the end of a short line.
			if (strLine.Length < 5 || strLine[4] != ':' || !int.TryParse(strLine.Substring(0, 4), out nNumber))
			{
				return false;
			}
			// Any parsed number is cast, even one with no enum member; such a stream then finds no
			// route and its line is skipped.
			nStream = (SimStreams.Nums)nNumber;
			strPayload = strLine.Substring(5);
			return true;
		}

		/// <summary>
		/// Hands one output line to the interpreter of its stream; the header (section 96) gives
		/// the system life and start year. Lines of streams without an interpreter are skipped.
		/// </summary>
		public bool InterpretSimulatorDataLine(string strLine)
		{
			SimStreams.Nums nStream;
			string strPayload;
			Route route;
			Func<ResultsBase, string, bool> reader;
			if (!GetStreamNum(strLine, out nStream, out strPayload))
			{
				// A line without a stream prefix is the only case that returns false before any
				// interpreter is involved.
				return false;
			}
			// Header lines go straight to ModelDetails and are not timed or counted.
			if (nStream == SimStreams.Nums.eSpreadsheet)
			{
				ModelDetails.InterpretHeaderLine(strPayload);
				return true;
			}
			if (!m_routes.TryGetValue(nStream, out route))
			{
				// A stream with no route is ignored and still counts as success.
				return true;
			}
			if (route.Handler == null)
			{
				// Manager is set before the first line is handed over, so the interpreter can
				// reach the connection and model data from its very first line.
				route.Handler = route.Create();
				route.Handler.Manager = this;
				// Since Handler is set on the shared Route, the route enters this list only once
				// even when several of its streams arrive.
				m_activeRoutes.Add(route);
			}
			if (!m_streamTimes.ContainsKey(nStream))
			{
				m_streamTimes[nStream] = new Stopwatch();
			}
			m_streamTimes[nStream].Start();
			// Only the errors-and-warnings interpreter receives the full line with its prefix;
			// every other interpreter gets just the payload.
			bool bKeepPrefix = route.Handler is ResultsErrorsWarnings;
			bool bResult;
			try
			{
				if (m_readers.TryGetValue(nStream, out reader))
				{
					bResult = reader(route.Handler, strPayload);
				}
				else
				{
					// The stream number is passed so that an interpreter serving several streams
					// can tell which one the line came from.
					bResult = route.Handler.InterpretSimulatorDataLine(bKeepPrefix ? strLine : strPayload, (int)nStream);
				}
			}
			catch (Exception e)
			{
				// One bad line is reported and the conversion goes on with the next.
				Trace.WriteLine(string.Format("Stream {0}: {1}", (int)nStream, e.Message));
				// The stopwatch is still stopped and the line still counted below, because the
				// exception is caught here.
				bResult = false;
			}
			m_streamTimes[nStream].Stop();
			int nLines;
			// TryGetValue leaves nLines at 0 for a stream not yet counted, so its first line
			// records 1.
			m_streamLines.TryGetValue(nStream, out nLines);
			m_streamLines[nStream] = nLines + 1;
			return bResult;
		}

		/// <summary>
		/// The interpreter reading a stream, once a line of it has arrived.
		/// </summary>
		public ResultsBase GetHandler(SimStreams.Nums nStream)
		{
			Route route;
			// Null both for a stream with no route and for a routed stream whose interpreter has
			// not yet been created.
			return m_routes.TryGetValue(nStream, out route) ? route.Handler : null;
		}

		/// <summary>
		/// Lets every interpreter write what it has gathered, derives the element and subsystem
		/// criticality from the event criticality, stores the timings and component versions and
		/// commits the results.
		/// </summary>
		public void SimulatorFinishedCleanUp()
		{
			// Interpreters finish in the order of their first line; any that gathered data for
			// later writing store it now, inside the open transaction.
			foreach (Route route in m_activeRoutes)
			{
				route.Handler.SimulatorFinishedCleanUp();
			}

			ResultsEventCriticality eventCriticality = GetHandler(SimStreams.Nums.eEventCriticality) as ResultsEventCriticality;
			// Element and subsystem criticality are derived only when event-criticality lines
			// arrived, since otherwise the handler is null.
			if (eventCriticality != null)
			{
				ResultsElementCriticality elementCriticality = new ResultsElementCriticality();
				elementCriticality.Manager = this;
				elementCriticality.CalculateData(eventCriticality);
				// These derived calculators are disposed straight away and are not added to
				// m_activeRoutes.
				elementCriticality.Dispose();

				ResultsSubsystemCriticality subsystemCriticality = new ResultsSubsystemCriticality();
				subsystemCriticality.Manager = this;
				subsystemCriticality.CalculateData(eventCriticality);
				subsystemCriticality.Dispose();
			}

			foreach (KeyValuePair<SimStreams.Nums, Stopwatch> time in m_streamTimes)
			{
				// The m_streamLines lookup cannot miss, because every stream that has a stopwatch
				// was counted in the same call.
				m_diagnosticStorage.StoreStreamInfo((int)time.Key, (float)time.Value.Elapsed.TotalSeconds, m_streamLines[time.Key]);
			}
			m_diagnosticStorage.SaveToDatabase();
			m_versionInfo.SetDataGivenComponentPath(Assembly.GetExecutingAssembly().Location);

			// Nulling the transaction after the commit keeps Dispose from rolling back results
			// that are already committed.
			m_dbTransaction.Commit();
			m_dbTransaction = null;
		}

		/// <summary>
		/// A tag for a record whose item is not in the model: negative, so it never equals a model
		/// tag, and different each time.
		/// </summary>
		public int GetNextDummyTagNumber()
		{
			// Pre-decrement gives -1, then -2, and so on, so no two calls return the same tag.
			return --m_nLastDummyTag;
		}

		public void Dispose()
		{
			// Interpreters are disposed before the connection is closed, in the order they were
			// created.
			foreach (Route route in m_activeRoutes)
			{
				route.Handler.Dispose();
			}
			m_activeRoutes.Clear();
			SummaryDataTable.Dispose();
			if (m_dbConnection != null)
			{
				if (m_dbTransaction != null)
				{
					// A transaction still present here means SimulatorFinishedCleanUp did not
					// commit, so all results written in this run are discarded.
					m_dbTransaction.Rollback();
					m_dbTransaction = null;
				}
				m_dbConnection.Close();
				m_dbConnection = null;
			}
		}
	}
}

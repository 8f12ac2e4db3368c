// Stand-in for the results viewer component (CYLATRO.ResultsViewer), outside code that the host's
// results views site and whose objects the host keeps in handle slots; it is not part of this suite.
// Only the members the host's managed half (008/017) calls.
namespace CYLATRO.ResultsViewer
{
    // The viewer-side results the host keeps in gcroot handle slots (Module1 *Get/*Set/*Free,
    // *Root_*, AutoGcRootReset). The host only holds them, so they carry no members here.
    public class DocFlowData { }
    public class DocSpreadsheetReferences { }
    public class ResultsBlendConcentrations { }
    public class ResultsBlendingManagementOperationsLog { }
    public class ResultsBufferEfficiency { }
    public class ResultsBufferLevelManagementOperationsLog { }
    public class ResultsBufferStatistics { }
    public class ResultsBulkTransportLogisticsStatusLog { }
    public class ResultsBulkTransportUtilizationStatistics { }
    public class ResultsDistributionMaterialBalanceTable { }
    public class ResultsFlaringLog { }
    public class ResultsMaterialBalanceLog { }
    public class ResultsNodeProductionRateDiary { }
    public class ResultsNormallyClosedNodeLog { }
    public class ResultsPlantPerformanceSummary { }
    public class ResultsRateManagementOperationsLog { }
    public class ResultsSubnetAvailabilityLog { }
    public class ResultsVariableRateDemandProfiles { }
}

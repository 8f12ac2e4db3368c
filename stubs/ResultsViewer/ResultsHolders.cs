namespace CYLATRO.ResultsViewer
{
    // The viewer-side results the host keeps in gcroot handle slots (Module1 *Get/*Set/*Free,
    // *Root_*, AutoGcRootReset). The host only holds them, so they carry no members here.
    internal class DocFlowData { }
    internal class DocSpreadsheetReferences { }
    internal class ResultsBlendConcentrations { }
    internal class ResultsBlendingManagementOperationsLog { }
    internal class ResultsBufferEfficiency { }
    internal class ResultsBufferLevelManagementOperationsLog { }
    internal class ResultsBufferStatistics { }
    internal class ResultsBulkTransportLogisticsStatusLog { }
    internal class ResultsBulkTransportUtilizationStatistics { }
    internal class ResultsDistributionMaterialBalanceTable { }
    internal class ResultsFlaringLog { }
    internal class ResultsMaterialBalanceLog { }
    internal class ResultsNodeProductionRateDiary { }
    internal class ResultsNormallyClosedNodeLog { }
    internal class ResultsPlantPerformanceSummary { }
    internal class ResultsRateManagementOperationsLog { }
    internal class ResultsSubnetAvailabilityLog { }
    internal class ResultsVariableRateDemandProfiles { }
}

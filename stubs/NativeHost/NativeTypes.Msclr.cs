// Stand-in for the msclr gcroot, auto_gcroot and delegate_map holders (native slots holding a GCHandle),
// as the host program's managed half (008/017) uses them; the decompiler's short names stay. The
// native program is absent: each type is opaque, with a size or fields only where the code gives
// them (the code reaches every other field by byte offset).

namespace msclr
{
    public struct AutoController { }
    public struct AutoDocFlowData { }
    public struct AutoDocSpreadsheetReferences { }
    public struct AutoResultsBlendConcentrations { }
    public struct AutoResultsBlendingManagementOperationsLog { }
    public struct AutoResultsBufferEfficiency { }
    public struct AutoResultsBufferLevelManagementOperationsLog { }
    public struct AutoResultsBufferStatistics { }
    public struct AutoResultsBulkTransportLogisticsStatusLog { }
    public struct AutoResultsBulkTransportUtilizationStatistics { }
    public struct AutoResultsDistributionMaterialBalanceTable { }
    public struct AutoResultsFlaringLog { }
    public struct AutoResultsMaterialBalanceLog { }
    public struct AutoResultsNodeProductionRateDiary { }
    public struct AutoResultsNormallyClosedNodeLog { }
    public struct AutoResultsPlantPerformanceSummary { }
    public struct AutoResultsRateManagementOperationsLog { }
    public struct AutoResultsSubnetAvailabilityLog { }
    public struct AutoResultsVariableRateDemandProfiles { }
    public struct BufferEfficiencyAutoRoot { }
    public struct ControllerAutoRoot { }
    public struct MaterialBalanceTableAutoRoot { }
    public struct PlantPerformanceSummaryAutoRoot { }
    public struct TransportUtilizationAutoRoot { }
}

namespace msclr.delegate_map.@internal
{
    public struct CDeliveryScheduleView_delegate_map_t_type { }
    public struct CEquipmentGridView_delegate_map_t_type { }
    public struct IconPanelProxyDelegateMap { }
    public struct ju { }
    public struct jy { }
    public struct OnResultsViewerRequestEventHandler_delegate_type { }
    public struct OnSelectedActivityChangedEventHandler_delegate_type { }
    public struct OnSelectedTableChangedEventHandler_delegate_type { }
    public struct ParallelBlockGridViewProxyFactory { }
    public struct ToolboxProxyDelegateMap { }
}

// Stand-in for the native classes, structs and enums of the host program, MFC, Win32 and the CRT,
// as the host program's managed half (008/017) uses them; the decompiler's short names stay. The
// native program is absent: each type is opaque, with a size or fields only where the code gives
// them (the code reaches every other field by byte offset).
using System.Runtime.InteropServices;

public struct __List_base { }
public struct __POSITION { }
public struct _Controller { }
public struct _DataNodeList { }
public struct _DelegateProxyHandle { }
public struct _DescriptiveDataNodeArray { }
public struct _DocFlowData { }
public struct _DocSpreadsheetReferences { }
public struct _FrameworkElement { }
[StructLayout(LayoutKind.Sequential, Size = 16)] public struct _GUID { }
public struct _List { }
public struct _ResultsBlendConcentrations { }
public struct _ResultsBlendingManagementOperationsLog { }
public struct _ResultsBufferEfficiency { }
public struct _ResultsBufferLevelManagementOperationsLog { }
public struct _ResultsBufferStatistics { }
public struct _ResultsBulkTransportLogisticsStatusLog { }
public struct _ResultsBulkTransportUtilizationStatistics { }
public struct _ResultsDistributionMaterialBalanceTable { }
public struct _ResultsFlaringLog { }
public struct _ResultsMaterialBalanceLog { }
public struct _ResultsNodeProductionRateDiary { }
public struct _ResultsNormallyClosedNodeLog { }
public struct _ResultsPlantPerformanceSummary { }
public struct _ResultsRateManagementOperationsLog { }
public struct _ResultsSubnetAvailabilityLog { }
public struct _ResultsVariableRateDemandProfiles { }
public struct _RTL_CRITICAL_SECTION { }
/// <summary>
/// The Win32 SYSTEMTIME holds eight WORD fields, from wYear through wMilliseconds, in 16 bytes.
/// This empty stub struct carries none of them.
/// </summary>
public struct _SYSTEMTIME { }
public struct _TagArrayBase { }
public struct _UtilizationResultIdentifierArray { }
public struct AFX_MSGMAP { }
public struct DocSpreadsheetReferencesRoot { }
public struct BufferStatisticsRoot { }
public struct NodeProductionRateDiaryRoot { }
public struct VariableRateDemandProfilesRoot { }
public struct MaterialBalanceLogRoot { }
public struct SubnetAvailabilityLogRoot { }
public struct NormallyClosedNodeLogRoot { }
public struct RateManagementOperationsLogRoot { }
public struct BlendingManagementOperationsLogRoot { }
public struct FlaringLogRoot { }
public struct BlendConcentrationsRoot { }
public struct BufferLevelManagementOperationsLogRoot { }
public struct BulkTransportLogisticsStatusLogRoot { }
public struct DocFlowDataRoot { }
public struct aw { }
public struct BufferEfficiencyRoot { }
public struct CAnchorDlg { }
public struct CAnimatedReplay { }
public struct CAnimatedReplayManagedProxy { }
public struct CAnimationControlPanel_II { }
public struct CAnimationReplayStopwatch { }
public struct CAnimationScratchpad { }
public struct CAnimationSummaryPanel { }
public struct CAppFrame { }
public struct CArchive { }
public struct CArrayOfHierListViewOptions { }
public struct CAssignmentPtrArray { }
public struct CAtomTable { }
public struct CBasePane { }
public struct CBuffer { }
public struct CBufferLogicArray { }
public struct CCapacityTable { }
public struct CCapacityValue { }
public struct CCargoAcceptancePolicy { }
public struct CCargoAcceptancePolicyArray { }
public struct CCargoAcceptancePolicyCollection { }
public struct CCheckListBox { }
public struct CCmdUI { }
public struct CCommandParameterPtrArray { }
public struct CCondElement { }
public struct CCondElementTagMap
{
    public struct CAssoc { }
    public struct CPair { }
}
public struct CConditionalGridView_proxy_map_t_type { }
public struct CControlCreationInfo
{
    public enum HandleKind { }
}
public struct CControlCreationInfoEx { }
public struct CCoreDoc { }
public struct CCoreView { }
public struct CCreateContext { }
public struct CCriticalSection { }
public struct CDataExchange { }
public struct CDC { }
public struct CDeliveryScheduleView_CAutoDeliveryScheduleCtrl { }
public struct CDeliveryScheduleView_proxy_map_t_type { }
public struct CDescriptiveDataAttribute { }
public struct CDescriptiveDataAttributeArray { }
public struct CDescriptiveDataNode { }
public struct CDescriptiveDataNodeArray { }
public struct CDFTablDictEntry { }
public struct CDiagnosticLog { }
public struct CDialog { }
public struct CDistance { }
public struct CDistributionBase { }
public struct CDistributionDisplay { }
public struct CDistributionTable { }
public struct CDocFrame
{
    public enum ViewType
    {
        ResultsViewer_Bar = 7,
        ResultsViewer_Time = 8,
        ResultsView = 9,
    }
}
public struct CDockablePane { }
public struct CDockSite { }
public struct CDocument { }
public struct CDocumentXML { }
public struct CDWordArray { }
public struct CElement { }
public struct CEmbeddedGUID { }
public struct CEquipmentGridCtrl { }
public struct CEquipmentGridView_proxy_map_t_type { }
public struct CExpAttribBase { }
[StructLayout(LayoutKind.Sequential, Size = 12)] public struct CExpAttribCString { }
[StructLayout(LayoutKind.Sequential, Size = 16)] public struct CExpAttribDouble { }
[StructLayout(LayoutKind.Sequential, Size = 12)] public struct CExpAttribInt { }
public struct CFactorDatesArgs { }
public struct CFlowComponent { }
public struct CFlowStreamArray { }
public struct CFlowStreamState { }
public struct CFlowStreamStateArray { }
public struct CGcHandle { }
public struct CHelpEnabledDlg { }
public struct CHierObject { }
public struct CIntArray { }
public struct CIntElemArray { }
public struct CLatLongPos { }
public struct CListBox { }
public struct CMapStringToPtr
{
    public struct CAssoc { }
    public struct CPair { }
}
public struct CMapViewWnd { }
public struct CMapWordToPtr
{
    public struct CNode { }
}
public struct CMenu { }
public struct CMFCRestoredTabInfo { }
public struct CModelViewManager
{
    public enum ModelViewType
    {
        StaggerView = 9,
    }
}
public struct CNullableValue { }
public struct co { }
public struct CObArray { }
public struct CObject { }
public struct CObList { }
public struct COleControlSite { }
public struct COleDataObject { }
public struct COleDateTime
{
    /// <summary>
    /// ATL's COleDateTime::DateTimeStatus names the states valid, invalid and null. This stub enum
    /// names no value, so a status can only come from a cast.
    /// </summary>
    public enum DateTimeStatus { }
}
public struct COleDateTimeArray { }
public struct COleDateTimeSpan { }
public struct COleDispatchDriver { }
public struct COLEScrollView { }
public struct COLETransferPackage
{
    public enum PackageLevel
    {
        PackageLevel_1 = 1,
        // 008 names the same level pl0
        pl0 = PackageLevel_1,
    }
}
public struct COleVariant { }
public struct ConditionalGridDelegateMap { }
public struct ConditionalGridDelegateRoot { }
public struct ControllerRoot { }
public struct cp
{
    public struct CAssoc { }
}
public struct CPane { }
public struct CPaneDivider { }
public struct CPaneFrameWnd { }
public struct CPBUnit
{
    public enum UnitMode { }
}
public struct CPlannedRenewalItem { }
public struct CPlannedRenewalItemTagMap
{
    public struct CAssoc { }
    public struct CPair { }
}
public struct CPlex { }
/// <summary>
/// MFC's CPoint carries the x and y LONGs of POINT. This empty stub carries neither.
/// </summary>
public struct CPoint { }
public struct CPresentationIcon { }
public struct CPresentationIconArray_Idl { }
public struct CPtrArray { }
public struct CRailQuickFixRoot { }
public struct CRateProbPair { }
public struct CRBDDoc { }
/// <summary>
/// MFC's CRect holds the left, top, right and bottom LONGs of RECT, 16 bytes in all. This empty
/// stub holds no coordinates.
/// </summary>
public struct CRect { }
public struct CRefineryProjDoc { }
public struct CRefinerySubNetwork { }
public struct CRefineryTransport { }
public struct CRefineryTransportRoot { }
public struct CRuntimeClass { }
public struct cs { }
public struct CSafeGcHandle { }
public struct CSchedElement { }
public struct CSerObjList { }
public struct CSetSimClockDialog { }
public struct CSimulatorRunOptions { }
/// <summary>
/// MFC's CSize carries the cx and cy LONGs of SIZE. This empty stub carries neither.
/// </summary>
public struct CSize { }
public struct CSortedStringCollection { }
public struct CSpeed { }
public struct CStaggerAndAlignPolicy
{
    public struct CStatus { }
}
public struct CStaggerAndAlignStatusArray { }
public struct CStateGroup { }
public struct CStatusArray { }
public struct CString { }
public struct CStringArray { }
public struct CStringKeyMap
{
    public struct CAssoc { }
}
public struct CStringList
{
    public struct CNode { }
}
public struct CSubNetwork
{
    public struct ConPathNode { }
}
public struct CSubNetworkNormallyClosedData { }
public struct CSubNetworkTagMap
{
    public struct CAssoc { }
    public struct CPair { }
}
public struct CSummingSubnetwork { }
public struct CTagArray { }
public struct CTagArrayBase { }
public struct CTagDesc { }
public struct CTaggedObject { }
public struct CTagMap { }
public struct CTaroApp { }
public struct CTaroUpstreamData { }
public struct CThemedCloseButton { }
public struct CTime { }
[StructLayout(LayoutKind.Sequential, Size = 872)] public struct CToolBoxDialogBar { }
public struct CToolBoxIconSelectionPanel { }
public struct CTrailProjDoc { }
public struct CTrainOperatorCategories { }
public struct CTransient
{
    public struct TranStatusValue { }
}
public struct CTransientTime { }
public struct CTriggerInfo { }
public struct CTriggerPropertyPageSolo { }
public struct CTriggerSet { }
public struct CTriggerSetArray { }
public struct CTriggerTargetDlg
{
    public enum TriggerType { }
}
public struct CUIntArray { }
public struct cv { }
public struct CView { }
public struct CWaitCursor { }
public struct CWinApp { }
public struct CWinFormsView_CControlSite_Site { }
public struct CWinFormsView_CControlSiteWrapper { }
public struct CWinFormsView_ControlHandle { }
public struct CWinFormsView_TypeHandle { }
public struct CWnd { }
public struct CWndAnchor { }
public struct CWndAnchorCollection { }
public struct CWndAnchorItem { }
[StructLayout(LayoutKind.Sequential, Size = 396)] public struct CWPFView { }
public struct CXMLDescriptiveDataTranslator { }
public struct CXMLTagArray { }
public enum DistributionKind { }
public enum DistributionTypeEnum
{
    Constant,
    Discrete,
    Uniform,
    Weibull,
    Gamma,
    Normal,
    Triangular,
    LogNormal,
    Exponential,
}
public enum DistUnitsEnum
{
    Meters,
}
public enum FlowStreamPhysicalPhase { }
public struct FrameworkElementRoot { }
public struct HBRUSH__ { }
public struct HICON__ { }
public struct hs { }
public struct ht { }
public struct hu { }
public struct hv { }
public struct hw { }
public struct HWND__ { }
public struct HwndSourceHandle { }
public struct hx { }
public struct IconPanelProxyDelegateHandle { }
public struct IconSelectionControlHost { }
public struct ik { }
public struct il { }
public struct im { }
public struct jo { }
public struct jx { }
public struct kf { }
public struct li { }
public struct lk { }
public struct lm { }
public struct ln { }
public struct ls { }
public struct lt { }
public struct lw { }
public struct MaterialBalanceTableRoot { }
public struct nk { }
public struct nl { }
public struct nm { }
public struct no { }
public struct np { }
public struct ParallelBlockGridDelegateMap { }
public struct ParallelBlockGridDelegateRoot { }
public struct PlantPerformanceSummaryRoot { }
public struct ProductFlow { }
public struct ra
{
    public struct CNode { }
}
public struct ResourceGridDelegateMap { }
public struct ResourceGridDelegateRoot { }
public struct ResultsViewerProxyRoot { }
public struct ri { }
public struct SelectedActivityChangedProxyRoot { }
public struct SelectedTableChangedProxyRoot { }
public enum SpeedUnitsEnum
{
    MetersPerSecond,
}
public enum STATECHANGE
{
    // 008 passes default(STATECHANGE) where 017 passes BEGIN
    BEGIN = 0,
    END,
}
public struct sv { }
/// <summary>The Win32 MSG as far as PreTranslateMessage reads it (message, wParam, lParam).</summary>
[StructLayout(LayoutKind.Sequential)] public unsafe struct tagMSG
{
    /// <summary>
    /// The Win32 MSG goes on after lParam with the time and pt fields. In a 64-bit process its
    /// wParam and lParam are also 64 bits wide. This stub stops at lParam and keeps both 32-bit, so
    /// it matches only the first four fields of a MSG in a 32-bit process.
    /// </summary>
    public HWND__* hwnd;
    public uint message;
    public uint wParam;
    public int lParam;
}
public struct tagNMHDR { }
/// <summary>
/// Win32 RECT holds the left, top, right and bottom LONGs. This stub struct is empty.
/// </summary>
public struct tagRECT { }
public struct tagStringValuePair { }
public struct tagUtilizationResultIdentifier { }
public struct tagVARIANT { }
public struct tc
{
    public struct CAssoc { }
    public struct CPair { }
}
public struct ToolBoxControlHost { }
public struct ToolboxProxyDelegateHandle { }
public struct TRANSPORTSTATEENTRYtag { }
public struct TransportUtilizationRoot { }
public struct TypeHandle { }
public struct ua { }
public struct ui { }
public struct uu { }
public struct ux { }
public enum VarRateDistributionKind { }
public struct vg { }
public struct ViewCollectionRoot { }
public struct WinFormsControlRoot { }
namespace ScalarTime
{
    public struct CTime { }
    public enum TimeUnitsEnum
    {
        Hours,
    }
}

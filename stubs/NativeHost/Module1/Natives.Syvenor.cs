// Stand-in for the native functions of the host program that 008's managed code calls: MFC, the
// CRT, Win32 and the program's own C++ code (the 3-letter names are the decompiler's). They are
// declared as imports of the absent native module, with the signatures their call sites give;
// there are no bodies, so each call fails (DllNotFoundException) where the native program is missing.
// This file is part of <Module> (class Module1) and is compiled into Syvenor.
using System.Runtime.InteropServices;

#pragma warning disable 0649

internal unsafe partial class Module1
{
    /// <summary>The absent native half of this mixed module.</summary>
    internal const string NativeModule = "Syvenor.Native";

    // Native globals of the module.
    internal static uint abj;
    internal static int afi;
    internal static HBRUSH__* aoy;

    // Native functions whose address the code takes.
    [DllImport(NativeModule)] internal static extern void bzm(void* p1);
    [DllImport(NativeModule)] internal static extern void bzr();
    [DllImport(NativeModule)] internal static extern void CParallelBlockGridViewDelete(void* p1);

    [DllImport(NativeModule)] internal static extern void @delete(void* p1);
    [DllImport(NativeModule)] internal static extern void* AfxGetModuleState();
    [DllImport(NativeModule)] internal static extern void AfxThrowArchiveException(int p1, void* p2);
    [DllImport(NativeModule)] internal static extern void AfxThrowArchiveException(int p1, int p2);
    [DllImport(NativeModule)] internal static extern void AfxThrowMemoryException();
    [DllImport(NativeModule)] internal static extern void AfxThrowOleException(int p1);
    [DllImport(NativeModule)] internal static extern uint ArchiveRead(CArchive* p1, void* p2, uint p3);
    [DllImport(NativeModule)] internal static extern uint ArchiveReadCount(CArchive* p1);
    [DllImport(NativeModule)] internal static extern void ArchiveWrite(CArchive* p1, void* p2, uint p3);
    [DllImport(NativeModule)] internal static extern void ArchiveWriteCount(CArchive* p1, uint p2);
    [DllImport(NativeModule)] internal static extern void COleDataObjectRelease(COleDataObject* p1);
    [DllImport(NativeModule)] internal static extern CParallelBlockGridView* CParallelBlockGridViewConstruct(CParallelBlockGridView* p1);
    [DllImport(NativeModule)] internal static extern CRuntimeClass* CParallelBlockGridViewGetThisClass();
    [DllImport(NativeModule)] internal static extern AFX_MSGMAP* CParallelBlockGridViewGetThisMessageMap();
    [DllImport(NativeModule)] internal static extern int CStringCompare(ATL.CStringW* p1, char* p2);
    [DllImport(NativeModule)] internal static extern void DescriptiveDataNodeArraySetSize(_DescriptiveDataNodeArray* p1, int p2, int p3);
    [DllImport(NativeModule)] internal static extern void DescriptiveDataNodeAssign(CDescriptiveDataNode* p1, CDescriptiveDataNode* p2);
    /// <summary>
    /// In user32, GetClientRect returns a BOOL that is zero on failure, leaving the rectangle
    /// unfilled; this declaration returns nothing, so callers cannot see that failure.
    /// </summary>
    [DllImport("user32.dll")] internal static extern void GetClientRect(HWND__* p1, tagRECT* p2);
    /// <summary>
    /// Like GetClientRect above, user32's GetWindowRect reports failure through a BOOL result that
    /// this void declaration drops.
    /// </summary>
    [DllImport("user32.dll")] internal static extern void GetWindowRect(HWND__* p1, tagRECT* p2);
    /// <summary>
    /// In user32, KillTimer takes a window handle and a pointer-sized timer id and returns a BOOL;
    /// here the id is a 32-bit uint and the result is dropped, which matches user32 only in a
    /// 32-bit process.
    /// </summary>
    [DllImport("user32.dll")] internal static extern void KillTimer(void* p1, uint p2);
    [DllImport(NativeModule)] internal static extern __POSITION* ObListAddTail(CObList* p1, void* p2);
    [DllImport(NativeModule)] internal static extern void ObListDestruct(CObList* p1);
    [DllImport(NativeModule)] internal static extern void ObListRemoveAll(CObList* p1);
    [DllImport(NativeModule)] internal static extern void PlexFreeDataChain(CPlex* p1);
    /// <summary>
    /// In user32, PostMessageW takes an HWND plus a pointer-sized WPARAM and LPARAM; the int and
    /// uint parameters here have those widths only in a 32-bit process.
    /// </summary>
    [DllImport("user32.dll")] internal static extern int PostMessageW(int p1, uint p2, uint p3, int p4);
    /// <summary>
    /// The same holds for SendMessageW, whose LRESULT result is also pointer-sized in user32 but
    /// declared int here.
    /// </summary>
    [DllImport("user32.dll")] internal static extern int SendMessageW(int p1, uint p2, uint p3, int p4);
    /// <summary>
    /// Only the window handle is pointer-typed in this overload; WPARAM, LPARAM and the result are
    /// still 32-bit, as in the int overload above.
    /// </summary>
    [DllImport("user32.dll")] internal static extern int SendMessageW(HWND__* p1, uint p2, uint p3, int p4);
    [DllImport(NativeModule)] internal static extern void TagArrayCopy(_TagArrayBase* p1, _TagArrayBase* p2);
    [DllImport(NativeModule)] internal static extern void UtilizationResultIdentifierArraySetSize(_UtilizationResultIdentifierArray* p1, int p2, int p3);
    /// <summary>
    /// In oleaut32, VariantClear returns an HRESULT that reports failure; declared void here, that
    /// result is lost and the caller cannot tell whether the variant was cleared.
    /// </summary>
    [DllImport("oleaut32.dll")] internal static extern void VariantClear(tagVARIANT* p1);
    [DllImport(NativeModule)] internal static extern void ccw(CAnimatedReplay* p1);
    [DllImport(NativeModule)] internal static extern void cdd(CAnimatedReplay* p1, bool p2);
    [DllImport(NativeModule)] internal static extern void cde(CAnimatedReplay* p1);
    [DllImport(NativeModule)] internal static extern AFX_MSGMAP* CAnimationControlPanel_II_GetThisMessageMap();
    [DllImport(NativeModule)] internal static extern void cek(int p1, STATECHANGE p2);
    [DllImport(NativeModule)] internal static extern void ceo(int p1);
    [DllImport(NativeModule)] internal static extern void cez(CAnimationControlPanel_II* p1);
    [DllImport(NativeModule)] internal static extern AFX_MSGMAP* CThemedCloseButton_GetThisMessageMap();
    [DllImport(NativeModule)] internal static extern AFX_MSGMAP* CAnimationSummaryPanel_GetThisMessageMap();
    [DllImport(NativeModule)] internal static extern void cga(CAnimationSummaryPanel* p1);
    [DllImport(NativeModule)] internal static extern void cgb(CAnimationSummaryPanel* p1, CSubNetwork* p2);
    [DllImport(NativeModule)] internal static extern void cgy(cs* p1);
    [DllImport(NativeModule)] internal static extern void chs(co* p1, int p2, int p3);
    [DllImport(NativeModule)] internal static extern void chu(cv* p1, int p2, int p3);
    [DllImport(NativeModule)] internal static extern void PFTreeView_OnActivateFrame(uint p1, int p2);
    [DllImport(NativeModule)] internal static extern void PFTreeView_OnSelectedObject(uint p1, CHierObject* p2, uint p3);
    [DllImport(NativeModule)] internal static extern void CStringKeyMap_RemoveAll(cp* p1);
    [DllImport(NativeModule)] internal static extern CResourceGridView* CResourceGridView_Construct(CResourceGridView* p1);
    [DllImport(NativeModule)] internal static extern AFX_MSGMAP* CResourceGridView_GetThisMessageMap();
    [DllImport(NativeModule)] internal static extern void ResourceTreeView_OnActivateFrame(uint p1, int p2);
    [DllImport(NativeModule)] internal static extern void ResourceTreeView_OnSelectedObject(uint p1, CHierObject* p2, uint p3);
    [DllImport(NativeModule)] internal static extern CConditionalGridView* CConditionalGridView_Construct(CConditionalGridView* p1);
    [DllImport(NativeModule)] internal static extern AFX_MSGMAP* CConditionalGridView_GetThisMessageMap();
    [DllImport(NativeModule)] internal static extern void CETreeView_OnActivateFrame(uint p1, int p2);
    [DllImport(NativeModule)] internal static extern void CETreeView_OnSelectedObject(uint p1, CHierObject* p2, uint p3);
    [DllImport(NativeModule)] internal static extern CDeliveryScheduleView* CDeliveryScheduleView_CDeliveryScheduleView(CDeliveryScheduleView* p1);
    [DllImport(NativeModule)] internal static extern void RefreshView(uint p1);
    [DllImport(NativeModule)] internal static extern CEquipmentGridView* CEquipmentGridView_CEquipmentGridView(CEquipmentGridView* p1);
    [DllImport(NativeModule)] internal static extern AFX_MSGMAP* CEquipmentGridView_GetThisMessageMap();
    [DllImport(NativeModule)] internal static extern void FMTreeView_OnActivateFrame(uint p1, int p2);
    [DllImport(NativeModule)] internal static extern void FMTreeView_OnSelectedObject(uint p1, CHierObject* p2, uint p3);
    [DllImport(NativeModule)] internal static extern CFlowGridView* CFlowGridView_Construct(CFlowGridView* p1);
    [DllImport(NativeModule)] internal static extern AFX_MSGMAP* CFlowGridView_GetThisMessageMap();
    [DllImport(NativeModule)] internal static extern void CFlowGridView_OnActivateFrame(uint p1, int p2);
    [DllImport(NativeModule)] internal static extern void CFlowGridView_DisplayNetworkInfo(CFlowGridView* p1, bool p2);
    [DllImport(NativeModule)] internal static extern void CFlowGridView_OnManageSolver(CFlowGridView* p1, int p2);
    [DllImport(NativeModule)] internal static extern CResultsViewerView* CResultsViewerView_Construct(CResultsViewerView* p1);
    [DllImport(NativeModule)] internal static extern AFX_MSGMAP* CResultsViewerView_GetThisMessageMap();
    [DllImport(NativeModule)] internal static extern void CResultsViewerView_RefreshSettings(uint p1);
    [DllImport(NativeModule)] internal static extern CScheduledGridView* CScheduledGridView_Construct(CScheduledGridView* p1);
    [DllImport(NativeModule)] internal static extern AFX_MSGMAP* CScheduledGridView_GetThisMessageMap();
    [DllImport(NativeModule)] internal static extern void CScheduledGridView_OnActivateFrame(uint p1, int p2);
    [DllImport(NativeModule)] internal static extern void CScheduledGridView_OnSelectedObject(uint p1, CScheduledGridView.ViewType p2, CHierObject* p3, uint p4);
    [DllImport(NativeModule)] internal static extern CToolBoxDialogBar* CToolBoxDialogBar_Construct(CToolBoxDialogBar* p1);
    [DllImport(NativeModule)] internal static extern AFX_MSGMAP* CToolBoxDialogBar_GetThisMessageMap();
    [DllImport(NativeModule)] internal static extern AFX_MSGMAP* CToolBoxIconSelectionPanel_GetThisMessageMap();
    [DllImport(NativeModule)] internal static extern CRuntimeClass* GetViewRuntimeClass();
    [DllImport(NativeModule)] internal static extern CWPFView* CWPFView_Construct(CWPFView* p1, CCreateContext* p2);
    [DllImport(NativeModule)] internal static extern AFX_MSGMAP* CWPFView_GetThisMessageMap();
    [DllImport(NativeModule)] internal static extern void CString_Destruct(ATL.aw* p1);
    [DllImport(NativeModule)] internal static extern uint CArchive_ReadHuge(CArchive* p1, void* p2, uint p3);
    [DllImport(NativeModule)] internal static extern void CArchive_WriteHuge(CArchive* p1, void* p2, uint p3);
    [DllImport(NativeModule)] internal static extern uint dra(CArchive* p1);
    [DllImport(NativeModule)] internal static extern void drb(CArchive* p1, uint p2);
    [DllImport(NativeModule)] internal static extern uint CWnd_GetStyle(CWnd* p1);
    [DllImport(NativeModule)] internal static extern void CWnd_EnableWindow(CWnd* p1, int p2);
    [DllImport(NativeModule)] internal static extern HBRUSH__* CWnd_OnCtlColor(CWnd* p1, CDC* p2, CWnd* p3, uint p4);
    [DllImport(NativeModule)] internal static extern void CWnd_Default(CWnd* p1);
    [DllImport(NativeModule)] internal static extern void drt(CWnd* p1);
    [DllImport(NativeModule)] internal static extern void CDocument_UpdateAllViews(int p1, uint p2, uint p3, int p4);
    [DllImport(NativeModule)] internal static extern void CListBox_Destruct(CListBox* p1);
    [DllImport(NativeModule)] internal static extern void dst(CStringArray* p1, int p2, ATL.aw* p3);
    [DllImport(NativeModule)] internal static extern void dsy(CDWordArray* p1, int p2, uint p3);
    [DllImport(NativeModule)] internal static extern CRuntimeClass* dtd();
    [DllImport(NativeModule)] internal static extern int CDialog_PreTranslateMessage(CDialog* p1, tagMSG* p2);
    [DllImport(NativeModule)] internal static extern CRuntimeClass* CHelpEnabledDlg_GetThisClass();
    [DllImport(NativeModule)] internal static extern void CAnchorDlg_Destruct(CAnchorDlg* p1);
    [DllImport(NativeModule)] internal static extern void CAnchorDlg_OnSize(CAnchorDlg* p1, uint p2, int p3, int p4);
    [DllImport(NativeModule)] internal static extern void duc(CDC* p1, int p2);
    [DllImport(NativeModule)] internal static extern void dui(CWndAnchorCollection* p1, int p2);
    [DllImport(NativeModule)] internal static extern int dul(CDescriptiveDataAttributeArray* p1, char* p2, CDescriptiveDataAttribute* p3);
    [DllImport(NativeModule)] internal static extern void CHelpEnabledDlg_DoDataExchange(CHelpEnabledDlg* p1, CDataExchange* p2);
    [DllImport(NativeModule)] internal static extern void COleVariant_Assign(COleVariant* p1, void* p2);
    [DllImport(NativeModule)] internal static extern CRuntimeClass* dvo();
    [DllImport(NativeModule)] internal static extern void CCheckListBox_SetCheck(CCheckListBox* p1, int p2, int p3);
    [DllImport(NativeModule)] internal static extern void CWinApp_BeginWaitCursor(CWinApp* p1);
    [DllImport(NativeModule)] internal static extern uint dzl(CDescriptiveDataAttribute* p1);
    [DllImport(NativeModule)] internal static extern void CObArray_RemoveAll(CObArray* p1);
    [DllImport(NativeModule)] internal static extern void CDistributionDisplay_Destruct(CDistributionDisplay* p1);
    [DllImport(NativeModule)] internal static extern bool eak(CTagArray* p1, uint p2);
    [DllImport(NativeModule)] internal static extern void eal(CTagArray* p1, uint p2);
    [DllImport(NativeModule)] internal static extern CRuntimeClass* ebc();
    [DllImport(NativeModule)] internal static extern void CWinFormsView_OnInitialUpdate(Microsoft.VisualC.MFC.CWinFormsView* p1);
    [DllImport(NativeModule)] internal static extern int CWinFormsView_PreTranslateMessage(Microsoft.VisualC.MFC.CWinFormsView* p1, tagMSG* p2);
    [DllImport(NativeModule)] internal static extern bool CTransientTime_operator_eq(CTransientTime* p1, CTransientTime* p2);
    [DllImport(NativeModule)] internal static extern int CProjTaroApp_IsMasterProject(CWinApp* p1);
    [DllImport(NativeModule)] internal static extern int CDockablePane_PreTranslateMessage(CDockablePane* p1, tagMSG* p2);
    [DllImport(NativeModule)] internal static extern CRuntimeClass* efa();
    [DllImport(NativeModule)] internal static extern int CWnd_Create(CWnd* p1, char* p2, char* p3, uint p4, tagRECT* p5, CWnd* p6, uint p7, CCreateContext* p8);
    [DllImport(NativeModule)] internal static extern int efp(CWnd* p1, tagMSG* p2);
    [DllImport(NativeModule)] internal static extern CRuntimeClass* efr();
}

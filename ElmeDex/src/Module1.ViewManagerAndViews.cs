/*
 * Reads and writes fields of native MFC-style objects through fixed byte offsets, and connects the
 * native flow-grid, results-viewer and scheduled-grid views to their managed WinForms and grid
 * controls. A view manager holds one pointer slot per view, and most of its methods read a slot,
 * skip the work when that slot is null, and forward selection, activation or refresh requests to
 * the view. Managed delegates and collections are reached from native memory through GCHandle
 * slots: a *_Constructor helper must create the handle before any Assign or read, and the matching
 * *_Destructor frees it. The results viewer's OnInitialUpdate builds the controller that later
 * RefreshView, SetDisplayCalendarFormat and PublishUpload calls use. Indexed array accessors check
 * the index against the stored count and throw through AfxThrowInvalidArgException when it is out
 * of range.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using FlowGrid;

internal static partial class Module1
{
    /// <summary>
    /// Casts the managed element held in the root slot 376 bytes into the view to the flow grid
    /// control. CScheduledGridView_GetScheduledGrid reads the same offset for its own control type.
    /// A null element passes through as null, but an element of another type makes the cast throw.
    /// </summary>
    public static unsafe FlowGridCtrl GetFlowGrid(CFlowGridView* pCtrlView) {
        return (FlowGridCtrl)GetFrameworkElementRoot((FrameworkElementRoot*)((byte*)pCtrlView + 376));
    }

    /// <summary>
    /// Returns the raw int at offset 40 with no range check, so callers must handle any value
    /// stored there.
    /// </summary>
    public static unsafe int TaroRunOptions_GetCalcMethod(CSimulatorRunOptions* pThis) {
        return *(int*)((byte*)pThis + 40);
    }

    /// <summary>
    /// Writes 1 unconditionally; no path in this helper sets the field back to another value.
    /// </summary>
    public static unsafe void TaroRunOptions_SetSolverSteadyState(CSimulatorRunOptions* pThis) {
        *(int*)((byte*)pThis + 148) = 1;
    }

    /// <summary>
    /// Returns the double at offset 1424 as stored, with no conversion or validation.
    /// </summary>
    public static unsafe double TaroDoc_GetPollutionAveragingStartTimeInMinutes(CRBDDoc* pThis) {
        return *(double*)((byte*)pThis + 1424);
    }

    /// <summary>
    /// The count is read at offset 16 and the buffer pointer at offset 12, and each element is 64
    /// bytes. For example, nIndex 3 with a count of 5 returns buffer + 192, while nIndex 5 or -1
    /// throws. The returned pointer aims into the array's own buffer, so it stays valid only until
    /// the array is resized or freed.
    /// </summary>
    public static unsafe CFlowStreamState* GetAt(CFlowStreamArray* pThis, int nIndex) {
        if (nIndex >= 0 && nIndex < *(int*)((byte*)pThis + 16)) {
            return (CFlowStreamState*)(*(byte**)((byte*)pThis + 12) + nIndex * 64);
        }
        // The null return after this call only satisfies the signature; callers receive no pointer
        // on this path.
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Returns the address of the array embedded 8 bytes into the upstream data, so changes made
    /// through it alter that object directly.
    /// </summary>
    public static unsafe CFlowStreamArray* Downstream(CTaroUpstreamData* pThis) {
        return (CFlowStreamArray*)((byte*)pThis + 8);
    }

    /// <summary>
    /// Sets the single flag byte at offset 3253 to 1; nothing in this helper clears it.
    /// </summary>
    public static unsafe void Recm_HasIndicatedFandDComponents(CRefineryProjDoc* pThis) {
        *(sbyte*)((byte*)pThis + 3253) = 1;
    }

    /// <summary>
    /// The int is cast to the enum without checking, so a stored value with no named member still
    /// comes back as that number.
    /// </summary>
    public static unsafe VarRateDistributionKind GetDistributionKind(CRefinerySubNetwork* pThis) {
        return (VarRateDistributionKind)(*(int*)((byte*)pThis + 824));
    }

    /// <summary>
    /// Allocates 512 bytes and runs the view constructor in place. The finally block frees the raw
    /// storage only when the constructor throws; on success the view owns that memory.
    /// </summary>
    public static unsafe CObject* CFlowGridView_CreateObject() {
        CFlowGridView* pNewView = (CFlowGridView*)@new(512u);
        bool bConstructed = false;
        CFlowGridView* pResult;
        try {
            // A null allocation skips the constructor and gives a null result. The flag is still
            // set in that case, so nothing is freed.
            pResult = pNewView != null ? CFlowGridView_Construct(pNewView) : null;
            bConstructed = true;
        } finally {
            // Reached only when the constructor threw: the storage is released through
            // OperatorDelete and the exception keeps propagating to the caller.
            if (!bConstructed) {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&OperatorDelete), (void*)pNewView);
            }
        }
        return (CObject*)pResult;
    }

    /// <summary>
    /// Returns the runtime class from GetViewRuntimeClass, the same call
    /// ScheduledGridView_GetThisClass makes.
    /// </summary>
    public static unsafe CRuntimeClass* CFlowGridView_GetThisClass() {
        return GetViewRuntimeClass();
    }

    public static unsafe AFX_MSGMAP* CFlowGridView_GetMessageMap(CFlowGridView* pThis) {
        return CFlowGridView_GetThisMessageMap();
    }

    /// <summary>
    /// Both message parameters are ignored. The solver dialog is opened with -1, and 0 is returned
    /// as the message result.
    /// </summary>
    public static unsafe int CFlowGridView_OnManageModels(CFlowGridView* pThis, uint wParam, int lParam) {
        CFlowGridView_OnManageSolver(pThis, -1);
        return 0;
    }

    /// <summary>
    /// Passes false to CFlowGridView_DisplayNetworkInfo. CModelViewManager_RefreshFlowView reaches
    /// the flow view through this helper.
    /// </summary>
    public static unsafe void ShowNetworkInfo(CFlowGridView* pThis) {
        CFlowGridView_DisplayNetworkInfo(pThis, false);
    }

    /// <summary>
    /// Maps exactly two reference values to small indices and everything else to 0. For example,
    /// 0x0080FFFF gives 1, 0x005050FF gives 2, and any other value gives 0. The view pointer is not
    /// used.
    /// </summary>
    public static unsafe int LookupIndex(CFlowGridView* pThis, uint cref) {
        int nIndex = 0;
        if (cref == 0x0080FFFFu) {
            nIndex = 1;
        } else if (cref == 0x005050FFu) {
            nIndex = 2;
        }

        return nIndex;
    }

    /// <summary>
    /// Returns 0 when the view has no flow grid control; otherwise it returns the grid's selected
    /// table ID converted from int to uint.
    /// </summary>
    public static unsafe uint GetCurrentTableID(CFlowGridView* pThis) {
        int nTableID = 0;
        FlowGridCtrl pEditControl = GetFlowGrid(pThis);
        if (pEditControl != null) {
            nTableID = pEditControl.GetSelectedTableID();
        }
        return (uint)nTableID;
    }

    /// <summary>
    /// Always reports control type 13 for this view. CScheduledGridView_GetCtrlType instead reports
    /// 10 or 11 depending on its mode.
    /// </summary>
    public static unsafe uint CFlowGridView_GetCtrlType(CFlowGridView* pThis) {
        return 13u;
    }

    /// <summary>
    /// Compares str1 with the character buffer of str2 and returns true for any nonzero comparison
    /// result, so only identical contents compare as equal.
    /// </summary>
    public static unsafe bool CString_NotEqual(ATL.CStringW* str1, ATL.CStringW* str2) {
        return CString_Compare(str1, CSimpleString_GetString((ATL.CSimpleStringW*)str2)) != 0;
    }

    /// <summary>
    /// Creates the managed proxy for the native view at most once and stores it in the GCHandle
    /// slot 4 bytes into the delegate map. Every later call returns that same proxy, so handlers
    /// built from it all share one target object.
    /// </summary>
    public static unsafe CFlowGridView.delegate_proxy_type OnSelectedTableChangedEventHandler(
        msclr.delegate_map.@internal.OnSelectedTableChangedEventHandler_delegate_type* lhs, CFlowGridView* pNativeTarget) {
        SelectedTableChangedProxyRoot* pProxyRoot = (SelectedTableChangedProxyRoot*)((byte*)lhs + 4);

        // The slot's handle must already exist, created by
        // OnSelectedTableChangedEventHandler_Constructor; this check only asks whether it has a
        // target yet.
        if (OnSelectedTableChangedEventHandler_op_implicit(pProxyRoot) == null) {
            OnSelectedTableChangedEventHandler_Assign(pProxyRoot, new CFlowGridView.delegate_proxy_type(pNativeTarget));
        }

        return OnSelectedTableChangedEventHandler_op_implicit(pProxyRoot);
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    public static unsafe SelectedTableChangedProxyRoot* 
	OnSelectedTableChangedEventHandler_Constructor(SelectedTableChangedProxyRoot* pThis) {
        // Allocates a normal GCHandle with no target and stores its IntPtr in the first pointer of
        // the root. Assign, op_implicit and op_MemberSelection all decode this pointer, so this
        // must run first.
        IntPtr gchPointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(void**)pThis = gchPointer.ToPointer();
        return pThis;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    public static unsafe void OnSelectedTableChangedEventHandler_Destructor(
        SelectedTableChangedProxyRoot* pThis) {
        // Frees the handle and nulls the slot. After this, any further read or Assign through
        // GCHandle.FromIntPtr on the zero pointer throws InvalidOperationException.
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));

        gch.Free();
        *(void**)pThis = null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    public static unsafe SelectedTableChangedProxyRoot* 
	OnSelectedTableChangedEventHandler_Assign(
        SelectedTableChangedProxyRoot* pThis, 
		CFlowGridView.delegate_proxy_type proxyDelegate) {
        // Replaces the handle's target. This keeps the delegate reachable for the garbage
        // collector until it is replaced or the handle is freed.
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));
        gch.Target = proxyDelegate;
        return pThis;
    }

    [SecuritySafeCritical]
    public static unsafe CFlowGridView.delegate_proxy_type OnSelectedTableChangedEventHandler_op_implicit(
	   SelectedTableChangedProxyRoot* pThis) {
        // Reads the handle's target and casts it back to the proxy type; it yields null until
        // Assign has been called.
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));
        return (CFlowGridView.delegate_proxy_type)gch.Target;
    }

    [SecuritySafeCritical]
    public static unsafe CFlowGridView.delegate_proxy_type op_MemberSelection(
        SelectedTableChangedProxyRoot* pThis) {
        // Same lookup as op_implicit, used where the slot is dereferenced for member access.
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));
        return (CFlowGridView.delegate_proxy_type)gch.Target;
    }

    public static unsafe void CCommandParameterPtrArray_RemoveAll(
        CCommandParameterPtrArray* pThis) {

        // Shrinks the array to zero elements. A grow-by of -1 leaves the array's existing growth
        // setting unchanged.
        CCommandParameterPtrArray_SetSize(pThis, 0, -1);
    }

    public static unsafe int CUIntArray_IsEmpty(CUIntArray* pThis) {
        // Returns 1 when the count at offset 8 is zero and 0 otherwise, as an int flag rather than
        // a bool.
        return *(int*)((byte*)pThis + 8) == 0 ? 1 : 0;
    }

    /// <summary>
    /// The count is at offset 8 and the buffer at offset 4, with 4-byte elements. For example,
    /// index 2 returns buffer + 8. CUIntArray_ElementAt performs the same check and arithmetic, and
    /// both return a writable pointer into the buffer.
    /// </summary>
    public static unsafe uint* CUIntArray_GetAt(CUIntArray* pThis, int nIndex) {
        if (nIndex >= 0 && nIndex < *(int*)((byte*)pThis + 8)) {
            return (uint*)(*(byte**)((byte*)pThis + 4) + nIndex * 4);
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Returns the pseudo-position -1, meaning before the first entry, when the count at offset 12
    /// is nonzero, and a null position for an empty map so that iteration ends at once.
    /// </summary>
    public static unsafe __POSITION* CStringKeyMap_GetStartPosition(CStringKeyMap* pThis) {
        int nPosition = 0;
        if (*(int*)((byte*)pThis + 12) != 0) {
            nPosition = -1;
        }
        return (__POSITION*)nPosition;
    }

    /// <summary>
    /// Uses the same 64-byte stride as the other GetAt, but reads the count at offset 8 and the
    /// buffer at offset 4, the layout the other indexed arrays here also use.
    /// </summary>
    public static unsafe CFlowStreamState* GetAt(CFlowStreamStateArray* pThis, int nIndex) {
        if (nIndex >= 0 && nIndex < *(int*)((byte*)pThis + 8)) {
            return (CFlowStreamState*)(*(byte**)((byte*)pThis + 4) + nIndex * 64);
        }
        AfxThrowInvalidArgException();
        return null;
    }

    public static unsafe uint* CUIntArray_ElementAt(CUIntArray* pThis, int nIndex) {
        if (nIndex >= 0 && nIndex < *(int*)((byte*)pThis + 8)) {
            return (uint*)(*(byte**)((byte*)pThis + 4) + nIndex * 4);
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Destroys the key string stored at the start of the association, then pushes the association
    /// onto the free list at offset 16 by linking it through its own field at offset 8. The count
    /// at offset 12 is decremented; when it reaches zero the whole map is cleared through
    /// RemoveAll. For example, freeing the last of 1 entries leaves a count of 0 and triggers
    /// RemoveAll.
    /// </summary>
    public static unsafe void CStringKeyMap_FreeAssoc(CStringKeyMap* pThis, CStringKeyMap.CAssoc* pAssoc) {
        CString_Destruct((ATL.CStringW*)pAssoc);
        *(CStringKeyMap.CAssoc**)((byte*)pAssoc + 8) = *(CStringKeyMap.CAssoc**)((byte*)pThis + 16);
        *(CStringKeyMap.CAssoc**)((byte*)pThis + 16) = pAssoc;
        *(int*)((byte*)pThis + 12) -= 1;
        if (*(int*)((byte*)pThis + 12) == 0) {
            CStringKeyMap_RemoveAll(pThis);
        }
    }

    /// <summary>
    /// Forwards only to COleDispatchDriver_InvokeHelper with no further arguments.
    /// </summary>
    public static unsafe void COleDispatchDriver_CreateDispatch(COleDispatchDriver* pThis) {
        COleDispatchDriver_InvokeHelper(pThis);
    }

    /// <summary>
    /// This and the following typed Assign helpers all copy the dispatch reference through
    /// CopyDispatch and return the left operand, so assignments can be chained.
    /// </summary>
    public static unsafe PP.Presentation* Presentation_Assign(PP.Presentation* a, PP.Presentation* dispatchSrc) {
        CopyDispatch((COleDispatchDriver*)a, (COleDispatchDriver*)dispatchSrc);
        return a;
    }

    public static unsafe PP.Presentations* Presentations_Assign(PP.Presentations* a, PP.Presentations* dispatchSrc) {
        CopyDispatch((COleDispatchDriver*)a, (COleDispatchDriver*)dispatchSrc);
        return a;
    }

    public static unsafe PP.Application* PresentationApplication_Assign(PP.Application* a, PP.Application* dispatchSrc) {
        CopyDispatch((COleDispatchDriver*)a, (COleDispatchDriver*)dispatchSrc);
        return a;
    }

    public static unsafe PP.SlideShowSettings* SlideShowSettings_Assign(PP.SlideShowSettings* a, PP.SlideShowSettings* dispatchSrc) {
        CopyDispatch((COleDispatchDriver*)a, (COleDispatchDriver*)dispatchSrc);
        return a;
    }

    public static unsafe FLG.Page* Page_Assign(FLG.Page* a, FLG.Page* dispatchSrc) {
        CopyDispatch((COleDispatchDriver*)a, (COleDispatchDriver*)dispatchSrc);
        return a;
    }

    public static unsafe FLG.Document* Document_Assign(FLG.Document* a, FLG.Document* dispatchSrc) {
        CopyDispatch((COleDispatchDriver*)a, (COleDispatchDriver*)dispatchSrc);
        return a;
    }

    public static unsafe FLG.Application* FlowchartApplication_Assign(FLG.Application* a, FLG.Application* dispatchSrc) {
        CopyDispatch((COleDispatchDriver*)a, (COleDispatchDriver*)dispatchSrc);
        return a;
    }

    public static unsafe FLG.DrawObject* DrawObject_Assign(FLG.DrawObject* a, FLG.DrawObject* dispatchSrc) {
        CopyDispatch((COleDispatchDriver*)a, (COleDispatchDriver*)dispatchSrc);
        return a;
    }

    /// <summary>
    /// Returns the raw calendar-format flag, which OnInitialUpdate and SetDisplayCalendarFormat
    /// store as an int.
    /// </summary>
    public static unsafe int CResultsViewerView_CalendarViewActive(CResultsViewerView* pThis) {
        return *(int*)((byte*)pThis + 252);
    }

    /// <summary>
    /// The tree always comes from slot 20, and nViewType chooses the view slot. For example, 8 and
    /// 9 both use slot 44, and 1 uses slot 48 only when the application reports a master project;
    /// otherwise it falls through to the default slot 24, as does any unlisted type. The result is
    /// 1 only when both pointers are non-null.
    /// </summary>
    public static unsafe int CModelViewManager_GetResultsViewer(CModelViewManager* pThis, CView** pTree, CView** pView, 
        int nViewType) {
        *pTree = *(CView**)((byte*)pThis + 20);
        if (0 == nViewType) {
            *pView = *(CView**)((byte*)pThis + 8);
        } else if (4 == nViewType) {
            *pView = *(CView**)((byte*)pThis + 12);
        } else if (6 == nViewType) {
            *pView = *(CView**)((byte*)pThis + 36);
        } else if (7 == nViewType) {
            *pView = *(CView**)((byte*)pThis + 40);
        } else if (8 == nViewType || 9 == nViewType) {
            *pView = *(CView**)((byte*)pThis + 44);
        } else if (10 == nViewType) {
            *pView = *(CView**)((byte*)pThis + 56);
        } else if (11 == nViewType) {
            *pView = *(CView**)((byte*)pThis + 60);
        } else if (1 == nViewType && CProjTaroApp_IsMasterProject(GetTheApp()) != 0) {
            *pView = *(CView**)((byte*)pThis + 48);
        } else {
            *pView = *(CView**)((byte*)pThis + 24);
        }
        return *pTree != null && *pView != null ? 1 : 0;
    }

    /// <summary>
    /// The tree comes from slot 16. Type 12 uses slot 64, and type 5 uses slot 32 only when that
    /// slot is filled, otherwise falling back to slot 8 like every other type. The result is 1 only
    /// when both outputs are non-null.
    /// </summary>
    public static unsafe int CModelViewManager_GetNetworkOverview(CModelViewManager* pThis, CView** pTree, CView** pView, 
        int nViewType) {
        *pTree = *(CView**)((byte*)pThis + 16);
        if (12 == nViewType) {
            *pView = *(CView**)((byte*)pThis + 64);
        } else if (5 == nViewType && *(CView**)((byte*)pThis + 32) != null) {
            *pView = *(CView**)((byte*)pThis + 32);
        } else {
            *pView = *(CView**)((byte*)pThis + 8);
        }
        return *pTree != null && *pView != null ? 1 : 0;
    }

    /// <summary>
    /// Uses fixed slots 20 and 28 and ignores any view type; the result is 1 only when both are
    /// set.
    /// </summary>
    public static unsafe int CModelViewManager_GetResourceTreeView(CModelViewManager* pThis, CView** pTree, CView** pView) {
        *pTree = *(CView**)((byte*)pThis + 20);
        *pView = *(CView**)((byte*)pThis + 28);
        return *pTree != null && *pView != null ? 1 : 0;
    }

    /// <summary>
    /// Refreshes the view in slot 36 if present; a null slot makes this a no-op.
    /// </summary>
    public static unsafe void CModelViewManager_Update_Global(CModelViewManager* pThis) {
        CView* pResultsViewerView = *(CView**)((byte*)pThis + 36);
        if (pResultsViewerView != null) {
            RefreshView(pResultsViewerView);
        }
    }

    /// <summary>
    /// Forwards to the view in slot 40 only when both that view and pRoot are non-null, so a
    /// missing root silently selects nothing.
    /// </summary>
    public static unsafe void CModelViewManager_SelectInFMTreeView(CModelViewManager* pThis, CHierObject* pRoot, uint tagSelectFM) {
        CView* pNetworkTreeView = *(CView**)((byte*)pThis + 40);
        if (pNetworkTreeView != null && pRoot != null) {
            FMTreeView_OnSelectedObject(pNetworkTreeView, pRoot, tagSelectFM);
        }
    }

    /// <summary>
    /// Uses the same slot 40 as SelectInFMTreeView and passes bActivate through unchanged.
    /// </summary>
    public static unsafe void CModelViewManager_OnActivateFMView(CModelViewManager* pThis, int bActivate) {
        CView* pNetworkTreeView = *(CView**)((byte*)pThis + 40);
        if (pNetworkTreeView != null) {
            FMTreeView_OnActivateFrame(pNetworkTreeView, bActivate);
        }
    }

    /// <summary>
    /// Any view type other than StaggerView maps to the scheduling mode, so only StaggerView
    /// changes the mode passed to the grid.
    /// </summary>
    public static unsafe void CModelViewManager_SelectInSATreeView(CModelViewManager* pThis, CModelViewManager.ModelViewType viewType, CHierObject* pRoot, uint tagSelectSA) {
        CScheduledGridView.ViewType saViewType = CScheduledGridView.ViewType.SchedulingView;
        if (CModelViewManager.ModelViewType.StaggerView == viewType) {
            saViewType = CScheduledGridView.ViewType.StaggerView;
        }
        // Slot 44 holds the scheduled grid view. GetResultsViewer also returns this slot for view
        // types 8 and 9.
        CScheduledGridView* pScheduledTreeView = *(CScheduledGridView**)((byte*)pThis + 44);

        if (pScheduledTreeView != null && pRoot != null) {
            CScheduledGridView_OnSelectedObject(pScheduledTreeView, saViewType, pRoot, tagSelectSA);
        }
    }

    public static unsafe void CModelViewManager_OnActivateSAView(CModelViewManager* pThis, int bActivate) {
        CScheduledGridView* pScheduledTreeView = *(CScheduledGridView**)((byte*)pThis + 44);
        if (pScheduledTreeView != null) {
            CScheduledGridView_OnActivateFrame(pScheduledTreeView, bActivate);
        }
    }

    /// <summary>
    /// Slot 56 is also what GetResultsViewer returns for view type 10.
    /// </summary>
    public static unsafe void CModelViewManager_SelectInCETreeView(CModelViewManager* pThis, CHierObject* pRoot, uint tagSelectCE) {
        CView* pEquipmentTreeView = *(CView**)((byte*)pThis + 56);
        if (pEquipmentTreeView != null && pRoot != null) {
            CETreeView_OnSelectedObject(pEquipmentTreeView, pRoot, tagSelectCE);
        }
    }

    public static unsafe void CModelViewManager_OnActivateCEView(CModelViewManager* pThis, int bActivate) {
        CView* pEquipmentTreeView = *(CView**)((byte*)pThis + 56);
        if (pEquipmentTreeView != null) {
            CETreeView_OnActivateFrame(pEquipmentTreeView, bActivate);
        }
    }

    /// <summary>
    /// Slot 60 is also what GetResultsViewer returns for view type 11.
    /// </summary>
    public static unsafe void CModelViewManager_SelectInPFTreeView(CModelViewManager* pThis, CHierObject* pRoot, uint tagSelectCE) {
        CView* pParallelBlockTreeView = *(CView**)((byte*)pThis + 60);
        if (pParallelBlockTreeView != null && pRoot != null) {
            PFTreeView_OnSelectedObject(pParallelBlockTreeView, pRoot, tagSelectCE);
        }
    }

    public static unsafe void CModelViewManager_OnActivatePFView(CModelViewManager* pThis, int bActivate) {
        CView* pParallelBlockTreeView = *(CView**)((byte*)pThis + 60);
        if (pParallelBlockTreeView != null) {
            PFTreeView_OnActivateFrame(pParallelBlockTreeView, bActivate);
        }
    }

    /// <summary>
    /// Slot 64 is also what GetNetworkOverview returns for view type 12.
    /// </summary>
    public static unsafe void CModelViewManager_SelectInResourceTreeView(CModelViewManager* pThis, CHierObject* pRoot, uint tagSelectResource) {
        CView* pResourceTreeView = *(CView**)((byte*)pThis + 64);
        if (pResourceTreeView != null && pRoot != null) {
            ResourceTreeView_OnSelectedObject(pResourceTreeView, pRoot, tagSelectResource);
        }
    }

    public static unsafe void CModelViewManager_OnActivateResourceView(CModelViewManager* pThis, int bActivate) {
        CView* pResourceTreeView = *(CView**)((byte*)pThis + 64);
        if (pResourceTreeView != null) {
            ResourceTreeView_OnActivateFrame(pResourceTreeView, bActivate);
        }
    }

    /// <summary>
    /// Slot 48 holds the flow view, the same slot GetResultsViewer returns for view type 1 in a
    /// master project.
    /// </summary>
    public static unsafe void CModelViewManager_RefreshFlowView(CModelViewManager* pThis) {
        CFlowGridView* pFlowView = *(CFlowGridView**)((byte*)pThis + 48);
        if (pFlowView != null) {
            ShowNetworkInfo(pFlowView);
        }
    }

    public static unsafe void CModelViewManager_OnActivateFlowView(CModelViewManager* pThis, int bActivate) {
        CFlowGridView* pFlowView = *(CFlowGridView**)((byte*)pThis + 48);
        if (pFlowView != null) {
            CFlowGridView_OnActivateFrame(pFlowView, bActivate);
        }
    }

    /// <summary>
    /// Returns 0 both when no flow view is registered and when the view's grid is missing.
    /// </summary>
    public static unsafe uint CModelViewManager_GetFlowViewTableID(CModelViewManager* pThis) {
        int nTableID = 0;
        CFlowGridView* pFlowView = *(CFlowGridView**)((byte*)pThis + 48);
        if (pFlowView != null) {
            nTableID = (int)GetCurrentTableID(pFlowView);
        }
        return (uint)nTableID;
    }

    /// <summary>
    /// The view type is passed on so the delivery schedule view can switch its displayed chart, as
    /// CResultsViewerView_RefreshView does.
    /// </summary>
    public static unsafe void CModelViewManager_SelectInDeliveryScheduleView(CModelViewManager* pThis, CDocFrame.ViewType viewType) {
        CResultsViewerView* pDeliveryScheduleView = *(CResultsViewerView**)((byte*)pThis + 52);
        if (pDeliveryScheduleView != null) {
            CResultsViewerView_RefreshView(pDeliveryScheduleView, viewType);
        }
    }

    /// <summary>
    /// Triggers the controller's file publish on the delivery schedule view in slot 52.
    /// </summary>
    public static unsafe void CModelViewManager_UpdateSettingsForDeliveryScheduleView(CModelViewManager* pThis) {
        CResultsViewerView* pDeliveryScheduleView = *(CResultsViewerView**)((byte*)pThis + 52);
        if (pDeliveryScheduleView != null) {
            CResultsViewerView_PublishUpload(pDeliveryScheduleView);
        }
    }

    public static unsafe void CModelViewManager_RefreshSettingsInDeliveryScheduleView(CModelViewManager* pThis) {
        CResultsViewerView* pDeliveryScheduleView = *(CResultsViewerView**)((byte*)pThis + 52);
        if (pDeliveryScheduleView != null) {
            CResultsViewerView_RefreshSettings(pDeliveryScheduleView);
        }
    }

    /// <summary>
    /// Only clears slot 52; the view object itself is not released here. Afterwards every
    /// delivery-schedule helper in this manager does nothing.
    /// </summary>
    public static unsafe void CModelViewManager_RemoveDeliveryScheduleView(CModelViewManager* pThis) {
        *(CResultsViewerView**)((byte*)pThis + 52) = null;
    }

    public static unsafe void CModelViewManager_SetDeliveryScheduleDisplayFormat(CModelViewManager* pThis, int bDisplayCalendarFormat) {
        CResultsViewerView* pDeliveryScheduleView = *(CResultsViewerView**)((byte*)pThis + 52);
        if (pDeliveryScheduleView != null) {
            CResultsViewerView_SetDisplayCalendarFormat(pDeliveryScheduleView, bDisplayCalendarFormat);
        }
    }

    /// <summary>
    /// Returns the window handle stored 32 bytes into the window object, or null for a null object.
    /// The send and post helpers below read the same field without a null check, so their pThis
    /// must be non-null.
    /// </summary>
    public static unsafe HWND__* CWnd_GetSafeHwnd(CWnd* pObject) {
        return pObject != null ? *(HWND__**)((byte*)pObject + 32) : null;
    }

    public static unsafe int CWnd_SendMessage(CWnd* pThis, uint message, uint wParam, int lParam) {
        // SendMessageW runs the target window's handler before returning and passes back its
        // result.
        return SendMessageW(*(HWND__**)((byte*)pThis + 32), message, wParam, lParam);
    }

    public static unsafe int CWnd_SendMessage_Global(CWnd* pThis, uint message, uint wParam, int lParam) {
        return SendMessageW(*(HWND__**)((byte*)pThis + 32), message, wParam, lParam);
    }

    public static unsafe int CWnd_PostMessage_Global(CWnd* pThis, uint message, uint wParam, int lParam) {
        // PostMessageW queues the message and returns at once with a nonzero value on success, so
        // the handler runs later on the window's thread.
        return PostMessageW(*(HWND__**)((byte*)pThis + 32), message, wParam, lParam);
    }

    /// <summary>
    /// Same allocate-then-construct pattern as CFlowGridView_CreateObject, with storage freed only if the
    /// constructor throws.
    /// </summary>
    public static unsafe CObject* CResultsViewerView_CreateObject() {
        // The size here is 276 bytes, and the constructor is CResultsViewerView_Construct;
        // otherwise the cleanup follows the same rule.
        CResultsViewerView* pNewView = (CResultsViewerView*)@new(276u);
        bool bConstructed = false;
        CResultsViewerView* pResult;
        try {
            pResult = pNewView != null ? CResultsViewerView_Construct(pNewView) : null;
            bConstructed = true;
        } finally {
            if (!bConstructed) {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&OperatorDelete), (void*)pNewView);
            }
        }
        return (CObject*)pResult;
    }

    public static unsafe CRuntimeClass* CResultsViewerView_GetThisClass() {
        return CResultsViewerView_GetRuntimeClass();
    }

    /// <summary>
    /// Does nothing; no dialog data is exchanged for this view.
    /// </summary>
    public static unsafe void CResultsViewerView_DoDataExchange(CResultsViewerView* pThis, CDataExchange* pDX) {
    }

    public static unsafe AFX_MSGMAP* CResultsViewerView_GetMessageMap(CResultsViewerView* pThis) {
        return CResultsViewerView_GetThisMessageMap();
    }

    public static unsafe uint CResultsViewerView_GetLastActiveTime(CResultsViewerView* pThis) {
        // Reuses the generic window last-active time and converts it to uint.
        return (uint)CWnd_GetLastActiveTime((CWnd*)pThis);
    }

    /// <summary>
    /// Base initialization runs first. If a control site exists at offset 236, its WinForms control
    /// is cast to a ViewCollection; a control of another type makes the cast throw, and a missing
    /// site leaves null. Only a non-null collection gets a controller, so the later helpers that
    /// call the controller depend on this branch having run.
    /// </summary>
    public static unsafe void CResultsViewerView_OnInitialUpdate(CResultsViewerView* pThis) {
        CWinFormsView_OnInitialUpdate((Microsoft.VisualC.MFC.CWinFormsView*)pThis);
        Control pControl;
        Microsoft.VisualC.MFC.CWinFormsControlSite* pm_controlSite = *(Microsoft.VisualC.MFC.CWinFormsControlSite**)((byte*)pThis + 236);
        pControl = null;
        if (pm_controlSite != null) {
            pControl = CWinFormsControlSite_get_WinformsControl(pm_controlSite);
        }
        ViewCollectionRoot* pm_resultsViewCollection = (ViewCollectionRoot*)((byte*)pThis + 260);
        // Stores the collection in the GCHandle slot at offset 260. That slot must already have
        // been created by ViewCollectionPtr_Constructor.
        ViewCollectionPtr_Assign(pm_resultsViewCollection, (CYLATRO.ResultsViewer.ViewCollection)pControl);
        if (null != ViewCollectionPtr_op_implicit(pm_resultsViewCollection)) {
            CYLATRO.ResultsViewer.Controller newViewController = new CYLATRO.ResultsViewer.Controller(
                ViewCollectionPtr_op_implicit(pm_resultsViewCollection), (CYLATRO.ResultsViewer.MainForm)null);
            ControllerRoot* pm_controller = (ControllerRoot*)((byte*)pThis + 264);
            // Places the new controller in the auto-handle at offset 264. RefreshView,
            // SetDisplayCalendarFormat and PublishUpload all read the controller back from this
            // slot.
            ResetControllerHandle((msclr.AutoController*)pm_controller, newViewController);
            IntPtr pNativeWindow = new IntPtr(*(void**)((byte*)pThis + 32));
            // Gives the controller the native window handle from offset 32, the same field
            // CWnd_GetSafeHwnd reads.
            GetControllerRoot(pm_controller).Win32Hwnd = pNativeWindow;
            CYLATRO.ResultsViewer.Controller controller = GetControllerRoot(pm_controller);
            *(int*)((byte*)pThis + 252) = controller.IsDisplayingCalendarFormat() ? 1 : 0;
            // Starts on the Bar view. The false argument differs from RefreshView, which passes
            // true.
            GetControllerRoot(pm_controller).SetDisplayedView(CYLATRO.ResultsViewer.Controller.ViewType.Bar, false);
            CYLATRO.ResultsViewer.Controller eventController = GetControllerRoot(pm_controller);
            msclr.delegate_map.@internal.OnResultsViewerRequestEventHandler_delegate_type* pDelegateMap =
                (msclr.delegate_map.@internal.OnResultsViewerRequestEventHandler_delegate_type*)((byte*)pThis + 268);
            // Both handlers come from the one proxy lazily created in the delegate map at offset
            // 268, so the second call reuses the proxy built by the first.
            eventController.PaneHeaderTextUpdatedEvent += new CYLATRO.ResultsViewer.Controller.PaneHeaderTextUpdatedEventHandler(
                OnResultsViewerRequestEventHandler(pDelegateMap, pThis).OnPaneHeaderTextUpdated);
            GetControllerRoot(pm_controller).ResultsViewerRequestEvent += new CYLATRO.ResultsViewer.Controller.ResultsViewerRequestEventHandler(
                OnResultsViewerRequestEventHandler(pDelegateMap, pThis).OnResultsViewerRequest);
            *(int*)((byte*)pThis + 256) = 1;
            // Calls UpdateAllViews on the document at offset 116 with a null sender, so no view is
            // excluded, and hint 1071. This view's own OnUpdate ignores every hint.
            CDocument_UpdateAllViews(*(CDocument**)((byte*)pThis + 116), null, 1071, null);
        }
    }

    public static unsafe int CResultsViewerView_PreTranslateMessage(CResultsViewerView* pThis, tagMSG* pMsg) {
        return CWinFormsView_PreTranslateMessage((Microsoft.VisualC.MFC.CWinFormsView*)pThis, pMsg);
    }

    /// <summary>
    /// Does nothing, so document updates sent to this view, including hint 1071 from
    /// OnInitialUpdate, have no effect here.
    /// </summary>
    public static unsafe void CResultsViewerView_OnUpdate(CResultsViewerView* pThis, CView* pSender, int lHint, CObject* pHint) {
    }

    /// <summary>
    /// Maps three frame view types onto controller views; any other type keeps the Bar default. For
    /// example, ResultsView selects ComprehensiveView, and an unlisted type selects Bar.
    /// </summary>
    public static unsafe void CResultsViewerView_RefreshView(CResultsViewerView* pThis, CDocFrame.ViewType viewType) {
        CYLATRO.ResultsViewer.Controller.ViewType desiredViewType = CYLATRO.ResultsViewer.Controller.ViewType.Bar;
        switch (viewType) {
        case CDocFrame.ViewType.ResultsViewer_Bar:
            desiredViewType = CYLATRO.ResultsViewer.Controller.ViewType.Bar;
            break;
        case CDocFrame.ViewType.ResultsViewer_Time:
            desiredViewType = CYLATRO.ResultsViewer.Controller.ViewType.Time;
            break;
        case CDocFrame.ViewType.ResultsView:
            desiredViewType = CYLATRO.ResultsViewer.Controller.ViewType.ComprehensiveView;
            break;
        }
        GetControllerRoot((ControllerRoot*)((byte*)pThis + 264)).SetDisplayedView(desiredViewType, true);
    }

    /// <summary>
    /// The raw int is stored as given, while the controller receives a bool. For example, 2 is
    /// stored as 2, so CalendarViewActive returns 2, and the controller receives true.
    /// </summary>
    public static unsafe void CResultsViewerView_SetDisplayCalendarFormat(CResultsViewerView* pThis, int bDisplayCalendarFormat) {
        *(int*)((byte*)pThis + 252) = bDisplayCalendarFormat;
        bool bDisplayInCalendarFormat;
        if (bDisplayCalendarFormat == 0) {
            bDisplayInCalendarFormat = false;
        } else {
            bDisplayInCalendarFormat = true;
        }
        GetControllerRoot((ControllerRoot*)((byte*)pThis + 264)).SetDisplayCalendarFormat(bDisplayInCalendarFormat);
    }

    public static unsafe void CResultsViewerView_PublishUpload(CResultsViewerView* pThis) {
        // Uses the controller stored at offset 264 by OnInitialUpdate.
        GetControllerRoot((ControllerRoot*)((byte*)pThis + 264)).OnFilePublish();
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    public static unsafe ViewCollectionRoot* ViewCollectionPtr_Constructor(
        ViewCollectionRoot* pThis) {

        // Creates an empty normal GCHandle. ViewCollectionPtr_Assign and
        // ViewCollectionPtr_op_implicit require it to exist.
        IntPtr gchPointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(void**)pThis = gchPointer.ToPointer();
        return pThis;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    public static unsafe void ViewCollectionPtr_Destructor(
        ViewCollectionRoot* pThis) {
        // Frees the handle and nulls the slot, after which the collection is no longer reachable
        // through it.
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));

        gch.Free();
        *(void**)pThis = null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    public static unsafe ViewCollectionRoot* ViewCollectionPtr_Assign(
        ViewCollectionRoot* pThis, 
        CYLATRO.ResultsViewer.ViewCollection viewCollection) {
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));
        gch.Target = viewCollection;
        return pThis;
    }

    [SecuritySafeCritical]
    public static unsafe CYLATRO.ResultsViewer.ViewCollection ViewCollectionPtr_op_implicit(
	   ViewCollectionRoot* pThis) {
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));
        return (CYLATRO.ResultsViewer.ViewCollection)gch.Target;
    }

    public static unsafe CResultsViewerView.delegate_proxy_type 
	OnResultsViewerRequestEventHandler(msclr.delegate_map.@internal.OnResultsViewerRequestEventHandler_delegate_type* lhs, 
	   CResultsViewerView* pNativeTarget) {
        // Follows the same lazy single-proxy rule as OnSelectedTableChangedEventHandler, using the
        // slot 4 bytes into the delegate map.
        ResultsViewerProxyRoot* pProxyRoot = (ResultsViewerProxyRoot*)((byte*)lhs + 4);
        if (OnResultsViewerRequestEventHandler_op_implicit(pProxyRoot) == null) {
            OnResultsViewerRequestEventHandler_Assign(pProxyRoot, new CResultsViewerView.delegate_proxy_type(pNativeTarget));
        }
        return OnResultsViewerRequestEventHandler_op_implicit(pProxyRoot);
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    public static unsafe ResultsViewerProxyRoot* OnResultsViewerRequestEventHandler_Constructor(
        ResultsViewerProxyRoot* pThis) {
        // Must run before any Assign or read of this proxy slot.
        IntPtr gchPointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(void**)pThis = gchPointer.ToPointer();
        return pThis;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    public static unsafe void OnResultsViewerRequestEventHandler_Destructor(ResultsViewerProxyRoot* pThis) {
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));

        gch.Free();
        *(void**)pThis = null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    public static unsafe ResultsViewerProxyRoot* OnResultsViewerRequestEventHandler_Assign(
        ResultsViewerProxyRoot* pThis, 
        CResultsViewerView.delegate_proxy_type proxyDelegate) {
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));
        gch.Target = proxyDelegate;
        return pThis;
    }

    [SecuritySafeCritical]
    public static unsafe CResultsViewerView.delegate_proxy_type OnResultsViewerRequestEventHandler_op_implicit(
        ResultsViewerProxyRoot* pThis) {
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));
        return (CResultsViewerView.delegate_proxy_type)gch.Target;
    }

    [SecuritySafeCritical]
    public static unsafe CResultsViewerView.delegate_proxy_type op_MemberSelection(
        ResultsViewerProxyRoot* pThis) {
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));
        return (CResultsViewerView.delegate_proxy_type)gch.Target;
    }

    /// <summary>
    /// Sets a zero span in days and a status word of 0.
    /// </summary>
    public static unsafe ATL.COleDateTimeSpan* COleDateTimeSpan_Constructor_Global(ATL.COleDateTimeSpan* pThis) {
        *(double*)pThis = 0.0;
        *(int*)((byte*)pThis + 8) = 0;
        return pThis;
    }

    /// <summary>
    /// The span is held in days. Half a second, in days, is added away from zero before scaling by
    /// 1440 minutes per day and truncating to whole minutes. For example, 0.25 days gives (0.25 +
    /// 0.0000058) * 1440 = 360.008, which truncates to 360; -0.25 gives -360.
    /// </summary>
    public static unsafe double COleDateTimeSpan_GetTotalMinutes(ATL.COleDateTimeSpan* pThis) {
        double dHalfSecond;
        double dSpan = *(double*)pThis;
        if (dSpan < 0.0) {
            dHalfSecond = -5.787037037037037e-06;
        } else {
            dHalfSecond = 5.787037037037037e-06;
        }
        return (long)((dSpan + dHalfSecond) * 1440.0);
    }

    /// <summary>
    /// Stores the pointer only, with no copy or ownership transfer, so the network object must
    /// outlive its use by the view.
    /// </summary>
    public static unsafe void CCoreView_SetResourceNetwork(CCoreView* pThis, CHierObject* pRoot) {
        *(CHierObject**)((byte*)pThis + 336) = pRoot;
    }

    public static unsafe ScheduledGrid.ScheduledGridCtrl CScheduledGridView_GetScheduledGrid(CScheduledGridView* pThis) {
        // Shares offset 376 with GetFlowGrid, and the cast throws if the element there is not a
        // ScheduledGridCtrl.
        return (ScheduledGrid.ScheduledGridCtrl)GetFrameworkElementRoot((FrameworkElementRoot*)((byte*)pThis + 376));
    }

    public static unsafe CStaggerAndAlignStatusArray* CStaggerAndAlignPolicy_Span(CStaggerAndAlignPolicy* pThis) {
        // Returns the address of the status array embedded 52 bytes into the policy, not a copy.
        return (CStaggerAndAlignStatusArray*)((byte*)pThis + 52);
    }

    public static unsafe void CSchedElement_SetTimeForActivity(CSchedElement* pThis, ATL.CStringW* actStr) {
        // Copies the text into the element's string at offset 320. The getter below returns a
        // pointer to that same string, valid only while the element lives.
        CString_Assign((ATL.CStringW*)((byte*)pThis + 320), actStr);
    }

    public static unsafe ATL.CStringW* CSchedElement_GetTimeForActivity(CSchedElement* pThis) {
        return (ATL.CStringW*)((byte*)pThis + 320);
    }

    public static unsafe CObject* ScheduledGridView_CreateObject() {
        // Uses 420 bytes and CScheduledGridView_Construct, with the same free-only-on-throw rule
        // as the other CreateObject helpers.
        CScheduledGridView* pNewView = (CScheduledGridView*)@new(420u);
        bool bConstructed = false;
        CScheduledGridView* pResult;
        try {
            pResult = pNewView != null ? CScheduledGridView_Construct(pNewView) : null;
            bConstructed = true;
        } finally {
            if (!bConstructed) {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&OperatorDelete), (void*)pNewView);
            }
        }
        return (CObject*)pResult;
    }

    public static unsafe CRuntimeClass* ScheduledGridView_GetThisClass() {
        return GetViewRuntimeClass();
    }

    public static unsafe AFX_MSGMAP* ScheduledGridView_GetMessageMap(CScheduledGridView* pThis) {
        return CScheduledGridView_GetThisMessageMap();
    }

    public static unsafe uint CScheduledGridView_GetCtrlType(CScheduledGridView* pThis) {
        // Returns 11 when the mode field at offset 396 is StaggerView and 10 for any other mode.
        return *(CScheduledGridView.ViewType*)((byte*)pThis + 396) == CScheduledGridView.ViewType.StaggerView ? 11u : 10u;
    }

    public static unsafe CScheduledGridView.delegate_proxy_type OnSelectedActivityChangedEventHandler(
        msclr.delegate_map.@internal.OnSelectedActivityChangedEventHandler_delegate_type* lhs, CScheduledGridView* pNativeTarget) {
        // Follows the same lazy single-proxy rule as the other delegate-map helpers, using the
        // slot 4 bytes into the map.
        SelectedActivityChangedProxyRoot* pProxyRoot = (SelectedActivityChangedProxyRoot*)((byte*)lhs + 4);
        if (OnSelectedActivityChangedEventHandler_op_implicit(pProxyRoot) == null) {
            OnSelectedActivityChangedEventHandler_Assign(pProxyRoot, new CScheduledGridView.delegate_proxy_type(pNativeTarget));
        }
        return OnSelectedActivityChangedEventHandler_op_implicit(pProxyRoot);
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    public static unsafe SelectedActivityChangedProxyRoot* OnSelectedActivityChangedEventHandler_Constructor(
        SelectedActivityChangedProxyRoot* pThis) {
        // Must run before Assign or op_implicit on this slot, because both decode the stored
        // handle.
        IntPtr gchPointer = GCHandle.ToIntPtr(GCHandle.Alloc(null));
        *(void**)pThis = gchPointer.ToPointer();
        return pThis;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    public static unsafe void OnSelectedActivityChangedEventHandler_Destructor(
        SelectedActivityChangedProxyRoot* pThis) {
        // After this call the slot is null, and any further use of it throws.
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));

        gch.Free();
        *(void**)pThis = null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    public static unsafe SelectedActivityChangedProxyRoot* OnSelectedActivityChangedEventHandler_Assign(
        SelectedActivityChangedProxyRoot* pThis, 
        CScheduledGridView.delegate_proxy_type proxyDelegate) {
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));
        gch.Target = proxyDelegate;
        return pThis;
    }

    [SecuritySafeCritical]
    public static unsafe CScheduledGridView.delegate_proxy_type OnSelectedActivityChangedEventHandler_op_implicit(
        SelectedActivityChangedProxyRoot* pThis) {
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));
        return (CScheduledGridView.delegate_proxy_type)gch.Target;
    }

    [SecuritySafeCritical]
    public static unsafe CScheduledGridView.delegate_proxy_type op_MemberSelection(
        SelectedActivityChangedProxyRoot* pThis) {
        GCHandle gch = GCHandle.FromIntPtr(new IntPtr(*(void**)pThis));
        return (CScheduledGridView.delegate_proxy_type)gch.Target;
    }

    /// <summary>
    /// Returns the count at offset 8 with no other check.
    /// </summary>
    public static unsafe int CAssignmentPtrArray_GetSize(CAssignmentPtrArray* pThis) {
        return *(int*)((byte*)pThis + 8);
    }

    public static unsafe int CStaggerAndAlignStatusArray_GetSize(CStaggerAndAlignStatusArray* pThis) {
        return *(int*)((byte*)pThis + 8);
    }

    /// <summary>
    /// Each status entry is 16 bytes. For example, index 3 returns buffer + 48, and an index equal
    /// to the count throws.
    /// </summary>
    public static unsafe CStaggerAndAlignPolicy.CStatus* CStaggerAndAlignStatusArray_GetAt(CStaggerAndAlignStatusArray* pThis, int nIndex) {
        if (nIndex >= 0 && nIndex < *(int*)((byte*)pThis + 8)) {
            return (CStaggerAndAlignPolicy.CStatus*)(*(byte**)((byte*)pThis + 4) + nIndex * 16);
        }
        AfxThrowInvalidArgException();
        return null;
    }

    public static unsafe int COleDateTimeArray_GetSize(COleDateTimeArray* pThis) {
        return *(int*)((byte*)pThis + 8);
    }

    /// <summary>
    /// Each date entry is 12 bytes. For example, index 2 returns buffer + 24.
    /// </summary>
    public static unsafe ATL.COleDateTime* COleDateTimeArray_GetAt(COleDateTimeArray* pThis, int nIndex) {
        if (nIndex >= 0 && nIndex < *(int*)((byte*)pThis + 8)) {
            return (ATL.COleDateTime*)(*(byte**)((byte*)pThis + 4) + nIndex * 12);
        }
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Bit 0 of the archive's mode word at offset 24 selects the direction: when clear, the current
    /// count is written; when set, the stored count is read and the array is resized to it. The
    /// resize must come before element serialization, because the buffer pointer and count read
    /// below are taken after it.
    /// </summary>
    public static unsafe void COleDateTimeArray_Serialize(COleDateTimeArray* pThis, CArchive* ar) {
        if ((*(int*)((byte*)ar + 24) & 1) == 0) {
            CArchive_WriteCount(ar, (uint)(*(int*)((byte*)pThis + 8)));
        } else {
            uint nOldSize = CArchive_ReadCount(ar);
            COleDateTimeArray_SetSize(pThis, (int)nOldSize, -1);
        }

        // Serializes exactly count elements from the buffer at offset 4, using values read after
        // any resize.
        SerializeElements(ar, *(ATL.COleDateTime**)((byte*)pThis + 4), *(int*)((byte*)pThis + 8));
    }
}

using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using ATL;
using CYLATRO.ResultsViewer;
using Microsoft.VisualC.MFC;
using msclr;
using msclr.delegate_map.@internal;

internal partial class Module1
{
    #region Scheduled Grid (SA) View Gateway

    /// <summary>Activates or deactivates the scheduled grid (SA) view</summary>
    /// <param name="o">The CModelViewManager instance.</param>
    /// <param name="bActivate">[in] If TRUE, activates the scheduled grid view. Otherwise it deactivates it.</param>
    internal static unsafe void CModelViewManager_OnActivateSAView(CModelViewManager* o, int bActivate)
    {
        // The view pointer is read from offset 44 of the manager. A zero value means the view does
        // not exist yet, so the request is dropped silently.
        uint pView = (uint)(*(int*)((nint)o + 44 /*0x2C*/));
        if (pView != 0)
            Module1.CScheduledGridView_OnActivateFrame(pView, bActivate);
    }

    #endregion


    #region CE Tree View Gateway

    /// <summary>Updates the CE tree view, starting with the root at pRoot.</summary>
    /// <param name="o">The CModelViewManager instance.</param>
    /// <param name="pRoot">[in] The root hierarchical object whose descendants are to be displayed.</param>
    /// <param name="tagSelectCE">[in] The name of the descendant to be highlighted, if not found the top-level descendant will be highlighted instead.</param>
    internal static unsafe void CModelViewManager_SelectInCETreeView(CModelViewManager* o, CHierObject* pRoot, uint tagSelectCE)
    {
        // The update is skipped silently when either the view or the root is null. Nothing is
        // cleared, so the list keeps its previous contents.
        uint pView = (uint)(*(int*)((nint)o + 56 /*0x38*/));
        if (pView != 0 && (void*)pRoot != null)
            Module1.CETreeView_OnSelectedObject(pView, pRoot, tagSelectCE);
    }

    /// <summary>Activates or deactivates the CE tree view</summary>
    /// <param name="o">The CModelViewManager instance.</param>
    /// <param name="bActivate">[in] If TRUE, activates the CE tree view. Otherwise it deactivates it.</param>
    internal static unsafe void CModelViewManager_OnActivateCEView(CModelViewManager* o, int bActivate)
    {
        uint pView = (uint)(*(int*)((nint)o + 56));
        if (pView != 0)
            Module1.CETreeView_OnActivateFrame(pView, bActivate);
    }

    #endregion


    #region PF Tree View Gateway

    /// <summary>Updates the PF tree view, starting with the root at pRoot.</summary>
    /// <param name="o">The CModelViewManager instance.</param>
    /// <param name="pRoot">[in] The root hierarchical object whose descendants are to be displayed.</param>
    /// <param name="tagSelectCE">[in] The name of the descendant to be highlighted, if not found the top-level descendant will be highlighted instead.</param>
    internal static unsafe void CModelViewManager_SelectInPFTreeView(CModelViewManager* o, CHierObject* pRoot, uint tagSelectCE)
    {
        // Same null rule as CModelViewManager_SelectInCETreeView, using the view at offset 60.
        uint pView = (uint)(*(int*)((nint)o + 60 /*0x3C*/));
        if (pView != 0 && (void*)pRoot != null)
            Module1.PFTreeView_OnSelectedObject(pView, pRoot, tagSelectCE);
    }

    /// <summary>Activates or deactivates the PF tree view</summary>
    /// <param name="o">The CModelViewManager instance.</param>
    /// <param name="bActivate">[in] If TRUE, activates the PF tree view. Otherwise it deactivates it.</param>
    internal static unsafe void CModelViewManager_OnActivatePFView(CModelViewManager* o, int bActivate)
    {
        uint pView = (uint)(*(int*)((nint)o + 60));
        if (pView != 0)
            Module1.PFTreeView_OnActivateFrame(pView, bActivate);
    }

    #endregion


    #region Resource Work Areas Gateway

    /// <summary>Updates the Resource Work Areas list, starting with the root at pRoot.</summary>
    /// <param name="o">The CModelViewManager instance.</param>
    /// <param name="pRoot">[in] The root hierarchical object whose descendants are to be displayed.</param>
    /// <param name="tagSelectResource">[in] The name of the descendant to be highlighted, if not found the top-level descendant will be highlighted instead.</param>
    internal static unsafe void CModelViewManager_SelectInResourceTreeView(CModelViewManager* o, CHierObject* pRoot, uint tagSelectResource)
    {
        // Same null rule as CModelViewManager_SelectInCETreeView, using the view at offset 64.
        uint pView = (uint)(*(int*)((nint)o + 64 /*0x40*/));
        if (pView != 0 && (void*)pRoot != null)
            Module1.ResourceTreeView_OnSelectedObject(pView, pRoot, tagSelectResource);
    }

    /// <summary>Activates or deactivates the Resource Work Areas.</summary>
    /// <param name="o">The CModelViewManager instance.</param>
    /// <param name="bActivate">[in] If TRUE, activates the Resource Work Areas view. Otherwise it deactivates it.</param>
    internal static unsafe void CModelViewManager_OnActivateResourceView(CModelViewManager* o, int bActivate)
    {
        uint pView = (uint)(*(int*)((nint)o + 64));
        if (pView != 0)
            Module1.ResourceTreeView_OnActivateFrame(pView, bActivate);
    }

    #endregion

    #region Flow View and Results Viewer Gateway

    internal static unsafe void CModelViewManager_RefreshFlowView(CModelViewManager* o)
    {
        // The flow view at offset 48 is separate from the currently displayed Results Viewer view at
        // offset 52, which the methods below use.
        uint pView = (uint)(*(int*)((nint)o + 48 /*0x30*/));
        if (pView != 0)
            Module1.ShowNetworkInfo((CFlowGridView*)pView);
    }

    /// <summary>Activates or deactivates the flow view</summary>
    /// <param name="bActivate">[in] If TRUE, activates the flow view. Otherwise it deactivates it.</param>
    internal static unsafe void CModelViewManager_OnActivateFlowView(CModelViewManager* o, int bActivate)
    {
        uint pView = (uint)(*(int*)((nint)o + 48));
        if (pView != 0)
            Module1.CFlowGridView_OnActivateFrame(pView, bActivate);
    }

    /// <summary>Sets the viewType of the currently displayed Results Viewer view.</summary>
    /// <param name="o">The CModelViewManager instance.</param>
    /// <param name="viewType">The requested view type.</param>
    internal static unsafe void CModelViewManager_SelectInDeliveryScheduleView(CModelViewManager* o, CDocFrame.ViewType viewType)
    {
        // Offset 52 holds the currently displayed view. CModelViewManager_RemoveDeliveryScheduleView
        // zeroes it, after which these calls do nothing.
        uint pView = (uint)(*(int*)((nint)o + 52 /*0x34*/));
        if (pView != 0)
            Module1.CResultsViewerView_RefreshView((CResultsViewerView*)pView, viewType);
    }

    /// <summary>Publishes the format of the currently displayed Results Viewer view to an external request.</summary>
    /// <param name="o">The CModelViewManager instance.</param>
    internal static unsafe void CModelViewManager_UpdateSettingsForDeliveryScheduleView(CModelViewManager* o)
    {
        uint pView = (uint)(*(int*)((nint)o + 52));
        if (pView != 0)
            Module1.CResultsViewerView_PublishUpload((CResultsViewerView*)pView);
    }

    /// <summary>Refreshes the settings of the currently displayed Results Viewer view.</summary>
    /// <param name="o">The CModelViewManager instance.</param>
    internal static unsafe void CModelViewManager_RefreshSettingsInDeliveryScheduleView(CModelViewManager* o)
    {
        // Same offset-52 rule as CModelViewManager_SelectInDeliveryScheduleView. The raw pointer is
        // passed on without a cast.
        uint ptr = (uint)(*(int*)((nint)o + 52));
        if (ptr != 0)
            Module1.CResultsViewerView_RefreshSettings(ptr);
    }

    /// <summary>Deletes the report Results Viewer view from the CMainFrame view notification collection.</summary>
    /// <param name="o">The CModelViewManager instance.</param>
    internal static unsafe void CModelViewManager_RemoveDeliveryScheduleView(CModelViewManager* o)
    {
        *(int*)((nint)o + 52) = 0;
    }

    /// <summary>Determines whether the Results Viewer view should be displayed in calendar format.</summary>
    /// <param name="o">The CModelViewManager instance.</param>
    /// <param name="bDisplayCalendarFormat">Whether or not the Results Viewer should be displayed in calendar format.</param>
    internal static unsafe void CModelViewManager_SetDeliveryScheduleDisplayFormat(CModelViewManager* o, int bDisplayCalendarFormat)
    {
        uint ptr = (uint)(*(int*)((nint)o + 52));
        if (ptr != 0)
            Module1.CResultsViewerView_SetDisplayCalendarFormat((CResultsViewerView*)ptr, bDisplayCalendarFormat);
    }

    #endregion

    #region CWnd

    /// <summary>Places (posts) a message in the message queue associated with the thread that created this window, 
    /// and returns without waiting for the thread to process the message.</summary>
    /// <param name="message">(in) Specifies the message to be posted.</param>
    /// <param name="wParam">(in) Specifies additional message-specific information.</param>
    /// <param name="lParam">(in) Specifies additional message-specific information.</param>
    /// <returns>TRUE if the function succeeds, or FALSE if it fails. (from Windows documentation).</returns>
    internal static unsafe int CWnd_PostMessage_Global(CWnd* o, uint message, uint wParam, int lParam)
    {
        // The window handle is read from offset 32 of the CWnd. The message is only queued, so the
        // caller must not depend on it being handled before this returns.
        return Module1.PostMessageW(*(int*)((nint)o + 32), message, wParam, lParam);
    }

    #endregion

    #region Dynamic creation

    /// <returns>An object of a compatible type.</returns>
    internal static unsafe CObject* CResultsViewerView_CreateObject()
    {
        // The 276-byte block is from the native allocator. If the constructor throws, flag stays
        // false and the unwind helper destroys and frees it, so nothing leaks. A null allocation
        // returns null without running the constructor.
        CResultsViewerView* obj = (CResultsViewerView*)Module1.@new(276U);
        CResultsViewerView* results;
        bool flag = false;
        try
        {
            results = obj != null ? Module1.CResultsViewerView_Construct(obj) : (CResultsViewerView*)null;
            flag = true;
        }
        finally
        {
            if (!flag)
                Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)&Module1.bzm, (void*)obj);
        }
        return (CObject*)results;
    }

    #endregion

    #region IDD

    /// <returns>CRuntimeClass</returns>
    internal static unsafe CRuntimeClass* CResultsViewerView_GetThisClass()
    {
        return Module1.ebc();
    }

    #endregion

    #region DDX

    internal static unsafe void CResultsViewerView_DoDataExchange(CResultsViewerView* o, CDataExchange* pDX)
    {
    }
    #endregion

    #region CView

    internal static unsafe AFX_MSGMAP* CResultsViewerView_GetMessageMap(CResultsViewerView* o)
    {
        return Module1.CResultsViewerView_GetThisMessageMap();
    }

    internal static unsafe void CResultsViewerView_OnInitialUpdate(CResultsViewerView* o)
    {
        Module1.CWinFormsView_OnInitialUpdate((CWinFormsView*)o);
        CWinFormsControlSite* site = (CWinFormsControlSite*)(*(int*)((nint)o + 236));
        Control control = null;
        if (site != null)
            control = Module1.CWinFormsControlSite_get_WinformsControl(site);
        // The control is stored through a GCHandle slot at offset 260, so the native object keeps
        // it alive. If the site is null, the slot's target becomes null and the controller setup
        // below is skipped.
        CResultsViewerView* o1 = (CResultsViewerView*)((nint)o + 260);
        Module1.ViewCollectionPtr_Assign((lk*)o1, (CYLATRO.ResultsViewer.ViewCollection)(object)control);
        if (Module1.ViewCollectionPtr_op_implicit((lk*)o1) != null)
        {
            CResultsViewerView* obj1 = (CResultsViewerView*)((nint)o + 264);
            // The controller is built only when a view collection is present. It is then held in
            // the handle slot at offset 264, and every later call through ControllerRoot_Get at that
            // offset relies on it. CResultsViewerView_RefreshView,
            // CResultsViewerView_SetDisplayCalendarFormat and CResultsViewerView_PublishUpload are
            // called without a null check, so they need this step to have run first.
            Module1.AutoGcRootReset((msclr.AutoController*)obj1, new Controller(Module1.ViewCollectionPtr_op_implicit((lk*)o1), (MainForm)null));
            Controller controller = Module1.ControllerRoot_Get((ControllerRoot*)obj1);
            IntPtr intPtr = (IntPtr)(*(int*)((nint)o + 32));
            // The controller needs the view's native window handle (offset 32) before any
            // displayed-view call is made.
            controller.Win32Hwnd = intPtr;
            Controller mcppHandle = Module1.ControllerRoot_Get((ControllerRoot*)obj1);
            *(int*)((nint)o + 252) = mcppHandle.IsDisplayingCalendarFormat() ? 1 : 0;
            // The initial view is set with false as the second argument, while
            // CResultsViewerView_RefreshView passes true for later changes.
            Module1.ControllerRoot_Get((ControllerRoot*)obj1).SetDisplayedView((Controller.ViewType)0, false);
            Controller controller1 = Module1.ControllerRoot_Get((ControllerRoot*)obj1);
            // The same delegate proxy object, created lazily by OnResultsViewerRequestEventHandler,
            // is used for both events. Both handlers therefore call back into this same native
            // view.
            CResultsViewerView* delegateProxyType1 = (CResultsViewerView*)((nint)o + 268);
            
            // Wire PaneHeaderTextUpdatedEvent
            controller1.PaneHeaderTextUpdatedEvent += new Controller.PaneHeaderTextUpdatedEventHandler(Module1.OnResultsViewerRequestEventHandler((im*)delegateProxyType1, o).OnPaneHeaderTextUpdated);
            
            // Wire ResultsViewerRequestEvent
            Module1.ControllerRoot_Get((ControllerRoot*)obj1).ResultsViewerRequestEvent += new Controller.ResultsViewerRequestEventHandler(Module1.OnResultsViewerRequestEventHandler((im*)delegateProxyType1, o).OnResultsViewerRequest);
            
            *(int*)((nint)o + 256) = 1;
            // The flag at offset 256 is set only after both events are wired. The view's document
            // (offset 116) then tells all its views to update, with hint 1071.
            Module1.CDocument_UpdateAllViews(*(int*)((nint)o + 116), 0U, 1071U, 0);
        }
    }

    /// <summary>Processes windows messages before they are dispatched.</summary>
    /// <returns>Nonzero if the message was translated and should not be dispatched; 0 if the message was not translated and should be dispatched.</returns>
    internal static unsafe int CResultsViewerView_PreTranslateMessage(CResultsViewerView* o, tagMSG* pMsg)
    {
        return Module1.CWinFormsView_PreTranslateMessage((CWinFormsView*)o, pMsg);
    }

    internal static unsafe void CResultsViewerView_OnUpdate(CResultsViewerView* o, CView* pSender, int lHint, CObject* pHint)
    {
    }
    #endregion

    #region CResultsViewerView

    /// <summary>Sets the displayed view.</summary>
    internal static unsafe void CResultsViewerView_RefreshView(CResultsViewerView* o, CDocFrame.ViewType viewType)
    {
        // View types other than 7, 8 and 9 fall back to controller view 0, the same as type 7.
        Controller.ViewType mcppHandle = (Controller.ViewType)0;
        switch (viewType)
        {
            case (CDocFrame.ViewType)7:
                mcppHandle = (Controller.ViewType)0;
                break;
            case (CDocFrame.ViewType)8:
                mcppHandle = (Controller.ViewType)1;
                break;
            case (CDocFrame.ViewType)9:
                mcppHandle = (Controller.ViewType)2;
                break;
        }
        // This needs the controller created in CResultsViewerView_OnInitialUpdate. It is not
        // checked for null here.
        Module1.ControllerRoot_Get((ControllerRoot*)((nint)o + 264)).SetDisplayedView(mcppHandle, true);
    }

    /// <summary>Sets whether CResultsViewerView view should be displayed in calendar format.</summary>
    /// <param name="bDisplayCalendarFormat">Whether or not CResultsViewerView view should be displayed in calendar format.</param>
    internal static unsafe void CResultsViewerView_SetDisplayCalendarFormat(CResultsViewerView* o, int bDisplayCalendarFormat)
    {
        *(int*)((nint)o + 252) = bDisplayCalendarFormat;
        int num;
        if (bDisplayCalendarFormat != 0)
        {
            num = 1;
        }
        else
        {
            num = 0;
        }
        bool flag = num != 0;
        Module1.ControllerRoot_Get((ControllerRoot*)((nint)o + 264)).SetDisplayCalendarFormat(flag);
    }

    /// <summary>Publishes the format of the currently displayed view to an external request.</summary>
    internal static unsafe void CResultsViewerView_PublishUpload(CResultsViewerView* o)
    {
        Module1.ControllerRoot_Get((ControllerRoot*)((nint)o + 264)).OnFilePublish();
    }
    #endregion

    #region managed_element
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe lk* ViewCollectionPtr_Constructor(lk* o)
    {
        // A handle to null is allocated so that the slot always holds a valid GCHandle.
        // ViewCollectionPtr_Assign and ViewCollectionPtr_op_implicit can then set or read the
        // target without allocating. ViewCollectionPtr_Destructor must be called exactly once to
        // free it.
        IntPtr gcroot = GCHandle.ToIntPtr(GCHandle.Alloc((object)null));
        *(int*)o = (int)gcroot;
        return o;
    }

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void ViewCollectionPtr_Destructor(lk* o)
    {
        // After Free the slot is zeroed. Any later read through ViewCollectionPtr_op_implicit or
        // ViewCollectionPtr_Assign would then cast a zero IntPtr to GCHandle, which throws.
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Free();
        *(int*)o = 0;
    }

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe lk* ViewCollectionPtr_Assign(lk* o, CYLATRO.ResultsViewer.ViewCollection val)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        // Replacing the target keeps the same handle. The previous object is no longer rooted by
        // this slot.
        handle.Target = val;
        return o;
    }

    [System.Security.SecuritySafeCritical]

    internal static unsafe CYLATRO.ResultsViewer.ViewCollection ViewCollectionPtr_op_implicit(lk* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        return (CYLATRO.ResultsViewer.ViewCollection)handle.Target;
    }
    #endregion

    #region delegate_map
    internal static unsafe CResultsViewerView.delegate_proxy_type OnResultsViewerRequestEventHandler(im* o, CResultsViewerView* pNativeTarget)
    {
        // The handle slot sits 4 bytes into the delegate map. The proxy is created on first use
        // and then reused, so repeated calls give the same proxy for the first native target. A
        // different pNativeTarget passed later is ignored.
        im* pThis = (im*)((nint)o + 4);
        if (OnResultsViewerRequestEventHandler_op_implicit((ResultsViewerProxyRoot*)pThis) == null)
            OnResultsViewerRequestEventHandler_Assign((ResultsViewerProxyRoot*)pThis, new CResultsViewerView.delegate_proxy_type(pNativeTarget));
        return OnResultsViewerRequestEventHandler_op_implicit((ResultsViewerProxyRoot*)pThis);
    }

    [System.Security.SecuritySafeCritical]

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ResultsViewerProxyRoot* OnResultsViewerRequestEventHandler_Constructor(ResultsViewerProxyRoot* o)
    {
        // Same allocate-null-handle rule as ViewCollectionPtr_Constructor: this must run before
        // OnResultsViewerRequestEventHandler_Assign or
        // OnResultsViewerRequestEventHandler_op_implicit, and
        // OnResultsViewerRequestEventHandler_Destructor frees the handle exactly once.
        IntPtr gcroot = GCHandle.ToIntPtr(GCHandle.Alloc((object)null));
        *(int*)o = (int)gcroot;
        return o;
    }

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void OnResultsViewerRequestEventHandler_Destructor(ResultsViewerProxyRoot* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Free();
        *(int*)o = 0;
    }

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ResultsViewerProxyRoot* OnResultsViewerRequestEventHandler_Assign(ResultsViewerProxyRoot* o, CResultsViewerView.delegate_proxy_type val)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Target = val;
        return o;
    }

    [System.Security.SecuritySafeCritical]

    internal static unsafe CResultsViewerView.delegate_proxy_type OnResultsViewerRequestEventHandler_op_implicit(ResultsViewerProxyRoot* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        return (CResultsViewerView.delegate_proxy_type)handle.Target;
    }

    [System.Security.SecuritySafeCritical]

    internal static unsafe CResultsViewerView.delegate_proxy_type op_MemberSelection(ResultsViewerProxyRoot* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        return (CResultsViewerView.delegate_proxy_type)handle.Target;
    }
    #endregion

    #region Dynamic creation

    /// <returns>An object of a compatible type.</returns>
    internal static unsafe CObject* ScheduledGridView_CreateObject()
    {
        // Same creation pattern as CResultsViewerView_CreateObject, with a 420-byte block.
        CScheduledGridView* obj = (CScheduledGridView*)Module1.@new(420U);
        CScheduledGridView* piNewScheduledGridView;
        bool flag = false;
        try
        {
            piNewScheduledGridView = obj != null ? Module1.CScheduledGridView_Construct(obj) : (CScheduledGridView*)null;
            flag = true;
        }
        finally
        {
            if (!flag)
                Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)&Module1.bzm, (void*)obj);
        }
        return (CObject*)piNewScheduledGridView;
    }
    #endregion
    #region IDD

    /// <returns>CRuntimeClass</returns>
    internal static unsafe CRuntimeClass* ScheduledGridView_GetThisClass()
    {
        return Module1.GetViewRuntimeClass();
    }
    #endregion

    #region CDXAppForm

    internal static unsafe AFX_MSGMAP* ScheduledGridView_GetMessageMap(CScheduledGridView* o)
    {
        return Module1.CScheduledGridView_GetThisMessageMap();
    }
    #endregion

    #region CAppForm

    internal static unsafe uint CScheduledGridView_GetCtrlType(CScheduledGridView* o)
    {
        // A value of 0 at offset 396 gives 10 and 1 gives 11. Any other value also gives 10.
        uint num = 10;
        int mcppHandle = *(int*)((nint)o + 396);
        if (mcppHandle != 0)
        {
            if (mcppHandle == 1)
                num = 11U;
        }
        else
            num = 10U;
        return num;
    }

    #endregion

    #region delegate_map
    internal static unsafe CScheduledGridView.delegate_proxy_type OnSelectedActivityChangedEventHandler(li* o, CScheduledGridView* pNativeTarget)
    {
        // Same lazy, single-proxy rule as OnResultsViewerRequestEventHandler, with the slot 4 bytes
        // into the map.
        li* pThis = (li*)((nint)o + 4);
        if (OnSelectedActivityChangedEventHandler_op_implicit((SelectedActivityChangedProxyRoot*)pThis) == null)
            OnSelectedActivityChangedEventHandler_Assign((SelectedActivityChangedProxyRoot*)pThis, new CScheduledGridView.delegate_proxy_type(pNativeTarget));
        return OnSelectedActivityChangedEventHandler_op_implicit((SelectedActivityChangedProxyRoot*)pThis);
    }

    [System.Security.SecuritySafeCritical]

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe SelectedActivityChangedProxyRoot* OnSelectedActivityChangedEventHandler_Constructor(SelectedActivityChangedProxyRoot* o)
    {
        IntPtr gcroot = GCHandle.ToIntPtr(GCHandle.Alloc((object)null));
        *(int*)o = (int)gcroot;
        return o;
    }

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void OnSelectedActivityChangedEventHandler_Destructor(SelectedActivityChangedProxyRoot* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Free();
        *(int*)o = 0;
    }

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe SelectedActivityChangedProxyRoot* OnSelectedActivityChangedEventHandler_Assign(SelectedActivityChangedProxyRoot* o, CScheduledGridView.delegate_proxy_type val)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Target = val;
        return o;
    }

    [System.Security.SecuritySafeCritical]

    internal static unsafe CScheduledGridView.delegate_proxy_type OnSelectedActivityChangedEventHandler_op_implicit(SelectedActivityChangedProxyRoot* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        return (CScheduledGridView.delegate_proxy_type)handle.Target;
    }
    #endregion

    #region delegate_map

    [System.Security.SecuritySafeCritical]

    internal static unsafe CScheduledGridView.delegate_proxy_type op_MemberSelection(SelectedActivityChangedProxyRoot* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        return (CScheduledGridView.delegate_proxy_type)handle.Target;
    }
    #endregion

    #region CBasePane

    internal static unsafe uint dig(CBasePane* o)
    {
        return (uint)(*(int*)((nint)o + 140));
    }

    internal static unsafe CDockSite* dih(CBasePane* o)
    {
        return (CDockSite*)(*(int*)((nint)o + 172));
    }

    internal static unsafe int dii(CBasePane* o)
    {
        return *(int*)((nint)o + 120);
    }

    internal static unsafe int dij(CBasePane* o)
    {
        return *(int*)((nint)o + 124);
    }

    internal static unsafe void dik(CBasePane* o, int bState)
    {
        *(int*)((nint)o + 124) = bState;
    }

    internal static unsafe HICON__* dil(CBasePane* o, int bBigIcon)
    {
        // Unlike PostMessage, this is sent and waits for the window to process it. The icon handle
        // comes back from the window procedure, and the window must exist.
        return (HICON__*)Module1.SendMessageW(*(int*)((nint)o + 32), 127U, (uint)bBigIcon, 0);
    }

    internal static unsafe uint CBasePane_GetPaneStyle(CBasePane* o)
    {
        return (uint)(*(int*)((nint)o + 144));
    }

    internal static unsafe uint CBasePane_GetControlBarStyle(CBasePane* o)
    {
        return (uint)(*(int*)((nint)o + 148));
    }

    internal static unsafe int CBasePane_CanBeClosed(CBasePane* o)
    {
        // Only bit 8 of the value at offset 148 is returned, so a true result is 8, not 1.
        return *(int*)((nint)o + 148) & 8;
    }

    internal static unsafe int CBasePane_CanBeResized(CBasePane* o)
    {
        // Only bit 4 of the value at offset 148 is returned, so a true result is 4, not 1.
        return *(int*)((nint)o + 148) & 4;
    }

    internal static unsafe int diq(CBasePane* o)
    {
        return 1;
    }

    internal static unsafe void CBasePane_SetPaneAlignment(CBasePane* o, uint dwAlignment)
    {
        *(int*)((nint)o + 144) = *(int*)((nint)o + 144) & -61441 | (int)dwAlignment;
    }

    internal static unsafe void CBasePane_SetPaneStyle(CBasePane* o, uint dwNewStyle)
    {
        *(int*)((nint)o + 144) = (int)dwNewStyle;
    }

    internal static unsafe void CBasePane_SetControlBarStyle(CBasePane* o, uint dwNewStyle)
    {
        *(int*)((nint)o + 148) = (int)dwNewStyle;
    }

    internal static unsafe void diu(CBasePane* o, uint dwAlignment)
    {
        *(int*)((nint)o + 140) = (int)dwAlignment;
    }

    internal static unsafe void div(CBasePane* o)
    {
    }

    internal static unsafe void diw(CBasePane* o, CPaneDivider* __unnamed000)
    {
    }

    internal static unsafe CSize* CBasePane_StretchPane(CBasePane* o, CSize* p, int nLength, int bVert)
    {
        *(int*)p = 0;
        *(int*)((nint)p + 4) = 0;
        return p;
    }

    internal static unsafe void diy(CBasePane* o)
    {
    }

    internal static unsafe void diz(CBasePane* o, CPaneFrameWnd* pMiniFrame)
    {
    }

    internal static unsafe int dja(CBasePane* o)
    {
        return 1;
    }

    internal static unsafe void djb(CBasePane* o, int __unnamed000)
    {
    }
    #endregion

    #region CPane

    internal static unsafe int djd(CPane* o)
    {
        return *(int*)((nint)o + 356);
    }

    internal static unsafe int djf(CPane* o)
    {
        return -1;
    }

    internal static unsafe int djg(CPane* o)
    {
        // Returns 1 when the exclusive flag at offset 360 is zero, which is the opposite of
        // CPane_GetExclusiveRowMode.
        return *(int*)((nint)o + 360) == 0 ? 1 : 0;
    }

    internal static unsafe int djh(CPane* o)
    {
        return 1;
    }

    internal static unsafe void CPane_SetExclusiveRowMode(CPane* o, int bExclusive)
    {
        *(int*)((nint)o + 360) = bExclusive;
    }

    internal static unsafe int CPane_GetExclusiveRowMode(CPane* o)
    {
        return *(int*)((nint)o + 360);
    }

    internal static unsafe CSize* djk(CPane* o, CSize* p, int bVertDock)
    {
        *(int*)p = 0;
        *(int*)((nint)p + 4) = 0;
        return p;
    }

    internal static unsafe int CPane_OnBeforeShowPaneMenu(CPane* o, CMenu* __unnamed000)
    {
        return 1;
    }

    internal static unsafe int CPane_OnAfterShowPaneMenu(CPane* o, int nMenuResult)
    {
        return 1;
    }

    internal static unsafe void djn(CPane* o, int* pFlags)
    {
    }

    internal static unsafe void djo(CPane* o, int __unnamed000)
    {
    }
    #endregion

    #region CDockablePane

    internal static unsafe void CDockablePane_GetTabArea(CDockablePane* o, CRect* rectTabAreaTop, CRect* rectTabAreaBottom)
    {
        // Both tab areas are always reported empty.
        Module1.SetRectEmpty((tagRECT*)rectTabAreaTop);
        Module1.SetRectEmpty((tagRECT*)rectTabAreaBottom);
    }

    internal static unsafe int djr(CDockablePane* o)
    {
        return 1;
    }

    internal static unsafe int djs(CDockablePane* o)
    {
        return 1;
    }

    internal static unsafe int dju(CDockablePane* o)
    {
        return 1;
    }

    internal static unsafe int djv(CDockablePane* o)
    {
        return *(int*)((nint)o + 740);
    }

    internal static unsafe int djw(CDockablePane* o)
    {
        return 1;
    }

    internal static unsafe int djx(CDockablePane* o)
    {
        return *(int*)((nint)o + 716);
    }

    internal static unsafe int djy(CDockablePane* o)
    {
        return 0;
    }

    internal static unsafe int dkb(CDockablePane* o)
    {
        return *(int*)((nint)o + 792);
    }

    internal static unsafe uint dkc(CDockablePane* o)
    {
        return (uint)(*(int*)((nint)o + 788));
    }

    internal static unsafe void dkd(CDockablePane* o)
    {
    }

    internal static unsafe void dke(CDockablePane* o, uint __unnamed000)
    {
    }
    #endregion

    #region managed_element

    internal static unsafe void dkf(CControlCreationInfoEx* o)
    {
        // The handle slot here is at offset 4 of the creation info, not offset 0. It is zeroed
        // after Free, so a second call would throw on the zero handle.
        GCHandle handle = (GCHandle)(IntPtr)(*(int*)((nint)o + 4));
        handle.Free();
        *(int*)((nint)o + 4) = 0;
    }
    #endregion

    #region CView

    internal static unsafe void dkg(lm* o)
    {
        Module1.drt((CWnd*)o);
    }
    #endregion

    #region Dynamic creation

    /// <returns>An object of a compatible type.</returns>
    internal static unsafe CObject* CToolBoxDialogBar_CreateObject()
    {
        // Same creation pattern as CResultsViewerView_CreateObject, with an 872-byte block.
        CToolBoxDialogBar* obj = (CToolBoxDialogBar*)Module1.@new(872U);
        CToolBoxDialogBar* dlgbarNewCustomControlGroup;
        bool flag = false;
        try
        {
            dlgbarNewCustomControlGroup = obj != null ? Module1.CToolBoxDialogBar_Construct(obj) : (CToolBoxDialogBar*)null;
            flag = true;
        }
        finally
        {
            if (!flag)
                Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)&Module1.bzm, (void*)obj);
        }
        return (CObject*)dlgbarNewCustomControlGroup;
    }
    #endregion

    #region IDD

    /// <returns>CRuntimeClass</returns>
    internal static unsafe CRuntimeClass* CToolBoxDialogBar_GetThisClass()
    {
        return Module1.efa();
    }
    #endregion

    #region DDX

    internal static unsafe void CToolBoxDialogBar_DoDataExchange(CToolBoxDialogBar* o, CDataExchange* pDX)
    {
    }
    #endregion

    #region CDialogBar

    internal static unsafe AFX_MSGMAP* CToolBoxDialogBar_GetMessageMap(CToolBoxDialogBar* o)
    {
        return Module1.CToolBoxDialogBar_GetThisMessageMap();
    }

    internal static unsafe int CToolBoxDialogBar_PreTranslateMessage(CToolBoxDialogBar* o, tagMSG* pMsg)
    {
        // This one key-down message is reported as translated, so it is never dispatched to the
        // bar. Every other message goes through the dockable pane's pre-translation.
        return pMsg->message == 256U && pMsg->wParam == 46U ? 1 : Module1.CDockablePane_PreTranslateMessage((CDockablePane*)o, pMsg);
    }
    #endregion

    #region delegate_map
    internal static unsafe CManagedComponentToolboxProxy.delegate_proxy_type CManagedComponentToolboxProxy_get_MarshalToManaged(ln* o, CManagedComponentToolboxProxy* pNativeTarget)
    {
        // Same lazy, single-proxy rule as OnResultsViewerRequestEventHandler.
        ln* pThis = (ln*)((nint)o + 4);
        if (CManagedComponentToolboxProxy_proxy_map_t_get_m_pNativeProxy((ToolboxProxyDelegateHandle*)pThis) == null)
            CManagedComponentToolboxProxy_proxy_map_t_set_m_pNativeProxy((ToolboxProxyDelegateHandle*)pThis, new CManagedComponentToolboxProxy.delegate_proxy_type(pNativeTarget));
        return CManagedComponentToolboxProxy_proxy_map_t_get_m_pNativeProxy((ToolboxProxyDelegateHandle*)pThis);
    }

    [System.Security.SecuritySafeCritical]

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe ToolboxProxyDelegateHandle* CManagedComponentToolboxProxy_proxy_map_t_init_m_pNativeProxy(ToolboxProxyDelegateHandle* o)
    {
        IntPtr gcroot = GCHandle.ToIntPtr(GCHandle.Alloc((object)null));
        *(int*)o = (int)gcroot;
        return o;
    }

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void CManagedComponentToolboxProxy_proxy_map_t_reset_m_pNativeProxy(ToolboxProxyDelegateHandle* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Free();
        *(int*)o = 0;
    }

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ToolboxProxyDelegateHandle* CManagedComponentToolboxProxy_proxy_map_t_set_m_pNativeProxy(ToolboxProxyDelegateHandle* o, CManagedComponentToolboxProxy.delegate_proxy_type val)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Target = val;
        return o;
    }

    [System.Security.SecuritySafeCritical]

    internal static unsafe CManagedComponentToolboxProxy.delegate_proxy_type CManagedComponentToolboxProxy_proxy_map_t_get_m_pNativeProxy(ToolboxProxyDelegateHandle* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        return (CManagedComponentToolboxProxy.delegate_proxy_type)handle.Target;
    }

    [System.Security.SecuritySafeCritical]

    internal static unsafe CManagedComponentToolboxProxy.delegate_proxy_type CManagedComponentToolboxProxy_proxy_map_t_get_m_pNativeProxy_1(ToolboxProxyDelegateHandle* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        return (CManagedComponentToolboxProxy.delegate_proxy_type)handle.Target;
    }
    #endregion

    #region CStringArray

    internal static unsafe aw* CStringArray_GetAt(CStringArray* o, int nIndex)
    {
        // The index is checked against the count at offset 8. Elements are 4 bytes each from the
        // data pointer at offset 4, so for example index 3 is at data + 12. An out-of-range index
        // throws an MFC invalid-argument exception, and the return after it is never reached
        // normally.
        if (nIndex >= 0 && nIndex < *(int*)((nint)o + 8))
            return (aw*)(nIndex * 4 + *(int*)((nint)o + 4));
        Module1.AfxThrowInvalidArgException();
        return (aw*)0;
    }
    #endregion

    #region CWnd

    internal static unsafe void CWnd_OnSize(CWnd* o, uint nType, int cx, int cy)
    {
        // The size arguments are ignored, and only the default handling is forwarded.
        Module1.CWnd_Default(o);
    }

    internal static unsafe int CWnd_AnimateWindow(CWnd* o, uint dwTime, uint dwFlags)
    {
        // The return value is nonzero on success, as AnimateWindow gives it.
        return Module1.AnimateWindow(*(int*)((nint)o + 32), dwTime, dwFlags);
    }
    #endregion

    #region CView

    internal static unsafe void dlm(ls* o)
    {
        Module1.drt((CWnd*)o);
    }
    #endregion

    #region IDD

    /// <returns>CRuntimeClass</returns>
    internal static unsafe CRuntimeClass* CToolBoxIconSelectionPanel_GetThisClass()
    {
        return Module1.dtd();
    }
    #endregion

    #region DDX

    internal static unsafe void CToolBoxIconSelectionPanel_DoDataExchange(CToolBoxIconSelectionPanel* o, CDataExchange* pDX)
    {
    }
    #endregion

    #region CFormView

    internal static unsafe AFX_MSGMAP* CToolBoxIconSelectionPanel_GetMessageMap(CToolBoxIconSelectionPanel* o)
    {
        return Module1.CToolBoxIconSelectionPanel_GetThisMessageMap();
    }

    internal static unsafe void dma(CToolBoxIconSelectionPanel* o)
    {
    }
    #endregion

    #region delegate_map
    internal static unsafe CIconSelectionPanelProxy.delegate_proxy_type CIconSelectionPanelProxy_get_MarshalToManaged(lt* o, CIconSelectionPanelProxy* pNativeTarget)
    {
        // Same lazy, single-proxy rule as OnResultsViewerRequestEventHandler.
        lt* pThis = (lt*)((nint)o + 4);
        if (CIconSelectionPanelProxy_proxy_map_t_get_m_pNativeProxy((IconPanelProxyDelegateHandle*)pThis) == null)
            CIconSelectionPanelProxy_proxy_map_t_set_m_pNativeProxy((IconPanelProxyDelegateHandle*)pThis, new CIconSelectionPanelProxy.delegate_proxy_type(pNativeTarget));
        return CIconSelectionPanelProxy_proxy_map_t_get_m_pNativeProxy((IconPanelProxyDelegateHandle*)pThis);
    }

    [System.Security.SecuritySafeCritical]

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe IconPanelProxyDelegateHandle* CIconSelectionPanelProxy_proxy_map_t_init_m_pNativeProxy(IconPanelProxyDelegateHandle* o)
    {
        IntPtr gcroot = GCHandle.ToIntPtr(GCHandle.Alloc((object)null));
        *(int*)o = (int)gcroot;
        return o;
    }

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void CIconSelectionPanelProxy_proxy_map_t_reset_m_pNativeProxy(IconPanelProxyDelegateHandle* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Free();
        *(int*)o = 0;
    }

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe IconPanelProxyDelegateHandle* CIconSelectionPanelProxy_proxy_map_t_set_m_pNativeProxy(IconPanelProxyDelegateHandle* o, CIconSelectionPanelProxy.delegate_proxy_type val)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Target = val;
        return o;
    }

    [System.Security.SecuritySafeCritical]

    internal static unsafe CIconSelectionPanelProxy.delegate_proxy_type CIconSelectionPanelProxy_proxy_map_t_get_m_pNativeProxy(IconPanelProxyDelegateHandle* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        return (CIconSelectionPanelProxy.delegate_proxy_type)handle.Target;
    }

    [System.Security.SecuritySafeCritical]

    internal static unsafe CIconSelectionPanelProxy.delegate_proxy_type CIconSelectionPanelProxy_proxy_map_t_get_m_pNativeProxy_1(IconPanelProxyDelegateHandle* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        return (CIconSelectionPanelProxy.delegate_proxy_type)handle.Target;
    }
    #endregion

    #region Dynamic creation

    /// <returns>An object of a compatible type.</returns>
    internal static unsafe CObject* CWPFView_CreateObject()
    {
        // Same creation pattern as CResultsViewerView_CreateObject, with a 396-byte block and a
        // null creation context.
        CWPFView* obj = (CWPFView*)Module1.@new(396U);
        CWPFView* cwpfviewNewCustomControlGroup;
        bool flag = false;
        try
        {
            cwpfviewNewCustomControlGroup = obj != null ? Module1.CWPFView_Construct(obj, (CCreateContext*)null) : (CWPFView*)null;
            flag = true;
        }
        finally
        {
            if (!flag)
                Module1.___CxxCallUnwindDelDtor((delegate*<void*, void>)&Module1.bzm, (void*)obj);
        }
        return (CObject*)cwpfviewNewCustomControlGroup;
    }
    #endregion

    #region IDD

    /// <returns>CRuntimeClass</returns>
    internal static unsafe CRuntimeClass* CWPFView_GetThisClass()
    {
        return Module1.efr();
    }
    #endregion

    #region CWPFView

    internal static unsafe AFX_MSGMAP* CWPFView_GetMessageMap(CWPFView* o)
    {
        return Module1.CWPFView_GetThisMessageMap();
    }

    internal static unsafe int CWPFView_Create(CWPFView* o, char* lpszClassName, char* lpszWindowName, uint dwStyle, tagRECT* rect, CWnd* pParentWnd, uint nID, CCreateContext* pContext)
    {
        int num1 = Module1.CWnd_Create((CWnd*)o, lpszClassName, lpszWindowName, dwStyle, rect, pParentWnd, nID, pContext);
        // The WPF element is built from the Type held in the handle slot at offset 380, using its
        // public parameterless constructor. That Type must be set through TypeRoot_Assign before creation, or
        // Activator.CreateInstance throws on a null type.
        Module1.FrameworkElementRoot_Assign((jo*)((nint)o + 376), (FrameworkElement)Activator.CreateInstance(Module1.TypeRoot_Get((il*)((nint)o + 380))));
        ICommandTarget commandTarget = (object)Module1.FrameworkElementRoot_Get((jo*)((nint)o + 376)) as ICommandTarget;
        if (commandTarget != null)
        {
            CWPFCommandSource source = new CWPFCommandSource();
            // The command source is held through the handle at offset 384, so it stays alive as
            // long as the view does. It is stored before Initialize so it is already rooted when
            // the target starts using it.
            Module1.ObjectRoot_Assign((ht*)((nint)o + 384), (object)source);
            commandTarget.Initialize((ICommandSource)source);
        }
        int num2;
        // Creation counts as successful only when the native window creation succeeded and the
        // managed element was stored. Either failure returns 0.
        if (num1 != 0 && Module1.FrameworkElementRoot_Get((jo*)((nint)o + 376)) != null)
            num2 = 1;
        else
            num2 = 0;
        return num2;
    }

    internal static unsafe int CWPFView_PreTranslateMessage(CWPFView* o, tagMSG* pMsg)
    {
        // Only this one key-down message is copied to the window handle at offset 392, with its
        // lParam passed through. After that it still goes through normal pre-translation below, so
        // it is handled in both places.
        if (pMsg->message == 256U && pMsg->wParam == 13U)
            Module1.SendMessageW(*(int*)((nint)o + 392), 256U, 13U, pMsg->lParam);
        return Module1.efp((CWnd*)o, pMsg);
    }

    internal static unsafe int CWPFView_OnEraseBkgnd(CWPFView* o, CDC* pDC)
    {
        return 1;
    }
    #endregion

    #region managed_element

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe il* TypeRoot_Assign(il* o, Type val)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Target = val;
        return o;
    }

    [System.Security.SecuritySafeCritical]

    internal static unsafe Type TypeRoot_Get(il* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        return (Type)handle.Target;
    }
    #endregion

    #region managed_element

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ht* ObjectRoot_Assign(ht* o, object val)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Target = val;
        return o;
    }

    [System.Security.SecuritySafeCritical]

    internal static unsafe object ObjectRoot_Get(ht* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        return handle.Target;
    }
    #endregion

    #region managed_element

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FrameworkElementRoot_Destruct(jo* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Free();
        *(int*)o = 0;
    }

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe jo* FrameworkElementRoot_Assign(jo* o, FrameworkElement val)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Target = val;
        return o;
    }
    #endregion

    #region managed_element

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void HwndSourceRoot_Destruct(lw* o)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Free();
        *(int*)o = 0;
    }

    [System.Security.SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe lw* HwndSourceRoot_Assign(lw* o, HwndSource val)
    {
        IntPtr gcroot = new IntPtr(*(int*)o);
        GCHandle handle = (GCHandle)gcroot;
        handle.Target = val;
        return o;
    }
    #endregion
}

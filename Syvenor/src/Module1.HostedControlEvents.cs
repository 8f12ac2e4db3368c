using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;

internal partial class Module1
{
    /// <summary>
    /// Gets the WPF element held in a CWPFView's handle slot (offset 376);
    /// FrameworkElementRoot_Assign stores it, FrameworkElementRoot_Destruct frees it.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe FrameworkElement FrameworkElementRoot_Get(jo* o)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)o);
        return (FrameworkElement)handle.Target;
    }

    // The managed part of each hosted control's set-up, as CDeliveryScheduleView_OnInitialUpdate is
    // the delivery schedule view's: the control is read from where the native object keeps it, and
    // its events are hooked to the proxy of the object's delegate map. A WPF view's element is made
    // by its Create (CWPFView_Create) and held at +376. The delegate map is a view's last member
    // (CDeliveryScheduleView_OnInitialUpdate's at +260 of 268 bytes,
    // CResultsViewerView_OnInitialUpdate's at +268 of 276), so each view's map below is at its size
    // (the CreateObject's @new) less 8.

    /// <summary>The managed part of the equipment grid view's initial update.</summary>
    internal static unsafe void CEquipmentGridView_OnInitialUpdate(CEquipmentGridView* pThis)
    {
        EquipmentGrid.EquipmentGridCtrl pGrid = (EquipmentGrid.EquipmentGridCtrl)FrameworkElementRoot_Get((jo*)((nint)pThis + 376));
        if (null != pGrid)
        {
            msclr.delegate_map.@internal.CEquipmentGridView_delegate_map_t_type* pMap = (msclr.delegate_map.@internal.CEquipmentGridView_delegate_map_t_type*)((nint)pThis + 408);
            pGrid.GridUpdatedEvent += new EquipmentGrid.EquipmentGridCtrl.GridUpdatedEventHandler(CEquipmentGridView_get_MarshalToManaged(pMap, pThis).OnGridUpdated);
            pGrid.GridRequestEvent += new EquipmentGrid.EquipmentGridCtrl.GridRequestEventHandler(CEquipmentGridView_get_MarshalToManaged(pMap, pThis).OnGridRequest);
        }
    }

    /// <summary>The managed part of the flow grid view's initial update.</summary>
    internal static unsafe void CFlowGridView_OnInitialUpdate(CFlowGridView* pThis)
    {
        FlowGrid.FlowGridCtrl pGrid = (FlowGrid.FlowGridCtrl)FrameworkElementRoot_Get((jo*)((nint)pThis + 376));
        if (null != pGrid)
        {
            msclr.delegate_map.@internal.OnSelectedTableChangedEventHandler_delegate_type* pMap = (msclr.delegate_map.@internal.OnSelectedTableChangedEventHandler_delegate_type*)((nint)pThis + 504);
            pGrid.GridUpdatedEvent += new FlowGrid.FlowGridCtrl.GridUpdatedEventHandler(OnSelectedTableChangedEventHandler(pMap, pThis).OnGridUpdated);
            pGrid.GridRequestEvent += new FlowGrid.FlowGridCtrl.GridRequestEventHandler(OnSelectedTableChangedEventHandler(pMap, pThis).OnGridRequest);
        }
    }

    /// <summary>The managed part of the scheduled grid view's initial update.</summary>
    internal static unsafe void CScheduledGridView_OnInitialUpdate(CScheduledGridView* pThis)
    {
        ScheduledGrid.ScheduledGridCtrl pGrid = (ScheduledGrid.ScheduledGridCtrl)FrameworkElementRoot_Get((jo*)((nint)pThis + 376));
        if (null != pGrid)
        {
            li* pMap = (li*)((nint)pThis + 412);
            pGrid.GridUpdatedEvent += new ScheduledGrid.ScheduledGridCtrl.GridUpdatedEventHandler(OnSelectedActivityChangedEventHandler(pMap, pThis).OnGridUpdated);
            pGrid.GridRequestEvent += new ScheduledGrid.ScheduledGridCtrl.GridRequestEventHandler(OnSelectedActivityChangedEventHandler(pMap, pThis).OnGridRequest);
            pGrid.SelectedActivityChanged += new ScheduledGrid.ScheduledGridCtrl.SelectedActivityChangedEventHandler(OnSelectedActivityChangedEventHandler(pMap, pThis).OnSelectedActivityChanged);
        }
    }

    /// <summary>The managed part of the parallel block grid view's initial update.</summary>
    internal static unsafe void CParallelBlockGridView_OnInitialUpdate(CParallelBlockGridView* pThis)
    {
        ParallelBlockGrid.ParallelBlockGridCtrl pGrid = (ParallelBlockGrid.ParallelBlockGridCtrl)FrameworkElementRoot_Get((jo*)((nint)pThis + 376));
        if (null != pGrid)
        {
            msclr.delegate_map.@internal.ParallelBlockGridViewProxyFactory* pMap = (msclr.delegate_map.@internal.ParallelBlockGridViewProxyFactory*)((nint)pThis + 408);
            pGrid.GridUpdatedEvent += new ParallelBlockGrid.ParallelBlockGridCtrl.GridUpdatedEventHandler(GetDelegateProxy(pMap, pThis).OnGridUpdated);
            pGrid.GridRequestEvent += new ParallelBlockGrid.ParallelBlockGridCtrl.GridRequestEventHandler(GetDelegateProxy(pMap, pThis).OnGridRequest);
        }
    }

    /// <summary>The managed part of the resource grid view's initial update.</summary>
    internal static unsafe void CResourceGridView_OnInitialUpdate(CResourceGridView* pThis)
    {
        ResourceGrid.ResourceGridCtrl pGrid = (ResourceGrid.ResourceGridCtrl)FrameworkElementRoot_Get((jo*)((nint)pThis + 376));
        if (null != pGrid)
        {
            msclr.delegate_map.@internal.ju* pMap = (msclr.delegate_map.@internal.ju*)((nint)pThis + 408);
            pGrid.GridUpdatedEvent += new ResourceGrid.ResourceGridCtrl.GridUpdatedEventHandler(CResourceGridView_get_MarshalToManaged(pMap, pThis).OnGridUpdated);
            pGrid.GridRequestEvent += new ResourceGrid.ResourceGridCtrl.GridRequestEventHandler(CResourceGridView_get_MarshalToManaged(pMap, pThis).OnGridRequest);
        }
    }

    /// <summary>The managed part of the conditional grid view's initial update.</summary>
    internal static unsafe void CConditionalGridView_OnInitialUpdate(CConditionalGridView* pThis)
    {
        ConditionalGrid.ConditionalGridCtrl pGrid = (ConditionalGrid.ConditionalGridCtrl)FrameworkElementRoot_Get((jo*)((nint)pThis + 376));
        if (null != pGrid)
        {
            msclr.delegate_map.@internal.jy* pMap = (msclr.delegate_map.@internal.jy*)((nint)pThis + 412);
            pGrid.GridUpdatedEvent += new ConditionalGrid.ConditionalGridCtrl.GridUpdatedEventHandler(CConditionalGridView_get_MarshalToManaged(pMap, pThis).OnGridUpdated);
            pGrid.GridRequestEvent += new ConditionalGrid.ConditionalGridCtrl.GridRequestEventHandler(CConditionalGridView_get_MarshalToManaged(pMap, pThis).OnGridRequest);
        }
    }

    /// <summary>
    /// Hooks the toolbox sited in pHost (site at +108, as 017's iiq reads it) to the toolbox proxy
    /// (128 bytes, map at +120); its got-focus event reaches the native eet.
    /// </summary>
    internal static unsafe void CManagedComponentToolboxProxy_Attach(CManagedComponentToolboxProxy* pThis, ToolBoxControlHost* pHost)
    {
        Microsoft.VisualC.MFC.CWinFormsControlSite* pSite = (Microsoft.VisualC.MFC.CWinFormsControlSite*)*(int*)((nint)pHost + 108);
        ToolBoxCtrl.ToolBox pToolBox = null;
        if (pSite != null)
        {
            pToolBox = (ToolBoxCtrl.ToolBox)CWinFormsControlSite_get_WinformsControl(pSite);
        }
        if (null != pToolBox)
        {
            ln* pMap = (ln*)((nint)pThis + 120);
            pToolBox.CustomGotFocusEvent += new ToolBoxCtrl.ToolBox.CustomGotFocusEventHandler(CManagedComponentToolboxProxy_get_MarshalToManaged(pMap, pThis).OnGotFocus);
        }
    }

    /// <summary>
    /// Hooks the icon picker sited in pHost to the icon panel proxy, whose map is passed in (the
    /// proxy's size is nowhere in the code); Cancel reaches CIconSelectionPanelProxy_OnCancelClicked.
    /// </summary>
    internal static unsafe void CIconSelectionPanelProxy_Attach(CIconSelectionPanelProxy* pThis, IconSelectionControlHost* pHost, lt* pMap)
    {
        Microsoft.VisualC.MFC.CWinFormsControlSite* pSite = (Microsoft.VisualC.MFC.CWinFormsControlSite*)*(int*)((nint)pHost + 108);
        ToolBoxCtrl.IconSelectionControl pPanel = null;
        if (pSite != null)
        {
            pPanel = (ToolBoxCtrl.IconSelectionControl)CWinFormsControlSite_get_WinformsControl(pSite);
        }
        if (null != pPanel)
        {
            pPanel.CancelClickedEvent += new ToolBoxCtrl.IconSelectionControl.CancelClickedEventHandler(CIconSelectionPanelProxy_get_MarshalToManaged(pMap, pThis).OnCancelClicked);
        }
    }
}

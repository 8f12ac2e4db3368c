// Stand-in for the native views' handlers that the delegate proxies call. In the host program these
// are member functions of the native views; the native program is absent, so each one only records
// what reached it (NativeHost.NativeSinkLog). This file is part of <Module> (class Module1) and is
// compiled into Syvenor and ElmeDex; jha and ilm, which 017's own handlers call, only into ElmeDex.
using System;
using NativeHost;

internal unsafe partial class Module1
{
    internal static void CDeliveryScheduleView_OnScheduleUpdated(CDeliveryScheduleView* pThis, object sender, DeliveryScheduleCtrl.DeliveryScheduleCtrl.ScheduleUpdatedEventArgs e)
    {
        NativeSinkLog.Record("CDeliveryScheduleView_OnScheduleUpdated", (IntPtr)pThis, sender, e);
    }

    internal static void CDeliveryScheduleView_OnUpdateCargoAcceptancePolicy(CDeliveryScheduleView* pThis, object sender, ref DeliveryScheduleCtrl.DeliveryScheduleCtrl.UpdateCargoAcceptancePolicyEventArgs e)
    {
        NativeSinkLog.Record("CDeliveryScheduleView_OnUpdateCargoAcceptancePolicy", (IntPtr)pThis, sender, e);
    }

    internal static void CEquipmentGridView_OnGridUpdated(CEquipmentGridView* pThis, object sender, EquipmentGrid.EquipmentGridCtrl.GridUpdatedEventArgs e)
    {
        NativeSinkLog.Record("CEquipmentGridView_OnGridUpdated", (IntPtr)pThis, sender, e);
    }

    internal static void CEquipmentGridView_OnGridRequest(CEquipmentGridView* pThis, object sender, EquipmentGrid.EquipmentGridCtrl.GridRequestEventArgs e)
    {
        NativeSinkLog.Record("CEquipmentGridView_OnGridRequest", (IntPtr)pThis, sender, e);
    }

    internal static void CFlowGridView_OnGridUpdated(CFlowGridView* pThis, object sender, FlowGrid.FlowGridCtrl.GridUpdatedEventArgs e)
    {
        NativeSinkLog.Record("CFlowGridView_OnGridUpdated", (IntPtr)pThis, sender, e);
    }

    internal static void CFlowGridView_OnGridRequest(CFlowGridView* pThis, object sender, FlowGrid.FlowGridCtrl.GridRequestEventArgs e)
    {
        NativeSinkLog.Record("CFlowGridView_OnGridRequest", (IntPtr)pThis, sender, e);
    }

    internal static void CScheduledGridView_OnGridUpdated(CScheduledGridView* pThis, object sender, ScheduledGrid.ScheduledGridCtrl.GridUpdatedEventArgs e)
    {
        NativeSinkLog.Record("CScheduledGridView_OnGridUpdated", (IntPtr)pThis, sender, e);
    }

    internal static void CScheduledGridView_OnGridRequest(CScheduledGridView* pThis, object sender, ScheduledGrid.ScheduledGridCtrl.GridRequestEventArgs e)
    {
        NativeSinkLog.Record("CScheduledGridView_OnGridRequest", (IntPtr)pThis, sender, e);
    }

    /// <summary>Receives the value the toolbox proxy reads at offset 8 of its native object.</summary>
    internal static void eet(int nf)
    {
        NativeSinkLog.Record("eet", (IntPtr)nf);
    }

    internal static void CScheduledGridView_OnSelectedActivityChanged(CScheduledGridView* pThis, object sender, ScheduledGrid.ScheduledGridCtrl.SelectedActivityChangedEventArgs e)
    {
        NativeSinkLog.Record("CScheduledGridView_OnSelectedActivityChanged", (IntPtr)pThis, sender, e);
    }

    internal static void CConditionalGridView_OnGridUpdated(CConditionalGridView* pThis, object sender, ConditionalGrid.ConditionalGridCtrl.GridUpdatedEventArgs e)
    {
        NativeSinkLog.Record("CConditionalGridView_OnGridUpdated", (IntPtr)pThis, sender, e);
    }

    internal static void CConditionalGridView_OnGridRequest(CConditionalGridView* pThis, object sender, ConditionalGrid.ConditionalGridCtrl.GridRequestEventArgs e)
    {
        NativeSinkLog.Record("CConditionalGridView_OnGridRequest", (IntPtr)pThis, sender, e);
    }

    internal static void CParallelBlockGridView_OnGridUpdated(CParallelBlockGridView* pThis, object sender, ParallelBlockGrid.ParallelBlockGridCtrl.GridUpdatedEventArgs e)
    {
        NativeSinkLog.Record("CParallelBlockGridView_OnGridUpdated", (IntPtr)pThis, sender, e);
    }

    internal static void CParallelBlockGridView_OnGridRequest(CParallelBlockGridView* pThis, object sender, ParallelBlockGrid.ParallelBlockGridCtrl.GridRequestEventArgs e)
    {
        NativeSinkLog.Record("CParallelBlockGridView_OnGridRequest", (IntPtr)pThis, sender, e);
    }

    internal static void CResourceGridView_OnGridUpdated(CResourceGridView* pThis, object sender, ResourceGrid.ResourceGridCtrl.GridUpdatedEventArgs e)
    {
        NativeSinkLog.Record("CResourceGridView_OnGridUpdated", (IntPtr)pThis, sender, e);
    }

    internal static void CResourceGridView_OnGridRequest(CResourceGridView* pThis, object sender, ResourceGrid.ResourceGridCtrl.GridRequestEventArgs e)
    {
        NativeSinkLog.Record("CResourceGridView_OnGridRequest", (IntPtr)pThis, sender, e);
    }

    internal static void CIconSelectionPanelProxy_OnCancelClicked(CIconSelectionPanelProxy* pThis, object sender, EventArgs e)
    {
        NativeSinkLog.Record("CIconSelectionPanelProxy_OnCancelClicked", (IntPtr)pThis, sender, e);
    }

#if ELMEDEX
    /// <summary>Receives the toolbox bar: from 017's toolbox handler CManagedComponentToolboxProxy_HandleGotFocus (offset 8 of its proxy) and from the bar's iic.</summary>
    internal static void jha(CWnd* pWnd)
    {
        NativeSinkLog.Record("jha", (IntPtr)pWnd);
    }

    /// <summary>Receives the value 017's icon panel handler (CIconSelectionPanelProxy_HandleCancelClicked) reads at offset 12 of its proxy.</summary>
    internal static void ilm(int n)
    {
        NativeSinkLog.Record("ilm", (IntPtr)n);
    }
#endif

    internal static void CResultsViewerView_OnPaneHeaderTextUpdated(CResultsViewerView* pThis, object sender, EventArgs e)
    {
        NativeSinkLog.Record("CResultsViewerView_OnPaneHeaderTextUpdated", (IntPtr)pThis, sender, e);
    }

    internal static void CResultsViewerView_OnResultsViewerRequest(CResultsViewerView* pThis, object sender, EventArgs e)
    {
        NativeSinkLog.Record("CResultsViewerView_OnResultsViewerRequest", (IntPtr)pThis, sender, e);
    }
}

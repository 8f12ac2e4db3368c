// Stand-in for the native views' handlers that the delegate proxies call. In the host program these
// are member functions of the native views; the native program is absent, so each one only records
// what reached it (NativeHost.NativeSinkLog). This file is part of <Module> (class Module1) and is
// compiled into Syvenor and ElmeDex.
using System;
using NativeHost;

internal unsafe partial class Module1
{
    internal static void cws(CDeliveryScheduleView* pThis, object sender, DeliveryScheduleCtrl.DeliveryScheduleCtrl.ScheduleUpdatedEventArgs e)
    {
        NativeSinkLog.Record("cws", (IntPtr)pThis, sender, e);
    }

    internal static void cwt(CDeliveryScheduleView* pThis, object sender, ref DeliveryScheduleCtrl.DeliveryScheduleCtrl.UpdateCargoAcceptancePolicyEventArgs e)
    {
        NativeSinkLog.Record("cwt", (IntPtr)pThis, sender, e);
    }

    internal static void cyt(CEquipmentGridView* pThis, object sender, EquipmentGrid.EquipmentGridCtrl.GridUpdatedEventArgs e)
    {
        NativeSinkLog.Record("cyt", (IntPtr)pThis, sender, e);
    }

    internal static void cyu(CEquipmentGridView* pThis, object sender, EquipmentGrid.EquipmentGridCtrl.GridRequestEventArgs e)
    {
        NativeSinkLog.Record("cyu", (IntPtr)pThis, sender, e);
    }

    internal static void dcm(CFlowGridView* pThis, object sender, FlowGrid.FlowGridCtrl.GridUpdatedEventArgs e)
    {
        NativeSinkLog.Record("dcm", (IntPtr)pThis, sender, e);
    }

    internal static void dcr(CFlowGridView* pThis, object sender, FlowGrid.FlowGridCtrl.GridRequestEventArgs e)
    {
        NativeSinkLog.Record("dcr", (IntPtr)pThis, sender, e);
    }

    internal static void dhg(CScheduledGridView* pThis, object sender, ScheduledGrid.ScheduledGridCtrl.GridUpdatedEventArgs e)
    {
        NativeSinkLog.Record("dhg", (IntPtr)pThis, sender, e);
    }

    internal static void dhh(CScheduledGridView* pThis, object sender, ScheduledGrid.ScheduledGridCtrl.GridRequestEventArgs e)
    {
        NativeSinkLog.Record("dhh", (IntPtr)pThis, sender, e);
    }

    /// <summary>Receives the value the toolbox proxy reads at offset 8 of its native object.</summary>
    internal static void eet(int nf)
    {
        NativeSinkLog.Record("eet", (IntPtr)nf);
    }

    internal static void CResultsViewerView_OnPaneHeaderTextUpdated(CResultsViewerView* pThis, object sender, EventArgs e)
    {
        NativeSinkLog.Record("CResultsViewerView_OnPaneHeaderTextUpdated", (IntPtr)pThis, sender, e);
    }

    internal static void CResultsViewerView_OnResultsViewerRequest(CResultsViewerView* pThis, object sender, EventArgs e)
    {
        NativeSinkLog.Record("CResultsViewerView_OnResultsViewerRequest", (IntPtr)pThis, sender, e);
    }
}

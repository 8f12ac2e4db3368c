/*
 * Does the native side's part for three jobs of the host program's managed half (008, Syvenor), with
 * the delivery schedule control, and prints what arrived:
 *  1. the control's events reach its native view through the view's delegate proxy, and after
 *     detach the proxy refuses;
 *  2. managed objects are held for native code in handle slots (create, set, get, free);
 *  3. module teardown runs the registered handlers in reverse order (printed at exit).
 * The native view is a block of unmanaged memory laid out as the code reads it; the native handler
 * the proxy calls is the stand-in in stubs/NativeHost, which records what reached it.
 *
 * Usage: NativeHostSide [package.xml]   (default: samples/DeliveryPackage.xml beside the exe)
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CrtImplementationDetails;
using CYLATRO.ResultsViewer;
using Microsoft.VisualC.MFC;
using NativeHost;
using DSCtrl = DeliveryScheduleCtrl.DeliveryScheduleCtrl;

namespace NativeHostSide
{
    internal static unsafe class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string strPackage = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "DeliveryPackage.xml");
            PassControlEvents(File.ReadAllText(strPackage));
            HoldObjectsInSlots();
            RegisterTeardown();
        }

        /// <summary>
        /// Allocates a zeroed native object of the given size.
        /// </summary>
        private static byte* NewNative(int nSize)
        {
            byte* p = (byte*)Marshal.AllocHGlobal(nSize);
            for (int i = 0; i < nSize; i++)
            {
                p[i] = 0;
            }
            return p;
        }

        private static void PassControlEvents(string strPackage)
        {
            Console.WriteLine("1. Control events through the delivery schedule view's proxy");
            // The view as its CreateObject allocates it; its constructor makes the handle slots
            // for the grid (+256) and for the delegate map's proxy (+260, handle at +264).
            CDeliveryScheduleView* pView = (CDeliveryScheduleView*)NewNative(268);
            CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* pGrid = (CDeliveryScheduleView_CAutoDeliveryScheduleCtrl*)((byte*)pView + 256);
            msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type* pMap = (msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type*)((byte*)pView + 260);
            Module1.CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_init(pGrid);
            Module1.CDeliveryScheduleView_proxy_map_t_init_m_pNativeProxy((CDeliveryScheduleView_proxy_map_t_type*)((byte*)pView + 264));

            // The MFC view creates the control and sites it in its window; the site keeps MFC's
            // events helper, which holds the control, in a handle at +240.
            DSCtrl ctrl = new DSCtrl();
            Form window = new Form();
            ctrl.Dock = DockStyle.Fill;
            window.Controls.Add(ctrl);
            window.Show();
            CWinFormsControlSite* pSite = (CWinFormsControlSite*)NewNative(244);
            GCHandle helper = GCHandle.Alloc(new CWinFormsEventsHelper { m_pControl = ctrl });
            *(int*)((byte*)pSite + 240) = GCHandle.ToIntPtr(helper).ToInt32();

            // OnInitialUpdate (Module1.CDeliveryScheduleView_OnInitialUpdate) first runs MFC's own
            // (native, absent here), then its own pieces, in its order: the control from the site,
            // kept at +256, and, when there, its events hooked to the view's proxy.
            Module1.CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_set_Control(pGrid, (DSCtrl)Module1.CWinFormsControlSite_get_WinformsControl(pSite));
            if (null != Module1.CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_get_Control(pGrid))
            {
                Module1.CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_get_Control_1(pGrid).ScheduleUpdatedEvent += new DSCtrl.ScheduleUpdatedEventHandler(Module1.CDeliveryScheduleView_get_MarshalToManaged(pMap, pView).OnScheduleUpdated);
                Module1.CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_get_Control_1(pGrid).UpdateCargoAcceptancePolicyEvent += new DSCtrl.UpdateCargoAcceptancePolicyEventHandler(Module1.CDeliveryScheduleView_get_MarshalToManaged(pMap, pView).OnUpdateCargoAcceptancePolicy);
            }

            // The view hands the control its data; the control then reports the schedule and a new
            // cargo acceptance policy.
            ctrl.SetData(strPackage);
            ctrl.OnScheduleUpdated();
            ctrl.OnUpdateCargoAcceptancePolicy(new DeliveryScheduleCtrl.CargoAcceptancePolicy(), DSCtrl.UpdateCargoAcceptancePolicyEventArgs.ActionType.eCreating);
            foreach (NativeSinkCall call in NativeSinkLog.Calls)
            {
                Console.WriteLine("   native handler {0} of view 0x{1:X} got {2} from {3}", call.m_strSink, call.m_pView.ToInt64(), Describe(call.m_args[1]), call.m_args[0].GetType().Name);
            }

            // The view's destructor detaches the proxy before the native object goes.
            CDeliveryScheduleView.delegate_proxy_type proxy = Module1.CDeliveryScheduleView_get_MarshalToManaged(pMap, pView);
            proxy.detach();
            try
            {
                proxy.OnScheduleUpdated(ctrl, new DSCtrl.ScheduleUpdatedEventArgs(""));
                Console.WriteLine("   after detach the proxy still called the view");
            }
            catch (ArgumentNullException ex)
            {
                Console.WriteLine("   after detach the proxy refuses: {0}", ex.ParamName.Split('(')[0].Trim());
            }
            Module1.CDeliveryScheduleView_proxy_map_t_reset_m_pNativeProxy((CDeliveryScheduleView_proxy_map_t_type*)((byte*)pView + 264));
            Module1.CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_reset(pGrid);
            helper.Free();
            window.Close();
            Marshal.FreeHGlobal((IntPtr)pSite);
            Marshal.FreeHGlobal((IntPtr)pView);
        }

        private static string Describe(object args)
        {
            if (args is DSCtrl.ScheduleUpdatedEventArgs)
            {
                return string.Format("the schedule ({0} characters of XML)", ((DSCtrl.ScheduleUpdatedEventArgs)args).XML.Length);
            }
            DSCtrl.UpdateCargoAcceptancePolicyEventArgs policyArgs = (DSCtrl.UpdateCargoAcceptancePolicyEventArgs)args;
            return string.Format("policy action {0} ({1} characters of XML)", policyArgs.Action, policyArgs.XML.Length);
        }

        private static void HoldObjectsInSlots()
        {
            Console.WriteLine("2. Managed objects held in a native handle slot");
            ControllerRoot* pSlot = (ControllerRoot*)NewNative(IntPtr.Size);
            Module1.ControllerRoot_Construct(pSlot, null);
            Console.WriteLine("   create: the slot holds handle 0x{0:X}", (*(IntPtr*)pSlot).ToInt64());

            ViewCollection firstViews = new ViewCollection();
            Controller first = new Controller(firstViews, null);
            Module1.AutoGcRootReset((msclr.AutoController*)pSlot, first);
            Console.WriteLine("   set: get returns the first controller: {0}", ReferenceEquals(Module1.ControllerRoot_Get(pSlot), first));

            Controller second = new Controller(new ViewCollection(), null);
            Module1.AutoGcRootReset((msclr.AutoController*)pSlot, second);
            Console.WriteLine("   set again: get returns the second: {0}; the first was disposed: {1}", ReferenceEquals(Module1.ControllerRoot_Get(pSlot), second), firstViews.IsDisposed);

            Module1.ControllerRoot_Destruct(pSlot);
            Console.WriteLine("   free: the slot is 0x{0:X}", (*(IntPtr*)pSlot).ToInt64());
            Marshal.FreeHGlobal((IntPtr)pSlot);
        }

        private static void RegisterTeardown()
        {
            Console.WriteLine("3. Module teardown handlers (run at exit, last registered first)");
            ModuleUninitializer._ModuleUninitializer.AddHandler((sender, e) => Console.WriteLine("   teardown: handler 1, registered first"));
            ModuleUninitializer._ModuleUninitializer.AddHandler((sender, e) => Console.WriteLine("   teardown: handler 2, registered last"));
        }
    }
}

extern alias ElmeDex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Windows.Forms;
using CrtImplementationDetails;
using CYLATRO.ResultsViewer;
using Microsoft.VisualC.MFC;
using NativeHost;
using ToolBoxCtrl;
using Xunit;
using DSCtrl = DeliveryScheduleCtrl.DeliveryScheduleCtrl;

namespace Syvenor.Tests
{
    /// <summary>
    /// The managed half of the host program, with the native side played by the test: native
    /// objects are zeroed unmanaged blocks laid out as the code reads them.
    /// </summary>
    public unsafe class GlueTests
    {
        private static byte* NewNative(int nSize)
        {
            byte* p = (byte*)Marshal.AllocHGlobal(nSize);
            for (int i = 0; i < nSize; i++)
            {
                p[i] = 0;
            }
            return p;
        }

        [Fact]
        public void ControlEventReachesNativeViewThroughProxyUntilDetached()
        {
            CDeliveryScheduleView* pView = (CDeliveryScheduleView*)NewNative(268);
            msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type* pMap = (msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type*)((byte*)pView + 260);
            Module1.CDeliveryScheduleView_proxy_map_t_init_m_pNativeProxy((CDeliveryScheduleView_proxy_map_t_type*)((byte*)pView + 264));
            CDeliveryScheduleView.delegate_proxy_type proxy = Module1.CDeliveryScheduleView_get_MarshalToManaged(pMap, pView);
            Assert.Same(proxy, Module1.CDeliveryScheduleView_get_MarshalToManaged(pMap, pView));

            DSCtrl ctrl = new DSCtrl();
            ctrl.UpdateCargoAcceptancePolicyEvent += new DSCtrl.UpdateCargoAcceptancePolicyEventHandler(proxy.OnUpdateCargoAcceptancePolicy);
            NativeSinkLog.Calls.Clear();
            ctrl.OnUpdateCargoAcceptancePolicy(new DeliveryScheduleCtrl.CargoAcceptancePolicy(), DSCtrl.UpdateCargoAcceptancePolicyEventArgs.ActionType.eDeleting);

            NativeSinkCall call = Assert.Single(NativeSinkLog.Calls);
            Assert.Equal("CDeliveryScheduleView_OnUpdateCargoAcceptancePolicy", call.m_strSink);
            Assert.Equal((IntPtr)pView, call.m_pView);
            Assert.Same(ctrl, call.m_args[0]);
            Assert.Equal(DSCtrl.UpdateCargoAcceptancePolicyEventArgs.ActionType.eDeleting, ((DSCtrl.UpdateCargoAcceptancePolicyEventArgs)call.m_args[1]).Action);

            proxy.detach();
            Assert.Throws<ArgumentNullException>(() => proxy.OnScheduleUpdated(ctrl, new DSCtrl.ScheduleUpdatedEventArgs("<x/>")));
            Assert.Single(NativeSinkLog.Calls);
            Module1.CDeliveryScheduleView_proxy_map_t_reset_m_pNativeProxy((CDeliveryScheduleView_proxy_map_t_type*)((byte*)pView + 264));
            Marshal.FreeHGlobal((IntPtr)pView);
        }

        [DllImport("libc")]
        private static extern IntPtr mmap(IntPtr pAddr, UIntPtr nLength, int nProt, int nFlags, int fd, IntPtr nOffset);

        [DllImport("libc")]
        private static extern int munmap(IntPtr pAddr, UIntPtr nLength);

        /// <summary>
        /// Sites the control as MFC does and returns the host window: it keeps the site at +108, the
        /// site keeps the events helper's handle at +240. The site goes below 2 GB, because the host
        /// keeps it in a 32-bit slot and Mono runs 64-bit here: it is mapped at the first free hint
        /// from 1 GB up, in 64 KB steps (page aligned for 4, 16 and 64 KB pages), with
        /// MAP_FIXED_NOREPLACE, whose value is the same on x86-64 and Arm64 (MAP_32BIT is x86-64 only).
        /// </summary>
        private static byte* SiteControl(Control control)
        {
            const long nLimit = 0x80000000;
            byte* pSite = null;
            for (long nHint = 0x40000000; pSite == null && nHint < nLimit; nHint += 0x10000)
            {
                // PROT_READ | PROT_WRITE; MAP_PRIVATE | MAP_ANONYMOUS | MAP_FIXED_NOREPLACE. A hint in
                // use fails (EEXIST); a kernel without the flag may place it elsewhere: kept if below 2 GB.
                IntPtr p = mmap((IntPtr)nHint, (UIntPtr)244u, 3, 0x100022, -1, IntPtr.Zero);
                if (p == (IntPtr)(-1))
                {
                    continue;
                }
                if ((long)p + 244 <= nLimit)
                {
                    pSite = (byte*)p;
                }
                else
                {
                    munmap(p, (UIntPtr)244u);
                }
            }
            if (pSite == null)
            {
                Assert.Fail("No mapping below 2 GB could be made for the control site.");
            }
            *(int*)(pSite + 240) = GCHandle.ToIntPtr(GCHandle.Alloc(new CWinFormsEventsHelper { m_pControl = control })).ToInt32();
            byte* pHost = NewNative(112);
            *(int*)(pHost + 108) = (int)pSite;
            return pHost;
        }

        private static string[] SinksReached()
        {
            return NativeSinkLog.Calls.Select(c => c.m_strSink + " 0x" + c.m_pView.ToString("x")).ToArray();
        }

        [Fact]
        public void ToolboxFocusReachesEachModulesOwnHandler()
        {
            // Mono's ToolStripPanel refuses the ToolBox constructor's transparent BackColor; the
            // focus event needs nothing that the constructor makes.
            ToolBox toolBox = (ToolBox)FormatterServices.GetUninitializedObject(typeof(ToolBox));
            GC.SuppressFinalize(toolBox);
            ToolBoxControlHost* pHost = (ToolBoxControlHost*)SiteControl(toolBox);
            // Each module's proxy keeps the bar at +8 and its delegate map at +120 (handle at +124).
            byte* pProxy = NewNative(128);
            byte* pElmeDexProxy = NewNative(128);
            *(int*)(pProxy + 8) = 0x508;
            *(int*)(pElmeDexProxy + 8) = 0x517;
            Module1.CManagedComponentToolboxProxy_proxy_map_t_init_m_pNativeProxy((ToolboxProxyDelegateHandle*)(pProxy + 124));
            ElmeDex::Module1.CManagedComponentToolboxProxy_proxy_map_t_init_m_pNativeProxy((ToolboxProxyDelegateHandle*)(pElmeDexProxy + 124));
            Module1.CManagedComponentToolboxProxy_Attach((CManagedComponentToolboxProxy*)pProxy, pHost);
            ElmeDex::Module1.CManagedComponentToolboxProxy_Attach((ElmeDex::CManagedComponentToolboxProxy*)pElmeDexProxy, pHost);
            NativeSinkLog.Calls.Clear();

            toolBox.OnGotFocusEvent();

            // 008's proxy calls the native eet, 017's its own CManagedComponentToolboxProxy_HandleGotFocus,
            // which calls the native jha.
            Assert.Equal(new[] { "eet 0x508", "jha 0x517" }, SinksReached());
        }

        [Fact]
        public void IconPanelCancelReachesEachModulesOwnHandler()
        {
            IconSelectionControl panel = new IconSelectionControl();
            IconSelectionControlHost* pHost = (IconSelectionControlHost*)SiteControl(panel);
            // 017's handler reads +12 of its proxy; each delegate map keeps its handle at +4.
            byte* pProxy = NewNative(16);
            byte* pElmeDexProxy = NewNative(16);
            *(int*)(pElmeDexProxy + 12) = 0x517;
            byte* pMap = NewNative(8);
            byte* pElmeDexMap = NewNative(8);
            Module1.CIconSelectionPanelProxy_proxy_map_t_init_m_pNativeProxy((IconPanelProxyDelegateHandle*)(pMap + 4));
            ElmeDex::Module1.CIconSelectionPanelProxy_proxy_map_t_init_m_pNativeProxy((IconPanelProxyDelegateHandle*)(pElmeDexMap + 4));
            Module1.CIconSelectionPanelProxy_Attach((CIconSelectionPanelProxy*)pProxy, pHost, (lt*)pMap);
            ElmeDex::Module1.CIconSelectionPanelProxy_Attach((ElmeDex::CIconSelectionPanelProxy*)pElmeDexProxy, pHost, (msclr.delegate_map.@internal.IconPanelProxyDelegateMap*)pElmeDexMap);
            NativeSinkLog.Calls.Clear();

            panel.Controls.OfType<Button>().First(b => b.Text == "Cancel").PerformClick();

            // 017's proxy calls its own CIconSelectionPanelProxy_HandleCancelClicked, which calls the native ilm.
            Assert.Equal(new[] { "CIconSelectionPanelProxy_OnCancelClicked 0x" + ((IntPtr)pProxy).ToString("x"), "ilm 0x517" }, SinksReached());
        }

        [Fact]
        public void TriggerDialogReturnsTheTypeSetOnIt()
        {
            // 017 reaches the dialog through a 32-bit pointer: a block below 2 GB, as the control site is.
            CTriggerTargetDlg* pDlg = (CTriggerTargetDlg*)*(int*)(SiteControl(new Control()) + 108);
            ElmeDex::Module1.CTriggerTargetDlg_SetType(pDlg, (CTriggerTargetDlg.TriggerType)2);
            Assert.Equal(2, (int)ElmeDex::Module1.CTriggerTargetDlg_GetType(pDlg));
        }

        [Fact]
        public void HandleSlotHoldsObjectUntilFreedAndReplacingDisposesTheOld()
        {
            // 008: the results viewer controller slot of a CResultsViewerView.
            ControllerRoot* pSlot = (ControllerRoot*)NewNative(IntPtr.Size);
            Module1.ControllerRoot_Construct(pSlot, null);
            ViewCollection firstViews = new ViewCollection();
            Controller first = new Controller(firstViews, null);
            Module1.AutoGcRootReset((msclr.AutoController*)pSlot, first);
            Module1.AutoGcRootReset((msclr.AutoController*)pSlot, first);
            Assert.False(firstViews.IsDisposed);
            Controller second = new Controller(new ViewCollection(), null);
            Module1.AutoGcRootReset((msclr.AutoController*)pSlot, second);
            Assert.True(firstViews.IsDisposed);
            Assert.Same(second, Module1.ControllerRoot_Get(pSlot));
            Module1.ControllerRoot_Destruct(pSlot);
            Assert.Equal(IntPtr.Zero, *(IntPtr*)pSlot);
            Marshal.FreeHGlobal((IntPtr)pSlot);

            // 017: a results holder slot.
            FlaringLogRoot* pRoot = (FlaringLogRoot*)NewNative(IntPtr.Size);
            var log = new ResultsFlaringLog();
            ElmeDex::Module1.CreateFlaringLogRoot(pRoot, log);
            Assert.Same(log, ElmeDex::Module1.GetFlaringLogRoot(pRoot));
            ElmeDex::Module1.SetFlaringLogRoot(pRoot, null);
            Assert.Null(ElmeDex::Module1.GetFlaringLogRoot(pRoot));
            ElmeDex::Module1.FreeFlaringLogRoot(pRoot);
            Assert.Equal(0, *(int*)pRoot);
            Marshal.FreeHGlobal((IntPtr)pRoot);
        }

        /// <summary>Collects, across application domains, what the teardown handlers did.</summary>
        public class Recorder : MarshalByRefObject
        {
            public readonly List<string> m_calls = new List<string>();

            public void Add(string strCall)
            {
                m_calls.Add(strCall);
            }
        }

        private static void RegisterTwoHandlers()
        {
            Recorder recorder = (Recorder)AppDomain.CurrentDomain.GetData("recorder");
            ModuleUninitializer._ModuleUninitializer.AddHandler((sender, e) => recorder.Add("first"));
            ModuleUninitializer._ModuleUninitializer.AddHandler((sender, e) => recorder.Add("second"));
        }

        [Fact]
        public void ModuleTeardownRunsHandlersInReverseOrder()
        {
            Recorder recorder = new Recorder();
            AppDomain domain = AppDomain.CreateDomain("module", null, AppDomain.CurrentDomain.SetupInformation);
            domain.SetData("recorder", recorder);
            domain.DoCallBack(RegisterTwoHandlers);
            AppDomain.Unload(domain);

            Assert.Equal(new[] { "second", "first" }, recorder.m_calls);
        }
    }
}

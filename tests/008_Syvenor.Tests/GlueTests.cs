extern alias ElmeDex;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CrtImplementationDetails;
using CYLATRO.ResultsViewer;
using NativeHost;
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
            msclr.delegate_map.@internal.kc* pMap = (msclr.delegate_map.@internal.kc*)((byte*)pView + 260);
            Module1.cxh((kd*)((byte*)pView + 264));
            CDeliveryScheduleView.delegate_proxy_type proxy = Module1.cxf(pMap, pView);
            Assert.Same(proxy, Module1.cxf(pMap, pView));

            DSCtrl ctrl = new DSCtrl();
            ctrl.UpdateCargoAcceptancePolicyEvent += new DSCtrl.UpdateCargoAcceptancePolicyEventHandler(proxy.OnUpdateCargoAcceptancePolicy);
            NativeSinkLog.Calls.Clear();
            ctrl.OnUpdateCargoAcceptancePolicy(new DeliveryScheduleCtrl.CargoAcceptancePolicy(), DSCtrl.UpdateCargoAcceptancePolicyEventArgs.ActionType.eDeleting);

            NativeSinkCall call = Assert.Single(NativeSinkLog.Calls);
            Assert.Equal("cwt", call.m_strSink);
            Assert.Equal((IntPtr)pView, call.m_pView);
            Assert.Same(ctrl, call.m_args[0]);
            Assert.Equal(DSCtrl.UpdateCargoAcceptancePolicyEventArgs.ActionType.eDeleting, ((DSCtrl.UpdateCargoAcceptancePolicyEventArgs)call.m_args[1]).Action);

            proxy.detach();
            Assert.Throws<ArgumentNullException>(() => proxy.OnScheduleUpdated(ctrl, new DSCtrl.ScheduleUpdatedEventArgs("<x/>")));
            Assert.Single(NativeSinkLog.Calls);
            Module1.cxi((kd*)((byte*)pView + 264));
            Marshal.FreeHGlobal((IntPtr)pView);
        }

        [Fact]
        public void HandleSlotHoldsObjectUntilFreedAndReplacingDisposesTheOld()
        {
            // 008: the results viewer controller slot of a CResultsViewerView.
            io* pSlot = (io*)NewNative(IntPtr.Size);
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
            alm* pRoot = (alm*)NewNative(IntPtr.Size);
            var log = new ElmeDex::CYLATRO.ResultsViewer.ResultsFlaringLog();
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

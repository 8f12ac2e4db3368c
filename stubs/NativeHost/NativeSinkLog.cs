// Stand-in for the native views' event handlers: the managed proxies hand each control event to a
// handler of the native view (Module1.CDeliveryScheduleView_OnScheduleUpdated,
// CEquipmentGridView_OnGridUpdated, CFlowGridView_OnGridRequest, eet ...). The native
// program is absent, so those handlers (Module1/Sinks.cs) only record here what reached them.
using System;
using System.Collections.Generic;

namespace NativeHost
{
    /// <summary>
    /// One call that reached a native view's handler.
    /// </summary>
    public class NativeSinkCall
    {
        /// <summary>Name of the native handler, e.g. "CDeliveryScheduleView_OnScheduleUpdated".</summary>
        public string m_strSink;
        /// <summary>The native view (or the value the proxy read from it).</summary>
        public IntPtr m_pView;
        /// <summary>The sender and event arguments as the proxy passed them.</summary>
        public object[] m_args;
    }

    /// <summary>
    /// Everything that reached the native handlers, in order of arrival.
    /// </summary>
    public static class NativeSinkLog
    {
        public static readonly List<NativeSinkCall> Calls = new List<NativeSinkCall>();

        public static void Record(string strSink, IntPtr pView, params object[] args)
        {
            lock (Calls)
            {
                Calls.Add(new NativeSinkCall { m_strSink = strSink, m_pView = pView, m_args = args });
            }
        }
    }
}

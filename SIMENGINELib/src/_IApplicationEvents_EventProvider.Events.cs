/*
 * The rest of _IApplicationEvents_EventProvider: the events of _IApplicationEvents_Event, each
 * made of its add_/remove_ pair, and the clean-up that Dispose and the finaliser share (every sink
 * still advised is unadvised and the connection point released).
 */
namespace SIMENGINELib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Threading;

    internal sealed partial class _IApplicationEvents_EventProvider
    {
        /// <summary>
        /// The events are implemented explicitly, so they are reachable only through
        /// _IApplicationEvents_Event, and each accessor forwards to the add_ or remove_ method of
        /// the same name.
        /// </summary>
        event _IApplicationEvents_SimulatorFinishedEventHandler _IApplicationEvents_Event.SimulatorFinished
        {
            add { add_SimulatorFinished(value); }
            remove { remove_SimulatorFinished(value); }
        }

        event _IApplicationEvents_SimulatorWarningEventHandler _IApplicationEvents_Event.SimulatorWarning
        {
            add { add_SimulatorWarning(value); }
            remove { remove_SimulatorWarning(value); }
        }

        event _IApplicationEvents_SimulatorCountEventHandler _IApplicationEvents_Event.SimulatorCount
        {
            add { add_SimulatorCount(value); }
            remove { remove_SimulatorCount(value); }
        }

        event _IApplicationEvents_SimulatorEfficiencyEventHandler _IApplicationEvents_Event.SimulatorEfficiency
        {
            add { add_SimulatorEfficiency(value); }
            remove { remove_SimulatorEfficiency(value); }
        }

        event _IApplicationEvents_EventAndPLCallbackEventHandler _IApplicationEvents_Event.EventAndPLCallback
        {
            add { add_EventAndPLCallback(value); }
            remove { remove_EventAndPLCallback(value); }
        }

        event _IApplicationEvents_PhaseCallbackEventHandler _IApplicationEvents_Event.PhaseCallback
        {
            add { add_PhaseCallback(value); }
            remove { remove_PhaseCallback(value); }
        }

        event _IApplicationEvents_InputScanCallbackEventHandler _IApplicationEvents_Event.InputScanCallback
        {
            add { add_InputScanCallback(value); }
            remove { remove_InputScanCallback(value); }
        }

        event _IApplicationEvents_RecordAndPCCallbackEventHandler _IApplicationEvents_Event.RecordAndPCCallback
        {
            add { add_RecordAndPCCallback(value); }
            remove { remove_RecordAndPCCallback(value); }
        }

        event _IApplicationEvents_ExtensibleInfoCallbackEventHandler _IApplicationEvents_Event.ExtensibleInfoCallback
        {
            add { add_ExtensibleInfoCallback(value); }
            remove { remove_ExtensibleInfoCallback(value); }
        }

        /// <summary>
        /// Runs on the finaliser thread when the provider is collected; if Dispose already ran,
        /// m_ConnectionPoint is null and ReleaseSinks does nothing.
        /// </summary>
        ~_IApplicationEvents_EventProvider()
        {
            ReleaseSinks();
        }

        /// <summary>
        /// Unadvises every sink still in the list and releases the connection point; errors are
        /// ignored, because this also runs on the finaliser thread.
        /// </summary>
        private void ReleaseSinks()
        {
            // Locking the provider instance serialises clean-up with other code that locks it, and
            // the finally block releases the lock even when Unadvise throws.
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    // Each sink is identified to Unadvise by the cookie it got when advised; if
                    // one call throws, the remaining sinks and the release are skipped, because
                    // the catch ends the method.
                    foreach (_IApplicationEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    // Nulling both makes a second call a no-op, so Dispose followed by
                    // finalisation unadvises the sinks only once.
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }
}

/*
 * Lets managed code subscribe to a native engine's outgoing COM events. Each add_ method wraps one
 * handler in a new sink object, advises that sink on a single shared connection point and records
 * it in a list. The matching remove_ method finds the first sink holding an equal handler,
 * unadvises it by its cookie and drops it from the list. Init creates the connection point and the
 * list together on the first add, and the last remove of any kind releases them together, so a
 * later add starts the cycle again. Every add and remove locks the provider instance, so they run
 * one at a time.
 */
namespace SIMENGINELib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices.ComTypes;
    using System.Runtime.InteropServices;
    using System.Threading;
    
    //------------------------------------------
    //    _IApplicationEvents_EventProvider
    //------------------------------------------
    internal sealed partial class _IApplicationEvents_EventProvider : _IApplicationEvents_Event, IDisposable
    {

        #region Member variables.
        //---------------------------------
        // Member variables.
        //---------------------------------
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Every sink advised so far, for all event kinds together. It is null before the first add
        /// and again after the last remove, and Init always creates it together with
        /// m_ConnectionPoint.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not connected. The add methods test this field to decide whether to call
        /// Init, while the remove methods test the list instead.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        #endregion

        #region Constructor
        //---------------------------------
        // Constructor.
        //---------------------------------
        public _IApplicationEvents_EventProvider(Object RCW)
        {
            // The cast throws InvalidCastException at once if the wrapped object cannot hand out
            // connection points. No connection point is looked up until the first handler is
            // added.
            m_ConnectionPointContainer = (IConnectionPointContainer)RCW;
        }
        #endregion        
        
        #region Private methods
        //---------------------------------
        // Private methods.
        //---------------------------------
        private void Init()
        {
            // The bytes form the identifier of the outgoing event interface that the engine
            // sources, and FindConnectionPoint looks up the point for that interface.
            Guid tempGUID = new Guid(new Byte[] {0x32,0xD0,0x54,0xA7,0xAE,0xF5,0x31,0x4D,0xB5,0xA9,0xF6,0xC2,0x20,0xC9,0xA5,0xEE});
            m_ConnectionPointContainer.FindConnectionPoint(ref tempGUID, out m_ConnectionPoint);
            // A new list is created each time Init runs, because the last remove sets the list
            // back to null.
            m_aEventSinkHelpers = new ArrayList();
        }
        #endregion

        #region ConnectionPoint.Advise and Unadvise calls
        //--------------------------------------------
        // ConnectionPoint.Advise and Unadvise calls.
        //--------------------------------------------

        public void add_SimulatorFinished(_IApplicationEvents_SimulatorFinishedEventHandler eventHandler)
        {
            // The monitor on this instance guards both fields for every event kind, because every
            // add and remove reads and replaces the same connection point and list.
            try
            {
                Monitor.Enter(this);
                // Lazy connect: only the first add after construction, or the first add after the
                // last remove released everything, looks up the connection point.
                if (m_ConnectionPoint == null)
                    Init();
                // Each handler gets its own sink, so adding the same handler twice gives two sinks
                // and two cookies, and the engine calls the handler twice per event.
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                // Advise hands the sink to the engine and returns the cookie that Unadvise needs
                // later. If Advise throws, nothing is added to the list.
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                // Only this one delegate field is set on the sink and the others stay null, which
                // is why the remove methods check for null before calling Equals.
                sinkHelper.m_SimulatorFinishedDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                // Exit sits in finally, so the lock is released on a normal return and when Init
                // or Advise throws.
                Monitor.Exit(this);
            }
            
        }

        public void remove_SimulatorFinished(_IApplicationEvents_SimulatorFinishedEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                // A null list means nothing is advised, so a remove before any add, or after the
                // last remove, returns without doing anything.
                if (m_aEventSinkHelpers == null)
                    return;
                // The count covers sinks of all kinds and is taken before removal, so counter == 1
                // below means this sink is the last one of any kind.
                Int32 counter = m_aEventSinkHelpers.Count;
                for (Int32 i = 0; i < counter; i++)
                {
                    _IApplicationEvents_SinkHelper sinkHelper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[i];
                    // Delegate Equals compares target and method, so a handler created again from
                    // the same method on the same object still matches the one that was added.
                    if (sinkHelper.m_SimulatorFinishedDelegate != null && sinkHelper.m_SimulatorFinishedDelegate.Equals(eventHandler))
                    {
                        // RemoveAt shifts the later entries down, which works here only because
                        // the loop breaks straight after.
                        m_aEventSinkHelpers.RemoveAt(i);
                        // Unadvise with the cookie saved at add time tells the engine to stop
                        // calling this sink.
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // Example: with one finished sink and one warning sink advised, removing
                        // the finished one sees counter 2 and keeps the connection, and removing
                        // the warning one next sees counter 1 and releases it.
                        if (counter == 1)
                        {
                            // ReleaseComObject drops the wrapper's reference to the connection
                            // point. Setting both fields to null lets the next add call Init
                            // again.
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;

                        }
                        // The loop stops at the first match, so one remove undoes one add even
                        // when the same handler was added twice. If no sink matches, nothing
                        // changes.
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }


        }
        /// <summary>
        /// Works like add_SimulatorFinished, except that the handler goes into the warning field of
        /// a new sink that shares the same connection point.
        /// </summary>
        public void add_SimulatorWarning(_IApplicationEvents_SimulatorWarningEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                // Init runs under the lock, so two threads adding at once cannot both look up a
                // connection point and overwrite each other's list.
                if (m_ConnectionPoint == null)
                    Init();
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_SimulatorWarningDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
            
        }

        /// <summary>
        /// Searches every sink in the shared list, but only sinks whose warning field is set can
        /// match.
        /// </summary>
        public void remove_SimulatorWarning(_IApplicationEvents_SimulatorWarningEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_aEventSinkHelpers == null)
                    return;
                Int32 counter = m_aEventSinkHelpers.Count;
                for (Int32 i = 0; i < counter; i++)
                {
                    _IApplicationEvents_SinkHelper sinkHelper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[i];
                    if (sinkHelper.m_SimulatorWarningDelegate != null && sinkHelper.m_SimulatorWarningDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // The test counts sinks of every kind. Removing the last warning handler
                        // while a finished handler remains keeps the connection open.
                        if (counter == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;

                        }
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }


        }
        /// <summary>
        /// Registers a count handler. The sink is advised and listed exactly as for the other
        /// kinds.
        /// </summary>
        public void add_SimulatorCount(_IApplicationEvents_SimulatorCountEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                    Init();
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                // The new sink is advised before its delegate is set and before it is listed.
                // Because the lock is held, no remove can see it half-built.
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_SimulatorCountDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
            
        }

        /// <summary>
        /// Removes one count handler. Delegates of different handler types never compare equal, so
        /// a handler added for another kind is not removed here even if it wraps the same method.
        /// </summary>
        public void remove_SimulatorCount(_IApplicationEvents_SimulatorCountEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_aEventSinkHelpers == null)
                    return;
                Int32 counter = m_aEventSinkHelpers.Count;
                for (Int32 i = 0; i < counter; i++)
                {
                    _IApplicationEvents_SinkHelper sinkHelper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[i];
                    if (sinkHelper.m_SimulatorCountDelegate != null && sinkHelper.m_SimulatorCountDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // The count here is the list size before RemoveAt, so a list of one
                        // empties and the connection point is released in the same call.
                        if (counter == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;

                        }
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }


        }
        /// <summary>
        /// Registers an efficiency handler. One sink is added to the shared list per call, so
        /// repeated adds grow the list and each needs its own remove.
        /// </summary>
        public void add_SimulatorEfficiency(_IApplicationEvents_SimulatorEfficiencyEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                    Init();
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                // If Advise throws, the finally block still releases the lock and the list is left
                // as it was.
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_SimulatorEfficiencyDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
            
        }

        /// <summary>
        /// Removes the first efficiency sink whose handler equals the argument and leaves later
        /// duplicates in place.
        /// </summary>
        public void remove_SimulatorEfficiency(_IApplicationEvents_SimulatorEfficiencyEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                // The list is checked rather than the connection point. The two are always null or
                // non-null together, because Init sets both and the last remove clears both.
                if (m_aEventSinkHelpers == null)
                    return;
                Int32 counter = m_aEventSinkHelpers.Count;
                for (Int32 i = 0; i < counter; i++)
                {
                    _IApplicationEvents_SinkHelper sinkHelper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[i];
                    if (sinkHelper.m_SimulatorEfficiencyDelegate != null && sinkHelper.m_SimulatorEfficiencyDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if (counter == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;

                        }
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }


        }
        /// <summary>
        /// Registers an EventAndPLCallback handler with the same lazy connect and per-handler sink
        /// as the other add methods.
        /// </summary>
        public void add_EventAndPLCallback(_IApplicationEvents_EventAndPLCallbackEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                    Init();
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                // Only this delegate field is set, so this sink is found only by
                // remove_EventAndPLCallback.
                sinkHelper.m_EventAndPLCallbackDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
            
        }

        /// <summary>
        /// Removes one EventAndPLCallback handler. A second remove of the same handler does nothing
        /// unless that handler was added more than once.
        /// </summary>
        public void remove_EventAndPLCallback(_IApplicationEvents_EventAndPLCallbackEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_aEventSinkHelpers == null)
                    return;
                Int32 counter = m_aEventSinkHelpers.Count;
                for (Int32 i = 0; i < counter; i++)
                {
                    _IApplicationEvents_SinkHelper sinkHelper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[i];
                    if (sinkHelper.m_EventAndPLCallbackDelegate != null && sinkHelper.m_EventAndPLCallbackDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // When this was the only sink left, the connection point is released and
                        // the list dropped, so later removes of any kind return early.
                        if (counter == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;

                        }
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }


        }
        /// <summary>
        /// Registers a PhaseCallback handler. Its cookie is stored on the sink so the remove can
        /// find it again.
        /// </summary>
        public void add_PhaseCallback(_IApplicationEvents_PhaseCallbackEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                    Init();
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                // The cookie and the delegate both live on the sink, so the list holds everything
                // remove_PhaseCallback needs.
                sinkHelper.m_PhaseCallbackDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
            
        }

        /// <summary>
        /// Removes one PhaseCallback handler by scanning the shared list in the order the handlers
        /// were added.
        /// </summary>
        public void remove_PhaseCallback(_IApplicationEvents_PhaseCallbackEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_aEventSinkHelpers == null)
                    return;
                Int32 counter = m_aEventSinkHelpers.Count;
                for (Int32 i = 0; i < counter; i++)
                {
                    _IApplicationEvents_SinkHelper sinkHelper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[i];
                    // Sinks added for other kinds have a null PhaseCallback field and are skipped
                    // before Equals is called.
                    if (sinkHelper.m_PhaseCallbackDelegate != null && sinkHelper.m_PhaseCallbackDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if (counter == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;

                        }
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }


        }
        /// <summary>
        /// Registers an InputScanCallback handler. The first add of any kind triggers the
        /// connection-point lookup.
        /// </summary>
        public void add_InputScanCallback(_IApplicationEvents_InputScanCallbackEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                    Init();
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                sinkHelper.m_InputScanCallbackDelegate = eventHandler;
                // The sink is listed only after Advise succeeds, so every entry in the list has a
                // valid cookie.
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
            
        }

        /// <summary>
        /// Removes one InputScanCallback handler. Passing a handler that was never added leaves
        /// both the list and the connection unchanged.
        /// </summary>
        public void remove_InputScanCallback(_IApplicationEvents_InputScanCallbackEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_aEventSinkHelpers == null)
                    return;
                Int32 counter = m_aEventSinkHelpers.Count;
                for (Int32 i = 0; i < counter; i++)
                {
                    _IApplicationEvents_SinkHelper sinkHelper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[i];
                    if (sinkHelper.m_InputScanCallbackDelegate != null && sinkHelper.m_InputScanCallbackDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // Reaching one remaining sink releases the connection point even if other
                        // event kinds were added and removed earlier.
                        if (counter == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;

                        }
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }


        }
        /// <summary>
        /// Registers a RecordAndPCCallback handler with its own sink and cookie.
        /// </summary>
        public void add_RecordAndPCCallback(_IApplicationEvents_RecordAndPCCallbackEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                    Init();
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                // After this call the engine can call the sink while the handler is stored here,
                // until the matching remove unadvises it.
                sinkHelper.m_RecordAndPCCallbackDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
            
        }

        /// <summary>
        /// Removes one RecordAndPCCallback handler, matching by delegate equality and not by
        /// reference identity.
        /// </summary>
        public void remove_RecordAndPCCallback(_IApplicationEvents_RecordAndPCCallbackEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_aEventSinkHelpers == null)
                    return;
                Int32 counter = m_aEventSinkHelpers.Count;
                for (Int32 i = 0; i < counter; i++)
                {
                    _IApplicationEvents_SinkHelper sinkHelper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[i];
                    if (sinkHelper.m_RecordAndPCCallbackDelegate != null && sinkHelper.m_RecordAndPCCallbackDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        // The cookie comes from the sink being removed, so other sinks holding the
                        // same handler stay advised.
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if (counter == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;

                        }
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }


        }
        /// <summary>
        /// Registers an ExtensibleInfoCallback handler, following the same lock, lazy connect,
        /// advise and list steps as the other add methods.
        /// </summary>
        public void add_ExtensibleInfoCallback(_IApplicationEvents_ExtensibleInfoCallbackEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_ConnectionPoint == null)
                    Init();
                _IApplicationEvents_SinkHelper sinkHelper = new _IApplicationEvents_SinkHelper();
                m_ConnectionPoint.Advise(sinkHelper, out sinkHelper.m_dwCookie);
                // If the list was null before this add, Init has just created it, so Add here
                // always has a list to work on.
                sinkHelper.m_ExtensibleInfoCallbackDelegate = eventHandler;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
            
        }

        /// <summary>
        /// Removes one ExtensibleInfoCallback handler and, when it is the last sink of any kind,
        /// releases the connection point.
        /// </summary>
        public void remove_ExtensibleInfoCallback(_IApplicationEvents_ExtensibleInfoCallbackEventHandler eventHandler)
        {
            try
            {
                Monitor.Enter(this);
                if (m_aEventSinkHelpers == null)
                    return;
                Int32 counter = m_aEventSinkHelpers.Count;
                for (Int32 i = 0; i < counter; i++)
                {
                    _IApplicationEvents_SinkHelper sinkHelper = (_IApplicationEvents_SinkHelper)m_aEventSinkHelpers[i];
                    if (sinkHelper.m_ExtensibleInfoCallbackDelegate != null && sinkHelper.m_ExtensibleInfoCallbackDelegate.Equals(eventHandler))
                    {
                        m_aEventSinkHelpers.RemoveAt(i);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        if (counter == 1)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            // After this reset, the next add of any kind runs Init and looks up a
                            // new connection point.
                            m_aEventSinkHelpers = null;

                        }
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }


        }

        #endregion

        #region IDisposable implementations
        //------------------------------------
        // IDisposable implementations
        //------------------------------------
        public void Dispose()
        {
            // Runs the finaliser's clean-up directly, then GC.SuppressFinalize so that the runtime
            // does not call the finalizer again for this object.
            ReleaseSinks();
            GC.SuppressFinalize(this);
        }
        #endregion
    }
    
}

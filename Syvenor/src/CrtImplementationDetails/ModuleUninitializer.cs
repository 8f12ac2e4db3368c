/*
 * Keeps a process-wide collection of cleanup handlers and runs them when the application domain
 * unloads or the process exits. The static constructor creates the lock and the single instance,
 * and the instance's constructor subscribes one method to both events. AddHandler pushes handlers
 * onto the inherited stack under that lock, and the unload method walks the stack under the same
 * lock. Because a stack enumerates from its top, handlers run in reverse order of registration.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace CrtImplementationDetails
{
    /// <summary>
    /// Runs registered handlers when the application domain unloads or the process exits.
    /// </summary>
    internal class ModuleUninitializer : System.Collections.Stack
    {
        private static object @lock;
        /// <summary>
        /// Singleton
        /// </summary>
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(System.EventHandler handler)
        {
            bool lock_Taken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // Enter sits inside the try and records success in lock_Taken, so the finally
                // block releases the lock only if it was actually acquired.
                Monitor.Enter(@lock, ref lock_Taken);
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lock_Taken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            @lock = new object();
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            var lpHandler = new System.EventHandler(SingletonDomainUnload);
            System.AppDomain.CurrentDomain.DomainUnload += lpHandler;
            System.AppDomain.CurrentDomain.ProcessExit += lpHandler;
        }

        /// <summary>
        /// The event handler registered to the DomainUnload and ProcessExit events.
        /// </summary>
        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lock_Taken = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref lock_Taken);
                // For example, AddHandler(A) followed by AddHandler(B) runs B first, then A. An
                // exception from a handler ends the loop and skips the remaining handlers, while
                // the finally block still releases the lock.
                foreach (EventHandler lpHandler in this)
                    lpHandler(source, arguments);
            }
            finally
            {
                if (lock_Taken)
                {
                    Monitor.Exit(@lock);
                }
            }
        }

    }
}

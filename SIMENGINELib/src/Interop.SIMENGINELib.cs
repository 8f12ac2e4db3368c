/*
 * Exposes a COM simulation engine to .NET code and carries its callbacks back. ApplicationClass is
 * a COM-imported class: its extern methods have no .NET body, so the runtime forwards each call to
 * the COM object, passing strings as BSTRs and object parameters as VARIANTs. The engine reports
 * progress through the _IApplicationEvents interface, which _IApplicationEvents_SinkHelper
 * implements by handing each callback to the matching public delegate field when one is set. The
 * ComSourceInterfaces attribute names that same interface as the one ApplicationClass raises its
 * events through.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace SIMENGINELib
{
  // Event interface _IApplicationEvents
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType(TypeLibTypeFlags.FHidden)]
  public sealed class _IApplicationEvents_SinkHelper : _IApplicationEvents
  {
    /// <summary>
    /// Integer set to zero by the constructor; because it is public, any other value has to come
    /// from code outside this class.
    /// </summary>
    public int m_dwCookie;
#pragma warning disable 67
        /// <summary>
        /// One public delegate field per callback. Each field stays null until outside code assigns
        /// a handler, and while it is null its callback does nothing.
        /// </summary>
        public _IApplicationEvents_SimulatorFinishedEventHandler m_SimulatorFinishedDelegate;
#pragma warning restore 67
#pragma warning disable 67
        public _IApplicationEvents_SimulatorWarningEventHandler m_SimulatorWarningDelegate;
#pragma warning restore 67
#pragma warning disable 67
        public _IApplicationEvents_SimulatorCountEventHandler m_SimulatorCountDelegate;
#pragma warning restore 67
#pragma warning disable 67
        public _IApplicationEvents_SimulatorEfficiencyEventHandler m_SimulatorEfficiencyDelegate;
#pragma warning restore 67
#pragma warning disable 67
        public _IApplicationEvents_EventAndPLCallbackEventHandler m_EventAndPLCallbackDelegate;
#pragma warning restore 67
#pragma warning disable 67
        public _IApplicationEvents_PhaseCallbackEventHandler m_PhaseCallbackDelegate;
#pragma warning restore 67
#pragma warning disable 67
        public _IApplicationEvents_InputScanCallbackEventHandler m_InputScanCallbackDelegate;
#pragma warning restore 67
#pragma warning disable 67
        public _IApplicationEvents_RecordAndPCCallbackEventHandler m_RecordAndPCCallbackDelegate;
#pragma warning restore 67
#pragma warning disable 67
        public _IApplicationEvents_ExtensibleInfoCallbackEventHandler m_ExtensibleInfoCallbackDelegate;
#pragma warning restore 67

        /// <summary>
        /// Called by the engine and passes strRef on unchanged. The null check is needed because
        /// invoking a null delegate would throw NullReferenceException back into the COM call.
        /// </summary>
        public void SimulatorFinished(string strRef)
        {
            if (m_SimulatorFinishedDelegate != null)
            {
                // If several handlers were combined into this delegate, they run in order, and an
                // exception from any of them stops the later ones and propagates to the caller.
                this.m_SimulatorFinishedDelegate(strRef);
                return;
            }
            return;
        }

        public void SimulatorWarning(string strRef, string strWarning)
        {
            if (m_SimulatorWarningDelegate != null)
            {
                this.m_SimulatorWarningDelegate(strRef, strWarning);
                return;
            }
            return;
        }

        /// <summary>
        /// nCount is passed on as received; there is no range check, so zero or negative values
        /// reach the handler.
        /// </summary>
        public void SimulatorCount(string strRef, int nCount)
        {
            if (m_SimulatorCountDelegate != null)
            {
                this.m_SimulatorCountDelegate(strRef, nCount);
                return;
            }
            return;
        }

        public void SimulatorEfficiency(string strRef, string strEfficiency)
        {
            if (m_SimulatorEfficiencyDelegate != null)
            {
                this.m_SimulatorEfficiencyDelegate(strRef, strEfficiency);
                return;
            }
            return;
        }

        /// <summary>
        /// Both integers are forwarded untouched; nothing here checks that nPercentage lies between
        /// 0 and 100.
        /// </summary>
        public void EventAndPLCallback(int nEventNum, int nPercentage)
        {
            if (m_EventAndPLCallbackDelegate != null)
            {
                this.m_EventAndPLCallbackDelegate(nEventNum, nPercentage);
                return;
            }
            return;
        }

        /// <summary>
        /// Same pattern with a single int: it does nothing when no handler is set and otherwise
        /// forwards nPhase.
        /// </summary>
        public void PhaseCallback(int nPhase)
        {
            if (m_PhaseCallbackDelegate != null)
            {
                this.m_PhaseCallbackDelegate(nPhase);
                return;
            }
            return;
        }

        /// <summary>
        /// strScan is passed by reference to the handler as it arrived, including null.
        /// </summary>
        public void InputScanCallback(string strScan)
        {
            if (m_InputScanCallbackDelegate != null)
            {
                this.m_InputScanCallbackDelegate(strScan);
                return;
            }
            return;
        }

        /// <summary>
        /// Mirrors EventAndPLCallback, with nRecordNum in place of the event number and no check on
        /// either value.
        /// </summary>
        public void RecordAndPCCallback(int nRecordNum, int nPercentage)
        {
            if (m_RecordAndPCCallbackDelegate != null)
            {
                this.m_RecordAndPCCallbackDelegate(nRecordNum, nPercentage);
                return;
            }
            return;
        }

        /// <summary>
        /// Forwards all three strings in the same order the engine supplied them.
        /// </summary>
        public void ExtensibleInfoCallback(string strInfo, string strParam1, string strParam2)
        {
            if (m_ExtensibleInfoCallbackDelegate != null)
            {
                this.m_ExtensibleInfoCallbackDelegate(strInfo, strParam1, strParam2);
                return;
            }
            return;
        }

        /// <summary>
        /// Internal, so only code in this assembly can create a sink. All nine delegate fields
        /// start cleared, so every callback does nothing until a handler is assigned.
        /// </summary>
        internal _IApplicationEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_SimulatorFinishedDelegate = null;
            m_SimulatorWarningDelegate = null;
            m_SimulatorCountDelegate = null;
            m_SimulatorEfficiencyDelegate = null;
            m_EventAndPLCallbackDelegate = null;
            m_PhaseCallbackDelegate = null;
            m_InputScanCallbackDelegate = null;
            m_RecordAndPCCallbackDelegate = null;
            m_ExtensibleInfoCallbackDelegate = null;
        }

    }

#pragma warning disable 108
    // Class ApplicationClass
  [TypeLibType(TypeLibTypeFlags.FCanCreate)]
  [Guid("6C7C71B9-3257-4D96-93B5-C20EAF4A4FAC")]
  [ClassInterface(ClassInterfaceType.None)]
  [ComSourceInterfaces(typeof(_IApplicationEvents))]
#pragma warning restore 108
  [System.Runtime.InteropServices.ComImportAttribute]
  public class ApplicationClass : _IApplicationEvents_Event, Application, IApplication
  {
    /// <summary>
    /// InternalCall with extern makes the runtime dispatch this call to the COM object behind this
    /// class. DispId 1 identifies the member for late-bound calls, and both strings cross as BSTRs.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(1)]
    virtual public extern void OpenFile(
      [In][MarshalAs(UnmanagedType.BStr)] string strFile, 
      [In][MarshalAs(UnmanagedType.BStr)] string strRef );

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(2)]
    virtual public extern void RunSimulator();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(3)]
    virtual public extern void ClearProjects();

    /// <summary>
    /// Takes the same two BSTR arguments as OpenFile and is dispatched under its own identifier.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(4)]
    virtual public extern void AddProject(
      [In][MarshalAs(UnmanagedType.BStr)] string strFile, 
      [In][MarshalAs(UnmanagedType.BStr)] string strRef );

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(5)]
    virtual public extern void Abort();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(6)]
    virtual public extern void SetVisible([In] bool bVisible);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(7)]
    virtual public extern void DeleteOutputFiles();

    /// <summary>
    /// strExtList crosses as a single BSTR; this class does no splitting or checking of the list.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(8)]
    virtual public extern void SetOutputFiles(
      [In][MarshalAs(UnmanagedType.BStr)] string strExtList);

    /// <summary>
    /// UnmanagedType.Struct marshals vArray as a VARIANT, so the caller's object is converted
    /// according to its runtime type; for example, a byte array becomes a SAFEARRAY.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(9)]
    virtual public extern void Open(
      [In][MarshalAs(UnmanagedType.BStr)] string strRef,
      [In][MarshalAs(UnmanagedType.Struct)] object vArray,
      [In] bool bZipped);

    /// <summary>
    /// The VARIANT result is converted back to a .NET object, so callers must cast it to the type
    /// they expect.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(10)]
    [return: MarshalAs(UnmanagedType.Struct)]
    virtual public extern object GetOutputFile(
      [In][MarshalAs(UnmanagedType.BStr)] string strRef,
      [In] bool bZipped);

    /// <summary>
    /// strName is optional; a caller that omits it passes the declared default.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(11)]
    [return: MarshalAs(UnmanagedType.BStr)]
    virtual public extern string GetVersion(
      [In][MarshalAs(UnmanagedType.BStr)] string strName = "");

    /// <summary>
    /// Takes the same argument shape as Open, with the name first, then the VARIANT payload and the
    /// flag.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(12)]
    virtual public extern void SendFile(
      [In][MarshalAs(UnmanagedType.BStr)] string strFileName,
      [In][MarshalAs(UnmanagedType.Struct)] object vArray,
      [In] bool bZipped);

    /// <summary>
    /// Each ref int is sent in and then overwritten on return. C# requires the caller's variables
    /// to be assigned before the call.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(13)]
    virtual public extern void GetStatus(
      [In, Out] ref int nParam1,
      [In, Out] ref int nParam2,
      [In, Out] ref int nParam3);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(14)]
    virtual public extern void StopAfterNext();

    /// <summary>
    /// vDate is marshalled as a VARIANT, so a DateTime argument crosses as a COM date value.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(15)]
    virtual public extern void SetAutoStopTime(
      [In][MarshalAs(UnmanagedType.Struct)] object vDate);

    /// <summary>
    /// The core count is returned through the ref argument, not as a return value.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(16)]
    virtual public extern void GetNumExecutionCores(
      [In, Out] ref int pNumCores);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(100)]
    virtual public extern void SetSimulatorPath(
      [In][MarshalAs(UnmanagedType.BStr)] string strSimulatorPath);

    /// <summary>
    /// Passes four BSTRs unchanged, with the action first and then its three parameters in order.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [DispId(101)]
    virtual public extern void PerformAction(
      [In][MarshalAs(UnmanagedType.BStr)] string strAction, 
      [In][MarshalAs(UnmanagedType.BStr)] string strParam1, 
      [In][MarshalAs(UnmanagedType.BStr)] string strParam2, 
      [In][MarshalAs(UnmanagedType.BStr)] string strParam3);

    /// <summary>
    /// These events are extern, so adding and removing handlers is done by the runtime for this
    /// COM-imported class. Each event uses the same delegate type as the sink field for that
    /// callback.
    /// </summary>
    virtual public extern event _IApplicationEvents_SimulatorFinishedEventHandler SimulatorFinished;
    virtual public extern event _IApplicationEvents_SimulatorWarningEventHandler SimulatorWarning;
    virtual public extern event _IApplicationEvents_SimulatorCountEventHandler SimulatorCount;
    virtual public extern event _IApplicationEvents_SimulatorEfficiencyEventHandler SimulatorEfficiency;
    virtual public extern event _IApplicationEvents_EventAndPLCallbackEventHandler EventAndPLCallback;
    virtual public extern event _IApplicationEvents_PhaseCallbackEventHandler PhaseCallback;
    virtual public extern event _IApplicationEvents_InputScanCallbackEventHandler InputScanCallback;
    virtual public extern event _IApplicationEvents_RecordAndPCCallbackEventHandler RecordAndPCCallback;
    virtual public extern event _IApplicationEvents_ExtensibleInfoCallbackEventHandler ExtensibleInfoCallback;
  }
}

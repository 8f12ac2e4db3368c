/*
 * The engine's interfaces and event delegates, which the type library import puts beside
 * ApplicationClass, _IApplicationEvents_SinkHelper and _IApplicationEvents_EventProvider. The
 * member list and DispIds are those of ApplicationClass; the event signatures are those of the
 * sink helper. The IID of IApplication and the sink DispIds are held by the engine's type library
 * and are not in these files.
 */
using System;
using System.Runtime.InteropServices;

namespace SIMENGINELib
{
  // Interface IApplication
  [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
  public interface IApplication
  {
    /// <summary>
    /// A dual interface is called both by DispId through IDispatch and by declaration order through
    /// the vtable, so neither these numbers nor the member order can change without breaking calls
    /// into the engine.
    /// </summary>
    [DispId(1)]
    void OpenFile([In][MarshalAs(UnmanagedType.BStr)] string strFile, [In][MarshalAs(UnmanagedType.BStr)] string strRef);
    [DispId(2)]
    void RunSimulator();
    [DispId(3)]
    void ClearProjects();
    /// <summary>
    /// Takes the same argument pair as OpenFile; the strRef parameter name also appears in Open,
    /// GetOutputFile and the Simulator* events.
    /// </summary>
    [DispId(4)]
    void AddProject([In][MarshalAs(UnmanagedType.BStr)] string strFile, [In][MarshalAs(UnmanagedType.BStr)] string strRef);
    [DispId(5)]
    void Abort();
    [DispId(6)]
    void SetVisible([In] bool bVisible);
    [DispId(7)]
    void DeleteOutputFiles();
    /// <summary>
    /// The extension list is passed as a single BSTR.
    /// </summary>
    [DispId(8)]
    void SetOutputFiles([In][MarshalAs(UnmanagedType.BStr)] string strExtList);
    /// <summary>
    /// vArray is marshalled as a VARIANT (UnmanagedType.Struct), so a managed array passed here
    /// arrives as a SAFEARRAY inside it, and bZipped is sent as a COM boolean.
    /// </summary>
    [DispId(9)]
    void Open([In][MarshalAs(UnmanagedType.BStr)] string strRef, [In][MarshalAs(UnmanagedType.Struct)] object vArray, [In] bool bZipped);
    /// <summary>
    /// The result comes back as a VARIANT unwrapped into object, so the caller has to cast it to
    /// the expected type.
    /// </summary>
    [DispId(10)]
    [return: MarshalAs(UnmanagedType.Struct)]
    object GetOutputFile([In][MarshalAs(UnmanagedType.BStr)] string strRef, [In] bool bZipped);
    /// <summary>
    /// Callers that omit the argument send an empty BSTR, because the optional default is "".
    /// </summary>
    [DispId(11)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetVersion([In][MarshalAs(UnmanagedType.BStr)] string strName = "");
    [DispId(12)]
    void SendFile([In][MarshalAs(UnmanagedType.BStr)] string strFileName, [In][MarshalAs(UnmanagedType.Struct)] object vArray, [In] bool bZipped);
    /// <summary>
    /// All three values are sent in and copied back after the call, so the caller passes
    /// initialised variables and reads the engine's values afterwards.
    /// </summary>
    [DispId(13)]
    void GetStatus([In, Out] ref int nParam1, [In, Out] ref int nParam2, [In, Out] ref int nParam3);
    [DispId(14)]
    void StopAfterNext();
    /// <summary>
    /// A DateTime passed here is marshalled inside the VARIANT as VT_DATE.
    /// </summary>
    [DispId(15)]
    void SetAutoStopTime([In][MarshalAs(UnmanagedType.Struct)] object vDate);
    /// <summary>
    /// The core count is returned through the ref argument, not as a return value.
    /// </summary>
    [DispId(16)]
    void GetNumExecutionCores([In, Out] ref int pNumCores);
    /// <summary>
    /// The DispIds jump from 16 to 100; this method and PerformAction keep their numbers
    /// independent of any later additions to the lower range.
    /// </summary>
    [DispId(100)]
    void SetSimulatorPath([In][MarshalAs(UnmanagedType.BStr)] string strSimulatorPath);
    [DispId(101)]
    void PerformAction([In][MarshalAs(UnmanagedType.BStr)] string strAction, [In][MarshalAs(UnmanagedType.BStr)] string strParam1,
      [In][MarshalAs(UnmanagedType.BStr)] string strParam2, [In][MarshalAs(UnmanagedType.BStr)] string strParam3);
  }

  // Coclass interface Application (ApplicationClass): the engine's methods together with its events
  public interface Application : IApplication, _IApplicationEvents_Event
  {
  }

  // Event interface _IApplicationEvents (the engine calls these on each advised sink)
  [ComImport]
  [Guid("A754D032-F5AE-4D31-B5A9-F6C220C9A5EE")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  [TypeLibType(TypeLibTypeFlags.FDispatchable)]
  public interface _IApplicationEvents
  {
    /// <summary>
    /// The order and signatures of these methods must stay in step with the delegates below, one
    /// delegate per sink method with the same parameters.
    /// </summary>
    void SimulatorFinished([In][MarshalAs(UnmanagedType.BStr)] string strRef);
    void SimulatorWarning([In][MarshalAs(UnmanagedType.BStr)] string strRef, [In][MarshalAs(UnmanagedType.BStr)] string strWarning);
    void SimulatorCount([In][MarshalAs(UnmanagedType.BStr)] string strRef, [In] int nCount);
    void SimulatorEfficiency([In][MarshalAs(UnmanagedType.BStr)] string strRef, [In][MarshalAs(UnmanagedType.BStr)] string strEfficiency);
    void EventAndPLCallback([In] int nEventNum, [In] int nPercentage);
    void PhaseCallback([In] int nPhase);
    void InputScanCallback([In][MarshalAs(UnmanagedType.BStr)] string strScan);
    void RecordAndPCCallback([In] int nRecordNum, [In] int nPercentage);
    void ExtensibleInfoCallback([In][MarshalAs(UnmanagedType.BStr)] string strInfo, [In][MarshalAs(UnmanagedType.BStr)] string strParam1, [In][MarshalAs(UnmanagedType.BStr)] string strParam2);
  }

  // Managed view of _IApplicationEvents: one event per sink method
  [ComEventInterface(typeof(_IApplicationEvents), typeof(_IApplicationEvents_EventProvider))]
  [ComVisible(false)]
  [TypeLibType(TypeLibTypeFlags.FHidden)]
  public interface _IApplicationEvents_Event
  {
    /// <summary>
    /// Subscribing to one of these events goes through _IApplicationEvents_EventProvider, named in
    /// the ComEventInterface attribute, which advises a sink on the engine's connection point.
    /// </summary>
    event _IApplicationEvents_SimulatorFinishedEventHandler SimulatorFinished;
    event _IApplicationEvents_SimulatorWarningEventHandler SimulatorWarning;
    event _IApplicationEvents_SimulatorCountEventHandler SimulatorCount;
    event _IApplicationEvents_SimulatorEfficiencyEventHandler SimulatorEfficiency;
    event _IApplicationEvents_EventAndPLCallbackEventHandler EventAndPLCallback;
    event _IApplicationEvents_PhaseCallbackEventHandler PhaseCallback;
    event _IApplicationEvents_InputScanCallbackEventHandler InputScanCallback;
    event _IApplicationEvents_RecordAndPCCallbackEventHandler RecordAndPCCallback;
    event _IApplicationEvents_ExtensibleInfoCallbackEventHandler ExtensibleInfoCallback;
  }

  /// <summary>
  /// The delegates are hidden from COM, so only managed code subscribes with them; the engine
  /// reaches managed code through the sink interface.
  /// </summary>
  [ComVisible(false)]
  public delegate void _IApplicationEvents_SimulatorFinishedEventHandler([In][MarshalAs(UnmanagedType.BStr)] string strRef);
  [ComVisible(false)]
  public delegate void _IApplicationEvents_SimulatorWarningEventHandler([In][MarshalAs(UnmanagedType.BStr)] string strRef, [In][MarshalAs(UnmanagedType.BStr)] string strWarning);
  [ComVisible(false)]
  public delegate void _IApplicationEvents_SimulatorCountEventHandler([In][MarshalAs(UnmanagedType.BStr)] string strRef, [In] int nCount);
  [ComVisible(false)]
  public delegate void _IApplicationEvents_SimulatorEfficiencyEventHandler([In][MarshalAs(UnmanagedType.BStr)] string strRef, [In][MarshalAs(UnmanagedType.BStr)] string strEfficiency);
  [ComVisible(false)]
  public delegate void _IApplicationEvents_EventAndPLCallbackEventHandler([In] int nEventNum, [In] int nPercentage);
  [ComVisible(false)]
  public delegate void _IApplicationEvents_PhaseCallbackEventHandler([In] int nPhase);
  [ComVisible(false)]
  public delegate void _IApplicationEvents_InputScanCallbackEventHandler([In][MarshalAs(UnmanagedType.BStr)] string strScan);
  [ComVisible(false)]
  public delegate void _IApplicationEvents_RecordAndPCCallbackEventHandler([In] int nRecordNum, [In] int nPercentage);
  [ComVisible(false)]
  public delegate void _IApplicationEvents_ExtensibleInfoCallbackEventHandler([In][MarshalAs(UnmanagedType.BStr)] string strInfo, [In][MarshalAs(UnmanagedType.BStr)] string strParam1, [In][MarshalAs(UnmanagedType.BStr)] string strParam2);
}

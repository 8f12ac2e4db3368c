/*
 * Runs one batch entry's model through the simulation engine (005's SIMENGINELib, created through
 * EngineActivator) and passes the engine's progress on as events that carry the entry. The engine
 * runs on its own; RunSimulator waits for its SimulatorFinished, asking it to abort when the run's
 * token is cancelled and to stop after the current cycle when the run is stopped.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using SimManager.Model;
using SimManager.ViewModel;
using SIMENGINELib;

namespace SimManager
{
  public class SimEngine : IDisposable
  {
    public delegate void CycleCompleteHandler(object sender, BatchEntry batchEntry, int nCycleNumber);
    public delegate void EfficiencyCallbackHandler(object sender, BatchEntry batchEntry, string strEfficiencyLine);
    public delegate void EventAndPLCallbackHandler(object sender, BatchEntry batchEntry, int nEventNum, int nPercentage);
    public delegate void RecordAndPCCallbackHandler(object sender, BatchEntry batchEntry, int nRecordNum, int nPercentage);
    public delegate void PhaseCallbackHandler(object sender, BatchEntry batchEntry, int nPhase);
    public delegate void InputScanCallbackHandler(object sender, BatchEntry batchEntry, string strScan);

    public event CycleCompleteHandler CycleStarting;
    public event EfficiencyCallbackHandler EfficiencyCallback;
    public event EventAndPLCallbackHandler EventAndPLCallback;
    public event RecordAndPCCallbackHandler RecordAndPCCallback;
    public event PhaseCallbackHandler PhaseCallback;
    public event InputScanCallbackHandler InputScanCallback;

    protected BatchEntry m_batchEntry;
    protected Application m_engine = null;
    protected ManualResetEventSlim m_evtFinished = new ManualResetEventSlim();
    protected volatile bool m_bDetailedProgress = false;

    public SimEngine(BatchEntry batchEntry)
    {
      m_batchEntry = batchEntry;
      m_batchEntry.SimEngineInstance = this;
    }

    /// <summary>
    /// The reference the engine reports this entry's events under.
    /// </summary>
    protected string Reference
    {
      get { return m_batchEntry.EntryNumber.ToString(); }
    }

    /// <summary>
    /// Creates the engine and listens to it; false when it cannot be created.
    /// </summary>
    public bool Connect()
    {
      try
      {
        m_engine = EngineActivator.CreateApplication();
        m_engine.SimulatorFinished += Engine_SimulatorFinished;
        m_engine.SimulatorWarning += Engine_SimulatorWarning;
        m_engine.SimulatorCount += Engine_SimulatorCount;
        m_engine.SimulatorEfficiency += Engine_SimulatorEfficiency;
        m_engine.EventAndPLCallback += Engine_EventAndPLCallback;
        m_engine.RecordAndPCCallback += Engine_RecordAndPCCallback;
        m_engine.PhaseCallback += Engine_PhaseCallback;
        m_engine.InputScanCallback += Engine_InputScanCallback;
        return true;
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteSlaveLogMessage(m_batchEntry, e);
        m_engine = null;
        return false;
      }
    }

    /// <summary>
    /// With detailed progress off, only cycle counts, efficiencies and phases are passed on.
    /// </summary>
    public void RequireDetailedProgress(bool bDetailedProgress)
    {
      m_bDetailedProgress = bDetailedProgress;
    }

    public void SetSimulatorPath(string strSimulatorPath)
    {
      m_engine.SetSimulatorPath(strSimulatorPath);
    }

    public void PerformAction(string strAction, string strParam1, string strParam2, string strParam3)
    {
      m_engine.PerformAction(strAction, strParam1, strParam2, strParam3);
    }

    /// <summary>
    /// Hands the model to the engine; false when the engine refuses it.
    /// </summary>
    public bool OpenFile(string strMDLPath)
    {
      try
      {
        m_engine.OpenFile(strMDLPath, Reference);
        return true;
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteSlaveLogMessage(m_batchEntry, e);
        return false;
      }
    }

    /// <summary>
    /// Runs the opened model and waits until the engine reports it finished. Returns false when
    /// the run was aborted through the token or the engine failed.
    /// </summary>
    public bool RunSimulator(CancellationToken tokenCancellation, BatchRunViewModel vm, BatchEntry batchEntry)
    {
      try
      {
        bool bStopSent = false;
        m_evtFinished.Reset();
        m_engine.RunSimulator();
        while (!m_evtFinished.Wait(100))
        {
          if (tokenCancellation.IsCancellationRequested)
          {
            m_engine.Abort();
            m_evtFinished.Wait();
            return false;
          }
          if (vm.IsStopped && !bStopSent)
          {
            m_engine.StopAfterNext();
            bStopSent = true;
          }
        }
        return !tokenCancellation.IsCancellationRequested;
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteSlaveLogMessage(batchEntry, e);
        return false;
      }
    }

    /// <summary>
    /// Stops listening to the engine and lets it go.
    /// </summary>
    public void Shutdown()
    {
      if (m_engine == null)
        return;
      m_engine.SimulatorFinished -= Engine_SimulatorFinished;
      m_engine.SimulatorWarning -= Engine_SimulatorWarning;
      m_engine.SimulatorCount -= Engine_SimulatorCount;
      m_engine.SimulatorEfficiency -= Engine_SimulatorEfficiency;
      m_engine.EventAndPLCallback -= Engine_EventAndPLCallback;
      m_engine.RecordAndPCCallback -= Engine_RecordAndPCCallback;
      m_engine.PhaseCallback -= Engine_PhaseCallback;
      m_engine.InputScanCallback -= Engine_InputScanCallback;
      if (Marshal.IsComObject(m_engine))
        Marshal.ReleaseComObject(m_engine);
      m_engine = null;
    }

    public void Dispose()
    {
      Shutdown();
      m_batchEntry.SimEngineInstance = null;
      m_evtFinished.Dispose();
    }

    protected void Engine_SimulatorFinished(string strRef)
    {
      m_evtFinished.Set();
    }

    protected void Engine_SimulatorWarning(string strRef, string strWarning)
    {
      BatchEntryManager.WriteSlaveLogMessage(m_batchEntry, "Simulator warning: " + strWarning);
    }

    protected void Engine_SimulatorCount(string strRef, int nCount)
    {
      CycleStarting?.Invoke(this, m_batchEntry, nCount);
    }

    protected void Engine_SimulatorEfficiency(string strRef, string strEfficiencyLine)
    {
      EfficiencyCallback?.Invoke(this, m_batchEntry, strEfficiencyLine);
    }

    protected void Engine_PhaseCallback(int nPhase)
    {
      PhaseCallback?.Invoke(this, m_batchEntry, nPhase);
    }

    protected void Engine_EventAndPLCallback(int nEventNum, int nPercentage)
    {
      if (m_bDetailedProgress)
        EventAndPLCallback?.Invoke(this, m_batchEntry, nEventNum, nPercentage);
    }

    protected void Engine_RecordAndPCCallback(int nRecordNum, int nPercentage)
    {
      if (m_bDetailedProgress)
        RecordAndPCCallback?.Invoke(this, m_batchEntry, nRecordNum, nPercentage);
    }

    protected void Engine_InputScanCallback(string strScan)
    {
      if (m_bDetailedProgress)
        InputScanCallback?.Invoke(this, m_batchEntry, strScan);
    }
  }
}

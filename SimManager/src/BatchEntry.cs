/*
 * One entry of a batch manifest: a model (MDL) the engine runs, the document it belongs to, and
 * the run's state as the batch run view shows it. The engine writes its results file (JRF) beside
 * the MDL; the run moves it beside the document (DestinationJRFPath, the same file as
 * DocumentJRFPath), and the entry's results databases are named after the document too, with the
 * extension of their stubs.
 */
using System;
using System.IO;
using OBBEBEX.Shared;
using SimManager.ViewModel;

namespace SimManager.Model
{
  public class BatchEntry : ViewModelBase
  {
    public enum StatusType
    {
      NotStarted,
      RunningSimulator,
      SimEngineComplete,
      SimRunFailed,
      HaveJRF,
      InvalidJRF,
      Complete,
      FailedToConvertJRF,
      SimResultsInterpreterNotFound,
      TaroNotFound
    }

    protected StatusType _status = StatusType.NotStarted;
    protected int _nPhase = 0;
    protected string _strPhaseText = "";
    protected string _strProgress = "";
    protected int _nNumCyclesCompleted = 0;

    public int EntryNumber { get; set; }
    public int NumEntries { get; set; }
    public string DocumentPath { get; set; }
    public string MDLPath { get; set; }
    public string DatabaseStubPath { get; set; }
    public string BinaryStubPath { get; set; }
    public bool ConvertToBinary { get; set; }
    public Guid MergeGroupGuid { get; set; }
    public int Initsc { get; set; }
    public bool IntegrityTestMode { get; set; }
    public int NumCycles { get; set; }
    public string SimulatorPath { get; set; }
    public GUI32.AppFamilyIDCodes AppFamily { get; set; } = GUI32.AppFamilyIDCodes.eTaro;

    /// <summary>
    /// The engine wrapper running this entry, while it runs.
    /// </summary>
    public SimEngine SimEngineInstance { get; set; }

    public StatusType Status
    {
      get { return _status; }
      set
      {
        if (value != _status)
        {
          _status = value;
          OnNotifyPropertyChanged("Status");
          OnNotifyPropertyChanged("InErrorState");
        }
      }
    }

    /// <summary>
    /// True once the run or the handling of its results has failed.
    /// </summary>
    public bool InErrorState
    {
      get
      {
        return _status == StatusType.SimRunFailed || _status == StatusType.InvalidJRF || _status == StatusType.FailedToConvertJRF ||
          _status == StatusType.SimResultsInterpreterNotFound || _status == StatusType.TaroNotFound;
      }
    }

    public int Phase
    {
      get { return _nPhase; }
      set
      {
        if (value != _nPhase)
        {
          _nPhase = value;
          OnNotifyPropertyChanged("Phase");
        }
      }
    }

    public string PhaseText
    {
      get { return _strPhaseText; }
      set
      {
        if (value != _strPhaseText)
        {
          _strPhaseText = value;
          OnNotifyPropertyChanged("PhaseText");
        }
      }
    }

    public string Progress
    {
      get { return _strProgress; }
      set
      {
        if (value != _strProgress)
        {
          _strProgress = value;
          OnNotifyPropertyChanged("Progress");
        }
      }
    }

    public string MDLJRFPath
    {
      get { return Path.ChangeExtension(MDLPath, ".jrf"); }
    }

    public string DocumentJRFPath
    {
      get { return Path.ChangeExtension(DocumentPath, ".jrf"); }
    }

    public string DestinationJRFPath
    {
      get { return DocumentJRFPath; }
    }

    public bool DestinationJRFFileExists
    {
      get { return File.Exists(DestinationJRFPath); }
    }

    public string DatabaseResultsPath
    {
      get { return Path.ChangeExtension(DocumentPath, Path.GetExtension(DatabaseStubPath)); }
    }

    public string BinaryResultsPath
    {
      get { return Path.ChangeExtension(DocumentPath, Path.GetExtension(BinaryStubPath)); }
    }

    /// <summary>
    /// Called as the engine is about to start on this entry.
    /// </summary>
    public void RunSimulationBegin()
    {
      _nNumCyclesCompleted = 0;
      Phase = 0;
      PhaseText = "";
      Progress = "Starting simulation...";
    }

    /// <summary>
    /// Called for each cycle the engine reports its efficiency for.
    /// </summary>
    public void CycleCompleted()
    {
      _nNumCyclesCompleted++;
      Progress = string.Format("Completed cycle {0} of {1}", _nNumCyclesCompleted, NumCycles);
    }
  }
}

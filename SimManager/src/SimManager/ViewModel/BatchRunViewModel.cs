using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Collections.Generic;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SimManager.MVVM;
using SimManager.Model;
using SimManager.Model.DataAccessLayer;
using SimManager.Model.Reporting;
using System.Windows.Controls;
using SimManager.WindowsForms;
using Microsoft.Win32;
using OBBEBEX.Shared.MVVMHelper;
using OBBEBEX.Shared;

namespace SimManager.ViewModel
{
  /// <summary>
  /// Fields here are shared by the background worker, the per-entry tasks, their continuations and
  /// the UI commands. The IBatchEntryManager supplies the entries, the run-mode flags
  /// (SingleModelRun, MergeRun, IntegrityTestMode) and every input and output path.
  /// </summary>
  public class BatchRunViewModel : ViewModelBase
  {
		/// <summary>
		/// Nearly every catch block in this class logs the exception and shows a message through
		/// this service only when IntegrityTestMode is off. In integrity test mode, failures are
		/// therefore only logged.
		/// </summary>
		protected IMessageBoxService _messageBoxService;
    protected IBatchEntryManager _batchEntryManager;
    /// <summary>
    /// WindowTitle tolerates this being null, but TaskBarProgressState and TaskBarProgressValue
    /// dereference it directly. It must therefore be set before DoManifestBasedBatchRun or
    /// UpdateTaskBarProgress runs.
    /// </summary>
    protected MainViewModel _vmMain;
    /// <summary>
    /// Overwritten from the manager at the start of DoManifestBasedBatchRun, before the worker
    /// builds its task scheduler with this value.
    /// </summary>
    protected int _nNumCoresToUtilize = 1;
		protected Visibility _visStopButton = Visibility.Visible;
		protected Visibility _visAbortButton = Visibility.Visible;
		protected Visibility _visCloseButton = Visibility.Collapsed;
		protected string _strStatusText = "";
		protected string _strPhaseText = "";
		/// <summary>
		/// A new source is created for each run, because a source stays cancelled once Cancel has
		/// been called. The token copied into _tokenCancellation is handed to every task,
		/// continuation and engine run.
		/// </summary>
		protected CancellationTokenSource _cancellationSource = null;
		/// <summary>
		/// Until the first run starts this holds the default token, whose CanBeCanceled is false,
		/// so CanAbortBatchRun stays false.
		/// </summary>
		protected CancellationToken _tokenCancellation;
		protected bool _bIsAborted = false;
		protected bool _bIsStopped = false;
		protected bool _bIsRunning = false;
    /// <summary>
    /// Incremented by simEngine_EfficiencyCallback from parallel engine tasks, hence Interlocked;
    /// UpdateTaskBarProgress divides it by _nTotalNumCycles.
    /// </summary>
    protected int _nNumCyclesRun = 0;
    protected int _nTotalNumCycles = 0;
    /// <summary>
    /// Incremented with Interlocked by ProcessJRF continuations, which run concurrently on the
    /// default scheduler.
    /// </summary>
    protected int _nNumFilesRun = 0;
    protected int _nTotalNumFiles = 0;
    protected bool _bRequireDetailedProgress = false;
    /// <summary>
    /// Set by the view through RunningEfficiencyChart once the chart control exists. The worker
    /// polls until it is non-null before using it.
    /// </summary>
    protected GraphRunningEfficiency _chartRunningEfficiency = null;
    protected bool _bSupportsPlottingConfidenceLevels = false;
    protected bool _bPlotConfidenceLevels = false;
    bool _inErrorState = false;

		/// <summary>
		/// Hands back the manager's own collection on each read, so bindings see entries added or
		/// changed by the manager.
		/// </summary>
		public ObservableCollection<BatchEntry> Entries
		{
      get
      {
        return _batchEntryManager.GetEntries();
      }
		}

		public BatchRunViewModel(IMessageBoxService messageBoxService, IBatchEntryManager batchEntryManager)
		{
			_messageBoxService = messageBoxService;
      _batchEntryManager = batchEntryManager;
		}

		/// <summary>
		/// Complement of DisplayChartPanel and DisplayPhasePanel: a single model run shows the
		/// chart and phase panels instead of the entry list. The worker raises a change for this
		/// property at its start.
		/// </summary>
		public Visibility DisplayEntryList
		{
			get
			{
				if (_batchEntryManager.SingleModelRun)
					return Visibility.Collapsed;
				return Visibility.Visible;
			}
		}

    public Visibility DisplayChartPanel
    {
      get
      {
        if (_batchEntryManager.SingleModelRun)
          return Visibility.Visible;
        else
          return Visibility.Collapsed;
      }
    }

    public Visibility DisplayPhasePanel
    {
      get
      {
        if (_batchEntryManager.SingleModelRun)
          return Visibility.Visible;
        else
          return Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Reads and writes straight through to the manager, which the worker consults after the run to
    /// decide whether to close automatically.
    /// </summary>
    public bool AutoClose
		{
			get
			{
				return _batchEntryManager.AutoClose;
			}
			set
			{
				if (value != _batchEntryManager.AutoClose)
				{
					_batchEntryManager.AutoClose = value;
					OnNotifyPropertyChanged("AutoClose");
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

		public string StatusText
		{
			get { return _strStatusText; }
			set
			{
				if (value != _strStatusText)
				{
					_strStatusText = value;
					OnNotifyPropertyChanged("StatusText");
				}
			}
		}

    /// <summary>
    /// The setter delegates to SetRequireDetailedProgress, which also pushes the value to every
    /// live engine and raises the notification even when the value is unchanged.
    /// </summary>
    public bool RequireDetailedProgress
    {
      get { return _bRequireDetailedProgress; }
      set { SetRequireDetailedProgress(value); }
    }

    /// <summary>
    /// Set by the worker from GraphSet.SupportsConfidenceLevels once the total cycle count is
    /// known.
    /// </summary>
    public bool SupportsPlottingConfidenceLevels
    {
      get { return _bSupportsPlottingConfidenceLevels; }
      set
      {
        if (value != _bSupportsPlottingConfidenceLevels )
        {
          _bSupportsPlottingConfidenceLevels = value;
          OnNotifyPropertyChanged("SupportsPlottingConfidenceLevels");
        }
      }
    }

    /// <summary>
    /// Besides notifying, the setter forwards the new value to the chart. The worker first sets
    /// this only after its wait for a non-null chart, so the chart exists at that point.
    /// </summary>
    public bool PlotConfidenceLevels
    {
      get { return _bPlotConfidenceLevels; }
      set
      {
        if (value != _bPlotConfidenceLevels)
        {
          _bPlotConfidenceLevels = value;
          OnNotifyPropertyChanged("PlotConfidenceLevels");
          MarshalCall(() => { _chartRunningEfficiency.SetPlotConfidenceLevels(_bPlotConfidenceLevels); });
        }
      }
    }

    /// <summary>
    /// Plain setter with no change notification; the view sets it once the chart control has
    /// loaded, and that releases the worker's wait.
    /// </summary>
    public GraphRunningEfficiency RunningEfficiencyChart
    {
      get { return _chartRunningEfficiency; }
      set { _chartRunningEfficiency = value; }
    }

    /// <summary>
    /// StopBatchRunCommand and AbortBatchRunCommand evaluate CanExecute from IsRunning, IsStopped
    /// and IsAborted, so each of these three setters asks both commands to re-query. The commands
    /// are created lazily, so they may still be null if the view never read them.
    /// </summary>
    public bool IsRunning
		{
			get
			{
				return _bIsRunning;
			}
			set
			{
				if (value != _bIsRunning)
				{
					_bIsRunning = value;
					OnNotifyPropertyChanged("IsRunning");
          if (m_cmdStopBatchRun != null)
            MarshalCall(() => { m_cmdStopBatchRun.RaiseCanExecuteChanged(); });
          if( m_cmdAbortBatchRun != null )
            MarshalCall(() => { m_cmdAbortBatchRun.RaiseCanExecuteChanged(); });
        }
			}
		}

    /// <summary>
    /// Set only by StopBatchRun and reset by the worker at the start of a run. PerformSimEngineRun
    /// reads it to skip entries that have not started yet.
    /// </summary>
    public bool IsStopped
    {
      get
      {
        return _bIsStopped;
      }
      set
      {
        if (value != _bIsStopped)
        {
          _bIsStopped = value;
          OnNotifyPropertyChanged("IsStopped");
          if (m_cmdStopBatchRun != null)
            MarshalCall(() => { m_cmdStopBatchRun.RaiseCanExecuteChanged(); });
          if( m_cmdAbortBatchRun != null )
            MarshalCall(() => { m_cmdAbortBatchRun.RaiseCanExecuteChanged(); });
        }
      }
    }

    /// <summary>
    /// Set by AbortBatchRunQuietly. UpdateRunCompletedPhaseAndStatusText gives it priority over a
    /// stop when it chooses the final text.
    /// </summary>
    public bool IsAborted
    {
      get
      {
        return _bIsAborted;
      }
      set
      {
        if (value != _bIsAborted)
        {
          _bIsAborted = value;
          OnNotifyPropertyChanged("IsAborted");
          if (m_cmdStopBatchRun != null)
            MarshalCall(() => { m_cmdStopBatchRun.RaiseCanExecuteChanged(); });
          if( m_cmdAbortBatchRun != null )
            MarshalCall(() => { m_cmdAbortBatchRun.RaiseCanExecuteChanged(); });
        }
      }
    }

    /// <summary>
    /// Changing this during a run has no effect on that run, because the worker constructs its
    /// scheduler once with the value current at that moment. DoManifestBasedBatchRun assigns the
    /// field directly, so no change notification is raised then.
    /// </summary>
    public int NumCoresToUtilize
    {
      get
      {
        return _nNumCoresToUtilize;
      }
      set
      {
        if (value != _nNumCoresToUtilize)
        {
          _nNumCoresToUtilize = value;
          OnNotifyPropertyChanged("NumCoresToUtilize");
        }
      }
    }

		/// <summary>
		/// The stop, abort and close visibilities start visible, visible and collapsed. The
		/// worker's finally block flips them so that only Close remains.
		/// </summary>
		public Visibility VisibilityStopButton
		{
			get
			{
				return _visStopButton;
			}
			set
			{
				if (value != _visStopButton)
				{
					_visStopButton = value;
					OnNotifyPropertyChanged("VisibilityStopButton");
				}
			}
		}

    public Visibility VisibilityAbortButton
    {
      get
      {
        return _visAbortButton;
      }
      set
      {
        if (value != _visAbortButton)
        {
          _visAbortButton = value;
          OnNotifyPropertyChanged("VisibilityAbortButton");
        }
      }
    }

    public Visibility VisibilityCloseButton
		{
			get
			{
				return _visCloseButton;
			}
			set
			{
				if (value != _visCloseButton)
				{
					_visCloseButton = value;
					OnNotifyPropertyChanged("VisibilityCloseButton");
				}
			}
		}

    public MainViewModel ViewModelMain
    {
      get
      {
        return _vmMain;
      }
      set
      {
        _vmMain = value;
      }
    }

    public bool IsMergeRun
    {
      get { return _batchEntryManager.MergeRun; }
    }

    public bool IsSingleModelRun
    {
      get { return _batchEntryManager.SingleModelRun; }
    }

    /// <summary>
    /// Returns an empty string when no main view model is attached, and the setter then does
    /// nothing. UpdateTaskBarProgress writes the "Simulation n of m" caption through this property.
    /// </summary>
    public string WindowTitle
    {
      get
      {
        if (_vmMain == null)
          return "";
        else
          return _vmMain.WindowTitle;
      }
      set
      {
        if (_vmMain != null)
          _vmMain.WindowTitle = value;
      }
    }

    public System.Windows.Shell.TaskbarItemProgressState TaskBarProgressState
    {
      get
      {
        return _vmMain.TaskBarProgressState;
      }
      set
      {
        _vmMain.TaskBarProgressState = value;
      }
    }

    /// <summary>
    /// A fraction from 0.0 to 1.0 computed by UpdateTaskBarProgress, not a percentage.
    /// </summary>
    public double TaskBarProgressValue
    {
      get
      {
        return _vmMain.TaskBarProgressValue;
      }
      set
      {
        _vmMain.TaskBarProgressValue = value;
      }
    }

    /// <summary>
    /// Set true by UpdateRunCompletedPhaseAndStatusText for an abort, a stop, failed runs or a
    /// merge failure. Nothing in this class sets it back to false.
    /// </summary>
    public bool InErrorState
    {
      get
      {
        return _inErrorState;
      }
      set
      {
        if( value != _inErrorState )
        {
          _inErrorState = value;
          OnNotifyPropertyChanged("InErrorState");
        }
      }
    }

    #region Commands
    /// <summary>
    /// Built on first read of StopBatchRunCommand; the IsRunning, IsStopped and IsAborted setters
    /// null-check it for that reason.
    /// </summary>
    private DelegateCommand m_cmdStopBatchRun = null;
    public ICommand StopBatchRunCommand
    {
      get
      {
        if (m_cmdStopBatchRun == null)
        {
          // CanExecute is CanStopBatchRun: the run must be active and not already stopped.
          m_cmdStopBatchRun = new DelegateCommand(param => this.StopBatchRun(), param => this.CanStopBatchRun);
        }

        return m_cmdStopBatchRun;

      }
    }

    private DelegateCommand m_cmdAbortBatchRun = null;
    public ICommand AbortBatchRunCommand
    {
      get
      {
        if (m_cmdAbortBatchRun == null)
        {
          // CanExecute is CanAbortBatchRun: the run must be active, not yet aborted, and the token
          // must be cancellable.
          m_cmdAbortBatchRun = new DelegateCommand(param => this.AbortBatchRun(), param => this.CanAbortBatchRun);
        }

        return m_cmdAbortBatchRun;

      }
    }
    #endregion commands

    /// <summary>
    /// Sets the initial UI state on the calling thread, then returns once the worker task is
    /// queued. Errors inside the worker are handled by the worker itself; the catches here only see
    /// failures that occur while the run is being set up and started.
    /// </summary>
    public void DoManifestBasedBatchRun()
    {
      try
			{
        BatchEntryManager.WriteMasterLogMessage("Kicking off manifest based run");
        StatusText = "Initializing Run...";
        VisibilityStopButton = Visibility.Visible;
        VisibilityAbortButton = Visibility.Visible;
        VisibilityCloseButton = Visibility.Collapsed;
        TaskBarProgressState = System.Windows.Shell.TaskbarItemProgressState.Normal;
        _nNumCoresToUtilize = _batchEntryManager.NumCoresToUtilize;

        _cancellationSource = new CancellationTokenSource();
        _tokenCancellation = _cancellationSource.Token;
        // The token is passed so that a task scheduled after cancellation never starts.
        // LongRunning suits a worker that blocks in Sleep and Task.WaitAll for the whole run.
        Task.Factory.StartNew(this.DoManifestBasedBatchRunBackgroundWorker, _tokenCancellation, TaskCreationOptions.PreferFairness | TaskCreationOptions.LongRunning, TaskScheduler.Default);
			}
      catch (AggregateException ae)
      {
        // Shows one message per inner exception, each prefixed with the aggregate's own message.
        TaskBarProgressState = System.Windows.Shell.TaskbarItemProgressState.Error;
        BatchEntryManager.WriteMasterLogMessage(ae);
				if (!_batchEntryManager.IntegrityTestMode)
				{
					foreach (Exception e in ae.InnerExceptions)
					{
						_messageBoxService.ShowMessage(ae.Message + " " + e.Message);
					}
				}
			}
      catch (Exception e)
      {
        TaskBarProgressState = System.Windows.Shell.TaskbarItemProgressState.Error;
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
				{
					_messageBoxService.ShowMessage(e.Message);
				}
			}
    }
    #region Backgrodund Worker Methods
    /// <summary>
    /// Diagnostic only: it logs where the class registration's local server executable points. HKCR
    /// is tried first, then the Wow6432Node view. Failures are logged and shown but never rethrown,
    /// so the run continues either way.
    /// </summary>
    protected void WriteSimEngineLocalServer32PathToLog()
    {
	    string localServer32Path = "";
			try
			{
				BatchEntryManager.WriteMasterLogMessage("WriteSimEngineLocalServer32PathToLog beginning");
				RegistryKey localServer32Key = Registry.ClassesRoot.OpenSubKey(@"CLSID\{6C7C71B9-3257-4D96-93B5-C20EAF4A4FAC}\LocalServer32");
				if (localServer32Key == null)	// 64 bit OS will possibly have the data in a different place.
					localServer32Key = Registry.ClassesRoot.OpenSubKey(@"Wow6432Node\CLSID\{6C7C71B9-3257-4D96-93B5-C20EAF4A4FAC}\LocalServer32");
				if (localServer32Key != null)
				{
					// GetValue("") reads the key's default value. If the value is not a string,
					// the "as" cast yields null and the log line ends with an empty path.
					object localServerData = localServer32Key.GetValue("");
					if( localServerData != null )
						localServer32Path = localServerData as string;
					BatchEntryManager.WriteMasterLogMessage("SimEngine LocalServer32 key=" + localServer32Path);
				}
				else
				{
					BatchEntryManager.WriteMasterLogMessage("SimEngine LocalServer32 key doesn't exist");
				}
			}
			catch (Exception e)
			{
				BatchEntryManager.WriteMasterLogMessage(e);
				if( !_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
    }

		/// <summary>
		/// Same lookup pattern as WriteSimEngineLocalServer32PathToLog, for a type library
		/// registration path: the normal view first, then Wow6432Node. It only logs.
		/// </summary>
		protected void WriteSimEngineTypeLibPathToLog()
		{
			string typeLibPath = "";
			try
			{
				BatchEntryManager.WriteMasterLogMessage("WriteSimEngineTypeLibPathToLog beginning");
        RegistryKey typeLibKey = Registry.ClassesRoot.OpenSubKey(@"TypeLib\{2B7E83E7-CD20-4481-8285-8FCB1029C6CE}\1.0\0\win32");
				if( typeLibKey == null )	// 64 bit OS will possibly have the data in a different place.
          typeLibKey = Registry.ClassesRoot.OpenSubKey(@"Wow6432Node\TypeLib\{2B7E83E7-CD20-4481-8285-8FCB1029C6CE}\1.0\0\win32");
				if (typeLibKey != null)
				{
					object typeLibData = typeLibKey.GetValue("");
					if (typeLibData != null)
						typeLibPath = typeLibData as string;
					BatchEntryManager.WriteMasterLogMessage("SimEngine TypeLib path=" + typeLibPath);
				}
				else
				{
					BatchEntryManager.WriteMasterLogMessage("SimEngine TypeLib key doesn't exist");
				}
			}
			catch (Exception e)
			{
				BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
		}

    /// <summary>
    /// Raised on a FileSystemWatcher thread when the watched abort file is deleted. It aborts
    /// without asking for confirmation.
    /// </summary>
    private void OnAbortMonitorFileDeleted(object source, FileSystemEventArgs e)
    {
      AbortBatchRunQuietly();
    }

    // Main work horse..  
    protected void DoManifestBasedBatchRunBackgroundWorker()
    {
      LimitedConcurrencyLevelTaskScheduler lctsTaskScheduler = null;
      List<Task> TaskList = new List<Task>();
			FileSystemWatcher watcher = null;
			bool bMergeFailed = false;

			try
			{
        BatchEntryManager.WriteMasterLogMessage("DoManifestBasedBatchRunBackgroundWorker beginning");
        StatusText = "Initializing Run...";
        // IsRunning set to true makes the stop and abort commands executable; IsAborted and
        // IsStopped are cleared from any previous run.
        IsRunning = true;
        IsAborted = false;
        IsStopped = false;
        OnNotifyPropertyChanged("DisplayEntryList");
        WriteSimEngineLocalServer32PathToLog();
        WriteSimEngineTypeLibPathToLog();

        // Setup monitor for abort file
        if (!string.IsNullOrWhiteSpace(_batchEntryManager.AbortMonitorFilePath) && File.Exists(_batchEntryManager.AbortMonitorFilePath))
        {
          watcher = new FileSystemWatcher();
          watcher.Path = Path.GetDirectoryName(_batchEntryManager.AbortMonitorFilePath);
          watcher.Filter = Path.GetFileName(_batchEntryManager.AbortMonitorFilePath);
          watcher.Deleted += new FileSystemEventHandler(OnAbortMonitorFileDeleted);
          watcher.EnableRaisingEvents = true;
        }

        // The running efficiency chart has been created in the XAML and
        // we create a callback when the control was loaded, notifying
        // view model that the control is now available.
        // The background worker here needs to wait for the control to be created and set the RunningEfficiencyChart property.
        // The if the partial db exists then attempt to delete it.
        try
        {
          // The partial database path is the results path with "partial" appended, for example
          // "D:\out\res.db" becomes "D:\out\res.dbpartial". A leftover one from an earlier run is
          // removed, and any failure to do so is ignored.
          string strPartialDbPath = _batchEntryManager.DatabaseResultsPath + "partial";
          if( File.Exists(strPartialDbPath) )
            Utils.DeleteFile(strPartialDbPath);
        }
        catch(Exception){}

        // Polls every 100 ms. The view must set RunningEfficiencyChart, or the worker waits here
        // indefinitely.
        while (_chartRunningEfficiency == null)
          System.Threading.Thread.Sleep(100);

        // How many cycles total are we going to run ?
        if (_batchEntryManager.SingleModelRun)
          _nTotalNumCycles = _batchEntryManager.NumCycles;
        else
        {
          _nTotalNumCycles = (from e in _batchEntryManager.GetEntries()
                              select e.NumCycles).Sum();
        }

        // Figure out if this model (or collection of models) support plotting of confidence levels.
        // 1.  If the model does not support confidence levels, don't even show the widget for this model
        // 2.  If the control supports confidence levels, but it is a single cycle report, then do not show it.
        //  However if it supports it, it should default to be ON.
        SupportsPlottingConfidenceLevels = GraphSet.SupportsConfidenceLevels(_batchEntryManager.GetGraphSets(), _nTotalNumCycles);
        PlotConfidenceLevels = GraphSet.DefaultConfidenceLevelsOn(_batchEntryManager.GetGraphSets(), _nTotalNumCycles);

        // Update the running effeciency chart with the total num of cycles to run.
        MarshalCall(() => InitializeRunningEfficiencyChart(_batchEntryManager.GetGraphSets(), _nTotalNumCycles));
        System.Threading.Thread.Sleep(100);

        // Create a concurrency sscheduler to limit CPU usage
        lctsTaskScheduler = new LimitedConcurrencyLevelTaskScheduler(_nNumCoresToUtilize);

        _nNumFilesRun = 0;
        _nTotalNumFiles = _batchEntryManager.GetEntries().Count;
        _nNumCyclesRun = 0;
        // Set before any engine exists. Each engine also receives the current flag from
        // PerformSimEngineRun right after it connects.
        RequireDetailedProgress = true;
        MarshalCall(() => UpdateTaskBarProgress());
        MarshalCall(() => SetRunningEfficiencyChartNumCycles(_nTotalNumCycles));
        foreach (BatchEntry batchEntry in _batchEntryManager.GetEntries())
				{
					// After an abort, this stops further entries from being queued. The
					// OperationCanceledException goes to the outer catch, so the wait, the merge
					// and the final status text are all skipped and only the finally block runs.
					_tokenCancellation.ThrowIfCancellationRequested();
					/* Interesting note - when we use TaskCreationOptions.PreferFairness on the Task.Factory.StartNew call
           * on first run of program the SimEngine automation wasn't connectable..  Don't know why..  But a 200ms delay solved it.
           * */
					if (batchEntry.EntryNumber > 1 && batchEntry.EntryNumber <= _nNumCoresToUtilize)
						System.Threading.Thread.Sleep(200);
          
						// The entry is passed as task state, which is how the continuation gets it
						// back through AsyncState.
						Task t = Task.Factory.StartNew(this.RunSimEngine, batchEntry, _tokenCancellation,
							TaskCreationOptions.LongRunning |
							TaskCreationOptions.PreferFairness, lctsTaskScheduler);
						TaskList.Add(t);
						// The continuation runs only when RunSimEngine ran to completion.
						// Otherwise the continuation is cancelled, and its TaskCanceledException
						// is filtered out in the catch below. Both tasks are added to TaskList, so
						// WaitAll also waits for the per-entry JRF processing.
						Task continuation = t.ContinueWith((antecedent) => ProcessJRF(antecedent.AsyncState), _tokenCancellation, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
						TaskList.Add(continuation);

				}

				try
				{
          BatchEntryManager.WriteMasterLogMessage("DoManifestBasedBatchRunBackgroundWorker - Task.WaitAll for all SimEngine tasks");
					StatusText = "Running Simulator...";
					// Wait for simulation tasks to complete
					Task.WaitAll(TaskList.ToArray());
				}
				catch (AggregateException ae)
				{
          BatchEntryManager.WriteMasterLogMessage("DoManifestBasedBatchRunBackgroundWorker - Task.WaitAll exception....");
          BatchEntryManager.WriteMasterLogMessage(ae);
					// The first iteration of this catches the AggregateException...
					// The second iteration of the loop will catch it on InnerExceptions....
					if (!_batchEntryManager.IntegrityTestMode)
					{
						// Flatten unwraps nested aggregates. Cancellation exceptions from skipped
						// continuations or aborted tasks are expected and are not shown.
						foreach (var ex in ae.Flatten().InnerExceptions)
						{
              if (!(ex is TaskCanceledException))
              {
                _messageBoxService.ShowMessage(ae.Message + " " + ex.Message);
              }
            }
          }
        }

        // Sensitivity Management run
        // Merge run will spawn off JRM file merge
        // single model run make conversion happen here.

        if (!_cancellationSource.IsCancellationRequested)
        {
          if (_batchEntryManager.MergeRun)
          {
            if (!SimulationRunCompleted_PerformMerge())
              bMergeFailed = true;
          }

          else if (_batchEntryManager.SingleModelRun)
            bMergeFailed = !SimulationRunCompleted_SingleModelRunGenerateDb();
        }

        // Determine if we should automatically close based on if all runs were successful and the AutoClose is set.
				bool bAutoClose = false;
				// Integrity test mode always closes. Otherwise closing needs AutoClose, no merge
				// or conversion failure, and all runs successful. When neither MergeRun nor
				// SingleModelRun is set, bMergeFailed stays false.
				if (_batchEntryManager.IntegrityTestMode)
					bAutoClose = true;
				else if (_batchEntryManager.AutoClose && !bMergeFailed && _batchEntryManager.AllRunsCompletedSuccessfully)
					bAutoClose = true;
				if (bAutoClose)
				{
					// The close request is queued before the final status text is written, so that
					// text is still set on this view model afterwards.
					MarshalCall(() => OnRequestClose());
				}
				UpdateRunCompletedPhaseAndStatusText(bMergeFailed);

        BatchEntryManager.WriteMasterLogMessage("DoManifestBasedBatchRunBackgroundWorker complete");
			}
			catch (Exception e)
			{
        BatchEntryManager.WriteMasterLogMessage(e.Message + e.StackTrace);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
			finally
			{
				// Clearing IsRunning also re-queries both commands. The watcher is disposed so
				// that a later deletion of the abort file no longer aborts anything.
				MarshalCall(() => IsRunning = false);

				VisibilityStopButton = Visibility.Collapsed;
				VisibilityAbortButton = Visibility.Collapsed;
				VisibilityCloseButton = Visibility.Visible;
				if (watcher != null)
					watcher.Dispose();
			}
		}

    /// <summary>
    /// Blocks on each step in turn: the database conversion, then the binary conversion if a binary
    /// results path is configured, then zipping the JRF. Only the database conversion result is
    /// returned; the binary and zip steps report problems through logging and messages.
    /// </summary>
    private bool SimulationRunCompleted_SingleModelRunGenerateDb()
    {
      // For the merge, the jrf path will already be set to a temp file, 
      // and the merge method will have created that file via the merge
      // command line SimResult merge utility.
      // Step 1. Delegate jrf conversion to seperate thread (converts single threaded code to multi threaded)
      BatchEntryManager.WriteMasterLogMessage("DoManifestBasedBatchRunBackgroundWorker - Task.Factory.StartNew(SingleModelRunConvertJRFToResultsDatabase, _tokenCancellation)....");
      StatusText = "Generating results database...";
      // Reading .Result blocks this worker thread until the conversion task finishes. If the token
      // is already cancelled, the task never runs and .Result throws, and the worker's outer catch
      // handles that.
      bool bConverted = Task.Factory.StartNew(this.SingleModelRunConvertJRFToResultsDatabase, _tokenCancellation).Result;
      BatchEntryManager.WriteMasterLogMessage("DoManifestBasedBatchRunBackgroundWorker - Task.Factory.StartNew(SingleModelRunConvertJRFToResultsDatabase, _tokenCancellation) complete....");
      // Step 2. Start binary results generation
      if (!string.IsNullOrWhiteSpace(_batchEntryManager.BinaryResultsPath))
      {
        BatchEntryManager.WriteMasterLogMessage("DoManifestBasedBatchRunBackgroundWorker - Task.Factory.StartNew(SingleModelRunConvertJRFToBinaryResults, _tokenCancellation)....");
        StatusText = "Generating T4 style binary results...";
        Task.Factory.StartNew(this.SingleModelRunConvertJRFToBinaryResults, _tokenCancellation).Wait();
        BatchEntryManager.WriteMasterLogMessage("DoManifestBasedBatchRunBackgroundWorker - Task.Factory.StartNew(SingleModelRunConvertJRFToBinaryResults, _tokenCancellation) complete....");
      }
      StatusText = "Zipping simulator results file...";
      BatchEntryManager.WriteMasterLogMessage("PerformMerge - ZipFullResultsJRFFile with " + _batchEntryManager.JRFPath);
      ZipFullResultsJRFFile(_batchEntryManager.JRFPath);
      BatchEntryManager.WriteMasterLogMessage(string.Format("PerformMerge - Completed ZipFullResultsJRFFile with {0}", _batchEntryManager.JRFPath));
      return bConverted;
    }

    /// <summary>
    /// Chooses the final text in this order: aborted, stopped, runs with errors, merge failure,
    /// success. Only the aborted and stopped cases change PhaseText; the others change only
    /// StatusText.
    /// </summary>
    private void UpdateRunCompletedPhaseAndStatusText(bool mergeFailed)
    {
      if( IsAborted )
      {
        InErrorState = true;
        PhaseText = "Run aborted";
        StatusText = "******* Run aborted!! ******* ";
      }
      else if (IsStopped)
      {
        InErrorState = true;
        PhaseText = "Run stopped";
        StatusText = "******* Run stopped!! ******* ";
      }
      else
      {
        if( !_batchEntryManager.AllRunsCompletedSuccessfully )
        {
          InErrorState = true;
          StatusText = " ******* Run finished with errors!! ******* ";
        }
        else if( mergeFailed)
        {
          InErrorState = true;
          StatusText = " ******* Run finished with results merge issues!! ******* ";
        }
        else
          StatusText = "Run finished";
      }
    }

    /// <summary>
    /// When some runs failed and the working database exists, the working database is copied to a
    /// temporary file before PerformMerge runs. After the merge, that copy serves as the working
    /// database for converting one failed entry's JRF. Then the database at DatabaseResultsPath and
    /// the copy are both deleted. The return value is PerformMerge's own result.
    /// </summary>
    private bool SimulationRunCompleted_PerformMerge()
    {
      // For the merge, the jrf path will already be set to a temp file, 
      // and the merge method will have created that file via the merge
      // command line SimResult merge utility.
      // Step 1. Delegate to seperate thread to concatenate results jrf's (which is CPU bound, and can benefit from another core )
      BatchEntryManager.WriteMasterLogMessage("DoManifestBasedBatchRunBackgroundWorker - Task.Factory.StartNew(PerformMerge, _tokenCancellation)....");
      StatusText = "Preparing for results merge...";

      string strTempStubDbBackup = "";
      if (!_batchEntryManager.AllRunsCompletedSuccessfully && File.Exists(_batchEntryManager.DatabaseResultsWorkingPath))
      {
				try
				{
          // GetTempFileName creates an empty file, which is why the copy below overwrites.
          strTempStubDbBackup = Path.GetTempFileName();
          BatchEntryManager.WriteMasterLogMessage("*************************************************************************************************************************");
          BatchEntryManager.WriteMasterLogMessage(string.Format("DoManifestBasedBatchRunBackgroundWorker - FAILURES IN AT LEAST ONE OF THE RUNS.  Backup stub db... {0} -> {1}",
            _batchEntryManager.DatabaseResultsWorkingPath, strTempStubDbBackup));
          File.Copy(_batchEntryManager.DatabaseResultsWorkingPath, strTempStubDbBackup, true);
          BatchEntryManager.WriteMasterLogMessage("DoManifestBasedBatchRunBackgroundWorker - Copy Successful");
          BatchEntryManager.WriteMasterLogMessage("*************************************************************************************************************************");
        }
				catch (Exception e)
				{
          BatchEntryManager.WriteMasterLogMessage(string.Format("DoManifestBasedBatchRunBackgroundWorker - {0}", e.Message + e.StackTrace));
				}
      }
      var MergeJRFTask = Task<bool>.Factory.StartNew(this.PerformMerge, _tokenCancellation);
      // Waiting with the token makes an abort during the merge throw OperationCanceledException,
      // which reaches the worker's outer catch.
      MergeJRFTask.Wait(_tokenCancellation);
      BatchEntryManager.WriteMasterLogMessage("DoManifestBasedBatchRunBackgroundWorker - Task.Factory.StartNew(PerformMerge, _tokenCancellation) complete....");

      // Step 2.  Perform jrf merge and conversion, but only if if all jrf's are ok.
      if (!_batchEntryManager.AllRunsCompletedSuccessfully && File.Exists(strTempStubDbBackup))
      {
        BatchEntryManager.WriteMasterLogMessage("DoManifestBasedBatchRunBackgroundWorker - Not all runs were successful - in order to generate .jerr file determine if we can find any JRF results for any failed runs.");
        // Takes the first entry that is in error and still has a destination JRF file; any later
        // such entries are not converted here.
        BatchEntry batchEntry = _batchEntryManager.GetEntries().FirstOrDefault(e => e.InErrorState && e.DestinationJRFFileExists);
        if (batchEntry != null)
        {
          BatchEntryManager.WriteMasterLogMessage(string.Format("DoManifestBasedBatchRunBackgroundWorker - We have located a failed batchEntry with jrf data, attempting conversion to Db in order to generate .jerr file -> Entry {0} - {1}.",
            batchEntry.EntryNumber, batchEntry.DestinationJRFPath));
          ConvertJRFIntoDatabaseResultsWithSimResultsInterpreter(batchEntry, _batchEntryManager.DatabaseResultsPath, strTempStubDbBackup, batchEntry.DestinationJRFPath);
          Utils.DeleteFile(_batchEntryManager.DatabaseResultsPath);
          Utils.DeleteFile(strTempStubDbBackup);
        }
        else
          BatchEntryManager.WriteMasterLogMessage("DoManifestBasedBatchRunBackgroundWorker - No failed runs had any JRF data to process.");

      }
      return MergeJRFTask.Result;
    }

    /// <summary>
    /// For example, with 35 total cycles and 7 run, the value is 0.2 and the title reads
    /// "Simulation 8 of 35". After all 35 have run, Math.Min keeps the title at 35 rather than 36.
    /// A total of zero gives 0.0 and "Simulation 0 of 0".
    /// </summary>
    protected void UpdateTaskBarProgress()
    {
      double dPercentage = 0.0;
      try
      {
        dPercentage = _nTotalNumCycles == 0.0 ? 0.0 : (double)_nNumCyclesRun / (double)_nTotalNumCycles;
        int nCurrentRun = Math.Min(_nNumCyclesRun + 1, _nTotalNumCycles);
        WindowTitle = string.Format("Simulation {0} of {1}", nCurrentRun, _nTotalNumCycles);
        TaskBarProgressValue = dPercentage;
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
    }

    /// <summary>
    /// Pushes the flag to every entry whose engine instance is live, so engines that are already
    /// running switch immediately. Engines created later pick it up in PerformSimEngineRun.
    /// </summary>
    protected void SetRequireDetailedProgress(bool bDetailedProgress)
    {
      try
      {
        _bRequireDetailedProgress = bDetailedProgress;
        foreach (BatchEntry batchEntry in this.Entries)
        {
          if (batchEntry.SimEngineInstance != null)
            batchEntry.SimEngineInstance.RequireDetailedProgress(this._bRequireDetailedProgress);
        }

        OnNotifyPropertyChanged("RequireDetailedProgress");
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
    }

    /// <summary>
    /// True if any line starts exactly (ordinal, case-sensitive) with " 150:", including the
    /// leading space. A missing file gives false, and so does a read error, after it is logged.
    /// </summary>
    protected bool JRFHasMinimalResults(string strJRFPath)
    {
      bool bHasMinimalResults = false;
      
      try
      {
        if (File.Exists(strJRFPath))
        {
          using (var jrf = new StreamReader(strJRFPath))
          {
            string strLine = "";
            while ((strLine = jrf.ReadLine()) != null)
            {
              if (strLine.StartsWith(" 150:", StringComparison.Ordinal))
              {
                bHasMinimalResults = true;
                break;
              } // if( strLine.Substring(0, 5) == " 150:")
            } // while( (strLine = jrf.ReadLine()) != null)
          } // using( jrf )
        } // if( File.Exists(strJRFPath) )
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}

      return bHasMinimalResults;
    }

    /// <summary>
    /// Zips the raw JRF into a .zjrf beside it. If the JRF's folder differs from the results
    /// database folder, the zip is moved there and renamed after the database, for example
    /// "C:\tmp\run.jrf" with "D:\out\res.db" becomes "D:\out\res.zjrf". The raw JRF is then moved
    /// to "D:\out\res.jrf" when it is retained, or deleted otherwise. The returned path is the
    /// local zip path even after a move.
    /// </summary>
    protected string ZipFullResultsJRFFile(string localRawJrfPath)
    {
      string zippedPath = "";
      ZipLib.ArchiveWriter archiveWriter = new ZipLib.ArchiveWriter();
      try
      {
        // A missing JRF returns "" before anything is created or deleted.
        if (!File.Exists(localRawJrfPath))
          return "";
        // Without a main view model the raw JRF is never retained.
        bool retainJrf = _vmMain == null ? false : _vmMain.RetainJrfFile;
        string localDirPath = Path.GetDirectoryName(localRawJrfPath);
        string resultsDirPath = Path.GetDirectoryName(_batchEntryManager.DatabaseResultsPath);
        // The comparison is case-sensitive, so folder paths that differ only in letter case still
        // count as different and cause a transfer.
        bool dirTransferNeeded = string.Compare(localDirPath, resultsDirPath, StringComparison.InvariantCulture) != 0 ? true : false;
        zippedPath = Path.Combine(localDirPath, Path.GetFileNameWithoutExtension(localRawJrfPath)) + ".zjrf";
        string zippedResultsPath = Path.Combine(resultsDirPath, Path.GetFileNameWithoutExtension(_batchEntryManager.DatabaseResultsPath) + ".zjrf");
        // Remove zipped file if it already exists.
        if (File.Exists(zippedPath))
          Utils.DeleteFile(zippedPath);
        string rawResultsPath = Path.Combine(resultsDirPath, Path.GetFileNameWithoutExtension(_batchEntryManager.DatabaseResultsPath) + ".jrf");

        BatchEntryManager.WriteMasterLogMessage(string.Format("ZipFullResultsJRFFile - '{0}' to path ''", localRawJrfPath));
        Utils.DeleteFile(zippedPath);
        archiveWriter.Open(zippedPath, 6);
        // The finally block closes the archive even when Add throws, before the exception reaches
        // the outer catch.
        try
        {
          archiveWriter.Add(localRawJrfPath, Path.GetFileName(localRawJrfPath));
        }
        finally
        {
          archiveWriter.Close();
        }

        BatchEntryManager.WriteMasterLogMessage(string.Format("ZipFullResultsJRFFile - Local zip created '{0}'", zippedPath));


        // If the raw jrf was on a network drive then move this local jzrf over to the network.
        if (dirTransferNeeded)
        {
          BatchEntryManager.WriteMasterLogMessage(string.Format("ZipFullResultsJRFFile - Moving zipped jrf from '{0}' to '{1}'.....", zippedPath, zippedResultsPath));
          // If the target already exists, File.Move throws. The catch below then logs it, and the
          // raw JRF is neither moved nor deleted.
          File.Move(zippedPath, zippedResultsPath);
          BatchEntryManager.WriteMasterLogMessage(string.Format("ZipFullResultsJRFFile - Moving zipped jrf from '{0}' to '{1}' - COMPLETE", zippedPath, zippedResultsPath));

          // If we're retaining the raw JRF then moving it over to network drive as well, else leave it here.
          if (retainJrf)
          {
            BatchEntryManager.WriteMasterLogMessage(string.Format("ZipFullResultsJRFFile - Raw JRF to be retained - moving unzipped jrf from '{0}' to '{1}'....", localRawJrfPath, rawResultsPath));
            File.Move(localRawJrfPath, rawResultsPath);
            BatchEntryManager.WriteMasterLogMessage(string.Format("ZipFullResultsJRFFile - Raw JRF to be retained - moving unzipped jrf from  '{0}' to '{1}' - COMPLETE", localRawJrfPath, rawResultsPath));
          }
        }
        if (!retainJrf)
        {
          BatchEntryManager.WriteMasterLogMessage(string.Format("ZipFullResultsJRFFile - Raw JRF to be deleted - deleting unzipped jrf file '{0}'.", localRawJrfPath));
          Utils.DeleteFile(localRawJrfPath);
        }
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
      return zippedPath;
    }

    /// <summary>
    /// Bundles every entry's existing destination JRF into a zip at a fresh temporary path. The
    /// temporary file is deleted first so that the writer creates the archive itself.
    /// </summary>
    protected void ZipJRFs()
    {
      string strTempZipFile = "";
      ZipLib.ArchiveWriter archiveWriter = new ZipLib.ArchiveWriter();
      try
      {
        strTempZipFile = Path.GetTempFileName();
        BatchEntryManager.WriteMasterLogMessage(string.Format("ZipJRFs - to path '{0}", strTempZipFile));
        Utils.DeleteFile(strTempZipFile);
        archiveWriter.Open(strTempZipFile, 6);
        foreach (BatchEntry batchEntry in _batchEntryManager.GetEntries())
        {
          if (File.Exists(batchEntry.DestinationJRFPath))
          {
            // The last cycle number covered by the entry: Initsc 1 with 50 cycles gives 50, so the
            // archive entry is named "<jrf name> 1-50.jrf".
            int nLifeMax = batchEntry.Initsc + batchEntry.NumCycles - 1;
            string strArchiveFilename = string.Format("{0} {1}-{2}.jrf", Path.GetFileNameWithoutExtension(batchEntry.DestinationJRFPath), batchEntry.Initsc.ToString(), nLifeMax.ToString());
            archiveWriter.Add(batchEntry.DestinationJRFPath, strArchiveFilename);
          }
        }
        archiveWriter.Close();

        BatchEntryManager.WriteMasterLogMessage("ZipJRFs - Completed");
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
    }

    /// <summary>
    /// Success is read back from the InErrorState of this throwaway entry after the conversion has
    /// set its Status. An exception thrown before that point leaves the entry's state as it was
    /// constructed.
    /// </summary>
    protected bool SingleModelRunConvertJRFToResultsDatabase()
    {
      // The batch's results get an entry of their own, so the conversion's outcome does not
      // overwrite the status of the first run.
      BatchEntry batchResults = new BatchEntry() { IntegrityTestMode = _batchEntryManager.IntegrityTestMode };
      try
      {
        ConvertJRFIntoDatabaseResultsWithSimResultsInterpreter(batchResults, _batchEntryManager.DatabaseResultsPath, _batchEntryManager.DatabaseResultsWorkingPath, _batchEntryManager.JRFPath);

      }
      catch (Exception e)
      {
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
      return !batchResults.InErrorState;
    }

    protected void SingleModelRunConvertJRFToBinaryResults()
    {
      try
      {
				if (!string.IsNullOrWhiteSpace(_batchEntryManager.BinaryResultsPath))
				{
          ConvertJRFIntoBinaryResultsWithGUICmdLine(GUI32.AppFamilyIDCodes.eTaro, _batchEntryManager.JRFPath, _batchEntryManager.BinaryStubPath, _batchEntryManager.BinaryResultsPath);
        }
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
    }

    /// <summary>
    /// Zips the per-entry JRFs, merges those that are valid with SimResultsMerge.exe, and then
    /// converts the merged JRF into the results database. If not all runs succeeded, that database
    /// is renamed to the partial path, after which the binary conversion runs if configured and the
    /// merged JRF is zipped. The method returns false when there is no JRF to merge, when the merge
    /// exits non-zero, when the conversion leaves the merged-results entry in error, or when any
    /// step throws.
    /// </summary>
    protected bool PerformMerge()
    {
      bool bReturn = true;
      List<string> strJrfList = new List<string>();

      string strMergeExePath = "";
      string strMergeParams = "";
      string strTempJrfListFile = "";
      int nMergeExitCode = 0;
      try
      {
        BatchEntryManager.WriteMasterLogMessage("PerformMerge");
        // Create a list of JRF paths that will be used to create a manifest file
        // which is needed by the merge command line application.

        // Step 1.  Zip up jrf data.
        StatusText = "Zipping up simulator results files...";

        BatchEntryManager.WriteMasterLogMessage("PerformMerge - ZipJRFs");
        ZipJRFs();
        BatchEntryManager.WriteMasterLogMessage("PerformMerge - Complete ZipJRFs");

        // Step 2.  Perform jrf merge
        if (_batchEntryManager.AllRunsCompletedSuccessfully)
          StatusText = "Merging results files...";
        else
          StatusText = "Merging results files from successful runs...";

        foreach (BatchEntry batchEntry in _batchEntryManager.GetEntries())
        {
          BatchEntryManager.WriteSlaveLogMessage(batchEntry, string.Format("PerformMerge batchEntry - {0}", batchEntry.Status.ToString()));
          // Only entries that ProcessJRF marked HaveJRF, and whose file still exists, are merged.
          // Entries that failed, were stopped, or had an invalid JRF are left out.
          if (batchEntry.Status == BatchEntry.StatusType.HaveJRF && File.Exists(batchEntry.DestinationJRFPath))
            strJrfList.Add(batchEntry.DestinationJRFPath);
        }

        if (strJrfList.Any())
        {
          // Write our manifest file containing the jrf paths.
          strTempJrfListFile = Path.GetTempFileName();
          // The manifest lists one JRF path per line and is the first argument to the merge tool.
          using (var sw = new StreamWriter(strTempJrfListFile))
          {
            foreach (var s in strJrfList)
            {
              sw.WriteLine(s);
            }
          }

          strMergeExePath = string.Format(@"{0}\SimResultsMerge.exe", Utils.GetApplicationDirectory());
          if (!File.Exists(strMergeExePath))
          {
            // The exception is caught below, which returns false and sets the "Fatal Error"
            // status.
            throw new Exception(string.Format("The merge application was not found at '{0}'.", strMergeExePath));
          }
          using (Process proc = new Process())
          {
            // Arguments, each quoted: the manifest path, the merged JRF output path (JRFPath) and
            // the log path.
            strMergeParams = string.Format(" \"{0}\" \"{1}\" \"{2}\"", strTempJrfListFile, _batchEntryManager.JRFPath, _batchEntryManager.LogPath);
            proc.StartInfo.FileName = strMergeExePath;
            proc.StartInfo.Arguments = strMergeParams;
            BatchEntryManager.WriteMasterLogMessage(string.Format("PerformMerge - Kicking off - {0} {1}", strMergeExePath, strMergeParams));
            proc.Start();
            if (!proc.HasExited)
            {
              // No timeout here, so a merge tool that hangs blocks the worker.
              proc.WaitForExit();
            }
            nMergeExitCode = proc.ExitCode;
            BatchEntryManager.WriteMasterLogMessage("PerformMerge - SimResultsMerge returned code - " + proc.ExitCode.ToString());
            proc.Close();
          }
          
          // A non-zero exit code from the merge tool skips conversion and zipping, and bReturn
          // is set to false, so the run is reported as a merge failure.
          if (nMergeExitCode != 0)
            bReturn = false;
          if (nMergeExitCode == 0)
          {
            // Step 3.  Perform jrf conversion
            if (_batchEntryManager.AllRunsCompletedSuccessfully)
              StatusText = "Generating results database...";
            else
              StatusText = "Generating partial results database from successful runs...";
            BatchEntryManager.WriteMasterLogMessage("PerformMerge - ConvertJRFIntoDatabaseResultsWithSimResultsInterpreter with " + _batchEntryManager.JRFPath);
            // The merged results get an entry of their own, so the conversion's outcome does not
            // overwrite the status of the first run; a failed conversion fails the merge.
            BatchEntry mergedResults = new BatchEntry() { IntegrityTestMode = _batchEntryManager.IntegrityTestMode };
            ConvertJRFIntoDatabaseResultsWithSimResultsInterpreter(mergedResults, _batchEntryManager.DatabaseResultsPath, _batchEntryManager.DatabaseResultsWorkingPath, _batchEntryManager.JRFPath);
            if (mergedResults.InErrorState)
              bReturn = false;
            BatchEntryManager.WriteMasterLogMessage("PerformMerge - Completed ConvertJRFIntoDatabaseResultsWithSimResultsInterpreter with " + _batchEntryManager.JRFPath);
            // If not all runs were completed put DB results in *partial.db so UDB system doesn't automatically bring it up.

						if( !_batchEntryManager.AllRunsCompletedSuccessfully )
						{
              string strPartialDbPath = _batchEntryManager.DatabaseResultsPath + "partial";
              if (File.Exists(strPartialDbPath))
                Utils.DeleteFile(strPartialDbPath);
              BatchEntryManager.WriteMasterLogMessage("PerformMerge - Not all models ran successfully so we have gerneated a results db from the ones that did.  Rename it to prevent user seeing it automatically..");
              BatchEntryManager.WriteMasterLogMessage(string.Format("Renaming {0} to {1}.",
                _batchEntryManager.DatabaseResultsPath, strPartialDbPath));
              // If the conversion produced no database, File.Move throws, and the catch turns that
              // into a merge failure.
              File.Move(_batchEntryManager.DatabaseResultsPath, strPartialDbPath);
              BatchEntryManager.WriteMasterLogMessage("Rename complete.");
            }


            // Step 4. Perform jrf to binary results conversion
            if (!string.IsNullOrWhiteSpace(_batchEntryManager.BinaryResultsPath))
            {
              StatusText = "Generating T4 style binary results...";
              BatchEntryManager.WriteMasterLogMessage("PerformMerge - ConvertJRFIntoBinaryResultsWithGUICmdLine with " + _batchEntryManager.JRFPath);
              ConvertJRFIntoBinaryResultsWithGUICmdLine(GUI32.AppFamilyIDCodes.eTaro, _batchEntryManager.JRFPath, _batchEntryManager.BinaryStubPath, _batchEntryManager.BinaryResultsPath);
              BatchEntryManager.WriteMasterLogMessage("PerformMerge - Completed ConvertJRFIntoBinaryResultsWithGUICmdLine with " + _batchEntryManager.JRFPath);
            }

            StatusText = "Zipping simulator results file...";
            BatchEntryManager.WriteMasterLogMessage("PerformMerge - ZipFullResultsJRFFile with " + _batchEntryManager.JRFPath);
            ZipFullResultsJRFFile(_batchEntryManager.JRFPath);
            BatchEntryManager.WriteMasterLogMessage(string.Format("PerformMerge - Completed ZipFullResultsJRFFile with {0}", _batchEntryManager.JRFPath));
          }

        } // if( strJrfList.Any() )
        else
        {
          bReturn = false;
          StatusText = "Fatal Error - No results have been generated.";
          BatchEntryManager.WriteMasterLogMessage("Fatal Error - No results have been generated.");
        }
      } // try
      catch (Exception e)
      {
        bReturn = false;
        StatusText = "Fatal Error occurred during results merge.";
        BatchEntryManager.WriteMasterLogMessage("PerformMerge - Exception Occurred");
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}

      return bReturn;
    }

    /// <summary>
    /// A continuation that acts only on entries whose engine reported SimEngineComplete, so stopped
    /// or failed entries are left untouched. It moves the model-side JRF to the destination,
    /// reorders it outside integrity mode, and checks for minimal results to mark the entry
    /// InvalidJRF or HaveJRF. In a multi-model run, valid entries are converted right away.
    /// </summary>
    protected void ProcessJRF(object state)
    {
      BatchEntry batchEntry = state as BatchEntry;
      try
      {
        BatchEntryManager.WriteSlaveLogMessage(batchEntry, string.Format("ProcessJRF - {0}", batchEntry.Status.ToString()));
        if (BatchEntry.StatusType.SimEngineComplete == batchEntry.Status)
        {
          // Move the JRM data if needed.  It will already been on the network 
          // drive as SimEngine app is run.
          if (batchEntry.DestinationJRFPath != batchEntry.MDLJRFPath && File.Exists(batchEntry.MDLJRFPath))
          {
            // Deleting the existing destination first keeps File.Move from throwing.
            if (File.Exists(batchEntry.DestinationJRFPath))
              File.Delete(batchEntry.DestinationJRFPath);
            BatchEntryManager.WriteSlaveLogMessage(batchEntry, string.Format("ProcessJRF - MOVING {0} to {1}", batchEntry.MDLJRFPath, batchEntry.DestinationJRFPath));
            File.Move(batchEntry.MDLJRFPath, batchEntry.DestinationJRFPath);
          }

          if( !batchEntry.IntegrityTestMode )
          {
            BatchEntryManager.WriteSlaveLogMessage(batchEntry, string.Format("ProcessJRF - Reordering JRF {0}", batchEntry.DestinationJRFPath));
            Utils.ReOrderJRFGuiRFileOrder(batchEntry.DocumentJRFPath);
          }

          // Check if the JRF has minimal results in it - 150: code exists in at least one cycle
          if (!JRFHasMinimalResults(batchEntry.DestinationJRFPath))
          {
            BatchEntryManager.WriteSlaveLogMessage(batchEntry, "ProcessJRF has minimal results- NO");
            batchEntry.Status = BatchEntry.StatusType.InvalidJRF;
          }
          else
          {
            BatchEntryManager.WriteSlaveLogMessage(batchEntry, "ProcessJRF has minimal results - YES");
            batchEntry.Status = BatchEntry.StatusType.HaveJRF;

            // If we are doing multiple model runs, we will go ahead and convert the jrf's to Db results
            // and to the additional Binary results.
            if (!_batchEntryManager.SingleModelRun)
            {
              // Entries of the eTrail family get only the binary conversion; all other families
              // get the database conversion, plus binary conversion when ConvertToBinary is set.
              if (GUI32.AppFamilyIDCodes.eTrail != batchEntry.AppFamily)
              {
                ConvertJRFIntoDatabaseResultsWithSimResultsInterpreter(batchEntry, batchEntry.DatabaseResultsPath, batchEntry.DatabaseStubPath, batchEntry.DocumentJRFPath);
                if (batchEntry.ConvertToBinary)
                  ConvertJRFIntoBinaryResultsWithGUICmdLine(batchEntry);
              }
              else
                ConvertJRFIntoBinaryResultsWithGUICmdLine(batchEntry);

            }
          }
          BatchEntryManager.WriteSlaveLogMessage(batchEntry, "ProcessJRF About to increment _numFilesRun");
          // Counts only entries that reached SimEngineComplete, whether their JRF turned out valid
          // or not.
          Interlocked.Increment(ref _nNumFilesRun);
        }
        
			}
      catch (Exception e)
      {
        BatchEntryManager.WriteSlaveLogMessage(batchEntry, e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
    }

    /// <summary>
    /// Writes each line in order to the given writer. Flushing and closing are left to the caller.
    /// </summary>
    protected void DumpStream(StreamWriter sw, List<string> strLines)
    {
      foreach (string strLine in strLines)
      {
        sw.WriteLine(strLine);
      }
    }

    /// <summary>
    /// Outside integrity test mode the engine runs once. In integrity mode there are up to four
    /// attempts (nAttempt 1 to 4). The loop exits early only when the status is not SimRunFailed
    /// and the destination JRF exists. Before each retry, a leftover JRF is moved to
    /// "&lt;path&gt;bak". There is a one-second pause after every attempt that does not exit early.
    /// </summary>
    protected void RunSimEngine(object state)
    {
      BatchEntry batchEntry = state as BatchEntry;
      if (!batchEntry.IntegrityTestMode)
				PerformSimEngineRun(batchEntry);
			else
			{
				for( int nAttempt = 1; nAttempt < 5; nAttempt++)
				{
					BatchEntryManager.WriteSlaveLogMessage(batchEntry, string.Format("PerformSimEngineRun() attempt {0}", nAttempt.ToString()));
          // If destination jrf file exists, then rename it for debugging purposes.
          if (nAttempt > 1 && File.Exists(batchEntry.DestinationJRFPath))
          {
            try
            {
              string strBakPath = batchEntry.DestinationJRFPath + "bak";
              Utils.DeleteFile(strBakPath);
              File.Move(batchEntry.DestinationJRFPath, strBakPath);
            }
            catch(Exception e)
            {
              BatchEntryManager.WriteSlaveLogMessage(batchEntry, string.Format("PerformSimEngineRun() attempt {0} - deleting JRF partial - ", nAttempt.ToString()) + e.Message + e.StackTrace);
            }
          }

          PerformSimEngineRun(batchEntry);
					BatchEntryManager.WriteSlaveLogMessage(batchEntry, string.Format("PerformSimEngineRun() attempt {0} - status = {1}", nAttempt.ToString(), batchEntry.Status.ToString()));
					if (BatchEntry.StatusType.SimRunFailed == batchEntry.Status)
					{
						BatchEntryManager.WriteSlaveLogMessage(batchEntry, string.Format("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! FAILURE PerformSimEngineRun() attempt {0} - FAILED !!!!!!!!!!!!!!!!!!!!!!!!!!", nAttempt.ToString()));
						// We've had an error, but do we have a jrf file ????
					}
					else
						if( File.Exists(batchEntry.DestinationJRFPath))
							break;

					// Give the system a break - sleep for a second before doing it all over again.
					Thread.Sleep(1000);
				}
			}
    }

		/// <summary>
		/// Failures here change Status and nothing else. A stopped run returns before anything
		/// starts. A failed Connect skips Shutdown, and a failed OpenFile still calls Shutdown. In
		/// all these cases Status never becomes SimEngineComplete, so ProcessJRF skips the entry.
		/// </summary>
		private void PerformSimEngineRun(BatchEntry batchEntry)
		{
			SimEngine simEngine = null;
			try
			{
        BatchEntryManager.WriteSlaveLogMessage(batchEntry, string.Format("RunSimEngine starting - IsStopped={0}", IsStopped ? "Yes" : "No"));

        // This check is what makes Stop take effect: entries that have not started yet return
        // here, while engines already running carry on.
        if (IsStopped)
          return;
				BatchEntryManager.WriteSlaveLogMessage(batchEntry, "Making call to RunSimulationBegin()");
				MarshalCall(() => batchEntry.RunSimulationBegin());
				BatchEntryManager.WriteSlaveLogMessage(batchEntry, "simEngine = new SimEngine(batchEntry);");
				using (simEngine = new SimEngine(batchEntry))
				{
					BatchEntryManager.WriteSlaveLogMessage(batchEntry, string.Format("simEngine.Connect()"));
					if (simEngine.Connect())
					{
						simEngine.RequireDetailedProgress(this._bRequireDetailedProgress);
						// subscribe
						simEngine.CycleStarting += new SimEngine.CycleCompleteHandler(simEngine_CycleStarting);
						simEngine.EfficiencyCallback += new SimEngine.EfficiencyCallbackHandler(simEngine_EfficiencyCallback);
						simEngine.EventAndPLCallback += new SimEngine.EventAndPLCallbackHandler(simEngine_EventAndPLCallback);
						simEngine.RecordAndPCCallback += new SimEngine.RecordAndPCCallbackHandler(simEngine_RecordAndPCCallback);
						simEngine.PhaseCallback += new SimEngine.PhaseCallbackHandler(simEngine_PhaseCallback);
						simEngine.InputScanCallback += new SimEngine.InputScanCallbackHandler(simEngine_InputScanCallback);
            if (!string.IsNullOrEmpty(_batchEntryManager.SimulatorPath))
            {
              BatchEntryManager.WriteSlaveLogMessage(batchEntry, string.Format("Hook up event simEngine.SetSimulatorPath({0})", _batchEntryManager.SimulatorPath));
              simEngine.SetSimulatorPath(_batchEntryManager.SimulatorPath);
            }
						if (batchEntry.IntegrityTestMode)
						{
							BatchEntryManager.WriteSlaveLogMessage(batchEntry, string.Format("IntegMode calling simEngine.PerformAction('RunQuiet')"));
							simEngine.PerformAction("RunQuiet", "", "", "");
						}
						if (simEngine.OpenFile(batchEntry.MDLPath))
						{
							batchEntry.Status = BatchEntry.StatusType.RunningSimulator;
							BatchEntryManager.WriteSlaveLogMessage(batchEntry, "simEngine.RunSimulator");
							// The engine receives the shared cancellation token, so an abort can
							// reach a run already in progress.
							if (simEngine.RunSimulator(_tokenCancellation, this, batchEntry))
							{
								batchEntry.Status = BatchEntry.StatusType.SimEngineComplete;
                MarshalCall(() => PhaseText = "Simulation complete");
								BatchEntryManager.WriteSlaveLogMessage(batchEntry, "simEngine RunSimulator returned true");
							}
              else
              {
                BatchEntryManager.WriteSlaveLogMessage(batchEntry, "simEngine RunSimulator returned false");
                batchEntry.Status = BatchEntry.StatusType.SimRunFailed;
              }
						}
						BatchEntryManager.WriteSlaveLogMessage(batchEntry, "simEngine.Shutdown call");
						simEngine.Shutdown();
						BatchEntryManager.WriteSlaveLogMessage(batchEntry, "simEngine.Shutdown completed");
					}
				}
			}
			catch (Exception e)
			{
        BatchEntryManager.WriteSlaveLogMessage(batchEntry, e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
		}

    /// <summary>
    /// Each efficiency line counts as one completed cycle. The shared counter is bumped first, so
    /// the taskbar update queued next reads the new count.
    /// </summary>
    private void simEngine_EfficiencyCallback(object sender, BatchEntry batchEntry, string strEfficiencyLine)
    {
      Interlocked.Increment(ref _nNumCyclesRun);
      MarshalCall(() => UpdateTaskBarProgress());
      MarshalCall(() => _chartRunningEfficiency.ProcessEfficiencyDataLine(strEfficiencyLine));
      MarshalCall(() => batchEntry.CycleCompleted());
    }

    /// <summary>
    /// nPercentage is shown after "Life". Unlike the other phase callbacks, this one sets PhaseText
    /// without MarshalCall.
    /// </summary>
    private void simEngine_EventAndPLCallback(object sender, BatchEntry batchEntry, int nEventNum, int nPercentage)
    {
      try
      {
        if (batchEntry != null)
        {
          batchEntry.PhaseText = string.Format("Phase 1: Generating Events.  Event Nr. {0},  Life {1}", nEventNum.ToString(), nPercentage.ToString());
        }
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteSlaveLogMessage(batchEntry, e);
        BatchEntryManager.WriteSlaveLogMessage(batchEntry, e.StackTrace);
      }
    }

    private void simEngine_RecordAndPCCallback(object sender, BatchEntry batchEntry, int nRecordNum, int nPercentage)
    {
      try
      {
        if (batchEntry != null)
				{
          MarshalCall(() => {batchEntry.PhaseText = string.Format("Phase 3: Linking System Logic. Record Nr. {0},  % Complete {1}", nRecordNum.ToString(), nPercentage.ToString()); } );
				}
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteSlaveLogMessage(batchEntry, e);
        BatchEntryManager.WriteSlaveLogMessage(batchEntry, e.StackTrace);
      }
    }

    /// <summary>
    /// Title-cases and trims the scan line, for example "reading model" becomes "Reading Model".
    /// Lines that then contain "Error" or "Warning" are not shown. While the entry's Phase is still
    /// 0, the text is prefixed with "Input/Scan: ".
    /// </summary>
    private void simEngine_InputScanCallback(object sender, BatchEntry batchEntry, string strScan)
    {
      try
      {
        if (batchEntry != null)
        {
          strScan = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(strScan).Trim();
          if (-1 == strScan.IndexOf("Error") && -1 == strScan.IndexOf("Warning"))
          {
            string strPhaseText = strScan;
            if (0 == batchEntry.Phase)
              strPhaseText = "Input/Scan: " + strPhaseText;
            MarshalCall(() => { batchEntry.PhaseText = strPhaseText; });
          }
        }
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteSlaveLogMessage(batchEntry, e);
        BatchEntryManager.WriteSlaveLogMessage(batchEntry, e.StackTrace);
      }
    }

    /// <summary>
    /// Records the phase number on the entry. Only phase 2 gets fixed text here; the phase 1 and
    /// phase 3 texts come from the event and record callbacks.
    /// </summary>
    private void simEngine_PhaseCallback(object sender, BatchEntry batchEntry, int nPhase)
    {
      try
      {
        if (batchEntry != null)
        {
          batchEntry.Phase = nPhase;
          if (2 == nPhase)
            MarshalCall(() => batchEntry.PhaseText = "Phase 2: Generating Actions");
        }
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteSlaveLogMessage(batchEntry, e);
        BatchEntryManager.WriteSlaveLogMessage(batchEntry, e.StackTrace);
      }
    }

    /// <summary>
    /// For example, "Running cycle 3 of 10", where 10 is the entry's NumCycles.
    /// </summary>
    private void simEngine_CycleStarting(object sender, BatchEntry batchEntry, int nCycleNumber)
    {
      if (batchEntry != null)
      {
        batchEntry.Progress = "Running cycle " + nCycleNumber.ToString() + " of " + batchEntry.NumCycles.ToString();
      }
    }

    /// <summary>
    /// Launches SimulatorManager.exe from the application folder with "/AUTOMATED [ignore-stream
    /// options] /CONVERT" followed by "dest|working|jrf|1" as one quoted argument. A missing
    /// executable sets SimResultsInterpreterNotFound. Complete is set whenever the process was
    /// still running at the HasExited check, even after an integrity-mode timeout.
    /// FailedToConvertJRF is set if it had already exited by then or if anything throws.
    /// </summary>
    protected void ConvertJRFIntoDatabaseResultsWithSimResultsInterpreter(BatchEntry batchEntry, string strDestDatabasePath, string strWorkingDatabasePath, string strJRFPath)
    {
      try
      {
				BatchEntryManager.WriteMasterLogMessage(string.Format("ConvertJRFIntoDatabaseResultsWithSimResultsInterpreter - EntryNumber={0}, strDestDatabasePath='{1}'(Exists = {2}), strWorkingDatabasePath='{3}'(Exists = {4}), strJRFPath='{5}'(Exists = {6}).",
					batchEntry.EntryNumber, 
					strDestDatabasePath, File.Exists(strDestDatabasePath),
					strWorkingDatabasePath, File.Exists(strWorkingDatabasePath),
					strJRFPath, File.Exists(strJRFPath)));
        string strResultsInterpreterPath = string.Format(@"{0}\SimulatorManager.exe", Utils.GetApplicationDirectory());
        if (!File.Exists(strResultsInterpreterPath))
				{
					batchEntry.Status = BatchEntry.StatusType.SimResultsInterpreterNotFound;
					return;
				}
				string strIgnoreStreams  = "";
				// The ignore-streams options are added only for a sensitivity manager run that has
				// a non-blank IgnoreStreams value.
				if (!string.IsNullOrWhiteSpace(_batchEntryManager.IgnoreStreams) && _batchEntryManager.SensitivityManagerRun)
					strIgnoreStreams = string.Format("/BLOCKLEGACYOUTPUT /IGNORESTREAMS \"{0}\"", _batchEntryManager.IgnoreStreams);
        using (Process proc = new Process())
        {
          proc.StartInfo.FileName = strResultsInterpreterPath;
          proc.StartInfo.Arguments = string.Format(@"/AUTOMATED {0} /CONVERT ""{1}|{2}|{3}|1""", strIgnoreStreams, strDestDatabasePath, strWorkingDatabasePath, strJRFPath);
          proc.Start();
          if (!proc.HasExited)
          {
            bool bSuccess = false;
						// In integrity test mode the wait is capped, and a timeout is logged;
						// outside it, the wait is unbounded.
						if( batchEntry.IntegrityTestMode)
						{
              // When running from command line in integutility mode we have seen some jrf conversions/gathers take longer
							// 600,000 represents 10 minutes.
							int maxTime = 600000;
              bSuccess = proc.WaitForExit(maxTime);
              if (!bSuccess)
							{
								BatchEntryManager.WriteSlaveLogMessage(batchEntry, string.Format("SimulatorManager failed to return after timeout of {0} mins - {1} {2}", maxTime.ToString(), batchEntry.EntryNumber.ToString(), strJRFPath));
							}
						}
						else
						{
							proc.WaitForExit();
							bSuccess = true;
						}
            if (bSuccess)
            {
              int exitCode = proc.ExitCode;
            }
            batchEntry.Status = BatchEntry.StatusType.Complete;
          }
          else
          {
            batchEntry.Status = BatchEntry.StatusType.FailedToConvertJRF;
          }
          proc.Close();
        }
      }
      catch (Exception e)
      {
        batchEntry.Status = BatchEntry.StatusType.FailedToConvertJRF;
      }
    }

    /// <summary>
    /// Runs the GUI module named by the manager from the application folder with "/JRFConversion"
    /// and "jrf|stub|results". It waits without a timeout and deletes the stub file only on exit
    /// code 0. A missing module is logged, and shown outside integrity mode, but not thrown.
    /// </summary>
    protected void ConvertJRFIntoBinaryResultsWithGUICmdLine(GUI32.AppFamilyIDCodes appFamily, string strJRFPath, string strStubPath, string strResultsPath)
    {
      string strGUIModulePath = "";
      try
      {
        BatchEntryManager.WriteMasterLogMessage("ConvertJRFIntoFullResultsWithGUICmdLine - Starting(" + strJRFPath + "," + strStubPath + ", " + strResultsPath + ")");
        string strGUIModuleName = _batchEntryManager.GUIModuleName;

        strGUIModulePath = string.Format(@"{0}\{1}", Utils.GetApplicationDirectory(), strGUIModuleName);
        if (!File.Exists(strGUIModulePath))
        {
          string strExceptionMessage = string.Format("JRF conversion failed as '{0}' does not exist.", strGUIModulePath);
          BatchEntryManager.WriteMasterLogMessage(strExceptionMessage);
					if (!_batchEntryManager.IntegrityTestMode)
						_messageBoxService.ShowMessage(strExceptionMessage);
        }
        else
        {
          using (Process proc = new Process())
          {
            proc.StartInfo.FileName = strGUIModulePath;
            proc.StartInfo.Arguments = string.Format(@"/JRFConversion ""{0}|{1}|{2}""", strJRFPath, strStubPath, strResultsPath);
            proc.Start();
            if (!proc.HasExited)
            {
              proc.WaitForExit();
            }
            int nExitCode = proc.ExitCode;

            // If the jrf conversion succeeded remove the stub - it's no longer needed.
            if (nExitCode == 0)
            {
              File.Delete(strStubPath);
            }
            proc.Close();
            BatchEntryManager.WriteMasterLogMessage("ConvertJRFIntoFullResultsWithGUICmdLine(" + strJRFPath + "," + strStubPath + ", " + strResultsPath + ") EXIT CODE=" + nExitCode.ToString());
          }

        }
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
      }
    }

    /// <summary>
    /// Per-entry variant that uses the entry's own JRF, stub and binary results paths and reports
    /// through Status instead of messages. A missing module sets TaroNotFound; Complete and
    /// FailedToConvertJRF follow the same HasExited rule as the database conversion. The stub is
    /// not deleted here.
    /// </summary>
    protected void ConvertJRFIntoBinaryResultsWithGUICmdLine(BatchEntry batchEntry)
    {
      string strTaroPath = "";
      try
      {
        string strGUIModuleName = _batchEntryManager.GUIModuleName;

        strTaroPath = string.Format(@"{0}\{1}", Utils.GetApplicationDirectory(), strGUIModuleName);
        if (!File.Exists(strTaroPath))
        {
          batchEntry.Status = BatchEntry.StatusType.TaroNotFound;
          return;
        }
        using (Process proc = new Process())
        {
          proc.StartInfo.FileName = strTaroPath;
          proc.StartInfo.Arguments = string.Format(@"/JRFConversion ""{0}|{1}|{2}""", batchEntry.DocumentJRFPath, batchEntry.BinaryStubPath, batchEntry.BinaryResultsPath);
          proc.Start();
         
          if (!proc.HasExited)
          {
            proc.WaitForExit();
            int exitCode = proc.ExitCode;
            batchEntry.Status = BatchEntry.StatusType.Complete;
          }
          else
          {
            batchEntry.Status = BatchEntry.StatusType.FailedToConvertJRF;
          }
          proc.Close();
        }
      }
      catch (Exception e)
      {
        batchEntry.Status = BatchEntry.StatusType.FailedToConvertJRF;
      }
    }

    /// <summary>
    /// Runs SimulatorManager.exe with /CONVERT and the entry's paths in the order binary results,
    /// stub, JRF. Status is set by the same HasExited rule as the other conversions.
    /// </summary>
    protected void ConvertJRFIntoFullResultsWithSimManagerSyvenor8(BatchEntry batchEntry)
    {
      string strResultsInterpreterPath = "";
      try
      {
        strResultsInterpreterPath = string.Format(@"{0}\SimulatorManager.exe", Utils.GetApplicationDirectory());
        if (!File.Exists(strResultsInterpreterPath))
        {
          batchEntry.Status = BatchEntry.StatusType.SimResultsInterpreterNotFound;
          return;
        }
        using (Process proc = new Process())
        {
          proc.StartInfo.FileName = strResultsInterpreterPath;
          proc.StartInfo.Arguments = string.Format(@"/CONVERT ""{0}|{1}|{2}""", batchEntry.BinaryResultsPath, batchEntry.BinaryStubPath, batchEntry.DocumentJRFPath);
          proc.Start();
          if (!proc.HasExited)
          {
            proc.WaitForExit();
            int exitCode = proc.ExitCode;
            batchEntry.Status = BatchEntry.StatusType.Complete;
          }
          else
          {
            batchEntry.Status = BatchEntry.StatusType.FailedToConvertJRF;
          }
          proc.Close();
        }
      }
      catch (Exception e)
      {
        batchEntry.Status = BatchEntry.StatusType.FailedToConvertJRF;
      }
    }

    /// <summary>
    /// Does nothing if the chart has not been attached.
    /// </summary>
    protected void InitializeRunningEfficiencyChart(ObservableCollection<GraphSet> listSets, int nTotalNumCycles)
    {
      try
      {
        if (_chartRunningEfficiency != null)
        {
          _chartRunningEfficiency.InitializeGraph(listSets, nTotalNumCycles, this);
        }
      }
      catch (Exception e)
      {
        
      }
    }

    /// <summary>
    /// The worker passes the total cycle count for the run here.
    /// </summary>
    protected void SetRunningEfficiencyChartNumCycles(int nNumCyclesRun)
    {
      try
      {
        // The _chartRunningEfficiency will be null when we relaunch without closing child windows.
        if( _chartRunningEfficiency != null )
          _chartRunningEfficiency.SetNumCycles(nNumCyclesRun);
      }
      catch (Exception e)
      {
      }
    }


    #endregion

    #region Stop Command

    /// <summary>
    /// After confirmation, it clears IsRunning and sets IsStopped, without cancelling the token.
    /// Engines already running finish their work, entries not yet started are skipped in
    /// PerformSimEngineRun, and completed results are still post-processed. Without a message box
    /// service the method does nothing.
    /// </summary>
    public void StopBatchRun()
    {
      try
      {
        BatchEntryManager.WriteMasterLogMessage("User clicked stop button");
        // Display a message box message asking user to confirm
        if (_messageBoxService != null)
        {
          MessageBoxResult rtn = _messageBoxService.Show("Are you sure you want to stop this run ?",
            "Stop Run",
            MessageBoxButton.YesNo,
            MessageBoxImage.Question);
          if (rtn == MessageBoxResult.Yes)
          {
            BatchEntryManager.WriteMasterLogMessage("User chose to proceed with stop.");
            IsStopped = true;
            IsRunning = false;
            if (_batchEntryManager.SingleModelRun)
              PhaseText = "Stopping after next cycle.  Please wait....";
            else
              PhaseText = "Stopping after current runs.  Please wait....";
          }
          else
          {
            BatchEntryManager.WriteMasterLogMessage("User chose not to abort stop.");
          }
        }
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
    }

    /// <summary>
    /// Once a stop is requested, IsStopped alone keeps this false, even though StopBatchRun also
    /// clears IsRunning.
    /// </summary>
    private bool CanStopBatchRun
    {
      get 
      {
        return (IsRunning && !IsStopped);
      }
    }
    
    #endregion

    #region Abort Command

    /// <summary>
    /// Asks for confirmation, then delegates to AbortBatchRunQuietly. Without a message box service
    /// the method does nothing.
    /// </summary>
    public void AbortBatchRun()
    {
      try
      {
        BatchEntryManager.WriteMasterLogMessage("User clicked abort button");
        // Display a message box message asking user to confirm
        if (_messageBoxService != null)
        {
          MessageBoxResult rtn = _messageBoxService.Show("Are you sure you want to abort this run ?",
            "Abort Run",
            MessageBoxButton.YesNo,
            MessageBoxImage.Question);
          if (rtn == MessageBoxResult.Yes)
          {
            AbortBatchRunQuietly();
          }
          else
          {
            BatchEntryManager.WriteMasterLogMessage("User chose not to abort run.");
          }
        }
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
    }
    
    /// <summary>
    /// Used both by the Abort command and by the abort-file watcher. Deleting the watched file
    /// raises the watcher again and re-enters this method. That second call changes nothing:
    /// IsAborted is already true, and a source that has already been cancelled stays cancelled.
    /// </summary>
    public void AbortBatchRunQuietly()
    {
      try
      {
        BatchEntryManager.WriteMasterLogMessage("User chose to proceed with abort.");
        IsAborted = true;
        if (File.Exists(_batchEntryManager.AbortMonitorFilePath))
          Utils.DeleteFile(_batchEntryManager.AbortMonitorFilePath);
        if (_cancellationSource != null)
          _cancellationSource.Cancel();
        IsRunning = false;   // Disable abort button
        PhaseText = "Aborting, please wait.....";
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
    }
    
    /// <summary>
    /// False before the first run, because the default token reports CanBeCanceled as false, and
    /// false again once an abort has been requested.
    /// </summary>
    private bool CanAbortBatchRun
    {
      get 
      {
        return (IsRunning && !IsAborted && _tokenCancellation != null && _tokenCancellation.CanBeCanceled == true);
      }
    }
    #endregion abort

    #region Close Command

    /// <summary>
    /// Asks the owning view to close. Errors are logged, and shown outside integrity test mode.
    /// </summary>
    public void Close()
    {
      try
      {
        OnRequestClose();
      }
      catch (Exception e)
      {
        BatchEntryManager.WriteMasterLogMessage(e);
				if (!_batchEntryManager.IntegrityTestMode)
					_messageBoxService.ShowMessage(e.Message);
			}
    }

    private bool CanClose
    {
      get { return true; }
    }

    #endregion close

  }
}

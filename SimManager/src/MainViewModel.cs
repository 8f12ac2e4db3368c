/*
 * View model of the main window: its title and task-bar progress, which the batch run updates,
 * and the workspace in which it shows the batch run view. The batch run starts once that view
 * has loaded. LocalUserRegistry is the program's per-user registry key, where the main window
 * leaves its handle for the GUI program that started the run.
 */
using System;
using System.Windows.Controls;
using System.Windows.Shell;
using Microsoft.Win32;
using SimManager.Model;
using SimManager.MVVM;
using SimManager.View;

namespace SimManager.ViewModel
{
  public class MainViewModel : ViewModelBase
  {
    protected const string kstrRegistryKey = @"software\Jalroro Technology Ltd\SimManager";

    protected BatchRunViewModel _vmBatchRun;
    protected string _strWindowTitle = "SimManager";
    protected TaskbarItemProgressState _taskBarProgressState = TaskbarItemProgressState.None;
    protected double _dTaskBarProgressValue = 0.0;
    protected bool _bBatchRunStarted = false;

    public static RegistryKey LocalUserRegistry { get; protected set; }

    public MainViewModel(IMessageBoxService messageBoxService, IBatchEntryManager batchEntryManager)
    {
      _vmBatchRun = new BatchRunViewModel(messageBoxService, batchEntryManager);
      _vmBatchRun.ViewModelMain = this;
      _vmBatchRun.RequestClose += (sender, e) => OnRequestClose();
      try
      {
        LocalUserRegistry = Registry.CurrentUser.CreateSubKey(kstrRegistryKey);
      }
      catch (Exception e)
      {
        System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
      }
    }

    public BatchRunViewModel BatchRunViewModel
    {
      get { return _vmBatchRun; }
    }

    /// <summary>
    /// When set, the raw results file is kept beside the zipped one.
    /// </summary>
    public bool RetainJrfFile { get; set; }

    public string WindowTitle
    {
      get { return _strWindowTitle; }
      set
      {
        if (value != _strWindowTitle)
        {
          _strWindowTitle = value;
          OnNotifyPropertyChanged("WindowTitle");
        }
      }
    }

    public TaskbarItemProgressState TaskBarProgressState
    {
      get { return _taskBarProgressState; }
      set
      {
        if (value != _taskBarProgressState)
        {
          _taskBarProgressState = value;
          OnNotifyPropertyChanged("TaskBarProgressState");
        }
      }
    }

    public double TaskBarProgressValue
    {
      get { return _dTaskBarProgressValue; }
      set
      {
        if (value != _dTaskBarProgressValue)
        {
          _dTaskBarProgressValue = value;
          OnNotifyPropertyChanged("TaskBarProgressValue");
        }
      }
    }

    /// <summary>
    /// The main window's content control; the batch run view is shown in it.
    /// </summary>
    public ContentControl ViewWorkspace
    {
      set { value.Content = new BatchRunView { DataContext = _vmBatchRun }; }
    }

    public void ViewLoaded()
    {
      BatchEntryManager.WriteMasterLogMessage("Main window loaded");
    }

    /// <summary>
    /// Starts the batch run the first time the batch run view has loaded.
    /// </summary>
    public void BatchViewLoaded()
    {
      if (_bBatchRunStarted)
        return;
      _bBatchRunStarted = true;
      _vmBatchRun.DoManifestBasedBatchRun();
    }
  }
}

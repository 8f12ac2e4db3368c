/*
 * The program: SimManager.exe "<manifest path>". It loads the batch manifest, shows the main
 * window, which runs the batch, and ends when the window closes.
 */
using System;
using System.Windows;
using SimManager.Model;
using SimManager.MVVM;
using SimManager.View;
using SimManager.ViewModel;

namespace SimManager
{
  public class App : System.Windows.Application
  {
    [STAThread]
    public static int Main()
    {
      return new App().Run();
    }

    /// <summary>
    /// Runs on the dispatcher, so the view models made here post their updates to it.
    /// </summary>
    protected override void OnStartup(StartupEventArgs e)
    {
      base.OnStartup(e);
      IMessageBoxService messageBoxService = new MessageBoxService();
      BatchEntryManager batchEntryManager = new BatchEntryManager();
      if (e.Args.Length < 1 || !batchEntryManager.LoadManifest(e.Args[0]))
      {
        messageBoxService.ShowMessage(string.Format("Unable to load the batch manifest '{0}'.", e.Args.Length < 1 ? "" : e.Args[0]));
        Shutdown(1);
        return;
      }

      MainViewModel vmMain = new MainViewModel(messageBoxService, batchEntryManager);
      MainWindow window = new MainWindow();
      window.DataContext = vmMain;
      vmMain.RequestClose += (sender, args) => window.Close();
      window.Show();
    }
  }
}

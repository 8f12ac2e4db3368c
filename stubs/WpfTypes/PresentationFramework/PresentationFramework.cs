/*
 * Stands in for WPF's PresentationFramework where there is no WPF (Mono): the enums that 010's
 * view models use for message boxes and task-bar progress, so those classes load and run. Used by
 * the tests only.
 */
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
  public enum MessageBoxResult
  {
    None = 0,
    OK = 1,
    Cancel = 2,
    Yes = 6,
    No = 7
  }

  public enum MessageBoxButton
  {
    OK = 0,
    OKCancel = 1,
    YesNoCancel = 3,
    YesNo = 4
  }

  public enum MessageBoxImage
  {
    None = 0,
    Error = 16,
    Question = 32,
    Warning = 48,
    Information = 64
  }
}

namespace System.Windows.Shell
{
  public enum TaskbarItemProgressState
  {
    None,
    Indeterminate,
    Normal,
    Error,
    Paused
  }
}

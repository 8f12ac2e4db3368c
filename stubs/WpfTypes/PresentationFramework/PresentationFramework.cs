/*
 * Stands in for WPF's PresentationFramework where there is no WPF (Mono): the enums that 010's
 * view models use for message boxes and task-bar progress, so those classes load and run, and the
 * types 014's models reach through their owner control (its base, its grid view's interface) and
 * the message box they show caught errors in. Used by the tests only.
 */
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
  /// <summary>
  /// 014's models show the errors they catch here. No one is there to read them in a test, so the
  /// error is thrown on to the caller.
  /// </summary>
  public static class MessageBox
  {
    public static MessageBoxResult Show(string messageBoxText, string caption)
    {
      throw new InvalidOperationException(caption + ": " + messageBoxText);
    }
  }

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

namespace System.Windows.Controls
{
  /// <summary>
  /// The base of the WPF controls whose type a view model holds in a field (014's owner control).
  /// </summary>
  public class UserControl
  {
  }
}

namespace System.Windows.Markup
{
  /// <summary>
  /// Implemented by 014's grid view (generated from its XAML).
  /// </summary>
  public interface IStyleConnector
  {
  }
}

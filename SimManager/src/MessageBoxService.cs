/*
 * The IMessageBoxService the program hands its view models: the standard WPF message box.
 */
using System.Windows;

namespace SimManager.MVVM
{
  public class MessageBoxService : IMessageBoxService
  {
    public void ShowMessage(string message)
    {
      MessageBox.Show(message, "SimManager");
    }

    public MessageBoxResult Show(string text, string caption, MessageBoxButton buttons, MessageBoxImage image)
    {
      return MessageBox.Show(text, caption, buttons, image);
    }
  }
}

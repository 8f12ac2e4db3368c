using System.Windows;
                                            
namespace SimManager.MVVM                         
{
    /// <summary>
    ///  Interface to assist with unit testing. Provide your own implementation which does not display UI for automated testing.
    /// Attach your instance to your View Model to use for notifying feedback.
    /// </summary>
    public interface IMessageBoxService
    {
        /// <summary>
        /// Display a string message
        /// </summary>
        /// <param name="message">The string message</param>
        void ShowMessage(string message);

        /// <summary>
        /// Display a MessageBox
        /// </summary>
        /// <param name="text">Fist parameter passed to the standard MessageBox</param>
        /// <param name="caption">The caption</param>
        /// <param name="buttons">Buttons</param>
        /// <param name="image">Image</param>
        MessageBoxResult Show(string text, string caption, MessageBoxButton buttons, MessageBoxImage image);
    }
}

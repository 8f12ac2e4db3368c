/*
 * Code-behind for the insert-series WPF window, which hides its minimize and maximize buttons once
 * the native window exists.
 */
using System.Windows;
using OBBEBEX.Shared;

namespace FlowGrid.View
{
    /// <summary>
    /// Interaction logic for InsertSeriesWindow.xaml
    /// </summary>
    public partial class InsertSeriesWindow
    {
        public InsertSeriesWindow()
        {
            InitializeComponent();
            SourceInitialized += (sender, e) => Win32.HideMinimizeAndMaximizeButtons(this);
        }
    }
}

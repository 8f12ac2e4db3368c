/*
 * Code-behind for a one-field search window that hides its minimize and maximize buttons after
 * creation.
 */
using System.Windows;
using System.Windows.Controls;
using OBBEBEX.Shared;

namespace ConditionalGrid.View {
    public partial class FindWindow: Window {
        public FindWindow() {
            InitializeComponent();

            // Waits for SourceInitialized because the native window handle exists only from that
            // event onward.
            SourceInitialized += (sender, e) => {
                Win32.HideMinimizeAndMaximizeButtons(this);
            };
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e) {
        }
    }
}

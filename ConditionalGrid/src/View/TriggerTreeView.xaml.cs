/*
 * Code-behind of the trigger tree; the tree binds to the view model and drops go to it through
 * the DragDrop behaviour.
 */
using ConditionalGrid.Model;
using System.Windows.Controls;

namespace ConditionalGrid.View
{
    public partial class TriggerTreeView : UserControl
    {
        public TriggerTreeView()
        {
            InitializeComponent();
        }

        public TriggerGridViewModel ViewModel
        {
            get { return DataContext as TriggerGridViewModel; }
            set { DataContext = value; }
        }
    }
}

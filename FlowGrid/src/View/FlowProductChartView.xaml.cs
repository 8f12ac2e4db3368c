/*
 * Hosts a Windows Forms chart control inside a WPF user control and connects it to the host's
 * editing-command interface. Setting ViewModel gives the same FlowProductVM both to DataContext
 * and to the chart control's own ViewModel property, and RebuildChart forwards to that control.
 * Every edit handler does nothing and every update query returns false.
 */
using System.Windows;
using System.Windows.Controls;
using FlowGrid.ViewModel;

namespace FlowGrid.View
{
    using Infragistics.Windows.DataPresenter;
    using Infragistics.Windows.Helpers;
    using ViewModel;

    /// <summary>
    /// Interaction logic for FlowProductChartView.xaml
    /// </summary>
    public partial class FlowProductChartView : UserControl, IViewMFCCommandTarget
    {
        public FlowProductVM ViewModel
        {
            // The getter reads only DataContext, so a DataContext of another type yields null, and
            // setting DataContext directly does not reach the chart control.
            get => DataContext as FlowProductVM;

            set
            {
                DataContext = value; m_chartCtrl.ViewModel = value;
            }
        }
        /// <summary>
        /// Returns the same DataContext cast as the ViewModel getter.
        /// </summary>
        public FlowProductVM OwnerCollection => DataContext as FlowProductVM;

        protected FlowProductVM _prevViewModel = null;

        public FlowProductChartView()
        {
            InitializeComponent();
        }

        public const string kstrXamDataGridClipboardFormat = "Infragistics.Windows.DataPresenter.Clip";

        public void RebuildChart()
        {
            // The rebuild is left entirely to the hosted Windows Forms control.
            m_chartCtrl.RebuildChart();
        }

        #region IViewMFCCommandTarget Members

        /// <summary>
        /// The activation callbacks keep no state and leave the chart untouched.
        /// </summary>
        public void OnActivateView()
        {
        }

        public void OnDeactivateView()
        {
        }

        public void OnEditCopy()
        {

        }

        /// <summary>
        /// Like every OnUpdate query here, this answers false whatever the view's state, matching
        /// the empty handler above it.
        /// </summary>
        public bool OnUpdateEditCopy()
        {
            return false;
        }

        public void OnEditCut()
        {

        }

        public bool OnUpdateEditCut()
        {
            return false;
        }

        public void OnEditPaste()
        {
        }

        public bool OnUpdateEditPaste()
        {
            return false;
        }

        public void OnEditClear()
        {

        }

        public bool OnUpdateEditClear()
        {
            return false;
        }

        public void OnEditSelectAllRows()
        {
        }

        public bool OnUpdateEditSelectAllRows()
        {
            return false;
        }

        public void OnEditSelectAllCells()
        {
        }

        public bool OnUpdateEditSelectAllCells()
        {
            return false;
        }

        public void OnEditUndo()
        {
        }

        public bool OnUpdateEditUndo()
        {
            return false;
        }

        public void OnEditRedo()
        {
        }

        public bool OnUpdateEditRedo()
        {
            return false;
        }

        public void OnNextPane()
        {
        }

        public void OnPrevPane()
        {
        }

        public void OnEditSearch()
        {
        }
        #endregion
    }
}

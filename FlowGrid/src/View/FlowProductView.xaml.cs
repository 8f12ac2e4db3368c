/*
 * A WPF user control that shows a chart view and a table view over one FlowProductVM and acts as a
 * target for edit and pane commands. SetDataContext attaches the view model: it sets DataContext
 * first and then gives the same object to the chart, reading it back through ViewModel. Each
 * command and its OnUpdate query is passed on to the target that GetActiveMFCCommandTargetView
 * returns, which here is always the table, so the chart never receives them. The chart rebuilds
 * itself each time it becomes visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FlowGrid.ViewModel;

namespace FlowGrid.View
{
    /// <summary>
    /// Interaction logic for FlowProductView.xaml
    /// </summary>
    public partial class FlowProductView : UserControl, IViewMFCCommandTarget
    {
        #region ctors

        public FlowProductView()
        {
            // This must run before _viewChart or _viewTable is used, because it creates those
            // named elements from the XAML.
            InitializeComponent();
        }

        #endregion //ctors

        #region methods

        public void SetDataContext(FlowProductVM vm)
        {
            DataContext = vm;
            // ViewModel is derived from DataContext, so this line must follow the assignment
            // above. If vm is null, the chart receives null.
            _viewChart.ViewModel = ViewModel;
        }
        #endregion //methods

        #region Properties

        public FlowProductVM ViewModel
        {
            // The 'as' cast means a DataContext of any other type gives null instead of throwing.
            get { return DataContext as FlowProductVM; }
        }

        public IViewMFCCommandTarget ActiveMFCCommandTargetView
        {
            get { return GetActiveMFCCommandTargetView(); }
        }

        #endregion //Properties

        #region internal functions

        /// <summary>
        /// The result does not depend on focus or selection. Every forwarding member reaches it
        /// through ActiveMFCCommandTargetView, so changing which pane handles commands means
        /// changing only this method.
        /// </summary>
        public IViewMFCCommandTarget GetActiveMFCCommandTargetView()
        {
            return _viewTable;
        }

        #endregion

        #region IViewMFCCommandTarget Members

        public void OnDeactivateView()
        {
            // Every forwarding member uses this null check, so with no active target the command
            // is ignored.
            if (ActiveMFCCommandTargetView != null)
                ActiveMFCCommandTargetView.OnDeactivateView();
        }

        public void OnEditCopy()
        {
            if (ActiveMFCCommandTargetView != null)
                ActiveMFCCommandTargetView.OnEditCopy();
        }

        public bool OnUpdateEditCopy()
        {
            // Starts as false so that with no active target the command reports as disabled. Every
            // other OnUpdate method uses the same pattern.
            bool bEnable = false;
            if (ActiveMFCCommandTargetView != null)
                bEnable = ActiveMFCCommandTargetView.OnUpdateEditCopy();
            return bEnable;
        }

        public void OnEditCut()
        {
            if (ActiveMFCCommandTargetView != null)
                ActiveMFCCommandTargetView.OnEditCut();
        }

        public bool OnUpdateEditCut()
        {
            bool bEnable = false;
            if (ActiveMFCCommandTargetView != null)
                bEnable = ActiveMFCCommandTargetView.OnUpdateEditCut();
            return bEnable;
        }

        public void OnEditPaste()
        {
            if (ActiveMFCCommandTargetView != null)
                ActiveMFCCommandTargetView.OnEditPaste();
        }

        public bool OnUpdateEditPaste()
        {
            bool bEnable = false;
            if (ActiveMFCCommandTargetView != null)
                bEnable = ActiveMFCCommandTargetView.OnUpdateEditPaste();
            return bEnable;
        }

        public void OnEditClear()
        {
            if (ActiveMFCCommandTargetView != null)
                ActiveMFCCommandTargetView.OnEditClear();
        }

        public bool OnUpdateEditClear()
        {
            bool bEnable = false;
            if (ActiveMFCCommandTargetView != null)
                bEnable = ActiveMFCCommandTargetView.OnUpdateEditClear();
            return bEnable;
        }

        public void OnEditSelectAllCells()
        {
            if (ActiveMFCCommandTargetView != null)
                ActiveMFCCommandTargetView.OnEditSelectAllCells();
        }

        public bool OnUpdateEditSelectAllCells()
        {
            bool bEnable = false;
            if (ActiveMFCCommandTargetView != null)
                bEnable = ActiveMFCCommandTargetView.OnUpdateEditSelectAllCells();
            return bEnable;
        }

        public void OnEditUndo()
        {
            if (ActiveMFCCommandTargetView != null)
                ActiveMFCCommandTargetView.OnEditUndo();
        }

        public bool OnUpdateEditUndo()
        {
            bool bEnable = false;
            if (ActiveMFCCommandTargetView != null)
                bEnable = ActiveMFCCommandTargetView.OnUpdateEditUndo();
            return bEnable;
        }

        public void OnEditRedo()
        {
            if (ActiveMFCCommandTargetView != null)
                ActiveMFCCommandTargetView.OnEditRedo();
        }

        public bool OnUpdateEditRedo()
        {
            bool bEnable = false;
            if (ActiveMFCCommandTargetView != null)
                bEnable = ActiveMFCCommandTargetView.OnUpdateEditRedo();
            return bEnable;
        }

        public void OnNextPane()
        {
            if (ActiveMFCCommandTargetView != null)
                ActiveMFCCommandTargetView.OnNextPane();
        }

        public void OnPrevPane()
        {
            if (ActiveMFCCommandTargetView != null)
                ActiveMFCCommandTargetView.OnPrevPane();
        }
        #endregion //IViewMFCCommandTarget Members

        #region event handlers

        private void _viewChart_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // NewValue arrives as an object, and a null or non-bool value counts as false. So
                // true rebuilds the chart, while false or null does nothing, and the chart
                // rebuilds only when it becomes visible.
                if (e.NewValue as bool? ?? false)
                    _viewChart.RebuildChart();
            }
            catch (Exception ex)
            {
                // The exception is logged and shown instead of rethrown, so a failed rebuild does
                // not escape the event handler. The message box uses FlowGridCtrl.ProductName as
                // its caption.
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
        }
        #endregion //event handlers
    }
}

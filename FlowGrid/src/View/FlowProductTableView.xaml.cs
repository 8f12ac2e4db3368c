using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FlowGrid.ViewModel;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;

namespace FlowGrid.View
{
    /// <summary>
    /// The table of one product: a date field and one field per branch column, bound into the row's
    /// branch values, so an edit reaches the product and from there the host. It takes the MFC edit
    /// commands of its product view and offers the row inserts and node actions in its context menu.
    /// </summary>
    public partial class FlowProductTableView : UserControl, IViewMFCCommandTarget
    {
        public FlowProductTableView()
        {
            InitializeComponent();

            DataContextChanged += FlowProductTableView_DataContextChanged;
        }

        public FlowProductVM ViewModel
        {
            get { return DataContext as FlowProductVM; }
        }

        private void FlowProductTableView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                BuildFields();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Fields of the product's columns, named after their branch tags so that the saved layout
        /// still fits after the host reloads the table. Columns that are disabled, shown as text
        /// (locked-down or distribution cells) or in a read-only table take no edits.
        /// </summary>
        protected void BuildFields()
        {
            if (m_grid.FieldLayouts.Count == 0)
            {
                m_grid.FieldLayouts.Add(new FieldLayout());
            }
            FieldCollection fields = m_grid.FieldLayouts[0].Fields;
            fields.Clear();

            FlowProductVM vm = ViewModel;
            if (vm == null)
            {
                return;
            }

            fields.Add(new Field { Name = "RowDateTime", Label = "Date/Time", DataType = typeof(DateTime), IsReadOnly = !vm.AllowEditTable });
            for (int idx = 0; idx < vm.BranchColumns.Count; idx++)
            {
                BranchColumn col = vm.BranchColumns[idx];
                col.FieldInfoTagItem = new FieldInfoTag { ColumnVm = col };
                fields.Add(new UnboundField
                {
                    Name = "Branch" + col.BranchTag,
                    Label = col.ColumnName,
                    BindingPath = new PropertyPath(string.Format("BranchVals[{0}].{1}", idx, col.BindingProperty)),
                    DataType = col.EditAsType,
                    IsReadOnly = !vm.AllowEditTable || !col.IsEnabled || col.EditAsType == typeof(string),
                    Tag = col.FieldInfoTagItem
                });
            }

            if (!string.IsNullOrEmpty(vm.UserCustomizationsXML))
            {
                m_grid.LoadCustomizations(vm.UserCustomizationsXML);
            }
        }

        /// <summary>
        /// The active cell gives the product its reference row for inserts and the column whose node
        /// the node actions act on (none for the date field).
        /// </summary>
        private void m_grid_CellActivated(object sender, CellActivatedEventArgs e)
        {
            FlowProductVM vm = ViewModel;
            if (vm != null)
            {
                vm.ActiveRecord = e.Cell.Record.DataItem as FlowRowVM;
                vm.FieldLastSelectedInGrid = (e.Cell.Field as UnboundField)?.Tag as FieldInfoTag;
            }
        }

        /// <summary>
        /// A moved column changes the table's layout, which the product hands to the host to keep.
        /// </summary>
        private void m_grid_FieldPositionChanged(object sender, FieldPositionChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.UserCustomizationsXML = m_grid.SaveCustomizations();
            }
        }

        private void m_grid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FieldInfoTag tag = ViewModel?.FieldLastSelectedInGrid;
            m_miDeleteRows.IsEnabled = OnUpdateEditClear();
            m_miBoostRecovery.IsChecked = tag?.NodeBoostRecoveryState ?? false;
            m_miLockToNormalCap.IsEnabled = tag?.ColumnVm != null;
            m_miLockToNormalCap.IsChecked = tag?.ColumnVm?.IsLockedToNormalCap ?? false;
            m_miNoBottleneck.IsEnabled = tag?.ColumnVm != null;
            m_miNoBottleneck.IsChecked = tag?.ColumnVm != null && !tag.ColumnVm.IsBottleneck;
            m_miFindInHierarchy.IsEnabled = (tag?.NodeTag ?? 0) != 0;
        }

        private void m_miDeleteRows_Click(object sender, RoutedEventArgs e)
        {
            OnEditClear();
        }

        private void m_miLockToNormalCap_Click(object sender, RoutedEventArgs e)
        {
            BranchColumn col = ViewModel?.FieldLastSelectedInGrid?.ColumnVm;
            if (col != null)
            {
                ViewModel.SetLockToNormalCapacity(col.BranchTag, !col.IsLockedToNormalCap);
            }
        }

        private void m_miNoBottleneck_Click(object sender, RoutedEventArgs e)
        {
            BranchColumn col = ViewModel?.FieldLastSelectedInGrid?.ColumnVm;
            if (col != null)
            {
                ViewModel.SetNoBottleneckRestriction(col.BranchTag, col.IsBottleneck);
            }
        }

        private void m_miFindInHierarchy_Click(object sender, RoutedEventArgs e)
        {
            ViewModel?.FindInHierarchy(ViewModel.NodeLastSelectedInGrid_Tag);
        }

        /// <summary>
        /// The selected rows, else the active row; none while a cell is being edited.
        /// </summary>
        protected List<FlowRowVM> GetRowsToDelete()
        {
            List<FlowRowVM> listRows = new List<FlowRowVM>();
            if (m_grid.ActiveCell != null && m_grid.ActiveCell.IsInEditMode)
            {
                return listRows;
            }

            listRows.AddRange(m_grid.SelectedItems.Records.OfType<DataRecord>().Select(r => r.DataItem).OfType<FlowRowVM>());
            if (listRows.Count == 0 && (m_grid.ActiveRecord as DataRecord)?.DataItem is FlowRowVM rowActive)
            {
                listRows.Add(rowActive);
            }
            return listRows;
        }

        #region IViewMFCCommandTarget Members

        public void OnDeactivateView()
        {
            m_grid.ActiveCell?.EndEditMode();
        }

        public void OnEditCopy()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.Copy);
        }

        public bool OnUpdateEditCopy()
        {
            return DataPresenterCommands.Copy.CanExecute(null, m_grid);
        }

        public void OnEditCut()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.Cut);
        }

        public bool OnUpdateEditCut()
        {
            return ViewModel != null && ViewModel.AllowEditTable && DataPresenterCommands.Cut.CanExecute(null, m_grid);
        }

        public void OnEditPaste()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.Paste);
        }

        public bool OnUpdateEditPaste()
        {
            return ViewModel != null && ViewModel.AllowEditTable && DataPresenterCommands.Paste.CanExecute(null, m_grid);
        }

        /// <summary>
        /// Deletes the rows (see GetRowsToDelete) as one bulk operation, each reported to the host.
        /// </summary>
        public void OnEditClear()
        {
            try
            {
                List<FlowRowVM> listRows = GetRowsToDelete();
                if (ViewModel != null && ViewModel.AllowEditTable && listRows.Count > 0)
                {
                    ViewModel.PerformBulkDelete(listRows);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
        }

        public bool OnUpdateEditClear()
        {
            return ViewModel != null && ViewModel.AllowEditTable && GetRowsToDelete().Count > 0;
        }

        public void OnEditSelectAllCells()
        {
            m_grid.SelectedItems.Cells.Clear();
            m_grid.SelectedItems.Cells.AddRange(m_grid.Records.OfType<DataRecord>().SelectMany(r => r.Cells).ToArray());
        }

        public bool OnUpdateEditSelectAllCells()
        {
            return m_grid.Records.Count > 0;
        }

        public void OnEditUndo()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.Undo);
        }

        public bool OnUpdateEditUndo()
        {
            return DataPresenterCommands.Undo.CanExecute(null, m_grid);
        }

        public void OnEditRedo()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.Redo);
        }

        public bool OnUpdateEditRedo()
        {
            return DataPresenterCommands.Redo.CanExecute(null, m_grid);
        }

        public void OnNextPane()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.CellNextByTab);
        }

        public void OnPrevPane()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.CellPreviousByTab);
        }

        #endregion
    }
}

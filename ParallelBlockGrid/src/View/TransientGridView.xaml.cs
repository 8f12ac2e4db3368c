/*
 * Shows the transient table of the selected parallel block: one row per change date, a rate and a
 * state column per unit, and the block's active percentage and rate at that date. The unit columns
 * are generated when the data context changes, and are titled and shown for the block's units each
 * time the model is rebuilt for another block. The host's edit commands reach the same On... and
 * OnUpdate... methods as the block grid's, through the control.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;
using ParallelBlockGrid.Model;

namespace ParallelBlockGrid.View {
public partial class TransientGridView : GridBaseView {
    protected TransientGridViewModel _prevViewModel;

    public TransientGridViewModel ViewModel {
        get { return DataContext as TransientGridViewModel; }
        set { DataContext = value; }
    }

    public TransientGridView() {
        InitializeComponent();
    }

    /// <summary>
    /// Adds a rate and a state field for each unit column the grid needs ("Unit 1", "Unit 1
    /// State", ...), bound to the row's cells by position, then puts the active columns after them.
    /// The UnboundField Tag holds the unit's index.
    /// </summary>
    private void _grid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
        if (_prevViewModel != null) {
            _prevViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }
        _prevViewModel = ViewModel;
        if (ViewModel == null) {
            return;
        }
        ViewModel.PropertyChanged += ViewModel_PropertyChanged;

        ComboBoxItemsProvider cbip = _grid.Resources["cbipModeTypes"] as ComboBoxItemsProvider;
        cbip.Items.Clear();
        foreach (string strMode in ViewModel.UnitModes) {
            cbip.Items.Add(new ComboBoxDataItem(strMode, strMode));
        }

        FieldCollection fields = _grid.FieldLayouts[0].Fields;
        foreach (Field fld in fields.Where(f => f != m_fldDate).ToList()) {
            fields.Remove(fld);
        }
        for (int i = 0; i < ViewModel.NumUnitColsRequired; i++) {
            UnboundField fld = new UnboundField {
                Name = string.Format("Unit {0}", i + 1),
                DataType = typeof(double?),
                BindingMode = System.Windows.Data.BindingMode.TwoWay,
                BindingPath = new PropertyPath(string.Format("ParallelUnits[{0}].Rate", i)),
                Tag = i
            };
            fld.Settings.EditorType = typeof(NumericTextBox);
            fld.Settings.AllowEdit = true;
            fld.Settings.CellValuePresenterStyle = (Style)_grid.Resources["styleCVPRate"];
            fields.Add(fld);

            fld = new UnboundField {
                Name = string.Format("Unit {0} State", i + 1),
                DataType = typeof(string),
                BindingMode = System.Windows.Data.BindingMode.TwoWay,
                BindingPath = new PropertyPath(string.Format("ParallelUnits[{0}].ModeTypeProp", i)),
                Tag = i
            };
            fld.Settings.EditorType = typeof(XamComboEditor);
            fld.Settings.EditorStyle = (Style)_grid.Resources["styleModeCombo"];
            fld.Settings.AllowEdit = true;
            fields.Add(fld);
        }
        fields.Add(m_fldActivePercentage);
        fields.Add(m_fldActiveRate);
        UpdateUnitColumns();
    }

    /// <summary>
    /// A rebuild for another block notifies every property (an empty name).
    /// </summary>
    private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
        if (string.IsNullOrEmpty(e.PropertyName)) {
            UpdateUnitColumns();
        }
    }

    /// <summary>
    /// Titles the unit columns with the block's unit descriptions; columns beyond its units are
    /// collapsed.
    /// </summary>
    protected void UpdateUnitColumns() {
        List<ParallelUnit> listUnits = ViewModel?.Block?.ParallelUnits ?? new List<ParallelUnit>();
        foreach (UnboundField fld in _grid.FieldLayouts[0].Fields.OfType<UnboundField>()) {
            int nUnit = (int)fld.Tag;
            bool bRate = fld.DataType == typeof(double?);
            fld.Visibility = nUnit < listUnits.Count ? Visibility.Visible : Visibility.Collapsed;
            if (nUnit < listUnits.Count) {
                fld.Label = bRate ? listUnits[nUnit].FieldHeader_Rate : listUnits[nUnit].FieldHeader_State;
            }
        }
    }

    /// <summary>
    /// A non-editable combo commits as soon as an item is picked, as in the block grid.
    /// </summary>
    private void m_grid_CellChanged(object sender, Infragistics.Windows.DataPresenter.Events.CellChangedEventArgs e) {
        if (e.Editor is XamComboEditor xce && !xce.IsEditable) {
            _ = e.Editor.EndEditMode(true, true);
        }
    }

    private void m_grid_ClipboardPasting(object sender, Infragistics.Windows.DataPresenter.Events.ClipboardPastingEventArgs eventArgs) {
        HandleClipboardPaste(eventArgs);
    }

    private void m_miAddRow_Click(object sender, RoutedEventArgs e) {
        try {
            if (ViewModel != null && ViewModel.Count > 0) {
                _ = ViewModel.AddNewTransientRow();
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    private void m_miDeleteRows_Click(object sender, RoutedEventArgs e) {
        OnEditClear();
    }

    private void m_miCopy_Click(object sender, RoutedEventArgs e) {
        OnEditCopy();
    }

    private void m_miPaste_Click(object sender, RoutedEventArgs e) {
        OnEditPaste();
    }

    private void m_miSelectAllCells_Click(object sender, RoutedEventArgs e) {
        OnEditSelectAllCells();
    }

    /// <summary>
    /// Deletes the selected rows, the start row aside (it holds the units' own values). Without
    /// selected rows a Delete keystroke goes to the focused cell, as in the block grid.
    /// </summary>
    public void OnEditClear() {
        try {
            if (_grid.SelectedItems.Records.Count > 0) {
                List<TransientRow> listRows = _grid.SelectedItems.Records.OfType<DataRecord>().Select(dr => dr.DataItem as TransientRow).Where(tr => tr != null && !tr.IsStartTimeRow).ToList();
                foreach (TransientRow row in listRows) {
                    ViewModel.DeleteTransientRow(row);
                }
            } else {
                System.Windows.Forms.SendKeys.SendWait("{DEL}");
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    /// <summary>
    /// While a cell is being edited only the editor's text is copied; otherwise the grid copies
    /// the selection.
    /// </summary>
    public void OnEditCopy() {
        Cell cellActive = _grid.ActiveCell;
        if (cellActive != null && cellActive.IsInEditMode) {
            Clipboard.SetText(UtilsGrid.GetEditorForCell(cellActive).Text);
        } else {
            _ = _grid.ExecuteCommand(DataPresenterCommands.Copy);
        }
    }

    public bool OnUpdateEditCopy() {
        Cell cellActive = _grid.ActiveCell;
        return (cellActive != null && cellActive.IsInEditMode) || DataPresenterCommands.Copy.CanExecute(null, _grid);
    }

    /// <summary>
    /// The grid pastes the clipboard text over the cells from the active one; ClipboardPasting
    /// checks the values first.
    /// </summary>
    public void OnEditPaste() {
        _ = _grid.ExecuteCommand(DataPresenterCommands.Paste);
    }

    public bool OnUpdateEditPaste() {
        return DataPresenterCommands.Paste.CanExecute(null, _grid);
    }

    public void OnEditUndo() {
        _ = _grid.ExecuteCommand(DataPresenterCommands.Undo);
    }

    public bool OnUpdateEditUndo() {
        return DataPresenterCommands.Undo.CanExecute(null, _grid);
    }

    public void OnEditRedo() {
        _ = _grid.ExecuteCommand(DataPresenterCommands.Redo);
    }

    public bool OnUpdateEditRedo() {
        return DataPresenterCommands.Redo.CanExecute(null, _grid);
    }

    public void OnEditSelectAllCells() {
        _grid.SelectedItems.Cells.Clear();
        _grid.SelectedItems.Cells.AddRange(_grid.Records.OfType<DataRecord>().SelectMany(dr => dr.Cells).ToArray());
    }

    public void OnNextPane() {
        _ = _grid.ExecuteCommand(DataPresenterCommands.CellNextByTab);
    }

    public void OnPrevPane() {
        _ = _grid.ExecuteCommand(DataPresenterCommands.CellPreviousByTab);
    }
}
}

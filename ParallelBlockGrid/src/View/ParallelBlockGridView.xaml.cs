/*
 * Shows parallel blocks in an editable grid. Some columns are fixed in markup and the rest are
 * generated per unit each time the data context changes. A host view drives editing, clipboard,
 * undo, search and selection through paired On... and OnUpdate... methods, and the context menu
 * calls the same methods. Columns are rebuilt before the saved user layout is loaded, and sorting,
 * grouping or moving columns writes that layout back to the view model. A right-click hit test
 * picks the row under the mouse before the menu opens, and selected rows are mirrored to the view
 * model as a sorted list of block tags. Clipboard data in the application's own formats goes to
 * the host as posted commands; grid-format and plain text go through the grid's own commands.
 */
namespace ParallelBlockGrid.View {
public partial class ParallelBlockGridView : GridBaseView {
    /// <summary>
    /// Clipboard format name checked by OnUpdateEditPaste; when the clipboard holds data under this
    /// name, paste is offered with no further test.
    /// </summary>
    public const string kstrXamDataGridClipboardFormat = "Infragistics.Windows.DataPresenter.Clip";

    /// <summary>
    /// Command value that the copy-blocks menu item posts to the host through
    /// PostCommandToCommandSource; this class never handles it itself.
    /// </summary>
    private const uint kuCmdEditCopy = 0xE122;

    /// <summary>
    /// Command value that the paste menu item posts to the host when the clipboard holds one of the
    /// two application clip formats.
    /// </summary>
    private const uint kuCmdEditPaste = 0xE125;

    protected ParallelBlockGrid.Model.ParallelBlockGridViewModel _prevViewModel;
    /// <summary>
    /// The open find window, or null. It is reused by OnEditSearch while open and set back to null
    /// when the window closes or asks to close.
    /// </summary>
    protected FindWindow m_winFind;

    /// <summary>
    /// Set once the find window starts closing, so OnEditSearch builds a new window instead of
    /// reactivating one that is going away.
    /// </summary>
    protected bool m_bFindWindowClosing;

    protected Infragistics.Windows.DataPresenter.CellValuePresenter m_cellLastClicked;

    /// <summary>
    /// Row presenter found by HitTestResultFunc during a right-click hit test. It is cleared before
    /// each test and stays null when the click was not inside a row.
    /// </summary>
    private Infragistics.Windows.DataPresenter.DataRecordPresenter m_hitTestDataRecordPresenterClicked;

    /// <summary>
    /// Cell presenter under the right-click, found by walking up from the clicked element; null
    /// when the click was not on a cell.
    /// </summary>
    private Infragistics.Windows.DataPresenter.CellValuePresenter m_hitTestCellValuePresenterClicked;

    /// <summary>
    /// Block bound to the row found by the right-click hit test; null when no row or no block was
    /// found.
    /// </summary>
    private ParallelBlockGrid.Model.ParallelBlock m_pbHitTestClicked;

    /// <summary>
    /// Second reference to the grid, set in the constructor. The clipboard methods use it and the
    /// other methods use _grid directly; both name the same control.
    /// </summary>
    private Infragistics.Windows.DataPresenter.XamDataGrid _dataPresenter;

    private static bool s_bCheckEditorHandlerRegistered;

    /// <summary>
    /// Typed access to the DataContext. The getter yields null when the context is not a
    /// ParallelBlockGridViewModel, and the setter replaces the context, which raises
    /// DataContextChanged and rebuilds the columns.
    /// </summary>
    public ParallelBlockGrid.Model.ParallelBlockGridViewModel ViewModel
        {
get {
            return DataContext as ParallelBlockGrid.Model.ParallelBlockGridViewModel;
        }
set {
            DataContext = value;
        }
    }

    /// <summary>
    /// Read-only view of the same DataContext, used where the view model acts as the owner of the
    /// rows, such as showing properties for a block.
    /// </summary>
    public ParallelBlockGrid.Model.ParallelBlockGridViewModel OwnerCollection
        {
get {
            return DataContext as ParallelBlockGrid.Model.ParallelBlockGridViewModel;
        }
    }

    protected string m_strUserCustomizationPath = "";

    /// <summary>
    /// Sorted tags of the blocks last sent to ViewModel.SetSelection. m_grid_SelectedItemsChanged
    /// compares against it so that the view model is told only of real changes.
    /// </summary>
    private System.Collections.Generic.List<int> m_listSelectedPBs = new System.Collections.Generic.List<int>();

    /// <summary>
    /// Wires the grid events that are not set in markup. _dataPresenter must be assigned here
    /// because the clipboard methods read it.
    /// </summary>
    public ParallelBlockGridView() {
        InitializeComponent();
        this.Loaded += new System.Windows.RoutedEventHandler(ParallelBlockGridView_Loaded);
        // Registers a class-level handler for every check editor's value change, so checkbox cells
        // commit as soon as they are toggled. Because it is registered per class, it also fires
        // for check editors outside this grid.
        if (!s_bCheckEditorHandlerRegistered) {
            s_bCheckEditorHandlerRegistered = true;
            System.Windows.EventManager.RegisterClassHandler(typeof(Infragistics.Windows.Editors.XamCheckEditor), Infragistics.Windows.Editors.ValueEditor.ValueChangedEvent, new System.Windows.RoutedPropertyChangedEventHandler<object>(OnCheckBoxValueChanged));
        }
        this._dataPresenter = this._grid;
        this._grid.Grouped += new System.EventHandler<Infragistics.Windows.DataPresenter.Events.GroupedEventArgs>(m_grid_Grouped);
        this._grid.Sorted += new System.EventHandler<Infragistics.Windows.DataPresenter.Events.SortedEventArgs>(m_grid_Sorted);
        this._grid.FieldPositionChanged += new System.EventHandler<Infragistics.Windows.DataPresenter.Events.FieldPositionChangedEventArgs>(m_grid_FieldPositionChanged);
        // Right-click is caught in the preview phase so the row under the mouse is selected before
        // the context menu opens.
        this._grid.PreviewMouseRightButtonDown += new System.Windows.Input.MouseButtonEventHandler(m_grid_PreviewMouseRightButtonDown);
        this._grid.SelectedItemsChanged += new System.EventHandler<Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs>(m_grid_SelectedItemsChanged);
        this._grid.ClipboardPasting += new System.EventHandler<Infragistics.Windows.DataPresenter.Events.ClipboardPastingEventArgs>(m_grid_ClipboardPasting);
    }

    private void ParallelBlockGridView_Loaded(object sender, System.Windows.RoutedEventArgs e) {
    }

    /// <summary>
    /// Rebuilds the grid for a new view model. It refills both combo lists, removes every field
    /// except the fixed ones, adds three fields per unit, re-adds ActivePer and ActiveRate so they
    /// come after the unit columns, and only then loads the saved layout, which needs the generated
    /// fields to exist. For example, with NumUnitColsRequired of 2 and several blocks, the fields
    /// are "Unit 1 Description", "Unit 1", "Unit 1 State", then the same three for "Unit 2".
    /// </summary>
    private void _grid_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e) {
        _prevViewModel = DataContext as ParallelBlockGrid.Model.ParallelBlockGridViewModel;
        // The mode combo list is rebuilt from scratch so that values from an earlier view model do
        // not remain as choices.
        Infragistics.Windows.Editors.ComboBoxItemsProvider cbip = (_grid.Resources["cbipModeTypes"] as Infragistics.Windows.Editors.ComboBoxItemsProvider);
        if (cbip != null) {
            cbip.Items.Clear();
            if (ViewModel != null)
            foreach (string strMode in ViewModel.UnitModes) {
                cbip.Items.Add(new Infragistics.Windows.Editors.ComboBoxDataItem(strMode, strMode));
            }
        }
        cbip = (_grid.Resources["cbipRateFormats"] as Infragistics.Windows.Editors.ComboBoxItemsProvider);
        if (cbip != null) {
            cbip.Items.Clear();
            if (ViewModel != null)
            foreach (string strRateFormat in ViewModel.RateFormats) {
                cbip.Items.Add(new Infragistics.Windows.Editors.ComboBoxDataItem(strRateFormat, strRateFormat));
            }
        }
        // The remembered selection is reset, so the next selection change is always compared
        // against an empty list.
        m_listSelectedPBs = new System.Collections.Generic.List<int>();
        System.Collections.Generic.List<Infragistics.Windows.DataPresenter.Field> fldListRemove = new System.Collections.Generic.List<Infragistics.Windows.DataPresenter.Field>();
        foreach (Infragistics.Windows.DataPresenter.Field fldIter in _grid.FieldLayouts[0].Fields) {
            // ActivePer and ActiveRate are not in this keep-list on purpose: they are removed here
            // and appended again after the generated unit columns.
            if (fldIter != m_fldModelID && fldIter != m_fldHierarchy && fldIter != m_fldSubSystem && fldIter != m_fldDescription && fldIter != m_fldNumUnits && fldIter != m_fldCombinedUnitRateFormatProp && fldIter != m_fldChildParallelBlocks) {
                fldListRemove.Add(fldIter);
            }
        }
        foreach (Infragistics.Windows.DataPresenter.Field fldIter in fldListRemove) {
            _grid.FieldLayouts[0].Fields.Remove(fldIter);
        }
        if (ViewModel != null) {
            // Unit columns are numbered from 1 for their names, while the binding paths index
            // ParallelUnits from 0, so i - 1 is used in every path.
            for (int i = 1; i <= ViewModel.NumUnitColsRequired; i++) {
                string unitName = string.Format("Unit {0}", i);
                // With exactly one block, the column takes the unit's own description, for example
                // "Pump A" instead of "Unit 1". It falls back to "Unit i" when that block has
                // fewer units or the unit entry is null.
                if (ViewModel?.Count == 1) {
                    ParallelBlockGrid.Model.ParallelBlock pb = ViewModel[0];
                    if (pb?.ParallelUnits != null && i <= pb.ParallelUnits.Count && pb.ParallelUnits[i - 1] != null) { unitName = pb.ParallelUnits[i - 1].Description; }
                }
                Infragistics.Windows.DataPresenter.UnboundField fld;
                // Hidden, editable description column bound two-way to the unit's Description. A
                // Tag of 1 marks it as a description field.
                fld = new Infragistics.Windows.DataPresenter.UnboundField {
                    Name = string.Format("{0} Description", unitName),
                    DataType = typeof(string),
                    BindingMode = System.Windows.Data.BindingMode.TwoWay,
                    BindingPath = new System.Windows.PropertyPath(string.Format("ParallelUnits[{0}].Description", i - 1)),
                    Visibility = System.Windows.Visibility.Hidden,
                    Tag = 1
                };
                fld.Settings.AllowEdit = true;
                _grid.FieldLayouts[0].Fields.Add(fld);

                // The path starts at DataItem, so the colour is read from the unit of the block
                // behind the row instead of from the cell value.
                string strForeground = string.Format("DataItem.ParallelUnits[{0}].RateForegroundBrush", i - 1);
                System.Windows.Data.Binding bindingForeground = new System.Windows.Data.Binding {
                    Path = new System.Windows.PropertyPath(strForeground)
                };
                // Visible rate column named after the unit alone, bound two-way to the nullable
                // Rate, so an empty cell maps to null. A Tag of 2 marks it as a rate field.
                fld = new Infragistics.Windows.DataPresenter.UnboundField {
                    Name = string.Format("{0}", unitName),
                    DataType = typeof(double?),
                    BindingMode = System.Windows.Data.BindingMode.TwoWay,
                    BindingPath = new System.Windows.PropertyPath(string.Format("ParallelUnits[{0}].Rate", i - 1)),
                    Tag = 2
                };
                fld.Settings.EditorType = typeof(NumericTextBox);
                fld.Settings.AllowEdit = true;
                // A new style based on the right-aligned rate style is created for each field, so
                // that the per-unit bindings added next do not change the shared resource.
                fld.Settings.CellValuePresenterStyle = new System.Windows.Style(typeof(Infragistics.Windows.DataPresenter.CellValuePresenter), (System.Windows.Style)_grid.Resources["styleCVPRate"]);
                // The same foreground binding is set for the normal, active, alternate and hover
                // states, so the unit's colour stays in every cell state.
                fld.Settings.CellValuePresenterStyle.Setters.Add(new System.Windows.Setter(System.Windows.Controls.Control.ForegroundProperty, bindingForeground));
                fld.Settings.CellValuePresenterStyle.Setters.Add(new System.Windows.Setter(Infragistics.Windows.DataPresenter.CellValuePresenter.ForegroundStyleProperty, bindingForeground));
                fld.Settings.CellValuePresenterStyle.Setters.Add(new System.Windows.Setter(Infragistics.Windows.DataPresenter.CellValuePresenter.ForegroundActiveStyleProperty, bindingForeground));
                fld.Settings.CellValuePresenterStyle.Setters.Add(new System.Windows.Setter(Infragistics.Windows.DataPresenter.CellValuePresenter.ForegroundAlternateStyleProperty, bindingForeground));
                fld.Settings.CellValuePresenterStyle.Setters.Add(new System.Windows.Setter(Infragistics.Windows.DataPresenter.CellValuePresenter.ForegroundHoverStyleProperty, bindingForeground));

                // The font style also comes from the unit's RateFontStyle, through the same
                // DataItem path form.
                string strStyle = string.Format("DataItem.ParallelUnits[{0}].RateFontStyle", i - 1);
                System.Windows.Data.Binding bindingStyle = new System.Windows.Data.Binding {
                    Path = new System.Windows.PropertyPath(strStyle)
                };
                fld.Settings.CellValuePresenterStyle.Setters.Add(new System.Windows.Setter(System.Windows.Controls.Control.FontStyleProperty, bindingStyle));
                fld.Settings.EditorStyle = new System.Windows.Style(typeof(Infragistics.Windows.Editors.XamTextEditor), (System.Windows.Style)_grid.Resources["styleEditorRate"]);
                _grid.FieldLayouts[0].Fields.Add(fld);

                // Hidden mode column bound two-way to ModeTypeProp and edited with the combo whose
                // items come from cbipModeTypes. A Tag of 3 marks it as a state field.
                fld = new Infragistics.Windows.DataPresenter.UnboundField {
                    Name = string.Format("{0} State", unitName),
                    DataType = typeof(string),
                    BindingMode = System.Windows.Data.BindingMode.TwoWay,
                    BindingPath = new System.Windows.PropertyPath(string.Format("ParallelUnits[{0}].ModeTypeProp", i - 1)),
                    Visibility = System.Windows.Visibility.Hidden,
                    Tag = 3
                };
                fld.Settings.EditorStyle = new System.Windows.Style(typeof(Infragistics.Windows.Editors.XamComboEditor), (System.Windows.Style)_grid.Resources["styleModeCombo"]);
                fld.Settings.AllowEdit = true;
                _grid.FieldLayouts[0].Fields.Add(fld);
            }
        }

        // These two fields were removed by the loop above; adding them back here puts them at the
        // end, after all unit columns.
        _grid.FieldLayouts[0].Fields.Add(m_fldActivePer);
        _grid.FieldLayouts[0].Fields.Add(m_fldActiveRate);

        // load user customizations
        LoadUserCustomizations();
    }

    /// <summary>
    /// Static because it is registered as a class handler. EndEditMode(true, true) accepts and
    /// forces the end of the edit, so a toggled checkbox is written through at once instead of when
    /// the user leaves the cell.
    /// </summary>
    protected static void OnCheckBoxValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e) {
        try {
            // this handler is used to initiate the end edit mode when a new value is selected for a Checkbox cell
            if (sender is Infragistics.Windows.Editors.XamCheckEditor) {
                (sender as Infragistics.Windows.Editors.ValueEditor).EndEditMode(true, true);
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    public void OnActivateView() {
    }

    /// <summary>
    /// Commits any cell still being edited when the view is deactivated, so the typed value reaches
    /// the bound block. Failures are traced and shown in a message box.
    /// </summary>
    public void OnDeactivateView() {
        try {
            if (_grid.ActiveCell != null && _grid.ActiveCell.IsInEditMode) {
                _ = _grid.ActiveCell.EndEditMode();
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    /// <summary>
    /// Binds a column header's text to the property named strDataName on the current view model.
    /// Any earlier label binding is removed first. If the field lookup gives null, nothing happens.
    /// The source is fixed to the view model present at the time of the call.
    /// </summary>
    protected void PrepareColumnTitleBinding(string strField, string strDataName) {
        Infragistics.Windows.DataPresenter.Field columnField = _grid.FieldLayouts[0].Fields[strField];
        if (columnField != null) {
            System.Windows.DependencyProperty propColumnLabel = Infragistics.Windows.DataPresenter.FieldItem.LabelProperty;
            if (System.Windows.Data.BindingOperations.IsDataBound(columnField, propColumnLabel))
                System.Windows.Data.BindingOperations.ClearBinding(columnField, propColumnLabel);
            System.Windows.Data.Binding bindingLabel = new System.Windows.Data.Binding(strDataName) {
                Source = ViewModel
            };
            _ = System.Windows.Data.BindingOperations.SetBinding(columnField, propColumnLabel, bindingLabel);
        }
    }

    /// <summary>
    /// Same pattern as PrepareColumnTitleBinding, but it binds the column's Visibility, so the view
    /// model property must yield a Visibility value.
    /// </summary>
    protected void PrepareColumnVisibilityBinding(string strField, string strDataName) {
        Infragistics.Windows.DataPresenter.Field columnField = _grid.FieldLayouts[0].Fields[strField];
        if (columnField != null) {
            System.Windows.DependencyProperty propColumnVisibility = Infragistics.Windows.DataPresenter.FieldItem.VisibilityProperty;
            if (System.Windows.Data.BindingOperations.IsDataBound(columnField, propColumnVisibility))
                System.Windows.Data.BindingOperations.ClearBinding(columnField, propColumnVisibility);
            System.Windows.Data.Binding bindingVisiblity = new System.Windows.Data.Binding(strDataName) {
                Source = ViewModel
            };
            _ = System.Windows.Data.BindingOperations.SetBinding(columnField, propColumnVisibility, bindingVisiblity);
        }
    }

    /// <summary>
    /// While a cell is being edited, only the editor's text is copied, as plain text. Otherwise the
    /// grid's Copy command copies the selection in its own format. The wait cursor is always
    /// cleared in finally.
    /// </summary>
    public void OnEditCopy() {
        try {
            Cursor = System.Windows.Input.Cursors.Wait;
            Infragistics.Windows.DataPresenter.Cell cellActive = _dataPresenter.ActiveCell;
            if (cellActive != null && cellActive.IsInEditMode) {
                System.Windows.Clipboard.SetText(UtilsGrid.GetEditorForCell(cellActive).Text);
            } else {
                _ = _dataPresenter.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.Copy);
            }
        } finally {
            Cursor = null;
        }
    }

    /// <summary>
    /// Copy is always allowed while a cell is in edit mode; otherwise the answer is whatever the
    /// grid's Copy command reports.
    /// </summary>
    public bool OnUpdateEditCopy() {
        Infragistics.Windows.DataPresenter.Cell cellActive = _dataPresenter.ActiveCell;
        return cellActive != null && cellActive.IsInEditMode
            ? true
            : Infragistics.Windows.DataPresenter.DataPresenterCommands.Copy.CanExecute(null, _dataPresenter);
    }

    /// <summary>
    /// Always uses the grid's Cut command, even while a cell is being edited, unlike copy and
    /// paste.
    /// </summary>
    public void OnEditCut() {
        try {
            Cursor = System.Windows.Input.Cursors.Wait;
            _ = _dataPresenter.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.Cut);
        } finally {
            Cursor = null;
        }
    }

    public bool OnUpdateEditCut() {
        Infragistics.Windows.DataPresenter.Cell cellActive = _dataPresenter.ActiveCell;
        return cellActive != null && cellActive.IsInEditMode
            ? true
            : Infragistics.Windows.DataPresenter.DataPresenterCommands.Cut.CanExecute(null, _dataPresenter);
    }

    /// <summary>
    /// While editing, clipboard text containing a newline is treated as multi-cell data: the edit
    /// is committed and the grid's Paste command spreads it over the cells. Single-line text
    /// replaces the selected text in a text editor, or the whole text of any other editor. If no
    /// editor is found or the clipboard holds no text, nothing happens.
    /// </summary>
    public virtual void OnEditPaste() {
        try {
            Cursor = System.Windows.Input.Cursors.Wait;
            Infragistics.Windows.DataPresenter.Cell cellActive = _dataPresenter.ActiveCell;
            if (cellActive != null && cellActive.IsInEditMode) {
                Infragistics.Windows.Editors.ValueEditor editor = UtilsGrid.GetEditorForCell(cellActive);
                if (editor == null) {
                    return;
                }
                if (!System.Windows.Clipboard.ContainsText()) {
                    return;
                }
                var strClip = System.Windows.Clipboard.GetText();
                if (strClip.Contains(System.Environment.NewLine)) {
                    _ = editor.EndEditMode(true, true);
                    _ = _dataPresenter.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.Paste);
                } else if (editor is Infragistics.Windows.Editors.XamTextEditor) {
                    (editor as Infragistics.Windows.Editors.XamTextEditor).SelectedText = strClip;
                } else {
                    editor.Text = strClip;
                }
            } else {
                _ = _dataPresenter.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.Paste);
            }
        } finally {
            Cursor = null;
        }
    }

    /// <summary>
    /// Three cases, tested in order. Application clip formats need a single selected or active
    /// block to paste into; the grid's own format is always accepted; anything else is allowed
    /// while a cell is being edited, or when the grid's Paste command can run.
    /// </summary>
    public bool OnUpdateEditPaste() {
        var fRetval = false;
        if (System.Windows.Clipboard.ContainsData("CYLATRO GUI Clip Format V2.07") || System.Windows.Clipboard.ContainsData("CYLATRO XML Clip Format V1")) {
            if (GetSelectedParallelBlock() != null) {
                fRetval = true;
            }
        } else if (System.Windows.Clipboard.ContainsData(kstrXamDataGridClipboardFormat)) {
            fRetval = true;
        } else {
            Infragistics.Windows.DataPresenter.Cell cellActive = _dataPresenter.ActiveCell;
            return cellActive != null && cellActive.IsInEditMode
                ? true
                : Infragistics.Windows.DataPresenter.DataPresenterCommands.Paste.CanExecute(null, _dataPresenter);
        }
        return fRetval;
    }

    /// <summary>
    /// Every grid paste, whether from the keyboard or from OnEditPaste, goes through
    /// HandleClipboardPaste before the grid applies it.
    /// </summary>
    private void m_grid_ClipboardPasting(object sender, Infragistics.Windows.DataPresenter.Events.ClipboardPastingEventArgs eventArgs) {
        HandleClipboardPaste(eventArgs);
    }

    /// <summary>
    /// Asks for confirmation, then deletes each selected block through the view model. The message
    /// only counts the blocks when there are more than one: 3 selected gives "delete the selected 3
    /// parallel blocks", 1 gives "delete the selected parallel block".
    /// </summary>
    protected void DeleteSelectedRows() {
        System.Collections.Generic.List<ParallelBlockGrid.Model.ParallelBlock> listPBs = new System.Collections.Generic.List<ParallelBlockGrid.Model.ParallelBlock>();
        ParallelBlockGrid.Model.ParallelBlock pb = null;

        var nPBs = 0;
        var strMsg = "";
        var strSelected = "";
        var strPlural = "";
        try {
            nPBs = _grid.SelectedItems.Records.Count;
            if (nPBs > 1) {
                strSelected = " " + nPBs.ToString();
                strPlural = "s";
            } else {
                strPlural = "";
            }
            strMsg = string.Format("Are you sure that you want to delete the selected{0} parallel block{1} (this operation cannot be undone) ?", strSelected, strPlural);
            if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(strMsg, "Delete Selected Parallel Blocks", System.Windows.Forms.MessageBoxButtons.YesNo)) {
                // Blocks are gathered into a list first, so the selected records are not being
                // read while deletions change the rows behind them.
                foreach (Infragistics.Windows.DataPresenter.Record rec in _grid.SelectedItems.Records) {
                    pb = ((Infragistics.Windows.DataPresenter.DataRecord)rec).DataItem as ParallelBlockGrid.Model.ParallelBlock;
                    if (pb != null) {
                        listPBs.Add(pb);
                    }
                }
                foreach (ParallelBlockGrid.Model.ParallelBlock pbIter in listPBs) {
                    ViewModel.DeleteParallelBlock(pbIter);
                }
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    /// <summary>
    /// Deletes whole blocks when rows are selected. Otherwise it sends a Delete keystroke to the
    /// focused element and waits for it, so the grid or the editor clears the cell content in its
    /// usual way.
    /// </summary>
    public void OnEditClear() {
        if (_grid.SelectedItems.Records.Count > 0) {
            DeleteSelectedRows();
        } else {
            System.Windows.Forms.SendKeys.SendWait("{DEL}");
        }
    }

    public bool OnUpdateEditClear() {
        return true;
    }

    /// <summary>
    /// Adds every top-level record to the row selection without clearing what is already selected.
    /// </summary>
    public void OnEditSelectAllConditionals() {
        try {
            Cursor = System.Windows.Input.Cursors.Wait;
            _grid.SelectedItems.Records.AddRange(System.Linq.Enumerable.ToArray<Infragistics.Windows.DataPresenter.Record>(_grid.Records));
        } finally {
            Cursor = null;
        }
    }

    public bool OnUpdateEditSelectAllConditionals() {
        return true;
    }

    /// <summary>
    /// Replaces the cell selection with every cell of every top-level data record. Other record
    /// types, such as group rows, are skipped, and so are their children.
    /// </summary>
    public void OnEditSelectAllCells() {
        System.Collections.Generic.List<Infragistics.Windows.DataPresenter.Cell> cellList = new System.Collections.Generic.List<Infragistics.Windows.DataPresenter.Cell>();
        try {
            Cursor = System.Windows.Input.Cursors.Wait;
            foreach (Infragistics.Windows.DataPresenter.Record rec in _grid.Records) {
                if (rec is Infragistics.Windows.DataPresenter.DataRecord) {
                    if (rec is Infragistics.Windows.DataPresenter.DataRecord dr) {
                        cellList.AddRange(dr.Cells);
                    }
                }
            }
            _grid.SelectedItems.Cells.Clear();
            _grid.SelectedItems.Cells.AddRange(cellList.ToArray());
        } finally {
            Cursor = null;
        }
    }

    public bool OnUpdateEditSelectAllCells() {
        return true;
    }

    /// <summary>
    /// Undo and redo use the grid's own history, so they cover only edits made through the grid.
    /// </summary>
    public void OnEditUndo() {
        _ = _grid.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.Undo);
    }

    public bool OnUpdateEditUndo() {
        return Infragistics.Windows.DataPresenter.DataPresenterCommands.Undo.CanExecute(null, _grid);
    }

    public void OnEditRedo() {
        _ = _grid.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.Redo);
    }

    public bool OnUpdateEditRedo() {
        return Infragistics.Windows.DataPresenter.DataPresenterCommands.Redo.CanExecute(null, _grid);
    }

    /// <summary>
    /// Moves to the next or previous cell the way Tab and Shift+Tab do.
    /// </summary>
    public void OnNextPane() {
        _ = _grid.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.CellNextByTab);
    }

    public void OnPrevPane() {
        _ = _grid.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.CellPreviousByTab);
    }

    /// <summary>
    /// Brings an open find window to the front, or builds a new one. Its view model's RequestClose
    /// closes it and FindNextRequest runs the search. Its owner is set to the host's native window,
    /// and it is centred on that window's rectangle.
    /// </summary>
    public void OnEditSearch() {
        try {
            if (m_winFind != null && !m_bFindWindowClosing) {
                m_winFind.Visibility = System.Windows.Visibility.Visible;
                _ = m_winFind.Activate();
                return;
            }
            m_bFindWindowClosing = false;
            m_winFind = new FindWindow();
            // Both closing paths set the flag and clear the reference, so the next OnEditSearch
            // call makes a new window.
            m_winFind.Closing += new System.ComponentModel.CancelEventHandler((s, args) =>
            {
                m_bFindWindowClosing = true;
                m_winFind = null;
            });

            ParallelBlockGrid.ViewModels.FindWindowViewModel findWindowViewModel = new ParallelBlockGrid.ViewModels.FindWindowViewModel();
            findWindowViewModel.RequestClose += new System.EventHandler((s, args) =>
            {
                m_bFindWindowClosing = true;
                m_winFind.Close();
                m_winFind = null;
            });
            findWindowViewModel.FindNextRequest += new System.EventHandler(FindNextRequest);
            m_winFind.DataContext = findWindowViewModel;

            // Set win32 parent window
            var win32HWnd = ViewModel.Win32Hwnd;
            // The helper is used only to set the native owner handle, which keeps the find window
            // attached to the host window.
            new System.Windows.Interop.WindowInteropHelper(m_winFind)
            {
                Owner = win32HWnd
            };
            Win32.RECT rctParent = new Win32.RECT();

            // Center the dialog in the parentRect.
            if (Win32.GetWindowRect(new System.Runtime.InteropServices.HandleRef(this, win32HWnd), out rctParent)) {
                m_winFind.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                // Centring example: a parent rect from 100 to 900 wide with a 400 pixel window
                // gives wChild 400 and Left 100 + 200 = 300; the top is found the same way from
                // the heights. If the rectangle cannot be read, WPF places the window.
                // The rectangle is in device pixels; convert it to device-independent units first.
                var mtxFromDevice = System.Windows.PresentationSource.FromVisual(this)?.CompositionTarget?.TransformFromDevice ?? System.Windows.Media.Matrix.Identity;
                var ptTopLeft = mtxFromDevice.Transform(new System.Windows.Point(rctParent.Left, rctParent.Top));
                var ptBottomRight = mtxFromDevice.Transform(new System.Windows.Point(rctParent.Right, rctParent.Bottom));
                int wChild = (int)(ptBottomRight.X - ptTopLeft.X) - (int)m_winFind.Width;
                int hChild = (int)(ptBottomRight.Y - ptTopLeft.Y) - (int)m_winFind.Height;
                m_winFind.Left = ptTopLeft.X + (wChild / 2);
                m_winFind.Top = ptTopLeft.Y + (hChild / 2);
            }
            m_winFind.Show();
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    /// <summary>
    /// Walks forward from the active cell with UtilsGrid.GetNextCell until a cell matches or no
    /// next cell exists. Hidden fields are skipped unless SearchHiddenFields is set.
    /// </summary>
    public void FindNextRequest(object sender, System.EventArgs e) {
        if (sender is ParallelBlockGrid.ViewModels.FindWindowViewModel findWindowViewModel) {
            Infragistics.Windows.DataPresenter.Cell cellNext = null;
            Infragistics.Windows.DataPresenter.Cell cellCurrent = null;
            var strSearch = "";
            var strSearchUpper = "";
            var bCaseSensitive = false;
            var bMatchEntireCellContents = false;
            var bSearchHiddenFields = false;
            var strCell = "";
            var bFoundCell = false;
            try {
                Cursor = System.Windows.Input.Cursors.Wait;
                if (findWindowViewModel != null) {
                    strSearch = findWindowViewModel.SearchText;
                    bCaseSensitive = findWindowViewModel.MatchCase;
                    bMatchEntireCellContents = findWindowViewModel.MatchEntireCellContents;
                    bSearchHiddenFields = findWindowViewModel.SearchHiddenFields;
                    // The search text is uppercased once so that each case-insensitive partial
                    // match only has to uppercase the cell text.
                    strSearchUpper = strSearch.ToUpper();
                    cellCurrent = _grid.ActiveCell;
                    while (!bFoundCell) {
                        cellNext = UtilsGrid.GetNextCell(_grid, cellCurrent);
                        if (cellNext == null) {
                            break;
                        }
                        cellCurrent = cellNext;
                        if (!bSearchHiddenFields && cellNext.Field != null && cellNext.Field.Visibility != System.Windows.Visibility.Visible) {
                            // bypass this field since it is hidden and the user doesn't want us to search
                            // it
                        } else {
                            // handle the search
                            strCell = "";
                            Infragistics.Windows.DataPresenter.CellValuePresenter cvp = Infragistics.Windows.DataPresenter.CellValuePresenter.FromCell(cellNext);
                            // When the cell has a presenter, the text editor's DisplayText is used
                            // over the raw value, so the search sees what is shown, for example a
                            // formatted rate. Without a presenter, the cell's value text is used.
                            if (cvp != null) {
                                // when the cell is in edit mode the editor has the current value
                                if (cvp.Value != null) {
                                    strCell = cvp.Value.ToString();
                                }
                                if (cvp.Editor is Infragistics.Windows.Editors.XamTextEditor editorTextBox) {
                                    strCell = editorTextBox.DisplayText;
                                }
                            } else {
                                if (cellNext.Value != null) {
                                    strCell = cellNext.Value.ToString();
                                }
                            }
                            // Partial matches use Contains. For example, "rate" without match case
                            // finds "Active Rate", because "ACTIVE RATE" contains "RATE".
                            // Whole-cell matching uses string.Compare with ignoreCase set to the
                            // opposite of MatchCase.
                            if (!bMatchEntireCellContents) {
                                if (!bCaseSensitive) {
                                    bFoundCell = strCell.ToUpper().Contains(strSearchUpper);
                                } else {
                                    bFoundCell = strCell.Contains(strSearch);
                                }
                            } else {
                                bFoundCell = string.Compare(strCell, strSearch, !bCaseSensitive) == 0;
                            }
                        }

                    }
                    if (bFoundCell && cellNext != null) {
                        // A match in a hidden column makes that column visible, so the cell made
                        // active next can be seen.
                        if (bSearchHiddenFields && cellNext.Field != null && cellNext.Field.Visibility != System.Windows.Visibility.Visible) {
                            // found a hidden field - make placed active the match
                            cellNext.Field.Visibility = System.Windows.Visibility.Visible;
                        }
                        // The match becomes the only selected item and is put straight into edit
                        // mode, so the next search continues from it.
                        _grid.ActiveCell = cellNext;
                        _grid.SelectedItems.Fields.Clear();
                        _grid.SelectedItems.Records.Clear();
                        _grid.SelectedItems.Cells.Clear();
                        _grid.SelectedItems.Cells.Add(cellNext);
                        _ = _grid.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.StartEditMode);
                    } else {
                        // The wait cursor is cleared before the message box so it is not shown
                        // while the box waits for the user.
                        Cursor = null;
                        _ = System.Windows.MessageBox.Show("No match found!");
                    }
                }
            } catch (System.Exception exc) {
                System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
                _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
            } finally {
                Cursor = null;
            }
        }
    }

    private void m_grid_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
    }

    private void m_grid_CellActivated(object sender, Infragistics.Windows.DataPresenter.Events.CellActivatedEventArgs e) {
    }

    /// <summary>
    /// Double-clicking a row selector opens the full properties for that row's block through the
    /// view model. Non-data records are ignored.
    /// </summary>
    private void RecordSelector_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        Infragistics.Windows.DataPresenter.RecordSelector rs = sender as Infragistics.Windows.DataPresenter.RecordSelector;
        if (rs != null && rs.Record != null) {
            Infragistics.Windows.DataPresenter.DataRecord dr = rs.Record as Infragistics.Windows.DataPresenter.DataRecord;
            if (dr != null) {
                ParallelBlockGrid.Model.ParallelBlock pb = dr.DataItem as ParallelBlockGrid.Model.ParallelBlock;
                if (pb != null) {
                    OwnerCollection.ShowProperties(pb, "");
                }
            }
        }
    }

    /// <summary>
    /// Notes which cell presenter the left button went down on. Handled is left false so the grid
    /// still selects and highlights the record.
    /// </summary>
    private void CVP_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        Infragistics.Windows.DataPresenter.CellValuePresenter cvp = sender as Infragistics.Windows.DataPresenter.CellValuePresenter;
        if (cvp != null) {
            m_cellLastClicked = cvp;

            e.Handled = false;  // Keep record highlighting
        }
    }

    /// <summary>
    /// Waits 200 ms on the UI thread, then queues a check at SystemIdle priority. Only if the left
    /// button has been released by then is edit mode started, so a press that turns into a drag
    /// selection does not open an editor. For a check editor the click also flips the value.
    /// </summary>
    private void CVP_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        System.Threading.Thread.Sleep(200);
        _ = Dispatcher.BeginInvoke(new System.Action(() =>
        {
            if (e.MouseDevice.LeftButton == System.Windows.Input.MouseButtonState.Released) {
                Infragistics.Windows.DataPresenter.CellValuePresenter cvp = sender as Infragistics.Windows.DataPresenter.CellValuePresenter;
                _ = (sender as Infragistics.Windows.DataPresenter.CellValuePresenter).StartEditMode();
                if (cvp.Editor is Infragistics.Windows.Editors.XamCheckEditor) {
                    var isChecked = cvp.Value != null && (bool)cvp.Value;
                    isChecked = !isChecked;
                    cvp.Value = isChecked;
                }
            }
        }), System.Windows.Threading.DispatcherPriority.SystemIdle, null);
    }

    /// <summary>
    /// Left, Right, Tab and any key pressed with only Control held are left to the grid's
    /// navigation. A bare LeftShift press while Shift is the modifier is also ignored, so starting
    /// a shift-selection does not begin an edit.
    /// </summary>
    private void CVP_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
        e.Handled = false;
        if (e.Key != System.Windows.Input.Key.Left && e.Key != System.Windows.Input.Key.Right && e.Key != System.Windows.Input.Key.Tab && System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.Control) {
            if (System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.Shift || e.Key != System.Windows.Input.Key.LeftShift) {
                Infragistics.Windows.DataPresenter.CellValuePresenter cvp = sender as Infragistics.Windows.DataPresenter.CellValuePresenter;
                if (cvp != null) {
                    // Up and Down commit the current edit and are marked handled so the grid does
                    // not act on them as well. The code then moves the cell itself and reopens
                    // edit mode on the new cell, so the user stays in editing while moving
                    // vertically.
                    if (e.Key == System.Windows.Input.Key.Up || e.Key == System.Windows.Input.Key.Down) {
                        _ = cvp.EndEditMode(true, true);

                        // set handled so datagrid doesn't end editmode on the selection of a new cell without leaving edit mode when the up/down key is pressed
                        e.Handled = true;
                        if (e.Key == System.Windows.Input.Key.Up) {
                            _ = _grid.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.CellAbove);
                        } else {
                            _ = _grid.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.CellBelow);
                        }
                        _ = _grid.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.StartEditMode);
                    } else if (!cvp.IsInEditMode) {
                        _ = cvp.StartEditMode();

                        // if any key is pressed, go into edit mode
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the remembered cell when the button is released over that same presenter.
    /// </summary>
    private void CVP_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        Infragistics.Windows.DataPresenter.CellValuePresenter cvp = sender as Infragistics.Windows.DataPresenter.CellValuePresenter;
        if (cvp != null && cvp == m_cellLastClicked) {
            m_cellLastClicked = null;
        }
    }

    /// <summary>
    /// A right-click on a column header makes that column the only selected field.
    /// </summary>
    private void FieldLabel_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        Infragistics.Windows.DataPresenter.LabelPresenter lp = sender as Infragistics.Windows.DataPresenter.LabelPresenter;
        if (lp != null) {
            // Select the element
            _grid.SelectedItems.Fields.Clear();
            _grid.SelectedItems.Fields.Add(lp.Field);
        }
    }

    private void FailureParam1ToolTipOpening(object sender, System.Windows.Controls.ToolTipEventArgs e) {
    }

    /// <summary>
    /// The field chooser lists columns in the grid's current order, generated unit columns
    /// included, rather than its own default order.
    /// </summary>
    private void m_grid_FieldChooserOpening(object sender, Infragistics.Windows.DataPresenter.Events.FieldChooserOpeningEventArgs e) {
        e.FieldChooser.FieldDisplayOrder = Infragistics.Windows.DataPresenter.FieldChooserDisplayOrder.SameAsDataPresenter;
    }

    /// <summary>
    /// Sets each menu item's state just before the menu opens, after the right-click handler has
    /// picked the row. The copy-blocks header becomes plural when more than one row is selected.
    /// The full-properties item and its separator are shown only when GetSelectedParallelBlock
    /// finds a block, and its header then names that block's description.
    /// </summary>
    private void m_grid_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e) {
        ParallelBlockGrid.Model.ParallelBlock pbSelected = null;
        var strClipboardOp = "";
        try {
            pbSelected = GetSelectedParallelBlock();
            if (_grid.SelectedItems.Records.Count > 0) {
                var strHeader = "Copy Selected Parallel Block";
                if (_grid.SelectedItems.Records.Count > 1) {
                    strHeader += "s";
                }
                m_miCopySelectedPBs.Header = strHeader;
                m_miCopySelectedPBs.IsEnabled = true;
            } else {
                m_miCopySelectedPBs.IsEnabled = false;
            }
            m_miCopySelectedCells.IsEnabled = _grid.SelectedItems.Cells.Count > 0;
            m_miPaste.IsEnabled = OnUpdateEditPaste();
            if (System.Windows.Clipboard.ContainsData("CYLATRO GUI Clip Format V2.07") || System.Windows.Clipboard.ContainsData("CYLATRO XML Clip Format V1")) {
                strClipboardOp = "Paste";
            } else {
                strClipboardOp = "Paste";
            }
            m_miPaste.Header = strClipboardOp;
            m_miFind.IsEnabled = true;
            // Fill-down is offered only for the cell selection that
            // OnUpdateReplaceAllWithFirstEntry accepts.
            m_miReplaceAllWithFirstEntry.IsEnabled = OnUpdateReplaceAllWithFirstEntry();
            m_miDeleteSelectedPBs.IsEnabled = _grid.SelectedItems.Records.Count > 0;

            if (pbSelected != null) {
                m_miEditInSyvenorProperties.Visibility = System.Windows.Visibility.Visible;
                m_miPropertiesSeparator.Visibility = System.Windows.Visibility.Visible;
                m_miEditInSyvenorProperties.Header = string.Format("Full Properties '{0}'...", pbSelected.Description);
            } else {
                m_miEditInSyvenorProperties.Visibility = System.Windows.Visibility.Collapsed;
                m_miPropertiesSeparator.Visibility = System.Windows.Visibility.Collapsed;
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    /// <summary>
    /// Copying whole blocks is left to the host, which receives the copy command value; the grid
    /// itself copies nothing here.
    /// </summary>
    private void m_miCopySelectedPBs_Click(object sender, System.Windows.RoutedEventArgs e) {
        try {
            if (_grid.SelectedItems.Records.Count > 0) {
                ViewModel.PostCommandToCommandSource(kuCmdEditCopy);
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    private void m_miCopySelectedCells_Click(object sender, System.Windows.RoutedEventArgs e) {
        try {
            OnEditCopy();
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    /// <summary>
    /// Application clip formats are handed to the host as a posted paste command. Anything else
    /// goes through OnEditPaste and the grid.
    /// </summary>
    private void m_miPaste_Click(object sender, System.Windows.RoutedEventArgs e) {
        try {
            if (System.Windows.Clipboard.ContainsData("CYLATRO GUI Clip Format V2.07") || System.Windows.Clipboard.ContainsData("CYLATRO XML Clip Format V1")) {
                ViewModel.PostCommandToCommandSource(kuCmdEditPaste);
            } else {
                OnEditPaste();
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    private void m_miAddActivity_Click(object sender, System.Windows.RoutedEventArgs e) {
    }

    private void m_miAddElement_Click(object sender, System.Windows.RoutedEventArgs e) {
    }

    private void m_miFind_Click(object sender, System.Windows.RoutedEventArgs e) {
        OnEditSearch();
    }

    private void m_miSelectAllConditionals_Click(object sender, System.Windows.RoutedEventArgs e) {
        OnEditSelectAllConditionals();
    }

    private void m_miSelectAllCells_Click(object sender, System.Windows.RoutedEventArgs e) {
        OnEditSelectAllCells();
    }

    private void m_miDeleteSelectedPBs_Click(object sender, System.Windows.RoutedEventArgs e) {
        OnEditClear();
    }

    /// <summary>
    /// True only when at least two cells are selected, all in one field, and their record indexes
    /// rise strictly in selection order. For example, cells in field 5 at records 2, 4 and 7 pass;
    /// records 4 then 2 fail because 4 &gt;= 2; cells in two fields fail. With fewer than two cells
    /// the loop still runs, but the result stays false.
    /// </summary>
    protected bool OnUpdateReplaceAllWithFirstEntry() {
        var iLastField = -1;
        var iLastRecord = -1;

        var fRetval = true;
        try {
            if (_grid.SelectedItems.Cells.Count < 2) {
                fRetval = false;
            }
            foreach (Infragistics.Windows.DataPresenter.Cell cellIter in _grid.SelectedItems.Cells) {
                if (iLastField == -1) {
                    // first entry in list
                    iLastField = cellIter.Field.Index;
                }
                if (iLastField != cellIter.Field.Index) {
                    fRetval = false;
                    break;
                }
                if (iLastRecord >= cellIter.Record.Index) {
                    fRetval = false;
                    break;
                }
                iLastRecord = cellIter.Record.Index;
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
        return fRetval;
    }

    /// <summary>
    /// Copies the value of the first selected cell into every later selected cell. The selection
    /// handler is detached while this runs so the writes cannot start a selection sync with the
    /// view model, and it is reattached in finally, even when an exception occurs.
    /// </summary>
    protected void OnReplaceAllWithFirstEntry() {
        object objFirstRecord = null;
        System.Collections.Generic.List<Infragistics.Windows.DataPresenter.Cell> cellList = new System.Collections.Generic.List<Infragistics.Windows.DataPresenter.Cell>();
        try {
            _grid.SelectedItemsChanged -= new System.EventHandler<Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs>(m_grid_SelectedItemsChanged);
            // The selection is copied to a list first so the writes below do not change the
            // collection being read, and index 0 is the first cell in selection order.
            if (_grid.SelectedItems.Cells.Count >= 2) {
                Cursor = System.Windows.Input.Cursors.Wait;
                foreach (Infragistics.Windows.DataPresenter.Cell cellIter in _grid.SelectedItems.Cells) {
                    cellList.Add(cellIter);
                }
                objFirstRecord = cellList[0].Value;
                for (int i = 1; i < cellList.Count; i++) {
                    Infragistics.Windows.DataPresenter.Cell cell = cellList[i];
                    if (cell.Value != objFirstRecord) {
                        cell.Value = objFirstRecord;
                    }
                }
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        } finally {
            Cursor = null;
            _grid.SelectedItemsChanged += new System.EventHandler<Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs>(m_grid_SelectedItemsChanged);
        }
    }

    protected void OnReplaceAllWithFirstEntryOld() {
        object objFirstRecord = null;
        System.Collections.Generic.List<Infragistics.Windows.DataPresenter.Cell> cellList = new System.Collections.Generic.List<Infragistics.Windows.DataPresenter.Cell>();
        try {
            if (_grid.SelectedItems.Cells.Count >= 2) {
                foreach (Infragistics.Windows.DataPresenter.Cell cellIter in _grid.SelectedItems.Cells) {
                    cellList.Add(cellIter);
                }
                objFirstRecord = cellList[0].Value;
                for (int i = 1; i < cellList.Count; i++) {
                    _grid.ActiveCell = cellList[i];
                    _ = _grid.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.StartEditMode);
                    cellList[i].Value = objFirstRecord;
                    _ = _grid.ExecuteCommand(Infragistics.Windows.DataPresenter.DataPresenterCommands.EndEditModeAndAcceptChanges);
                }
                _grid.SelectedItems.Cells.Clear();
                for (int i = 0; i < cellList.Count; i++) {
                    _grid.SelectedItems.Cells.Add(cellList[i]);
                }
                _grid.ActiveCell = cellList[0];
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    private void m_miReplaceAllWithFirstEntry_Click(object sender, System.Windows.RoutedEventArgs e) {
        OnReplaceAllWithFirstEntry();
    }

    private void m_miSelectElementOnTree_Click(object sender, System.Windows.RoutedEventArgs e) {
        ParallelBlockGrid.Model.ParallelBlock pb = null;
        try {
            pb = GetSelectedParallelBlock();
            if (pb != null) {
                OwnerCollection.DisplaySelectParallelBlock(pb);
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    private void m_miEditInSyvenorProperties_Click(object sender, System.Windows.RoutedEventArgs e) {
        ParallelBlockGrid.Model.ParallelBlock pb = null;
        try {
            pb = GetSelectedParallelBlock();
            if (pb != null) {
                OwnerCollection.ShowProperties(pb, "");
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    /// <summary>
    /// With exactly one selected row, returns its block. With no rows or several rows selected, it
    /// falls back to the active cell's row. For example, three rows selected with the active cell
    /// in the second gives the second row's block. Returns null when neither applies or when the
    /// item is not a block.
    /// </summary>
    protected ParallelBlockGrid.Model.ParallelBlock GetSelectedParallelBlock() {
        ParallelBlockGrid.Model.ParallelBlock pb = null;
        try {
            if (_grid.SelectedItems.Records.Count == 1) {
                Infragistics.Windows.DataPresenter.DataRecord dr = _grid.SelectedItems.Records[0] as Infragistics.Windows.DataPresenter.DataRecord;
                if (dr != null) {
                    pb = dr.DataItem as ParallelBlockGrid.Model.ParallelBlock;
                }
            } else if (_grid.ActiveCell != null && _grid.ActiveCell.Record != null && _grid.ActiveCell.Record.DataItem != null) {
                pb = _grid.ActiveCell.Record.DataItem as ParallelBlockGrid.Model.ParallelBlock;
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
        return pb;
    }

    /// <summary>
    /// A non-editable combo commits as soon as an item is picked, so the choice reaches the bound
    /// unit without the user leaving the cell.
    /// </summary>
    private void m_grid_CellChanged(object sender, Infragistics.Windows.DataPresenter.Events.CellChangedEventArgs e) {
        Infragistics.Windows.Editors.XamComboEditor xce = null;
        if (e.Editor is Infragistics.Windows.Editors.XamComboEditor) {
            xce = e.Editor as Infragistics.Windows.Editors.XamComboEditor;
            if (xce != null && !xce.IsEditable) {
                _ = e.Editor.EndEditMode(true, true);
            }
        }
    }

    /// <summary>
    /// Moving, sorting and grouping columns each save the whole grid layout to the view model right
    /// away.
    /// </summary>
    private void m_grid_FieldPositionChanged(object sender, Infragistics.Windows.DataPresenter.Events.FieldPositionChangedEventArgs e) {
        // save user configurations
        SaveUserCustomizations();
    }

    private void m_grid_Sorted(object sender, Infragistics.Windows.DataPresenter.Events.SortedEventArgs e) {
        // save user configurations
        SaveUserCustomizations();
    }

    private void m_grid_Grouped(object sender, Infragistics.Windows.DataPresenter.Events.GroupedEventArgs e) {
        // save user configurations
        SaveUserCustomizations();
    }

    /// <summary>
    /// Loads the saved layout only when the view model holds some XML. Load errors are traced only
    /// and never shown, so a bad saved layout leaves the default layout in place.
    /// </summary>
    protected void LoadUserCustomizations() {
        // load user customizations
        try {
            if (!string.IsNullOrEmpty(ViewModel.UserCustomizationsXML)) {
                _grid.LoadCustomizations(ViewModel.UserCustomizationsXML);
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
        }
    }

    /// <summary>
    /// Stores the grid's current layout XML on the view model, which keeps it in the user's
    /// profile. Failures are traced only.
    /// </summary>
    protected void SaveUserCustomizations() {
        // save user customizations in profile
        try {
            string strXML = _grid.SaveCustomizations();
            ViewModel.UserCustomizationsXML = strXML;
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
        }
    }

    /// <summary>
    /// Resets the grid to its markup layout and blanks the stored XML, so LoadUserCustomizations
    /// skips loading on the next rebuild.
    /// </summary>
    private void m_miClearUserConfigurationSettings_Click(object sender, System.Windows.RoutedEventArgs e) {
        // clear user customizations from profile
        try {
            _grid.ClearCustomizations(Infragistics.Windows.DataPresenter.CustomizationType.All);
            ViewModel.UserCustomizationsXML = "";
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
        }
    }

    /// <summary>
    /// Hit-test callback used by the right-click handler. When a hit visual's direct parent has the
    /// exact type name of a row presenter, that parent is stored. Derived presenter types do not
    /// match this string test, and each later match overwrites the one before.
    /// </summary>
    public System.Windows.Media.HitTestResultBehavior HitTestResultFunc(System.Windows.Media.HitTestResult result) {
        System.Windows.DependencyObject dobj = result.VisualHit;
        if (System.Windows.Media.VisualTreeHelper.GetParent(dobj).GetType().ToString() == "Infragistics.Windows.DataPresenter.DataRecordPresenter") {
            // this is the object that has been clicked within the datapresenter but the
            //  mouse was not clicked on a row nor cell object.
            m_hitTestDataRecordPresenterClicked = System.Windows.Media.VisualTreeHelper.GetParent(dobj) as Infragistics.Windows.DataPresenter.DataRecordPresenter;
        }

        // Set the behavior to return visuals at all z-order levels.
        return System.Windows.Media.HitTestResultBehavior.Continue;
    }

    /// <summary>
    /// Never prunes anything: every visual and its children take part in the hit test.
    /// </summary>
    public System.Windows.Media.HitTestFilterBehavior HitTestFilterFunc(System.Windows.DependencyObject potentialHitTestTarget) {
        // determine whether to prune this visual and its children from hit testing by return filterstate
        System.Windows.Media.HitTestFilterBehavior filterState = System.Windows.Media.HitTestFilterBehavior.Continue;

        // Return the filtering result to indicate whether or not to continue hit testing
        //  with a visual and its descendants; also halts hit testing.
        return filterState;
    }

    /// <summary>
    /// Finds the row and cell under the right-click before the context menu opens. A cell in edit
    /// mode gets its edit ended with changes accepted. A cell or row that is not selected becomes
    /// the only selection and the view model's active record. Right-clicking inside an existing
    /// selection keeps it, so menu actions apply to all selected rows.
    /// </summary>
    private void m_grid_PreviewMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
        try {
            m_hitTestDataRecordPresenterClicked = null;
            m_pbHitTestClicked = null;
            m_hitTestCellValuePresenterClicked = Infragistics.Windows.Utilities.GetAncestorFromType(e.OriginalSource as System.Windows.DependencyObject, typeof(Infragistics.Windows.DataPresenter.CellValuePresenter), false) as Infragistics.Windows.DataPresenter.CellValuePresenter;
            // The point is taken relative to the sender, which is the grid, so it matches the
            // grid-rooted hit test.
            System.Windows.Media.VisualTreeHelper.HitTest(_grid, new System.Windows.Media.HitTestFilterCallback(HitTestFilterFunc), new System.Windows.Media.HitTestResultCallback(HitTestResultFunc), new System.Windows.Media.PointHitTestParameters(e.GetPosition(sender as System.Windows.UIElement)));
            if (m_hitTestDataRecordPresenterClicked != null) {
                Infragistics.Windows.DataPresenter.DataRecord dr = m_hitTestDataRecordPresenterClicked.Record as Infragistics.Windows.DataPresenter.DataRecord;
                if (dr != null) {
                    m_pbHitTestClicked = dr.DataItem as ParallelBlockGrid.Model.ParallelBlock;
                    if (m_pbHitTestClicked != null) {
                        // Is the mouse click on a cell value presenter?
                        if (m_hitTestCellValuePresenterClicked != null) {
                            if (m_hitTestCellValuePresenterClicked.IsInEditMode) {
                                _ = m_hitTestCellValuePresenterClicked.EndEditMode(true, false);
                            } else if (!m_hitTestCellValuePresenterClicked.IsSelected && !dr.IsSelected) {
                                _grid.SelectedItems.Fields.Clear();
                                _grid.SelectedItems.Records.Clear();
                                _grid.SelectedItems.Cells.Clear();
                                _grid.SelectedItems.Records.Add(dr);
                                ViewModel.ActiveRecord = m_pbHitTestClicked;
                            }
                        } else if (!_grid.SelectedItems.Records.Contains(dr)) {
                            _grid.SelectedItems.Fields.Clear();
                            _grid.SelectedItems.Records.Clear();
                            _grid.SelectedItems.Cells.Clear();
                            _grid.SelectedItems.Records.Add(dr);
                            ViewModel.ActiveRecord = m_pbHitTestClicked;
                        }
                    }
                }
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }

    /// <summary>
    /// Sends the selected blocks' Tag values to the view model, sorted so that order does not
    /// matter. Selecting blocks tagged 5 and 2 gives [2, 5], and if the last list sent was also [2,
    /// 5], SetSelection is not called. Selected cells alone add nothing, because only selected
    /// records are read.
    /// </summary>
    private void m_grid_SelectedItemsChanged(object sender, Infragistics.Windows.DataPresenter.Events.SelectedItemsChangedEventArgs e) {
        System.Collections.Generic.List<int> selectedPBs = new System.Collections.Generic.List<int>();
        ParallelBlockGrid.Model.ParallelBlock pb = null;
        var fDifferent = true;
        try {
            foreach (Infragistics.Windows.DataPresenter.Record rec in _grid.SelectedItems.Records) {
                if (rec is Infragistics.Windows.DataPresenter.DataRecord) {
                    pb = (rec as Infragistics.Windows.DataPresenter.DataRecord).DataItem as ParallelBlockGrid.Model.ParallelBlock;
                    if (pb != null) {
                        selectedPBs.Add(pb.Tag);
                    }
                }
            }
            selectedPBs.Sort();
            if (selectedPBs.Count == m_listSelectedPBs.Count) {
                fDifferent = false;
                for (int i = 0; i < selectedPBs.Count; i++) {
                    if (selectedPBs[i] != m_listSelectedPBs[i]) {
                        fDifferent = true;
                        break;
                    }
                }
            }
            if (fDifferent) {
                m_listSelectedPBs = selectedPBs;
                ViewModel.SetSelection(selectedPBs);
            }
        } catch (System.Exception exc) {
            System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
            _ = System.Windows.MessageBox.Show(exc.Message, ParallelBlockGridCtrl.ProductName);
        }
    }
}
}

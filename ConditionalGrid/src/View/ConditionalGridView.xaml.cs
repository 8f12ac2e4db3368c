/*
 * Code-behind for a WPF user control that shows conditional elements in an Infragistics
 * XamDataGrid and connects that grid to a ConditionalGridViewModel held in DataContext.
 * SetViewModel has to run before the other members are used. It binds column titles and visibility
 * to view-model properties, fills the combo item providers, subscribes to profile updates and
 * restores the saved grid layout. Host edit commands arrive through On... methods, and each is
 * paired with an OnUpdate... check that decides whether the command is enabled; several
 * context-menu items route back to these or post commands to the host. Grid selection is mirrored
 * into the view model as sorted element tags, and sorting, grouping or moving columns saves the
 * layout back as customization XML.
 */
using ConditionalGrid.Model;
using ConditionalGrid.ViewModels;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using OBBEBEX.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;


namespace ConditionalGrid.View {
    
    
    /// <summary>
    /// ConditionalGridView
    /// </summary>
    public partial class ConditionalGridView : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// Name of the grid's own clipboard format. OnUpdateEditPaste enables Paste whenever the
        /// clipboard holds data in this format.
        /// </summary>
        public const string kstrXamDataGridClipboardFormat = "Infragistics.Windows.DataPresenter.Clip";

        /// <summary>
        /// At most one find window exists at a time. The closing flag is set by both close paths,
        /// so a window that is in the middle of closing is never reused by OnEditSearch.
        /// </summary>
        protected FindWindow m_winFind;
        protected bool m_bFindWindowClosing;
        protected CellValuePresenter m_cellLastClicked;
        /// <summary>
        /// Filled by the right-click hit test and then read within the same handler. They are reset
        /// at the start of every right-click.
        /// </summary>
        private DataRecordPresenter m_hitTestDataRecordPresenterClicked;
        private CellValuePresenter m_hitTestCellValuePresenterClicked;
        private ConditionalElement m_ceHitTestClicked;
        /// <summary>
        /// Refers to the same grid as m_grid; it is assigned in the constructor. The copy, cut and
        /// paste members go through this field.
        /// </summary>
        private XamDataGrid _dataPresenter;
        
        /// <summary>
        /// Reading returns DataContext cast to the view-model type, so it is null when the context
        /// holds anything else. Setting goes through SetViewModel, which also rebuilds bindings and
        /// combo contents.
        /// </summary>
        public ConditionalGridViewModel ViewModel {
            get {
                return DataContext as ConditionalGridViewModel;
            }
            set {
                SetViewModel(value);
            }
        }

        /// <summary>
        /// Returns the same object as ViewModel. The property-sheet and tree-selection calls are
        /// made through this name.
        /// </summary>
        public ConditionalGridViewModel OwnerCollection {
            get {
                return DataContext as ConditionalGridViewModel;
            }
        }

        protected string m_strUserCustomizationPath = "";
        /// <summary>
        /// Sorted tags of the elements last reported to the view model. m_grid_SelectedItemsChanged
        /// compares against this list so that it only reports real changes.
        /// </summary>
        private List<int> m_listSelectedCEs = new List<int>();

        /// <summary>
        /// A class handler registered once for every XamCheckEditor. It fires for check editors in
        /// any grid, not only in this control.
        /// </summary>
        static ConditionalGridView() {
            EventManager.RegisterClassHandler(typeof(XamCheckEditor), ValueEditor.ValueChangedEvent, new RoutedPropertyChangedEventHandler<object>(OnCheckBoxValueChanged));
        }

        /// <summary>
        /// Moving a field, sorting and grouping each save the user customizations. Right-click and
        /// selection changes feed the hit-test and selection-sync logic below.
        /// </summary>
        public ConditionalGridView() {
            InitializeComponent();
            Loaded += new RoutedEventHandler(ConditionalGridView_Loaded);
            _dataPresenter = m_grid;
            m_grid.Grouped += new EventHandler<GroupedEventArgs>(m_grid_Grouped);
            m_grid.Sorted += new EventHandler<SortedEventArgs>(m_grid_Sorted);
            m_grid.FieldPositionChanged += new EventHandler<FieldPositionChangedEventArgs>(m_grid_FieldPositionChanged);
            m_grid.PreviewMouseRightButtonDown += new MouseButtonEventHandler(m_grid_PreviewMouseRightButtonDown);
            m_grid.SelectedItemsChanged += new EventHandler<SelectedItemsChangedEventArgs>(m_grid_SelectedItemsChanged);
        }

        private void ConditionalGridView_Loaded(object sender, RoutedEventArgs e) {
        }

        /// <summary>
        /// Expects a non-null view model, since the combo fills read from it directly. DataContext
        /// is assigned before the bindings are prepared because PrepareColumnTitleBinding and
        /// PrepareColumnVisibilityBinding use ViewModel as their binding source.
        /// </summary>
        protected void SetViewModel(ConditionalGridViewModel viewModel) {
            ConditionalGridViewModel viewModelOld = null;
            // Clears the remembered selection, so the first selection change after a model swap is
            // always reported to the new model.
            m_listSelectedCEs = new List<int>();
            viewModelOld = DataContext as ConditionalGridViewModel;
            // The handler is removed from the old model before being added to the new one, so an
            // old model no longer updates this view's combo. Removing a freshly created delegate
            // works because delegates compare equal by target and method.
            if (viewModelOld != null) {
                viewModelOld.MaintenanceProfileCollectionUpdated -= new EventHandler(viewModel_MaintenanceProfileCollectionUpdated);
            }
            DataContext = viewModel;
            m_strUserCustomizationPath = FileUtils.GetApplicationCurrentUserDataDir(true) + "ScheduledGridUserCustomizations.xml";
            PrepareColumnTitleBinding("RepairParam1", "RepairParam1Type");
            PrepareColumnTitleBinding("RepairParam2", "RepairParam2Type");
            PrepareColumnTitleBinding("RepairParam3", "RepairParam3Type");
            // For the eTrail application family the probability column is removed from the layout.
            // The field is then set to null so that later calls skip the removal.
            if (ConditionalGridCtrl.AppFamilyIDCodes.eTrail == ConditionalGridCtrl.AppFamilyCode && _fldProbabilityOfOccurrence != null) {
                m_grid.FieldLayouts[0].Fields.Remove(_fldProbabilityOfOccurrence);
                _fldProbabilityOfOccurrence = null;
            }
            PrepareColumnVisibilityBinding("RepairParam1CDFString", "DisplayRepairCDFField");
            ComboBoxItemsProvider provider = m_grid.Resources["cbipRepairDistributions"] as ComboBoxItemsProvider;
            bool bHasDisabledItems;
            if (provider != null) {
                provider.Items.Clear();
                foreach (string strRepairType in viewModel.RepairTypes) {
                    provider.Items.Add(new ComboBoxDataItem(strRepairType, strRepairType));
                }
            }
            provider = m_grid.Resources["cbipEffectTypes"] as ComboBoxItemsProvider;
            if (provider != null) {
                provider.Items.Clear();
                foreach (string strEffectType in viewModel.EffectTypes) {
                    provider.Items.Add(new ComboBoxDataItem(strEffectType, strEffectType));
                }
            }
            viewModel.MaintenanceProfileCollectionUpdated += new EventHandler(viewModel_MaintenanceProfileCollectionUpdated);
            UpdateComboWithMaintenanceProfileCollection();
            UpdateComboWithDistributionTableCollection();
            UpdateComboWithCategories();
            bHasDisabledItems = ViewModel.HasModelAnyDisabledItems;
            // The effectively-disabled column is visible only when the model reports at least one
            // disabled item; otherwise it is collapsed.
            m_fldEffectivelyDisabled.Visibility = bHasDisabledItems ? Visibility.Visible : Visibility.Collapsed;
            LoadUserCustomizations();
        }

        /// <summary>
        /// Ends editing and accepts the value as soon as a check box changes. This way a toggle
        /// reaches the data item without the user having to leave the cell.
        /// </summary>
        protected static void OnCheckBoxValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            try {
                if (sender is XamCheckEditor) {
                    (sender as ValueEditor).EndEditMode(true, true);
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        public void OnActivateView() {
        }

        /// <summary>
        /// Commits a pending cell edit when the view is deactivated, so a typed value is not left
        /// unapplied in the editor.
        /// </summary>
        public void OnDeactivateView() {
            try {
                if (m_grid.ActiveCell != null && m_grid.ActiveCell.IsInEditMode) {
                    m_grid.ActiveCell.EndEditMode();
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Binds the label of column strField to the view-model property strDataName; for example,
        /// the RepairParam1 header follows RepairParam1Type. Any earlier binding is cleared first,
        /// so repeated SetViewModel calls rebind to the current model. The null check skips columns
        /// that the layout does not hold.
        /// </summary>
        protected void PrepareColumnTitleBinding(string strField, string strDataName) {
            Field field = m_grid.FieldLayouts[0].Fields[strField];
            if (field != null) {
                DependencyProperty property = FieldItem.LabelProperty;
                if (BindingOperations.IsDataBound(field, property)) {
                    BindingOperations.ClearBinding(field, property);
                }
                Binding binding = new Binding(strDataName);
                binding.Source = ViewModel;
                BindingOperations.SetBinding(field, property, binding);
            }
        }

        /// <summary>
        /// Works like PrepareColumnTitleBinding, but binds the column's Visibility instead of its
        /// label. The RepairParam1CDFString column uses it to follow DisplayRepairCDFField.
        /// </summary>
        protected void PrepareColumnVisibilityBinding(string strField, string strDataName) {
            Field field = m_grid.FieldLayouts[0].Fields[strField];
            if (field != null) {
                DependencyProperty property = FieldItem.VisibilityProperty;
                if (BindingOperations.IsDataBound(field, property)) {
                    BindingOperations.ClearBinding(field, property);
                }
                Binding binding = new Binding(strDataName);
                binding.Source = ViewModel;
                BindingOperations.SetBinding(field, property, binding);
            }
        }

        /// <summary>
        /// Rebuilds the profile combo list from MaintenanceProfilesForGrid, using each string as
        /// both the value and the display text. It does nothing when the resource provider is
        /// absent. It also runs each time the model raises MaintenanceProfileCollectionUpdated.
        /// </summary>
        protected void UpdateComboWithMaintenanceProfileCollection() {
            ConditionalGridViewModel viewModel = DataContext as ConditionalGridViewModel;
            ComboBoxItemsProvider provider = m_grid.Resources["cbipMaintenanceProfiles"] as ComboBoxItemsProvider;
            if (provider != null) {
                provider.Items.Clear();
                foreach (string strProfile in viewModel.MaintenanceProfilesForGrid) {
                    provider.Items.Add(new ComboBoxDataItem(strProfile, strProfile));
                }
            }
        }

        /// <summary>
        /// Rebuilds the repair distribution table combo list from RepairDistributionTablesForGrid
        /// in the same clear-and-refill way.
        /// </summary>
        protected void UpdateComboWithDistributionTableCollection() {
            ConditionalGridViewModel viewModel = DataContext as ConditionalGridViewModel;
            ComboBoxItemsProvider provider = m_grid.Resources["cbipCDFTables"] as ComboBoxItemsProvider;
            if (provider != null) {
                provider.Items.Clear();
                foreach (string strTable in viewModel.RepairDistributionTablesForGrid) {
                    provider.Items.Add(new ComboBoxDataItem(strTable, strTable));
                }
            }
        }

        private void viewModel_MaintenanceProfileCollectionUpdated(object sender, EventArgs e) {
            UpdateComboWithMaintenanceProfileCollection();
        }

        /// <summary>
        /// Rebuilds the category combo list from CategoriesForGrid in the same clear-and-refill
        /// way.
        /// </summary>
        protected void UpdateComboWithCategories() {
            ConditionalGridViewModel viewModel = DataContext as ConditionalGridViewModel;
            ComboBoxItemsProvider provider = m_grid.Resources["cbipCategories"] as ComboBoxItemsProvider;
            if (provider != null) {
                provider.Items.Clear();
                foreach (string strCategory in viewModel.CategoriesForGrid) {
                    provider.Items.Add(new ComboBoxDataItem(strCategory, strCategory));
                }
            }
        }

        /// <summary>
        /// While a cell is being edited, only that editor's text goes to the clipboard, as plain
        /// text. Otherwise the grid's Copy command copies the selection. The finally block resets
        /// the wait cursor, including after the early return.
        /// </summary>
        public void OnEditCopy() {
            try {
                Cursor = Cursors.Wait;
                Cell cellActive = _dataPresenter.ActiveCell;
                if (cellActive != null && cellActive.IsInEditMode) {
                    Clipboard.SetText(UtilsGrid.GetEditorForCell(cellActive).Text);
                    return;
                }
                _dataPresenter.ExecuteCommand(DataPresenterCommands.Copy);
            } finally {
                Cursor = null;
            }
        }

        /// <summary>
        /// A cell in edit mode always enables Copy, because OnEditCopy then copies the editor's
        /// text instead of running the grid command.
        /// </summary>
        public bool OnUpdateEditCopy() {
            Cell cellActive = _dataPresenter.ActiveCell;
            if (cellActive != null && cellActive.IsInEditMode) {
                return true;
            }
            return DataPresenterCommands.Copy.CanExecute(null, _dataPresenter);
        }

        public void OnEditCut() {
            try {
                Cursor = Cursors.Wait;
                _dataPresenter.ExecuteCommand(DataPresenterCommands.Cut);
            } finally {
                Cursor = null;
            }
        }

        /// <summary>
        /// Like OnUpdateEditCopy: an editing cell enables Cut, and otherwise the grid's Cut command
        /// decides.
        /// </summary>
        public bool OnUpdateEditCut() {
            Cell cellActive = _dataPresenter.ActiveCell;
            if (cellActive != null && cellActive.IsInEditMode) {
                return true;
            }
            return DataPresenterCommands.Cut.CanExecute(null, _dataPresenter);
        }

        /// <summary>
        /// Behaviour inside an editing cell depends on the clipboard text. Text with a line break
        /// ends the edit and goes through the grid's Paste command, so it can fill several cells.
        /// Single-line text replaces the selection in a text editor, or the whole text in any other
        /// editor. Without an editing cell, the grid command pastes.
        /// </summary>
        public virtual void OnEditPaste() {
            try {
                Cursor = Cursors.Wait;
                Cell cellActive = _dataPresenter.ActiveCell;
                if (cellActive != null && cellActive.IsInEditMode) {
                    ValueEditor editor = UtilsGrid.GetEditorForCell(cellActive);
                    if (editor == null) {
                        return;
                    }
                    if (!Clipboard.ContainsText()) {
                        return;
                    }
                    string strText = Clipboard.GetText();
                    if (strText.Contains(Environment.NewLine)) {
                        editor.EndEditMode(true, true);
                        _dataPresenter.ExecuteCommand(DataPresenterCommands.Paste);
                        return;
                    }
                    if (editor is XamTextEditor) {
                        (editor as XamTextEditor).SelectedText = strText;
                        return;
                    }
                    editor.Text = strText;
                    return;
                }
                _dataPresenter.ExecuteCommand(DataPresenterCommands.Paste);
            } finally {
                Cursor = null;
            }
        }

        /// <summary>
        /// The checks run in priority order. The two custom element formats enable Paste only when
        /// the model allows adding an activity or a single element can be resolved. The grid's own
        /// format always enables it. Otherwise, an editing cell or the grid's Paste command
        /// decides.
        /// </summary>
        public bool OnUpdateEditPaste() {
            bool bEnable = false;
            if (Clipboard.ContainsData("CYLATRO GUI Clip Format V2.07") || Clipboard.ContainsData("CYLATRO XML Clip Format V1")) {
                if (ViewModel.AllowAddActivityOnViewedItem || GetSelectedConditionalElement() != null) {
                    bEnable = true;
                }
            } else if (Clipboard.ContainsData(kstrXamDataGridClipboardFormat)) {
                bEnable = true;
            } else {
                Cell cellActive = _dataPresenter.ActiveCell;
                if (cellActive != null && cellActive.IsInEditMode) {
                    return true;
                }
                bEnable = DataPresenterCommands.Paste.CanExecute(null, _dataPresenter);
            }
            return bEnable;
        }

        /// <summary>
        /// The confirmation text counts the selected records. With 3 records it reads "the selected
        /// 3 conditionals"; with 1, or 0, it reads "the selected conditional" and shows no number.
        /// Elements are gathered into a list first, so the deletions do not change the selection
        /// collection while it is being walked.
        /// </summary>
        protected void DeleteSelectedRows() {
            List<ConditionalElement> listToDelete = new List<ConditionalElement>();
            ConditionalElement ce = null;
            int nCount = 0;
            string strMessage = "";
            string strCount = "";
            string strPlural = "";
            try {
                nCount = m_grid.SelectedItems.Records.Count;
                if (nCount > 1) {
                    strCount = " " + nCount.ToString();
                    strPlural = "s";
                } else {
                    strPlural = "";
                }
                strMessage = string.Format("Are you sure that you want to delete the selected{0} conditional{1} (this operation cannot be undone) ?", strCount, strPlural);
                if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(strMessage, "Delete Selected Activities", System.Windows.Forms.MessageBoxButtons.YesNo)) {
                    foreach (Record record in m_grid.SelectedItems.Records) {
                        ce = ((DataRecord)record).DataItem as ConditionalElement;
                        if (ce != null) {
                            listToDelete.Add(ce);
                        }
                    }
                    foreach (ConditionalElement ceToDelete in listToDelete) {
                        ViewModel.DeleteConditionalElement(ceToDelete);
                    }
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Selected records are deleted as whole rows. With no record selected, a Delete keystroke
        /// is sent to the focused control, which for example clears text in an editing cell.
        /// </summary>
        public void OnEditClear() {
            if (m_grid.SelectedItems.Records.Count > 0) {
                DeleteSelectedRows();
                return;
            }
            System.Windows.Forms.SendKeys.SendWait("{DEL}");
        }

        public bool OnUpdateEditClear() {
            return true;
        }

        /// <summary>
        /// Adds every record in the grid's top-level Records collection to the record selection.
        /// </summary>
        public void OnEditSelectAllConditionals() {
            try {
                Cursor = Cursors.Wait;
                m_grid.SelectedItems.Records.AddRange(m_grid.Records.ToArray());
            } finally {
                Cursor = null;
            }
        }

        public bool OnUpdateEditSelectAllConditionals() {
            return true;
        }

        /// <summary>
        /// Only data records contribute cells. The cell selection is cleared before the new range
        /// is added, so earlier selected cells do not linger.
        /// </summary>
        public void OnEditSelectAllCells() {
            List<Cell> listCells = new List<Cell>();
            try {
                Cursor = Cursors.Wait;
                foreach (Record record in m_grid.Records) {
                    if (record is DataRecord) {
                        DataRecord dataRecord = record as DataRecord;
                        if (dataRecord != null) {
                            listCells.AddRange(dataRecord.Cells.ToArray());
                        }
                    }
                }
                m_grid.SelectedItems.Cells.Clear();
                m_grid.SelectedItems.Cells.AddRange(listCells.ToArray());
            } finally {
                Cursor = null;
            }
        }

        public bool OnUpdateEditSelectAllCells() {
            return true;
        }

        public void OnEditUndo() {
            m_grid.ExecuteCommand(DataPresenterCommands.Undo);
        }

        public bool OnUpdateEditUndo() {
            return DataPresenterCommands.Undo.CanExecute(null, m_grid);
        }

        public void OnEditRedo() {
            m_grid.ExecuteCommand(DataPresenterCommands.Redo);
        }

        public bool OnUpdateEditRedo() {
            return DataPresenterCommands.Redo.CanExecute(null, m_grid);
        }

        /// <summary>
        /// Moves to the next cell in tab order; OnPrevPane below moves back the same way.
        /// </summary>
        public void OnNextPane() {
            m_grid.ExecuteCommand(DataPresenterCommands.CellNextByTab);
        }

        public void OnPrevPane() {
            m_grid.ExecuteCommand(DataPresenterCommands.CellPreviousByTab);
        }

        /// <summary>
        /// An open find window that is not closing is shown and activated again instead of creating
        /// a second one. Both close paths set the closing flag and clear the field, and the
        /// RequestClose handler sets the flag before calling Close, so the Closing handler then
        /// runs as well.
        /// </summary>
        public void OnEditSearch() {
            try {
                if (m_winFind != null && !m_bFindWindowClosing) {
                    m_winFind.Visibility = Visibility.Visible;
                    m_winFind.Activate();
                } else {
                    m_bFindWindowClosing = false;
                    m_winFind = new FindWindow();
                    m_winFind.Closing += new System.ComponentModel.CancelEventHandler((object s, System.ComponentModel.CancelEventArgs args) => {
                        m_bFindWindowClosing = true;
                        m_winFind = null;
                    });
                    FindWindowViewModel findViewModel = new FindWindowViewModel();
                    findViewModel.RequestClose += new EventHandler((object s, EventArgs args) => {
                        m_bFindWindowClosing = true;
                        m_winFind.Close();
                        m_winFind = null;
                    });
                    findViewModel.FindNextRequest += new EventHandler(FindNextRequest);
                    m_winFind.DataContext = findViewModel;
                    // The find window is owned by the host's native window handle and centred over
                    // that window when its rectangle can be read. Example: an owner 800 by 600
                    // units wide and a find window 400 by 200 give offsets of 200 and 200 from the
                    // owner's top-left corner.
                    IntPtr hwndOwner = ViewModel.Win32Hwnd;
                    WindowInteropHelper helper = new WindowInteropHelper(m_winFind);
                    helper.Owner = hwndOwner;
                    Win32.RECT rectOwner;
                    rectOwner = default(Win32.RECT);
                    if (Win32.GetWindowRect(new HandleRef(this, hwndOwner), out rectOwner)) {
                        m_winFind.WindowStartupLocation = WindowStartupLocation.Manual;
                        // The rectangle is in device pixels; convert it to device-independent units first.
                        Matrix mtxFromDevice = PresentationSource.FromVisual(this)?.CompositionTarget?.TransformFromDevice ?? Matrix.Identity;
                        Point ptTopLeft = mtxFromDevice.Transform(new Point(rectOwner.Left, rectOwner.Top));
                        Point ptBottomRight = mtxFromDevice.Transform(new Point(rectOwner.Right, rectOwner.Bottom));
                        int nOffsetX = ((int)(ptBottomRight.X - ptTopLeft.X) - (int)m_winFind.Width) / 2;
                        int nOffsetY = ((int)(ptBottomRight.Y - ptTopLeft.Y) - (int)m_winFind.Height) / 2;
                        m_winFind.Left = ptTopLeft.X + nOffsetX;
                        m_winFind.Top = ptTopLeft.Y + nOffsetY;
                    }
                    m_winFind.Show();
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Starts from the cell after the active cell and walks forward with UtilsGrid.GetNextCell
        /// until a match is found or it returns null. Cells in hidden fields are skipped unless
        /// SearchHiddenFields is set. A match is made active, becomes the only selected item and
        /// enters edit mode.
        /// </summary>
        public void FindNextRequest(object sender, EventArgs e) {
            FindWindowViewModel findViewModel = sender as FindWindowViewModel;
            Cell cellNext = null;
            Cell cellCurrent = null;
            string strSearchText = "";
            string strSearchTextUpper = "";
            bool bMatchCase = false;
            bool bMatchEntireCellContents = false;
            bool bSearchHiddenFields = false;
            bool bFound = false;
            string strCellText = "";
            try {
                Cursor = Cursors.Wait;
                if (findViewModel != null) {
                    strSearchText = findViewModel.SearchText;
                    bMatchCase = findViewModel.MatchCase;
                    bMatchEntireCellContents = findViewModel.MatchEntireCellContents;
                    bSearchHiddenFields = findViewModel.SearchHiddenFields;
                    strSearchTextUpper = strSearchText.ToUpper();
                    cellCurrent = m_grid.ActiveCell;
                    // cellCurrent moves forward on each pass. After the loop, cellNext is either
                    // the matching cell or null.
                    while (!bFound && (cellNext = UtilsGrid.GetNextCell(m_grid, cellCurrent)) != null) {
                        cellCurrent = cellNext;
                        if (bSearchHiddenFields || cellNext.Field == null || cellNext.Field.Visibility == Visibility.Visible) {
                            strCellText = "";
                            // The cell text is the presenter's value, replaced by the text
                            // editor's DisplayText when there is one, so the search matches what
                            // is on screen. When the cell has no presenter, the raw cell value is
                            // used.
                            CellValuePresenter cvp = CellValuePresenter.FromCell(cellNext);
                            if (cvp != null) {
                                if (cvp.Value != null) {
                                    strCellText = cvp.Value.ToString();
                                }
                                XamTextEditor textEditor = cvp.Editor as XamTextEditor;
                                if (textEditor != null) {
                                    strCellText = textEditor.DisplayText;
                                }
                            } else if (cellNext.Value != null) {
                                strCellText = cellNext.Value.ToString();
                            }
                            // Example with the search "pump" and the cell text "Pump A": the
                            // substring mode without case matching finds it, the case-sensitive
                            // substring mode does not, and matching the entire cell contents fails
                            // in either case.
                            if (!bMatchEntireCellContents) {
                                if (!bMatchCase) {
                                    bFound = strCellText.ToUpper().Contains(strSearchTextUpper);
                                } else {
                                    bFound = strCellText.Contains(strSearchText);
                                }
                            } else {
                                bFound = string.Compare(strCellText, strSearchText, !bMatchCase) == 0;
                            }
                        }
                    }
                    if (bFound && cellNext != null) {
                        // A match in a hidden field is only possible with SearchHiddenFields set.
                        // That field is made visible so the cell can be activated and edited.
                        if (bSearchHiddenFields && cellNext.Field != null && cellNext.Field.Visibility != Visibility.Visible) {
                            cellNext.Field.Visibility = Visibility.Visible;
                        }
                        m_grid.ActiveCell = cellNext;
                        m_grid.SelectedItems.Fields.Clear();
                        m_grid.SelectedItems.Records.Clear();
                        m_grid.SelectedItems.Cells.Clear();
                        m_grid.SelectedItems.Cells.Add(cellNext);
                        m_grid.ExecuteCommand(DataPresenterCommands.StartEditMode);
                    } else {
                        // The wait cursor is cleared before the message box, so the dialog does
                        // not appear under a busy cursor.
                        Cursor = null;
                        MessageBox.Show("No match found!");
                    }
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            } finally {
                Cursor = null;
            }
        }

        private void m_grid_CellActivated(object sender, CellActivatedEventArgs e) {
        }

        /// <summary>
        /// Double-clicking a record selector opens the full properties of that row's element.
        /// </summary>
        private void RecordSelector_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            RecordSelector selector = sender as RecordSelector;
            if (selector != null && selector.Record != null) {
                DataRecord dataRecord = selector.Record as DataRecord;
                if (dataRecord != null) {
                    ConditionalElement ce = dataRecord.DataItem as ConditionalElement;
                    if (ce != null) {
                        OwnerCollection.ShowProperties(ce, "");
                    }
                }
            }
        }

        /// <summary>
        /// Remembers the presenter pressed last. Leaving Handled false lets the grid go on
        /// processing the click.
        /// </summary>
        private void CVP_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            CellValuePresenter cvp = sender as CellValuePresenter;
            if (cvp != null) {
                m_cellLastClicked = cvp;
                e.Handled = false;
            }
        }

        /// <summary>
        /// Blocks the UI thread for 200 ms and then checks at idle priority whether the button was
        /// already released, which tells a quick click from a press-and-drag. After a click, the
        /// cell enters edit mode, and a check box flips its value: false or null becomes true, true
        /// becomes false.
        /// </summary>
        private void CVP_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            System.Threading.Thread.Sleep(200);
            Dispatcher.BeginInvoke(new Action(() => {
                if (e.MouseDevice.LeftButton == MouseButtonState.Released) {
                    CellValuePresenter cvp = sender as CellValuePresenter;
                    (sender as CellValuePresenter).StartEditMode();
                    if (cvp.Editor is XamCheckEditor) {
                        bool bValue = cvp.Value != null && (bool)cvp.Value;
                        bValue = !bValue;
                        cvp.Value = bValue;
                    }
                }
            }), DispatcherPriority.SystemIdle, null);
        }

        /// <summary>
        /// Left, Right, Tab and Control combinations pass through untouched, as does a Left Shift
        /// press while only Shift is held. Up and Down commit the edit, move one cell and restart
        /// editing there. Any other key starts editing first, so that the keystroke reaches the
        /// editor.
        /// </summary>
        private void CVP_PreviewKeyDown(object sender, KeyEventArgs e) {
            e.Handled = false;
            if (e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Tab && Keyboard.Modifiers != ModifierKeys.Control) {
                if (Keyboard.Modifiers != ModifierKeys.Shift || e.Key != Key.LeftShift) {
                    CellValuePresenter cvp = sender as CellValuePresenter;
                    if (cvp != null) {
                        if (e.Key == Key.Up || e.Key == Key.Down) {
                            cvp.EndEditMode(true, true);
                            e.Handled = true;
                            if (e.Key == Key.Up) {
                                m_grid.ExecuteCommand(DataPresenterCommands.CellAbove);
                            } else {
                                m_grid.ExecuteCommand(DataPresenterCommands.CellBelow);
                            }
                            m_grid.ExecuteCommand(DataPresenterCommands.StartEditMode);
                            return;
                        }
                        if (!cvp.IsInEditMode) {
                            cvp.StartEditMode();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forgets the remembered presenter once the button is released over that same cell.
        /// </summary>
        private void CVP_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
            CellValuePresenter cvp = sender as CellValuePresenter;
            if (cvp != null && cvp == m_cellLastClicked) {
                m_cellLastClicked = null;
            }
        }

        /// <summary>
        /// Right-clicking a column header makes that field the only selected field.
        /// </summary>
        private void FieldLabel_MouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            LabelPresenter label = sender as LabelPresenter;
            if (label != null) {
                m_grid.SelectedItems.Fields.Clear();
                m_grid.SelectedItems.Fields.Add(label.Field);
            }
        }

        /// <summary>
        /// The field chooser lists fields in the same order as the field layout.
        /// </summary>
        private void m_grid_FieldChooserOpening(object sender, FieldChooserOpeningEventArgs e) {
            e.FieldChooser.FieldDisplayOrder = FieldChooserDisplayOrder.SameAsFieldLayout;
        }

        /// <summary>
        /// Recomputes the state of every menu item each time the menu opens. The copy header is
        /// pluralised from two selected records on: "Copy Selected Elements". "Select on tree"
        /// appears only when an element resolves and the model does not allow adding an activity.
        /// The properties item and its separator appear whenever an element resolves.
        /// </summary>
        private void m_grid_ContextMenuOpening(object sender, ContextMenuEventArgs e) {
            ConditionalElement ce = null;
            try {
                ce = GetSelectedConditionalElement();
                if (m_grid.SelectedItems.Records.Count > 0) {
                    string strHeader = "Copy Selected Element";
                    if (m_grid.SelectedItems.Records.Count > 1) {
                        strHeader += "s";
                    }
                    m_miCopySelectedElements.Header = strHeader;
                    m_miCopySelectedElements.IsEnabled = true;
                } else {
                    m_miCopySelectedElements.IsEnabled = false;
                }
                m_miCopySelectedCells.IsEnabled = m_grid.SelectedItems.Cells.Count > 0;
                m_miPaste.IsEnabled = OnUpdateEditPaste();
                m_miPaste.Header = "Paste";
                m_miFind.IsEnabled = true;
                m_miReplaceAllWithFirstEntry.IsEnabled = OnUpdateReplaceAllWithFirstEntry();
                m_miSelectAllConditionals.IsEnabled = OnUpdateEditSelectAllConditionals();
                m_miDeleteSelectedConditionals.IsEnabled = m_grid.SelectedItems.Records.Count > 0;
                if (ce != null && !ViewModel.AllowAddActivityOnViewedItem) {
                    m_miSelectElementOnTree.Visibility = Visibility.Visible;
                    m_miSelectElementOnTree.Header = string.Format("Select conditional '{0}' on tree", ce.Description);
                } else {
                    m_miSelectElementOnTree.Visibility = Visibility.Collapsed;
                }
                if (ce != null) {
                    m_miEditInSyvenorProperties.Visibility = Visibility.Visible;
                    m_miPropertiesSeparator.Visibility = Visibility.Visible;
                    m_miEditInSyvenorProperties.Header = string.Format("Full Properties '{0}'...", ce.Description);
                } else {
                    m_miEditInSyvenorProperties.Visibility = Visibility.Collapsed;
                    m_miPropertiesSeparator.Visibility = Visibility.Collapsed;
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Copying whole elements is posted to the host as its copy command instead of being done
        /// by the grid.
        /// </summary>
        private void m_miCopySelectedElements_Click(object sender, RoutedEventArgs e) {
            try {
                if (m_grid.SelectedItems.Records.Count > 0) {
                    ViewModel.PostCommandToCommandSource(ConditionalGridCtrl.ID_EDIT_COPY);
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        private void m_miCopySelectedCells_Click(object sender, RoutedEventArgs e) {
            try {
                OnEditCopy();
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Clipboard data in either custom element format is pasted by the host through its paste
        /// command. Anything else goes through OnEditPaste.
        /// </summary>
        private void m_miPaste_Click(object sender, RoutedEventArgs e) {
            try {
                if (Clipboard.ContainsData("CYLATRO GUI Clip Format V2.07") || Clipboard.ContainsData("CYLATRO XML Clip Format V1")) {
                    ViewModel.PostCommandToCommandSource(ConditionalGridCtrl.ID_EDIT_PASTE);
                } else {
                    OnEditPaste();
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        private void m_miAddActivity_Click(object sender, RoutedEventArgs e) {
        }

        private void m_miAddElement_Click(object sender, RoutedEventArgs e) {
        }

        private void m_miFind_Click(object sender, RoutedEventArgs e) {
            OnEditSearch();
        }

        private void m_miSelectAllConditionals_Click(object sender, RoutedEventArgs e) {
            OnEditSelectAllConditionals();
        }

        private void m_miSelectAllCells_Click(object sender, RoutedEventArgs e) {
            OnEditSelectAllCells();
        }

        private void m_miDeleteSelectedConditionals_Click(object sender, RoutedEventArgs e) {
            OnEditClear();
        }

        /// <summary>
        /// Enabled only for two or more selected cells that all lie in one field, with record
        /// indexes rising strictly in selection order. Example: cells of one field at records 2, 5
        /// and 7 enable it; records 5 then 2, or two different fields, disable it. The start value
        /// of -1 lets the first cell pass.
        /// </summary>
        protected bool OnUpdateReplaceAllWithFirstEntry() {
            int nFieldIndex = -1;
            int nRecordIndex = -1;
            bool bEnable = true;
            try {
                if (m_grid.SelectedItems.Cells.Count < 2) {
                    bEnable = false;
                }
                foreach (Cell cell in m_grid.SelectedItems.Cells) {
                    if (nFieldIndex == -1) {
                        nFieldIndex = cell.Field.Index;
                    }
                    if (nFieldIndex != cell.Field.Index) {
                        bEnable = false;
                        break;
                    }
                    if (nRecordIndex >= cell.Record.Index) {
                        bEnable = false;
                        break;
                    }
                    nRecordIndex = cell.Record.Index;
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
            return bEnable;
        }

        /// <summary>
        /// The selection handler is detached while values change and re-attached in finally, even
        /// after an error, so that writing the cells does not trigger selection syncing. The first
        /// selected cell's value is copied into every later cell in selection order.
        /// </summary>
        protected void OnReplaceAllWithFirstEntry() {
            object firstValue = null;
            List<Cell> listCells = new List<Cell>();
            try {
                m_grid.SelectedItemsChanged -= new EventHandler<SelectedItemsChangedEventArgs>(m_grid_SelectedItemsChanged);
                if (m_grid.SelectedItems.Cells.Count >= 2) {
                    Cursor = Cursors.Wait;
                    foreach (Cell cell in m_grid.SelectedItems.Cells) {
                        listCells.Add(cell);
                    }
                    firstValue = listCells[0].Value;
                    for (int nIndex = 1; nIndex < listCells.Count; nIndex++) {
                        Cell cell = listCells[nIndex];
                        if (cell.Value != firstValue) {
                            cell.Value = firstValue;
                        }
                    }
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            } finally {
                Cursor = null;
                m_grid.SelectedItemsChanged += new EventHandler<SelectedItemsChangedEventArgs>(m_grid_SelectedItemsChanged);
            }
        }

        /// <summary>
        /// Writes each value through the grid's edit mode one cell at a time. The selection and the
        /// active cell move during this, so both are restored afterwards, with the first cell
        /// active.
        /// </summary>
        protected void OnReplaceAllWithFirstEntryOld() {
            object firstValue = null;
            List<Cell> listCells = new List<Cell>();
            try {
                if (m_grid.SelectedItems.Cells.Count >= 2) {
                    foreach (Cell cell in m_grid.SelectedItems.Cells) {
                        listCells.Add(cell);
                    }
                    firstValue = listCells[0].Value;
                    for (int nIndex = 1; nIndex < listCells.Count; nIndex++) {
                        m_grid.ActiveCell = listCells[nIndex];
                        m_grid.ExecuteCommand(DataPresenterCommands.StartEditMode);
                        listCells[nIndex].Value = firstValue;
                        m_grid.ExecuteCommand(DataPresenterCommands.EndEditModeAndAcceptChanges);
                    }
                    m_grid.SelectedItems.Cells.Clear();
                    for (int nIndex = 0; nIndex < listCells.Count; nIndex++) {
                        m_grid.SelectedItems.Cells.Add(listCells[nIndex]);
                    }
                    m_grid.ActiveCell = listCells[0];
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        private void m_miReplaceAllWithFirstEntry_Click(object sender, RoutedEventArgs e) {
            OnReplaceAllWithFirstEntry();
        }

        private void m_miSelectElementOnTree_Click(object sender, RoutedEventArgs e) {
            ConditionalElement ce = null;
            try {
                ce = GetSelectedConditionalElement();
                if (ce != null) {
                    OwnerCollection.DisplaySelectConditionalElement(ce);
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        private void m_miEditInSyvenorProperties_Click(object sender, RoutedEventArgs e) {
            ConditionalElement ce = null;
            try {
                ce = GetSelectedConditionalElement();
                if (ce != null) {
                    OwnerCollection.ShowProperties(ce, "");
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Exactly one selected record gives that record's element. Otherwise, including when
        /// several records are selected, the active cell's record is used. Null comes back when
        /// neither yields a ConditionalElement or when an error is reported.
        /// </summary>
        protected ConditionalElement GetSelectedConditionalElement() {
            ConditionalElement ce = null;
            try {
                if (m_grid.SelectedItems.Records.Count == 1) {
                    DataRecord dataRecord = m_grid.SelectedItems.Records[0] as DataRecord;
                    if (dataRecord != null) {
                        ce = dataRecord.DataItem as ConditionalElement;
                    }
                } else if (m_grid.ActiveCell != null && m_grid.ActiveCell.Record != null && m_grid.ActiveCell.Record.DataItem != null) {
                    ce = m_grid.ActiveCell.Record.DataItem as ConditionalElement;
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
            return ce;
        }

        /// <summary>
        /// A combo that does not accept typing commits as soon as a value is picked, so the choice
        /// reaches the data without leaving the cell.
        /// </summary>
        private void m_grid_CellChanged(object sender, CellChangedEventArgs e) {
            XamComboEditor comboEditor = null;
            if (e.Editor is XamComboEditor) {
                comboEditor = e.Editor as XamComboEditor;
                if (comboEditor != null && !comboEditor.IsEditable) {
                    e.Editor.EndEditMode(true, true);
                }
            }
        }

        private void m_grid_FieldPositionChanged(object sender, FieldPositionChangedEventArgs e) {
            SaveUserCustomizations();
        }

        private void m_grid_Sorted(object sender, SortedEventArgs e) {
            SaveUserCustomizations();
        }

        private void m_grid_Grouped(object sender, GroupedEventArgs e) {
            SaveUserCustomizations();
        }

        /// <summary>
        /// Applies the saved layout only when the stored XML is non-empty. Errors are only traced,
        /// so a bad layout does not interrupt loading the view.
        /// </summary>
        protected void LoadUserCustomizations() {
            try {
                if (!string.IsNullOrEmpty(ViewModel.UserCustomizationsXML)) {
                    m_grid.LoadCustomizations(ViewModel.UserCustomizationsXML);
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stores the grid's current layout as XML on the view model. Moving a field, sorting and
        /// grouping call it; errors are traced only.
        /// </summary>
        protected void SaveUserCustomizations() {
            try {
                ViewModel.UserCustomizationsXML = m_grid.SaveCustomizations();
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Resets every grid customization and stores an empty string, so LoadUserCustomizations
        /// skips applying a layout next time.
        /// </summary>
        private void m_miClearUserConfigurationSettings_Click(object sender, RoutedEventArgs e) {
            try {
                m_grid.ClearCustomizations(CustomizationType.All);
                ViewModel.UserCustomizationsXML = "";
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Records the record presenter when a hit's visual parent has exactly that full type name,
        /// so subclasses do not match. Continue keeps the walk going, and later matches overwrite
        /// earlier ones.
        /// </summary>
        public HitTestResultBehavior HitTestResultFunc(HitTestResult result) {
            DependencyObject visualHit = result.VisualHit;
            if (VisualTreeHelper.GetParent(visualHit).GetType().ToString() == "Infragistics.Windows.DataPresenter.DataRecordPresenter") {
                m_hitTestDataRecordPresenterClicked = (DataRecordPresenter)VisualTreeHelper.GetParent(visualHit);
            }
            return HitTestResultBehavior.Continue;
        }

        public HitTestFilterBehavior HitTestFilterFunc(DependencyObject potentialHitTestTarget) {
            return HitTestFilterBehavior.Continue;
        }

        /// <summary>
        /// Before the context menu opens, a right-click on a row makes that row the selection
        /// unless it is already selected. Right-clicking inside an existing multi-row selection
        /// keeps that selection. A cell in edit mode only has its edit ended and keeps the
        /// selection as it is.
        /// </summary>
        private void m_grid_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            try {
                m_hitTestDataRecordPresenterClicked = null;
                m_ceHitTestClicked = null;
                // The cell presenter is found from the click's source element; the record
                // presenter comes from the hit test that follows.
                m_hitTestCellValuePresenterClicked = Infragistics.Windows.Utilities.GetAncestorFromType(e.OriginalSource as DependencyObject, typeof(CellValuePresenter), false) as CellValuePresenter;
                VisualTreeHelper.HitTest(m_grid, new HitTestFilterCallback(HitTestFilterFunc), new HitTestResultCallback(HitTestResultFunc), new PointHitTestParameters(e.GetPosition((UIElement)sender)));
                if (m_hitTestDataRecordPresenterClicked != null) {
                    DataRecord dataRecord = m_hitTestDataRecordPresenterClicked.Record as DataRecord;
                    if (dataRecord != null) {
                        m_ceHitTestClicked = dataRecord.DataItem as ConditionalElement;
                        if (m_ceHitTestClicked != null) {
                            if (m_hitTestCellValuePresenterClicked != null) {
                                if (m_hitTestCellValuePresenterClicked.IsInEditMode) {
                                    m_hitTestCellValuePresenterClicked.EndEditMode(true, false);
                                } else if (!m_hitTestCellValuePresenterClicked.IsSelected && !dataRecord.IsSelected) {
                                    m_grid.SelectedItems.Fields.Clear();
                                    m_grid.SelectedItems.Records.Clear();
                                    m_grid.SelectedItems.Cells.Clear();
                                    m_grid.SelectedItems.Records.Add(dataRecord);
                                    ViewModel.ActiveRecord = m_ceHitTestClicked;
                                }
                            } else if (!m_grid.SelectedItems.Records.Contains(dataRecord)) {
                                m_grid.SelectedItems.Fields.Clear();
                                m_grid.SelectedItems.Records.Clear();
                                m_grid.SelectedItems.Cells.Clear();
                                m_grid.SelectedItems.Records.Add(dataRecord);
                                ViewModel.ActiveRecord = m_ceHitTestClicked;
                            }
                        }
                    }
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Collects the tags of the selected elements, sorted, and skips non-data records. The view
        /// model is told only when the list differs from the one sent last. Example: after [4, 9],
        /// selecting the same two rows in another order sorts to [4, 9] again, so nothing is sent.
        /// </summary>
        private void m_grid_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e) {
            List<int> listSelected = new List<int>();
            ConditionalElement ce = null;
            bool bChanged = true;
            try {
                foreach (Record record in m_grid.SelectedItems.Records) {
                    if (record is DataRecord) {
                        ce = (record as DataRecord).DataItem as ConditionalElement;
                        if (ce != null) {
                            listSelected.Add(ce.Tag);
                        }
                    }
                }
                listSelected.Sort();
                if (listSelected.Count == m_listSelectedCEs.Count) {
                    bChanged = false;
                    for (int nIndex = 0; nIndex < listSelected.Count; nIndex++) {
                        if (listSelected[nIndex] != m_listSelectedCEs[nIndex]) {
                            bChanged = true;
                            break;
                        }
                    }
                }
                if (bChanged) {
                    m_listSelectedCEs = listSelected;
                    ViewModel.SetSelection(listSelected);
                }
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }
        
    }
}

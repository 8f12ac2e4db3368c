/*
 * The grid of failure modes. The owning control hands it the view model and routes the host's Edit
 * commands to the On.../OnUpdate... pairs below; the context menu sends the host requests through the
 * view model. The active row and the row selection go to the view model, which tells the host; moving,
 * sorting or grouping columns saves the layout as the user's customization.
 */
namespace EquipmentGrid.View
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Interop;
    using Infragistics.Windows.DataPresenter;
    using Infragistics.Windows.DataPresenter.Events;
    using Infragistics.Windows.Editors;
    using OBBEBEX.Shared;
    using EquipmentGrid.Model;

    public partial class EquipmentGridView : UserControl
    {
        /// <summary>
        /// The one find window this view keeps open; it stays null until OnEditSearch builds a
        /// window and goes back to null when that window closes, so each view has at most one find
        /// window at a time.
        /// </summary>
        protected Window m_winFind;

        public EquipmentGridView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting the view model shows its rows, fills the pick lists and loads the user's layout.
        /// </summary>
        public EquipmentGridViewModel ViewModel
        {
            get { return DataContext as EquipmentGridViewModel; }
            set
            {
                // The old view model is unhooked before DataContext changes, so its later property
                // changes no longer refill this view's pick lists or move its active record.
                EquipmentGridViewModel oldViewModel = ViewModel;
                if (null != oldViewModel)
                    oldViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                DataContext = value;
                // The grid takes the view model itself as its data source, separately from
                // DataContext, which serves the bindings in the markup.
                m_grid.DataSource = value;
                if (null != value)
                {
                    // The handler is attached only to a non-null view model; setting null just
                    // clears the grid and the bindings.
                    value.PropertyChanged += ViewModel_PropertyChanged;
                    // The pick lists are filled before the layout loads, so the combo columns
                    // already hold their choices when the rows first show.
                    FillComboItems();
                    // Each header follows a view model property through PrepareColumnBinding, so a
                    // header the view model changes is relabelled without rebuilding the column.
                    PrepareColumnBinding(m_fldFailureParam1, FieldItem.LabelProperty, "FailureParam1Header");
                    PrepareColumnBinding(m_fldFailureParam2, FieldItem.LabelProperty, "FailureParam2Header");
                    PrepareColumnBinding(m_fldFailureParam3, FieldItem.LabelProperty, "FailureParam3Header");
                    PrepareColumnBinding(m_fldRepairParam1, FieldItem.LabelProperty, "RepairParam1Header");
                    PrepareColumnBinding(m_fldRepairParam2, FieldItem.LabelProperty, "RepairParam2Header");
                    PrepareColumnBinding(m_fldRepairParam3, FieldItem.LabelProperty, "RepairParam3Header");
                    // Only the two parameter-1 CDF columns are bound to visibility; the other
                    // parameter columns stay visible whatever the distribution.
                    PrepareColumnBinding(m_fldFailureParam1CDFString, FieldItem.VisibilityProperty, "FailureCDFFieldVisibility");
                    PrepareColumnBinding(m_fldRepairParam1CDFString, FieldItem.VisibilityProperty, "RepairCDFFieldVisibility");
                    // Trail rows edit delays, stoppages, abandonment, responsibility, operator and
                    // quick fix instead of the capacity loss.
                    Visibility visTrail = EquipmentGridCtrl.IsTrail ? Visibility.Visible : Visibility.Collapsed;
                    // The two sets are opposite: with IsTrail true the nine trail fields show and
                    // the three capacity-loss fields collapse, and with IsTrail false it is the
                    // other way round.
                    Visibility visNotTrail = EquipmentGridCtrl.IsTrail ? Visibility.Collapsed : Visibility.Visible;
                    foreach (Field fld in new[] { m_fldDelayTimeAtFailure, m_fldStoppageAtFailure, m_fldAbandonOnFailure, m_fldDelayTimeAtRepair,
                                                    m_fldStoppageAtRepair, m_fldAbandonOnceRepaired, m_fldResponsibility, m_fldTrainOperator, m_fldQuickFix })
                        fld.Visibility = visTrail;
                    foreach (Field fld in new[] { m_fldCapLossFailure, m_fldCapLossRepair, m_fldCapLossEqn })
                        fld.Visibility = visNotTrail;
                    // The saved layout loads after the rows and column visibility are set, and the
                    // active record is chosen last, once the grid holds the records it must
                    // search.
                    LoadUserCustomizations();
                    SelectRecordOfActiveFailureMode();
                }
            }
        }

        /// <summary>
        /// Called from the ViewModel setter and again whenever the view model reports PickLists, so
        /// lists the host has added to reach the combos.
        /// </summary>
        protected void FillComboItems()
        {
            FillCombo("cbipModes", ViewModel.FailureModeCodes.Select(c => new ComboBoxDataItem(c.Code, c.Code)));
            // Enum values with empty text are dropped, so only the types that have a display text
            // become choices; each item's value and shown text are that same string.
            FillCombo("cbipFailureTypes", Enum.GetValues(typeof(FailureMode.FailureType)).Cast<FailureMode.FailureType>()
                                              .Select(t => FailureMode.GetFailureTypeText(t)).Where(s => !string.IsNullOrEmpty(s)).Select(s => new ComboBoxDataItem(s, s)));
            FillCombo("cbipRepairTypes", Enum.GetValues(typeof(FailureMode.RepairType)).Cast<FailureMode.RepairType>()
                                             .Select(t => FailureMode.GetRepairTypeText(t)).Where(s => !string.IsNullOrEmpty(s)).Select(s => new ComboBoxDataItem(s, s)));
            FillCombo("cbipCDFTables", ViewModel.DistributionTables.Select(t => new ComboBoxDataItem(t.Description, t.Description)));
            // Parameter 1 of a CDF table row holds the table's tag.
            FillCombo("cbipCDFTableTags", ViewModel.DistributionTables.Select(t => new ComboBoxDataItem((double)t.Tag, t.Description)));
            FillCombo("cbipMaintenanceProfiles", ViewModel.MaintenanceProfiles.Select(p => new ComboBoxDataItem(p.Description, p.Description)));
            FillCombo("cbipResponsibilities", ViewModel.Responsibilities.Select(r => new ComboBoxDataItem(r.Description, r.Description)));
            FillCombo("cbipTrainOperators", ViewModel.TrainOperators.Select(t => new ComboBoxDataItem(t.Description, t.Description)));
            FillCombo("cbipQuickFixes", ViewModel.QuickFixes.Select(q => new ComboBoxDataItem(q.Description, q.Description)));
        }

        protected void FillCombo(string strKey, IEnumerable<ComboBoxDataItem> items)
        {
            // A key that is missing from the grid's resources, or that holds something other than
            // a ComboBoxItemsProvider, is skipped with no error.
            ComboBoxItemsProvider cbip = m_grid.Resources[strKey] as ComboBoxItemsProvider;
            if (null != cbip)
            {
                // The items are cleared before refilling, so a repeated fill replaces the list and
                // does not append duplicates.
                cbip.Items.Clear();
                foreach (ComboBoxDataItem item in items)
                    cbip.Items.Add(item);
            }
        }

        /// <summary>
        /// Binds a column's label or visibility to a view model property.
        /// </summary>
        protected void PrepareColumnBinding(Field field, DependencyProperty property, string strDataName)
        {
            // The source is the view model current at call time, which is why the ViewModel setter
            // runs these calls again for each new view model.
            BindingOperations.SetBinding(field, property, new Binding(strDataName) { Source = ViewModel });
        }

        /// <summary>
        /// The host's selection becomes the active record; a code, profile or quick fix the host
        /// created joins the pick lists.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these two property names matter here; every other change notice is ignored.
            if ("ActiveRecord" == e.PropertyName)
                SelectRecordOfActiveFailureMode();
            else if ("PickLists" == e.PropertyName)
                FillComboItems();
        }

        protected void SelectRecordOfActiveFailureMode()
        {
            // Nothing happens when there is no view model or it has no active record.
            FailureMode failureMode = ViewModel?.ActiveRecord;
            if (null == failureMode)
                return;
            // DataItem is typed object, so == compares references and only the very same
            // FailureMode instance matches; only DataRecord entries in the grid's top-level
            // Records are searched.
            DataRecord record = m_grid.Records.OfType<DataRecord>().FirstOrDefault(r => r.DataItem == failureMode);
            // The record is reassigned only when it differs, and when no record matches, the
            // grid's active record is left as it was.
            if (null != record && m_grid.ActiveRecord != record)
                m_grid.ActiveRecord = record;
        }

        /// <summary>
        /// One selected record decides; with none or several selected, the active cell's row is
        /// used, then the view model's active record. With two rows selected and a cell active in a
        /// third row, the third row's failure mode is returned.
        /// </summary>
        protected FailureMode GetSelectedFailureMode()
        {
            if (1 == m_grid.SelectedItems.Records.Count)
                return (m_grid.SelectedItems.Records[0] as DataRecord)?.DataItem as FailureMode;
            return m_grid.ActiveCell?.Record?.DataItem as FailureMode ?? ViewModel?.ActiveRecord;
        }

        /// <summary>
        /// Selected records that are not DataRecords, or whose item is not a FailureMode, are left
        /// out; with nothing selected the list is empty.
        /// </summary>
        protected List<FailureMode> GetSelectedFailureModes()
        {
            return m_grid.SelectedItems.Records.OfType<DataRecord>().Select(r => r.DataItem as FailureMode).Where(f => null != f).ToList();
        }

        #region View activation
        public void OnActivateView()
        {
            m_grid.Focus();
        }

        /// <summary>
        /// Commits the cell still being edited, so the typed value reaches the failure mode.
        /// </summary>
        public void OnDeactivateView()
        {
            if (null != m_grid.ActiveCell && m_grid.ActiveCell.IsInEditMode)
                m_grid.ActiveCell.EndEditMode();
        }
        #endregion

        #region Edit commands
        public void OnEditCopy()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.Copy);
        }

        /// <summary>
        /// Each OnUpdate method asks the matching DataPresenterCommands command whether it can run
        /// with the grid as its target, so menu state follows the grid's own rules.
        /// </summary>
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
            return DataPresenterCommands.Cut.CanExecute(null, m_grid);
        }

        public void OnEditPaste()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.Paste);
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

        /// <summary>
        /// Clear deletes the selected failure modes.
        /// </summary>
        public void OnEditClear()
        {
            DeleteSelectedFailureModes();
        }

        public bool OnUpdateEditClear()
        {
            // Enabled as soon as any record is selected; DeleteSelectedFailureModes then keeps
            // only the failure modes among them.
            return m_grid.SelectedItems.Records.Count > 0;
        }

        public void OnEditSelectAllRows()
        {
            // The selection is cleared first, so afterwards it holds exactly the grid's top-level
            // records.
            m_grid.SelectedItems.Records.Clear();
            m_grid.SelectedItems.Records.AddRange(m_grid.Records.ToArray());
        }

        /// <summary>
        /// Moves the keyboard focus between the grid and the triggers pane.
        /// </summary>
        public void OnNextPane()
        {
            (Keyboard.FocusedElement as UIElement ?? m_grid).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        /// <summary>
        /// When the focused element is not a UIElement, or nothing has keyboard focus, the move
        /// starts from the grid.
        /// </summary>
        public void OnPrevPane()
        {
            (Keyboard.FocusedElement as UIElement ?? m_grid).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
        }

        /// <summary>
        /// Opens a find window owned by the host's window; Find Next activates the next cell after
        /// the active one whose text contains the search text, ignoring case.
        /// </summary>
        public void OnEditSearch(IntPtr hwndOwner)
        {
            // A second search request brings the open window forward instead of building another.
            if (null != m_winFind)
            {
                m_winFind.Activate();
                return;
            }
            TextBox txtSearch = new TextBox { Width = 200, Margin = new Thickness(5) };
            Button btnFindNext = new Button { Content = "Find Next", IsDefault = true, Margin = new Thickness(5) };
            // The lambda reads the box's text at click time, so each click searches for whatever
            // is typed then.
            btnFindNext.Click += (s, e) => FindNext(txtSearch.Text);
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(txtSearch);
            panel.Children.Add(btnFindNext);
            m_winFind = new Window { Title = "Find", Content = panel, SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize, ShowInTaskbar = false };
            // Clearing the field when the window closes lets the next OnEditSearch build a fresh
            // window.
            m_winFind.Closed += (s, e) => m_winFind = null;
            // The helper gives the WPF window the host's native window as its owner before Show,
            // so the find window stays above the host window.
            new WindowInteropHelper(m_winFind) { Owner = hwndOwner };
            m_winFind.Show();
        }

        protected void FindNext(string strSearch)
        {
            // Each step asks UtilsGrid.GetNextCell for the cell after the current one, starting
            // from the active cell; the loop ends when it returns null.
            for (Cell cell = UtilsGrid.GetNextCell(m_grid, m_grid.ActiveCell); null != cell; cell = UtilsGrid.GetNextCell(m_grid, cell))
            {
                // Cells in hidden columns are skipped, and a null value counts as empty text.
                // "pump" matches "Feed PUMP A" because case is ignored, and an empty search
                // matches the first visible cell found.
                if (Visibility.Visible == cell.Field.Visibility && (cell.Value?.ToString() ?? "").IndexOf(strSearch, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    m_grid.ActiveCell = cell;
                    return;
                }
            }
            // Reached only when no cell after the active one matched.
            MessageBox.Show("No match found!", EquipmentGridCtrl.ProductName);
        }
        #endregion

        #region Grid events
        private void m_grid_CellActivated(object sender, CellActivatedEventArgs e)
        {
            // A row whose item is not a FailureMode makes the view model's active record null.
            if (null != ViewModel)
                ViewModel.ActiveRecord = e.Cell.Record.DataItem as FailureMode;
        }

        /// <summary>
        /// A pick from a non-editable combo is committed at once, so the failure mode gets it
        /// without the user leaving the cell.
        /// </summary>
        private void m_grid_CellChanged(object sender, CellChangedEventArgs e)
        {
            XamComboEditor combo = e.Editor as XamComboEditor;
            // Editable combos are left to commit in the usual way, because their text may still be
            // in the middle of being typed.
            if (null != combo && !combo.IsEditable)
                combo.EndEditMode(true, true);
        }

        /// <summary>
        /// The equipment items of the selected failure modes go to the host.
        /// </summary>
        private void m_grid_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            // Distinct sends each equipment item once: three selected failure modes with tags 4, 4
            // and 9 send the list [4, 9].
            ViewModel?.SetSelection(GetSelectedFailureModes().Select(f => f.ElementTag).Distinct().ToList());
        }

        private void m_grid_LayoutChanged(object sender, EventArgs e)
        {
            // Every move, sort or grouping rewrites the whole layout XML held by the view model.
            SaveUserCustomizations();
        }

        private void RecordSelector_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on the selector of a row that does not hold a FailureMode does
            // nothing.
            FailureMode failureMode = ((sender as RecordSelector)?.Record as DataRecord)?.DataItem as FailureMode;
            if (null != failureMode)
                ViewModel.ShowProperties(failureMode, "");
        }

        private void m_grid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Adding, selecting in the tree and properties need the one target that
            // GetSelectedFailureMode finds, while delete needs only one or more selected records.
            bool bHaveFailureMode = null != GetSelectedFailureMode();
            m_miAddFailureMode.IsEnabled = bHaveFailureMode;
            m_miAddEquipment.IsEnabled = bHaveFailureMode;
            m_miSelectInTree.IsEnabled = bHaveFailureMode;
            m_miProperties.IsEnabled = bHaveFailureMode;
            m_miDeleteFailureModes.IsEnabled = m_grid.SelectedItems.Records.Count > 0;
        }
        #endregion

        #region Context menu
        private void m_miAddFailureMode_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.AddFailureMode(GetSelectedFailureMode());
        }

        private void m_miAddEquipment_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.AddEquipmentItem(GetSelectedFailureMode());
        }

        private void m_miSelectInTree_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.DisplaySelectFailureMode(GetSelectedFailureMode());
        }

        private void m_miProperties_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ShowProperties(GetSelectedFailureMode(), "");
        }

        private void m_miDeleteFailureModes_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedFailureModes();
        }

        /// <summary>
        /// After confirmation the selected failure modes leave the view model, which reports each
        /// one to the host as deleted.
        /// </summary>
        protected void DeleteSelectedFailureModes()
        {
            try
            {
                List<FailureMode> listFailureModes = GetSelectedFailureModes();
                // The count goes into the prompt: three selected rows give "delete the 3 selected
                // failure modes".
                string strMsg = string.Format("Are you sure that you want to delete the {0} selected failure modes (this operation cannot be undone) ?", listFailureModes.Count);
                // The && tests the count first, so no prompt appears when nothing is selected.
                if (listFailureModes.Count > 0 && MessageBoxResult.Yes == MessageBox.Show(strMsg, "Delete Selected Failure Modes", MessageBoxButton.YesNo))
                {
                    // The loop runs over the list built before any removal, so removing failure
                    // modes does not change what it iterates; if one removal throws, the rest of
                    // the list is not removed and the error is shown.
                    foreach (FailureMode failureMode in listFailureModes)
                        ViewModel.Remove(failureMode);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, EquipmentGridCtrl.ProductName);
            }
        }

        private void m_miClearUserConfigurationSettings_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the stored XML as well as the grid means LoadUserCustomizations finds
            // nothing to load later and the default layout stays.
            m_grid.ClearCustomizations(CustomizationType.All);
            ViewModel.UserCustomizationsXML = "";
        }
        #endregion

        #region User customizations
        /// <summary>
        /// Applies the layout the host saved for the user; a bad layout is only traced.
        /// </summary>
        public void LoadUserCustomizations()
        {
            try
            {
                // An empty or null XML, or no view model, leaves the grid's current layout
                // untouched.
                if (!string.IsNullOrEmpty(ViewModel?.UserCustomizationsXML))
                    m_grid.LoadCustomizations(ViewModel.UserCustomizationsXML);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        protected void SaveUserCustomizations()
        {
            try
            {
                // With no view model nothing is saved; an error from SaveCustomizations is only
                // traced and the stored XML keeps its old value.
                if (null != ViewModel)
                    ViewModel.UserCustomizationsXML = m_grid.SaveCustomizations();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}

/*
 * The grid of scheduled activities. The owning control hands it the view model, routes the host's
 * Edit commands to the On.../OnUpdate... pairs below, and the context menu sends the host requests
 * through the view model. The active row and the row selection go to the view model, which tells
 * the host; moving, sorting or grouping columns saves the layout as the user's customization.
 */
namespace ScheduledGrid.View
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
    using ScheduledGrid.Model;

    public partial class ScheduledGridView : UserControl
    {
        /// <summary>
        /// The tags last sent to the view model, sorted ascending. m_grid_SelectedItemsChanged
        /// compares each new selection with it, so an unchanged selection is not sent again.
        /// </summary>
        protected List<int> m_listSelectedTags = new List<int>();
        /// <summary>
        /// The open find window, or null. Its Closed handler sets this back to null, so
        /// OnEditSearch activates a window that is already open instead of building a second one.
        /// </summary>
        protected Window m_winFind;

        public ScheduledGridView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting the view model shows its rows, refills the pick lists and loads the user's layout.
        /// </summary>
        public ScheduledGridViewModel ViewModel
        {
            // This is null when DataContext is not a ScheduledGridViewModel, so the handlers below
            // check for null or use ?. before calling the view model.
            get { return DataContext as ScheduledGridViewModel; }
            set
            {
                // The old view model is unhooked first, so its later ActiveRecord changes no
                // longer move this grid's active record.
                ScheduledGridViewModel oldViewModel = ViewModel;
                if (null != oldViewModel)
                    oldViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                DataContext = value;
                // The view model itself is the grid's data source, so the grid's rows are the
                // activities it enumerates.
                m_grid.DataSource = value;
                // A fresh empty list, so the first non-empty selection made under the new view
                // model is always reported to it.
                m_listSelectedTags = new List<int>();
                if (null != value)
                {
                    value.PropertyChanged += ViewModel_PropertyChanged;
                    // The pick lists are rebuilt from this view model's tables. ViewModel already
                    // returns value here because DataContext was set above.
                    FillComboItems();
                    // The three repair parameter headers and the CDF column's visibility are bound
                    // to view model properties, so later changes to those properties show in the
                    // grid.
                    PrepareColumnBinding(m_fldRepairParam1, FieldItem.LabelProperty, "RepairParam1Header");
                    PrepareColumnBinding(m_fldRepairParam2, FieldItem.LabelProperty, "RepairParam2Header");
                    PrepareColumnBinding(m_fldRepairParam3, FieldItem.LabelProperty, "RepairParam3Header");
                    PrepareColumnBinding(m_fldRepairParam1CDFString, FieldItem.VisibilityProperty, "RepairCDFFieldVisibility");
                    // Trail rows edit a delay, a stoppage flag, a responsibility and an operator
                    // instead of the capacity loss.
                    Visibility visTrail = ScheduledGridCtrl.IsTrail ? Visibility.Visible : Visibility.Collapsed;
                    m_fldDelay.Visibility = visTrail;
                    m_fldStoppage.Visibility = visTrail;
                    m_fldResponsibility.Visibility = visTrail;
                    m_fldTrainOperator.Visibility = visTrail;
                    // The capacity loss column is visible exactly when the four trail columns are
                    // collapsed.
                    m_fldCapLoss.Visibility = ScheduledGridCtrl.IsTrail ? Visibility.Collapsed : Visibility.Visible;
                    // The saved layout is applied after the columns are set up. Then the view
                    // model's active activity is selected, if its record is found.
                    LoadUserCustomizations();
                    SelectRecordOfActiveActivity();
                }
            }
        }

        protected void FillComboItems()
        {
            FillCombo("cbipActivityTypes", ScheduledGridViewModel.ActivityTypes);
            FillCombo("cbipActivityRefCodes", ViewModel.ActivityReferenceCodes.Select(c => c.Code));
            FillCombo("cbipFrequencyUnits", new[] { "Years", "Months", "Weeks", "Days" });
            // Repair types whose text is null or empty are left out of the combo.
            FillCombo("cbipRepairTypes", Enum.GetValues(typeof(ScheduledActivity.RepairType)).Cast<ScheduledActivity.RepairType>()
                                             .Select(t => ScheduledActivity.GetRepairTypeText(t)).Where(s => !string.IsNullOrEmpty(s)));
            FillCombo("cbipCDFTables", ViewModel.DistributionTables.Select(t => t.Description));
            FillCombo("cbipMaintenanceProfiles", ViewModel.MaintenanceProfiles.Select(p => p.Description));
            FillCombo("cbipResponsibilities", ViewModel.Responsibilities.Select(r => r.Description));
            FillCombo("cbipTrainOperators", ViewModel.TrainOperators.Select(t => t.Description));
        }

        protected void FillCombo(string strKey, IEnumerable<string> items)
        {
            // A key that names no ComboBoxItemsProvider in the grid's resources is skipped. Each
            // item uses the same string as its value and its display text.
            ComboBoxItemsProvider cbip = m_grid.Resources[strKey] as ComboBoxItemsProvider;
            if (null != cbip)
            {
                // The list is cleared first, so a second view model's items replace the first
                // one's rather than being appended to them.
                cbip.Items.Clear();
                foreach (string strItem in items)
                    cbip.Items.Add(new ComboBoxDataItem(strItem, strItem));
            }
        }

        /// <summary>
        /// Binds a column's label or visibility to a view model property.
        /// </summary>
        protected void PrepareColumnBinding(Field field, DependencyProperty property, string strDataName)
        {
            // The binding's Source is fixed to the view model current at the call. A new view
            // model gets new bindings because the ViewModel setter calls this again.
            BindingOperations.SetBinding(field, property, new Binding(strDataName) { Source = ViewModel });
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names other than ActiveRecord are ignored here.
            if ("ActiveRecord" == e.PropertyName)
                SelectRecordOfActiveActivity();
        }

        /// <summary>
        /// Makes the record of the view model's active activity the grid's active record.
        /// </summary>
        protected void SelectRecordOfActiveActivity()
        {
            // Nothing is selected when there is no view model or no active activity.
            ScheduledActivity activity = ViewModel?.ActiveRecord;
            if (null == activity)
                return;
            // The record is found by reference equality with the activity among the grid's
            // Records; the first match is used.
            DataRecord record = m_grid.Records.OfType<DataRecord>().FirstOrDefault(r => r.DataItem == activity);
            // Setting is skipped when the record is already active, which is the case when the
            // change began with m_grid_CellActivated.
            if (null != record && m_grid.ActiveRecord != record)
                m_grid.ActiveRecord = record;
        }

        protected ScheduledActivity GetSelectedActivity()
        {
            // Exactly one selected record wins. With none or several selected, the active cell's
            // activity is used, then the view model's active record. For example, with two rows
            // selected the result is the active cell's activity. The result may be null.
            if (1 == m_grid.SelectedItems.Records.Count)
                return (m_grid.SelectedItems.Records[0] as DataRecord)?.DataItem as ScheduledActivity;
            return m_grid.ActiveCell?.Record?.DataItem as ScheduledActivity ?? ViewModel?.ActiveRecord;
        }

        #region View activation
        public void OnActivateView()
        {
            m_grid.Focus();
        }

        /// <summary>
        /// Commits the cell still being edited, so the typed value reaches the activity.
        /// </summary>
        public void OnDeactivateView()
        {
            // Without this, a value still being typed would not reach the activity when the view
            // is left.
            if (null != m_grid.ActiveCell && m_grid.ActiveCell.IsInEditMode)
                m_grid.ActiveCell.EndEditMode();
        }
        #endregion

        #region Edit commands
        public void OnEditCopy()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.Copy);
        }

        public bool OnUpdateEditCopy()
        {
            // Each OnUpdate method reports whether the grid's command can execute now, with no
            // parameter, so the host can enable or disable its matching Edit command.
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

        public bool OnUpdateEditPaste()
        {
            return DataPresenterCommands.Paste.CanExecute(null, m_grid);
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
        /// Deletes the selected activities; without selected rows the focused cell gets a Delete key.
        /// </summary>
        public void OnEditClear()
        {
            // With any record selected, deletion goes through the confirmation. Otherwise SendWait
            // sends a Delete keystroke to the focused window and waits until it has been
            // processed.
            if (m_grid.SelectedItems.Records.Count > 0)
                DeleteSelectedActivities();
            else
                System.Windows.Forms.SendKeys.SendWait("{DEL}");
        }

        public bool OnUpdateEditClear()
        {
            // Enabled whenever a view model is set, even with no selection, since the Delete-key
            // path still applies.
            return null != ViewModel;
        }

        public void OnEditSelectAllRows()
        {
            // Clearing first makes the selection exactly the grid's Records and nothing else.
            m_grid.SelectedItems.Records.Clear();
            m_grid.SelectedItems.Records.AddRange(m_grid.Records.ToArray());
        }

        public void OnNextPane()
        {
            // Next and previous pane move the active cell as Tab and Shift+Tab do.
            m_grid.ExecuteCommand(DataPresenterCommands.CellNextByTab);
        }

        public void OnPrevPane()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.CellPreviousByTab);
        }

        /// <summary>
        /// Opens a find window owned by the host's window; Find Next activates the next cell after
        /// the active one whose text contains the search text, ignoring case.
        /// </summary>
        public void OnEditSearch(IntPtr hwndOwner)
        {
            if (null != m_winFind)
            {
                m_winFind.Activate();
                return;
            }
            TextBox txtSearch = new TextBox { Width = 200, Margin = new Thickness(5) };
            Button btnFindNext = new Button { Content = "Find Next", IsDefault = true, Margin = new Thickness(5) };
            // The handler reads the text box on each click, so each search uses the current text.
            // IsDefault lets Enter trigger it.
            btnFindNext.Click += (s, e) => FindNext(txtSearch.Text);
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(txtSearch);
            panel.Children.Add(btnFindNext);
            m_winFind = new Window { Title = "Find", Content = panel, SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize, ShowInTaskbar = false };
            m_winFind.Closed += (s, e) => m_winFind = null;
            // The owner is set through the interop helper because the host's window is a native
            // handle, not a WPF Window. As an owned window, the find window stays above its owner.
            new WindowInteropHelper(m_winFind) { Owner = hwndOwner };
            m_winFind.Show();
        }

        protected void FindNext(string strSearch)
        {
            // Cells are listed in record order, then field order, and only visible fields count,
            // so collapsed columns are never searched.
            List<Cell> listCells = m_grid.Records.OfType<DataRecord>().SelectMany(r => r.Cells).Where(c => c.Field.Visibility == Visibility.Visible).ToList();
            // IndexOf returns -1 when there is no active cell or it is not in the list, so the
            // search starts at 0. If the active cell is at index 4, the search starts at 5. It
            // does not wrap past the last cell.
            int iStart = listCells.IndexOf(m_grid.ActiveCell) + 1;
            // A null value is searched as an empty string. An empty search text matches the first
            // cell after the start, because IndexOf of "" is 0.
            Cell cellFound = listCells.Skip(iStart).FirstOrDefault(c => (c.Value?.ToString() ?? "").IndexOf(strSearch, StringComparison.CurrentCultureIgnoreCase) >= 0);
            if (null != cellFound)
                m_grid.ActiveCell = cellFound;
            else
                MessageBox.Show("No match found!", ScheduledGridCtrl.ProductName);
        }
        #endregion

        #region Grid events
        private void m_grid_CellActivated(object sender, CellActivatedEventArgs e)
        {
            // Every cell activation sets the view model's ActiveRecord. It becomes null when the
            // row's data item is not a ScheduledActivity.
            if (null != ViewModel)
                ViewModel.ActiveRecord = e.Cell.Record.DataItem as ScheduledActivity;
        }

        /// <summary>
        /// A pick from a non-editable combo is committed at once, so the activity gets it without
        /// the user leaving the cell.
        /// </summary>
        private void m_grid_CellChanged(object sender, CellChangedEventArgs e)
        {
            XamComboEditor combo = e.Editor as XamComboEditor;
            // Editable combos are left in edit mode while the user types. EndEditMode(true, true)
            // accepts the value and forces the edit to end.
            if (null != combo && !combo.IsEditable)
                combo.EndEditMode(true, true);
        }

        /// <summary>
        /// The tags of the selected activities go to the host, sorted, and only when they change.
        /// </summary>
        private void m_grid_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            try
            {
                // Records whose item is not an activity are skipped. Sorting makes the result
                // independent of click order: selecting tags 7 then 3 gives [3, 7].
                List<int> listTags = m_grid.SelectedItems.Records.OfType<DataRecord>()
                                           .Select(r => r.DataItem as ScheduledActivity).Where(a => null != a)
                                           .Select(a => a.Tag).OrderBy(t => t).ToList();
                if (!listTags.SequenceEqual(m_listSelectedTags))
                {
                    // The list is stored before SetSelection, so it stays stored even if that call
                    // throws.
                    m_listSelectedTags = listTags;
                    ViewModel?.SetSelection(listTags);
                }
            }
            catch (Exception ex)
            {
                // Errors are traced and shown in a message box rather than escaping the event
                // handler.
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }

        private void m_grid_LayoutChanged(object sender, EventArgs e)
        {
            // Every layout change writes the whole grid layout to the view model.
            SaveUserCustomizations();
        }

        private void RecordSelector_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a double click on a row's record selector opens the properties, and only when
            // that row holds an activity.
            ScheduledActivity activity = ((sender as RecordSelector)?.Record as DataRecord)?.DataItem as ScheduledActivity;
            if (null != activity)
                ViewModel.ShowProperties(activity, "");
        }

        private void m_grid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // GetSelectedActivity can fall back to the active cell or the view model's active
            // record, so Properties and Select in Tree can be enabled with no row selected. Adding
            // and deleting also need SyvenorTaroMode.
            bool bHaveActivity = null != GetSelectedActivity();
            m_miAddActivity.IsEnabled = bHaveActivity && ScheduledGridCtrl.SyvenorTaroMode;
            m_miAddElement.IsEnabled = bHaveActivity && ScheduledGridCtrl.SyvenorTaroMode;
            m_miSelectInTree.IsEnabled = bHaveActivity;
            m_miProperties.IsEnabled = bHaveActivity;
            m_miDeleteActivities.IsEnabled = m_grid.SelectedItems.Records.Count > 0 && ScheduledGridCtrl.SyvenorTaroMode;
        }
        #endregion

        #region Context menu
        private void m_miAddActivity_Click(object sender, RoutedEventArgs e)
        {
            // The activity comes from GetSelectedActivity, so with several rows selected it is the
            // active cell's activity.
            ViewModel.AddActivity(GetSelectedActivity());
        }

        private void m_miAddElement_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.AddElement(GetSelectedActivity());
        }

        private void m_miSelectInTree_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.DisplaySelectScheduledActivity(GetSelectedActivity());
        }

        private void m_miProperties_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.ShowProperties(GetSelectedActivity(), "");
        }

        private void m_miDeleteActivities_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedActivities();
        }

        /// <summary>
        /// After confirmation the selected activities leave the view model, which reports each one
        /// to the host as deleted.
        /// </summary>
        protected void DeleteSelectedActivities()
        {
            try
            {
                // The activities are copied into a list before any removal, so removing them does
                // not change what is being iterated.
                List<ScheduledActivity> listActivities = m_grid.SelectedItems.Records.OfType<DataRecord>()
                                                               .Select(r => r.DataItem as ScheduledActivity).Where(a => null != a).ToList();
                string strMsg = string.Format("Are you sure that you want to delete the {0} selected activities (this operation cannot be undone) ?", listActivities.Count);
                // With no activities nothing is asked and nothing is removed. Otherwise the prompt
                // shows the count, and only Yes deletes.
                if (listActivities.Count > 0 && MessageBoxResult.Yes == MessageBox.Show(strMsg, "Delete Selected Activities", MessageBoxButton.YesNo))
                {
                    foreach (ScheduledActivity activity in listActivities)
                        ViewModel.Remove(activity);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }

        private void m_miClearUserConfigurationSettings_Click(object sender, RoutedEventArgs e)
        {
            // Both the grid's layout and the saved XML are cleared. With empty XML,
            // LoadUserCustomizations applies nothing next time.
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
                // A null or empty layout leaves the grid as designed. A layout that fails to load
                // is only traced.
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
                // Nothing is saved without a view model. The saved XML is whatever the grid's
                // SaveCustomizations returns.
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

/*
 * Hosts the resource grid and turns menu, keyboard and mouse input into grid commands or calls on
 * a ResourceGridViewModel taken from DataContext. Copy, cut, paste, undo and redo either work on
 * the text of the cell being edited or run the grid's own commands; the two custom clipboard
 * formats go to the host through posted command identifiers. A find window drives a cell-by-cell
 * text search. Right-click and selection handlers keep the grid selection and the view model's
 * selected tags in step. Layout, sorting and grouping are saved as XML on the view model after
 * each change and loaded again when a view model is set or a field layout is built.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Runtime.InteropServices;
using Infragistics.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using Syvenor.DocumentModel;
using Syvenor.DocumentModel.Interfaces;
using ResourceGrid.ViewModel;
using ResourceGrid.ViewModels;
using ConditionalGrid.View;
using System.Diagnostics;
using System.Linq;

namespace ResourceGrid.View
{
    /// <summary>
    /// Interaction logic for ResourceGridView.xaml
    /// </summary>
    public partial class ResourceGridView : UserControl
    {
        //Note: This is the magic string identifier that XamDataGrid puts into the Clipboard
        //      Passing it unmodified significantly improves accurate pasting of text into
        //      the grid
        public const string kstrXamDataGridClipboardFormat = 
            "Infragistics.Windows.DataPresenter.Clip";
        /// <summary>
        /// Command identifiers handed to ViewModel.PostCommandToCommandSource by the Copy Selected
        /// Resources and Paste menu items; the host acts on them.
        /// </summary>
        private const uint kuiGuiCopyCommand = 57634;
        private const uint kuiGuiPasteClipCommand = 57637;
        /// <summary>
        /// Set by SetViewModel from the current user's data directory.
        /// </summary>
        protected string m_strUserCustomizationPath = "";
        /// <summary>
        /// The open find window, or null; it is reused while open and cleared by either close path
        /// in OnEditSearch.
        /// </summary>
        protected FindWindow m_winFind = null;
        /// <summary>
        /// Becomes true once the find window starts closing, so the show/hide calls never touch a
        /// window that is going away; it is reset only when a new window is made.
        /// </summary>
        protected bool m_bFindWindowClosing = false;

        protected CellValuePresenter m_cellLastClicked = null;
        /// <summary>
        /// Filled by HitTestResultFunc during a right-click hit test and read straight after by
        /// m_grid_PreviewMouseRightButtonDown.
        /// </summary>
        protected DataRecordPresenter m_hitTestDataRecordPresenterClicked = null;
        protected CellValuePresenter m_hitTestCellValuePresenterClicked = null;
        protected IResourceItem m_resourceHitTestClicked = null;
        /// <summary>
        /// Sorted Tag values of the resource rows last pushed to ViewModel.SetSelection, used to
        /// skip pushes when the selection has not really changed.
        /// </summary>
        protected List<int> m_listSelectedResources = new List<int>();

        /// <summary>
        /// The view model is just the DataContext cast; a DataContext of any other type gives null.
        /// Setting it goes through SetViewModel so selection state and customizations are reset
        /// too.
        /// </summary>
        public ResourceGridViewModel ViewModel
        {
            get 
            {
                return DataContext as ResourceGridViewModel;
            }
            set 
            {
                SetViewModel(value);
            }
        }

        /// <summary>
        /// Same object as ViewModel, under another name.
        /// </summary>
        public ResourceGridViewModel GridViewModel
        {
            get 
            {
                return ViewModel;
            }
        }

        /// <summary>
        /// Also the DataContext cast, used when opening the properties of a resource.
        /// </summary>
        public ResourceGridViewModel OwnerCollection 
        {
            get
            {
                return this.DataContext as ResourceGridViewModel;
            }
        }

        private XamDataGrid _dataPresenter;
        static ResourceGridView()
        {
            // A class handler runs for every XamCheckEditor of the application, not just those in
            // this grid, so it is registered once, not per view.
            EventManager.RegisterClassHandler(
                typeof(XamCheckEditor),
                ValueEditor.ValueChangedEvent,
                new RoutedPropertyChangedEventHandler<object>(OnCheckBoxValueChanged));
        }
        /// <summary>
        /// Wires handlers that XAML does not: the layout events that save customizations,
        /// right-click hit testing and selection syncing.
        /// </summary>
        public ResourceGridView()
        {
            InitializeComponent();
            //Hook to the Grouped event on the DataPresenter
            _dataPresenter = m_grid;
            _dataPresenter.Grouped += 
                new EventHandler<GroupedEventArgs>(m_grid_Grouped);
            _dataPresenter.Sorted += 
                new EventHandler<SortedEventArgs>(m_grid_Sorted);
            _dataPresenter.FieldPositionChanged += 
                new EventHandler<FieldPositionChangedEventArgs>(m_grid_FieldPositionChanged);
            m_grid.PreviewMouseRightButtonDown += m_grid_PreviewMouseRightButtonDown;
            m_grid.SelectedItemsChanged += m_grid_SelectedItemsChanged;
        }

        /// <summary>
        /// Order matters: DataContext is set before LoadUserCustomizations, because that method
        /// reads UserCustomizationsXML through ViewModel. Clearing m_listSelectedResources makes
        /// the next non-empty selection always reach the new view model; an empty one matches the
        /// empty list and is not sent.
        /// </summary>
        protected void SetViewModel(ResourceGridViewModel viewModel)
        {
            ResourceGridViewModel previous = null;
            m_listSelectedResources = new List<int>();
            previous = this.DataContext as ResourceGridViewModel;
            this.DataContext = viewModel;
            m_strUserCustomizationPath = FileUtils.GetApplicationCurrentUserDataDir(true) + @"ResourceGridUserCustomizations.xml";
            // A find window left open from before is shown again for the new view model.
            if (m_winFind != null && !m_bFindWindowClosing)
            {
                m_winFind.Visibility = Visibility.Visible;
            }
            LoadUserCustomizations();
        }

        /// <summary>
        /// Commits a check box edit as soon as its value changes, so the new value reaches the data
        /// item without the user leaving the cell.
        /// </summary>
        protected static void OnCheckBoxValueChanged(object sender, 
            RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                if (sender is XamCheckEditor)
                {
                    (sender as ValueEditor).EndEditMode(true, true);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ResourceGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Brings back the find window hidden by OnDeactivateView, unless it is closing.
        /// </summary>
        public void OnActivateView()
        {
            try
            {
                if (m_winFind != null && !m_bFindWindowClosing)
                {
                    m_winFind.Visibility = Visibility.Visible;
                }

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ResourceGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Hides the find window while the view is inactive and commits any cell edit in progress,
        /// so a half-typed value is not left in the editor.
        /// </summary>
        public void OnDeactivateView()
        {
            try
            {
                if (m_winFind != null && !m_bFindWindowClosing)
                {
                    m_winFind.Visibility = Visibility.Hidden;
                }

                // EndEditMode is only called when a cell is active and editing, since ActiveCell
                // may be null.
                if (m_grid.ActiveCell != null &&
                    m_grid.ActiveCell.IsInEditMode)
                {
                    m_grid.ActiveCell.EndEditMode();
                } 
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ResourceGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// In edit mode only the editor's text goes to the clipboard as plain text; otherwise the
        /// grid's Copy command copies the selected records or cells in its own format. The wait
        /// cursor is always reset in finally.
        /// </summary>
        public void OnEditCopy()
        {
            try
            {
                Cursor = Cursors.Wait;
                Cell cellActive = _dataPresenter.ActiveCell;
                if (cellActive != null && cellActive.IsInEditMode)
                {
                    //If in cell editing mode we don't want the rows to be copied to the 
                    //clipboard,
                    //we want just the cell's text to be copied.
                    Clipboard.SetText(
                        UtilsGrid.GetEditorForCell(cellActive).Text);
                }
                else
                {
                    _dataPresenter.ExecuteCommand(DataPresenterCommands.Copy);
                }
            }
            finally
            {
                Cursor = null;
            }
        }

        /// <summary>
        /// Common routine to check whether copy can be performed.
        /// </summary>
        public bool OnUpdateEditCopy()
        {
            Cell cellActive = _dataPresenter.ActiveCell;
            if (cellActive != null && cellActive.IsInEditMode)
            {
                return true;
            }
            else
            {
                return (DataPresenterCommands.Copy.CanExecute(null, 
                    _dataPresenter));
            }
        }

        /// <summary>
        /// Common routine to perform cut
        /// </summary>
        public void OnEditCut()
        {
            try
            {
                Cursor = Cursors.Wait;
                _dataPresenter.ExecuteCommand(DataPresenterCommands.Cut);
            }
            finally
            {
                Cursor = null;
            }
        }

        /// <summary>
        /// Common routine to check whether cut can be performed.
        /// </summary>
        public bool OnUpdateEditCut()
        {
            Cell cellActive = _dataPresenter.ActiveCell;
            if (cellActive != null && cellActive.IsInEditMode)
            {
                return true;
            }
            else
            {
                return (DataPresenterCommands.Cut.CanExecute(null, 
                    _dataPresenter));
            }
        }

        /// <summary>
        /// Common handling of paste event.
        /// </summary>
        public virtual void OnEditPaste()
        {
            try
            {
                Cursor = Cursors.Wait;
                Cell cellActive = _dataPresenter.ActiveCell;
                //Special handling if the user is in edit mode - we don't want the cell's 
                //DataItem to be replaced with
                //a clipboard object, we want just the cell's text to be replaced.
                if (cellActive != null && cellActive.IsInEditMode)
                { 
                    ValueEditor editor = 
                        UtilsGrid.GetEditorForCell(cellActive);
                    // Nothing happens when the cell has no editor or the clipboard has no text.
                    if (editor == null)
                        return;
                    if (Clipboard.ContainsText() == false)
                        return;
                    string str = Clipboard.GetText();
                    // A line break in the text is the cue that it holds more than one row.
                    if (str.Contains(
                        System.Environment.NewLine))
                    {
                        editor.EndEditMode(true, true);
                        _dataPresenter.ExecuteCommand(DataPresenterCommands.Paste);
                    }
                    else
                    {
                        // A text editor has its selection replaced, so text around the caret
                        // stays; other editors get their whole text replaced.
                        if (editor is XamTextEditor)
                        { 
                            (editor as XamTextEditor).SelectedText = 
                                str;
                        }
                        else
                        {
                            editor.Text = 
                                str;
                        }
                    }
                }
                else
                {
                    _dataPresenter.ExecuteCommand(DataPresenterCommands.Paste);
                }
            }
            finally
            {
                Cursor = null;
            }
        }

        /// <summary>
        /// Common routine to check whether the paste operation can be performed.
        /// </summary>
        public bool OnUpdateEditPaste()
        {
            bool bRetVal = false;
            if (Clipboard.ContainsData("CYLATRO GUI Clip Format V2.07") ||
                Clipboard.ContainsData("CYLATRO XML Clip Format V1"))
            {
                //Must paste into resources only
                if (GetSelectedResource() != null)
                    bRetVal = true;
            }
            else if (Clipboard.ContainsData(
                kstrXamDataGridClipboardFormat))
            {
                bRetVal = true;
            }
            else
            {
                //Always allow whatever behavior the grid supports when activation is
                //in the cell editor
                Cell cellActive = _dataPresenter.ActiveCell;
                if (cellActive != null && cellActive.IsInEditMode)
                {
                    return true;
                }
                bRetVal = DataPresenterCommands.Paste.CanExecute(null, _dataPresenter);
            }
            return bRetVal;
        }

        /// <summary>
        /// Deletes all currently selected rows from the grid.
        /// </summary>
        protected void DeleteSelectedRows()
        {
            List<IResourceItem> listItemsToDelete = 
                new List<IResourceItem>();
            List<ICrewSkill> listSkillsToDelete =
                new List<ICrewSkill>();
            string sPlural = "";
            string sPluralTrailingS = "";
            try
            {
                int selectedRecordCount = m_grid.SelectedItems.Records.Count;
                // Builds the count and plural suffix for the prompt: three records give " 3" and
                // "s", so it reads "delete the selected 3 resources"; one record leaves both empty
                // and reads "delete the selected resource".
                if (selectedRecordCount > 1)
                {
                    sPlural = " " + selectedRecordCount.ToString();
                    sPluralTrailingS = "s";
                }
                string sMsg = String.Format(
                    @"Are you sure that you want to delete the selected{0} resource{1} (this operation cannot be undone) ?", 
                    sPlural, sPluralTrailingS);
                if (System.Windows.Forms.DialogResult.Yes ==
                    System.Windows.Forms.MessageBox.Show(sMsg,
                        "Delete Selected Resources",
                            System.Windows.Forms.MessageBoxButtons.YesNo))
                {
                    // Items are gathered into lists before any delete, so the deletes do not
                    // change SelectedItems while it is being walked. All resources are deleted
                    // before any skills.
                    foreach (DataRecord selItem in 
                        m_grid.SelectedItems.Records.OfType<DataRecord>())
                    {
                        if (selItem.DataItem is IResourceItem)
                        {
                            listItemsToDelete.Add(selItem.DataItem as IResourceItem);
                        }
                        else if (selItem.DataItem is ICrewSkill)
                        {
                            listSkillsToDelete.Add(selItem.DataItem as ICrewSkill);
                        }
                    }
                    foreach(IResourceItem res in listItemsToDelete)
                    {
                        ViewModel.DeleteResource(res);
                    }
                    foreach (ICrewSkill skill in listSkillsToDelete)
                    {
                        ViewModel.DeleteSkill(skill);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ResourceGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// With selected records this deletes rows; with none it sends a Delete keystroke to
        /// whichever control has focus, which removes text in an open cell editor.
        /// </summary>
        public void OnEditClear()
        {
            if (m_grid.SelectedItems.Records.Count > 0)
            {
                DeleteSelectedRows();
            }
            else
            {
                //Send the DEL keypress to delete text from the edit box
                System.Windows.Forms.SendKeys.SendWait("{DEL}");
            }
        }

        /// <summary>
        /// Can clear be executed?
        /// </summary>
        public bool OnUpdateEditClear() 
        {
            return true;
        }

        /// <summary>
        /// Common routine for supporting undo
        /// </summary>
        public void OnEditUndo()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.Undo);
        }

        /// <summary>
        /// Common routine for supporting undo
        /// </summary>
        public bool OnUpdateEditUndo()
        {
            return DataPresenterCommands.Undo.CanExecute(null, m_grid);
        }

        /// <summary>
        /// Common routine for supporting redo
        /// </summary>
        public void OnEditRedo()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.Redo);
        }

        /// <summary>
        /// Common routine for supporting redo
        /// </summary>
        public bool OnUpdateEditRedo()
        {
            return DataPresenterCommands.Redo.CanExecute(null, m_grid);
        }

        /// <summary>
        /// Let tab support be provided by the grid. This code is here for OnUpdate
        /// routines to turn the tab control between and out of this grid.
        /// </summary>
        public void OnNextPane()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.CellNextByTab);
        }

        public void OnPrevPane()
        {
            m_grid.ExecuteCommand(DataPresenterCommands.CellPreviousByTab);
        }

        /// <summary>
        /// Display the find window and support find operations
        /// </summary>
        public void OnEditSearch()
        {
            try
            {
                if (m_winFind != null && !m_bFindWindowClosing)
                {
                    m_winFind.Visibility = Visibility.Visible;
                    m_winFind.Activate();
                    return;
                }
                m_bFindWindowClosing = false;
                m_winFind = new FindWindow();
                // Both close paths, the window's own Closing event and the view model's
                // RequestClose, set the closing flag and drop the reference, so the next search
                // builds a new window.
                m_winFind.Closing += (s, args) =>
                    {
                        m_bFindWindowClosing = true;
                        m_winFind = null;
                    };
                FindWindowViewModel fwvm = new FindWindowViewModel();
                fwvm.RequestClose += (s, args) =>
                {
                    m_bFindWindowClosing = true;
                    m_winFind.Close();
                    m_winFind = null;
                };
                fwvm.FindNextRequest += FindNextRequest;
                m_winFind.DataContext = fwvm;
                // Setting the Win32 owner keeps the WPF window above the host window, which is
                // known only by handle.
                IntPtr hWndOwner = ViewModel.Win32Hwnd;
                WindowInteropHelper hwh = new WindowInteropHelper(m_winFind);
                hwh.Owner = hWndOwner;
                Win32.RECT rctOwner = default(Win32.RECT);
                HandleRef TopHandle = new HandleRef(this, hWndOwner);
                bool bSuccess = Win32.GetWindowRect(TopHandle, out rctOwner);
                if (bSuccess)
                {
                    m_winFind.WindowStartupLocation = WindowStartupLocation.Manual;
                    // Centres the window on the owner's rectangle: an owner from Left 100 to Right
                    // 900 with a find window 400 wide gives xdif 400, halfxdif 200 and Left 300.
                    // Top is worked out the same way. If GetWindowRect fails, the default startup
                    // location is kept.
                    // The rectangle is in device pixels, so it is converted to device-independent
                    // units first.
                    Matrix mtxFromDevice = PresentationSource.FromVisual(this)?.CompositionTarget?.TransformFromDevice ?? Matrix.Identity;
                    Point ptTopLeft = mtxFromDevice.Transform(new Point(rctOwner.Left, rctOwner.Top));
                    Point ptBottomRight = mtxFromDevice.Transform(new Point(rctOwner.Right, rctOwner.Bottom));
                    int xdif = (int)(ptBottomRight.X - ptTopLeft.X) - (int)m_winFind.Width;
                    int halfxdif = xdif / 2;
                    int ydif = (int)(ptBottomRight.Y - ptTopLeft.Y) - (int)m_winFind.Height;
                    int halfydif = ydif / 2;
                    m_winFind.Left = ptTopLeft.X + halfxdif;
                    m_winFind.Top = ptTopLeft.Y + halfydif;
                }
                m_winFind.Show();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message,
                    ResourceGridCtrl.ProductName);
            }
        }


        /// <summary>
        /// Walks cells forward from the active cell with UtilsGrid.GetNextCell until a match is
        /// found or it returns null. A match becomes the active, only selected cell and is put in
        /// edit mode, so the next Find Next starts after it. Otherwise a message reports no match.
        /// </summary>
        public void FindNextRequest(object sender, EventArgs e)
        {
            FindWindowViewModel vm =
                sender as FindWindowViewModel;
            Cell cellActual = null;
            Cell cellActive = null;
            string sTextToFind = "";
            string sTextToFindInPlace = "";
            bool bMatchCase = false;
            bool bMatchEntireCellContent = false;
            bool bSearchHiddenFields = false;
            bool bMatchFound = false;
            string sDisplayValue = "";
            try
            {
                this.Cursor = Cursors.Wait;
                if (null == vm) return;
                sTextToFind = vm.SearchText;
                bMatchCase = vm.MatchCase;
                bMatchEntireCellContent = vm.MatchEntireCellContents;
                bSearchHiddenFields = vm.SearchHiddenFields;
                // Upper-cased once here for the case-insensitive contains test, which upper-cases
                // each cell's text the same way.
                sTextToFindInPlace =
                    sTextToFind.ToUpper();
                cellActive = m_grid.ActiveCell;
                while (!bMatchFound &&
                    (cellActual = UtilsGrid.GetNextCell(m_grid,
                        cellActive)) != null)
                {
                    // cellActive is moved on before any skip, so the continue below still moves
                    // the search forward instead of asking for the same cell again.
                    cellActive = cellActual;
                    // Cells in fields that are not visible are passed over unless hidden fields
                    // are being searched.
                    if (!bSearchHiddenFields &&
                        cellActual.Field != null &&
                        cellActual.Field.Visibility != Visibility.Visible)
                    {
                        continue;
                    }
                    // The text compared is what the user sees: the text editor's DisplayText wins
                    // over the presenter's Value. The cell's raw Value is used only when no
                    // presenter exists for the cell; a null value compares as the empty string.
                    sDisplayValue = "";
                    CellValuePresenter cvp =
                        CellValuePresenter.FromCell(cellActual);
                    if (null != cvp)
                    {
                        if (null != cvp.Value)
                        {
                            sDisplayValue = cvp.Value.ToString();
                        }
                        var editorText =
                            cvp.Editor as XamTextEditor;
                        if (null != editorText)
                        {
                            sDisplayValue = editorText.DisplayText;
                        }
                    }
                    else
                    {
                        if (null != cellActual.Value)
                        {
                            sDisplayValue = cellActual.Value.ToString();
                        }
                    }
                    // Partial match tests containment: searching "pump" without match case finds
                    // "Pump A", since "PUMP A" contains "PUMP". Whole-content match uses
                    // string.Compare with ignoreCase set to !bMatchCase, so "pump" matches "Pump"
                    // only when case is ignored and never matches "Pump A".
                    if (!bMatchEntireCellContent)
                    {
                        if (!bMatchCase)
                        {
                            bMatchFound =
                                sDisplayValue.ToUpper().Contains(
                                sTextToFindInPlace);
                        }
                        else
                        {
                            bMatchFound = sDisplayValue.Contains(
                                sTextToFind);
                        }
                    }
                    else
                    {
                        bMatchFound = string.Compare(sDisplayValue,
                            sTextToFind, !bMatchCase) == 0;
                    }
                }
                if (bMatchFound && cellActual != null)
                {
                    // A match found in a hidden field makes that field visible so the selected
                    // cell can be seen.
                    if (bSearchHiddenFields &&
                        cellActual.Field != null &&
                        cellActual.Field.Visibility != Visibility.Visible)
                    {
                        cellActual.Field.Visibility =
                            Visibility.Visible;
                    }
                    m_grid.ActiveCell = cellActual;
                    // All field, record and cell selections are cleared first, so only the found
                    // cell stays selected.
                    m_grid.SelectedItems.Fields.Clear();
                    m_grid.SelectedItems.Records.Clear();
                    m_grid.SelectedItems.Cells.Clear();
                    m_grid.SelectedItems.Cells.Add(cellActual);
                    //Place cell in edit mode
                    m_grid.ExecuteCommand(DataPresenterCommands.StartEditMode);
                }
                else
                {
                    this.Cursor = null;
                    MessageBox.Show("No match found!");
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message,
                    ResourceGridCtrl.ProductName);
            }
            finally
            {
                this.Cursor = null;
            }
        }

        void m_grid_CellActivated(object sender, CellActivatedEventArgs e)
        {
        }

        /// <summary>
        /// Returns the resource behind a record: a resource row gives itself, a skill row gives its
        /// crew through ViewModel.GetCrewFromSkill, and a null record or any other item type gives
        /// null.
        /// </summary>
        private IResourceItem GetResourceFromDataRecord(DataRecord dataRecord)
        {
            object resRecord = dataRecord?.DataItem;
            IResourceItem resourceItem = resRecord as IResourceItem;
            if (resourceItem == null)
            {
                ICrewSkill skill = resRecord as ICrewSkill;
                if (skill != null)
                {
                    resourceItem = ViewModel.GetCrewFromSkill(skill);
                }
            }
            return resourceItem;
        }

        /// <summary>
        /// Double-clicking a record selector opens full properties for the row's resource, or for
        /// the crew that owns a skill row.
        /// </summary>
        private void RecordSelector_MouseDoubleClick(object sender, 
            MouseButtonEventArgs e)
        {
            RecordSelector rs = sender as RecordSelector;
            DataRecord dr = rs?.Record as DataRecord;
            IResourceItem resourceItem = GetResourceFromDataRecord(dr);
            if (resourceItem != null)
            {
                OwnerCollection.ShowProperties(resourceItem, "");
            }
        }

        /// <summary>
        /// Records the pressed cell presenter; Handled stays false so the grid still does its own
        /// click handling.
        /// </summary>
        private void CVP_PreviewMouseLeftButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            CellValuePresenter cvp = sender as CellValuePresenter;
            if (cvp != null)
            {
                m_cellLastClicked = cvp;
                e.Handled = false;
            }
        }

        /// <summary>
        /// Waits 200 ms, then queues the check at SystemIdle priority so it runs after the grid has
        /// dealt with the press. Only if the left button is up by then, so a plain click and not a
        /// hold or drag, does the cell enter edit mode. A check editor also has its value flipped,
        /// so one click toggles the box.
        /// </summary>
        private void CVP_MouseLeftButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            System.Threading.Thread.Sleep(200);
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (e.MouseDevice.LeftButton ==
                    MouseButtonState.Released)
                {
                    CellValuePresenter cvp =
                        sender as CellValuePresenter;
                    (sender as CellValuePresenter)?.StartEditMode();
                    if (cvp.Editor is XamCheckEditor)
                    {
                        bool bValue = cvp.Value != null && (bool)cvp.Value;
                        bValue = !bValue;
                        cvp.Value = bValue;
                    }
                }
            }), System.Windows.Threading.DispatcherPriority.SystemIdle);
        }

        /// <summary>
        /// Keys not listed below open edit mode on the cell, so typing goes straight into it. Left,
        /// Right, Tab, keys pressed with Control as the only modifier, and the left Shift key on
        /// its own are left to the grid.
        /// </summary>
        private void CVP_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = false;
            if (e.Key != Key.Left && e.Key != Key.Right &&
                e.Key != Key.Tab &&
                Keyboard.Modifiers != ModifierKeys.Control &&
                (Keyboard.Modifiers != ModifierKeys.Shift ||
                e.Key != Key.LeftShift))
            {
                CellValuePresenter cvp = sender as CellValuePresenter;
                if (null != cvp)
                {
                    // Up and Down commit the edit, move one cell and reopen edit mode there, so
                    // the user can edit a column row by row. Handled is set so the grid does not
                    // move a second time.
                    if (e.Key == Key.Up || e.Key == Key.Down)
                    {
                        cvp.EndEditMode(true, true);
                        e.Handled = true;
                        if (e.Key == Key.Up)
                        {
                            m_grid.ExecuteCommand(DataPresenterCommands.CellAbove);
                        }
                        else
                        {
                            m_grid.ExecuteCommand(DataPresenterCommands.CellBelow);
                        }
                        m_grid.ExecuteCommand(DataPresenterCommands.StartEditMode);
                    }
                    else if (!cvp.IsInEditMode)
                    {
                        cvp.StartEditMode();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the record of the pressed cell once the button comes up on that same cell.
        /// </summary>
        private void CVP_PreviewMouseLeftButtonUp(object sender,
            MouseButtonEventArgs e)
        {
            CellValuePresenter cvp = sender as CellValuePresenter;
            if (cvp != null && cvp == m_cellLastClicked)
            {
                m_cellLastClicked = null;
            }

        }

        /// <summary>
        /// Right-clicking a column header selects only that column, so the header's context menu
        /// works on it.
        /// </summary>
        private void FieldLabel_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            LabelPresenter lp = sender as LabelPresenter;
            if (lp != null)
            {
                m_grid.SelectedItems.Fields.Clear();
                m_grid.SelectedItems.Fields.Add(lp.Field);
            }
        }

        private void m_grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void FailureParam1ToolTipOpening(object sender, ToolTipEventArgs e)
        {

        }

        /// <summary>
        /// Field chooser lists fields alphabetically and hides its field group selector.
        /// </summary>
        private void m_grid_FieldChooserOpening(object sender,
            FieldChooserOpeningEventArgs e)
        {
            e.FieldChooser.FieldDisplayOrder =
                FieldChooserDisplayOrder.Alphabetical;
            e.FieldChooser.FieldGroupSelectorVisibility =
                System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Updates context menu items to the current selection and clipboard just before the menu
        /// opens. Text that names the selected resource uses its Description, or "&lt;unnamed&gt;"
        /// when that is empty or no single resource resolves.
        /// </summary>
        private void m_grid_ContextMenuOpening(object sender, 
            ContextMenuEventArgs e)
        {
            IResourceItem resourceSelected = null;
            string sDescValue = "";
            string sHeader = "";
            string sMenuItem = "";
            try
            {
                resourceSelected = GetSelectedResource();
                sDescValue = 
                    resourceSelected?.Description;
                if (String.IsNullOrEmpty(sDescValue))
                {
                    sDescValue = "<unnamed>";
                }
                // Header becomes plural with more than one record: two records show "Copy Selected
                // Resources".
                if (m_grid.SelectedItems.Records.Count > 0)
                {
                    sMenuItem = "Copy Selected Resource";
                    if (m_grid.SelectedItems.Records.Count > 1)
                    {
                        sMenuItem += "s";
                    }
                    m_miCopySelectedResources.Header = sMenuItem;
                    m_miCopySelectedResources.IsEnabled = true;
                }
                else
                {
                    m_miCopySelectedResources.IsEnabled = false;
                }
                m_miCopySelectedCells.IsEnabled = (m_grid.SelectedItems.Cells.Count > 0);
                m_miPaste.IsEnabled = OnUpdateEditPaste();
                // The custom formats paste into one resource, so the header names it; other
                // content keeps the plain "Paste".
                if (Clipboard.ContainsData("CYLATRO GUI Clip Format V2.07") ||
                    Clipboard.ContainsData("CYLATRO XML Clip Format V1"))
                {
                    sHeader = string.Format("Paste into Resource '{0}'", sDescValue);
                }
                else
                {
                    sHeader = "Paste";
                }
                m_miPaste.Header = sHeader;
                m_miFind.IsEnabled = true;
                m_miReplaceAllWithFirstEntry.IsEnabled =
                    OnUpdateReplaceAllWithFirstEntry();
                m_miDeleteSelectedResources.IsEnabled = (m_grid.SelectedItems.Records.Count > 0);
                // Full Properties is shown only when GetSelectedResource resolves a resource,
                // which is what lets its click handler pass that resource on.
                if (null != resourceSelected)
                {
                    m_miEditInSyvenorProperties.Visibility = Visibility.Visible;
                    m_miEditInSyvenorProperties.Header = string.Format(
                        "Full Properties '{0}'...", sDescValue);
                }
                else
                {
                    m_miEditInSyvenorProperties.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message,
                    ResourceGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Copying whole resources is posted to the host's command source rather than done by the
        /// grid, and only when records are selected.
        /// </summary>
        private void m_miCopySelectedResources_Click(object sender, RoutedEventArgs e)
        {
            try {
                if (m_grid.SelectedItems.Records.Count > 0)
                {
                    ViewModel.PostCommandToCommandSource(
                      kuiGuiCopyCommand);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message,
                    ResourceGridCtrl.ProductName);
            }
        }

        private void m_miCopySelectedCells_Click(object sender, RoutedEventArgs e)
        {
            try {
                OnEditCopy();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message,
                    ResourceGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// The custom formats are passed to the host's command source; anything else goes through
        /// OnEditPaste and the grid.
        /// </summary>
        private void m_miPaste_Click(object sender, RoutedEventArgs e)
        {
            try {
                // check if this CF is supported
                if (Clipboard.ContainsData("CYLATRO GUI Clip Format V2.07") ||
                    Clipboard.ContainsData("CYLATRO XML Clip Format V1"))
                {
                    ViewModel.PostCommandToCommandSource(
                        kuiGuiPasteClipCommand);
                }
                else
                {
                    OnEditPaste();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message,
                    ResourceGridCtrl.ProductName);
            }
        }

        private void m_miFind_Click(object sender, RoutedEventArgs e)
        {
            this.OnEditSearch();
        }

        private void m_miDeleteSelectedResources_Click(object sender, RoutedEventArgs e)
        {
           this.OnEditClear();
        }
        
        /// <summary>
        /// The fill is allowed only for two or more selected cells in one field whose record
        /// indices rise strictly in the order the selection is walked. For example cells of one
        /// field in records 2, 5 and 7 pass; records 5 then 2 fail because 5 &gt;= 2; a cell from
        /// another field fails.
        /// </summary>
        protected bool OnUpdateReplaceAllWithFirstEntry()
        {
            int iFieldIndex = -1;
            int prevIndex = -1;
            bool bValidSelection = true;
            try
            {
                if (m_grid.SelectedItems.Cells.Count < 2)
                {
                    bValidSelection = false;
                }
                foreach (var selCell in m_grid.SelectedItems.Cells)
                {
                    if (iFieldIndex == -1)
                    {
                        iFieldIndex = selCell.Field.Index;
                    }
                    if (iFieldIndex != selCell.Field.Index)
                    {
                        bValidSelection = false;
                        break;
                    }
                    if (prevIndex >= selCell.Record.Index)
                    {
                        bValidSelection = false;
                        break;
                    }
                    prevIndex = selCell.Record.Index;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message,
                    ResourceGridCtrl.ProductName);
            }
            return bValidSelection;
        }

        /// <summary>
        /// Copies the first selected cell's value into every other selected cell. It relies on
        /// OnUpdateReplaceAllWithFirstEntry, which enables the menu item, for the single-column
        /// check, and only checks for at least two cells.
        /// </summary>
        protected void OnReplaceAllWithFirstEntry()
        {
            object value = null;
            List<Cell> listCells = new List<Cell>();
            try
            {
                // Selection-change syncing is unhooked during the writes and rehooked in finally,
                // so ViewModel.SetSelection is not called mid-fill and the handler is restored
                // even after an error.
                m_grid.SelectedItemsChanged -= m_grid_SelectedItemsChanged;
                if (m_grid.SelectedItems.Cells.Count >= 2)
                {
                    Cursor = Cursors.Wait;
                    // The selection is copied to a list so the first cell can be read by index.
                    foreach (var selCell in
                        m_grid.SelectedItems.Cells)
                    {
                        listCells.Add(selCell);
                    }
                    value = listCells[0].Value;
                    for (int i = 1; i < listCells.Count; i++)
                    {
                        var cell = listCells[i];
                        if (cell.Value != value)
                        {
                            cell.Value = value;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message,
                    ResourceGridCtrl.ProductName);
            }
            finally
            {
                m_grid.SelectedItemsChanged += m_grid_SelectedItemsChanged;
                Cursor = null;
            }
        }


        private void m_miReplaceAllWithFirstEntry_Click(object sender, RoutedEventArgs e)
        {
            OnReplaceAllWithFirstEntry();
        }

        /// <summary>
        /// The menu item is visible only when ContextMenuOpening resolved a resource for the same
        /// selection.
        /// </summary>
        private void m_miEditInSyvenorProperties_Click(object sender, RoutedEventArgs e)
        {
            IResourceItem resourceSelected = GetSelectedResource();
            OwnerCollection.ShowProperties(resourceSelected, "");
        }

        /// <summary>
        /// Exactly one selected record gives that record's resource, or its crew for a skill row.
        /// Otherwise the active cell's record is used the same way. No active cell with zero or
        /// several records gives null, as does any exception, which is traced and shown.
        /// </summary>
        protected IResourceItem GetSelectedResource()
        {
            IResourceItem resourceSelected = null;
            try
            {
                if (m_grid.SelectedItems.Records.Count == 1)
                {
                    DataRecord dr = 
                        m_grid.SelectedItems.Records[0] as DataRecord;
                    if (dr != null)
                    {
                        resourceSelected = GetResourceFromDataRecord(dr);
                    }
                }
                else if (m_grid.ActiveCell?.Record?.DataItem != null)
                {
                    resourceSelected =
                        m_grid.ActiveCell.Record.DataItem as IResourceItem;
                    if (resourceSelected == null)
                    {
                        resourceSelected =
                            GetResourceFromDataRecord(m_grid.ActiveCell.Record);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message,
                    ResourceGridCtrl.ProductName);
            }
            return resourceSelected;
        }


        /// <summary>
        /// A combo that cannot be typed into has its edit committed as soon as a value is picked,
        /// so the choice applies at once.
        /// </summary>
        private void m_grid_CellChanged(object sender,
            CellChangedEventArgs e)
        {
            XamComboEditor xce = null;
            if (e.Editor is XamComboEditor)
            {
                xce = e.Editor as XamComboEditor;
                    if (null != xce && !xce.IsEditable)
                    {
                        e.Editor.EndEditMode(true, true);
                    }
            }
        }


        #region User Customization Persistence

        /// <summary>
        /// Moving, sorting and grouping columns each save the layout at once, so the view model
        /// always holds the latest customization XML.
        /// </summary>
        private void m_grid_FieldPositionChanged(object sender, FieldPositionChangedEventArgs e)
        {
            SaveUserCustomizations();
        }

        private void m_grid_Sorted(object sender, SortedEventArgs e)
        {
            SaveUserCustomizations();
        }

        private void m_grid_Grouped(object sender, GroupedEventArgs e)
        {
            SaveUserCustomizations();
        }

        /// <summary>
        /// Does nothing when no XML is stored. Load errors are only traced, so a bad saved layout
        /// leaves the default layout without bothering the user.
        /// </summary>
        public void LoadUserCustomizations()
        {
            try
            {
                if (!string.IsNullOrEmpty(ViewModel.UserCustomizationsXML))
                {
                    m_grid.LoadCustomizations(ViewModel.UserCustomizationsXML);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stores the grid's customizations on the view model as XML; errors are only traced.
        /// </summary>
        protected void SaveUserCustomizations()
        {
            try
            {
                string strUserCustomizations = m_grid.SaveCustomizations();
                ViewModel.UserCustomizationsXML = strUserCustomizations;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Resets the grid's customizations and empties the stored XML, so later loads skip it
        /// until something is saved again.
        /// </summary>
        private void m_miClearUserConfigurationSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                m_grid.ClearCustomizations(CustomizationType.All);
                ViewModel.UserCustomizationsXML = "";
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// Stops at the first visual whose parent's runtime type name is exactly
        /// DataRecordPresenter's full name, and stores that parent as the clicked record presenter.
        /// </summary>
        public HitTestResultBehavior HitTestResultFunc(HitTestResult result)
        {
            DependencyObject locationTested = result.VisualHit;
            if (VisualTreeHelper.GetParent(locationTested).GetType().ToString() ==
                    "Infragistics.Windows.DataPresenter.DataRecordPresenter")
            {
                m_hitTestDataRecordPresenterClicked = 
                    (VisualTreeHelper.GetParent(locationTested) as DataRecordPresenter);
                return HitTestResultBehavior.Stop;
            }
            return HitTestResultBehavior.Continue;
        }

        /// <summary>
        /// Every visual is kept for hit testing; only the result callback chooses.
        /// </summary>
        public HitTestFilterBehavior HitTestFilterFunc(DependencyObject potentialHitTestTarget)
        {
            return HitTestFilterBehavior.Continue;
        }

        /// <summary>
        /// The view model's label of each generated field whose label names the document's units
        /// or currency.
        /// </summary>
        protected static readonly Dictionary<string, string> s_mapModelLabels = new Dictionary<string, string>
        {
            { "MobilizationTimeLow", nameof(ResourceGridViewModel.MobTimeLowLabel) },
            { "MobilizationTimeHigh", nameof(ResourceGridViewModel.MobTimeHighLabel) },
            { "CostMobDemob", nameof(ResourceGridViewModel.MobDemobCostLabel) },
            { "HourlyRate", nameof(ResourceGridViewModel.HourlyRateLabel) },
            { "HourlyRateOverride", nameof(ResourceGridViewModel.HourlyRateOverrideLabel) },
            { "UnitCost", nameof(ResourceGridViewModel.UnitCostLabel) },
            { "DailyRate", nameof(ResourceGridViewModel.DayRatesLabel) }
        };

        /// <summary>
        /// Loads customizations again once the grid has built a field layout, in addition to the
        /// load in SetViewModel. The grid builds a layout per item type (resources, a crew's
        /// skills); the fields the view model words a label for are bound to it first.
        /// </summary>
        private void xamDataGrid_FieldLayoutInitialized(object sender,
            FieldLayoutInitializedEventArgs e)
        {
            foreach (Field fld in e.FieldLayout.Fields)
            {
                string strLabel;
                if (s_mapModelLabels.TryGetValue(fld.Name, out strLabel))
                {
                    BindingOperations.SetBinding(fld, FieldItem.LabelProperty, new Binding("DataContext." + strLabel) { Source = this });
                }
            }
            LoadUserCustomizations();
        }


        /// <summary>
        /// Resolves the clicked row and cell before the context menu opens, and adjusts selection
        /// so the menu acts on what was clicked. It only acts on rows whose item is a resource;
        /// skill rows and empty areas are left to the grid.
        /// </summary>
        private void m_grid_PreviewMouseRightButtonDown(object sender,
            MouseButtonEventArgs e)
        {
            try
            {
                // Earlier hit results are cleared so a click outside any row cannot reuse the last
                // row.
                m_hitTestDataRecordPresenterClicked = null;
                m_resourceHitTestClicked = null;
                m_hitTestCellValuePresenterClicked = 
                    Utilities.GetAncestorFromType(e.OriginalSource as DependencyObject, typeof(CellValuePresenter), false) as CellValuePresenter;
                VisualTreeHelper.HitTest(m_grid,
                    new HitTestFilterCallback(HitTestFilterFunc),
                    new HitTestResultCallback(HitTestResultFunc),
                    new PointHitTestParameters(
                      e.GetPosition((UIElement)sender)));
                if (m_hitTestDataRecordPresenterClicked != null)
                {
                    DataRecord dr =
                        m_hitTestDataRecordPresenterClicked?.Record as DataRecord;
                    if (dr != null)
                    {
                        m_resourceHitTestClicked = dr.DataItem as IResourceItem;
                        if (m_resourceHitTestClicked != null)
                        {
                            //Hit test entry submitted a record and a cell. Determine
                            //appropriate behavior based upon where the right button mouse click 
                            //occurred
                            if (m_hitTestCellValuePresenterClicked != null)
                            {
                                // Right-clicking the cell being edited commits the edit and leaves
                                // the selection as it is.
                                if (m_hitTestCellValuePresenterClicked.IsInEditMode)
                                {
                                    //The user right mouse clicked the in the presenter of a cell that is in 
                                    //active edit mode. End the edit mode, accepting the changes.
                                    m_hitTestCellValuePresenterClicked.EndEditMode(true, false);
                                }
                                else if (!m_hitTestCellValuePresenterClicked.IsSelected &&
                                    !dr.IsSelected)
                                {
                                    //The user right mouse clicked the in the presenter of a cell that is not currently
                                    //active. Clear out all current selection, select the right mouse clicked record.
                                    //The cell to be selected will be handled by the grid's default handling.
                                    m_grid.SelectedItems.Fields.Clear();
                                    m_grid.SelectedItems.Records.Clear();
                                    m_grid.SelectedItems.Cells.Clear();
                                    m_grid.SelectedItems.Records.Add(dr);

                                    // The clicked resource also becomes the view model's active
                                    // record.
                                    ViewModel.ActiveRecord = m_resourceHitTestClicked;
                                }
                            }
                            else
                            {
                                //If the right mouse click doesn't occur within the 
                                //CellValuePresenter or LabelPresenter of a row, we want to
                                //have an easy customer experience to be able to copy values to/from
                                //the grid. If the selected item doesn't contain this selection,
                                //change the selection collection to have this item as the selected item
                                //grid's default handling.
                                if (!m_grid.SelectedItems.Records.Contains(dr))
                                {
                                    m_grid.SelectedItems.Fields.Clear();
                                    m_grid.SelectedItems.Records.Clear();
                                    m_grid.SelectedItems.Cells.Clear();
                                    m_grid.SelectedItems.Records.Add(dr);

                                    ViewModel.ActiveRecord = m_resourceHitTestClicked;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message,
                    ResourceGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Gathers the Tag of each selected resource row, sorts them and calls
        /// ViewModel.SetSelection only when the sorted list differs from the last one sent.
        /// Selecting tags 7 and 3 gives [3, 7], the same as an earlier [3, 7], so no call is made;
        /// skill rows add nothing.
        /// </summary>
        private void m_grid_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
        {
            List<int> listResids = new List<int>();
            IResourceItem resource = null;
            bool bChangedFromLast = true;
            try
            {
                foreach (var curRecord in m_grid.SelectedItems.Records)
                {
                    if (curRecord is DataRecord)
                    {
                        resource = (curRecord as DataRecord).DataItem as IResourceItem;
                        if (resource != null)
                        {
                            listResids.Add(resource.Tag);
                        }
                    }
                }
                // Sorting makes the comparison ignore the order in which records were selected.
                listResids.Sort();
                if (listResids.Count == m_listSelectedResources.Count)
                {
                    bChangedFromLast = false;
                    for (int i = 0; i < listResids.Count; i++)
                    {
                        if (listResids[i] != m_listSelectedResources[i])
                        {
                            bChangedFromLast = true;
                            break;
                        }
                    }
                }
                if (bChangedFromLast)
                {
                    m_listSelectedResources = listResids;
                    ViewModel.SetSelection(listResids);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message,
                    ResourceGridCtrl.ProductName);
            }
        }

    }
}

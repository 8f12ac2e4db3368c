/*
 * Holds one capacity table as a bindable list of time-stamped rows, plus its set of branch
 * columns, loaded from a product XML element and shown as either a grid or a chart. BindingList
 * events for adding, item changes and deletions are forwarded to the owning FlowGridCtrl through
 * OnGridUpdated, together with the current suspend flags, so the host can validate and recompute
 * tables. Commands let the view insert single rows or date series, toggle the view, and act on the
 * node behind the last selected grid field. The shared MainViewVM owner supplies sibling products
 * for view-mode propagation, phase combining and the sales profile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using OBBEBEX.Shared;
using static OBBEBEX.Shared.GUI32;
using static OBBEBEX.Shared.Win32;
using FlowGrid.MVVMHelper;
using FlowGrid.View;
using Infragistics.Windows.DataPresenter;
using System.Windows.Threading;
using System.Windows.Forms.DataVisualization.Charting;
using System.Diagnostics;

namespace FlowGrid.ViewModel
{
    /// <summary>
    /// Represents a combination of flow product and flow profile data.
    /// In order for data to show correctly: bind a grid to this VM then bind a YTool/XYSeries from
    /// vmProductData.BranchColumns[i].VM_ProfileData to display using the "Profile ColX" columns with units based on
    /// the flow product units and time typical of all events.
    /// </summary>
    public class FlowProductVM : BindingList<FlowRowVM>, IFlowProductVM, INotifyPropertyChanged, IDisposable
    {
        #region MEMBER_VARIABLES
        /// <summary>
        /// Host control that receives every OnGridUpdated notification and every save, lock and
        /// property request; Win32Hwnd returns IntPtr.Zero while it is null.
        /// </summary>
        protected FlowGridCtrl _ownerCtrl = null;
        /// <summary>
        /// Shared owner of all product tables. The owner-derived properties below fall back to
        /// fixed defaults (false, empty string, 0, 2000, 1) when it is null.
        /// </summary>
        protected MainViewVM _ownerModel = null;
        protected ViewModeType _viewMode;

        protected AppFamily _appFamily;

        /// <summary>
        /// The constructor assigns this field directly, with no save request; only the
        /// UserCustomizationsXML setter goes through SetUserCustomizationXML, which also asks the
        /// host to persist the value.
        /// </summary>
        protected string _strUserCustomizationsXML = "";

        protected CapTableID _tableID = CapTableID.eNetNormalCap;                 // Type of table
        protected PhaseType _phaseType = PhaseType.eLiquid;            // Type of phase
        protected PhaseType _primaryPhase = PhaseType.eLiquid;
        /// <summary>
        /// Has no initializer, so it starts as eLiquid (value 0) until LoadFromXML or the setter
        /// assigns it.
        /// </summary>
        protected PhaseType _secondaryPhase;

        /// <summary>
        /// LoadFromXML passes -1 as the default when it reads this attribute.
        /// </summary>
        protected int _nFlowStreamID;                  // ID cross reference to ToolProxy
        protected string _strProductName = "";              // Product Name
        protected string _strFlowStreamUnits = "";          // Rate units for product
        protected bool _bUseMaxCapRules = false;            // True if system must follow max cap rules when calculating losses
        protected bool _bPercentageMode = false;            // For Taro; true if the MaroVue grid is displaying values in percents; false when in actuals
        protected bool _bReadOnlyTable = false;

        /// <summary>
        /// Reference point for InsertRow and InsertSeries; InsertRow can only execute while this is
        /// non-null.
        /// </summary>
        protected FlowRowVM _selectedRecord = null;     // Most recently selected row in the table

        protected ObservableCollection<BranchColumn> _columnCollection = new ObservableCollection<BranchColumn>();

        /// <summary>
        /// While true, FlowRow_Changed returns at once; RefreshRowNumbers raises it so that
        /// renumbering rows is not forwarded to the host as user edits.
        /// </summary>
        protected bool _bSuspendGUIUpdateEvent = false;
        /// <summary>
        /// This flag and the next are passed unchanged in every row-level OnGridUpdated call.
        /// PerformBulkDelete raises both so the host can skip per-row validation and recalculation,
        /// then it triggers each one once at the end.
        /// </summary>
        protected bool _bSuspendGUIValidation = false;
        protected bool _bSuspendGUICalcNormalMaxCapTables = false;

        /// <summary>
        /// Holds the LastChangeGuid of the last row change that FlowRow_Changed forwarded. A later
        /// ItemChanged carrying the same guid is dropped, so one edit reaches the host once even if
        /// the list reports it repeatedly.
        /// </summary>
        protected Guid _guidLastChange = Guid.NewGuid(); // A clunky way to prevent infinite ping-pong calls from repeatedly being generated

        FieldInfoTag _fieldLastSelectedInGrid = null;

        /// <summary>
        /// StackedArea is also the value InitializeDefaultsAccordingToProductType resets this to.
        /// </summary>
        protected System.Windows.Forms.DataVisualization.Charting.SeriesChartType _seriesChartType = SeriesChartType.StackedArea;
        /// <summary>
        /// Stays -1 until InitializeDefaultsAccordingToProductType sets it to this table's own id,
        /// which it does for every table except eNetActualCap and eNetMaxCap.
        /// </summary>
        protected int _nChartSelectStreamTableID = -1;

        #endregion
        #region PROPERTIES

        public MainViewVM OwnerModel { get { return _ownerModel; } }

        public AppFamily Family { get { return _appFamily; } }

        /// <summary>
        /// Reads the owner control once into a local before testing it. With no host control this
        /// returns IntPtr.Zero; InsertSeries then cannot read a parent rectangle and leaves its
        /// dialog at the default startup position.
        /// </summary>
        public IntPtr Win32Hwnd
        {
            get
            {
                FlowGridCtrl ctrl = _ownerCtrl;
                return (ctrl == null) ? IntPtr.Zero : ctrl.Win32Hwnd;
            }
        }

        /// <summary>
        /// Assigning this persists the value through the host as well as storing it locally.
        /// </summary>
        public string UserCustomizationsXML
        {
            get
            {
                return _strUserCustomizationsXML;
            }
            set
            {
                SetUserCustomizationXML(value);
            }
        }

        /// <summary>
        /// The numeric CapTableID; every request to the host identifies this table by this value.
        /// </summary>
        public int TableIdentifier
        {
            get
            {
                return (int)_tableID;
            }
        }

        #region BRANCHCOLUMN VM PROPERTIES
        #endregion // BRANCHCOLUMN VM PROPERTIES

        #region OWNER VM PROPERTIES
        public bool IsSyvenor8
        {
            get { return _ownerModel?.IsSyvenor8 ?? false; }
        }

        public bool IsSyvenor
        {
            get { return _ownerModel?.IsSyvenor ?? false; }
        }

        public bool IsTaro
        {
            get { return _ownerModel?.IsTaro ?? false; }
        }

        public string DesCapUnits
        {
            get { return _ownerModel?.DesCapUnits ?? ""; }
        }

        public string DesCapTimeUnits
        {
            get { return _ownerModel?.DesCapTimeUnits ?? ""; }
        }

        /// <summary>
        /// In IsTaro mode values are reported in the owner's design-capacity units; otherwise they
        /// use this product's own rate units, for example "stb/day".
        /// </summary>
        public string ReportingUnits
        {
            get
            {
                return IsTaro ? DesCapUnits : FlowStreamUnits;
            }
        }

        /// <summary>
        /// Both export tags are 0 when there is no owner model.
        /// </summary>
        public int ExportNodeTag
        {
            get { return OwnerModel?.ExportNodeTag ?? 0; }
        }

        public int ExportBranchTag
        {
            get { return OwnerModel?.ExportBranchTag ?? 0; }
        }
        #endregion // OWNER VM PROPERTIES

        #region CONTEXTUAL SELECTION ON THE GRID PROPERTIES

        /// <summary>
        /// Setting this re-evaluates whether the node-properties and boost-recovery commands can
        /// run. The casts succeed because both command getters create DelegateCommand instances on
        /// first read.
        /// </summary>
        public FieldInfoTag FieldLastSelectedInGrid
        {
            get { return _fieldLastSelectedInGrid; }
            set
            {
                _fieldLastSelectedInGrid = value;
                OnNotifyPropertyChanged("FieldLastSelectedInGrid");

                (ShowNodePropertiesCommand as DelegateCommand).RaiseCanExecuteChanged();
                (NodeBoostRecoveryCommand as DelegateCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// A field counts as a node field when its NodeTag is non-zero; having no selected field
        /// also gives tag 0.
        /// </summary>
        public bool WasLastFieldSelectedANodeField
        {
            get { return NodeLastSelectedInGrid_Tag != kNULLTAG; }
        }

        public int NodeLastSelectedInGrid_Tag
        {
            get { return FieldLastSelectedInGrid?.NodeTag ?? 0; }
        }

        public string NodeLastSelectedInGrid_Name
        {
            get { return FieldLastSelectedInGrid?.NodeName ?? ""; }
        }

        public bool NodeLastSelectedInGrid_BoostRecoveryState
        {
            get { return FieldLastSelectedInGrid?.NodeBoostRecoveryState ?? false; }
        }

        #endregion // CONTEXTUAL SELECTION ON THE GRID PROPERTIES

        /// <summary>
        /// Phase (i.e. Liquid/Gas)
        /// </summary>
        public PhaseType Phase
        {
            get { return _phaseType; }
            // Like the other descriptive setters below, this raises change notification under the
            // XML attribute-name constant, so bindings must use those names. LoadFromXML writes
            // the backing fields directly and raises nothing.
            set
            {
                if (Phase != value)
                {
                    _phaseType = value;
                    OnNotifyPropertyChanged(DESCDATA_PHASE);
                }
            }
        }

        /// <summary>
        /// Primary Phase (i.e. Liquid/Gas)
        /// </summary>
        public PhaseType PrimaryPhase
        {
            get { return _primaryPhase; }
            set
            {
                if (PrimaryPhase != value)
                {
                    _primaryPhase = value;
                    OnNotifyPropertyChanged(DESCDATA_PRIMARYPHASE);
                }
            }
        }

        /// <summary>
        /// Secondary Phase (i.e. Liquid/Gas)
        /// </summary>
        public PhaseType SecondaryPhase
        {
            get { return _secondaryPhase; }
            set
            {
                if (SecondaryPhase != value)
                {
                    _secondaryPhase = value;
                    OnNotifyPropertyChanged(DESCDATA_SECONDARYPHASE);
                }
            }
        }

        /// <summary>
        /// Product Name
        /// </summary>
        public string ProductName
        {
            get { return _strProductName; }
            set
            {
                if (ProductName != value)
                {
                    _strProductName = value;
                    OnNotifyPropertyChanged(DESCDATA_PRODUCTNAME);
                }
            }
        }

        /// <summary>
        /// Cross reference to Flow Stream ID in the ToolProxy data structure
        /// </summary>
        public int FlowStreamID
        {
            get { return _nFlowStreamID; }
            set
            {
                if (FlowStreamID != value)
                {
                    _nFlowStreamID = value;
                    OnNotifyPropertyChanged(DESCDATA_FLOWSTREAMID);
                }
            }
        }

        /// <summary>
        /// With DesCapUnits "bbl" and DesCapTimeUnits "day" this yields "Rates are defined in
        /// bbl/day"; outside IsTaro mode it is empty.
        /// </summary>
        public string NodeUnitsLabel
        {
            get
            {
                return IsTaro ? $"Rates are defined in {DesCapUnits}/{DesCapTimeUnits}" : "";
            }
        }

        /// <summary>
        /// Units label for flow stream in the form of "stb/day"
        /// </summary>
        public string FlowStreamUnits
        {
            get { return _strFlowStreamUnits; }
            set
            {
                if (FlowStreamUnits != value)
                {
                    _strFlowStreamUnits = value;
                    OnNotifyPropertyChanged(DESCDATA_FLOWSTREAMUNITS);
                }
            }
        }

        /// <summary>
        /// Takes the text before the slash, so "stb/day" gives "stb"; units without a slash give an
        /// empty string.
        /// </summary>
        public string FlowStreamCapacityUnits
        {
            get { return GetFlowStreamCapacityUnits(); }
        }

        public CapTableID TableID
        {
            get { return _tableID; }
            // Raises no notification and does not recompute the chart defaults; the second Create
            // overload assigns it after the XML has been loaded.
            set { _tableID = value; }
        }

        public bool PercentageMode
        {
            get { return _bPercentageMode; }
            set { _bPercentageMode = value; }
        }

        /// <summary>
        /// Falls back to 2000 with no owner. CalculatePotential passes it to Utils.ConvertTime as
        /// the time origin for every event.
        /// </summary>
        public int SystemStartYear
        {
            get { return _ownerModel?.SystemStartYear ?? 2000; }
        }

        public float SystemLife
        {
            get { return _ownerModel?.SystemLife ?? 1; }
        }

        public bool UseMaxCapRules
        {
            get { return _bUseMaxCapRules; }
            set
            {
                if (UseMaxCapRules != value)
                {
                    _bUseMaxCapRules = value;
                    OnNotifyPropertyChanged(DESCDATA_USEMAXCAPRULES);
                }
            }
        }

        /// <summary>
        /// Fixed number of columns associated with this table
        /// (Note that this does not reference the columns collection of the XamGrid)
        /// </summary>
        public ObservableCollection<BranchColumn> BranchColumns
        {
            // The setter replaces the collection without notification. LoadFromXML and
            // CalculateCombinedProductTable instead clear and refill this same instance, so
            // existing bindings observe the change.
            get { return _columnCollection; }
            set { _columnCollection = value; }
        }

        /// <summary>
        /// Raises both names because AllowEditTable is derived from this flag. The constructor sets
        /// it before attaching handlers, and AttachEventHandlers skips all three handlers when it
        /// is true.
        /// </summary>
        public bool ReadOnlyTable
        {
            get { return _bReadOnlyTable; }
            set
            {
                if (ReadOnlyTable != value)
                {
                    _bReadOnlyTable = value;
                    OnNotifyPropertyChanged("ReadOnlyTable");
                    OnNotifyPropertyChanged("AllowEditTable");
                }
            }
        }

        public bool AllowEditTable
        {
            get { return !_bReadOnlyTable; }
        }

        /// <summary>
        /// The null check is needed because the insert-row command is created lazily, on the first
        /// read of InsertRowCommand.
        /// </summary>
        public FlowRowVM ActiveRecord
        {
            get { return _selectedRecord; }
            set
            {
                if (value != ActiveRecord)
                {
                    _selectedRecord = value;
                    OnNotifyPropertyChanged("ActiveRecord");

                    if (_cmdInsertRow != null)
                    {
                        _cmdInsertRow.RaiseCanExecuteChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Changing the mode pushes the same value to every other product of the owner except
        /// eNetMaxCap tables. The propagation ends because each sibling's setter loops back over
        /// all products, finds this one already at the new value, and does nothing; the value guard
        /// is what stops the recursion.
        /// </summary>
        public ViewModeType ViewMode
        {
            get
            {
                return _viewMode;
            }
            set
            {
                if (value != _viewMode)
                {
                    _viewMode = value;

                    // Update MaroAppVue's 1-off totalized profile stream for Net MaxCap if we have switched view modes
                    foreach (var vm in _ownerModel.Products)
                    {
                        // eNetMaxCap tables are left in whatever mode they have, and
                        // CanToggleChartGrid also refuses to toggle them directly.
                        if (this != vm && vm.TableID != CapTableID.eNetMaxCap)
                        {
                            vm.ViewMode = _viewMode;
                        }
                    }

                    OnNotifyPropertyChanged("ViewMode");
                    OnNotifyPropertyChanged("BtnToggleImgSrc");

                    OnNotifyPropertyChanged("DisplayGrid");
                    OnNotifyPropertyChanged("DisplayChart");
                    OnNotifyPropertyChanged("CmdBarOpacity");

                    // Properties and Defaults are only allowed in chart mode, so their
                    // availability is re-evaluated after every switch.
                    _cmdCmdBarProperties?.RaiseCanExecuteChanged();
                    _cmdCmdBarDefaults?.RaiseCanExecuteChanged();
                }
                
            }
        }

        /// <summary>
        /// Shows the icon for the mode the button switches to: the graphs icon while the grid is
        /// displayed, the table icon while the chart is displayed.
        /// </summary>
        public string BtnToggleImgSrc
        {
            get {
                const string SRC_TOOLBAR_GRAPHS_ICO = "pack://application:,,,/FlowGridCtrl;component/res/toolbar_graphs.ico";
                const string SRC_TOOLBAR_TABLE_ICO = "pack://application:,,,/FlowGridCtrl;component/res/toolbar_table.ico";
                return (ViewMode == ViewModeType.eGrid) ? SRC_TOOLBAR_GRAPHS_ICO : SRC_TOOLBAR_TABLE_ICO;
            }
        }

        /// <summary>
        /// 0 while the chart is shown and 255 while the grid is shown.
        /// </summary>
        public int CmdBarOpacity
        {
            get { return !DisplayGrid ? 0 : 255;  }
        }

        public bool DisplayGrid
        {
            get { return (ViewMode == ViewModeType.eGrid); }
        }

        public bool DisplayChart
        {
            get { return (ViewMode == ViewModeType.eChart); }
        }
        #endregion // PROPERTIES

        #region FIELDS
        /// <summary>
        /// Passed to the host with every row-level notification; PerformBulkDelete holds it true
        /// for the duration of a bulk delete.
        /// </summary>
        public bool InBulkUpdateOperation { get; set; } = false;

        /// <summary>
        /// Write-only; FlowRow_Changed and RefreshRowNumbers read the backing field.
        /// </summary>
        public bool SuspendGUIUpdateEvent
        {
            set { _bSuspendGUIUpdateEvent = value; }
        }

        public bool SuspendGUIValidation
        {
            set { _bSuspendGUIValidation = value; }
        }

        public bool SuspendGUICalcNormalMaxCapTables
        {
            get { return _bSuspendGUICalcNormalMaxCapTables; }
            set { _bSuspendGUICalcNormalMaxCapTables = value; }
        }
        #endregion // FIELDS

        #region UTILITY PROPERTIES

        public SeriesChartType ChartTypeSeries
        {
            get { return _seriesChartType; }
            set
            {
                if (value != _seriesChartType)
                {
                    _seriesChartType = value;
                    OnNotifyPropertyChanged("ChartTypeSeries");
                }
            }
        }

        public int ChartSelectStreamTableID
        {
            get { return _nChartSelectStreamTableID; }
            set
            {
                if (value != _nChartSelectStreamTableID)
                {
                    _nChartSelectStreamTableID = value;
                    OnNotifyPropertyChanged("ChartSelectStreamTableID");
                }
            }
        }
        #endregion // UTILITY PROPERTIES

        #region EVENT HANDLERS
        /// <summary>
        /// Raised by DeleteFlowRowVM after the row has been removed. This object subscribes itself
        /// in AttachEventHandlers so that the deletion is forwarded to the host.
        /// </summary>
        public event FlowRowDeletedEventHandler FlowRowDeleted;
        #endregion // EVENT HANDLERS

        #region INotifiyPropertyChanged Implementation
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion // INotifiyPropertyChanged Implementation

        #region ICommand MEMBERS

        #region CONTEXTUAL MENU COMMANDS
        /// <summary>
        /// Each command below is created on the first read of its property and then cached. Their
        /// CanExecute delegates are re-queried only when RaiseCanExecuteChanged is called, as
        /// ActiveRecord, FieldLastSelectedInGrid and ViewMode do.
        /// </summary>
        FlowGrid.MVVMHelper.DelegateCommand _cmdShowNodeProperties = null;
        public ICommand ShowNodePropertiesCommand
        {
            get { return _cmdShowNodeProperties ?? (_cmdShowNodeProperties = new DelegateCommand(param => ShowNodeProperties(), param => CanShowNodeProperties())); }
        }

        FlowGrid.MVVMHelper.DelegateCommand _cmdNodeBoostRecovery = null;
        public ICommand NodeBoostRecoveryCommand
        {
            get { return _cmdNodeBoostRecovery ?? (_cmdNodeBoostRecovery = new DelegateCommand(param => NodeBoostRecoveryClicked(), param => CanToggleNodeBoostRecovery())); }
        }

        FlowGrid.MVVMHelper.DelegateCommand _cmdInsertRow = null;
        public ICommand InsertRowCommand
        {
            get { return _cmdInsertRow ?? (_cmdInsertRow = new DelegateCommand(param => InsertRow(), param => CanInsertRow())); }
        }

        FlowGrid.MVVMHelper.DelegateCommand _cmdInsertSeries = null;
        public ICommand InsertSeriesCommand
        {
            get { return _cmdInsertSeries ?? (_cmdInsertSeries = new DelegateCommand(param => InsertSeries(), param => CanInsertSeries())); }
        }

        FlowGrid.MVVMHelper.DelegateCommand _cmdCmdBarToggleChartGrid = null;
        public ICommand CmdBarToggleChartGridCommand
        {
            get { return _cmdCmdBarToggleChartGrid ?? (_cmdCmdBarToggleChartGrid = new DelegateCommand(param => ToggleChartGrid(), param => CanToggleChartGrid())); }
        }

        FlowGrid.MVVMHelper.DelegateCommand _cmdCmdBarProperties = null;
        public ICommand CmdBarPropertiesCommand
        {
            get { return _cmdCmdBarProperties ?? (_cmdCmdBarProperties = new DelegateCommand(param => Properties(), param => CanProperties())); }
        }

        FlowGrid.MVVMHelper.DelegateCommand _cmdCmdBarDefaults = null;
        public ICommand CmdBarDefaultsCommand
        {
            get { return _cmdCmdBarDefaults ?? (_cmdCmdBarDefaults = new DelegateCommand(param => Defaults(), param => CanDefaults())); }
        }

        FlowGrid.MVVMHelper.DelegateCommand _cmdCmdBarUp = null;
        public ICommand CmdBarUpCommand
        {
            get { return _cmdCmdBarUp ?? (_cmdCmdBarUp = new DelegateCommand(param => Up(), param => CanUp())); }
        }
        #endregion // CONTEXTUAL MENU COMMANDS
        #region METHODS FOR ICommand SUPPORT
        /// <summary>
        /// In IsTaro mode the row is built and inserted here; otherwise the host performs the
        /// insert and receives the selected row as its reference.
        /// </summary>
        public void InsertRow()
        {
            try
            {
                if (IsTaro)
                {
                    if (_selectedRecord == null)
                    {
                        MessageBox.Show("No selected record to use as a reference point.");
                        return;
                    }

                    int nIndex = IndexOf(_selectedRecord);

                    // The reference row is the one above the selection, or the selection itself
                    // when it is the first row. Example: with rows at 08:00 and 12:00 and 12:00
                    // selected, the reference is 08:00, the new row gets 09:00 (TimeSpan(1,0,0) is
                    // one hour), and it is inserted at index 1, between them.
                    int nPrevIndex = nIndex;
                    if (nPrevIndex > 0)
                    {
                        nPrevIndex--;
                    }

                    FlowRowVM rowLast = this[nPrevIndex];
                    if (rowLast == null)
                    {
                        return;
                    }

                    DateTime dtNewRow = rowLast.RowDateTime + new TimeSpan(1, 0, 0);
                    // InsertNewRow copies the reference row's values in IsTaro mode and notifies
                    // the host with eAdding before the row is actually in the list.
                    FlowRowVM newRow = InsertNewRow(rowLast, dtNewRow);

                    // Now insert the new row at the selected position
                    Insert(nIndex, newRow);
                }
                else
                {
                    // The selection's index is captured before the host inserts. Afterwards the
                    // row now at that index is selected again. The index is clamped to 0 when
                    // there was no selection or IndexOf returned -1, and reselection is skipped
                    // when the index lies past the end.
                    int nCount = 0;

                    if (_selectedRecord != null)
                    {
                        nCount = IndexOf(_selectedRecord);
                    }

                    _ownerCtrl.OnGridUpdated(FlowGridCtrl.GridUpdatedEventArgs.ActionType.eInsertNew, this.TableIdentifier, "", _selectedRecord, null, _bSuspendGUIValidation, _bSuspendGUICalcNormalMaxCapTables, InBulkUpdateOperation);

                    if (nCount < 0)
                    {
                        nCount = 0;
                    }
                    if (Count > 0 && nCount < Count)
                    {
                        ActiveRecord = this[nCount];
                    }
                }

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Bound as the CanExecute of InsertRowCommand; ActiveRecord re-evaluates it whenever the
        /// selection changes.
        /// </summary>
        public bool CanInsertRow()
        {
            return (_selectedRecord != null);
        }

        /// <summary>
        /// Gets the start date, step and row count from a modal dialog and generates the
        /// timestamps. It then either inserts the rows here (IsTaro mode) or hands the whole list
        /// to the host with eInsertSeries. Cancelling the dialog leaves OKClicked false, and
        /// nothing is inserted.
        /// </summary>
        public void InsertSeries()
        {
            try
            {
                var viewModel = new InsertSeriesViewModel();
                // The series starts at the selected row's time, or at midnight on 1 January of the
                // system start year when nothing is selected.
                if (_selectedRecord != null)
                {
                    viewModel.StartDate = _selectedRecord.RowDateTime;
                }
                else
                {
                    viewModel.StartDate = new DateTime(_ownerModel.SystemStartYear, 1, 1, 0, 0, 0);
                }
                var winInsertSeries = new InsertSeriesWindow();

                viewModel.RequestClose += (s, args) => { winInsertSeries.Close(); };
                winInsertSeries.DataContext = viewModel;

                IntPtr hwndParentMain = Win32Hwnd;

                // Setting Owner through WindowInteropHelper parents the WPF dialog to the native
                // host window, so the dialog stays above it while modal.
                var helper = new System.Windows.Interop.WindowInteropHelper(winInsertSeries)
                {
                    Owner = hwndParentMain
                };

                // Centres the dialog over the host window. A host spanning 100 to 1300 and a
                // dialog 400 wide give x = (1200 - 400) / 2 = 400, so Left = 500. If GetWindowRect
                // fails, the dialog keeps its default startup location.
                RECT rcParentMain = new RECT();
                if (GetWindowRect(new HandleRef(this, hwndParentMain), out rcParentMain))
                {
                    winInsertSeries.WindowStartupLocation = WindowStartupLocation.Manual;
                    int x = ((rcParentMain.Right - rcParentMain.Left) - (int)winInsertSeries.Width) / 2;
                    int y = ((rcParentMain.Bottom - rcParentMain.Top) - (int)winInsertSeries.Height) / 2;
                    winInsertSeries.Left = rcParentMain.Left + x;
                    winInsertSeries.Top = rcParentMain.Top + y;
                }

                winInsertSeries.ShowDialog();

                if (viewModel.OKClicked)
                {
                    var rows = new List<DateTime>();

                    DateTime curDateTime = viewModel.StartDate;

                    // Only hour, day and week steps use a fixed TimeSpan; a week step of 2 is 14
                    // days. Month and year steps leave this at zero and instead rebuild the date
                    // field by field below.
                    TimeSpan deltaTime = new TimeSpan();
                    if (viewModel.StepUnitsProp == InsertSeriesViewModel.StepUnits.eHour)
                    {
                        deltaTime = new TimeSpan(0, viewModel.StepValue, 0, 0);
                    }
                    else if (InsertSeriesViewModel.StepUnits.eDay == viewModel.StepUnitsProp)
                    {
                        deltaTime = new TimeSpan(viewModel.StepValue, 0, 0, 0);
                    }
                    else if (InsertSeriesViewModel.StepUnits.eWeek == viewModel.StepUnitsProp)
                    {
                        deltaTime = new TimeSpan(viewModel.StepValue * 7, 0, 0, 0);
                    }
                    for (int i = 0; i < viewModel.NumRows; i++)
                    {
                        // Handle Feb. 29 oddities; they cannot be selected, so change to the next proper day...
                        if (curDateTime.Month == 2 && curDateTime.Day == 29)
                        {
                            // A generated 29 February is recorded as 1 March. Later steps continue
                            // from 1 March, so a daily series records 1 March and then 2 March,
                            // keeping its row count.
                            curDateTime = curDateTime + new TimeSpan(1, 0, 0, 0);
                        }

                        // Add row, OK
                        rows.Add(curDateTime);

                        // Calculate the next timestamp
                        if (viewModel.StepUnitsProp == InsertSeriesViewModel.StepUnits.eHour || InsertSeriesViewModel.StepUnits.eDay == viewModel.StepUnitsProp || InsertSeriesViewModel.StepUnits.eWeek == viewModel.StepUnitsProp)
                        {
                            curDateTime = curDateTime + deltaTime;
                        }
                        else if (InsertSeriesViewModel.StepUnits.eMonth == viewModel.StepUnitsProp)
                        {
                            // Advances the month StepValue times with wrap-around, keeping the
                            // start day (limited to the new month's length), hour and minute and
                            // resetting seconds to 0. Example: 15
                            // November 2023 with a step of 3 goes through 12, then 1 with the year
                            // incremented, then 2, giving 15 February 2024.
                            int month = curDateTime.Month;
                            int year = curDateTime.Year;
                            for (int loop = 0; loop < viewModel.StepValue; loop++)
                            {
                                month++;
                                if (month == 13)
                                {
                                    year++;
                                    month = 1;
                                }
                            }

                            curDateTime = new DateTime(year, month, Math.Min(viewModel.StartDate.Day, DateTime.DaysInMonth(year, month)), curDateTime.Hour, curDateTime.Minute, 0);
                        }
                        else // viewModel.StepUnits.eYear == viewModel.StepUnitsProp
                        {
                            // Adds StepValue to the year and keeps the month, day, hour and
                            // minute; 10 June 2020 stepped by 5 years gives 10 June 2025.
                            int month = curDateTime.Month;
                            int year = curDateTime.Year;

                            year += viewModel.StepValue;
                            month = curDateTime.Month;

                            curDateTime = new DateTime(year, month, curDateTime.Day, curDateTime.Hour, curDateTime.Minute, 0);
                        }
                    }

                    if (IsTaro)
                    {
                        // Rows are inserted starting at the selected row's index, each at the next
                        // index, so the series lands in order just above the selection. With no
                        // selection they are appended at the end. Each row goes through
                        // InsertNewRow with no reference row, so none copies values from an
                        // existing row.
                        int index = Count;
                        if (_selectedRecord != null)
                        {
                            index = this.IndexOf(_selectedRecord);
                        }
                        foreach (var dateTime in rows)
                        {
                            FlowRowVM newRow = InsertNewRow(null, dateTime);

                            // Now insert the new row
                            Insert(index++, newRow);
                        }
                    }
                    else
                    {
                        // The host receives only the list of dates, with no reference row.
                        _ownerCtrl.OnGridUpdated(FlowGridCtrl.GridUpdatedEventArgs.ActionType.eInsertSeries, this.TableIdentifier, "", null, rows, _bSuspendGUIValidation, _bSuspendGUICalcNormalMaxCapTables, InBulkUpdateOperation);
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Always true, so a series can be inserted even into an empty table.
        /// </summary>
        public bool CanInsertSeries()
        {
            return true;
        }

        protected void ToggleChartGrid()
        {
            if (ViewMode == ViewModeType.eGrid)
            {
                ViewMode = ViewModeType.eChart;
            }
            else
            {
                ViewMode = ViewModeType.eGrid;
            }
        }

        /// <summary>
        /// eNetMaxCap tables cannot be switched between grid and chart here; their mode changes
        /// only as dictated by other code.
        /// </summary>
        protected bool CanToggleChartGrid()
        {
            return TableID != CapTableID.eNetMaxCap;
        }

        /// <summary>
        /// Opens the chart-properties dialog modally, with a view model built around this product;
        /// the view model's RequestClose closes the window.
        /// </summary>
        public void Properties()
        {
            try
            {
                var winChartProperties = new ChartPropertiesWindow();
                var viewModel = new ChartPropertiesViewModel(this);
                viewModel.RequestClose += (s, args) => { winChartProperties.Close(); winChartProperties = null; };
                winChartProperties.DataContext = viewModel;
                winChartProperties.ShowDialog();
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Both this and CanDefaults require chart mode and exclude the eNetMaxCap and
        /// eNetActualCap tables.
        /// </summary>
        public bool CanProperties()
        {
            return ((ViewModeType.eChart == ViewMode) && ((TableID != CapTableID.eNetMaxCap) && (TableID != CapTableID.eNetActualCap)));
        }

        /// <summary>
        /// Calls the defaults routine with its default argument, so the chart view is also rebuilt.
        /// </summary>
        protected void Defaults()
        {
            InitializeDefaultsAccordingToProductType();
        }

        protected bool CanDefaults()
        {
            return ((ViewModeType.eChart == ViewMode) && ((TableID != CapTableID.eNetActualCap) && (TableID != CapTableID.eNetMaxCap)));
        }

        protected void Up()
        {

        }

        /// <summary>
        /// Always false, so CmdBarUpCommand can never execute.
        /// </summary>
        protected bool CanUp()
        {
            return false;
        }

        /// <summary>
        /// Acts on the node tag of the last selected grid field; CanShowNodeProperties keeps this
        /// disabled while that tag is 0.
        /// </summary>
        public void ShowNodeProperties()
        {
            try
            {
                ShowProperties(NodeLastSelectedInGrid_Tag);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        public bool CanShowNodeProperties()
        {
            return (NodeLastSelectedInGrid_Tag != kNULLTAG);
        }

        /// <summary>
        /// Flips the boost-recovery state of the node behind the last selected field; see
        /// ToggleNodeBoostRecoveryState for when the local state changes.
        /// </summary>
        public void NodeBoostRecoveryClicked()
        {
            try
            {
                ToggleNodeBoostRecoveryState(NodeLastSelectedInGrid_Tag);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Requires a selected field whose Distribution is something other than eDistNone.
        /// </summary>
        public bool CanToggleNodeBoostRecovery()
        {
            return FieldLastSelectedInGrid != null && FieldLastSelectedInGrid.Distribution != BranchColumn.VarRateDistributionKind.eDistNone;
        }

        #endregion // METHODS FOR ICommand SUPPORT

        #endregion // MEMBERS
        #region OBJECT FACTORY METHODS

        /// <summary>
        /// The constructor is private, so every instance is created through one of these factory
        /// methods.
        /// </summary>
        public static FlowProductVM Create(FlowGridCtrl ownerCtrl, MainViewVM ownerModel, XmlNode nodeTable, string userCustomizationsXML, bool readOnly = false)
        {
            return new FlowProductVM(ownerCtrl, ownerModel, nodeTable, userCustomizationsXML, readOnly);
        }

        /// <summary>
        /// The values passed here overwrite those just read from the XML and, unlike LoadFromXML,
        /// raise change notifications; TableID is assigned without notification. The chart defaults
        /// were already computed in the constructor from the table id found in the XML.
        /// </summary>
        public static FlowProductVM Create(FlowGridCtrl ownerCtrl, MainViewVM ownerModel, XmlNode nodeTable, string userCustomizationsXML, CapTableID tableID, string productName, FlowProductVM.PhaseType phase, string flowStreamUnits, bool readOnly)
        {
            var product = Create(ownerCtrl, ownerModel, nodeTable, userCustomizationsXML, readOnly);
            product.TableID = tableID;
            product.ProductName = productName;
            product.Phase = phase;
            product.FlowStreamUnits = flowStreamUnits;
            return product;
        }

        #endregion // OBJECT FACTORY METHODS
        #region BINDINGLIST OVERRIDES

        /// <summary>
        /// Initialize FlowProduct View Model with XML defined in <Product/>
        /// Remember that we are loading the entire <Product/> element
        /// </summary>
        /// <param name="nodeTable"></param>
        private FlowProductVM(FlowGridCtrl ownerCtrl, MainViewVM ownerModel, XmlNode nodeTable, string strUserCustomizationsXML, bool readOnly) : base()
        {
            // Turns off ListChanged for read-only tables, including the events that would
            // otherwise be raised while LoadFromXML fills the rows.
            RaiseListChangedEvents = !readOnly;

            _ownerCtrl = ownerCtrl;
            _ownerModel = ownerModel;
            _strUserCustomizationsXML = strUserCustomizationsXML;

            ReadOnlyTable = readOnly;

            if (nodeTable != null)
            {
                // Rows are loaded before AttachEventHandlers runs, so loading sends no row
                // notifications to the host.
                LoadFromXML(nodeTable, false);
            }

            // Chart type(changed in constructor for modified net or gross)
            InitializeDefaultsAccordingToProductType(false);

            // Attach event handlers
            AttachEventHandlers();
        }

        /// <summary>
        /// Only editable tables listen to their own add, change and delete events; read-only tables
        /// never forward row changes to the host.
        /// </summary>
        private void AttachEventHandlers()
        {
            if (!ReadOnlyTable)
            {
                AddingNew += new AddingNewEventHandler(this.FlowRow_Added);
                ListChanged += new ListChangedEventHandler(this.FlowRow_Changed);
                FlowRowDeleted += new FlowRowDeletedEventHandler(this.FlowRow_Deleted);
            }
        }

        /// <summary>
        /// Removing a handler that was never added, as for read-only tables, leaves the event
        /// unchanged, so this runs without checking ReadOnlyTable.
        /// </summary>
        private void DetachEventHandlers()
        {
            try
            {
                AddingNew -= new AddingNewEventHandler(this.FlowRow_Added);
                ListChanged -= new ListChangedEventHandler(this.FlowRow_Changed);
                FlowRowDeleted -= new FlowRowDeletedEventHandler(this.FlowRow_Deleted);
            }
            catch (Exception)
            {
            }
        }

        protected bool disposed = false;
        /// <summary>
        /// Only detaches the event handlers; each call detaches again whatever the disposed flag
        /// says.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }

            DetachEventHandlers();
        }
        //To Dispose the class explicitly 
        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion // BINDINGLIST OVERRIDES

        #region HELPER METHODS

        /// <summary>
        /// Compares the value against eLiquid; every other value, not only eGas, yields "Gas".
        /// </summary>
        public static string GetPhaseName(PhaseType phaseType)
        {
            return phaseType == PhaseType.eLiquid ? "Liquid" : "Gas";
        }

        /// <summary>
        /// Counts the owner's products in the owner's primary phase, which need not be this
        /// product's own phase.
        /// </summary>
        public int GetNumProductsInPrimaryPhase()
        {
            return _ownerModel.GetProductsWithPhase(_ownerModel.PrimaryPhase).Count;
        }

        /// <summary>
        /// The product number is 1-based: 1 returns the first product in the owner's primary phase,
        /// and 0 or a number past the count returns an empty string.
        /// </summary>
        public string GetPrimaryPhaseProductName(int nProductNumber)
        {
            string strResult = "";

            List<FlowProductVM> listProducts = null;

            int nIndex = nProductNumber - 1;

            listProducts = _ownerModel.GetProductsWithPhase(_ownerModel.PrimaryPhase);
            if (listProducts != null)
            {
                if (nIndex >= 0 && nIndex < listProducts.Count)
                {
                    strResult = listProducts[nIndex].ProductName;
                }
            }

            return strResult;
        }

        public string GetPrimaryPhaseName()
        {
            return GetPhaseName(_ownerModel.PrimaryPhase);
        }

        /// <summary>
        /// Returns an empty string when the owner has only one phase.
        /// </summary>
        public string GetSecondaryPhaseName()
        {
            return _ownerModel.NumPhases > 1 ? GetPhaseName(_ownerModel.SecondaryPhase) : "";
        }
        #endregion // HELPER METHODS

        /// <summary>
        /// Rebuilds this table as the sum of all owner products that share this product's phase.
        /// Columns are the union of their branch columns by BranchTag, rows are the union of their
        /// event times, and each cell sums every product's value in effect at that time. Each call
        /// recalculates everything from scratch, and all resulting columns are disabled for
        /// editing.
        /// </summary>
        public void CalculateCombinedProductTable()
        {
            try
            {
                // Get the products with the same phase as this product
                List<FlowProductVM> listProducts = _ownerModel.GetProductsWithPhase(_phaseType);

                // Build the columns collection (skip disabled columns)
                BranchColumns.Clear();
                Dictionary<int, int> mapNodes = new Dictionary<int, int>();
                foreach (FlowProductVM product in listProducts)
                {
                    foreach (BranchColumn col in product.BranchColumns)
                    {
                        // The first product that provides a BranchTag supplies the cloned column,
                        // and later products with the same tag add nothing; only the dictionary's
                        // keys are ever used.
                        if (!mapNodes.ContainsKey(col.BranchTag))
                        {
                            BranchColumn newClone = col.Clone() as BranchColumn;

                            this.BranchColumns.Add(newClone);
                            mapNodes.Add(col.BranchTag, 1);

                            // Modify the branch columns so that the read-only
                            // column defined by the node identified by 0 refers
                            // to the combined product.
                            if (col.BranchTag == 0)
                            {
                                // The tag-0 column is relabelled with this product's name, so the
                                // combined table's total column carries the combined product's
                                // name rather than the source product's.
                                newClone.BranchName = ProductName;
                                newClone.ColumnName = ProductName;
                            }

                            // Columns are read-only
                            newClone.IsEnabled = false; // This flow profile column is read only
                        }
                    }
                }

                // Clear the rows
                Clear();

                // Get the combined event times
                List<DateTime> listTimes = GetCombinedEventTimesForProducts(listProducts);

                // Process the event times in order
                foreach (DateTime dtEvent in listTimes)
                {
                    // Each row is built with this product as its parent and no XML node, and then
                    // stamped with the merged event time.
                    FlowRowVM rowContent = new FlowRowVM(_ownerCtrl, this, null, false);
                    rowContent.RowDateTime = dtEvent;

                    foreach (BranchValVM valVM in rowContent.BranchVals)
                    {
                        double totalVal = 0;
                        foreach (FlowProductVM product in listProducts)
                        {
                            // Get events from products with the same phase and sum for each product
                            BranchValVM val = product.GetValueAtTimeForBranch(dtEvent, valVM.BranchTag);
                            if (val != null)
                            {
                                if (val.Value.HasValue)
                                {
                                    totalVal += val.Value.Value;
                                }
                            }
                        }

                        valVM.Value = totalVal;
                    }

                    // Add raises an ItemAdded ListChanged, which FlowRow_Changed ignores, so
                    // building the combined table sends no per-row updates to the host.
                    Add(rowContent);
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Static method that performs a time sensitive merge of all productVM entries into one 
        /// unified timeline. Return list contains a DateTime in stable order for each distinct event.
        /// </summary>
        /// <param name="listProducts"></param>
        /// <returns></returns>
        public static List<DateTime> GetCombinedEventTimesForProducts(List<FlowProductVM> listProducts)
        {
            // Times are de-duplicated across products by exact DateTime equality and then sorted
            // ascending; for example {Jan, Mar} and {Feb, Mar} give {Jan, Feb, Mar}. On an
            // exception a message is shown and whatever was gathered so far is returned.
            List<DateTime> listResult = new List<DateTime>();

            try
            {
                // Enumerate all products
                foreach (FlowProductVM product in listProducts)
                {
                    // Enumerate all rows for the current product
                    foreach (FlowRowVM vmRow in product)
                    {
                        // Build master list sorted in order of timestamp (add to result list)
                        if (!listResult.Contains(vmRow.RowDateTime))
                        {
                            listResult.Add(vmRow.RowDateTime);
                        }
                    }
                }

                listResult.Sort();
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }

            return listResult;
        }

        /// <summary>
        /// Load model state from XML chunk defining product table and all children rows (matched to columns)
        /// </summary>
        /// <param name="nodeTable"></param>
        public void LoadFromXML(XmlNode nodeTable, bool bIsUpdate = false)
        {
            // The descriptive values are written into backing fields, not through the property
            // setters, so reloading raises no PropertyChanged for them.
            try
            {
                // Get the table ID first so we can appropriately name the table if we need to (some tables are initialized without names)
                int nValue = 0;
                // The table id is read first so that the rest of the load can depend on it.
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_TABLEID, ref nValue, 0);
                _tableID = (CapTableID)nValue;

                // Get the product name
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_PRODUCTNAME, ref _strProductName, "");

                // Get cross reference for the profile columns to the ToolProxy managed owner table for data values
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_USEMAXCAPRULES, ref _bUseMaxCapRules, false);
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_FLOWSTREAMID, ref _nFlowStreamID, -1);
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_FLOWSTREAMUNITS, ref _strFlowStreamUnits, "");

                // nPhase is reused for all three phase attributes; each read passes eLiquid as its
                // own default.
                int nPhase = 0;
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_PHASE, ref nPhase, (int)PhaseType.eLiquid);
                _phaseType = (PhaseType)nPhase;

                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_PRIMARYPHASE, ref nPhase, (int)PhaseType.eLiquid);
                _primaryPhase = (PhaseType)nPhase;

                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_SECONDARYPHASE, ref nPhase, (int)PhaseType.eLiquid);
                _secondaryPhase = (PhaseType)nPhase;

                // Build the columns collection
                XmlNodeList nodeListColumnDefs = nodeTable.SelectNodes(DESCDATA_COLUMNS + "/" + DESCDATA_COLUMN);
                BranchColumns.Clear();
                foreach (XmlNode nodeColumn in nodeListColumnDefs)
                {
                    BranchColumn productCol = new BranchColumn(_ownerCtrl, this, nodeColumn);
                    BranchColumns.Add(productCol);
                }

                // Build the rows collection
                XmlNodeList nodeListData = nodeTable.SelectNodes(DESCDATA_ROWS + "/" + DESCDATA_ROW);
                // Clear raises only Reset and Add raises only ItemAdded, and FlowRow_Changed
                // ignores both, so a reload does not forward row updates to the host.
                Clear();
                foreach (XmlNode nodeRow in nodeListData)
                {
                    FlowRowVM vmRow = new FlowRowVM(_ownerCtrl, this, nodeRow, false);
                    Add(vmRow);
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        #region INotifyPropertyChanged Implementation
        /// <summary>
        /// Every setter in this class routes its change notification through here; nothing is
        /// raised when no handler is attached.
        /// </summary>
        protected void OnNotifyPropertyChanged(string strPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }
        #endregion // INotifyPropertyChanged Implementation

        public void SetUserCustomizationXML(string strUserCustomizationsXML)
        {
            try
            {
                // The local copy is updated before the host save request, so it keeps the new
                // value even if that request throws.
                _strUserCustomizationsXML = strUserCustomizationsXML;
                _ownerCtrl.SaveUserCustomizationRequest(this.TableIdentifier, strUserCustomizationsXML);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Passes the tag straight to the host; any failure is traced and shown in a message box.
        /// </summary>
        public void FindInHierarchy(int tagItem)
        {
            try
            {
                _ownerCtrl.FindInHierarchy(tagItem);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        public void ShowProperties(int tagItem)
        {
            try
            {
                // In IsTaro mode the host also receives the extra "Rate Profile" tag, so the
                // properties request can target that profile.
                string strAdditionalTag = IsTaro ? "Rate Profile" : "";
                _ownerCtrl.ShowProperties(tagItem, strAdditionalTag);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        public void ToggleNodeBoostRecoveryState(int tagNode)
        {
            try
            {
                // Find the branch cell column reflecting the node identified by node tag 
                var col = BranchColumns.FirstOrDefault(c => c.NodeTag == tagNode);
                if (col == null)
                {
                    return;
                }

                bool newState = !col.NodeBoostRecovery;
                if (_ownerCtrl.SetNodeBoostRecoveryStateRequest(TableIdentifier, tagNode, newState))
                {
                    col.NodeBoostRecovery = newState;
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Taro only
        /// </summary>
        /// <param name="tagBranch">Tag for branch reference</param>
        /// <param name="bLock">True to lock and use normal capacity for that portion of the profile; False to use max capacity data for that portion of the profile</param>
        public void SetLockToNormalCapacity(int tagBranch, bool bLock)
        {
            try
            {
                // Only the host request is made; no local column state changes here.
                _ownerCtrl.SetLockToNormalCapacityRequest(TableIdentifier, tagBranch, bLock);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Mark and branch as having 0 (no) bottlenecks instead of NaN "--"
        /// </summary>
        /// <param name="tagBranch"></param>
        /// <param name="bState"></param>
        public void SetNoBottleneckRestriction(int tagBranch, bool bState)
        {
            try
            {
                // As with the normal-capacity lock, only the host request is sent, keyed by this
                // table's identifier and the branch tag.
                _ownerCtrl.SetNoBottleneckRestrictionRequest(TableIdentifier, tagBranch, bState);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        #region EXTENDED BINDINGLIST EVENT HANDLERS
        /// <summary>
        /// Handles AddingNew by building a new row dated after the latest existing row, or at a
        /// date supplied by the caller. The caller then adds the row that ends up in e.NewObject,
        /// as AddNewRow does.
        /// </summary>
        public void FlowRow_Added(object sender, AddingNewEventArgs e)
        {

            DateTime? dtMax = new DateTime?();
            DateTime dtToAdd = new DateTime(_ownerModel.SystemStartYear, 1, 1, 0, 0, 0);

            FlowRowVM lastRow = null;
            try
            {
                // Make sure the event handler is passed an object
                if (e.NewObject is DateTime?)
                {
                    // Start with the system year start
                    dtToAdd = (e.NewObject as DateTime?).Value;
                    e.NewObject = null;
                }
                else
                {
                    // Get the last item added
                    if (this.Count > 0)
                    {
                        // Sorting by time finds the latest row even when the list order differs.
                        // That row also becomes the template row in IsTaro mode.
                        lastRow = this.OrderBy(r => r.RowDateTime)
                            .LastOrDefault();

                        // Do not allow any two rows to have the same date - otherwise the building the EventDict will
                        // throw an argument exception and get really messy!!!!!
                        if (lastRow != null)
                        {
                            dtMax = lastRow.RowDateTime;
                        }
                    }

                    // Example: a latest row at 1 July 2030 gives a new row at 1 July 2031; an
                    // empty table gives midnight on 1 January of the system start year.
                    if (dtMax != null)
                    {
                        dtToAdd = dtMax.Value;
                        dtToAdd = dtToAdd.AddYears(1);
                    }
                }

                e.NewObject = InsertNewRow(lastRow, dtToAdd);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Every new row gets a fresh GUID string. The host is told with eAdding before the caller
        /// places the row in the list, and the current suspend flags are passed along.
        /// </summary>
        private FlowRowVM InsertNewRow(FlowRowVM rowLast, DateTime dtNewRow)
        {
            FlowRowVM retItem = new FlowRowVM(_ownerCtrl, this, null, true);

            if (IsTaro && rowLast != null)
            {
                retItem.InitializeFromExistingRow(rowLast);
            }

            retItem.GUID = Guid.NewGuid().ToString();
            retItem.RowDateTime = dtNewRow;

            // Update the GUI
            _ownerCtrl.OnGridUpdated(FlowGridCtrl.GridUpdatedEventArgs.ActionType.eAdding, this.TableIdentifier, "", retItem, null, _bSuspendGUIValidation, _bSuspendGUICalcNormalMaxCapTables, InBulkUpdateOperation);

            return retItem;
        }

        /// <summary>
        /// Forwards only ItemChanged events, and only while _bSuspendGUIUpdateEvent is false, as
        /// eUpdating notifications to the host.
        /// </summary>
        public void FlowRow_Changed(object sender, ListChangedEventArgs e)
        {
            try
            {
                if (_bSuspendGUIUpdateEvent)
                {
                    return;
                }

                if (e.ListChangedType != ListChangedType.ItemChanged)
                {
                    return;
                }

                // e.NewIndex is the changed row's position; the guid comparison that follows drops
                // repeated reports of the same change.
                FlowRowVM record = this[e.NewIndex];
                if (record != null)
                {
                    if (record.LastChangeGuid == _guidLastChange)
                    {
                        return;
                    }
                    string strPropertyName = "";

                    // Update the GUI
                    _ownerCtrl.OnGridUpdated(FlowGridCtrl.GridUpdatedEventArgs.ActionType.eUpdating, TableIdentifier, strPropertyName, record, null, _bSuspendGUIValidation, _bSuspendGUICalcNormalMaxCapTables, InBulkUpdateOperation);

                    // The guid is stored only after a successful forward, so if OnGridUpdated
                    // throws, the next report of the same change is forwarded again.
                    _guidLastChange = record.LastChangeGuid;
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Subscribed to this object's own FlowRowDeleted event; it forwards eDeleting with the
        /// removed row and ignores a null row.
        /// </summary>
        public void FlowRow_Deleted(object sender, FlowRowDeletedEventArgs e)
        {
            try
            {
                FlowRowVM rowDelete = e.DeletedRow;
                if (rowDelete == null)
                {
                    return;
                }

                string strPropertyName = "";

                // Update the GUI
                _ownerCtrl.OnGridUpdated(FlowGridCtrl.GridUpdatedEventArgs.ActionType.eDeleting, TableIdentifier, strPropertyName, rowDelete, null, _bSuspendGUIValidation, _bSuspendGUICalcNormalMaxCapTables, InBulkUpdateOperation);
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }
        #endregion // EXTENDED BINDINGLIST EVENT HANDLERS

        #region BINDINGLIST WRAPPERS METHODS (REMOVE/ADD)
        /// <summary>
        /// Removes first and then raises FlowRowDeleted, so the row is already out of the list when
        /// FlowRow_Deleted notifies the host. Pass false for refreshRowNumbers when deleting many
        /// rows and renumber once afterwards, as PerformBulkDelete does.
        /// </summary>
        public void DeleteFlowRowVM(FlowRowVM rowDelete, bool refreshRowNumbers)
        {
            try
            {
                Remove(rowDelete);

                // Notify owner of row change
                if (FlowRowDeleted != null)
                {
                    FlowRowDeleted(this, new FlowRowDeletedEventArgs(rowDelete));
                }

                if (refreshRowNumbers)
                {
                    RefreshRowNumbers();
                }

            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Raises AddingNew with empty arguments so that FlowRow_Added fills NewObject, then adds
        /// the resulting row. FlowRow_Added is attached only for editable tables.
        /// </summary>
        public FlowRowVM AddNewRow()
        {
            FlowRowVM retRow = null;

            try
            {
                AddingNewEventArgs rowArgs = new AddingNewEventArgs();
                this.OnAddingNew(rowArgs);

                retRow = rowArgs.NewObject as FlowRowVM;

                this.Add(retRow);

            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }

            return retRow;
        }

        /// <summary>
        /// Suspends validation and normal/max-capacity recalculation and marks a bulk operation, so
        /// that each per-row eDeleting carries those flags. It then clears the flags, triggers one
        /// validation and one recalculation, and renumbers the rows once. The finally block repeats
        /// the reset on the failure path.
        /// </summary>
        internal void PerformBulkDelete(List<FlowRowVM> listDelete)
        {
            try
            {
                _bSuspendGUIValidation = true;
                _bSuspendGUICalcNormalMaxCapTables = true;
                InBulkUpdateOperation = true;

                listDelete.ForEach(row => {
                    DeleteFlowRowVM(row, false);
                });

                // The flags are cleared before the two triggers run, although the triggers also
                // pass false explicitly.
                SuspendGUIValidation = false;
                SuspendGUICalcNormalMaxCapTables = false;
                InBulkUpdateOperation = false;
                TriggerGUIValidation();
                TriggerGUICalcNormalMaxCapTables();
                RefreshRowNumbers();
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
            finally
            {
                SuspendGUIValidation = false;
                SuspendGUICalcNormalMaxCapTables = false;
                InBulkUpdateOperation = false;
            }
        }
        #endregion // BINDINGLIST WRAPPERS METHODS (REMOVE/ADD)

        /// <summary>
        /// Raising _bSuspendGUIUpdateEvent keeps the ItemChanged events from RefreshRowNumber from
        /// being forwarded as edits; the finally block guarantees the flag is lowered again.
        /// </summary>
        protected void RefreshRowNumbers()
        {
            try
            {
                _bSuspendGUIUpdateEvent = true;

                foreach (FlowRowVM row in this)
                {
                    row.RefreshRowNumber();
                }

                _bSuspendGUIUpdateEvent = false;
            }
            catch (Exception exc)
            {
                _bSuspendGUIUpdateEvent = false;
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
            finally
            {
                _bSuspendGUIUpdateEvent = false;
            }
        }

        /// <summary>
        /// Always sends false for every suspend flag, so this explicit request is never marked as
        /// suppressed.
        /// </summary>
        public void TriggerGUIValidation()
        {
            try
            {
                _ownerCtrl.OnGridUpdated(FlowGridCtrl.GridUpdatedEventArgs.ActionType.eValidate, TableIdentifier, "", null, null, false, false, false);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Resets the chart to a stacked area. For every table except eNetActualCap and eNetMaxCap
        /// it also selects this table's own stream; those two keep their current selection. The
        /// constructor passes false and Defaults uses true.
        /// </summary>
        protected void InitializeDefaultsAccordingToProductType(bool bForceRebuildOfChart = true)
        {
            try
            {
                FlowProductVM productSales = GetSalesProfile(true);

                _seriesChartType = SeriesChartType.StackedArea;

                if (TableID != CapTableID.eNetActualCap && TableID != CapTableID.eNetMaxCap)
                {
                    _nChartSelectStreamTableID = (int)TableID;
                    _seriesChartType = SeriesChartType.StackedArea;
                }

                if (bForceRebuildOfChart)
                {
                    ForceRebuildOfChart();
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Finds the owner's view whose DataContext has this TableIdentifier and rebuilds its
        /// chart. Nothing happens when no view matches or that view has no chart.
        /// </summary>
        public void ForceRebuildOfChart()
        {
            try
            {
                FlowProductView viewProd = _ownerModel.ProductViews
                    .FirstOrDefault(v => (v.DataContext as FlowProductVM).TableIdentifier == TableIdentifier);
                if (viewProd != null && viewProd._viewChart != null)
                {
                    viewProd._viewChart.RebuildChart();
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// The sales product is the owner's first eNetActualCap table. With the flag set, null is
        /// also returned when that table has no rows or no columns.
        /// </summary>
        public FlowProductVM GetSalesProfile(bool bReturnProfileOnlyIfNonEmpty = false)
        {
            FlowProductVM retItem = null;

            try
            {
                // Sales product is defined as eNetActualCap
                retItem = OwnerModel.Products
                    .FirstOrDefault(t => t.TableID == CapTableID.eNetActualCap);

                if (retItem != null)
                {
                    if (bReturnProfileOnlyIfNonEmpty)
                    {
                        if ((retItem.Count == 0) || (retItem.BranchColumns.Count == 0))
                        {
                            retItem = null;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }

            return retItem;
        }

        /// <summary>
        /// Step lookup: returns the branch value from the row at dtEvent, or else from the last row
        /// before it. This relies on the rows being in ascending time order, because the loop stops
        /// at the first later row. Example: rows in Jan, Apr and Jul queried for May give the Apr
        /// row; a query before Jan gives null.
        /// </summary>
        public BranchValVM GetValueAtTimeForBranch(DateTime dtEvent, int tagBranch)
        {
            BranchValVM retVal = null;
            FlowRowVM row = null;

            try
            {
                // At or just before time 'dtEvent' retrieve product profile value for branch column
                foreach (FlowRowVM rowCurrent in this)
                {
                    if (rowCurrent.RowDateTime > dtEvent)
                    {
                        break;
                    }
                    if (rowCurrent.RowDateTime == dtEvent)
                    {
                        row = rowCurrent;
                        break;
                    }
                    row = rowCurrent;
                }

                // Get the value
                if (row != null)
                {
                    retVal = row.BranchVals
                        .FirstOrDefault(b => b.BranchTag == tagBranch);
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }

            return retVal;
        }

        /// <summary>
        /// Same lookup as the tag version, but the cell is matched by its BranchCol rather than by
        /// BranchTag.
        /// </summary>
        public BranchValVM GetValueAtTimeForBranch(DateTime dtEvent, BranchColumn column)
        {
            BranchValVM retVal = null;
            FlowRowVM row = null;

            try
            {
                // At or just before time 'dtEvent' retrieve product profile value for branch column
                foreach (FlowRowVM rowCurrent in this)
                {
                    if (rowCurrent.RowDateTime > dtEvent)
                    {
                        break;
                    }
                    if (rowCurrent.RowDateTime == dtEvent)
                    {
                        row = rowCurrent;
                        break;
                    }
                    row = rowCurrent;
                }

                // Get the value
                if (row != null)
                {
                    retVal = row.BranchVals
                        .FirstOrDefault(b => b.BranchCol == column);
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, FlowGridCtrl.ProductName);
            }

            return retVal;
        }

        /// <summary>
        /// Sends nothing unless the host has enabled this event. When enabled, it passes a row
        /// built with no owner or parent and sets every suspend flag to true.
        /// </summary>
        public void TriggerGUINotificationOfChangedSelectedProductTab()
        {
            try
            {
                if (!_ownerCtrl.Fire_SelectedProductTabChanged_Event)
                {
                    return;
                }

                FlowRowVM rowTemp = new FlowRowVM(null, null, null, false);
                _ownerCtrl.OnGridUpdated(FlowGridCtrl.GridUpdatedEventArgs.ActionType.eSelectedProductTabChanged, this.TableIdentifier, "", rowTemp, null, true, true, true);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Like TriggerGUIValidation, this passes false for every suspend flag, so the
        /// recalculation request itself is never marked as suppressed.
        /// </summary>
        public void TriggerGUICalcNormalMaxCapTables()
        {
            try
            {
                _ownerCtrl.OnGridUpdated(FlowGridCtrl.GridUpdatedEventArgs.ActionType.eCalcNormalMaxCapTables, this.TableIdentifier, "", null, null, false, false, false);
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        /// <summary>
        /// Walks the rows in list order using the tag-0 column. Rows before the start of life count
        /// as year 0, and the walk stops at the first row past the end of life. Each interval adds
        /// its length in years times the value at its start; no unit multiplier is applied.
        /// </summary>
        public double CalculatePotentialOld(DateTime dtStartOfLife, DateTime dtEndOfLife)
        {
            double nPotential = 0;

            double nCurCap = 0;
            BranchColumn col0 = null;

            bool bEndEqual = false;

            float yearEvent = 0;
            float yearLast = 0;
            float deltaYear = 0;
            double capLast = 0;

            try
            {
                col0 = BranchColumns.FirstOrDefault(c => c.BranchTag == 0);
                if (col0 != null)
                {
                    foreach (FlowRowVM row in this)
                    {
                        BranchValVM branchVal = row.BranchVals.FirstOrDefault(b => b.BranchCol == col0);
                        if (branchVal != null)
                        {
                            nCurCap = branchVal.Value ?? 0;
                        }
                        else
                        {
                            nCurCap = 0;
                        }

                        yearEvent = OBBEBEX.Shared.Utils.ConvertTime(SystemStartYear, row.RowDateTime);
                        if (row.RowDateTime < dtStartOfLife)
                        {
                            yearEvent = 0;
                        }
                        else if (row.RowDateTime > dtEndOfLife)
                        {
                            yearEvent = OBBEBEX.Shared.Utils.ConvertTime(SystemStartYear, dtEndOfLife);
                            break;
                        }
                        else if (row.RowDateTime == dtEndOfLife)
                        {
                            bEndEqual = true;
                        }

                        deltaYear = yearEvent - yearLast;
                        if (deltaYear > 0)
                        {
                            nPotential += deltaYear * capLast;
                        }

                        capLast = nCurCap;
                        yearLast = yearEvent;
                    }

                    if (!bEndEqual)
                    {
                        // After an early stop, yearEvent holds the end-of-life offset, so this
                        // adds the final segment. Example: rows at offsets 0 and 2 with values 100
                        // and 50 and an end of life at 5 give 2×100 + 3×50 = 350. When the loop
                        // runs to completion, yearEvent equals yearLast and nothing is added.
                        deltaYear = yearEvent - yearLast;
                        if (deltaYear > 0)
                        {
                            nPotential += deltaYear * capLast;
                        }
                    }

                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }

            return nPotential;
        }

        /// <summary>
        /// Returns the trimmed text before the first slash.
        /// </summary>
        public string GetFlowStreamCapacityUnits()
        {
            string strUnits = "";

            int nSlashIndex = this.FlowStreamUnits.IndexOf("/");
            if (nSlashIndex != -1)
            {
                strUnits = FlowStreamUnits.Substring(0, nSlashIndex).Trim();
            }

            return strUnits;
        }

        /// <summary>
        /// Returns the trimmed text after the first slash, so "stb / day" gives "day"; units
        /// without a slash give an empty string.
        /// </summary>
        public string GetFlowStreamTimeUnits()
        {
            string strUnits = "";

            int nSlashIndex = this.FlowStreamUnits.IndexOf("/");
            if (nSlashIndex != -1)
            {
                strUnits = FlowStreamUnits.Substring(nSlashIndex + 1).Trim();
            }

            return strUnits;
        }

        /// <summary>
        /// Integrates the tag-0 column, the column holding this product's summed profile, between
        /// the two dates. The result is in the rate's quantity units, for example stb for
        /// "stb/day".
        /// </summary>
        public double CalculatePotential(DateTime dtStartOfLife, DateTime dtEndOfLife)
        {
            double nPotential = 0;

            double nCurCap = 0;
            BranchColumn col0 = null;

            float yearEvent = 0;
            float yearLast = 0;
            float deltaYear = 0;
            double capLast = 0;

            List<DateTime> listSorted = new List<DateTime>();
            double flowTimeMultiplier = 1;

            try
            {
                // Matched by prefix on the lower-cased time units: "day" or "days" give 365,
                // "hour" gives 8760, and "min" or "minute" give 525,600. Unrecognised or missing
                // units leave the multiplier at 1, so the rate is treated as per year.
                string strTimeUnits = GetFlowStreamTimeUnits().ToLower();
                if (strTimeUnits.StartsWith("year"))
                {
                    flowTimeMultiplier = 1;
                }
                else if (strTimeUnits.StartsWith("day"))
                {
                    flowTimeMultiplier = 365;
                }
                else if (strTimeUnits.StartsWith("hour"))
                {
                    flowTimeMultiplier = 24 * 365;
                }
                else if (strTimeUnits.StartsWith("min"))
                {
                    flowTimeMultiplier = 24 * 365 * 60;
                }

                // Get column 0, defined as the summed up profile for all branch columns on this FlowProductVM
                col0 = BranchColumns.FirstOrDefault(c => c.BranchTag == 0);
                if (col0 != null)
                {
                    // Clip the rows to the all important system start and end of life 
                    foreach (FlowRowVM row in this)
                    {
                        // Both bounds are inclusive, so a row exactly at the start or end of life
                        // is kept.
                        if (row.RowDateTime >= dtStartOfLife && row.RowDateTime <= dtEndOfLife)
                        {
                            listSorted.Add(row.RowDateTime);
                        }
                    }

                    // Make sure we start out at time 0 (project began here)
                    bool bStartEqual = false;
                    bool bEndEqual = false;
                    // The first and last kept rows are compared with the bounds, which presumes
                    // the rows are in ascending time order. The bounds are added as events when no
                    // row falls exactly on them. With no rows inside the span, the list holds just
                    // the start and the end.
                    if (listSorted.Count > 0)
                    {
                        bStartEqual = listSorted[0] == dtStartOfLife;
                        bEndEqual = listSorted[listSorted.Count - 1] == dtEndOfLife;
                    }
                    if (!bStartEqual)
                    {
                        listSorted.Insert(0, dtStartOfLife);
                    }

                    // Make sure we end at the end of life
                    if (!bEndEqual)
                    {
                        listSorted.Add(dtEndOfLife);
                    }

                    // Now calculate the potential using the trapezoidal method
                    bool bLineSegmentStart = true;
                    // Each interval adds its length in years times the value in effect at its
                    // start. The start event takes the last row at or before the start of life, so
                    // an earlier rate carries into the span. For "bbl/day" with events at offsets
                    // 0, 1 and 3 holding 100, 200 and 50: 1×100 + 2×200 = 500, then ×365 =
                    // 182,500. The final value never contributes.
                    foreach (DateTime dtEvent in listSorted)
                    {
                        BranchValVM branchVal = GetValueAtTimeForBranch(dtEvent, col0);
                        if (branchVal != null)
                        {
                            nCurCap = branchVal.Value ?? 0;
                        }
                        else
                        {
                            nCurCap = 0;
                        }

                        yearEvent = OBBEBEX.Shared.Utils.ConvertTime(SystemStartYear, dtEvent);

                        deltaYear = yearEvent - yearLast;
                        if (deltaYear > 0)
                        {
                            // The first event only sets capLast, because yearLast starts at 0 and
                            // the gap from year 0 to the start of life lies outside the span.
                            if (false == bLineSegmentStart)
                            {
                                // That starting pad at time 0 (SOL) is a dummy event; don't count it here
                                nPotential += deltaYear * capLast;
                            }
                        }

                        capLast = nCurCap;
                        yearLast = yearEvent;
                        bLineSegmentStart = false;
                    }

                    // Adjust time to correct units (process was iteratively acquiring time in years)
                    nPotential *= flowTimeMultiplier;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }

            return nPotential;
        }

        #region Public Types
        /// <summary>
        /// The values double as TableIdentifier integers sent to the host. eFirstCapType shares the
        /// value 0 with eNetNormalCap.
        /// </summary>
        public enum CapTableID
        {
            eNetNormalCap = 0,
            eNetActualCap = 1,
            eNetMaxCap = 2,
            eSecondaryCap = 3,
            eTertiaryCap = 4,
            eNormalCapPhaseOne = 5,
            eMaxCapPhaseOne = 6,
            eNormalCapPhaseTwo = 7,
            eMaxCapPhaseTwo = 8,

            eFirstProductCap = 9,

            eSeparatorCap = -1,    // Dummy value for visualization puroses only - used as a separator
            eFirstCapType = 0,     // Sentinel 
            eLastCapType = 20,     // Sentinel - Note: was previously 11 and broke sort order when 11 - 14 was inserted into list (was 15 before that) - now 20.
        }

        /// <summary>
        /// GetPhaseName depends on eLiquid being 0, because it maps every other value to "Gas".
        /// </summary>
        public enum PhaseType
        {
            eLiquid = 0,
            eGas = 1,
        }

        /// <summary>
        /// ViewMode starts at eGrid, the value 0, because its backing field has no initializer.
        /// </summary>
        public enum ViewModeType
        {
            eGrid = 0,
            eChart
        }

        /// <summary>
        /// Carries the removed row from DeleteFlowRowVM to FlowRow_Deleted, which ignores the event
        /// when DeletedRow is null.
        /// </summary>
        public class FlowRowDeletedEventArgs : EventArgs
        {
            protected FlowRowVM _rowDeleted;

            public FlowRowVM DeletedRow
            {
                get { return _rowDeleted; }
                set { _rowDeleted = value; }
            }

            public FlowRowDeletedEventArgs(FlowRowVM rowDeleted)
            {
                _rowDeleted = rowDeleted;
            }
        }
        #endregion // Public Types

        #region Event Handler Decl(s)
        /// <summary>
        /// Signature of FlowRowDeleted; handlers receive the product list as the sender.
        /// </summary>
        public delegate void FlowRowDeletedEventHandler(object sender, FlowRowDeletedEventArgs e);
        #endregion // Event Handler Decl(s)

        #region ConstData
        // Tags used when serializing/deserializing from XML
        public const string DESCDATA_USEMAXCAPRULES = "UseMaxCapRules";
        /// <summary>
        /// Each of these names is both an XML attribute read by LoadFromXML and the PropertyChanged
        /// name raised by the matching setter, so renaming one changes both.
        /// </summary>
        public const string DESCDATA_PHASE = "Phase";
        public const string DESCDATA_PRIMARYPHASE = "PrimaryPhase";
        public const string DESCDATA_SECONDARYPHASE = "SecondaryPhase";
        public const string DESCDATA_PRODUCTNAME = "ProductName";
        public const string DESCDATA_FLOWSTREAMID = "FlowStreamID";
        public const string DESCDATA_FLOWSTREAMUNITS = "FlowStreamUnits";

        /// <summary>
        /// Columns and rows are read from the child paths Columns/Column and Rows/Row of the
        /// product element, while TableID is an attribute of that element.
        /// </summary>
        public const string DESCDATA_TABLEID = "TableID";
        public const string DESCDATA_COLUMNS = "Columns";
        public const string DESCDATA_COLUMN = "Column";
        public const string DESCDATA_ROWS = "Rows";
        public const string DESCDATA_ROW = "Row";
        #endregion // ConstData

    }
}

/*
 * Keeps one product's flow-capacity table as a bindable list of time-stamped rows, with a separate
 * collection of branch column definitions. LoadFromXML fills the header fields, then the columns,
 * then the rows; each column and row is built with a reference back to this table. The lookups
 * walk the rows in list order and take the last row at or before a given time, so they assume rows
 * are sorted by ascending time. DoesValueExceedThreshold builds on the column-index lookup to scan
 * a time window. Property setters raise PropertyChanged for the binding UI, and list edits raise
 * ListChanged.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml;
using static OBBEBEX.Shared.GUI32;

namespace ParallelBlockGrid.Model.FlowTable
{
    /// <summary>
    /// Serves as both the row list (through BindingList) and the view model for the table's own
    /// settings, so one object carries both ListChanged and PropertyChanged notifications.
    /// </summary>
    public class FlowProductVM : BindingList<FlowRowVM>, INotifyPropertyChanged
    {
       #region delegates/events
        /// <summary>
        /// Carries the row that was removed to handlers of FlowRowDeletedEventHandler.
        /// </summary>
        public class FlowRowDeletedEventArgs : EventArgs
        {
           protected FlowRowVM _rowDeleted = null;

           public FlowRowVM DeletedRow
           {
               get { return _rowDeleted; }
               set { _rowDeleted = value; }
           }

            public FlowRowDeletedEventArgs(FlowRowVM rowDeleted) { _rowDeleted = rowDeleted; }
        }

        public delegate void FlowRowDeletedEventHandler(object sender, FlowRowDeletedEventArgs e);
        public event PropertyChangedEventHandler PropertyChanged;
      #endregion delegates/events

      #region properties
        /// <summary>
        /// Attribute and element names read from the table's XML, also reused as property names in
        /// change notifications.
        /// </summary>
        public const string DESCDATA_USEMAXCAPRULES = "UseMaxCapRules";
        public const string DESCDATA_PHASE = "Phase";  
        public const string DESCDATA_PRIMARYPHASE = "PrimaryPhase";  
        public const string DESCDATA_SECONDARYPHASE = "SecondaryPhase";  
        public const string DESCDATA_PHASE_DESCAP = "PhaseDesCap";  
        public const string DESCDATA_PRODUCTNAME = "ProductName";  
        public const string DESCDATA_FLOWSTREAMID = "FlowStreamID";  
        public const string DESCDATA_FLOWSTREAMUNITS = "FlowStreamUnits";  
        public const string DESCDATA_TABLEID = "TableID";  
        public const string DESCDATA_COLUMNS = "Columns";  
        public const string DESCDATA_COLUMN = "Column";  
        public const string DESCDATA_ROWS = "Rows";
        public const string DESCDATA_ROW = "Row";  


        public enum ViewModeType { eGrid = 0, eChart };
        /// <summary>
        /// Values run from 0 for eNetNormalCap to 8 for eMaxCapPhaseTwo, then 9 for
        /// eFirstProductCap.
        /// </summary>
        public enum CapTableID
        {
            // Tables for capacity calculations
            eNetNormalCap = 0,   // These tables are part of the network section
            eNetActualCap,
            eNetMaxCap,
               eSecondaryCap,    // These tables are sub-tables used to calculate max cap values
            eTertiaryCap,        // Only needed for products (so far)
            eNormalCapPhaseOne,  // Non-allocated value version of Normal cap for Phase 1 (usually Liquid)
            eMaxCapPhaseOne,     // Non-allocated valua version Max cap for Phase 1
            eNormalCapPhaseTwo,  // Non-allocated value version for Phase 2 (usually gas)
            eMaxCapPhaseTwo,     // Non-allocated balue version for Max cap phase two (which should not ever be used...)
            eFirstProductCap,    // this must be the LAST entry in ID list for major Appcore tables...
            /// <summary>
            /// These three are explicit values outside the running sequence: eSeparatorCap is -1,
            /// eFirstCapType equals eNetNormalCap (0), and eLastCapType is fixed at 20.
            /// </summary>
            eSeparatorCap = -1,
            eFirstCapType = (int) eNetNormalCap,
            eLastCapType = 20
        }

        public enum PhaseType { eLiquid=0, eGas };
        protected int _nFlowStreamID;
        protected ViewModeType _viewMode;
        protected AppFamily _appFamily;
        protected string _strUserCustomizationsXML = "";
        protected string _strProductName = "";
        protected string _strFlowStreamUnits = "";

        protected CapTableID _tableID;

        protected PhaseType _phaseType;
        protected PhaseType _primaryPhase;
        protected PhaseType _secondaryPhase;

        protected double _fPhaseDesCap;
        protected double _fMinAcceptableUnitRate;
        protected bool _bUseMaxCapRules;
        protected bool _bPercentageMode;
        protected bool _bReadOnlyTable;

        /// <summary>
        /// Row currently selected in the UI, exposed as ActiveRecord.
        /// </summary>
        protected FlowRowVM _selectedRecord;

        protected ObservableCollection<BranchColumn> _columnCollection = new ObservableCollection<BranchColumn>();
        /// <summary>
        /// The first two flags can only be set from outside; the third can also be read.
        /// </summary>
        protected bool _bSuspendGUIUpdateEvent, _bSuspendGUIValidation, _bSuspendGUICalcNormalMaxCapTables;
        protected Guid _guidLastChange = Guid.NewGuid();

        public AppFamily Family { get { return _appFamily; } }
        public int TableIdentifier { get { return (int)_tableID; } }
        /// <summary>
        /// Each notifying setter compares with the current value first, so assigning an equal value
        /// raises no PropertyChanged.
        /// </summary>
        public PhaseType Phase { get { return _phaseType; } set { if (Phase != value) { _phaseType = value; OnNotifyPropertyChanged(DESCDATA_PHASE); } } }
        public PhaseType PrimaryPhase { get { return _primaryPhase; } set { if (PrimaryPhase != value) { _primaryPhase = value; OnNotifyPropertyChanged(DESCDATA_PRIMARYPHASE); } } }
        public PhaseType SecondaryPhase { get { return _secondaryPhase; } set { if (SecondaryPhase != value) { _secondaryPhase = value; OnNotifyPropertyChanged(DESCDATA_SECONDARYPHASE); } } }
        /// <summary>
        /// These setters, like TableID, PercentageMode and BranchColumns, store the value without
        /// raising any notification.
        /// </summary>
        public double PhaseDesCap {  get { return _fPhaseDesCap; }  set { _fPhaseDesCap = value; }  }
        public double MinAcceptableUnitRate { get { return _fMinAcceptableUnitRate; } set { _fMinAcceptableUnitRate = value; } }
        public string ProductName { get { return _strProductName; } set { if (ProductName != value) { _strProductName = value; OnNotifyPropertyChanged(DESCDATA_PRODUCTNAME); } } }
        public int FlowStreamID { get { return _nFlowStreamID; } set { if (FlowStreamID != value) { _nFlowStreamID = value; OnNotifyPropertyChanged(DESCDATA_FLOWSTREAMID); } } }
        public string FlowStreamUnits { get { return _strFlowStreamUnits; } set { if (FlowStreamUnits != value) { _strFlowStreamUnits = value; OnNotifyPropertyChanged(DESCDATA_FLOWSTREAMUNITS); } } }
        public string FlowStreamCapacityUnits { get { return GetFlowStreamCapacityUnits(); } }
        public CapTableID TableID { get { return _tableID; } set { _tableID = value; } }
        public bool PercentageMode { get { return _bPercentageMode; } set { _bPercentageMode = value; } }
        public bool UseMaxCapRules { get { return _bUseMaxCapRules; } set { if (UseMaxCapRules != value) { _bUseMaxCapRules = value; OnNotifyPropertyChanged(DESCDATA_USEMAXCAPRULES); } } }
        /// <summary>
        /// Replacing the collection swaps the instance itself, so bindings on the old collection
        /// see no change until they re-read this property.
        /// </summary>
        public ObservableCollection<BranchColumn> BranchColumns { get { return _columnCollection; } set { _columnCollection = value; } }
        /// <summary>
        /// Raises AllowEditTable as well because that property is derived from the same field.
        /// </summary>
        public bool ReadOnlyTable { get { return _bReadOnlyTable; } set { if (ReadOnlyTable != value) { _bReadOnlyTable = value; OnNotifyPropertyChanged("ReadOnlyTable"); OnNotifyPropertyChanged("AllowEditTable"); } } }

        public bool AllowEditTable { get { return !_bReadOnlyTable; } }
        public FlowRowVM ActiveRecord { get { return _selectedRecord; } set { if (value != ActiveRecord) { _selectedRecord = value; OnNotifyPropertyChanged("ActiveRecord"); } } }
        /// <summary>
        /// Chooses between two icon URIs from _viewMode: one when the grid is shown, the other for
        /// any other mode.
        /// </summary>
        public string BtnToggleImgSrc
        {
            get
            {
                if (_viewMode == ViewModeType.eGrid)
                    return "pack://application:,,,/FlowGridCtrl;component/res/toolbar_graphs.ico";
                else
                    return "pack://application:,,,/FlowGridCtrl;component/res/toolbar_table.ico";
            }
        }
        public bool SuspendGUIUpdateEvent { set { _bSuspendGUIUpdateEvent = value; } }
        public bool SuspendGUIValidation { set { _bSuspendGUIValidation = value; } }
        public bool SuspendGUICalcNormalMaxCapTables { get { return _bSuspendGUICalcNormalMaxCapTables; } set { _bSuspendGUICalcNormalMaxCapTables = value; } }
      #endregion properties

      #region constructor
        public FlowProductVM(XmlNode nodeTable, string strUserCustomizationsXML) 
        {
            // Keeps ListChanged enabled so the Clear and Add calls during loading reach bound
            // controls.
            this.RaiseListChangedEvents = true;
            _strUserCustomizationsXML = strUserCustomizationsXML; 
            // With a null node the table stays empty and its fields keep their initial values, for
            // example FlowStreamUnits stays an empty string.
            if (nodeTable != null)
            { 
                LoadFromXML(nodeTable); 
            }
        }
      #endregion constructor

      #region methods
      // public methods
        public void LoadFromXML(XmlNode nodeTable, bool bIsUpdate = false)
        {
            // Any exception is written to trace and passed on to the caller; fields and lists read
            // before the failure keep their new values while the rest keep their old ones.
            try
            {
                int tableID = 0;
                // The table ID and phases are read as integers and cast to their enums; the cast
                // accepts any integer, even one with no named member.
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_TABLEID, ref tableID, 0);
                _tableID = (CapTableID)tableID;
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_PRODUCTNAME, ref _strProductName, "");
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_USEMAXCAPRULES, ref _bUseMaxCapRules, false);
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_FLOWSTREAMID, ref _nFlowStreamID, -1);
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_FLOWSTREAMUNITS, ref _strFlowStreamUnits, "");

                // The single phase variable is reused for all three phase attributes, each read
                // passing 0 as the fallback.
                int phase = 0;
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_PHASE, ref phase, 0);
                _phaseType = (PhaseType)phase;
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_PRIMARYPHASE, ref phase, 0);
                _primaryPhase = (PhaseType)phase;
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_SECONDARYPHASE, ref phase, 0);
                _secondaryPhase = (PhaseType)phase;
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_PHASE_DESCAP, ref _fPhaseDesCap, 0.0);
                
                // Derived from PhaseDesCap each load; for example a PhaseDesCap of 5000 gives 0.5.
                MinAcceptableUnitRate = PhaseDesCap * 0.0001;

                    //  Get the branch column definitions
                    XmlNodeList columnNodeList = nodeTable.SelectNodes(DESCDATA_COLUMNS + "/" + DESCDATA_COLUMN);
                    // Columns are cleared and rebuilt before the rows are read.
                    BranchColumns.Clear();
                    foreach (XmlNode node in columnNodeList)
                    {
                        BranchColumn column = new BranchColumn(this, node);
                        BranchColumns.Add(column);
                    }

                // Get the datarows
                XmlNodeList recordNodeList = nodeTable.SelectNodes(DESCDATA_ROWS + "/" + DESCDATA_ROW);
                    // Clearing the list drops every old row before the new ones are added, so a
                    // reload replaces the rows rather than merging them.
                    this.Clear();
                foreach (XmlNode node in recordNodeList)
                {
                    FlowRowVM record = new FlowRowVM(this, node, false);
                    this.Add(record);
                }
            }
            catch (System.Exception exc)
            {
                System.Diagnostics.Trace.WriteLine(exc.Message + exc.StackTrace);
                throw;
            }
        }

        protected void OnNotifyPropertyChanged(string strPropertyName)
        {
            // Skips raising when no handler is attached, since invoking a null event would throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(strPropertyName));
        }

        /// <summary>
        /// Returns the value in column nColIndex from the row in effect at dtEvent: the last row
        /// whose time is at or before it. For rows at 08:00, 10:00 and 12:00, dtEvent 11:00 picks
        /// the 10:00 row and dtEvent 10:00 picks that row exactly, while 07:00 finds no row and
        /// returns null.
        /// </summary>
        public BranchValVM GetValueAtTimeForBranchByColIndex(DateTime dtEvent, int nColIndex)
        {
            BranchValVM branch = null;
            FlowRowVM recordPrevious = null;

            try
            {
                
                // The loop ends at the first row later than dtEvent, so rows out of time order
                // would give a wrong row.
                foreach (FlowRowVM record in this)
                {
                    if (record.RowDateTime > dtEvent)
                        break;
                    else if (record.RowDateTime == dtEvent)
                    {
                        recordPrevious = record;
                        break;
                    }
                    else
                        recordPrevious = record;
                }

                if (recordPrevious != null)
                {
                    branch = recordPrevious.BranchVals[nColIndex];
                }
            }
            catch (Exception ex)
            {
                // On any exception the method traces it and returns null, the same result as when
                // no row is found.
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);            				
            }

            return (branch);
        }
        /// <summary>
        /// Same row search as the column-index version, but picks the cell whose BranchTag matches;
        /// null when no row is in effect or no cell carries that tag.
        /// </summary>
        public BranchValVM GetValueAtTimeForBranch(DateTime dtEvent, int tagBranch)
        {
            BranchValVM branch = null;
            FlowRowVM recordPrevious = null;

            try
            {
                foreach (FlowRowVM record in this)
                {
                    if (record.RowDateTime > dtEvent)
                        break;
                    else if (record.RowDateTime == dtEvent)
                    {
                        recordPrevious = record;
                        break;
                    }
                    else
                        recordPrevious = record;
                }

                if (recordPrevious != null)
                {
                    branch = recordPrevious.BranchVals.FirstOrDefault(b => b.BranchTag == tagBranch);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }

            return (branch);
        }
        /// <summary>
        /// Same row search again, matching the cell that belongs to the given column object.
        /// </summary>
        public BranchValVM GetValueAtTimeForBranch(DateTime dtEvent, BranchColumn column)
        {
            BranchValVM branch = null;
            FlowRowVM recordPrevious = null;

            try
            {
                foreach (FlowRowVM record in this)
                {
                    if (record.RowDateTime > dtEvent)
                        break;
                    else if (record.RowDateTime == dtEvent)
                    {
                        recordPrevious = record;
                        break;
                    }
                    else
                        recordPrevious = record;
                }

                if (recordPrevious != null)
                {
                    // Casting both sides to object compares references, so only the very same
                    // BranchColumn instance matches, never an equal copy.
                    branch = recordPrevious.BranchVals.FirstOrDefault(b => (object)b.BranchCol == (object)column);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }

            return (branch);
        }
        /// <summary>
        /// Reports whether column nRefCol goes above fThreshold at any moment in the window that
        /// starts at dtStartTime and ends before dtEndTime, and outputs the first such value in
        /// fNodeCapacity (0.0 when none). A missing value counts as 0.0.
        /// </summary>
        public bool DoesValueExceedThreshold(DateTime dtStartTime, DateTime dtEndTime, int nRefCol, double fThreshold, out double fNodeCapacity)
        {
			bool bValueExceeds = false;
            BranchValVM branch;
            fNodeCapacity = 0.0;

            try
            {
                // check first branch separately -- only calc when we must, and then only once...
                branch = GetValueAtTimeForBranchByColIndex(dtStartTime, nRefCol);
                // The value in effect at dtStartTime may come from a row before the window, so it
                // is checked first. Example with threshold 100 and rows 08:00 = 80, 10:00 = 120:
                // for the window 09:00 to 12:00 the start value is 80 from the 08:00 row, so the
                // scan runs.
                if ((branch != null) && ((branch.Value.HasValue ? branch.Value.Value : 0.0) > fThreshold))
                {
                    bValueExceeds = true;
                    fNodeCapacity = branch.Value.HasValue ? branch.Value.Value : 0.0;
                }
                else
                {
                    // Scans rows from dtStartTime up to but not including dtEndTime. Continuing
                    // the example, the 10:00 row gives 120, which is above 100, so the result is
                    // true with 120. For the window 09:00 to 10:00 the 10:00 row ends the loop and
                    // the result is false.
                    foreach (FlowRowVM row in this)
                    {
                        if (dtStartTime <= row.RowDateTime)
                        {
                            // The end bound is exclusive, and since rows are in time order, no
                            // later row can fall inside the window.
                            if (dtEndTime <= row.RowDateTime) break;
                            branch = row.BranchVals[nRefCol];
                            if ((branch.Value.HasValue ? branch.Value.Value : 0.0) > fThreshold)
                            {
                                bValueExceeds = true;
                                fNodeCapacity = branch.Value.HasValue ? branch.Value.Value : 0.0;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
            }

			return(bValueExceeds);
        }
        /// <summary>
        /// Returns the part of FlowStreamUnits before the first slash, trimmed; for example "bbl /
        /// day" gives "bbl". Without a slash it returns an empty string.
        /// </summary>
        public string GetFlowStreamCapacityUnits()
        {
            string strCapacityUnits = "";
            int nLoc = FlowStreamUnits.IndexOf("/");
            if(nLoc != -1)
                strCapacityUnits = this.FlowStreamUnits.Substring(0, nLoc).Trim();

            return(strCapacityUnits);
        }
        public string GetFlowStreamTimeUnits()
        {
            string strTimeUnits = "";
            // Splits at the first slash only, so everything after it is returned, trimmed; "m3/h"
            // gives "h" and "a/b/c" gives "b/c".
            int nLoc = FlowStreamUnits.IndexOf("/");
            if (nLoc != -1)
                strTimeUnits = this.FlowStreamUnits.Substring(nLoc + 1).Trim();

            return (strTimeUnits);
        }
      #endregion methods
    }
}

namespace FlowGrid.ViewModel
{
    using OBBEBEX.Shared;
    using FlowGrid.MVVMHelper;
    using FlowGrid.View;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Media;
    using System.Xml;

    /// <summary>
    /// Class common to both branch values and branch column header attributes. 
    /// </summary>
    public class BranchValVM : ViewModelBase
    {
        /// <summary>
        /// Reads false when the owner row or its product is missing, so cells with no owner behave
        /// as non-Taro for colouring and font.
        /// </summary>
        public bool IsTaro
        {
            get
            {
                return (Product?.IsTaro ?? false);
            }
        }

        #region Public properties
        /// <summary>
        /// Cell value
        /// </summary>
        public double? Value
        {
            get
            {
                return _fVal;
            }

            set
            {
                // Only a real change updates status and notifies, so re-setting the same value
                // raises no change and no new change GUID.
                if (value != _fVal)
                {
                    _fVal = value;

                    // Convert empty to non-empty if value is input
                    if (ValueStatus.eEmpty == _status && value != null)
                    {
                        // Only the empty/value pair is toggled here; the other statuses are kept
                        // when the value is set or cleared.
                        _status = ValueStatus.eValue;
                    }
                    // If value is empty, set status to empty
                    else if (ValueStatus.eValue == _status && value == null)
                    {
                        _status = ValueStatus.eEmpty;
                    }

                    // Notifies through the override, which also tells the owner row under a path
                    // such as "BranchVals[3].Value".
                    OnNotifyPropertyChanged(ValueProperty, true, true);
                }
            }
        }

        /// <summary>
        /// Background brush
        /// </summary>
        public Brush BackgroundBrush
        {
            // Set only as a side effect of ErrorStateProp in the shown code, so the colour follows
            // the error state.
            get { return this._brushBackground; }
            set
            {
                if (this._brushBackground != value)
                {
                    this._brushBackground = value;
                    OnNotifyPropertyChanged(BackgroundBrushProperty, true, true);
                }
            }
        }

        /// <summary>
        /// Foreground brush
        /// </summary>
        public Brush ForegroundBrush
        {
            get
            {
                // Taro cells whose column has no demand distribution are drawn grey, matching the
                // italic font from CellFontStyle.
                if (IsTaro && BranchCol?.DemandDistributionType == BranchColumn.VarRateDistributionKind.eDistNone)
                {
                    return Brushes.Gray;
                }
                else
                {
                    return Brushes.Black;
                }
            }
        }

        /// <summary>
        /// FontStyle
        /// </summary>
        public FontStyle CellFontStyle
        {
            get
            {
                // Uses the same test as ForegroundBrush; change both together so font and colour
                // stay in step.
                if (IsTaro && BranchCol?.DemandDistributionType == BranchColumn.VarRateDistributionKind.eDistNone)
                {
                    return FontStyles.Italic;
                }
                else
                {
                    return FontStyles.Normal;
                }
            }
        }

        /// <summary>
        /// Get the product of this thing
        /// </summary>
        protected FlowProductVM Product
        {
            get
            {
                // Null when there is no owner row, which IsTaro turns into false.
                return (_ownerRow?.Product);
            }
        }

        /// <summary>
        /// Branch column here
        /// </summary>
        public BranchColumn BranchCol
        {
            get
            {
                return (_colData);
            }
        }

        /// <summary>
        /// FieldInfoTag object info object for narrative inspector datagrid
        /// </summary>
        public FieldInfoTag FieldInfoTagItem
        {
            get
            {
                return (BranchCol?.FieldInfoTagItem);
            }
        }

        /// <summary>
        /// Indexes locking down columns
        /// </summary>
        public int BranchTag
        {
            get
            {
                // Falls back to 0 when the cell has no column data.
                return (_colData?.BranchTag ?? 0);
            }
        }

        /// <summary>
        /// Index of this branch into branch vals
        /// </summary>
        public int BranchIndex
        {
            get
            {
                return (_nBranchIndex);
            }
        }

        /// <summary>
        /// Status as int
        /// </summary>
        public int StatusInt
        {
            get
            {
                return ((int)_status);
            }
            // Writes the raw status with no range check and no change notification, so any int is
            // cast and the value is left alone.
            set
            {
                _status = (ValueStatus)value;
            }
        }

        /// <summary>
        /// Error messages
        /// </summary>
        public string Message
        {
            get
            {
                return (_strMsg);
            }
            // Callers pass null rather than blank text, so an empty message compares as unchanged
            // to a missing one.
            set
            {
                if (_strMsg != value)
                {
                    _strMsg = value;
                    OnNotifyPropertyChanged(MessageProperty, true, true);
                }
            }
        }

        /// <summary>
        /// Error state
        /// </summary>
        public ErrorState ErrorStateProp
        {
            get
            {
                return (_errorState);
            }
            set
            {
                if (_errorState != value)
                {
                    _errorState = value;

                    // Each state maps to one background: normal is transparent, warning is yellow
                    // and error is red. Any other number keeps the old brush but is still stored
                    // and notified.
                    if (_errorState == ErrorState.eNormal)
                    {
                        BackgroundBrush = Brushes.Transparent;
                    }
                    else if (ErrorState.eWarning == _errorState)
                    {
                        BackgroundBrush = Brushes.Yellow;
                    }
                    else if (ErrorState.eError == _errorState)
                    {
                        BackgroundBrush = Brushes.Red;
                    }

                    OnNotifyPropertyChanged(ErrorStatePropProperty, true, true);
                }
            }
        }

        /// <summary>
        /// For locked-down cols, use the specified locked down value string as the value
        /// </summary>
        public string LockedDownValueString
        {
            get
            {
                // A stored string that is blank or only whitespace counts as unset and falls back
                // to the column's display string, or to an empty string with no column.
                if (string.IsNullOrWhiteSpace(_strLockedDownValueString))
                {
                    if (null == _colData)
                    {
                        return "";
                    }
                    else
                    {
                        return (_colData.LockedDownCellDisplayValueString);
                    }
                }
                else
                {
                    return (_strLockedDownValueString);
                }
            }
        }
        #endregion

        #region Protected members
        /// <summary>
        /// Element status
        /// </summary>
        protected ValueStatus _status = ValueStatus.eEmpty;

        /// <summary>
        /// Value
        /// </summary>
        protected double? _fVal;

        /// <summary>
        /// Error state - used to change GUI but is not stored in serializer
        /// </summary>
        protected ErrorState _errorState = ErrorState.eNormal;

        /// <summary>
        /// Current background brush
        /// </summary>
        protected Brush _brushBackground = Brushes.Transparent;

        /// <summary>
        /// Error messages - used to display alert balloon tooltips but is not stored in serializer
        /// </summary>
        protected string _strMsg;

        /// <summary>
        /// For locked-down columns, store the locked down value string and display it. Not serialized.
        /// </summary>
        protected string _strLockedDownValueString = "";

        /// <summary>
        /// If this isn't blank it's the distribution params string which really needs to be serialized so stuffed here for serialization
        /// of distributions. Also not really serialized.
        /// </summary>
        protected string _strDistributionParams = "";

        /// <summary>
        /// Owner row object, contains this thing
        /// </summary>
        protected FlowRowVM _ownerRow;

        /// <summary>
        /// Index of this branch into branchvals
        /// </summary>
        protected int _nBranchIndex;

        /// <summary>
        /// Column data of the owner branch column
        /// </summary>
        protected BranchColumn _colData;
        #endregion

        #region XML TAGS
        /// <summary>
        /// XML tag indicator for elements value attribute value format.
        /// </summary>
        public const string DESCDATA_VAL_VALUE = "V";

        /// <summary>
        /// XML tag indicator for elements status attribute value format.
        /// </summary>
        public const string DESCDATA_VAL_STATUS = "St";

        /// <summary>
        /// XML tag indicator for elements message attribute value format.
        /// </summary>
        public const string DESCDATA_VAL_MSG = "Msg";

        /// <summary>
        /// XML tag indicator for elements error state attribute value format.
        /// </summary>
        public const string DESCDATA_VAL_ERRORSTATE = "ESt";

        /// <summary>
        /// XML tag for the distribution or any other string that has to be serialized.
        /// </summary>
        public const string DESCDATA_VAL_DISTRIBUTIONPARAMS = "D";
        #endregion

        #region Property names
        public const string ValueProperty = "Value";
        public const string LockedDownValueStringProperty = "LockedDownValueString";
        public const string MessageProperty = "Message";
        public const string ErrorStatePropProperty = "ErrorStateProp";
        public const string BackgroundBrushProperty = "BackgroundBrush";
        #endregion

        #region Level 0 value types
        /// <summary>
        /// Enumerated levels of VarRate error highlighting
        /// </summary>
        public enum ErrorState
        {
            eNormal = 0,
            eWarning = 1,
            eError = 2
        }
        #endregion

        #region Level 0 value types
        /// <summary>
        /// Enumerated status values for elements
        /// </summary>
        public enum ValueStatus
        {
            eValue = 0,
            eEmpty = 1,
            ePBUnitActive = 50,
            ePBUnitPassive = 51,
            ePBBlockMove = 52,
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for new entities
        /// </summary>
        /// <param name="ownerRow">Owner row of this element</param>
        /// <param name="nBranchIndex">Index of branch in owner row vals</param>
        /// <param name="colData">ViewModel object for owner branches column</param>
        public BranchValVM(FlowRowVM ownerRow, int nBranchIndex, BranchColumn colData)
        {
            // Stores the references only; nothing is loaded, so status starts empty and value
            // null.
            _ownerRow = ownerRow;
            _colData = colData;
            _nBranchIndex = nBranchIndex;
        }

        /// <summary>
        /// Constructor for new entities
        /// </summary>
        /// <param name="ownerRow">Owner row of this element</param>
        /// <param name="nBranchIndex">Index of branch in owner row vals</param>
        /// <param name="colData">ViewModel object for owner branches column</param>
        /// <param name="nodeVal">Xmlnode for a BranchVal</param>
        public BranchValVM(FlowRowVM ownerRow, int nBranchIndex, BranchColumn colData, XmlNode nodeVal)
        {
            _ownerRow = ownerRow;
            _colData = colData;
            _nBranchIndex = nBranchIndex;

            // Load runs after the owner, column and index are set, because it reads IsTaro,
            // Product and _colData.
            LoadFromXML(nodeVal);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Update this branch val based upon the branch val that's being passed in.
        /// This was added for the deep save/restore of the VarRate recalc. Could theoretically
        /// be used elsewhere but it was tailored for the VarRate recalc so needs to be looked
        /// at with that in mind.
        /// </summary>
        /// <param name="branchVal"></param>
        public void InitializeFrom(BranchValVM branchVal)
        {
            // Note not everything gets saved...
            _status = branchVal._status;
            // Copies fields directly, so no change notifications are raised and the owner row is
            // not told. _ownerRow and _colData stay as they were.
            _fVal = branchVal._fVal;
            _errorState = branchVal._errorState;
            _strMsg = branchVal._strMsg;
            _brushBackground = branchVal._brushBackground;
            _strLockedDownValueString = branchVal._strLockedDownValueString;
            // The branch index is copied too, so the notify path built later uses the source
            // cell's index.
            _nBranchIndex = branchVal._nBranchIndex;
            _strDistributionParams = branchVal._strDistributionParams;
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Load column params from XML
        /// </summary>
        /// <param name="nodeVal">XML container node of this BranchVal</param>
        protected void LoadFromXML(XmlNode nodeVal)
        {
            // Any failure while reading is traced and shown to the user; the cell keeps whatever
            // fields were already read.
            try
            {
                // Main attribute scan
                double value = 0.0;
                int nStatus = 0;
                int nErrState = 0;

                XMLUtils.GetAttributeValue(nodeVal, DESCDATA_VAL_VALUE, ref value, 0.0);
                XMLUtils.GetAttributeValue(nodeVal, DESCDATA_VAL_STATUS, ref nStatus, 0);
                XMLUtils.GetAttributeValue(nodeVal, DESCDATA_VAL_MSG, ref _strMsg, "");
                XMLUtils.GetAttributeValue(nodeVal, DESCDATA_VAL_DISTRIBUTIONPARAMS, ref _strDistributionParams, "");
                // Blank messages become null so they match what UpdateValueFromGUIDirect stores.
                if (string.IsNullOrWhiteSpace(_strMsg))
                {
                    _strMsg = null;
                }
                XMLUtils.GetAttributeValue(nodeVal, DESCDATA_VAL_ERRORSTATE, ref nErrState, 0);

                _status = (ValueStatus)nStatus;
                // Goes through the property so the background brush follows the loaded error
                // state; a repeat of eNormal changes nothing.
                ErrorStateProp = (ErrorState)nErrState;
                // Convert to properties to avoid plumbing changes
                _fVal = value;

                // The "V" attribute is read even for empty cells, so status decides: an empty cell
                // always has a null value.
                if (ValueStatus.eEmpty == _status)
                {
                    _fVal = null;
                }

                // For Taro, put the distribution params here so we can generate the hover text in 
                // the UI tooltip.
                if (IsTaro)
                {
                    // These need a string in there for the locked down string so there's a tooltip
                    // in the UI. Unlocked ones already have a tooltip.
                    if (_colData.DemandDistributionType != BranchColumn.VarRateDistributionKind.eDistNone)
                    {
                        // These are the ones that need special strings in the UI
                        if (BranchColumn.VarRateDistributionKind.eDistConstant != _colData.DemandDistributionType)
                        {
                            // Taro columns with a distribution that is neither none nor constant
                            // show the distribution params string as the locked-down text.
                            _strLockedDownValueString = _strDistributionParams;
                        }
                    }
                }
                // Not Taro...
                else
                {
                    // If this is a locked-down cell, populate the _strLockedDownValueString property so it displays from the property
                    // instead of just the CTag...
                    if (Product != null && !Product.UseMaxCapRules && !_colData.IsEnabled)
                    {
                        // Needs _colData to be non-null here. Example: 12.34567 is
                        // shown as "12.346", and a null value gives "".
                        _strLockedDownValueString = _fVal.HasValue ? string.Format("{0:0.###}", (float)_fVal.Value) : "";
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Notify subscribers of property change, and the owner flow row
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="bGenerateNewChangeGUID"></param>
        /// <param name="bValidatePropertyName"></param>
        public override void OnNotifyPropertyChanged(string propertyName, bool bGenerateNewChangeGUID = true, bool bValidatePropertyName = true)
        {
            // The base call runs first; the owner then gets the nested path, with name validation
            // off because that path is not a property of the row.
            base.OnNotifyPropertyChanged(propertyName, bGenerateNewChangeGUID, bValidatePropertyName);

            // Notify owner change
            string strPropPath = string.Format("BranchVals[{0}].{1}", _nBranchIndex.ToString(), propertyName);
            if (null != _ownerRow)
            {
                _ownerRow.NotifyPropertyChanged(strPropPath, bGenerateNewChangeGUID, false);
            }
        }

        /// <summary>
        /// Update the cells value from an interactive change by the user. Don't use this if you're doing a simple single cell update
        /// because it changes the _status property directly and doesn't fire the event to say the value changed.
        /// </summary>
        /// <param name="nStatus"></param>
        /// <param name="fValue"></param>
        /// <param name="nErrState"></param>
        /// <param name="strMsg"></param>
        public void UpdateValueFromGUIDirect(int nStatus, double fValue, int nErrState, string strMsg)
        {
            // Sets the fields directly, so no Value change is raised; only the error state and
            // message setters notify.
            _status = (ValueStatus)nStatus;

            // Empty value
            if (_status == ValueStatus.eEmpty)
            {
                _fVal = null;
            }
            // Any other status carries a value
            else
            {
                _fVal = fValue;
            }

            // Set error state
            ErrorStateProp = (ErrorState)nErrState;

            // Set the message content
            if (string.IsNullOrWhiteSpace(strMsg))
            {
                // Blank text becomes null so the Message setter sees it as the same as no message.
                strMsg = null;
            }
            Message = strMsg;
        }
        #endregion
    }
}

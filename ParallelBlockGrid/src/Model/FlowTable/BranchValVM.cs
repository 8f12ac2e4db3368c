/*
 * Holds one cell of a flow table row: a nullable number, a status, an error state with a matching
 * background brush, and an optional message. A cell is tied to its owner row, from which it
 * reaches the product, and to a BranchColumn, which supplies the branch tag and fallback
 * locked-down text. Cells are filled either from an XML node at construction or by
 * UpdateValueFromGUIDirect. Both routes turn an eEmpty status into a null value and a blank
 * message into null.
 */
using System;
using System.Xml;
using System.Windows;
using System.Windows.Media;
using System.Diagnostics;

using ParallelBlockGrid.MVVMHelper;

namespace ParallelBlockGrid.Model.FlowTable
{
    public class BranchValVM : ViewModelBase
    {
        public const string DESCDATA_VAL_VALUE = "V";
        public const string DESCDATA_VAL_STATUS = "St";
        public const string DESCDATA_VAL_MSG = "Msg";
        public const string DESCDATA_VAL_ERRORSTATE = "ESt";

        public enum ErrorState { eNormal = 0, eWarning, eError };
        /// <summary>
        /// eValue and eEmpty track whether a number is present; the values from 50 upward are
        /// separate states that the Value setter leaves untouched.
        /// </summary>
        public enum ValueStatus
        {
            eValue = 0, eEmpty,
            ePBUnitActive = 50,
            ePBUnitPassive = 51,
            ePBBlockMove = 52
        };

        protected FlowRowVM _ownerRow = null;
        protected Double? _fVal = null;
        protected ValueStatus _status = ValueStatus.eEmpty;
        protected ErrorState _errorState = ErrorState.eNormal;
        protected Brush _brushBackground = Brushes.Transparent;
        protected String _strMsg = null;
        protected int _nBranchIndex = 0;
        protected BranchColumn _colData = null;
        protected string _strLockedDownValueString = "";

        public const string MessageProperty = "Message";
        public const string ErrorStatePropProperty = "ErrorStateProp";

        public const string ValueProperty = "Value";
        public Double? Value
        {
            get { return _fVal; }
            set
            {
                if (value != _fVal)
                {
                    _fVal = value;
                    // Only eEmpty and eValue switch with the value; for example, a cell in
                    // ePBUnitActive keeps that status when its value is set to null.
                    if (ValueStatus.eEmpty == _status && value.HasValue)
                        _status = ValueStatus.eValue;
                    else if (ValueStatus.eValue == _status && !value.HasValue)
                        _status = ValueStatus.eEmpty;

                    OnNotifyPropertyChanged(ValueProperty);
                }
            }
        }

        public const string LockedDownValueStringProperty = "LockedDownValueString";
        public String LockedDownValueString
        {
            get
            {
                // A text stored during load takes precedence; otherwise the column's locked-down
                // display text is used, or an empty string when the cell has no column.
                if (String.IsNullOrWhiteSpace(_strLockedDownValueString))
                {
                    if (_colData == null)
                        return "";
                    return _colData.LockedDownCellDisplayValueString;
                }
                return _strLockedDownValueString;
            }
        }

        public const string BackgroundBrushProperty = "BackgroundBrush";
        public Brush BackgroundBrush
        {
            get { return _brushBackground; }
            set 
            {
                if ( _brushBackground != value )
                {
                    _brushBackground = value;
                    OnNotifyPropertyChanged(BackgroundBrushProperty);
                }
            }

        }

        public BranchValVM(FlowRowVM ownerRow, int nBranchIndex, BranchColumn colData)
        {
            _ownerRow = ownerRow;
            _colData = colData;
            _nBranchIndex = nBranchIndex;
        }

        public BranchValVM(FlowRowVM ownerRow, int nBranchIndex, BranchColumn colData, XmlNode nodeVal)
        {
            _ownerRow = ownerRow;
            _colData = colData;
            _nBranchIndex = nBranchIndex;

            LoadFromXML(nodeVal);
        }

        public int BranchIndex
        {
            get
            {
                return _nBranchIndex;
            }
        }


        /// <summary>
        /// Reads value, status, message and error state; the value is read even for empty cells and
        /// then cleared, so an eEmpty status yields null. A blank message is stored as null. An
        /// exception is traced and leaves the fields not yet assigned as they were.
        /// </summary>
        protected void LoadFromXML(XmlNode nodeVal)
        {
            double fVal = 0;
            int nStatus = 0, nErrState = 0;
            try
            {
                XMLUtils.GetAttributeValue(nodeVal, DESCDATA_VAL_VALUE, ref fVal, 0.0);
                XMLUtils.GetAttributeValue(nodeVal, DESCDATA_VAL_STATUS, ref nStatus, 0);
                XMLUtils.GetAttributeValue(nodeVal, DESCDATA_VAL_MSG, ref _strMsg, "");
                if (String.IsNullOrWhiteSpace(_strMsg))
                    _strMsg = null;
                XMLUtils.GetAttributeValue(nodeVal, DESCDATA_VAL_ERRORSTATE, ref nErrState, 0);

                _status = (ValueStatus)nStatus;
                // Set through the property so the background brush follows the loaded error state.
                this.ErrorStateProp = (ErrorState)nErrState;
                _fVal = fVal;
                if (ValueStatus.eEmpty == _status)
                    _fVal = null;

                // When max-cap rules are off and the column is disabled, the value is stored as
                // text with at most three decimals after conversion to float, e.g. 12.34567
                // becomes 12.346 and 2.0 becomes 2.
                if (!Product.UseMaxCapRules && !_colData.IsEnabled)
                {
                    _strLockedDownValueString = _fVal.HasValue ? String.Format("{0:0.###}", (float)_fVal.Value) : "";
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message + e.StackTrace);
            }

        }

        public int StatusInt
        {
            get { return (int)_status; }
            // Writes the status directly: the value is not adjusted and no change notification is
            // raised.
            set {
                _status = (ValueStatus)value;
            }
        }

        public String Message
        {
            get { return _strMsg; }
            set
            {
                if (value != _strMsg)
                {
                    _strMsg = value;
                    OnNotifyPropertyChanged(MessageProperty);
                }
            }
        }

        public ErrorState ErrorStateProp
        {
            get { return _errorState; }
            set
            {
                if (value != _errorState)
                {
                    _errorState = value;

                    // Each state maps to a brush set before the ErrorStateProp notification; a
                    // value outside the three defined states leaves the brush unchanged.
                    if (ErrorState.eNormal == _errorState)
                        this.BackgroundBrush = Brushes.Transparent;
                    else if (ErrorState.eWarning == _errorState)
                        this.BackgroundBrush = Brushes.Yellow;
                    else if (ErrorState.eError == _errorState)
                        this.BackgroundBrush = Brushes.Red;

                    OnNotifyPropertyChanged(ErrorStatePropProperty);
                }
            }

        }

        /// <summary>
        /// Reached through the owner row, so it is null for a cell built without one.
        /// </summary>
        protected FlowProductVM Product
        {
            get 
            { 
                if ( _ownerRow == null )
                    return null;

                return _ownerRow.Product;
            }
        }

        public BranchColumn BranchCol
        {
            get 
            { 
                return _colData;
            }
        }

        public int BranchTag
        {
            get 
            { 
                if ( _colData == null )
                    return 0;

                return _colData.BranchTag;
            }
        }

        /// <summary>
        /// Writes status and value straight to the fields instead of through Value, so the caller's
        /// status is kept even when it is neither eEmpty nor eValue and no Value notification
        /// fires; fValue is ignored for eEmpty. Error state and message go through their
        /// properties, updating the brush and notifying.
        /// </summary>
        public void UpdateValueFromGUIDirect(int nStatus, double fValue, int nErrState, String strMsg)
        {
            _status = (ValueStatus)nStatus;
            if (_status == ValueStatus.eEmpty)
                _fVal = null;
            else
                _fVal = fValue;
            this.ErrorStateProp = (ErrorState)nErrState;
            if (string.IsNullOrWhiteSpace(strMsg))
                strMsg = null;
            this.Message = strMsg;
        }
    }
}

/*
 * View model for one row of a flow table, holding a date/time, identifiers and one BranchValVM per
 * branch column of the owning FlowProductVM. The constructor either loads the row from an XML
 * element (row attributes plus a Vals/Val child list) or creates a fresh row with zeroed values
 * for each branch column. The row number is not stored but computed from the row's position in its
 * owner, so RefreshRowNumber has to be called to update bindings after rows move. IEditableObject
 * support keeps an editing flag and a shallow snapshot taken when editing begins.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Windows;
using System.Diagnostics;

using ParallelBlockGrid.MVVMHelper;

namespace ParallelBlockGrid.Model.FlowTable

{
    public class FlowRowVM : ViewModelBase, IEditableObject
    {        
        /// <summary>
        /// Attribute names read from a row element; DESCDATA_VALUES and DESCDATA_VAL form the child
        /// path "Vals/Val" that holds the branch values.
        /// </summary>
        public const string DESCDATA_ROW_ROWNUMBER = "Nu";
        public const string DESCDATA_ROW_YEAR = "Y";
        public const string DESCDATA_ROW_MONTH = "Mo";
        public const string DESCDATA_ROW_DAY = "D";
        public const string DESCDATA_ROW_HOUR = "H";
        public const string DESCDATA_ROW_MINUTE = "Mi";
        public const string DESCDATA_ROW_ID = "ID";
        public const string DESCDATA_VALUES = "Vals";
        public const string DESCDATA_VAL = "Val";
        public const string DESCDATA_VAL_VALUE = "V";
        public const string DESCDATA_VAL_STATUS = "St";

        /// <summary>
        /// Owning product: it supplies the branch columns that values are paired with, and the
        /// position that RowNumber is computed from.
        /// </summary>
        protected FlowProductVM _ownerCollection;
        protected string _strGuid = "";
        
        /// <summary>
        /// Shallow copy made in BeginEdit through MemberwiseClone, so it shares the same BranchVals
        /// list as this row; EndEdit clears it.
        /// </summary>
        private FlowRowVM _IEditableObjectBackup;
        protected bool _bIEditableObjectEditing;

        protected int _nRowNumber;
        /// <summary>
        /// Row number as stored in the loaded XML; it can differ from RowNumber, which follows the
        /// row's current position.
        /// </summary>
        protected int _nInitialRowNumber;
        protected DateTime _dtRow;

        protected BindingList<BranchValVM> _branchVals = new BindingList<BranchValVM>();
         
        protected bool _bIsNewRow = true;

        /// <summary>
        /// RowNumberProperty and RecordSelectorValueProperty are the names raised by
        /// RefreshRowNumber.
        /// </summary>
        public const string DescriptionProperty = "Description";
        public const string RowNumberProperty = "RowNumber";
        public const string RecordSelectorValueProperty = "RecordSelectorValue";

        #region Properties
        public FlowProductVM Product
        {
            get { return _ownerCollection; }
        }

        /// <summary>
        /// Same text as RowNumber, so it changes whenever RowNumber does.
        /// </summary>
        public string RecordSelectorValue
        {
            get
            {
                return RowNumber.ToString();
            }
        }

        /// <summary>
        /// One-based position recomputed on each read: the row at index 2 reports 3. Inserting or
        /// removing rows raises no notification by itself.
        /// </summary>
        public int RowNumber
        {
            get
            {
                int nIndex = _ownerCollection.IndexOf(this);
                return nIndex + 1;
            }
        }

        public int InitialRowNumber
        {
            get
            {
                return _nInitialRowNumber;
            }
            set
            {
                if (value != _nInitialRowNumber)
                {
                    _nInitialRowNumber = value;
                    OnNotifyPropertyChanged("InitialRowNumber", true);
                }
            }
        }

        public string GUID
        {
            get
            {
                return _strGuid;
            }
            set
            {
                if (value != _strGuid)
                {
                    _strGuid = value;
                    OnNotifyPropertyChanged("GUID", true);
                }
            }
        }

        [DisplayName("Date/Time")]
        public DateTime RowDateTime
        {
            get
            {
                return _dtRow;
            }
            set
            {
                if (value != _dtRow)
                {
                    _dtRow = value;
                    OnNotifyPropertyChanged("RowDateTime", true);
                }
            }
        }

        /// <summary>
        /// Replacing the list raises no change notification, unlike the other setters.
        /// </summary>
        public BindingList<BranchValVM> BranchVals
        {
            get
            {
                return _branchVals;
            }
            set
            {
                _branchVals = value;
            }
        }

        /// <summary>
        /// This property is here in order to add "dummy" columns to the grid that are checked based at run-time
        /// </summary>
        public double IgnoreProperty
        {
            // Reads always return 0.0 and writes are discarded, so columns bound here carry no
            // data.
            get { return 0.0; }
            set { }
        }

        [Browsable(false)]
        public bool IsNewRow
        {
            get { return _bIsNewRow; }
        }


        #endregion

        #region Constructor(s)

        public FlowRowVM()
        {
            MessageBox.Show("Default constuctor");
           
        }

        /// <summary>
        /// nodeRow chooses the path: an element loads saved attributes and values, while null
        /// creates a row with zero values. bIsNewRow is stored as given in both cases.
        /// </summary>
        public FlowRowVM(FlowProductVM ownerCollection, XmlNode nodeRow, bool bIsNewRow)
        {
           _ownerCollection = ownerCollection;
           _bIsNewRow = bIsNewRow;
         
            if(nodeRow != null)
            {
                LoadFromXML(nodeRow);
            }
            else
            {
                InitializeNewRow();
            }
        }

        #endregion

        protected void InitializeNewRow()
        {
            // Value n is bound to column n: with three branch columns the row gets values at
            // indices 0, 1 and 2, each with value 0.0 and status 0.
            if (_ownerCollection != null && _ownerCollection.BranchColumns != null)
            {
                int nCol = 0;
                foreach (BranchColumn branchColumn in _ownerCollection.BranchColumns)
                {
                    BranchValVM branch = new BranchValVM(this, nCol, _ownerCollection.BranchColumns[nCol]);
                    branch.Value = 0.0;
                    branch.StatusInt = 0;
                    BranchVals.Add(branch);
                    nCol++;
                }
            }
        }

        protected void LoadFromXML(XmlNode nodeTable)
        {
            int nYear = 0;
            int nMonth = 0;
            int nDay = 0;
            int nHour = 0;
            int nMinute = 0;
            try
            {
                // The ref arguments write straight into the fields, so InitialRowNumber and GUID
                // raise no change notification while loading.
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_ROWNUMBER, ref _nInitialRowNumber, 0);
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_ID, ref _strGuid, "");
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_YEAR, ref nYear, 0);
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_MONTH, ref nMonth, 0);
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_DAY, ref nDay, 0);
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_HOUR, ref nHour, 0);
                XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_MINUTE, ref nMinute, 0);

                // A month or day read as 0 makes the DateTime constructor throw; the catch below
                // then leaves the row with no branch values.
                this.RowDateTime = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);

                // Val elements are paired with branch columns by order, so the n-th Val belongs to
                // the n-th column.
                XmlNodeList valsNode = nodeTable.SelectNodes(DESCDATA_VALUES + "/" + DESCDATA_VAL);
                int nCol = 0;
                foreach (XmlNode nodeChild in valsNode)
                {
                    BranchValVM branchVal = new BranchValVM(this, nCol, _ownerCollection.BranchColumns[nCol], nodeChild);
                    this.BranchVals.Add(branchVal);
                    nCol++;
                } //foreach (XmlNode nodeChild in valsNode)
           }

            catch (Exception ex)
            {
                // A failure is only traced; the row keeps whatever was loaded before the
                // exception.
                Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }


        public void RefreshRowNumber()
        {
            try
            {
                // Both properties are derived and have no setter, so this is where their changes
                // are announced after rows are reordered.
                OnNotifyPropertyChanged(RowNumberProperty, false);
                OnNotifyPropertyChanged(RecordSelectorValueProperty, false);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
            }
        }

        #region IEditableObject Members
        void IEditableObject.BeginEdit()
        {
            // Repeated BeginEdit calls during an edit keep the first snapshot.
            if (!_bIEditableObjectEditing)
            {
                _bIEditableObjectEditing = true;
                _IEditableObjectBackup = this.MemberwiseClone() as FlowRowVM;
                
            }

        }

        void IEditableObject.CancelEdit()
        {
            // Only the editing flag is reset here; the snapshot field is not cleared until
            // EndEdit.
            if (_bIEditableObjectEditing && _IEditableObjectBackup != null)
            {
                _bIEditableObjectEditing = false;
            }
        }

        void IEditableObject.EndEdit()
        {
            // Ends editing unconditionally, even without a prior BeginEdit, and drops the
            // snapshot.
            _bIEditableObjectEditing = false;
            _IEditableObjectBackup = null;
        }

        #endregion
    }
}

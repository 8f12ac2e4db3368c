/*
 * Holds one grid row: a date/time, an identifier, a loaded row number and one BranchValVM per
 * branch column of its owning product. The constructor either loads from a row XML node or fills
 * defaults, and both paths read the owner's branch columns, so the owners are stored first. Row
 * numbers are not stored but computed from the row's position in the owner, and RefreshRowNumber
 * tells bindings to re-read them. The IEditableObject members only track an editing flag and a
 * snapshot taken when an edit starts.
 */
using OBBEBEX.Shared;
using FlowGrid.MVVMHelper;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace FlowGrid.ViewModel
{
	#region FlowRowVM
	public class FlowRowVM : TaggedObject, IFlowRowVM, IEditableObject
	{
		#region Constants

		/// <summary>
		/// Names read by LoadFromXML: ROWNUMBER through ID are attributes of the row node, and
		/// Vals/Val is the path to the per-branch value nodes.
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
		#endregion Constants
		#region Text Data

		protected FlowGridCtrl _ownerCtrl = null;
		protected FlowProductVM _ownerCollection = null;
		protected string _strGuid = "";

		/// <summary>
		/// Shallow copy taken by BeginEdit; it is set only while an edit is open and dropped by
		/// EndEdit.
		/// </summary>
		private FlowRowVM _IEditableObjectBackup = null;
		protected bool _bIEditableObjectEditing = false;

		#endregion Text Data
		#region Numbers

		protected int _nRowNumber = 0; // 1-based row
		/// <summary>
		/// Row number as read from the row node; LoadFromXML writes this field directly, so loading
		/// raises no change notification for it.
		/// </summary>
		protected int _nInitialRowNumber = 0; // 1-based row

		#endregion Numbers
		#region DateTimes

		protected DateTime _dtRow = new DateTime();

		#endregion DateTimes
		#region Collections

		protected BindingList<BranchValVM> _branchVals = new BindingList<BranchValVM>();

		#endregion Collections
		#region Booleans

		protected bool _bIsNewRow = true;

		#endregion Booleans
		#region ININ Constants

		public const string
			DescriptionProperty = "Description",
			RowNumberProperty = "RowNumber",
			RecordSelectorValueProperty = "RecordSelectorValue";

		#endregion ININ Constants
		#region ININ Externals

		public FlowProductVM Product { get { return _ownerCollection; } }
		/// <summary>
		/// RecordSelectorValue and RowNumber are both computed from the row's position in the owner
		/// collection (IndexOf plus 1, so the third row gives 3), so neither is stored and
		/// RefreshRowNumber has to announce their changes.
		/// </summary>
		public string RecordSelectorValue { get { return RowNumber.ToString(); } }
		#endregion ININ Externals
		#region ININ Interface

		/// <summary>
		/// 1-BASED ROW NUMBER
		/// </summary>
		public int RowNumber { get { return _ownerCollection.IndexOf(this) + 1; } }

		/// <summary>
		/// 1-BASED ROW NUMBER
		/// </summary>
		public int InitialRowNumber 
		{
			get { return _nInitialRowNumber; }
			set
			{
				// The setters here raise a change notification only when the value really changes.
				if (value != this.InitialRowNumber)
				{
					_nInitialRowNumber = value;
					OnNotifyPropertyChanged("InitialRowNumber");
				}
			}

		}

		public string GUID
		{
			// A null GUID reads as an empty string, so the setter's comparison and any binding
			// never see null.
			get { return _strGuid == null ? "" : _strGuid; }
			set
			{
				if (value != this.GUID)
				{
					_strGuid = value;
					OnNotifyPropertyChanged("GUID");
				}
			}

		}

		[DisplayName("Date/Time")]
		public DateTime RowDateTime
		{
			get { return _dtRow; }
			set
			{
				if (value != this.RowDateTime)
				{
					_dtRow = value;
					OnNotifyPropertyChanged("RowDateTime");
				}
			}

		}
		
		public BindingList<BranchValVM> BranchVals
		{
			get { return _branchVals; }
			set { _branchVals = value; }
		}

		/// <summary>
		/// Always reads 0.0 and discards writes.
		/// </summary>
		public double IgnoreProperty
		{
			get { return 0.0; }
			set { /* nothing to do */ }
		}

		public bool IsTaro
		{
			// Without an owner the row is never treated as IsTaro, which decides the starting
			// value of new rows.
			get { return _ownerCollection == null ? false : _ownerCollection.IsTaro; }
		}

		[System.ComponentModel.Browsable(false)]
		public bool IsNewRow { get { return _bIsNewRow; } }
		#endregion ININ Interface


		#region Construction

		public FlowRowVM()
		{
			// Shows a message box and creates a row with no owners and no branch values.
			System.Windows.MessageBox.Show("Default constuctor");
		}

		public FlowRowVM(FlowGridCtrl ownerCtrl, FlowProductVM ownerCollection, XmlNode nodeRow, bool bIsNewRow)
		{
			// The owners are assigned before loading because both LoadFromXML and InitializeNewRow
			// read the owner's BranchColumns.
			_ownerCtrl = ownerCtrl;
			_ownerCollection = ownerCollection;
			_bIsNewRow = bIsNewRow;

			if(nodeRow != null) LoadFromXML(nodeRow);
			else InitializeNewRow();
		}

		protected void InitializeNewRow()
		{
			// Without an owner or branch columns the row keeps an empty BranchVals list.
			if (_ownerCollection == null || _ownerCollection.BranchColumns == null)
			{
				return;
			}

			int idx = 0;
			foreach(BranchColumn bc in _ownerCollection.BranchColumns)
			{
				// Each value gets the index of its column, so BranchVals[i] pairs with
				// BranchColumns[i].
				BranchValVM vmVal = new BranchValVM(this, idx, _ownerCollection.BranchColumns[idx]);

				// In IsTaro mode a new value starts at the column's NodeCapacity, otherwise at
				// 0.0; for example a column with capacity 50 starts at 50 when IsTaro is true.
				vmVal.Value = this.IsTaro ? bc.NodeCapacity : 0.0;
				vmVal.StatusInt = (int)BranchValVM.ValueStatus.eValue;

				BranchVals.Add(vmVal);
				
				idx++;
			}
		}

		public void InitializeFromExistingRow(FlowRowVM rowExisting)
		{
			// Copies values position by position; source values beyond this row's count are
			// skipped, and values of this row beyond the source's count keep what they had.
			for (int idx = 0; idx < rowExisting.BranchVals.Count; ++idx)
			{
				var val = rowExisting.BranchVals[idx];
				if (idx < this.BranchVals.Count)
				{
					this.BranchVals[idx].InitializeFrom(val);
				}
			}

		}
		#endregion Construction
		
		#region XML

		protected void LoadFromXML(XmlNode nodeTable)
		{
			// If year, month or day ends up 0, the DateTime constructor throws
			// ArgumentOutOfRangeException; the catch below reports it and the branch values after
			// that point are not read.
			int nYear = 0, nMonth = 0, nDay = 0, nHour = 0, nMinutes = 0;
			try
			{
				XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_ROWNUMBER, ref _nInitialRowNumber, 0);
				XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_ID, ref _strGuid, "");

				XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_YEAR, ref nYear, 0);
				XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_MONTH, ref nMonth, 0);
				XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_DAY, ref nDay, 0);
				XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_HOUR, ref nHour, 0);
				XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ROW_MINUTE, ref nMinutes, 0);
				RowDateTime = new DateTime(nYear, nMonth, nDay, nHour, nMinutes, 0);

				// Each Val node under Vals is paired, in document order, with the branch column at
				// the same index.
				XmlNodeList nodeValues = nodeTable.SelectNodes(DESCDATA_VALUES + "/" + DESCDATA_VAL);
				int idx = 0;
				foreach (XmlNode nodeBranchValue in nodeValues)
				{
					BranchValVM vmVal = new BranchValVM(this, idx, _ownerCollection.BranchColumns[idx], nodeBranchValue);
					BranchVals.Add(vmVal);
					idx++;
				}
			}
			catch (Exception e)
			{
				// Failures are written to the trace and shown to the user instead of being thrown,
				// so the row keeps whatever was loaded before the failure.
				System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
				System.Windows.MessageBox.Show(e.Message, FlowGridCtrl.ProductName);
			}

		}

		#endregion XML
		#region IDataErrorInfo

		public override string GetColumnErrorString(
			string strColumnName)
		{
			// Reports no error for any column.
			return "";
		}

		#endregion IDataErrorInfo

		#region GUI Operation Externals

		public void RefreshRowNumber()
		{
			try
			{
				// Both properties derive from the row's position, so nothing else announces their
				// change when rows shift; failures are reported rather than thrown.
				OnNotifyPropertyChanged(FlowRowVM.RowNumberProperty, false, true);
				OnNotifyPropertyChanged(FlowRowVM.RecordSelectorValueProperty, false, true);
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
				System.Windows.MessageBox.Show(e.Message, FlowGridCtrl.ProductName);
			}
		}

		void IEditableObject.BeginEdit()
		{
			// Nested BeginEdit calls are ignored so the snapshot reflects the state at the first
			// call; MemberwiseClone is shallow, so the snapshot shares the same BranchVals list.
			if (!_bIEditableObjectEditing)
			{
				_bIEditableObjectEditing = true;
				_IEditableObjectBackup = this.MemberwiseClone() as FlowRowVM;
			} // Validate the BeginEdit call
		}

		void IEditableObject.CancelEdit()
		{
			// Clears the editing flag only when a snapshot exists; the snapshot field itself stays
			// set until EndEdit.
			if (_bIEditableObjectEditing && _IEditableObjectBackup != null)
			{
				_bIEditableObjectEditing = false;
			} // Validate the CancelEdit call
		}

		void IEditableObject.EndEdit()
		{
			// Ends editing unconditionally and releases the snapshot, even when no edit was open.
			_bIEditableObjectEditing = false;
			_IEditableObjectBackup = null;
		}

		#endregion GUI Operation Externals
	}
	#endregion FlowRowVM
}

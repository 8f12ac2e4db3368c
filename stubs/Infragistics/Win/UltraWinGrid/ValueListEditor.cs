// Stand-in for the commercial WinForms grid suite (namespace Infragistics.Win.UltraWinGrid), written from
// its callers only: the cell of the grid and the drop-down editor it opens when a value list applies.
using System;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// A text cell that edits through a drop-down when the cell or its column has a value list, or
    /// when the column's style is DropDownList.
    /// </summary>
    internal class GridCell : DataGridViewTextBoxCell
    {
        private UltraGridColumn GridColumn
        {
            get { return OwningColumn == null ? null : OwningColumn.Tag as UltraGridColumn; }
        }

        private ValueList EffectiveValueList
        {
            get { return (Tag as ValueList) ?? (GridColumn == null ? null : GridColumn.ValueList); }
        }

        private bool IsDropDownList
        {
            get { return GridColumn != null && GridColumn.Style == ColumnStyle.DropDownList; }
        }

        public override Type EditType
        {
            get { return (EffectiveValueList != null || IsDropDownList) ? typeof(ValueListEditor) : base.EditType; }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            ValueListEditor editor = DataGridView.EditingControl as ValueListEditor;
            // The base class places the editor in the grid unless the grid has done so already; the
            // text cell's own setup only applies to a text box.
            if (editor == null || editor.Parent == null)
            {
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            }
            if (editor != null)
            {
                editor.Fill(EffectiveValueList, IsDropDownList, initialFormattedValue as string);
            }
        }
    }

    /// <summary>
    /// The drop-down editor of a value-list cell. Its text is the cell's formatted value.
    /// </summary>
    internal class ValueListEditor : ComboBox, IDataGridViewEditingControl
    {
        private bool m_bFilling;

        internal void Fill(ValueList valueList, bool bDropDownList, string strText)
        {
            m_bFilling = true;
            Items.Clear();
            DropDownStyle = bDropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
            if (valueList != null)
            {
                foreach (ValueListItem item in valueList.ValueListItems)
                {
                    Items.Add(item.DisplayText);
                }
            }
            EditingControlFormattedValue = strText;
            EditingControlValueChanged = false;
            m_bFilling = false;
        }

        public DataGridView EditingControlDataGridView { get; set; }

        public object EditingControlFormattedValue
        {
            get { return Text; }
            set
            {
                string strText = value as string ?? "";
                if (DropDownStyle == ComboBoxStyle.DropDownList)
                {
                    SelectedIndex = FindStringExact(strText);
                }
                else
                {
                    Text = strText;
                }
            }
        }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged { get; set; }

        public Cursor EditingPanelCursor
        {
            get { return Cursors.Default; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                    return DroppedDown;
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                    return DropDownStyle != ComboBoxStyle.DropDownList;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return Text;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll && DropDownStyle != ComboBoxStyle.DropDownList)
            {
                SelectAll();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (EditingControlDataGridView != null && !m_bFilling)
            {
                EditingControlValueChanged = true;
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
        }
    }
}

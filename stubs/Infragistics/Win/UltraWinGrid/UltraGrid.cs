// Stand-in for the commercial WinForms grid suite (namespace Infragistics.Win.UltraWinGrid), written from
// its callers only: a small working grid on the WinForms DataGridView. It shows a list with one column per
// browsable property of the items and one row per item, keeps the rows in step with the list's
// ListChanged, writes edited cells into the items (through a drop-down where a value list applies), adds
// an item when the template row at the bottom is edited, shows the items' IDataErrorInfo texts, copies,
// cuts and pastes tab-separated blocks, undoes and redoes its own cell changes, and raises the grid events
// of the suite. The DataGridView is not bound to the list itself: the grid fills its rows, so the add-new
// row works the same on every runtime.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGrid : DataGridView
    {
        /// <summary>
        /// One changed cell, by position, with its value before and after.
        /// </summary>
        private class ChangedCell
        {
            public int Column, Row;
            public object OldValue, NewValue;
        }

        private readonly UltraGridLayout m_layout;
        private readonly GridKeyActionMappings m_keyActionMappings = new GridKeyActionMappings();
        private readonly Selected m_selected;
        private readonly Stack<List<ChangedCell>> m_undo = new Stack<List<ChangedCell>>();
        private readonly Stack<List<ChangedCell>> m_redo = new Stack<List<ChangedCell>>();
        private object m_dataSource;
        private IBindingList m_list;
        private PropertyDescriptorCollection m_properties;
        private bool m_bTemplateRow;
        private DataGridViewRow m_rowAwaitingItem;
        private bool m_bFilling;
        private Control m_editor;
        private object m_valueAtBeginEdit;
        private int m_nUpdateCount;

        public event ClickCellEventHandler ClickCell;
        public event DoubleClickCellEventHandler DoubleClickCell;
        public event CellEventHandler CellChange;
        public event InitializeLayoutEventHandler InitializeLayout;
        public event InitializeRowEventHandler InitializeRow;
        public event CancelableCellEventHandler BeforeCellActivate;

        public UltraGrid()
        {
            m_layout = new UltraGridLayout(this);
            m_selected = new Selected(this);
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
            MultiSelect = true;
            EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
        }

        public AlphaBlendMode AlphaBlendMode { get; set; }

        public UpdateMode UpdateMode { get; set; }

        public UltraGridLayout DisplayLayout
        {
            get { return m_layout; }
        }

        public new RowsCollection Rows
        {
            get { return new RowsCollection(this); }
        }

        public Selected Selected
        {
            get { return m_selected; }
        }

        /// <summary>
        /// The active cell; null when there is none.
        /// </summary>
        public UltraGridCell ActiveCell
        {
            get { return CurrentCell == null ? null : new UltraGridCell(this, CurrentCell); }
        }

        public GridKeyActionMappings KeyActionMappings
        {
            get { return m_keyActionMappings; }
        }

        public UltraGridState CurrentState
        {
            get
            {
                UltraGridState state = 0;
                if (CurrentCell != null) state |= UltraGridState.Cell;
                if (IsCurrentCellInEditMode) state |= UltraGridState.InEdit;
                if (SelectedCells.Count > 0) state |= UltraGridState.CellsSelected;
                if (m_selected.Rows.Count > 0) state |= UltraGridState.RowsSelected;
                if (m_undo.Count > 0) state |= UltraGridState.CanUndo;
                if (m_redo.Count > 0) state |= UltraGridState.CanRedo;
                return state;
            }
        }

        internal DataGridViewRowCollection GridRows
        {
            get { return base.Rows; }
        }

        /// <summary>
        /// The rows that show items; the template row, if shown, comes after them.
        /// </summary>
        internal int DataRowCount
        {
            get { return base.Rows.Count - (m_bTemplateRow && base.Rows.Count > 0 ? 1 : 0); }
        }

        /// <summary>
        /// Shows a list: one band with a column for each browsable property of its items, one row
        /// per item, then InitializeLayout so the owner can finish the columns.
        /// </summary>
        public new object DataSource
        {
            get { return m_dataSource; }
            set
            {
                if (m_list != null)
                {
                    m_list.ListChanged -= OnListChanged;
                }
                base.Rows.Clear();
                Columns.Clear();
                m_layout.BandList.Clear();
                m_undo.Clear();
                m_redo.Clear();
                m_dataSource = value;
                m_list = value == null ? null : ListBindingHelper.GetList(value) as IBindingList;
                if (m_list == null)
                {
                    return;
                }

                m_properties = ListBindingHelper.GetListItemProperties(value);
                UltraGridBand band = new UltraGridBand(this, ListBindingHelper.GetListName(value, null));
                foreach (PropertyDescriptor property in m_properties)
                {
                    if (!property.IsBrowsable)
                    {
                        continue;
                    }
                    DataGridViewColumn column = new DataGridViewColumn(new GridCell());
                    column.Name = property.Name;
                    column.HeaderText = property.DisplayName;
                    column.ValueType = property.PropertyType;
                    column.ReadOnly = property.IsReadOnly;
                    column.SortMode = DataGridViewColumnSortMode.NotSortable;
                    Columns.Add(column);
                    band.ColumnList.Add(new UltraGridColumn(band, column));
                }
                m_layout.BandList.Add(band);
                LoadRows();
                m_list.ListChanged += OnListChanged;

                if (InitializeLayout != null)
                {
                    InitializeLayout(this, new InitializeLayoutEventArgs(m_layout));
                }
                RefreshDataErrors(-1);
            }
        }

        public bool PerformAction(UltraGridAction action)
        {
            return PerformAction(action, false, false);
        }

        /// <summary>
        /// Takes an action if the key action mappings allow it in the current state; returns
        /// whether it was taken.
        /// </summary>
        public bool PerformAction(UltraGridAction action, bool bShift, bool bControl)
        {
            if (!m_keyActionMappings.IsActionAllowed(action, (long)CurrentState))
            {
                return false;
            }

            TextBoxBase editor = IsCurrentCellInEditMode ? EditingControl as TextBoxBase : null;
            switch (action)
            {
                case UltraGridAction.AboveCell:
                    return MoveActiveRow(-1);
                case UltraGridAction.BelowCell:
                    return MoveActiveRow(1);
                case UltraGridAction.EnterEditMode:
                    return BeginEdit(true);
                case UltraGridAction.ExitEditMode:
                    return EndEdit();
                case UltraGridAction.Copy:
                    if (editor != null)
                    {
                        editor.Copy();
                        return true;
                    }
                    return CopySelectedCells();
                case UltraGridAction.Cut:
                    if (editor != null)
                    {
                        editor.Cut();
                        return true;
                    }
                    return (m_layout.Override.AllowMultiCellOperations & AllowMultiCellOperation.Cut) != 0
                        && CopySelectedCells() && ClearSelectedCells();
                case UltraGridAction.Paste:
                    if (editor != null)
                    {
                        editor.Paste();
                        return true;
                    }
                    return PasteCells();
                case UltraGridAction.DeleteRows:
                    return DeleteSelectedRows();
                case UltraGridAction.Undo:
                    return ApplyChanges(m_undo, m_redo, true);
                case UltraGridAction.Redo:
                    return ApplyChanges(m_redo, m_undo, false);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Stops painting until the matching EndUpdate.
        /// </summary>
        public void BeginUpdate()
        {
            m_nUpdateCount++;
        }

        public void EndUpdate()
        {
            if (m_nUpdateCount > 0 && --m_nUpdateCount == 0)
            {
                Invalidate();
            }
        }

        /// <summary>
        /// Writes the text being edited into the row's item.
        /// </summary>
        public void UpdateData()
        {
            if (IsCurrentCellInEditMode)
            {
                CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Adds an item to the list; its row appears through ListChanged.
        /// </summary>
        internal UltraGridRow AddNewRow()
        {
            object item = m_list.AddNew();
            int nIndex = m_list.IndexOf(item);
            ICancelAddNew cancelAddNew = m_list as ICancelAddNew;
            if (cancelAddNew != null)
            {
                cancelAddNew.EndNew(nIndex);
            }
            return Rows[nIndex];
        }

        internal void ShowTemplateRow(bool bShow)
        {
            if (bShow != m_bTemplateRow && m_list != null)
            {
                if (bShow)
                {
                    AddTemplateRow();
                }
                else
                {
                    base.Rows.RemoveAt(base.Rows.Count - 1);
                }
            }
            m_bTemplateRow = bShow;
        }

        /// <summary>
        /// Writes values into cells, and so into the rows' items, as one change that can be undone.
        /// </summary>
        internal void SetCellValues(IList<DataGridViewCell> cells, IList<object> values, bool bStoreInUndo)
        {
            List<ChangedCell> changes = new List<ChangedCell>();
            for (int i = 0; i < cells.Count; i++)
            {
                ChangedCell change = new ChangedCell { Column = cells[i].ColumnIndex, Row = cells[i].RowIndex, OldValue = cells[i].Value };
                cells[i].Value = values[i];
                change.NewValue = cells[i].Value;
                changes.Add(change);
            }
            if (bStoreInUndo && changes.Count > 0)
            {
                m_undo.Push(changes);
                m_redo.Clear();
            }
        }

        /// <summary>
        /// Puts the reported IDataErrorInfo texts on the cells and the row headers of one row, or of
        /// all rows for -1.
        /// </summary>
        internal void RefreshDataErrors(int nRowIndex)
        {
            bool bShow = m_layout.Override.SupportDataErrorInfo == SupportDataErrorInfo.RowsAndCells;
            ShowCellErrors = bShow;
            ShowRowErrors = bShow;
            int nFirst = nRowIndex < 0 ? 0 : nRowIndex;
            int nLast = nRowIndex < 0 ? DataRowCount - 1 : Math.Min(nRowIndex, DataRowCount - 1);
            for (int i = nFirst; i <= nLast; i++)
            {
                DataGridViewRow row = base.Rows[i];
                IDataErrorInfo info = bShow ? row.Tag as IDataErrorInfo : null;
                row.ErrorText = info == null ? "" : info.Error ?? "";
                foreach (DataGridViewCell cell in row.Cells)
                {
                    cell.ErrorText = info == null ? "" : info[cell.OwningColumn.Name] ?? "";
                }
            }
        }

        private void LoadRows()
        {
            base.Rows.Clear();
            foreach (object item in m_list)
            {
                base.Rows.Add(CreateRow(item));
                FillRow(base.Rows.Count - 1);
            }
            if (m_bTemplateRow)
            {
                AddTemplateRow();
            }
        }

        private DataGridViewRow CreateRow(object item)
        {
            DataGridViewRow row = new DataGridViewRow();
            row.CreateCells(this);
            row.Tag = item;
            return row;
        }

        private void AddTemplateRow()
        {
            DataGridViewRow row = CreateRow(null);
            row.HeaderCell.Value = "*";
            base.Rows.Add(row);
        }

        /// <summary>
        /// Shows the item's values in its row, then raises InitializeRow.
        /// </summary>
        private void FillRow(int nIndex)
        {
            DataGridViewRow row = base.Rows[nIndex];
            m_bFilling = true;
            try
            {
                foreach (DataGridViewCell cell in row.Cells)
                {
                    cell.Value = m_properties[cell.OwningColumn.Name].GetValue(row.Tag);
                }
            }
            finally
            {
                m_bFilling = false;
            }
            if (InitializeRow != null)
            {
                InitializeRow(this, new InitializeRowEventArgs(new UltraGridRow(this, row)));
            }
        }

        /// <summary>
        /// Keeps the rows in step with the list.
        /// </summary>
        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    if (m_rowAwaitingItem != null)
                    {
                        m_rowAwaitingItem.Tag = m_list[e.NewIndex];
                        m_rowAwaitingItem.HeaderCell.Value = null;
                        m_rowAwaitingItem = null;
                    }
                    else
                    {
                        base.Rows.Insert(e.NewIndex, CreateRow(m_list[e.NewIndex]));
                    }
                    SetDefaultCellValues(m_list[e.NewIndex]);
                    FillRow(e.NewIndex);
                    if (e.NewIndex < DataRowCount - 1)
                    {
                        ClearUndo();
                    }
                    break;
                case ListChangedType.ItemDeleted:
                    base.Rows.RemoveAt(e.NewIndex);
                    ClearUndo();
                    break;
                case ListChangedType.ItemChanged:
                    FillRow(e.NewIndex);
                    break;
                default:
                    LoadRows();
                    ClearUndo();
                    break;
            }
            RefreshDataErrors(e.ListChangedType == ListChangedType.ItemChanged ? e.NewIndex : -1);
        }

        /// <summary>
        /// Rows have moved, so the recorded changes no longer apply.
        /// </summary>
        private void ClearUndo()
        {
            m_undo.Clear();
            m_redo.Clear();
        }

        /// <summary>
        /// A row added through the grid starts with the columns' default values.
        /// </summary>
        private void SetDefaultCellValues(object item)
        {
            foreach (UltraGridColumn column in m_layout.BandList.SelectMany(b => b.ColumnList))
            {
                PropertyDescriptor property = m_properties[column.Key];
                if (column.DefaultCellValue != null && property.GetValue(item) == null)
                {
                    property.SetValue(item, column.DefaultCellValue);
                }
            }
        }

        /// <summary>
        /// A cell's new value goes into its item; a value the item refuses is put back.
        /// </summary>
        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            base.OnCellValueChanged(e);
            if (m_bFilling || e.RowIndex < 0 || e.ColumnIndex < 0 || e.RowIndex >= DataRowCount)
            {
                return;
            }
            object value = this[e.ColumnIndex, e.RowIndex].Value;
            try
            {
                m_properties[Columns[e.ColumnIndex].Name].SetValue(base.Rows[e.RowIndex].Tag, value == DBNull.Value ? null : value);
            }
            catch (Exception)
            {
                FillRow(e.RowIndex);
            }
        }

        private bool MoveActiveRow(int nOffset)
        {
            int nRow = CurrentCell.RowIndex + nOffset;
            if (nRow < 0 || nRow >= base.Rows.Count)
            {
                return false;
            }
            CurrentCell = this[CurrentCell.ColumnIndex, nRow];
            return true;
        }

        private List<DataGridViewColumn> ColumnsInDisplayOrder()
        {
            return Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).ToList();
        }

        private List<DataGridViewCell> SelectedDataCells()
        {
            List<DataGridViewCell> cells = SelectedCells.Cast<DataGridViewCell>().Where(c => c.OwningRow.Tag != null).ToList();
            if (cells.Count == 0 && CurrentCell != null && CurrentCell.OwningRow.Tag != null)
            {
                cells.Add(CurrentCell);
            }
            return cells;
        }

        /// <summary>
        /// Puts the selected cells on the clipboard as tab-separated lines, one per row, with empty
        /// fields for unselected cells between them.
        /// </summary>
        private bool CopySelectedCells()
        {
            AllowMultiCellOperation operations = m_layout.Override.AllowMultiCellOperations;
            List<DataGridViewCell> cells = SelectedDataCells();
            if ((operations & AllowMultiCellOperation.Copy) == 0 || cells.Count == 0)
            {
                return false;
            }
            HashSet<DataGridViewCell> selected = new HashSet<DataGridViewCell>(cells);
            List<DataGridViewColumn> columns = ColumnsInDisplayOrder().Where(c => cells.Any(cell => cell.ColumnIndex == c.Index)).ToList();
            StringBuilder text = new StringBuilder();
            if ((operations & AllowMultiCellOperation.CopyWithHeaders) != 0)
            {
                text.Append(string.Join("\t", columns.Select(c => c.HeaderText))).Append("\r\n");
            }
            foreach (int nRow in cells.Select(c => c.RowIndex).Distinct().OrderBy(i => i))
            {
                text.Append(string.Join("\t", columns.Select(c => selected.Contains(this[c.Index, nRow]) ? Convert.ToString(this[c.Index, nRow].FormattedValue) : ""))).Append("\r\n");
            }
            Clipboard.SetText(text.ToString());
            return true;
        }

        /// <summary>
        /// Empties the selected cells: null, or zero for a plain value type.
        /// </summary>
        private bool ClearSelectedCells()
        {
            List<DataGridViewCell> cells = SelectedDataCells().Where(c => !c.ReadOnly).ToList();
            List<object> values = cells.Select(c => c.ValueType != null && c.ValueType.IsValueType && System.Nullable.GetUnderlyingType(c.ValueType) == null
                ? Activator.CreateInstance(c.ValueType) : null).ToList();
            SetCellValues(cells, values, true);
            return cells.Count > 0;
        }

        /// <summary>
        /// Pastes tab-separated lines from the clipboard into the cells from the active one rightwards
        /// and downwards, as far as the rows reach. Every field is parsed first, so a bad field
        /// changes nothing.
        /// </summary>
        private bool PasteCells()
        {
            if ((m_layout.Override.AllowMultiCellOperations & AllowMultiCellOperation.Paste) == 0 || !Clipboard.ContainsText())
            {
                return false;
            }
            List<string> lines = Clipboard.GetText().Replace("\r\n", "\n").Split('\n').ToList();
            if (lines.Count > 1 && lines[lines.Count - 1].Length == 0)
            {
                lines.RemoveAt(lines.Count - 1);
            }
            List<DataGridViewColumn> columns = ColumnsInDisplayOrder();
            int nFirstColumn = CurrentCell.OwningColumn.DisplayIndex;
            int nFirstRow = CurrentCell.RowIndex;
            List<DataGridViewCell> cells = new List<DataGridViewCell>();
            List<object> values = new List<object>();
            for (int i = 0; i < lines.Count && nFirstRow + i < DataRowCount; i++)
            {
                string[] fields = lines[i].Split('\t');
                for (int j = 0; j < fields.Length && nFirstColumn + j < columns.Count; j++)
                {
                    DataGridViewCell cell = this[columns[nFirstColumn + j].Index, nFirstRow + i];
                    cells.Add(cell);
                    values.Add(cell.ParseFormattedValue(fields[j], cell.InheritedStyle, null, null));
                }
            }
            SetCellValues(cells, values, true);
            return cells.Count > 0;
        }

        private bool DeleteSelectedRows()
        {
            if (m_layout.Override.AllowDelete == DefaultableBoolean.False)
            {
                return false;
            }
            EndEdit();
            List<object> items = SelectedRows.Cast<DataGridViewRow>().Where(r => r.Tag != null).Select(r => r.Tag).ToList();
            foreach (object item in items)
            {
                m_list.Remove(item);
            }
            return items.Count > 0;
        }

        private bool ApplyChanges(Stack<List<ChangedCell>> from, Stack<List<ChangedCell>> to, bool bUndo)
        {
            EndEdit();
            List<ChangedCell> changes = from.Pop();
            foreach (ChangedCell change in bUndo ? Enumerable.Reverse(changes) : changes)
            {
                this[change.Column, change.Row].Value = bUndo ? change.OldValue : change.NewValue;
            }
            to.Push(changes);
            return true;
        }

        protected override void OnCellEnter(DataGridViewCellEventArgs e)
        {
            if (BeforeCellActivate != null && e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                BeforeCellActivate(this, new CancelableCellEventArgs(new UltraGridCell(this, this[e.ColumnIndex, e.RowIndex])));
            }
            base.OnCellEnter(e);
        }

        protected override void OnCellClick(DataGridViewCellEventArgs e)
        {
            base.OnCellClick(e);
            if (ClickCell != null && e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                ClickCell(this, new ClickCellEventArgs(new UltraGridCell(this, this[e.ColumnIndex, e.RowIndex])));
            }
        }

        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            base.OnCellDoubleClick(e);
            if (DoubleClickCell != null && e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                DoubleClickCell(this, new DoubleClickCellEventArgs(new UltraGridCell(this, this[e.ColumnIndex, e.RowIndex])));
            }
        }

        /// <summary>
        /// Editing the template row makes it the row of a new item, and a new template row follows.
        /// </summary>
        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            DataGridViewRow row = base.Rows[e.RowIndex];
            if (row.Tag == null)
            {
                m_rowAwaitingItem = row;
                try
                {
                    AddNewRow();
                }
                finally
                {
                    m_rowAwaitingItem = null;
                }
                AddTemplateRow();
            }
            m_valueAtBeginEdit = this[e.ColumnIndex, e.RowIndex].Value;
            base.OnCellBeginEdit(e);
        }

        /// <summary>
        /// Every change of the editor's text raises CellChange.
        /// </summary>
        protected override void OnEditingControlShowing(DataGridViewEditingControlShowingEventArgs e)
        {
            base.OnEditingControlShowing(e);
            m_editor = e.Control;
            m_editor.TextChanged += OnEditorTextChanged;
        }

        private void OnEditorTextChanged(object sender, EventArgs e)
        {
            if (CellChange != null && CurrentCell != null && IsCurrentCellInEditMode)
            {
                CellChange(this, new CellEventArgs(new UltraGridCell(this, CurrentCell)));
            }
        }

        /// <summary>
        /// A finished edit that changed the value can be undone.
        /// </summary>
        protected override void OnCellEndEdit(DataGridViewCellEventArgs e)
        {
            if (m_editor != null)
            {
                m_editor.TextChanged -= OnEditorTextChanged;
                m_editor = null;
            }
            base.OnCellEndEdit(e);
            if (e.RowIndex < DataRowCount)
            {
                object value = this[e.ColumnIndex, e.RowIndex].Value;
                if (!Equals(value, m_valueAtBeginEdit))
                {
                    m_undo.Push(new List<ChangedCell> { new ChangedCell { Column = e.ColumnIndex, Row = e.RowIndex, OldValue = m_valueAtBeginEdit, NewValue = value } });
                    m_redo.Clear();
                }
            }
        }

        /// <summary>
        /// Text that is not a value yet (a date half typed) stays in the editor; no dialog.
        /// </summary>
        protected override void OnDataError(bool displayErrorDialogIfNoHandler, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
            base.OnDataError(false, e);
        }

        /// <summary>
        /// Delete removes the selected rows, or else empties the selected cells.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || e.KeyCode != Keys.Delete || IsCurrentCellInEditMode)
            {
                return;
            }
            if (m_selected.Rows.Count > 0)
            {
                e.Handled = DeleteSelectedRows();
            }
            else if ((m_layout.Override.AllowMultiCellOperations & AllowMultiCellOperation.Delete) != 0)
            {
                e.Handled = ClearSelectedCells();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_nUpdateCount == 0)
            {
                base.OnPaint(e);
            }
        }
    }
}

// Stand-in for the commercial WinForms grid suite (namespace Infragistics.Win.UltraWinGrid), written from
// its callers only: rows, cells and the selection, each a view on a row or cell of the DataGridView under
// the grid.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// The data rows of the grid, in display order; the add-new row is not among them.
    /// </summary>
    public class RowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly UltraGrid m_grid;

        internal RowsCollection(UltraGrid grid)
        {
            m_grid = grid;
        }

        public int Count
        {
            get { return m_grid.DataRowCount; }
        }

        public UltraGridRow this[int index]
        {
            get { return new UltraGridRow(m_grid, m_grid.GridRows[index]); }
        }

        public IEnumerator<UltraGridRow> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class UltraGridRow
    {
        private readonly UltraGrid m_grid;
        private readonly DataGridViewRow m_row;

        internal UltraGridRow(UltraGrid grid, DataGridViewRow row)
        {
            m_grid = grid;
            m_row = row;
        }

        public int Index
        {
            get { return m_row.Index; }
        }

        /// <summary>
        /// The item of the bound list that the row shows; null for the add-new row.
        /// </summary>
        public object ListObject
        {
            get { return m_row.Tag; }
        }

        public CellsCollection Cells
        {
            get { return new CellsCollection(m_grid, m_row); }
        }
    }

    public class CellsCollection : IEnumerable<UltraGridCell>
    {
        private readonly UltraGrid m_grid;
        private readonly DataGridViewRow m_row;

        internal CellsCollection(UltraGrid grid, DataGridViewRow row)
        {
            m_grid = grid;
            m_row = row;
        }

        public int Count
        {
            get { return m_row.Cells.Count; }
        }

        public UltraGridCell this[UltraGridColumn column]
        {
            get { return new UltraGridCell(m_grid, m_row.Cells[column.GridColumn.Index]); }
        }

        public UltraGridCell this[string strKey]
        {
            get { return new UltraGridCell(m_grid, m_row.Cells[strKey]); }
        }

        public IEnumerator<UltraGridCell> GetEnumerator()
        {
            // Left to right as shown.
            foreach (DataGridViewColumn column in m_grid.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex))
            {
                yield return new UltraGridCell(m_grid, m_row.Cells[column.Index]);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class UltraGridCell
    {
        private readonly UltraGrid m_grid;
        private readonly DataGridViewCell m_cell;

        internal UltraGridCell(UltraGrid grid, DataGridViewCell cell)
        {
            m_grid = grid;
            m_cell = cell;
        }

        internal DataGridViewCell GridCell
        {
            get { return m_cell; }
        }

        public UltraGridColumn Column
        {
            get { return (UltraGridColumn)m_cell.OwningColumn.Tag; }
        }

        public UltraGridRow Row
        {
            get { return new UltraGridRow(m_grid, m_cell.OwningRow); }
        }

        /// <summary>
        /// The text shown in the cell, or the text being typed while it is edited.
        /// </summary>
        public string Text
        {
            get
            {
                if (m_cell.IsInEditMode && m_grid.EditingControl != null)
                {
                    return m_grid.EditingControl.Text;
                }
                object value = m_cell.FormattedValue;
                return value == null ? "" : value.ToString();
            }
        }

        /// <summary>
        /// The start of the selected text in the cell's editor.
        /// </summary>
        public int SelStart
        {
            get { return Editor == null ? 0 : Editor.SelectionStart; }
            set
            {
                if (Editor != null)
                {
                    Editor.SelectionStart = value;
                }
            }
        }

        public int SelLength
        {
            get { return Editor == null ? 0 : Editor.SelectionLength; }
            set
            {
                if (Editor != null)
                {
                    Editor.SelectionLength = value;
                }
            }
        }

        private TextBoxBase Editor
        {
            get { return m_cell.IsInEditMode ? m_grid.EditingControl as TextBoxBase : null; }
        }

        /// <summary>
        /// The choices of this cell alone; when unset the column's list applies.
        /// </summary>
        public ValueList ValueList
        {
            get { return m_cell.Tag as ValueList; }
            set { m_cell.Tag = value; }
        }

        public bool Selected
        {
            get { return m_cell.Selected; }
            set { m_cell.Selected = value; }
        }

        public void Activate()
        {
            m_grid.CurrentCell = m_cell;
        }

        /// <summary>
        /// Writes a value into the cell, and so into the row's item; with bStoreInUndo the change can
        /// be undone.
        /// </summary>
        public void SetValue(object value, bool bStoreInUndo)
        {
            m_grid.SetCellValues(new[] { m_cell }, new[] { value }, bStoreInUndo);
        }
    }

    public class SelectedRowsCollection
    {
        private readonly UltraGrid m_grid;

        internal SelectedRowsCollection(UltraGrid grid)
        {
            m_grid = grid;
        }

        public int Count
        {
            get { return m_grid.SelectedRows.Cast<DataGridViewRow>().Count(r => r.Tag != null); }
        }
    }

    public class SelectedCellsCollection
    {
        private readonly UltraGrid m_grid;

        internal SelectedCellsCollection(UltraGrid grid)
        {
            m_grid = grid;
        }

        public int Count
        {
            get { return m_grid.SelectedCells.Count; }
        }

        public void Clear()
        {
            m_grid.ClearSelection();
        }
    }

    /// <summary>
    /// What is selected in the grid.
    /// </summary>
    public class Selected
    {
        internal Selected(UltraGrid grid)
        {
            Rows = new SelectedRowsCollection(grid);
            Cells = new SelectedCellsCollection(grid);
        }

        public SelectedRowsCollection Rows { get; private set; }
        public SelectedCellsCollection Cells { get; private set; }
    }
}

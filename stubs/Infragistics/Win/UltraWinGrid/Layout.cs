// Stand-in for the commercial WinForms grid suite (namespace Infragistics.Win.UltraWinGrid), written from
// its callers only: the layout of the grid (bands, columns, headers, settings). Each setting that changes
// behaviour is passed on to the DataGridView under the grid; the looks are kept as set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinScrollBar;

namespace Infragistics.Win.UltraWinGrid
{
    public class AddNewBox
    {
        public Appearance Appearance { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public Appearance ButtonAppearance { get; set; }
        public Color ButtonConnectorColor { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }
    }

    public class GroupByBox
    {
        public Appearance Appearance { get; set; }
        public UIElementBorderStyle ButtonBorderStyle { get; set; }
    }

    /// <summary>
    /// The settings shared by every band of the grid.
    /// </summary>
    public class UltraGridOverride
    {
        private readonly UltraGrid m_grid;
        private AllowAddNew m_allowAddNew;
        private DefaultableBoolean m_allowUpdate;
        private SupportDataErrorInfo m_supportDataErrorInfo;

        internal UltraGridOverride(UltraGrid grid)
        {
            m_grid = grid;
            AllowMultiCellOperations = AllowMultiCellOperation.None;
        }

        public AllowAddNew AllowAddNew
        {
            get { return m_allowAddNew; }
            set
            {
                m_allowAddNew = value;
                m_grid.ShowTemplateRow(value == AllowAddNew.Yes || value == AllowAddNew.TemplateOnBottom);
            }
        }

        public DefaultableBoolean AllowDelete { get; set; }

        public DefaultableBoolean AllowUpdate
        {
            get { return m_allowUpdate; }
            set
            {
                m_allowUpdate = value;
                m_grid.ReadOnly = (value == DefaultableBoolean.False);
            }
        }

        /// <summary>
        /// With RowsAndCells the grid shows the text that the rows' IDataErrorInfo reports.
        /// </summary>
        public SupportDataErrorInfo SupportDataErrorInfo
        {
            get { return m_supportDataErrorInfo; }
            set
            {
                m_supportDataErrorInfo = value;
                m_grid.RefreshDataErrors(-1);
            }
        }

        public AllowMultiCellOperation AllowMultiCellOperations { get; set; }
        public UIElementBorderStyle BorderStyleCell { get; set; }
        public UIElementBorderStyle BorderStyleHeader { get; set; }
        public UIElementBorderStyle BorderStyleRow { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }
        public HeaderClickAction HeaderClickAction { get; set; }
        public HeaderStyle HeaderStyle { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public SelectType SelectTypeCell { get; set; }
        public SelectType SelectTypeCol { get; set; }
        public SelectType SelectTypeRow { get; set; }
        public Appearance CardAreaAppearance { get; set; }
        public Appearance CellAppearance { get; set; }
        public Appearance CellButtonAppearance { get; set; }
        public Appearance FilterCellAppearance { get; set; }
        public Appearance FilterClearButtonAppearance { get; set; }
        public Appearance FilterRowPromptAppearance { get; set; }
        public Appearance HeaderAppearance { get; set; }
        public Appearance RowAppearance { get; set; }
        public Appearance RowSelectorAppearance { get; set; }
        public Appearance SelectedCellAppearance { get; set; }
        public Appearance SelectedRowAppearance { get; set; }
    }

    /// <summary>
    /// The whole layout of the grid: its bands and the settings and looks that apply to all of them.
    /// </summary>
    public class UltraGridLayout
    {
        private readonly UltraGrid m_grid;
        private readonly List<UltraGridBand> m_bands = new List<UltraGridBand>();

        internal UltraGridLayout(UltraGrid grid)
        {
            m_grid = grid;
            Override = new UltraGridOverride(grid);
            AddNewBox = new AddNewBox();
            GroupByBox = new GroupByBox();
            UIElement = new GridUIElement(grid);
            RowScrollRegions = new RowScrollRegionsCollection(grid);
        }

        internal List<UltraGridBand> BandList
        {
            get { return m_bands; }
        }

        public BandsCollection Bands
        {
            get { return new BandsCollection(m_bands); }
        }

        public UltraGridOverride Override { get; private set; }
        public AddNewBox AddNewBox { get; private set; }
        public GroupByBox GroupByBox { get; private set; }
        public UIElement UIElement { get; private set; }
        public RowScrollRegionsCollection RowScrollRegions { get; private set; }
        public Appearance Appearance { get; set; }
        public Appearance CaptionAppearance { get; set; }
        public Image FixedHeaderOffImage { get; set; }
        public Image FixedHeaderOnImage { get; set; }
        public Image FixedRowOffImage { get; set; }
        public Image FixedRowOnImage { get; set; }
        public int MaxColScrollRegions { get; set; }
        public int MaxRowScrollRegions { get; set; }
        public ScrollBarLook ScrollBarLook { get; set; }
        public ScrollBounds ScrollBounds { get; set; }
        public ScrollStyle ScrollStyle { get; set; }
        public ViewStyle ViewStyle { get; set; }
        public ViewStyleBand ViewStyleBand { get; set; }
    }

    public class BandsCollection : IEnumerable
    {
        private readonly List<UltraGridBand> m_bands;

        internal BandsCollection(List<UltraGridBand> bands)
        {
            m_bands = bands;
        }

        public int Count
        {
            get { return m_bands.Count; }
        }

        public UltraGridBand this[int index]
        {
            get { return m_bands[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return m_bands.GetEnumerator();
        }
    }

    /// <summary>
    /// One level of the bound data: the list that the grid shows, with a column for each browsable
    /// property of its items.
    /// </summary>
    public class UltraGridBand
    {
        private readonly UltraGrid m_grid;
        private readonly List<UltraGridColumn> m_columns = new List<UltraGridColumn>();

        internal UltraGridBand(UltraGrid grid, string strKey)
        {
            m_grid = grid;
            Key = strKey;
        }

        public string Key { get; private set; }

        internal List<UltraGridColumn> ColumnList
        {
            get { return m_columns; }
        }

        public ColumnsCollection Columns
        {
            get { return new ColumnsCollection(m_columns); }
        }

        /// <summary>
        /// The rows of the band; only data rows are kept, so the type is not consulted.
        /// </summary>
        public IEnumerable GetRowEnumerator(GridRowType rowType)
        {
            return m_grid.Rows;
        }

        /// <summary>
        /// Adds a row through the bound list, as a user does in the add-new row.
        /// </summary>
        public UltraGridRow AddNew()
        {
            return m_grid.AddNewRow();
        }
    }

    public class ColumnsCollection : IEnumerable
    {
        private readonly List<UltraGridColumn> m_columns;

        internal ColumnsCollection(List<UltraGridColumn> columns)
        {
            m_columns = columns;
        }

        public int Count
        {
            get { return m_columns.Count; }
        }

        public UltraGridColumn this[string strKey]
        {
            get
            {
                UltraGridColumn column = m_columns.FirstOrDefault(c => c.Key == strKey);
                if (column == null)
                {
                    throw new ArgumentException("Key not found: " + strKey, "strKey");
                }
                return column;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_columns.GetEnumerator();
        }
    }

    /// <summary>
    /// A column of a band, bound to one property of the rows' items.
    /// </summary>
    public class UltraGridColumn
    {
        private readonly DataGridViewColumn m_column;
        private Nullable m_nullable;
        private ColumnStyle m_style;

        internal UltraGridColumn(UltraGridBand band, DataGridViewColumn column)
        {
            m_column = column;
            m_column.Tag = this;
            Header = new ColumnHeader(band, this);
        }

        internal DataGridViewColumn GridColumn
        {
            get { return m_column; }
        }

        public string Key
        {
            get { return m_column.Name; }
        }

        public ColumnHeader Header { get; private set; }

        /// <summary>
        /// The choices of every cell of the column that has no list of its own.
        /// </summary>
        public ValueList ValueList { get; set; }

        /// <summary>
        /// DropDownList limits a cell to the entries of its value list.
        /// </summary>
        public ColumnStyle Style
        {
            get { return m_style; }
            set { m_style = value; }
        }

        public string Format
        {
            get { return m_column.DefaultCellStyle.Format; }
            set { m_column.DefaultCellStyle.Format = value; }
        }

        /// <summary>
        /// The value a row added through the grid starts with.
        /// </summary>
        public object DefaultCellValue { get; set; }

        public Nullable Nullable
        {
            get { return m_nullable; }
            set
            {
                m_nullable = value;
                m_column.DefaultCellStyle.DataSourceNullValue = (value == Nullable.Nothing) ? null : (object)DBNull.Value;
            }
        }
    }

    public class ColumnHeader
    {
        internal ColumnHeader(UltraGridBand band, UltraGridColumn column)
        {
            Band = band;
            Column = column;
        }

        public UltraGridBand Band { get; private set; }
        public UltraGridColumn Column { get; private set; }

        /// <summary>
        /// The place of the column from the left, counting from 0.
        /// </summary>
        public int VisiblePosition
        {
            get { return Column.GridColumn.DisplayIndex; }
            set
            {
                DataGridViewColumn column = Column.GridColumn;
                List<DataGridViewColumn> order = column.DataGridView.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).ToList();
                order.Remove(column);
                order.Insert(Math.Min(Math.Max(value, 0), order.Count), column);
                for (int i = 0; i < order.Count; i++)
                {
                    order[i].DisplayIndex = i;
                }
                // A DataGridView that stores the index as given and then renumbers its columns by
                // sorting them (Mono's) may leave two equal indexes in either order; moving each
                // column behind all the others in turn gives the order.
                if (order.Where((c, i) => c.DisplayIndex != i).Any())
                {
                    foreach (DataGridViewColumn c in order)
                    {
                        c.DisplayIndex = order.Count;
                    }
                }
            }
        }
    }

    public class RowScrollRegion
    {
        private readonly UltraGrid m_grid;

        internal RowScrollRegion(UltraGrid grid)
        {
            m_grid = grid;
        }

        /// <summary>
        /// The row shown at the top of the region.
        /// </summary>
        public UltraGridRow FirstRow
        {
            get
            {
                int nIndex = m_grid.FirstDisplayedScrollingRowIndex;
                return (nIndex >= 0 && nIndex < m_grid.Rows.Count) ? m_grid.Rows[nIndex] : null;
            }
            set { m_grid.FirstDisplayedScrollingRowIndex = value.Index; }
        }
    }

    /// <summary>
    /// The grid shows one scroll region.
    /// </summary>
    public class RowScrollRegionsCollection
    {
        private readonly RowScrollRegion m_region;

        internal RowScrollRegionsCollection(UltraGrid grid)
        {
            m_region = new RowScrollRegion(grid);
        }

        public int Count
        {
            get { return 1; }
        }

        public RowScrollRegion this[int index]
        {
            get
            {
                if (index != 0)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                return m_region;
            }
        }
    }

    /// <summary>
    /// The element of the whole grid; a point over a column header gives that header as context,
    /// a point over a cell gives the cell.
    /// </summary>
    internal class GridUIElement : UIElement
    {
        private readonly UltraGrid m_grid;

        internal GridUIElement(UltraGrid grid)
            : base(grid)
        {
            m_grid = grid;
        }

        public override UIElement ElementFromPoint(Point point)
        {
            DataGridView.HitTestInfo hit = m_grid.HitTest(point.X, point.Y);
            if (hit.ColumnIndex >= 0 && hit.Type == DataGridViewHitTestType.ColumnHeader)
            {
                return new UIElement(((UltraGridColumn)m_grid.Columns[hit.ColumnIndex].Tag).Header);
            }
            if (hit.ColumnIndex >= 0 && hit.RowIndex >= 0 && hit.Type == DataGridViewHitTestType.Cell)
            {
                return new UIElement(new UltraGridCell(m_grid, m_grid[hit.ColumnIndex, hit.RowIndex]));
            }
            return this;
        }
    }

    /// <summary>
    /// Which actions the grid can take in a given state.
    /// </summary>
    public class GridKeyActionMappings
    {
        public bool IsActionAllowed(UltraGridAction action, long state)
        {
            UltraGridState gridState = (UltraGridState)state;
            bool bHasCells = (gridState & (UltraGridState.Cell | UltraGridState.CellsSelected | UltraGridState.RowsSelected)) != 0;
            switch (action)
            {
                case UltraGridAction.Copy:
                case UltraGridAction.Cut:
                    return bHasCells || (gridState & UltraGridState.InEdit) != 0;
                case UltraGridAction.Paste:
                case UltraGridAction.AboveCell:
                case UltraGridAction.BelowCell:
                    return (gridState & UltraGridState.Cell) != 0;
                case UltraGridAction.EnterEditMode:
                    return (gridState & UltraGridState.Cell) != 0 && (gridState & UltraGridState.InEdit) == 0;
                case UltraGridAction.ExitEditMode:
                    return (gridState & UltraGridState.InEdit) != 0;
                case UltraGridAction.DeleteRows:
                    return (gridState & UltraGridState.RowsSelected) != 0;
                case UltraGridAction.Undo:
                    return (gridState & UltraGridState.CanUndo) != 0;
                case UltraGridAction.Redo:
                    return (gridState & UltraGridState.CanRedo) != 0;
                default:
                    // One row scroll region, so there is no other region to move to.
                    return false;
            }
        }
    }
}

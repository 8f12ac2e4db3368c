// Stand-in for the grid suite's records and cells in Infragistics.Windows.DataPresenter. Written from the
// callers only: one DataRecord per item of the grid's DataSource, one Cell per field of the layout; a
// cell's Value is read and written through a WPF binding on the field's path into the data item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace Infragistics.Windows.DataPresenter
{
    public abstract class Record
    {
        internal Record(XamDataGrid owner)
        {
            Owner = owner;
        }

        internal XamDataGrid Owner { get; private set; }

        /// <summary>
        /// Position in the grid's Records, -1 once the record has left the grid.
        /// </summary>
        public int Index
        {
            get { return Owner.Records.IndexOf(this); }
        }

        public bool IsSelected
        {
            get { return Owner.SelectedItems.Records.Contains(this); }
        }
    }

    public class DataRecord : Record
    {
        private readonly Dictionary<Field, Cell> m_cells = new Dictionary<Field, Cell>();

        internal DataRecord(XamDataGrid owner, object dataItem) : base(owner)
        {
            DataItem = dataItem;
        }

        public object DataItem { get; private set; }

        /// <summary>
        /// One cell per field of the grid's first layout, in field order.
        /// </summary>
        public CellCollection Cells
        {
            get
            {
                List<Cell> listCells = new List<Cell>();
                if (Owner.FieldLayouts.Count > 0)
                {
                    foreach (Field fld in Owner.FieldLayouts[0].Fields)
                    {
                        Cell cell;
                        if (!m_cells.TryGetValue(fld, out cell))
                        {
                            cell = new Cell(this, fld);
                            m_cells[fld] = cell;
                        }
                        listCells.Add(cell);
                    }
                }
                return new CellCollection(listCells);
            }
        }
    }

    public class CellCollection : IEnumerable<Cell>
    {
        private readonly List<Cell> m_cells;

        internal CellCollection(List<Cell> cells)
        {
            m_cells = cells;
        }

        public int Count
        {
            get { return m_cells.Count; }
        }

        public Cell this[int nIndex]
        {
            get { return m_cells[nIndex]; }
        }

        public Cell this[Field fld]
        {
            get { return m_cells.Find(c => c.Field == fld); }
        }

        public Cell this[string strFieldName]
        {
            get { return m_cells.Find(c => c.Field.Name == strFieldName); }
        }

        public int IndexOf(Cell cell)
        {
            return m_cells.IndexOf(cell);
        }

        public IEnumerator<Cell> GetEnumerator()
        {
            return m_cells.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Cell
    {
        private CellValuePresenter m_presenter;

        internal Cell(DataRecord record, Field fld)
        {
            Record = record;
            Field = fld;
        }

        public Field Field { get; private set; }

        public DataRecord Record { get; private set; }

        /// <summary>
        /// The data item's value at the field's path; setting it writes the data item and is recorded
        /// for the grid's Undo.
        /// </summary>
        public object Value
        {
            get
            {
                ValueProbe probe = new ValueProbe();
                BindingOperations.SetBinding(probe, ValueProbe.ValueProperty, new Binding { Path = Field.ValuePath, Source = Record.DataItem, Mode = BindingMode.OneWay });
                return probe.GetValue(ValueProbe.ValueProperty);
            }
            set
            {
                object oldValue = Value;
                ValueProbe probe = new ValueProbe();
                BindingExpressionBase expression = BindingOperations.SetBinding(probe, ValueProbe.ValueProperty,
                    new Binding { Path = Field.ValuePath, Source = Record.DataItem, Mode = Field.ValueBindingMode, UpdateSourceTrigger = UpdateSourceTrigger.Explicit });
                probe.SetCurrentValue(ValueProbe.ValueProperty, value);
                expression.UpdateSource();
                object newValue = Value;
                if (!Equals(oldValue, newValue))
                {
                    Record.Owner.OnCellValueChanged(this, oldValue, newValue);
                }
            }
        }

        public bool IsInEditMode
        {
            get { return m_presenter != null && m_presenter.IsInEditMode; }
        }

        /// <summary>
        /// Leaves edit mode keeping the edited value; false when the cell was not being edited.
        /// </summary>
        public bool EndEditMode()
        {
            return m_presenter != null && m_presenter.EndEditMode(true, false);
        }

        internal CellValuePresenter Presenter
        {
            get
            {
                if (m_presenter == null)
                {
                    m_presenter = new CellValuePresenter(this);
                }
                return m_presenter;
            }
        }

        /// <summary>
        /// Target of the bindings that read and write a cell value.
        /// </summary>
        private sealed class ValueProbe : DependencyObject
        {
            public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
                "Value", typeof(object), typeof(ValueProbe));
        }
    }

    /// <summary>
    /// One pasted value: the clipboard text until a handler replaces it with a typed value and clears
    /// IsDisplayText.
    /// </summary>
    public class CellValueHolder
    {
        public CellValueHolder(object value, bool bIsDisplayText)
        {
            Value = value;
            IsDisplayText = bIsDisplayText;
        }

        public object Value { get; set; }

        public bool IsDisplayText { get; set; }
    }
}

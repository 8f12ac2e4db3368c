// Stand-in for the grid suite's records and cells in Infragistics.Windows.DataPresenter. Written from the
// callers only: one DataRecord per item of the grid's DataSource, one Cell per field of the item's layout;
// a collection field of the layout gives the record an ExpandableFieldRecord child, holding one DataRecord
// per item of the collection. A cell's Value is read and written through a WPF binding on the field's path
// into the data item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Infragistics.Windows.DataPresenter
{
    public abstract class Record
    {
        internal Record(XamDataGrid owner, Record parentRecord)
        {
            Owner = owner;
            ParentRecord = parentRecord;
        }

        internal XamDataGrid Owner { get; private set; }

        /// <summary>
        /// The record whose ChildRecords list this one; null for a record of the grid's Records.
        /// </summary>
        internal Record ParentRecord { get; private set; }

        /// <summary>
        /// The records listed under this one.
        /// </summary>
        public abstract RecordCollection ChildRecords { get; }

        /// <summary>
        /// The records this one is listed with: the grid's Records or its parent's ChildRecords.
        /// </summary>
        internal RecordCollection Siblings
        {
            get { return ParentRecord != null ? ParentRecord.ChildRecords : Owner.Records; }
        }

        /// <summary>
        /// Position among its siblings, -1 once the record has left them.
        /// </summary>
        public int Index
        {
            get { return Siblings.IndexOf(this); }
        }

        /// <summary>
        /// Whether the record and every record above it are still listed.
        /// </summary>
        internal bool IsInGrid
        {
            get { return Index >= 0 && (ParentRecord == null || ParentRecord.IsInGrid); }
        }

        public bool IsSelected
        {
            get { return Owner.SelectedItems.Records.Contains(this); }
        }

        /// <summary>
        /// The value kept for key, made by create and kept the first time.
        /// </summary>
        internal static TValue GetOrAdd<TKey, TValue>(Dictionary<TKey, TValue> map, TKey key, Func<TValue> create)
        {
            TValue value;
            if (!map.TryGetValue(key, out value))
            {
                value = create();
                map[key] = value;
            }
            return value;
        }
    }

    public class DataRecord : Record
    {
        private readonly Dictionary<Field, Cell> m_cells = new Dictionary<Field, Cell>();
        private readonly Dictionary<Field, ExpandableFieldRecord> m_expandableRecords = new Dictionary<Field, ExpandableFieldRecord>();

        internal DataRecord(XamDataGrid owner, object dataItem, Record parentRecord) : base(owner, parentRecord)
        {
            DataItem = dataItem;
        }

        public object DataItem { get; private set; }

        /// <summary>
        /// One cell per field of the item's layout that is not a collection, in field order.
        /// </summary>
        public CellCollection Cells
        {
            get
            {
                return new CellCollection(GetLayoutFields(false).Select(fld => GetOrAdd(m_cells, fld, () => new Cell(this, fld))).ToList());
            }
        }

        /// <summary>
        /// One ExpandableFieldRecord per collection field of the item's layout, in field order.
        /// </summary>
        public override RecordCollection ChildRecords
        {
            get
            {
                return new RecordCollection(new ObservableCollection<Record>(
                    GetLayoutFields(true).Select(fld => GetOrAdd(m_expandableRecords, fld, () => new ExpandableFieldRecord(this, fld)))));
            }
        }

        /// <summary>
        /// The collection fields (bExpandable) or the other fields of the item's layout, in order.
        /// </summary>
        private IEnumerable<Field> GetLayoutFields(bool bExpandable)
        {
            FieldLayout layout = Owner.GetFieldLayout(DataItem);
            return layout != null ? layout.Fields.Where(f => f.IsExpandable == bExpandable) : Enumerable.Empty<Field>();
        }
    }

    /// <summary>
    /// A collection field of a data record: one DataRecord per item the collection holds when asked,
    /// the same record for an item each time.
    /// </summary>
    public class ExpandableFieldRecord : Record
    {
        private readonly Field m_field;
        private readonly Dictionary<object, DataRecord> m_records = new Dictionary<object, DataRecord>();

        internal ExpandableFieldRecord(DataRecord parentRecord, Field fld) : base(parentRecord.Owner, parentRecord)
        {
            m_field = fld;
        }

        public override RecordCollection ChildRecords
        {
            get
            {
                ObservableCollection<Record> records = new ObservableCollection<Record>();
                object dataItem = ((DataRecord)ParentRecord).DataItem;
                IEnumerable items = TypeDescriptor.GetProperties(dataItem)[m_field.Name]?.GetValue(dataItem) as IEnumerable;
                if (items != null)
                {
                    foreach (object item in items)
                    {
                        records.Add(item != null ? GetOrAdd(m_records, item, () => new DataRecord(Owner, item, this)) : new DataRecord(Owner, null, this));
                    }
                }
                return new RecordCollection(records);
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

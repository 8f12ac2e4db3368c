// Stand-in for the grid suite's data grid control (Infragistics.Windows.DataPresenter.XamDataGrid).
// Written from the callers only. It keeps one record per item of DataSource (following list changes),
// the field layouts (given, or generated per item type with collection properties as child records),
// the active cell and the selection, and carries out the grid commands: moving the
// active cell, edit mode, copy/cut/paste of cell text through the clipboard (raising ClipboardPasting),
// and undo/redo of cell value changes. Layout customizations are saved and loaded as XML of field
// positions and visibility. It draws nothing; events that only a user's gesture on a drawn grid raises
// (sorting, grouping, moving a column, opening the field chooser) are declared but never raised.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using Infragistics.Windows.DataPresenter.Events;

namespace Infragistics.Windows.DataPresenter
{
    public class XamDataGrid : Control
    {
        private const string kstrClipboardFormat = "Infragistics.Windows.DataPresenter.Clip";

        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            "DataSource", typeof(IEnumerable), typeof(XamDataGrid), new PropertyMetadata(null, OnDataSourceChanged));

        public static readonly DependencyProperty ActiveDataItemProperty = DependencyProperty.Register(
            "ActiveDataItem", typeof(object), typeof(XamDataGrid),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((XamDataGrid)d).ActivateRecordOfActiveDataItem()));

        private readonly ObservableCollection<Record> m_records = new ObservableCollection<Record>();
        private readonly FieldLayoutCollection m_fieldLayouts = new FieldLayoutCollection();
        private readonly Stack<CellValueChange> m_stackUndo = new Stack<CellValueChange>();
        private readonly Stack<CellValueChange> m_stackRedo = new Stack<CellValueChange>();
        private Cell m_activeCell;
        private Record m_activeRecord;
        private bool m_bUndoingOrRedoing;
        private string m_strDefaultCustomizations;

        public XamDataGrid()
        {
            Records = new RecordCollection(m_records);
            SelectedItems = new SelectedItemHolder(OnSelectedItemsChanged);
            foreach (RoutedCommand command in new[] {
                DataPresenterCommands.Copy, DataPresenterCommands.Cut, DataPresenterCommands.Paste,
                DataPresenterCommands.Undo, DataPresenterCommands.Redo,
                DataPresenterCommands.CellAbove, DataPresenterCommands.CellBelow,
                DataPresenterCommands.CellNextByTab, DataPresenterCommands.CellPreviousByTab,
                DataPresenterCommands.StartEditMode, DataPresenterCommands.EndEditModeAndAcceptChanges })
            {
                CommandBindings.Add(new CommandBinding(command,
                    (sender, e) => e.Handled = ExecuteCommand((RoutedCommand)e.Command),
                    (sender, e) => e.CanExecute = CanExecuteCommand((RoutedCommand)e.Command)));
            }
        }

        public event EventHandler<CellActivatedEventArgs> CellActivated;
        public event EventHandler<CellChangedEventArgs> CellChanged;
        public event EventHandler<ClipboardPastingEventArgs> ClipboardPasting;
        public event EventHandler<FieldChooserOpeningEventArgs> FieldChooserOpening;
        public event EventHandler<FieldLayoutInitializedEventArgs> FieldLayoutInitialized;
        public event EventHandler<FieldPositionChangedEventArgs> FieldPositionChanged;
        public event EventHandler<GroupedEventArgs> Grouped;
        public event EventHandler<SortedEventArgs> Sorted;
        public event EventHandler<SelectedItemsChangedEventArgs> SelectedItemsChanged;

        /// <summary>
        /// The items shown, one record each. A list raising collection or list change events is
        /// followed.
        /// </summary>
        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public RecordCollection Records { get; private set; }

        /// <summary>
        /// The grid's layouts. Setting it (as XAML may) replaces the layouts with the given ones.
        /// </summary>
        public FieldLayoutCollection FieldLayouts
        {
            get { return m_fieldLayouts; }
            set
            {
                if (value != null && value != m_fieldLayouts)
                {
                    List<FieldLayout> listLayouts = value.ToList();
                    m_fieldLayouts.Clear();
                    listLayouts.ForEach(m_fieldLayouts.Add);
                }
            }
        }

        public FieldLayoutSettings FieldLayoutSettings { get; set; }

        public SelectedItemHolder SelectedItems { get; private set; }

        /// <summary>
        /// The cell with the focus. Setting it ends the edit of the previous cell (keeping its
        /// value), makes its record the active record and raises CellActivated.
        /// </summary>
        public Cell ActiveCell
        {
            get { return m_activeCell; }
            set
            {
                if (value == m_activeCell)
                {
                    return;
                }
                if (m_activeCell != null && m_activeCell.IsInEditMode)
                {
                    m_activeCell.EndEditMode();
                }
                m_activeCell = value;
                if (value != null)
                {
                    m_activeRecord = value.Record;
                    UpdateActiveDataItem();
                    // Activation cannot be refused in this stub. The grid suite raises a
                    // cancelable CellActivating event before CellActivated; here the cell is made
                    // active at once, and only CellActivated is raised.
                    CellActivated?.Invoke(this, new CellActivatedEventArgs(value));
                }
            }
        }

        /// <summary>
        /// The record with the focus; setting another record drops the active cell.
        /// </summary>
        public Record ActiveRecord
        {
            get { return m_activeRecord; }
            set
            {
                m_activeRecord = value;
                UpdateActiveDataItem();
                if (m_activeCell != null && m_activeCell.Record != value)
                {
                    ActiveCell = null;
                }
            }
        }

        /// <summary>
        /// The data item of the active record. Setting it activates that item's record; an item
        /// not (yet) shown leaves the active record as it is until the records include it.
        /// </summary>
        public object ActiveDataItem
        {
            get { return GetValue(ActiveDataItemProperty); }
            set { SetValue(ActiveDataItemProperty, value); }
        }

        private void ActivateRecordOfActiveDataItem()
        {
            object item = ActiveDataItem;
            Record record = m_records.OfType<DataRecord>().FirstOrDefault(r => r.DataItem == item);
            if (record != m_activeRecord && (record != null || item == null))
            {
                ActiveRecord = record;
            }
        }

        private void UpdateActiveDataItem()
        {
            object item = (m_activeRecord as DataRecord)?.DataItem;
            if (item != ActiveDataItem)
            {
                SetCurrentValue(ActiveDataItemProperty, item);
            }
        }

        /// <summary>
        /// Carries out one of the DataPresenterCommands; false when it cannot run now.
        /// </summary>
        public bool ExecuteCommand(RoutedCommand command)
        {
            if (!CanExecuteCommand(command))
            {
                return false;
            }
            if (command == DataPresenterCommands.Copy || command == DataPresenterCommands.Cut)
            {
                return CopyCellsToClipboard(command == DataPresenterCommands.Cut);
            }
            if (command == DataPresenterCommands.Paste)
            {
                return PasteCellsFromClipboard();
            }
            if (command == DataPresenterCommands.Undo)
            {
                return ApplyChange(m_stackUndo.Pop(), true);
            }
            if (command == DataPresenterCommands.Redo)
            {
                return ApplyChange(m_stackRedo.Pop(), false);
            }
            if (command == DataPresenterCommands.CellAbove || command == DataPresenterCommands.CellBelow)
            {
                RecordCollection siblings = m_activeCell.Record.Siblings;
                int nRecord = m_activeCell.Record.Index + (command == DataPresenterCommands.CellAbove ? -1 : 1);
                DataRecord record = nRecord >= 0 && nRecord < siblings.Count ? siblings[nRecord] as DataRecord : null;
                if (record == null)
                {
                    return false;
                }
                ActiveCell = record.Cells[m_activeCell.Field];
                return true;
            }
            if (command == DataPresenterCommands.CellNextByTab || command == DataPresenterCommands.CellPreviousByTab)
            {
                List<Cell> listCells = GetVisibleCellsInOrder();
                int nIndex = listCells.IndexOf(m_activeCell) + (command == DataPresenterCommands.CellNextByTab ? 1 : -1);
                if (nIndex < 0 || nIndex >= listCells.Count)
                {
                    return false;
                }
                ActiveCell = listCells[nIndex];
                return true;
            }
            if (command == DataPresenterCommands.StartEditMode)
            {
                return CellValuePresenter.FromCell(m_activeCell).StartEditMode();
            }
            if (command == DataPresenterCommands.EndEditModeAndAcceptChanges)
            {
                return m_activeCell.EndEditMode();
            }
            // Any other DataPresenterCommands command does nothing and gives false in this stub,
            // whereas the grid suite carries out its full command set, including record moves,
            // deletes and selection commands.
            return false;
        }

        /// <summary>
        /// The field positions and visibility of every layout, as XML for LoadCustomizations.
        /// </summary>
        public string SaveCustomizations()
        {
            // Only each field's name, position and visibility go into this XML. The grid suite's
            // saved customizations also hold things such as field widths and the sorted and
            // grouped fields, so XML it writes does not follow this format.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Customizations");
            doc.AppendChild(root);
            for (int nLayout = 0; nLayout < FieldLayouts.Count; nLayout++)
            {
                XmlElement layout = doc.CreateElement("FieldLayout");
                layout.SetAttribute("Index", nLayout.ToString());
                root.AppendChild(layout);
                foreach (Field fld in FieldLayouts[nLayout].Fields)
                {
                    XmlElement element = doc.CreateElement("Field");
                    element.SetAttribute("Name", fld.Name ?? "");
                    element.SetAttribute("Position", fld.Index.ToString());
                    element.SetAttribute("Visibility", fld.Visibility.ToString());
                    layout.AppendChild(element);
                }
            }
            return doc.OuterXml;
        }

        /// <summary>
        /// Applies XML from SaveCustomizations: fields found by name take the saved position and
        /// visibility; fields not named in it keep theirs.
        /// </summary>
        public void LoadCustomizations(string strXML)
        {
            RememberDefaultCustomizations();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strXML);
            foreach (XmlElement layout in doc.SelectNodes("/Customizations/FieldLayout"))
            {
                int nLayout = int.Parse(layout.GetAttribute("Index"));
                if (nLayout >= FieldLayouts.Count)
                {
                    continue;
                }
                FieldCollection fields = FieldLayouts[nLayout].Fields;
                foreach (XmlElement element in layout.SelectNodes("Field").Cast<XmlElement>().OrderBy(e => int.Parse(e.GetAttribute("Position"))))
                {
                    Field fld = fields[element.GetAttribute("Name")];
                    if (fld == null)
                    {
                        continue;
                    }
                    fld.Visibility = (Visibility)Enum.Parse(typeof(Visibility), element.GetAttribute("Visibility"));
                    int nPosition = Math.Min(int.Parse(element.GetAttribute("Position")), fields.Count - 1);
                    if (fld.Index != nPosition)
                    {
                        fields.Move(fld.Index, nPosition);
                    }
                }
            }
        }

        /// <summary>
        /// Puts the fields back as they were before the first customization was loaded.
        /// </summary>
        public void ClearCustomizations(CustomizationType type)
        {
            // The type argument is ignored in this stub: every call restores the field positions
            // and visibility saved just before the first load, whereas the grid suite clears only
            // the kinds of customization that the CustomizationType value names.
            RememberDefaultCustomizations();
            LoadCustomizations(m_strDefaultCustomizations);
        }

        internal void OnCellChanged(CellChangedEventArgs e)
        {
            CellChanged?.Invoke(this, e);
        }

        internal void OnCellValueChanged(Cell cell, object oldValue, object newValue)
        {
            // This stub records every value change that is not itself an undo or redo, with no
            // setting to turn it off. The grid suite keeps an undo history only when undo is
            // enabled on the grid, which is off by default. A new change also clears the redo
            // stack, so redo only works right after undo.
            if (!m_bUndoingOrRedoing)
            {
                m_stackUndo.Push(new CellValueChange(cell, oldValue, newValue));
                m_stackRedo.Clear();
            }
        }

        private bool CanExecuteCommand(RoutedCommand command)
        {
            if (command == DataPresenterCommands.Copy || command == DataPresenterCommands.Cut)
            {
                // Copy and cut are allowed whenever a cell is selected or active. In the grid
                // suite, clipboard operations also depend on the AllowClipboardOperations setting
                // of the field layout settings, which allows none by default; paste is likewise
                // checked here only for a target cell and clipboard content.
                return SelectedItems.Cells.Count > 0 || m_activeCell != null;
            }
            if (command == DataPresenterCommands.Paste)
            {
                return GetPasteTargetCell() != null && (Clipboard.ContainsData(kstrClipboardFormat) || Clipboard.ContainsText());
            }
            if (command == DataPresenterCommands.Undo)
            {
                return m_stackUndo.Count > 0;
            }
            if (command == DataPresenterCommands.Redo)
            {
                return m_stackRedo.Count > 0;
            }
            if (command == DataPresenterCommands.StartEditMode)
            {
                return m_activeCell != null && !m_activeCell.IsInEditMode;
            }
            if (command == DataPresenterCommands.EndEditModeAndAcceptChanges)
            {
                return m_activeCell != null && m_activeCell.IsInEditMode;
            }
            return m_activeCell != null;
        }

        /// <summary>
        /// Puts the selected cells (else the active cell) on the clipboard as tab-separated rows; a
        /// cut then empties the editable ones.
        /// </summary>
        private bool CopyCellsToClipboard(bool bCut)
        {
            List<Cell> listCells = SelectedItems.Cells.Count > 0 ? SelectedItems.Cells.ToList() : new List<Cell> { m_activeCell };
            StringBuilder sb = new StringBuilder();
            foreach (IGrouping<int, Cell> row in listCells.GroupBy(c => c.Record.Index).OrderBy(g => g.Key))
            {
                sb.Append(string.Join("\t", row.OrderBy(c => c.Field.Index).Select(c => Convert.ToString(c.Value))));
                sb.Append("\r\n");
            }
            DataObject data = new DataObject();
            data.SetText(sb.ToString());
            data.SetData(kstrClipboardFormat, sb.ToString());
            Clipboard.SetDataObject(data, true);
            if (bCut)
            {
                foreach (Cell cell in listCells.Where(c => c.Field.IsEditable))
                {
                    cell.Value = null;
                }
            }
            return true;
        }

        /// <summary>
        /// Pastes tab-separated clipboard rows into the records and visible fields from the target
        /// cell on, after ClipboardPasting has had the chance to convert or refuse the values.
        /// </summary>
        private bool PasteCellsFromClipboard()
        {
            Cell cellTarget = GetPasteTargetCell();
            string strText = (Clipboard.GetData(kstrClipboardFormat) as string) ?? Clipboard.GetText();
            List<string[]> listRows = strText.Replace("\r", "").Split('\n').Select(s => s.Split('\t')).ToList();
            if (listRows.Count > 1 && listRows[listRows.Count - 1].All(string.IsNullOrEmpty))
            {
                listRows.RemoveAt(listRows.Count - 1);
            }
            List<DataRecord> listRecords = cellTarget.Record.Siblings.Skip(cellTarget.Record.Index).OfType<DataRecord>().Take(listRows.Count).ToList();
            Field[] targetFields = cellTarget.Record.Cells.Select(c => c.Field)
                .Where(f => f.Visibility == Visibility.Visible && f.Index >= cellTarget.Field.Index)
                .Take(listRows.Max(r => r.Length)).ToArray();
            CellValueHolder[,] values = new CellValueHolder[listRecords.Count, targetFields.Length];
            for (int nRow = 0; nRow < listRecords.Count; nRow++)
            {
                for (int nField = 0; nField < targetFields.Length && nField < listRows[nRow].Length; nField++)
                {
                    values[nRow, nField] = new CellValueHolder(listRows[nRow][nField], true);
                }
            }
            ClipboardPastingEventArgs args = new ClipboardPastingEventArgs(values, targetFields);
            ClipboardPasting?.Invoke(this, args);
            if (args.Cancel)
            {
                return false;
            }
            for (int nRow = 0; nRow < listRecords.Count; nRow++)
            {
                for (int nField = 0; nField < targetFields.Length; nField++)
                {
                    if (values[nRow, nField] != null && targetFields[nField].IsEditable)
                    {
                        listRecords[nRow].Cells[targetFields[nField]].Value = values[nRow, nField].Value;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// The top-left selected cell, else the active cell.
        /// </summary>
        private Cell GetPasteTargetCell()
        {
            if (SelectedItems.Cells.Count > 0)
            {
                return SelectedItems.Cells.OrderBy(c => c.Record.Index).ThenBy(c => c.Field.Index).First();
            }
            return m_activeCell;
        }

        private bool ApplyChange(CellValueChange change, bool bUndo)
        {
            m_bUndoingOrRedoing = true;
            try
            {
                change.Cell.Value = bUndo ? change.OldValue : change.NewValue;
            }
            finally
            {
                m_bUndoingOrRedoing = false;
            }
            (bUndo ? m_stackRedo : m_stackUndo).Push(change);
            ActiveCell = change.Cell;
            return true;
        }

        private List<Cell> GetVisibleCellsInOrder()
        {
            return GetDataRecordsInOrder(m_records).SelectMany(r => r.Cells).Where(c => c.Field.Visibility == Visibility.Visible).ToList();
        }

        /// <summary>
        /// Each data record followed by the data records under it.
        /// </summary>
        private static IEnumerable<DataRecord> GetDataRecordsInOrder(IEnumerable<Record> records)
        {
            foreach (DataRecord record in records.OfType<DataRecord>())
            {
                yield return record;
                foreach (DataRecord child in GetDataRecordsInOrder(record.ChildRecords.SelectMany(r => r.ChildRecords)))
                {
                    yield return child;
                }
            }
        }

        private void RememberDefaultCustomizations()
        {
            if (m_strDefaultCustomizations == null)
            {
                m_strDefaultCustomizations = SaveCustomizations();
            }
        }

        private void OnSelectedItemsChanged()
        {
            SelectedItemsChanged?.Invoke(this, new SelectedItemsChangedEventArgs());
        }

        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            XamDataGrid grid = (XamDataGrid)d;
            INotifyCollectionChanged oldCollection = e.OldValue as INotifyCollectionChanged;
            IBindingList oldList = e.OldValue as IBindingList;
            if (oldCollection != null)
            {
                oldCollection.CollectionChanged -= grid.OnSourceCollectionChanged;
            }
            else if (oldList != null)
            {
                oldList.ListChanged -= grid.OnSourceListChanged;
            }
            INotifyCollectionChanged newCollection = e.NewValue as INotifyCollectionChanged;
            IBindingList newList = e.NewValue as IBindingList;
            if (newCollection != null)
            {
                newCollection.CollectionChanged += grid.OnSourceCollectionChanged;
            }
            else if (newList != null)
            {
                newList.ListChanged += grid.OnSourceListChanged;
            }
            grid.BuildRecords();
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every collection change rebuilds the whole record list. Records of items that stay
            // are reused, so cells and the selection keep pointing at the same objects; a record
            // is found by its data item, so an item that appears twice in the source keeps its old
            // record only at its first position.
            BuildRecords();
        }

        private void OnSourceListChanged(object sender, ListChangedEventArgs e)
        {
            // An ItemChanged notification leaves the records as they are, because the item still
            // has the same record. Only additions, removals, moves and resets rebuild the list.
            if (e.ListChangedType != ListChangedType.ItemChanged)
            {
                BuildRecords();
            }
        }

        /// <summary>
        /// Makes Records match DataSource, keeping the record of an item that stays. Records that
        /// leave also leave the selection and the active cell.
        /// </summary>
        private void BuildRecords()
        {
            Dictionary<object, DataRecord> mapOld = new Dictionary<object, DataRecord>();
            foreach (DataRecord record in m_records.OfType<DataRecord>())
            {
                if (record.DataItem != null && !mapOld.ContainsKey(record.DataItem))
                {
                    mapOld[record.DataItem] = record;
                }
            }
            List<Record> listNew = new List<Record>();
            if (DataSource != null)
            {
                foreach (object item in DataSource)
                {
                    DataRecord record;
                    if (item == null || !mapOld.TryGetValue(item, out record))
                    {
                        record = new DataRecord(this, item, null);
                    }
                    else
                    {
                        mapOld.Remove(item);
                    }
                    listNew.Add(record);
                }
            }
            m_records.Clear();
            foreach (Record record in listNew)
            {
                m_records.Add(record);
            }
            foreach (Record record in SelectedItems.Records.Where(r => !r.IsInGrid).ToList())
            {
                SelectedItems.Records.Remove(record);
            }
            foreach (Cell cell in SelectedItems.Cells.Where(c => !c.Record.IsInGrid).ToList())
            {
                SelectedItems.Cells.Remove(cell);
            }
            if (m_activeRecord != null && !m_activeRecord.IsInGrid)
            {
                ActiveRecord = null;
            }
            ActivateRecordOfActiveDataItem();
            foreach (DataRecord record in m_records.OfType<DataRecord>())
            {
                GetFieldLayout(record.DataItem);
            }
        }

        /// <summary>
        /// The layout of a data item. With a layout given (or AutoGenerateFields off) it is the grid's
        /// first layout, for every item; otherwise the layout generated for the item's type, a field per
        /// public property, a collection property (not a string) giving child records. A layout raises
        /// FieldLayoutInitialized at its first item.
        /// </summary>
        internal FieldLayout GetFieldLayout(object dataItem)
        {
            FieldLayout layout;
            if ((FieldLayoutSettings != null && !FieldLayoutSettings.AutoGenerateFields) || FieldLayouts.Any(l => l.ItemType == null && l.Fields.Count > 0))
            {
                if (FieldLayouts.Count == 0)
                {
                    FieldLayouts.Add(new FieldLayout());
                }
                layout = FieldLayouts[0];
            }
            else if (dataItem == null)
            {
                return null;
            }
            else
            {
                layout = FieldLayouts.FirstOrDefault(l => l.ItemType == dataItem.GetType());
                if (layout == null)
                {
                    layout = new FieldLayout { ItemType = dataItem.GetType() };
                    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(dataItem))
                    {
                        if (property.IsBrowsable)
                        {
                            bool bCollection = typeof(IEnumerable).IsAssignableFrom(property.PropertyType) && property.PropertyType != typeof(string);
                            layout.Fields.Add(new Field { Name = property.Name, Label = property.DisplayName, DataType = property.PropertyType, IsReadOnly = property.IsReadOnly, IsExpandable = bCollection });
                        }
                    }
                    FieldLayouts.Add(layout);
                }
            }
            if (dataItem != null && !layout.IsInitialized)
            {
                layout.IsInitialized = true;
                FieldLayoutInitialized?.Invoke(this, new FieldLayoutInitializedEventArgs(layout));
            }
            return layout;
        }

        private sealed class CellValueChange
        {
            public CellValueChange(Cell cell, object oldValue, object newValue)
            {
                Cell = cell;
                OldValue = oldValue;
                NewValue = newValue;
            }

            public Cell Cell { get; private set; }

            public object OldValue { get; private set; }

            public object NewValue { get; private set; }
        }
    }

    public class RecordCollection : ReadOnlyObservableCollection<Record>
    {
        internal RecordCollection(ObservableCollection<Record> records) : base(records)
        {
        }
    }

    /// <summary>
    /// The grid's selection: records, cells and fields.
    /// </summary>
    public class SelectedItemHolder
    {
        internal SelectedItemHolder(Action onChanged)
        {
            Records = new SelectedItemCollection<Record>(onChanged);
            Cells = new SelectedItemCollection<Cell>(onChanged);
            Fields = new SelectedItemCollection<Field>(onChanged);
        }

        public SelectedItemCollection<Record> Records { get; private set; }

        public SelectedItemCollection<Cell> Cells { get; private set; }

        public SelectedItemCollection<Field> Fields { get; private set; }
    }

    /// <summary>
    /// Selected items of one kind; each change raises the grid's SelectedItemsChanged once.
    /// </summary>
    public class SelectedItemCollection<T> : Collection<T>
    {
        private readonly Action m_onChanged;
        private bool m_bSuspendNotification;

        internal SelectedItemCollection(Action onChanged)
        {
            m_onChanged = onChanged;
        }

        public void AddRange(T[] items)
        {
            m_bSuspendNotification = true;
            try
            {
                foreach (T item in items)
                {
                    if (!Contains(item))
                    {
                        Add(item);
                    }
                }
            }
            finally
            {
                m_bSuspendNotification = false;
            }
            Notify();
        }

        protected override void InsertItem(int nIndex, T item)
        {
            base.InsertItem(nIndex, item);
            Notify();
        }

        protected override void SetItem(int nIndex, T item)
        {
            base.SetItem(nIndex, item);
            Notify();
        }

        protected override void RemoveItem(int nIndex)
        {
            base.RemoveItem(nIndex);
            Notify();
        }

        protected override void ClearItems()
        {
            bool bHadItems = Count > 0;
            base.ClearItems();
            if (bHadItems)
            {
                Notify();
            }
        }

        private void Notify()
        {
            if (!m_bSuspendNotification)
            {
                m_onChanged();
            }
        }
    }
}

// Stand-in for the grid suite's commands, enums and event arguments (Infragistics.Windows.DataPresenter and
// its Events namespace). Written from the callers only.
using System;
using System.ComponentModel;
using System.Windows.Input;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter
{
    /// <summary>
    /// The grid commands; XamDataGrid.ExecuteCommand carries them out and the grid's command bindings
    /// answer CanExecute for them.
    /// </summary>
    public static class DataPresenterCommands
    {
        public static readonly RoutedCommand Copy = new RoutedCommand("Copy", typeof(DataPresenterCommands));
        public static readonly RoutedCommand Cut = new RoutedCommand("Cut", typeof(DataPresenterCommands));
        public static readonly RoutedCommand Paste = new RoutedCommand("Paste", typeof(DataPresenterCommands));
        public static readonly RoutedCommand Undo = new RoutedCommand("Undo", typeof(DataPresenterCommands));
        public static readonly RoutedCommand Redo = new RoutedCommand("Redo", typeof(DataPresenterCommands));
        public static readonly RoutedCommand CellAbove = new RoutedCommand("CellAbove", typeof(DataPresenterCommands));
        public static readonly RoutedCommand CellBelow = new RoutedCommand("CellBelow", typeof(DataPresenterCommands));
        public static readonly RoutedCommand CellNextByTab = new RoutedCommand("CellNextByTab", typeof(DataPresenterCommands));
        public static readonly RoutedCommand CellPreviousByTab = new RoutedCommand("CellPreviousByTab", typeof(DataPresenterCommands));
        public static readonly RoutedCommand StartEditMode = new RoutedCommand("StartEditMode", typeof(DataPresenterCommands));
        public static readonly RoutedCommand EndEditModeAndAcceptChanges = new RoutedCommand("EndEditModeAndAcceptChanges", typeof(DataPresenterCommands));
    }

    /// <summary>
    /// What ClearCustomizations resets.
    /// </summary>
    public enum CustomizationType
    {
        All
    }
}

namespace Infragistics.Windows.DataPresenter.Events
{
    public class CellActivatedEventArgs : EventArgs
    {
        public CellActivatedEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; private set; }
    }

    /// <summary>
    /// A cell's editor value changed while the cell was being edited.
    /// </summary>
    public class CellChangedEventArgs : EventArgs
    {
        public CellChangedEventArgs(Cell cell, ValueEditor editor)
        {
            Cell = cell;
            Editor = editor;
        }

        public Cell Cell { get; private set; }

        public ValueEditor Editor { get; private set; }
    }

    /// <summary>
    /// Raised before pasted clipboard values go into the cells; Values[record, field] may be replaced
    /// by typed values, or Cancel set to drop the paste.
    /// </summary>
    public class ClipboardPastingEventArgs : CancelEventArgs
    {
        private readonly Field[] m_targetFields;

        public ClipboardPastingEventArgs(CellValueHolder[,] values, Field[] targetFields)
        {
            Values = values;
            m_targetFields = targetFields;
        }

        public CellValueHolder[,] Values { get; private set; }

        public int RecordCount
        {
            get { return Values.GetLength(0); }
        }

        public int FieldCount
        {
            get { return Values.GetLength(1); }
        }

        public Field GetTargetField(int nFieldIndex)
        {
            return nFieldIndex >= 0 && nFieldIndex < m_targetFields.Length ? m_targetFields[nFieldIndex] : null;
        }
    }

    public class FieldChooserOpeningEventArgs : EventArgs
    {
        public FieldChooserOpeningEventArgs(FieldChooser fieldChooser)
        {
            FieldChooser = fieldChooser;
        }

        public FieldChooser FieldChooser { get; private set; }
    }

    public class FieldLayoutInitializedEventArgs : EventArgs
    {
        public FieldLayoutInitializedEventArgs(FieldLayout fieldLayout)
        {
            FieldLayout = fieldLayout;
        }

        public FieldLayout FieldLayout { get; private set; }
    }

    public class FieldPositionChangedEventArgs : EventArgs
    {
    }

    public class GroupedEventArgs : EventArgs
    {
    }

    public class SortedEventArgs : EventArgs
    {
    }

    public class SelectedItemsChangedEventArgs : EventArgs
    {
    }
}

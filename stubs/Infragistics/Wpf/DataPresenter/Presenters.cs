// Stand-in for the grid suite's cell, record and label presenters in Infragistics.Windows.DataPresenter.
// Written from the callers only. A CellValuePresenter belongs to one cell and hosts that cell's value
// editor, chosen by the field's settings; edit mode copies the cell value into the editor and, when
// accepted, back into the cell. The other presenters are the elements callers style and hit-test.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;

namespace Infragistics.Windows.DataPresenter
{
    public class CellValuePresenter : ContentControl
    {
        public static readonly DependencyProperty ForegroundStyleProperty = DependencyProperty.Register(
            "ForegroundStyle", typeof(Brush), typeof(CellValuePresenter));

        public static readonly DependencyProperty ForegroundActiveStyleProperty = DependencyProperty.Register(
            "ForegroundActiveStyle", typeof(Brush), typeof(CellValuePresenter));

        public static readonly DependencyProperty ForegroundAlternateStyleProperty = DependencyProperty.Register(
            "ForegroundAlternateStyle", typeof(Brush), typeof(CellValuePresenter));

        public static readonly DependencyProperty ForegroundHoverStyleProperty = DependencyProperty.Register(
            "ForegroundHoverStyle", typeof(Brush), typeof(CellValuePresenter));

        private readonly Cell m_cell;
        private ValueEditor m_editor;

        internal CellValuePresenter(Cell cell)
        {
            m_cell = cell;
            DataContext = cell.Record;
            Style style = cell.Field.Settings.CellValuePresenterStyle;
            if (style != null && style.TargetType.IsAssignableFrom(typeof(CellValuePresenter)))
            {
                Style = style;
            }
        }

        /// <summary>
        /// The presenter of the cell.
        /// </summary>
        public static CellValuePresenter FromCell(Cell cell)
        {
            return cell != null ? cell.Presenter : null;
        }

        public Field Field
        {
            get { return m_cell.Field; }
        }

        public DataRecord Record
        {
            get { return m_cell.Record; }
        }

        /// <summary>
        /// The editor's value while editing, the cell's value otherwise.
        /// </summary>
        public object Value
        {
            get { return IsInEditMode ? m_editor.Value : m_cell.Value; }
            set
            {
                if (IsInEditMode)
                {
                    m_editor.Value = value;
                }
                else
                {
                    m_cell.Value = value;
                }
            }
        }

        /// <summary>
        /// The field's editor: Settings.EditorType, else a check box editor for bool, a date editor
        /// for DateTime and a text editor for anything else.
        /// </summary>
        public ValueEditor Editor
        {
            get
            {
                if (m_editor == null)
                {
                    m_editor = CreateEditor();
                    m_editor.Host = this;
                    m_editor.Value = m_cell.Value;
                    m_editor.ValueChanged += OnEditorValueChanged;
                    m_editor.EditModeEnded += OnEditorEditModeEnded;
                    Content = m_editor;
                }
                return m_editor;
            }
        }

        public bool IsSelected
        {
            get { return m_cell.Record.Owner.SelectedItems.Cells.Contains(m_cell); }
        }

        public bool IsInEditMode
        {
            get { return m_editor != null && m_editor.IsInEditMode; }
        }

        /// <summary>
        /// Makes the cell active and puts its editor in edit mode with the cell's value; false for a
        /// read-only, disabled or non-editable field.
        /// </summary>
        public bool StartEditMode()
        {
            if (!m_cell.Field.IsEditable)
            {
                return false;
            }
            if (IsInEditMode)
            {
                return true;
            }
            XamDataGrid grid = m_cell.Record.Owner;
            if (grid.ActiveCell != m_cell)
            {
                grid.ActiveCell = m_cell;
            }
            Editor.Value = m_cell.Value;
            return Editor.StartEditMode();
        }

        /// <summary>
        /// Leaves edit mode; the edited value goes into the cell when bAcceptChanges is set.
        /// </summary>
        public bool EndEditMode(bool bAcceptChanges, bool bForce)
        {
            return m_editor != null && m_editor.EndEditMode(bAcceptChanges, bForce);
        }

        private ValueEditor CreateEditor()
        {
            Field fld = m_cell.Field;
            Type typeValue = fld.DataType ?? fld.EditAsType;
            Type typeEditor = fld.Settings.EditorType;
            if (typeEditor == null || !typeof(ValueEditor).IsAssignableFrom(typeEditor))
            {
                Type typeData = typeValue != null ? (Nullable.GetUnderlyingType(typeValue) ?? typeValue) : null;
                typeEditor = typeData == typeof(bool) ? typeof(XamCheckEditor)
                    : typeData == typeof(DateTime) ? typeof(XamDateTimeEditor)
                    : typeof(XamTextEditor);
            }
            ValueEditor editor = (ValueEditor)Activator.CreateInstance(typeEditor);
            editor.ValueType = typeValue;
            Style style = fld.Settings.EditorStyle ?? fld.Settings.EditorStyleSelector?.SelectStyle(m_cell.Record.DataItem, this);
            if (style != null && style.TargetType.IsAssignableFrom(typeEditor))
            {
                editor.Style = style;
            }
            return editor;
        }

        private void OnEditorValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (m_editor.IsInEditMode)
            {
                m_cell.Record.Owner.OnCellChanged(new CellChangedEventArgs(m_cell, m_editor));
            }
        }

        private void OnEditorEditModeEnded(ValueEditor editor, bool bAcceptChanges)
        {
            if (bAcceptChanges && !Equals(editor.Value, m_cell.Value))
            {
                m_cell.Value = editor.Value;
            }
            editor.Value = m_cell.Value;
        }
    }

    public class DataRecordPresenter : Control
    {
        public Record Record { get; internal set; }
    }

    public class RecordSelector : Control
    {
        public Record Record { get; internal set; }
    }

    public class LabelPresenter : Control
    {
        public Field Field { get; internal set; }
    }
}

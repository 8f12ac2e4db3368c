// Stand-in for the grid suite's field (column) model in Infragistics.Windows.DataPresenter. Written from
// the callers only: field layouts declared in XAML or added in code, fields bound by name or by an
// explicit binding path, with label/visibility properties that callers data-bind.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;

namespace Infragistics.Windows.DataPresenter
{
    public class FieldLayoutSettings
    {
        /// <summary>
        /// Whether a layout without fields gets one field per public property of the data items.
        /// </summary>
        public bool AutoGenerateFields { get; set; } = true;
    }

    public class FieldSettings
    {
        public bool? AllowEdit { get; set; }

        /// <summary>
        /// Editor class used for the field's cells (a ValueEditor type).
        /// </summary>
        public Type EditorType { get; set; }

        public Style EditorStyle { get; set; }

        /// <summary>
        /// Picks the editor style per cell (item = the data item, container = the cell presenter)
        /// when EditorStyle is not set.
        /// </summary>
        public System.Windows.Controls.StyleSelector EditorStyleSelector { get; set; }

        public Style CellValuePresenterStyle { get; set; }
    }

    /// <summary>
    /// Base of fields: the properties callers bind through LabelProperty and VisibilityProperty.
    /// </summary>
    public class FieldItem : DependencyObject
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            "Label", typeof(object), typeof(FieldItem));

        public static readonly DependencyProperty VisibilityProperty = DependencyProperty.Register(
            "Visibility", typeof(Visibility), typeof(FieldItem), new PropertyMetadata(Visibility.Visible));

        public object Label
        {
            get { return GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public Visibility Visibility
        {
            get { return (Visibility)GetValue(VisibilityProperty); }
            set { SetValue(VisibilityProperty, value); }
        }
    }

    /// <summary>
    /// A column bound to the data item's property of the same Name.
    /// </summary>
    public class Field : FieldItem
    {
        private FieldSettings m_settings = new FieldSettings();

        public string Name { get; set; }

        public Type DataType { get; set; }

        public Type EditAsType { get; set; }

        public bool IsEnabled { get; set; } = true;

        public bool IsReadOnly { get; set; }

        public FieldSettings Settings
        {
            get { return m_settings; }
            set { m_settings = value ?? new FieldSettings(); }
        }

        /// <summary>
        /// Position of the field in its layout, -1 outside a layout.
        /// </summary>
        public int Index
        {
            get { return Owner != null ? Owner.Fields.IndexOf(this) : -1; }
        }

        internal FieldLayout Owner { get; set; }

        /// <summary>
        /// Whether cells of the field take edits.
        /// </summary>
        internal bool IsEditable
        {
            get { return !IsReadOnly && IsEnabled && Settings.AllowEdit != false; }
        }

        /// <summary>
        /// Path from the data item to the cell value.
        /// </summary>
        internal virtual PropertyPath ValuePath
        {
            get { return new PropertyPath(Name ?? ""); }
        }

        internal virtual BindingMode ValueBindingMode
        {
            get { return BindingMode.TwoWay; }
        }
    }

    /// <summary>
    /// A column whose cells are bound through BindingPath rather than a property of its Name.
    /// </summary>
    public class UnboundField : Field
    {
        public BindingMode BindingMode { get; set; } = BindingMode.Default;

        public PropertyPath BindingPath { get; set; }

        public object Tag { get; set; }

        internal override PropertyPath ValuePath
        {
            get { return BindingPath ?? base.ValuePath; }
        }

        internal override BindingMode ValueBindingMode
        {
            get { return BindingMode == BindingMode.Default ? BindingMode.TwoWay : BindingMode; }
        }
    }

    public class FieldCollection : ObservableCollection<Field>
    {
        private readonly FieldLayout m_owner;

        internal FieldCollection(FieldLayout owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// The field of that name, or null.
        /// </summary>
        public Field this[string strName]
        {
            get
            {
                foreach (Field fld in this)
                {
                    if (fld.Name == strName)
                    {
                        return fld;
                    }
                }
                return null;
            }
        }

        protected override void InsertItem(int nIndex, Field fld)
        {
            base.InsertItem(nIndex, fld);
            fld.Owner = m_owner;
        }

        protected override void SetItem(int nIndex, Field fld)
        {
            this[nIndex].Owner = null;
            base.SetItem(nIndex, fld);
            fld.Owner = m_owner;
        }

        protected override void RemoveItem(int nIndex)
        {
            this[nIndex].Owner = null;
            base.RemoveItem(nIndex);
        }

        protected override void ClearItems()
        {
            foreach (Field fld in this)
            {
                fld.Owner = null;
            }
            base.ClearItems();
        }
    }

    public class FieldLayout
    {
        private readonly FieldCollection m_fields;

        public FieldLayout()
        {
            m_fields = new FieldCollection(this);
        }

        /// <summary>
        /// The layout's fields. Setting it (as XAML may) replaces the fields with the given ones.
        /// </summary>
        public FieldCollection Fields
        {
            get { return m_fields; }
            set
            {
                if (value != null && value != m_fields)
                {
                    List<Field> listFields = new List<Field>(value);
                    value.Clear();
                    m_fields.Clear();
                    listFields.ForEach(m_fields.Add);
                }
            }
        }

        internal bool IsInitialized { get; set; }
    }

    public class FieldLayoutCollection : ObservableCollection<FieldLayout>
    {
    }

    /// <summary>
    /// Options of the field chooser dialog, which callers set when it opens.
    /// </summary>
    public class FieldChooser
    {
        public FieldChooserDisplayOrder FieldDisplayOrder { get; set; }

        public Visibility FieldGroupSelectorVisibility { get; set; }
    }

    public enum FieldChooserDisplayOrder
    {
        SameAsDataPresenter,
        SameAsFieldLayout,
        Alphabetical
    }
}

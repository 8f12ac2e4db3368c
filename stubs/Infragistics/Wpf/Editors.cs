// Stand-in for the grid suite's value editors (Infragistics.Windows.Editors). Written from the callers
// only: an editor holds a Value shown through Format/FormatProvider, raises ValueChangedEvent, and can be
// put into and out of edit mode by the cell that hosts it; combo editors take their items from a
// ComboBoxItemsProvider. There is no drawn template: WPF never runs these here.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Infragistics.Windows.Editors
{
    public class ValueEditor : Control
    {
        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(ValueEditor));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(object), typeof(ValueEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValuePropertyChanged));

        private object m_valueBeforeEdit;

        /// <summary>
        /// Raised by EndEditMode for the hosting cell presenter: the flag says whether the edited
        /// value is to be kept.
        /// </summary>
        internal event Action<ValueEditor, bool> EditModeEnded;

        public event RoutedPropertyChangedEventHandler<object> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// .NET format string used for the display text, e.g. "0.00".
        /// </summary>
        public string Format { get; set; }

        public IFormatProvider FormatProvider { get; set; }

        /// <summary>
        /// The element hosting the editor (the cell presenter in a grid), or null.
        /// </summary>
        public object Host { get; internal set; }

        public bool IsInEditMode { get; private set; }

        /// <summary>
        /// Type that text typed into the editor converts to; the type of the current value when not
        /// given.
        /// </summary>
        internal Type ValueType { get; set; }

        /// <summary>
        /// The value as text, without Format. Setting it converts the text to the value type.
        /// </summary>
        public string Text
        {
            get { return CoreUtilities.ConvertDataValue(Value, typeof(string), FormatProvider, null) as string ?? ""; }
            set { Value = ConvertTextToValue(value); }
        }

        public bool StartEditMode()
        {
            if (!IsInEditMode)
            {
                m_valueBeforeEdit = Value;
                IsInEditMode = true;
                OnEditModeStarted();
            }
            return true;
        }

        /// <summary>
        /// Leaves edit mode, keeping the edited value when bAcceptChanges is set and restoring the
        /// value from before the edit otherwise. bForce has no effect: no value is ever refused.
        /// </summary>
        public bool EndEditMode(bool bAcceptChanges, bool bForce)
        {
            if (!IsInEditMode)
            {
                return false;
            }
            if (!bAcceptChanges)
            {
                Value = m_valueBeforeEdit;
            }
            IsInEditMode = false;
            EditModeEnded?.Invoke(this, bAcceptChanges);
            return true;
        }

        protected virtual void OnEditModeStarted()
        {
        }

        protected virtual object ConvertTextToValue(string strText)
        {
            Type type = ValueType ?? (Value != null ? Value.GetType() : typeof(string));
            return CoreUtilities.ConvertDataValue(strText, type, FormatProvider ?? CultureInfo.CurrentCulture, null);
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValueEditor editor = (ValueEditor)d;
            editor.RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
        }
    }

    public class XamTextEditor : ValueEditor
    {
        private int m_nSelectionStart;
        private int m_nSelectionLength;

        /// <summary>
        /// The value as shown: formatted with Format and FormatProvider.
        /// </summary>
        public string DisplayText
        {
            get { return CoreUtilities.ConvertDataValue(Value, typeof(string), FormatProvider, Format) as string ?? ""; }
        }

        /// <summary>
        /// The selected part of Text; the whole text is selected when edit mode starts. Setting it
        /// replaces the selection and leaves the caret after the new text.
        /// </summary>
        public string SelectedText
        {
            get
            {
                string strText = Text;
                int nStart = Math.Min(m_nSelectionStart, strText.Length);
                return strText.Substring(nStart, Math.Min(m_nSelectionLength, strText.Length - nStart));
            }
            set
            {
                string strText = Text;
                int nStart = Math.Min(m_nSelectionStart, strText.Length);
                int nLength = Math.Min(m_nSelectionLength, strText.Length - nStart);
                string strNew = value ?? "";
                Text = strText.Substring(0, nStart) + strNew + strText.Substring(nStart + nLength);
                m_nSelectionStart = nStart + strNew.Length;
                m_nSelectionLength = 0;
            }
        }

        protected override void OnEditModeStarted()
        {
            m_nSelectionStart = 0;
            m_nSelectionLength = Text.Length;
        }
    }

    public class XamCheckEditor : ValueEditor
    {
    }

    public class XamDateTimeEditor : ValueEditor
    {
    }

    public class XamComboEditor : ValueEditor
    {
        public static readonly DependencyProperty ItemsProviderProperty = DependencyProperty.Register(
            "ItemsProvider", typeof(ComboBoxItemsProvider), typeof(XamComboEditor));

        public ComboBoxItemsProvider ItemsProvider
        {
            get { return (ComboBoxItemsProvider)GetValue(ItemsProviderProperty); }
            set { SetValue(ItemsProviderProperty, value); }
        }

        /// <summary>
        /// Whether text other than the items' may be typed in; otherwise only an item can be chosen.
        /// </summary>
        public bool IsEditable { get; set; }

        /// <summary>
        /// Text matching an item's display text selects that item's value.
        /// </summary>
        protected override object ConvertTextToValue(string strText)
        {
            if (ItemsProvider != null)
            {
                foreach (object item in ItemsProvider.Items)
                {
                    ComboBoxDataItem dataItem = item as ComboBoxDataItem;
                    if (dataItem != null && dataItem.DisplayText == strText)
                    {
                        return dataItem.Value;
                    }
                }
            }
            return base.ConvertTextToValue(strText);
        }
    }

    /// <summary>
    /// The list a combo editor offers, declared as a resource and filled in code.
    /// </summary>
    public class ComboBoxItemsProvider
    {
        private readonly ObservableCollection<object> m_items = new ObservableCollection<object>();

        public ObservableCollection<object> Items
        {
            get { return m_items; }
        }
    }

    public class ComboBoxDataItem
    {
        public ComboBoxDataItem(object value, string strDisplayText)
        {
            Value = value;
            DisplayText = strDisplayText;
        }

        public object Value { get; set; }

        public string DisplayText { get; set; }

        public override string ToString()
        {
            return DisplayText;
        }
    }
}

// Stand-in for the commercial WinForms grid suite (namespace Infragistics.Win), written from its callers only:
// the appearance objects the designer code fills in, the value lists that feed drop-down cells, and the
// UI element that hit-tests a point. The stand-in grid keeps the appearances but draws with its own defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Infragistics.Win
{
    public enum Alpha { Default, Opaque, Transparent, UseAlphaLevel }

    public enum GradientStyle { Default, None, Vertical }

    public enum UIElementBorderStyle { Default, None }

    public enum UIElementButtonStyle { Default, Borderless }

    public enum ImageBackgroundStyle { Default, Stretched, Tiled }

    public enum DefaultableBoolean { Default, True, False }

    public enum HeaderStyle { Default, WindowsXPCommand }

    public enum AlphaBlendMode { Default, Disabled }

    /// <summary>
    /// Margins of a stretched background image.
    /// </summary>
    public struct ImageBackgroundStretchMargins
    {
        public int Left, Top, Right, Bottom;

        public ImageBackgroundStretchMargins(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    /// <summary>
    /// Font settings of an appearance, kept as the designer writes them.
    /// </summary>
    public class FontData
    {
        public string BoldAsString { get; set; }
        public string Name { get; set; }
        public float SizeInPoints { get; set; }
    }

    /// <summary>
    /// Colours, images and font of a grid element.
    /// </summary>
    public class Appearance
    {
        public Appearance()
        {
            FontData = new FontData();
        }

        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public Color BorderColor { get; set; }
        public Color ForeColor { get; set; }
        public Alpha BackColorAlpha { get; set; }
        public Alpha ImageBackgroundAlpha { get; set; }
        public Alpha ThemedElementAlpha { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public Image ImageBackground { get; set; }
        public ImageBackgroundStretchMargins ImageBackgroundStretchMargins { get; set; }
        public ImageBackgroundStyle ImageBackgroundStyle { get; set; }
        public string TextHAlignAsString { get; set; }
        public FontData FontData { get; private set; }
    }

    /// <summary>
    /// One entry of a value list: the value stored in the cell's row and the text shown for it.
    /// </summary>
    public class ValueListItem
    {
        public ValueListItem(object dataValue)
        {
            DataValue = dataValue;
        }

        public object DataValue { get; private set; }

        public string DisplayText
        {
            get { return DataValue == null ? "" : DataValue.ToString(); }
        }

        public override string ToString()
        {
            return DisplayText;
        }
    }

    public class ValueListItemsCollection : IEnumerable<ValueListItem>
    {
        private readonly List<ValueListItem> m_items = new List<ValueListItem>();

        public int Count
        {
            get { return m_items.Count; }
        }

        public ValueListItem this[int index]
        {
            get { return m_items[index]; }
        }

        public ValueListItem Add(object dataValue)
        {
            ValueListItem item = new ValueListItem(dataValue);
            m_items.Add(item);
            return item;
        }

        public IEnumerator<ValueListItem> GetEnumerator()
        {
            return m_items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The choices a drop-down cell offers.
    /// </summary>
    public class ValueList
    {
        private readonly ValueListItemsCollection m_items = new ValueListItemsCollection();

        public ValueListItemsCollection ValueListItems
        {
            get { return m_items; }
        }
    }

    /// <summary>
    /// A visual element of a control. ElementFromPoint finds the element under a point, and
    /// GetContext returns the object (a column header, a cell...) that the element shows.
    /// </summary>
    public class UIElement
    {
        private readonly object m_context;

        public UIElement(object context)
        {
            m_context = context;
        }

        public virtual UIElement ElementFromPoint(Point point)
        {
            return this;
        }

        public object GetContext(Type type)
        {
            return (m_context != null && type.IsInstanceOfType(m_context)) ? m_context : null;
        }
    }
}

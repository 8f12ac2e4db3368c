// Stand-in for the grid suite's general helpers (Infragistics.CoreUtilities, Infragistics.Windows.Utilities)
// and its tab item (Infragistics.Windows.Controls.TabItemEx). Written from the callers only: value
// formatting for converters, the ancestor search of the right-click handlers, and the product tabs.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Infragistics
{
    public static class CoreUtilities
    {
        /// <summary>
        /// Converts value to targetType. Text targets get the value formatted with format and
        /// provider (e.g. 1.234 with "0.##" gives "1.23"); other targets are parsed or converted
        /// with provider. Null comes back for null, DBNull or a value that does not convert.
        /// </summary>
        public static object ConvertDataValue(object value, Type targetType, IFormatProvider provider, string format)
        {
            if (value == null || value is DBNull)
            {
                return null;
            }
            Type type = Nullable.GetUnderlyingType(targetType) ?? targetType ?? typeof(object);
            if (type == typeof(string))
            {
                IFormattable formattable = value as IFormattable;
                return formattable != null ? formattable.ToString(string.IsNullOrEmpty(format) ? null : format, provider) : value.ToString();
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            try
            {
                string strValue = value as string;
                if (strValue != null)
                {
                    if (string.IsNullOrWhiteSpace(strValue))
                    {
                        return null;
                    }
                    if (type.IsEnum)
                    {
                        return Enum.Parse(type, strValue, true);
                    }
                    TypeConverter converter = TypeDescriptor.GetConverter(type);
                    CultureInfo culture = provider as CultureInfo ?? CultureInfo.CurrentCulture;
                    return converter.ConvertFromString(null, culture, strValue.Trim());
                }
                return Convert.ChangeType(value, type, provider);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

namespace Infragistics.Windows
{
    public static class Utilities
    {
        /// <summary>
        /// The nearest element of the given type above descendant in the visual tree (the logical
        /// tree for content elements); descendant itself counts when bIncludeStart is set.
        /// </summary>
        public static DependencyObject GetAncestorFromType(DependencyObject descendant, Type type, bool bIncludeStart)
        {
            DependencyObject current = bIncludeStart ? descendant : GetParent(descendant);
            while (current != null && !type.IsInstanceOfType(current))
            {
                current = GetParent(current);
            }
            return current;
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            if (element == null)
            {
                return null;
            }
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                return VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element);
            }
            return LogicalTreeHelper.GetParent(element);
        }
    }
}

namespace Infragistics.Windows.Controls
{
    /// <summary>
    /// A tab item; callers set its Header and Content.
    /// </summary>
    public class TabItemEx : System.Windows.Controls.TabItem
    {
    }
}

/*
 * Value converter for boolean bindings that returns the negation in both directions, so true shows
 * as false and back; the value must be a non-null bool or the cast throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace FlowGrid.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class InvertBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}

/*
 * Value converter that halts in an attached debugger on every conversion in either direction and
 * passes the value through unchanged, so a binding's data can be inspected.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Data;

namespace FlowGrid.Converters
{
	public class DatabindingDebugConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Debugger.Break();
			return value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Debugger.Break();
			return value;
		}
	}
}

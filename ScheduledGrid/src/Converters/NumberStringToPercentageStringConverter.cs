using System;
using System.Windows.Data;
using System.Globalization;

using Infragistics;
using Infragistics.Windows.Editors;

namespace ScheduledGrid.Converters
{
    /// <summary>
    /// This converter can be used to convert a number (ex: 1.234) with a FORMAT of '#0.0' into a string of "1.2%".  
    /// Assign an instance of a value editor to the ConverterParameter, otherwise the invariant number format is applied.
    /// When coverting back from a string to the number value, it removes any "%" from the string,
    /// parses the value, and upon success returns it (i.e. "65.2%" is returned as 65.2).
    /// </summary>
    public class NumberStringToPercentageStringConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// The editor passed as ConverterParameter supplies format and provider; without it the
        /// invariant culture and no format are used, then "%" is appended, e.g. 1.234 with "#0.0"
        /// gives "1.2%".
        /// </summary>
        public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            ValueEditor editor = parameter as ValueEditor;

            return CoreUtilities.ConvertDataValue(value, targetType,
                                                  editor != null ? editor.FormatProvider : CultureInfo.InvariantCulture,
                                                  editor != null ? editor.Format : null) + "%";
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            float number;
            string strOper = (value != null ? value.ToString() : string.Empty);

            // Every "%" is removed, not only a trailing one, so "6%5" parses as 65.
            strOper = strOper.Replace("%", "");     //去除%,等待转化

            // Parsing uses the current thread culture rather than the culture argument; failure
            // throws so the binding reports a validation error.
            if (float.TryParse(strOper, out number) == false)
            {
                throw new Exception("Value '" + strOper + "' is not a valid number.  Please enter a valid number!");
            }
            else
            {
                // A double target gets the text parsed again at double precision; any other target
                // type receives the float as is.
                if (targetType == typeof(double))
                    return double.Parse(strOper);
                else
                    return number;
            }
        }
        #endregion
    }
}

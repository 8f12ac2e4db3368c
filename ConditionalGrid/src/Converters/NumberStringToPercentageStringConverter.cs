/*
 * Converts between a number and its text with a trailing percent sign, for an Infragistics value
 * editor in a cell.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

using Infragistics.Windows.Editors;


namespace ConditionalGrid.Converters
{
    public class NumberStringToPercentageStringConverter : IValueConverter
    {
        #region IValueConverterInterface members.

        /// <summary>
        /// The editor passed as the converter parameter supplies the format and format provider
        /// used to render the number before "%" is appended.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ValueEditor xamMaskedEditor = parameter as ValueEditor;

            if (value is string && targetType == typeof(string))
            {
                string sValue = value.ToString();
            }

            object returnValue = Infragistics.CoreUtilities.ConvertDataValue(value, targetType, xamMaskedEditor.FormatProvider, xamMaskedEditor.Format);

            return returnValue + "%";
        }

        /// <summary>
        /// Strips every "%" and parses the rest as a float, so "12.5%" becomes 12.5; text that does
        /// not parse throws; a double target gets the text parsed again at double precision.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            float conversionResult = 0;
            string sValue = ((value != null) ? value.ToString() : string.Empty);
            
            sValue = sValue.Replace("%", "");

            if (!Single.TryParse(sValue, out conversionResult))
            {
                conversionResult = 0;
                throw (new Exception("Value '" + sValue + "' is not a valid number.  Please enter a valid number!"));
            }
            
            if (targetType == typeof(double))
                return Double.Parse(sValue);
            else
                return conversionResult;
        } 
        #endregion
    }
}

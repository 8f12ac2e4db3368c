using System;
using System.Linq;
using System.Windows.Data;
using Infragistics.Windows.Editors;

using ParallelBlockGrid.Model;
using Infragistics.Windows.DataPresenter;

namespace ParallelBlockGrid.Converters
{
    /// <summary>
    /// Formats rate cells for display and parses them back; the editor must be passed as
    /// ConverterParameter.
    /// </summary>
    public class NumberStringToPercentageStringConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value object (double) to a string value that includes the number followed by either "%" (ex: "48.44%")
        /// or the volume/time units of the block, depending on the rate format of the parallel unit.
        /// </summary>
        /// <param name="value">The value produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.  System.Windows.Data.Binding.DoNothing: The binding operation should not transfer a value or perform any action.
        /// </returns>

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strPercentageVal = "";
            string strSuffix = "";
            ValueEditor valueEditor = parameter as ValueEditor;
            // Up to four decimals, trailing zeros dropped: 48.44 shows as "48.44", 2.5 as "2.5".
            strPercentageVal = (string)Infragistics.CoreUtilities.ConvertDataValue(value, targetType, valueEditor.FormatProvider, "0.####");

            if (false == String.IsNullOrWhiteSpace(strPercentageVal))
            {
                // The editor is expected to be hosted in a grid cell, whose record supplies the
                // block.
                CellValuePresenter cvp = valueEditor.Host as CellValuePresenter;
                Field field = cvp.Field;
                DataRecord record = cvp.DataContext as DataRecord;
                
                ParallelBlock pblock = null;
                if(null != record && null != record.DataItem)
                {
                    if(record.DataItem is ParallelBlock)
                    {
                        pblock = record.DataItem as ParallelBlock; 
                    }
                    else if (record.DataItem is TransientRow)
                    {
                        // Transient rows carry their block separately, so the unit lookup still
                        // works for them.
                        pblock = (record.DataItem as TransientRow).Block;
                    }
                    if (null != pblock && null != field)
                    {
                        // The unit number is taken from the last space-separated token of the
                        // field name: "Unit 3" gives unit 3, used 1-based.
                        int nIdx = field.Name.LastIndexOf(" ");
                        if(-1 !=  nIdx)
                        {
                            int nUnit = 0;
                            if (int.TryParse(field.Name.Substring(nIdx + 1), out nUnit))
                            {
                                // A unit number beyond the block's units leaves no suffix, showing
                                // the bare number.
                                if (nUnit <= pblock.ParallelUnits.Count)
                                {
                                    // The default rate format shows volume/time units; any other
                                    // shows a percent sign.
                                    if (pblock.ParallelUnits[nUnit - 1].RateFormat == ParallelUnit.RateFormatType.eVolume)
                                    {
                                        strSuffix = String.Format(" {0}/{1}", pblock.VolumeUnits, pblock.TimeUnits);
                                    }
                                    else
                                    {
                                        strSuffix = "%";
                                    }
                                }
                            }
                        }
                    }
                }
                
            }
            return String.Format("{0}{1}", strPercentageVal, strSuffix);
        }

        /// <summary>
        /// Converts a string value that contains a number, followed by a "%" (ex: "48.44%") into
        /// the double representation of that number only (48.44).
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.  System.Windows.Data.Binding.DoNothing: The binding operation should not transfer a value or perform any action.
        /// </returns>

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double f = 0;
            // Null becomes an empty string, which fails to parse and throws.
            string strValue = value != null ? value.ToString() : String.Empty;
            // The "%" sign and any volume/time suffix after the number are stripped.
            strValue = strValue.Replace("%", "").Trim();
            int nSuffix = strValue.IndexOf(' ');
            if (-1 != nSuffix)
            {
                strValue = strValue.Substring(0, nSuffix);
            }
            // Parsing uses the current culture, not the culture argument.
            if (!double.TryParse(strValue, out f))
            {
                f = 0;
                // The thrown message is what the user sees on invalid input.
                throw new Exception("Value '" + strValue + "' is not a valid number.  Please enter a valid number!");
            }
            //Perform conversion depending on dtype
            if (targetType == typeof(double))
            {
                return f;
            }

            return (float) f;
        }
    }
}

/*
 * Turns a tree level into a left indent by multiplying the level by the width given as the
 * converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ConditionalGrid.Controls
{
    public class LevelToIndentConverter : IValueConverter
    {
        public Object Convert(object o, Type type, object parameter, CultureInfo culture)
        {
            double nIndent = 0.0f;

            // A missing or non-numeric parameter leaves the width at 0; level 3 with parameter
            // "20" gives 60.
            if (parameter != null)
               double.TryParse(parameter.ToString(), out nIndent);
            
            return ((int) o) * nIndent;
        }


        public object ConvertBack(object o, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        } 
    }
}

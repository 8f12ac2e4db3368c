/*
 * A text editor that formats numbers with en-GB settings but with no digit grouping, so 1234567
 * shows as 1234567 rather than 1,234,567.
 */
using Infragistics.Windows.Editors;
using Infragistics;
using Infragistics.Windows;
using Infragistics.Windows.DataPresenter;
using Infragistics.Controls;
using System.Globalization;

namespace ScheduledGrid.View
{
    public class NumericTextBox : XamTextEditor
    {
        public NumericTextBox()
        {
            // Passing true lets the user's own system overrides for en-GB apply.
            CultureInfo culture = new CultureInfo("en-GB", true);
            // Remove the 000s delimiter
            culture.NumberFormat.NumberGroupSeparator = "";
            // Currency and percent formats have their own group separators, so each is cleared
            // too.
            culture.NumberFormat.CurrencyGroupSeparator = "";
            culture.NumberFormat.PercentGroupSeparator = "";

            this.FormatProvider = culture;
        }
    }
}

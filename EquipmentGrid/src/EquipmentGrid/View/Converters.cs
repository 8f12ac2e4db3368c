/*
 * Supplies two grid helpers. NumericTextBox is a text editor whose numbers use en-GB formatting
 * without group separators. The style selector picks the editor style of a distribution parameter
 * cell from the row's failure type.
 */
using OBBEBEX.Shared.EquipmentGrid;
using static OBBEBEX.Shared.GUI32;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.Editors;
using System.Windows;
using System.Windows.Controls;

namespace EquipmentGrid.View
{
  public class NumericTextBox : XamTextEditor
  {
    public NumericTextBox()
    {
      // The true argument keeps the user's overrides for en-GB; clearing group separators makes
      // 1234.5 show as "1234.5" rather than "1,234.5".
      System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-GB", true);
      culture.NumberFormat.NumberGroupSeparator = "";
      culture.NumberFormat.CurrencyGroupSeparator = "";
      culture.NumberFormat.PercentGroupSeparator = "";
      this.FormatProvider = culture;
    }
  }
}

namespace EquipmentGrid.Model
{
  public class DistributionParam1EditorStyleSelector : StyleSelector
  {
    /// <summary>
    /// Shared instance, so bindings can use one selector without creating their own.
    /// </summary>
    public static readonly DistributionParam1EditorStyleSelector Instance = new DistributionParam1EditorStyleSelector();

    public DistributionParam1EditorStyleSelector()
    {

    }

    /// <summary>
    /// Returns null when the container is not a grid cell or the row is not a FailureMode, and WPF
    /// then applies no selected style.
    /// </summary>
    public override Style SelectStyle(object item, DependencyObject container)
    {
      CellValuePresenter presenter = container as CellValuePresenter;
      if (presenter == null) {
        return null;
      }

      FailureMode record = (presenter.Record.DataItem as FailureMode);
      if (record == null) {
        return null;
      }

      // The distribution-table failure type is the only one that gets the combo style for this
      // parameter; every other type gets the normal style.
      if ((int)FailureMode.FailureType.eFailDistributionTable == record.FailureTypeInt) {
        // TryFindResource returns null instead of throwing when the key is missing.
        return presenter.TryFindResource("CDFComboStyle") as Style;
      }

      return presenter.TryFindResource("FailureModeParam1TNormalStyle") as Style;
    }
  }
}

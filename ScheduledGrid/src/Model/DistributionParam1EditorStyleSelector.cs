/*
 * Picks the cell style for an Infragistics grid. Only cells whose record holds a ScheduledActivity
 * get the style stored under a fixed resource key, which TryFindResource looks up from the cell
 * upward. Any other cell, or a key that is not found, yields null.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using Infragistics.Windows.DataPresenter;

namespace ScheduledGrid.Model
{
    public class DistributionParam1EditorStyleSelector : StyleSelector
    {
        public DistributionParam1EditorStyleSelector()
        {
        }

        /// <summary>
        /// A shared instance, so markup can reference one selector.
        /// </summary>
        public static readonly DistributionParam1EditorStyleSelector Instance = new DistributionParam1EditorStyleSelector();

        public override Style SelectStyle(object item, DependencyObject container)
        {
            CellValuePresenter cellValuePresenter = container as CellValuePresenter;

            if (cellValuePresenter == null)
                return null;
            var schedActivity = cellValuePresenter.Record.DataItem as ScheduledActivity;
            if (schedActivity == null)
                return null;
            return cellValuePresenter.TryFindResource("ScheduledActivityParam1TNormalStyle") as Style;
        }
    }
}

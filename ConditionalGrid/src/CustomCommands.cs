/*
 * Creates three routed UI commands once, in the static constructor, each with display text, a
 * command name and this class as owner, and exposes them through static properties that only this
 * class can set.
 */
namespace ConditionalGrid
{
    using System.Windows.Input;

    public class CustomCommands
    {
        public static RoutedUICommand ShowGrid { get; private set; }
        public static RoutedUICommand ShowGantt { get; private set; }
        public static RoutedUICommand ShowGanttChart { get; private set; }

        static CustomCommands()
        {
            CustomCommands.ShowGrid = new RoutedUICommand("Show Grid View", "ShowGrid", typeof(CustomCommands));
            CustomCommands.ShowGantt = new RoutedUICommand("Show Gantt View", "ShowGantt", typeof(CustomCommands));
            CustomCommands.ShowGanttChart = new RoutedUICommand("Show Gantt Chart", "ShowGanttChart", typeof(CustomCommands));
        }
    }
}

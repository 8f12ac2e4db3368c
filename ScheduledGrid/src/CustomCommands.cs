/*
 * Defines three routed UI commands for switching between the grid view, the Gantt view and the
 * Gantt chart. A static constructor creates each command once, so every binding and handler shares
 * the same instance, and each command lists this class as its owner type.
 */
namespace ScheduledGrid
{
    #region Using Statements

    using System.Windows;
    using System.Windows.Input;
    #endregion

    /// <summary>
    /// Custom commands 
    /// </summary>
    public class CustomCommands
    {
        public static RoutedUICommand ShowGrid { get; private set; }
        public static RoutedUICommand ShowGantt { get; private set; }
        public static RoutedUICommand ShowGanttChart { get; private set; }

        /// <summary>
        /// Runs before any of the properties is first read. The private setters stop other code
        /// from replacing the instances after this point.
        /// </summary>
        static CustomCommands()
        {
            ShowGrid = new RoutedUICommand("Show Grid View", "ShowGrid", typeof(CustomCommands));
            ShowGantt = new RoutedUICommand("Show Gantt View", "ShowGantt", typeof(CustomCommands));
            ShowGanttChart = new RoutedUICommand("Show Gantt Chart", "ShowGanttChart", typeof(CustomCommands));
        }
    }
}

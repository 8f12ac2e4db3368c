namespace ScheduledGrid.Adorners
{
    using System.Windows.Controls;

    /// <summary>
    /// Base class of the adorner controls (TriggerAdornerControl): a plain UserControl whose content
    /// comes from the derived control's XAML.
    /// </summary>
    public class AdornerControlBase : UserControl
    {
    }
}

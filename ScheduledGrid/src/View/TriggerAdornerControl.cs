/*
 * Code-behind for an adorner control whose elements come from its matching XAML. Creating the
 * control loads that markup.
 */
namespace ScheduledGrid.View
{
    using ScheduledGrid.Adorners;
    using OBBEBEX.Shared.MVVMHelper;
    using ScheduledGrid.Model;


    using System.Windows.Forms.Integration;
    using System.Windows.Controls;


    using System.Windows;

    /// <summary>
    /// Interaction logic for the TriggerAdornerControl.xaml
    /// </summary>
    public partial class TriggerAdornerControl : AdornerControlBase
    {
        #region [ Construction ]
        /// <summary>
        /// Creates the instance of the TriggerAdornerControl
        /// </summary>
        public TriggerAdornerControl() : base()
        {
            // Builds the element from its XAML definition. Without this call, nothing declared in
            // the markup is applied.
            this.InitializeComponent();
        }
        #endregion // end of [ Construction ]
    }
}

namespace FlowGrid.View
{
    /// <summary>
    /// The chart's stream and chart type (ChartPropertiesViewModel), opened by FlowProductVM.Properties.
    /// </summary>
    public partial class ChartPropertiesWindow
    {
        public ChartPropertiesWindow()
        {
            InitializeComponent();
        }
    }
}

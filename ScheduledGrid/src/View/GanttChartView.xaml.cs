/*
 * Holds the chart control m_chartCtrl and keeps it supplied with the view model stored in
 * DataContext. Setting ViewModel stores the model as DataContext and then passes it on to the
 * chart. ViewModel and OwnerCollection both read the model back from DataContext and return null
 * if DataContext holds another type.
 */
namespace ScheduledGrid.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for GanttChartView.xaml
    /// </summary>
    public partial class GanttChartView : UserControl
    {
        public Model.ScheduledGridViewModel ViewModel
        {
            get
            {
                return this.DataContext as Model.ScheduledGridViewModel;
            }
            set
            {
                SetViewModel(value);
            }
        }

        public Model.ScheduledGridViewModel OwnerCollection
        {
            get
            {
                return this.DataContext as Model.ScheduledGridViewModel;
            }
        }

        /// <summary>
        /// This is the control itself
        /// </summary>
        public GanttWFChartView ChartCtrl
        {
            get
            {
                return this.m_chartCtrl;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public GanttChartView()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(GanttChartView_Loaded);
        }

        private void GanttChartView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// DataContext must be set first, because UpdateWFControl reads the model back through the
        /// ViewModel getter.
        /// </summary>
        protected void SetViewModel(Model.ScheduledGridViewModel viewModel)
        {
            this.DataContext = viewModel;
            UpdateWFControl();
        }

        protected void UpdateWFControl()
        {
            // Only SetViewModel calls this, so assigning DataContext directly leaves the chart's
            // model unchanged.
            m_chartCtrl.ViewModel = ViewModel;
        }
    }
}

using System;

using System.Windows;
using System.Windows.Controls;

using SimManager.WindowsForms;
using SimManager.ViewModel;

namespace SimManager.View
{
	/// <summary>
	/// Interaction logic for BatchRunView.xaml
	/// </summary>
	public partial class BatchRunView : System.Windows.Controls.UserControl
	{
		public BatchRunView()
		{
			InitializeComponent();

			// maintain a reference to the chart
			this.DataContextChanged += new DependencyPropertyChangedEventHandler(BatchRunView_DataContextChanged);
			this.Loaded += new RoutedEventHandler( BatchRunView_Loaded );
			this.Dispatcher.ShutdownStarted += delegate { BatchRunView_Unloaded( this, null ); };
		}

		void BatchRunView_Loaded( object sender, RoutedEventArgs e )
		{
			SimManager.ViewModel.BatchRunViewModel _vm = this.DataContext as SimManager.ViewModel.BatchRunViewModel;

			if( _vm != null )
			{
				// Loaded can fire more than once if the view is re-parented, so BatchViewLoaded
				// may be called repeatedly. A null or foreign data context skips the call.
				_vm.ViewModelMain.BatchViewLoaded();
			}
		}

		void BatchRunView_Unloaded( object sender, RoutedEventArgs e )
		{
			try
			{
				// The host is disposed when the dispatcher shuts down, so a view unloaded and
				// reloaded keeps a live chart host.
				if( wfhChart != null ) { wfhChart.Dispose(); }
			}
			catch( Exception ex )
			{
				MessageBox.Show( ex.Message );
			}
		}

		private void BatchRunView_DataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
		{
			//	if the data context is null, we're done
			BatchRunViewModel _vm = this.DataContext as BatchRunViewModel;
			if( _vm == null)
			{
				return;
			}
			// The chart is only handed over when the data context changes, so a view model set
			// before InitializeComponent would miss it; here the constructor wires this after
			// InitializeComponent.
			GraphRunningEfficiency _chart = _chartUC.Chart;
			//	if we got a non-null view model and a non-null chart, hand the chart to the view model
			if( _vm != null && _chart != null)
			{
				_vm.RunningEfficiencyChart = _chart;
			}
		} ///	end	BatchRunView_DataContextChanged()
	} ///	end	partial class BatchRunView
} ///	end	namespace SimManager.View

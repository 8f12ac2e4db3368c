/*
 * On load, the window tells its view model the view is ready, records the main window's native
 * handle in the user registry, and hands the workspace content control to the view model; the
 * unload handler does nothing, and a separate method writes a fixed list of files into a zip
 * archive.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using SimManager.ViewModel;

using ZipLib;

namespace SimManager.View
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		public MainViewModel ViewModel
		{
			// Null whenever the DataContext is missing or is not a MainViewModel, so each caller
			// checks before use.
			get { return this.DataContext as MainViewModel; }
		}

		public MainWindow()
		{
			InitializeComponent();

			this.Loaded += new RoutedEventHandler( MainWindow_Loaded );
			this.Unloaded += new RoutedEventHandler( MainWindow_Unloaded );
		}

		void MainWindow_Loaded( object sender, RoutedEventArgs e )
		{
			if( ViewModel != null )
			{
				ViewModel.ViewLoaded();
			}

			WriteWindowHandleOutForGUI();

			if( ViewModel != null )
			{
				ViewModel.ViewWorkspace = viewWorkspace;  // content control
			}
		} ///	end	MainWindow_Loaded()

		protected void TestZipping()
		{
			string _archivepath = "";
			ArchiveWriter _writer = new ZipLib.ArchiveWriter();
			try
			{
				_archivepath = System.IO.Path.GetTempFileName();
				// GetTempFileName creates an empty file, so it is deleted to leave only a unique
				// path for the writer.
				Utils.DeleteFile( _archivepath );

				_writer.Open( _archivepath, 6 );

				// hardcoded test
				List<string> lstrFiles = new List<string>();
				lstrFiles.Add( @"C:\Test\Refinery\Merge\ZipTest\TAR6F0F.jrf" );
				lstrFiles.Add( @"C:\Test\Refinery\Merge\ZipTest\2012 11 28 3xLTG 40% RAM 05 20LimitedCycles.jrf" );

				int i = 1;
				foreach( string _strFile in lstrFiles )
				{
					if( !System.IO.File.Exists( _strFile ) )
					{
						// skip files that don't exist
						continue;
					}
					// The counter advances only for files that exist, so if the first file is
					// missing the second becomes "… 1.jrf".
					var _arcname = string.Format( "{0} {1}.jrf", System.IO.Path.GetFileNameWithoutExtension( _strFile ), i++.ToString() );
					_writer.Add( _strFile, _arcname );
				}

				_writer.Close();
			}
			catch( Exception ex )
			{
				MessageBox.Show( ex.Message + ex.StackTrace );
			}
		} ///	end	TestZipping()

		protected void WriteWindowHandleOutForGUI()
		{
			try
			{
				// The handle is read from the application's main window, not necessarily from this
				// instance.
				var _handle = new WindowInteropHelper( System.Windows.Application.Current.MainWindow ).Handle;

				// for the GUI
				if( MainViewModel.LocalUserRegistry != null )
				{
					// Nothing is written when the registry is null.
					MainViewModel.LocalUserRegistry.SetValue( "WindowHandle", _handle.ToString() );
				}
			}
			catch( Exception exc )
			{
				// Failures are only traced, so loading carries on to the workspace assignment.
				System.Diagnostics.Trace.WriteLine( exc.Message + exc.StackTrace );
			}
		} ///	end	WriteWindowHandleOutForGUI()

		void MainWindow_Unloaded( object sender, RoutedEventArgs e )
		{
		} ///	end	MainWindow_Unloaded()
	} ///	end	partial class MainWindow
} ///	end	namespace SimManager.View

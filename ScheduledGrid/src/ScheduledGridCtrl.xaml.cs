/*
 * Hosts a WPF grid view and a Gantt chart view of scheduled activities as a control inside an MFC
 * host, through the IView and ICommandTarget interfaces. The static InitializeExternalSiting sets
 * up state shared by every instance: the app family code, the folder and registry names, the
 * registry accessor and a trace log file. Call it before SetData. SetData then builds a
 * ScheduledGridViewModel from XML, subscribes to its events and hands it to both views. Edits in
 * that model go out to the host as GridUpdatedEvent, with the activity serialised to XML. Requests
 * that need the host go out through GridRequestEvent, whose args the handler fills in before the
 * call returns. MFC edit commands are forwarded to the grid view, and nearly every public entry
 * point catches exceptions, writes them to Trace and shows them in a message box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms.Integration;

using Utility;

using ScheduledGrid.Model;
using ScheduledGrid.View;
using System.Threading;
using System.Globalization;

using Microsoft.VisualC.MFC;

namespace ScheduledGrid
{
    /// <summary>
    /// Interaction logic for ScheduledGridCtrl.xaml
    /// </summary>
    public partial class ScheduledGridCtrl : UserControl, Microsoft.VisualC.MFC.IView, Microsoft.VisualC.MFC.ICommandTarget
    {
        #region MFC Interface groundwork

        /// <summary>
        /// Initialize(ICommandSource) registers handlers under these values, so each must equal the
        /// ID the host's command source sends for that command, or the handler is never reached.
        /// </summary>
        public const uint ID_EDIT_COPY = 57634;
        public const uint ID_EDIT_CUT = 57635;
        public const uint ID_EDIT_PASTE = 57637;
        public const uint ID_EDIT_CLEAR = 57632;
        public const uint ID_NEXT_PANE = 57680;
        public const uint ID_PREV_PANE = 57681;
        public const uint ID_EDIT_UNDO = 57643;
        public const uint ID_EDIT_REDO = 57644;
        public const uint ID_EDIT_SELECT_ALL = 57642;
        public const uint ID_EDIT_SEARCH = 32937;

		#endregion


		///////////////////////////////////////////////////////////////////////
		#region Protected Fields
		protected static bool s_bSensitivityManagerMode = false;

        // Local user registry access object
        protected static RegistryAccess s_LocalUserRegistry = null;

        /// <summary>
        /// eUnknown means InitializeExternalSiting has not yet stored a family code; that method
        /// sets up the trace log only while the code is still eUnknown.
        /// </summary>
        protected static AppFamilyIDCodes s_appFamilyCode = AppFamilyIDCodes.eUnknown;

        /// <summary>
        /// These static strings are shared by every control in the process and stay empty until
        /// InitializeExternalSiting succeeds. CreateRegistryAccessors refuses to run while the
        /// registry name is still empty.
        /// </summary>
        protected static string s_strUserStorageFolderForHostingApp = "";
        protected static string s_strCompanyNameForRegistryPath = "";
        protected static string s_strUserRegistryForHostingAppName = "";
        protected static string s_strHostingAppDisplayName = "";
        protected static string s_strExternalSitedDocPath = "";

        /// <summary>
        /// Null until SetData or CreateScheduledGridViewModelForExternalLoad runs.
        /// SetSelectedActivity, GetSelectedActivity, GetSelectedElement and SetStaggerAlignUpdate
        /// check it for null, but the chart selection handler and OnGridUpdated use it directly, so
        /// they assume data has been loaded.
        /// </summary>
        private ScheduledGridViewModel m_gridViewModel = null;

        /// <summary>
        /// Handed to the grid's search in OnEditSearch; it stays IntPtr.Zero until SetWin32Hwnd or
        /// the Win32Hwnd setter is called.
        /// </summary>
        protected IntPtr m_hwndWin32 = IntPtr.Zero;
        /// <summary>
        /// Starts as a fresh Guid so the first change an activity reports cannot match it. The
        /// ListChanged handler then stores the guid of each change it forwards, so later
        /// notifications carrying the same guid are not forwarded again.
        /// </summary>
        protected Guid m_guidLastChange = Guid.NewGuid();

        /// <summary>
        /// Created on first read of RootViewModelProp and kept for the life of the control.
        /// </summary>
        private RootViewModel _rootViewModel;

        /// <summary>
        /// Set by Initialize(ICommandSource); until then PostCommandToCommandSource does nothing.
        /// </summary>
        private Microsoft.VisualC.MFC.ICommandSource m_cmdSource;

        #endregion



		/// <summary>
		/// Lazily builds the RootViewModel with this control as its owner. Every later call returns
		/// that same instance, which is what lets code and XAML bindings share one view state.
		/// </summary>
		public RootViewModel RootViewModelProp
        {
            get
            {
                if (null == this._rootViewModel)
                    this._rootViewModel = new RootViewModel(this);

                return (this._rootViewModel);
            }
        }


		/// <summary>
		/// Reads and writes the same field as SetWin32Hwnd.
		/// </summary>
		public IntPtr Win32Hwnd
        {
            set { m_hwndWin32 = value; }
            get { return m_hwndWin32; }
        }

		#region Static Properties

        /// <summary>
        /// Null until CreateRegistryAccessors succeeds, which is why SetData and
        /// SetStaggerAlignUpdate test it before reading the debug flag.
        /// </summary>
        public static RegistryAccess LocalUserRegistry
        { get { return s_LocalUserRegistry; } }

        public static string ProductName
        { get { return "Scheduled Activity Grid"; } }

        public static AppFamilyIDCodes AppFamilyCode
        { get { return s_appFamilyCode; } }

        /// <summary>
        /// Static, so switching the mode changes it for every control in the process, not just one
        /// instance.
        /// </summary>
        public static bool SensitivityManagerMode
        {
            get { return s_bSensitivityManagerMode; }
            set { s_bSensitivityManagerMode = value; }
        }

        /// <summary>
        /// Always the negation of SensitivityManagerMode, so exactly one of the two modes is in
        /// effect at a time.
        /// </summary>
        public static bool SyvenorTaroMode
        { get { return (!s_bSensitivityManagerMode); } }

        /// <summary>
        /// Collapsed rather than Hidden, so an element bound to this takes no layout space when the
        /// mode is off.
        /// </summary>
        public static Visibility VisibleOnlyForSensitivityManagerMode
        {
            get
            {
                if (!s_bSensitivityManagerMode)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        public static Visibility VisibleOnlyForSyvenorTaroMode
        {
            get
            {
                if (SyvenorTaroMode)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// IsTrail and IsSyvenor are complements: a family code still at eUnknown counts as
        /// IsSyvenor.
        /// </summary>
        public static bool IsTrail
        { get { return (AppFamilyIDCodes.eTrail == AppFamilyCode); } }

        public static bool IsSyvenor
        { get { return (AppFamilyIDCodes.eTrail != AppFamilyCode); } }

		public static string UserStorageFolderForHostingApp
        { get { return s_strUserStorageFolderForHostingApp; } }

        public static string UserRegistryForHostingAppName
        { get { return s_strUserRegistryForHostingAppName; } }

		public static string CompanyNameForRegistryPath
        { get { return s_strCompanyNameForRegistryPath; } }

		/// <summary>
		/// Usually equal to the registry name; InitializeExternalSiting gives them different values
		/// for one storage folder.
		/// </summary>
		protected static string HostingAppDisplayName
        { get { return s_strHostingAppDisplayName; } }

		public static string ExternalSitedDocPath
        { get { return s_strExternalSitedDocPath; } }


		

		#endregion  // Static Properties


		

		#region Public Events

		/// <summary>
		/// GridUpdatedEvent is raised by OnGridUpdated when the model changes. GridRequestEvent
		/// carries requests that the handler answers by writing into the args before it returns.
		/// SelectedActivityChanged fires when the model's active record changes.
		/// </summary>
		public event GridUpdatedEventHandler GridUpdatedEvent;
        public event GridRequestEventHandler GridRequestEvent;
        public event SelectedActivityChangedEventHandler SelectedActivityChanged;

		#endregion  // Public Events




		#region Public Properties

		public ScheduledGridViewModel GridViewModel { get { return m_gridViewModel; } }

		#endregion  // Public Properties


		#region Constructors
		/// <summary>
		/// The culture is set on the calling thread, so it also governs formatting in any other
		/// code on the UI thread. With every group separator empty, a number such as 1234567.5
		/// formatted with N2 comes out as "1234567.50" instead of grouped in thousands. A culture
		/// created with new CultureInfo is writable, which is why its NumberFormat can be changed
		/// after it is assigned.
		/// </summary>
		public ScheduledGridCtrl()
        {
            // Use "" currency group seperator to remove thousands groupings and to render currency numbers in 'US format'
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");
            Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.CurrencyGroupSeparator = "";
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberGroupSeparator = "";
            Thread.CurrentThread.CurrentCulture.NumberFormat.PercentGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.PercentGroupSeparator = "";

            // Builds the XAML children, including m_viewGrid and m_viewGanttChart, which
            // Initialize and almost every later member use; it must run before Initialize.
            InitializeComponent();

            Initialize();

            // Unloading tears down the WinForms chart host and the chart subscription made in
            // Initialize.
            Unloaded += ScheduledGridCtrl_Unloaded;

        }  // end Constructor ------------------------------------------------

        /// <summary>
        /// Runs once from the constructor. It binds the control to the shared RootViewModel and
        /// listens for activity picks in the Gantt chart. A failure here is shown to the user, and
        /// the control is still constructed.
        /// </summary>
        protected void Initialize()
        {
            try
            {
                // The toolbar binds to the same RootViewModel that RootViewModelProp hands out, so
                // view changes made in code reach the bound toolbar.
                DataContext = RootViewModelProp;

                // The chart control may not exist; when it is null, picks in the chart are never
                // routed to the grid.
                if (m_viewGanttChart.ChartCtrl != null)
                    m_viewGanttChart.ChartCtrl.ScheduledActivitySelected += new GanttWFChartView.ScheduledActivitySelectedEventHandler(GanttChartCtrl_ScheduledActivitySelected);
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end Initialize() -----------------------------------------------


        /// <summary>
        /// Disposes the WinForms host before removing the chart handler. Removing through a new
        /// delegate still detaches the handler added in Initialize, because delegate removal
        /// matches on target and method.
        /// </summary>
        private void ScheduledGridCtrl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_viewGanttChart.m_winFormsHost != null)
                {
                    // Open question why in this host it is necessary to dispose
                    //  This leaves reference alive too long (after Unloaded event!).
                    //      As a result when user removes use control reference,
                    //      winform chart never goes away.
                    m_viewGanttChart.m_winFormsHost.Dispose();
                }

                if (m_viewGanttChart.ChartCtrl != null)
                    m_viewGanttChart.ChartCtrl.ScheduledActivitySelected -= new GanttWFChartView.ScheduledActivitySelectedEventHandler(GanttChartCtrl_ScheduledActivitySelected);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}
        }  // end ScheduledGridCtrl_Unloaded() ------------------------------

        /// <summary>
        /// When the user picks an activity in the Gantt chart, that activity becomes the model's
        /// active record, the grid view is selected, and the host is told of the view change.
        /// OnGridUpdated is given a null activity, so it sends the view type as the tag. Switching
        /// to eGrid therefore sends tag 0 with action eViewChange.
        /// </summary>
        protected void GanttChartCtrl_ScheduledActivitySelected(object sender, GanttWFChartView.ScheduledActivitySelectedEventArgs e)
        {
            try
            {
                m_gridViewModel.ActiveRecord = e.SelectedActivity;

                RootViewModelProp.ViewType = ViewType.eGrid;

                OnGridUpdated(GridUpdatedEventArgs.ActionType.eViewChange, null, false);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end GanttChartCtrl_ScheduledActivitySelected() ----------------
		#endregion  // Constructors


		/// <summary>
		/// The handle is later passed to the grid's search command.
		/// </summary>
		public void SetWin32Hwnd(IntPtr hwndWin32)
        {
            m_hwndWin32 = hwndWin32;  

        }  // end SetWin32Hwnd() --------------------------------------------

        /// <summary>
        /// A three-argument call binds to this overload rather than to the one with an optional
        /// parameter, because C# prefers a candidate with no omitted optional arguments. Either way
        /// the company name is empty, so the default is used.
        /// </summary>
        public static void InitializeExternalSiting(string strExternalDocPath, int nAppFamily, string strUserStorageFolderForHostingApp)
        {
            InitializeExternalSiting(strExternalDocPath, nAppFamily, strUserStorageFolderForHostingApp, "");

        }  // InitializeExternalSiting() -------------------------------------

        /// <summary>
        /// Stores the family code, the document path and the storage folder, then chooses the
        /// registry and display names from the folder name. It builds the registry accessor and, on
        /// the first call only, starts a trace log. Everything stored before a failing step stays
        /// stored. An unrecognised folder throws, which skips the registry accessor and the log,
        /// and the error is shown in a message box.
        /// </summary>
        public static void InitializeExternalSiting(string strExternalDocPath, int nAppFamily, string strUserStorageFolderForHostingApp, string strCompanyNameForRegistryPath = "")
        {
            bool bInitializeTrace = false;
            
            try
            {
                // Decided before the new code is stored. Calling again with a non-zero family code
                // therefore does not reopen the log, but calling with 0 keeps the code at eUnknown
                // and reopens it each time.
                if (AppFamilyIDCodes.eUnknown == s_appFamilyCode)
                    bInitializeTrace = true;

                // The int is cast with no range check; a value without a named member, such as 42,
                // is stored as an unnamed enum value.
                s_appFamilyCode = (AppFamilyIDCodes)nAppFamily;

                s_strExternalSitedDocPath = strExternalDocPath;
                s_strUserStorageFolderForHostingApp = strUserStorageFolderForHostingApp;

                // A null, empty or whitespace-only company name counts as not given, and the
                // built-in default is used.
                if (!string.IsNullOrWhiteSpace(strCompanyNameForRegistryPath))
                { s_strCompanyNameForRegistryPath = strCompanyNameForRegistryPath; }
                else
                { s_strCompanyNameForRegistryPath = "Jalroro Technology Ltd"; }

                // Depending on specified storage folder for hosting app, set key values for all
                //  references to this folder elsewhere in app
                if (string.Compare(strUserStorageFolderForHostingApp, "SYVENORLite", true) == 0)
                {
                    // The storage folder is matched without regard to case, so "syvenor" and "SYVENOR"
                    // both choose the SYVENOR entry. The registry name and the display name usually
                    // match, but for TARO they differ.
                    s_strUserRegistryForHostingAppName = "SYVENOR Lite";
                    s_strHostingAppDisplayName = "SYVENOR Lite";
                }
                else if (string.Compare(strUserStorageFolderForHostingApp, "ACE", true) == 0)
                {
                    s_strUserRegistryForHostingAppName = "ACE";
                    s_strHostingAppDisplayName = "ACE";
                }
                else if (string.Compare(strUserStorageFolderForHostingApp, "SYVENOR", true) == 0)
                {
                    s_strUserRegistryForHostingAppName = "SYVENOR";
                    s_strHostingAppDisplayName = "SYVENOR";
                }
                else if (string.Compare(strUserStorageFolderForHostingApp, "TAROLITE", true) == 0)
                {
                    s_strUserRegistryForHostingAppName = "TARO LITE";
                    s_strHostingAppDisplayName = "TARO LITE";
                }
                else if (string.Compare(strUserStorageFolderForHostingApp, "TARO", true) == 0)
                {
                    s_strUserRegistryForHostingAppName = "TARO (Refinery & Petro Chem)";
                    s_strHostingAppDisplayName = "TARO";
                }
                else if (string.Compare(strUserStorageFolderForHostingApp, "TRAIL", true) == 0)
                {
                    s_strUserRegistryForHostingAppName = "TRAIL";
                    s_strHostingAppDisplayName = "TRAIL";
                }
                else
                    throw (new Exception("Unable to determine the registry folder to use for this hosting app!"));


                // Build registry accessors
                CreateRegistryAccessors();

                if (bInitializeTrace)
                {
                    // Create and hook up Trace logger
                    string strFileName = FileUtils.GetApplicationCurrentUserDataDir(true) + "ScheduledGridCtrl.log";

                    // Any earlier log is removed; if the delete fails, the failure is ignored and
                    // the CreateNew below then fails as well.
                    if (System.IO.File.Exists(strFileName))
                    {
                        try{System.IO.File.Delete(strFileName);}
                        catch(Exception){}
                    }
                
                    // Those old log files could be read-only. Recreate it ignoring any exceptions and keep appending to the file
                    System.IO.FileStream fs = null;
                    try
                    {
                        // CreateNew throws if the file already exists. When the delete above
                        // failed, fs stays null and no log listener is added.
                        fs = new System.IO.FileStream(strFileName, System.IO.FileMode.CreateNew);
                    }
                    catch (Exception){}
                    // Only write to file if we can gain access to it.  We will not
                    // complain here as no one cares that the log file is not writable
                    if(fs != null)
                    {
                        // The file was just created empty, so this leaves the position at 0.
                        fs.Seek(0, System.IO.SeekOrigin.End);
                        System.Diagnostics.TextWriterTraceListener traceListener = new TextWriterTraceListener(fs);
                        // Trace.Listeners is process-wide, so every Trace.WriteLine in the
                        // process, not only this control's, now goes to this file. AutoFlush
                        // writes each line to disk as it is traced.
                        Trace.Listeners.Add(traceListener);
                        Trace.AutoFlush = true;
                    }
                }

            }
            catch(Exception ex)
            {
                // Only a message box here, since the trace listener may not exist when setup
                // fails.
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }   
        }  // end InitializeExternalSiting() ---------------------------------

        /// <summary>
        /// Builds the per-user registry accessor from the company and hosting-app names chosen by
        /// InitializeExternalSiting. If those names are not set, it reports an error and leaves
        /// LocalUserRegistry as it was.
        /// </summary>
        protected static void CreateRegistryAccessors()
        {
            try
            {
                if(string.IsNullOrEmpty(s_strUserRegistryForHostingAppName))
                    throw(new Exception("Unable to create registry accessors as InitalizeExternalSiting has not been called."));

                s_LocalUserRegistry = new RegistryAccess(false, s_strCompanyNameForRegistryPath, s_strUserRegistryForHostingAppName, true);
            }
            catch(Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }

        }  // end CreateRegistryAccessors() ---------------------------------

        /// <summary>
        /// An alternative to SetData for callers that fill the model themselves. Only ListChanged
        /// is subscribed here. AddingNew, ScheduledActivityDeleted and PropertyChanged are not, so
        /// adds, deletes and active-row changes are not reported to the host on this path. The
        /// caller must call PerformPostDataLoadInitialization afterwards to give the model to the
        /// views.
        /// </summary>
        public ScheduledGridViewModel CreateScheduledGridViewModelForExternalLoad()
        {
            m_gridViewModel = new ScheduledGridViewModel(this);
            m_gridViewModel.ListChanged += new ListChangedEventHandler(m_viewModel_ListChanged);
			m_gridViewModel.LoadingDataForSMBase = true;

            return m_gridViewModel; 

        }  // end CreateScheduledGridViewModelForExternalLoad() -------------

        /// <summary>
        /// Replaces the model with one parsed from strXML and the user customisations, subscribes
        /// to its events and gives it to both views. It then selects the activity whose tag is
        /// tagSelectFM, and finally sets the view from nViewType, for example 1 gives
        /// eGanttChartCtrl. Any exception is traced and shown, and the control keeps whatever state
        /// it had reached.
        /// </summary>
        public void SetData(int nViewType, string strXML, int tagSelectFM, string strUserCustomizationsXML )
        {
			try
			{
                // Setting the registry value DebugDumpXMLDataToDisk to 1 writes the incoming XML
                // to disk.
                if (LocalUserRegistry != null && 1 == (int)LocalUserRegistry.GetValue("DebugDumpXMLDataToDisk", 0))
                {
                    string strTempFileName = "c:\\SchedGrid.xml";   // Debug only
                    if (File.Exists(strTempFileName))
                        File.Delete(strTempFileName);
                    using (StreamWriter sw = File.CreateText(strTempFileName))
                    {
                        sw.WriteLine(strXML);
                    }
                }

				// A new model is created on every call, and the handlers below are attached to
				// that new instance.
				m_gridViewModel = new ScheduledGridViewModel(this, strXML, strUserCustomizationsXML);
                m_gridViewModel.AddingNew += new AddingNewEventHandler(m_viewModel_AddingNew);
                m_gridViewModel.ListChanged += new ListChangedEventHandler(m_viewModel_ListChanged);
                m_gridViewModel.ScheduledActivityDeleted += new ScheduledGridViewModel.ScheduledActivityDeletedEventHandler(m_viewModel_ScheduledActivityDeleted);
                m_gridViewModel.PropertyChanged += GridViewModel_PropertyChanged;

                // Runs after the event subscriptions, so the views receive a model already wired
                // to this control. The tag is selected only after that hand-off.
                PerformPostDataLoadInitialization();

                // If a task is active, then make sure it is displayed
                if (0 != tagSelectFM)
                { m_gridViewModel.SelectScheduledActivityInGrid(tagSelectFM); };

                // The int from the host is cast straight to ViewType; 0 selects the grid and 1 the
                // Gantt chart.
                RootViewModelProp.ViewType = (ViewType)nViewType;
            }
			catch(Exception ex)
			{
                Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end SetData() -------------------------------------------------
        /// <summary>
        /// Any model property change makes the shared RootViewModel re-evaluate its command states,
        /// for example after an edit. Only a change to ActiveRecord goes on to the host, and only
        /// when someone is subscribed.
        /// </summary>
        private void GridViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RootViewModelProp?.EvaluateCommandStates();

            // A new active row is reported to the host with the tags of the activity and its element.
            if ("ActiveRecord" == e.PropertyName && null != SelectedActivityChanged)
                SelectedActivityChanged(this, new SelectedActivityChangedEventArgs(GetSelectedActivity(), GetSelectedElement()));
        }
        /// <summary>
        /// Public so that the CreateScheduledGridViewModelForExternalLoad path can finish the same
        /// way SetData does. It lets the model complete its own set-up, then gives it to the grid
        /// and Gantt chart views.
        /// </summary>
        public void PerformPostDataLoadInitialization()
        {
            m_gridViewModel.PerformPostDataLoadInitialization();

            // This handoff occurs after the view model has been completely constructed
            m_viewGrid.ViewModel = m_gridViewModel;
            m_viewGanttChart.ViewModel = m_gridViewModel;

        }  // end PerformPostDataLoadInitialization() -----------------------

        /// <summary>
        /// Only reloads the grid view's saved customisations; the model and the Gantt chart are
        /// left as they are.
        /// </summary>
        public void PerformPostSMSensitvititySpecificDataLoadInitialization()
        {
            // PostSMSensitvititySpecificInitialization 
            // This should be called _after_ loading changing a sensitivity cases and there exists a
            //    new sensitivity dependent usercustomizationsxml from the database
            //    and soft data that is not loaded either as a result of a change 
            //    view or some other method.

			// When we enter here, the m_gridViewModel is already initialized
            m_viewGrid.LoadUserCustomizations();
        }

        /// <summary>
        /// Passes stagger and alignment results in XML to the current model. The XML is dumped to
        /// disk under the same registry switch as SetData. Calling it before any data is loaded
        /// throws, and the message is shown to the user.
        /// </summary>
        public void SetStaggerAlignUpdate(string strXML)
        {
			try
			{
                if (LocalUserRegistry != null && 1 == (int)LocalUserRegistry.GetValue("DebugDumpXMLDataToDisk", 0))
                {
                    string strTempFileName = "c:\\StaggerAlignUpdate.xml";   // Debug only
                    if (File.Exists(strTempFileName))
                        File.Delete(strTempFileName);
                    using (StreamWriter sw = File.CreateText(strTempFileName))
                    {
                        sw.WriteLine(strXML);
                    }
                }

                if(null != m_gridViewModel)
                    m_gridViewModel.SetStaggerAlignUpdate(strXML);
                else
                    throw new Exception("You must call SetData before you make a call to SetStaggerAlignUpdate.");
            }
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end SetStaggerAlignUpdate() -----------------------------------

        /// <summary>
        /// Forwards activation to the grid view only; the Gantt chart view is not told. The IView
        /// OnActivateView(bool) further down is a separate method and does nothing.
        /// </summary>
        public void OnActivateView()
        {
            try
            {
                m_viewGrid.OnActivateView();
            }
            catch (Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end OnActivateView() ------------------------------------------

        public void OnDeactivateView()
        {
            try
            {
                m_viewGrid.OnDeactivateView();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }

        }  // end OnDeactivateView() ----------------------------------------

        /// <summary>
        /// A tag of 0 is ignored, matching the 0 that GetSelectedActivity returns when no row is
        /// active. Before data is loaded the call does nothing.
        /// </summary>
        public void SetSelectedActivity(int tagSelectFM)
        {
			try
			{
                if (null != m_gridViewModel && 0 != tagSelectFM)
                    m_gridViewModel.SelectScheduledActivityInGrid(tagSelectFM);
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end SetSelectedActivity() -------------------------------------

        /// <summary>
        /// Returns 0 when no model is loaded or no row is active, so 0 reads as "no selection".
        /// </summary>
        public int GetSelectedActivity()
        {
            int tagFM = 0;
			try
			{
                if (null != m_gridViewModel && null != m_gridViewModel.ActiveRecord)
                    tagFM = m_gridViewModel.ActiveRecord.Tag;
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

            return tagFM;
        }

        /// <summary>
        /// Returns the element tag of the active row, or 0 under the same conditions as
        /// GetSelectedActivity.
        /// </summary>
        public int GetSelectedElement()
        {
            int tagElement = 0;
            try
            {
                if (null != m_gridViewModel && null != m_gridViewModel.ActiveRecord)
                    tagElement = m_gridViewModel.ActiveRecord.ElementTag;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }

            return tagElement;
        }  // end GetSelectedElement() ---------------------------------------


        /// <summary>
        /// Turns row edits into eUpdating notifications to the host. Only ItemChanged events count,
        /// and none while the model suppresses GUI updates.
        /// </summary>
        private void m_viewModel_ListChanged(object sender, ListChangedEventArgs e)
        {
			try
			{
                if (ListChangedType.ItemChanged == e.ListChangedType && 
				    false == m_gridViewModel.SuppressGUIUpdates)
				{
					// NewIndex is the position of the changed row in the model's list.
					ScheduledActivity scheduledActivity = m_gridViewModel[e.NewIndex];
					if (null != scheduledActivity)
					{
						// One edit can raise several ItemChanged notifications that carry the same
						// LastChangeGuid. For example, if guid G arrives three times, the first
						// notification is sent to the host and stores G, and the other two are
						// skipped.
						if (false == scheduledActivity.LastChangeGuid.Equals(m_guidLastChange))
						{
                            // A Trail-only column (Delay, Stoppage...) has no descriptor in this list of ScheduledActivity.
                                                        bool bRequiresStaggerAlignEvaluation 
                                = ScheduledActivity.FieldUpdateForcesStaggerAlignEvaluation(e.PropertyDescriptor?.Name);
                            // The name of the changed property decides whether the host must
                            // re-run stagger and alignment checks. A change with no
                            // PropertyDescriptor passes null.
                            OnGridUpdated(GridUpdatedEventArgs.ActionType.eUpdating, scheduledActivity, bRequiresStaggerAlignEvaluation);
							m_guidLastChange = scheduledActivity.LastChangeGuid;
						}
					}
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end m_viewModel_ListChanged() --------------------------------
        

        /// <summary>
        /// Supplies the new row object that the list asks for when a row is added, and announces it
        /// to the host as eAdding. OnGridUpdated then replaces the row's tag with the one the host
        /// returns. If no activity is created, NewObject is left unset and the host is not told.
        /// </summary>
        private void m_viewModel_AddingNew(object sender, AddingNewEventArgs e)
        {
			try
			{
                ScheduledActivity scheduledActivity = ScheduledActivity.CreateScheduledActivity(m_gridViewModel, true);
                if (null != scheduledActivity)
                {
                    e.NewObject = scheduledActivity;

					OnGridUpdated(GridUpdatedEventArgs.ActionType.eAdding, scheduledActivity, false);
                }
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end m_viewModel_AddingNew() -----------------------------------

        /// <summary>
        /// Every delete is sent to the host with stagger and alignment evaluation required.
        /// </summary>
        private void m_viewModel_ScheduledActivityDeleted(object sender, ScheduledGridViewModel.ScheduledActivityDeletedEventArgs e)
        {
            ScheduledActivity deletedScheduledActivity = null;
            try
            {
                deletedScheduledActivity = e.DeletedScheduledActivity;
                if (null != deletedScheduledActivity)
                {
                    OnGridUpdated(GridUpdatedEventArgs.ActionType.eDeleting, deletedScheduledActivity, true);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }

        } // end m_viewModel_ScheduledActivityDeleted ----------------------

        /// <summary>
        /// Does nothing when no one handles GridUpdatedEvent; even the XML is not built then. The
        /// activity is serialised first, and stagger/align errors are cleared before the host is
        /// called. The tag sent is the activity's tag, the view type for a view change without an
        /// activity, or 0 otherwise. After the host returns, an added activity takes the tag the
        /// host wrote back. If evaluation was required, every activity in the grid refreshes its
        /// aligned/staggered state from what the host has now done.
        /// </summary>
        public void OnGridUpdated(GridUpdatedEventArgs.ActionType actionType, ScheduledActivity activity, bool bRequiresStaggerAlignEvaluation)
        {
            string strXML = "";
            int nTag = 0;

			try
			{
				if (null != GridUpdatedEvent)
				{
                    if (null != activity)
                        strXML = m_gridViewModel.SaveToXML(activity);

                    if (bRequiresStaggerAlignEvaluation)
                        m_gridViewModel.ClearStaggerAlignErrors();

                    if (null != activity)
                        nTag = activity.Tag;
                    else if (GridUpdatedEventArgs.ActionType.eViewChange == actionType)
                        nTag = (int)RootViewModelProp.ViewType;

                    GridUpdatedEventArgs e = new GridUpdatedEventArgs(actionType, nTag, bRequiresStaggerAlignEvaluation, strXML);
					GridUpdatedEvent(this, e);

					// If we are adding new, we have to update the revision number
					// to be the same as returned from the server, or we get versioning errors
                    if (GridUpdatedEventArgs.ActionType.eAdding == actionType)
						activity.Tag = e.Tag;

                    if (bRequiresStaggerAlignEvaluation)
					{
						foreach (ScheduledActivity scheduledActivityInGrid in m_gridViewModel)
							scheduledActivityInGrid.RefreshIsAlignedStaggeredState();
					}
				}
            }
        	catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end OnGridUpdated() -------------------------------------------


        /// <summary>
        /// Asks the host to add an activity under the given element. The request name is the string
        /// the host's handler matches on, and no reply is read back.
        /// </summary>
        public void AddActivity(int tagElement)
        {
            GridRequestEventArgs e = null;

			try
			{
				if (null != GridRequestEvent)
				{
                    string strRequest = "AddActivity";
                    e = new GridRequestEventArgs(strRequest, tagElement, "");

					GridRequestEvent(this, e);
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end AddActivity() ---------------------------------------------

        /// <summary>
        /// Asks the host to add an element under the given subsystem, in the same way as
        /// AddActivity.
        /// </summary>
        public void AddElement(int tagSubsystem)
        {
            GridRequestEventArgs e = null;

			try
			{
				if (null != GridRequestEvent)
				{
                    string strRequest = "AddElement";
                    e = new GridRequestEventArgs(strRequest, tagSubsystem, "");
					GridRequestEvent(this, e);
			}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end AddElement() -----------------------------------------------

        /// <summary>
        /// Sends the tags as comma-separated text in Info, with tag 0. For example, [12, 7, 30]
        /// becomes "12,7,30" and an empty list becomes "". A null list throws inside the loop, and
        /// the error is shown to the user.
        /// </summary>
        public void SetSelection(List<int> listTags)
        {
            GridRequestEventArgs e = null;
            StringBuilder sbTags = new StringBuilder();
            string strRequest = "";

			try
			{
				if (null != GridRequestEvent)
				{
                    foreach(int nTag in listTags)
                    {
                        if (0 < sbTags.Length)
                            sbTags.Append(",");
                        sbTags.Append(nTag.ToString());
                    }

                    strRequest = "SetSelection";
                    e = new GridRequestEventArgs(strRequest, 0, "");
					e.Info = sbTags.ToString();

                    GridRequestEvent(this, e);
                }
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end SetSelection() ---------------------------------------------

        /// <summary>
        /// Asks the host to show and select the given activity by its tag; a null activity raises
        /// an exception that is caught and shown.
        /// </summary>
        public void DisplaySelectScheduledActivity(ScheduledActivity activity)
        {
            GridRequestEventArgs e = null;

			try
			{
				if (null != GridRequestEvent)
				{
                    string strRequest = "DisplaySelectScheduledActivity";
                    e = new GridRequestEventArgs(strRequest, activity.Tag, "");

					GridRequestEvent(this, e);
			}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end DisplaySelectScheduledActivity() --------------------------

        /// <summary>
        /// The tab name is carried in the args' XML slot, so an empty strTab sends an empty XML
        /// field.
        /// </summary>
        public void ShowProperties(ScheduledActivity activity, string strTab = "")
        {
            GridRequestEventArgs e = null;

			try
			{
				if (null != GridRequestEvent)
				{
                    string strRequest = "ShowProperties";
                    e = new GridRequestEventArgs(strRequest, activity.Tag, strTab);

					GridRequestEvent(this, e);
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end ShowProperties() ------------------------------------------

        /// <summary>
        /// Asks the host for a new reference code, which comes back in Info, along with XML for the
        /// new item. Success means Info is non-empty. With no handler, both ref arguments are left
        /// untouched and false is returned. With a handler that sets nothing, both are overwritten
        /// with "".
        /// </summary>
        public bool CreateActivityReferenceCodeRequest(ref string strNewCode, ref string strXML)
        {
            bool bSuccess = false;
            GridRequestEventArgs e = null;

			try
			{
				if (null != GridRequestEvent)
				{
                    string strRequest = "CreateActivityReferenceCodeRequest";
                    e = new GridRequestEventArgs(strRequest, 0, "");

					GridRequestEvent(this, e);

					// On return self-sync Info (the alpha code) && XML (the data for the new one)
					strNewCode = e.Info;
					strXML = e.XML;

					bSuccess = (false == string.IsNullOrEmpty(strNewCode));
				}
			}
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }

            return bSuccess;

        }  // end CreateActivityReferenceCodeRequest() ----------------------

        /// <summary>
        /// Success is whatever the host puts in RetVal, which defaults to false. The profile tag is
        /// read from e.Tag, so a host that does not change it returns the activity's own tag in
        /// tagMaintProfile.
        /// </summary>
        public bool CreateMaintenanceProfileRequest(ScheduledActivity activity, ref int tagMaintProfile, ref string strXML)
        {
            bool bSuccess = false;
            GridRequestEventArgs e = null;

            try
            {
                if (null != GridRequestEvent)
                {
                    string strRequest = "CreateMaintenanceProfileRequest";
                    e = new GridRequestEventArgs(strRequest, activity.Tag, "");

                    GridRequestEvent(this, e);

                    // On return self-sync Tag && XML (the data for the new one)
                    tagMaintProfile = e.Tag;
                    strXML = e.XML;

                    bSuccess = e.RetVal;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }

            return bSuccess;

        }  // end CreateMaintenanceProfileRequest() ---------------------------

        
        /// <summary>
        /// The four element fields go in Param1 to Param4 as text, and the disabled flag is encoded
        /// as "1" or "0"; nothing is read back.
        /// </summary>
        public void UpdateElementRequest(int tagElement, 
                                         string strDescription, 
                                         string strCategory, 
                                         string strRoutineNumber, 
                                         bool bElementDirectlyDisabled)
        {
            GridRequestEventArgs e = null;

			try
			{
				if (null != GridRequestEvent)
				{
                    string strRequest = "UpdateElementRequest";

                    e = new GridRequestEventArgs(strRequest, tagElement, "");

                    e.Param1 = strDescription;
                    e.Param2 = strCategory;
                    e.Param3 = strRoutineNumber;
                    e.Param4 = bElementDirectlyDisabled ? "1" : "0";
                    GridRequestEvent(this, e);
                }
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end UpdateElementRequest() ------------------------------------

        /// <summary>
        /// The customisation XML goes in the XML slot with tag 0; nothing is read back.
        /// </summary>
        public void SaveUserCustomizationRequest(string strUserCustomizationsXML)
        {
            GridRequestEventArgs e = null;

            try
            {
                if (null != GridRequestEvent)
                {
					// "UserCustomization" is currently the only supported command.
                    string strRequest = "UserCustomization";
                    e = new GridRequestEventArgs(strRequest , 0, strUserCustomizationsXML);

                    GridRequestEvent(this, e);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }

        }  // end SaveUserCustomizationRequest() -----------------------------


        /// <summary>
        /// The trigger type is sent as its numeric enum value in decimal text, and the triggered
        /// item's tag as text. The result is the host's RetVal, or false when no handler is
        /// attached.
        /// </summary>
        public bool DeleteTriggerRequest(ScheduledActivity activity, TriggerItem.TriggerType triggerType, int tagTriggeredItem)
        {
            bool bSuccess = false;
            GridRequestEventArgs e = null;

			try
			{
				if (null != GridRequestEvent)
				{
                    string strRequest = "DeleteTriggerRequest";
                    e = new GridRequestEventArgs(strRequest, activity.Tag, "");

					// Finish Setting MORE data
                    e.Param1 = ((int)triggerType).ToString();
                    e.Param2 = tagTriggeredItem.ToString();

                    GridRequestEvent(this, e);

					bSuccess = e.RetVal;
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

			return bSuccess;

        }  // end DeleteTriggerRequest() ------------------------------------

        /// <summary>
        /// The host returns the XML for the new trigger in e.XML, and success in RetVal.
        /// </summary>
        public bool AddTriggerRequest(ScheduledActivity activity, ref string strXML)
        {
            bool bSuccess = false;
            GridRequestEventArgs e = null;

			try
			{
				if (null != GridRequestEvent)
				{
                    string strRequest = "AddTriggerRequest";
                    e = new GridRequestEventArgs(strRequest, activity.Tag, "");

                    GridRequestEvent(this, e);

					// On return self-sync XML (the data for the new one)
					strXML = e.XML;

					bSuccess = e.RetVal;
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

            return bSuccess;

        }  // end AddTriggerRequest() ---------------------------------------

        /// <summary>
        /// Sends the same parameters as DeleteTriggerRequest and reads back the edited trigger's
        /// XML and RetVal, as AddTriggerRequest does.
        /// </summary>
        public bool EditTriggerRequest(ScheduledActivity activity, 
                                       TriggerItem.TriggerType triggerType, 
                                       int tagTriggeredItem,
                                       ref string strXML)
        {
            bool bSuccess = false;
            GridRequestEventArgs e = null;

			try
			{
				if (null != GridRequestEvent)
				{
                    string strRequest = "EditTriggerRequest";
                    e = new GridRequestEventArgs(strRequest, activity.Tag, "");

					// Finish Setting MORE data
                    e.Param1 = ((int)triggerType).ToString();
                    e.Param2 = tagTriggeredItem.ToString();

					GridRequestEvent(this, e);

					// On return self-sync XML (the data for the new one)
					strXML = e.XML;

					bSuccess = e.RetVal;
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

            return bSuccess;

        }  // end EditTriggerRequest() --------------------------------------

        /// <summary>
        /// Shows at most one of the two views. eGanttEditCtrl and eUnknown collapse both, leaving
        /// no view visible.
        /// </summary>
        public void SetViewType(ViewType viewType)
        {
			try
			{
				m_viewGrid.Visibility = (ViewType.eGrid == viewType) ? Visibility.Visible : Visibility.Collapsed;
				m_viewGanttChart.Visibility = (ViewType.eGanttChartCtrl == viewType) ? Visibility.Visible : Visibility.Collapsed;
			}
			catch(Exception ex)
			{
                Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end SetViewType() ---------------------------------------------


        ////  Command handlers
        private void ShowGrid_Executed(object sender, ExecutedRoutedEventArgs e)
        {
			try
			{
				// The command changes the view through the shared RootViewModel rather than by
				// calling SetViewType directly.
				RootViewModelProp.ViewType = ViewType.eGrid;
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end ShowGrid_Executed() ---------------------------------------
		
		private void ShowGantt_Executed(object sender, ExecutedRoutedEventArgs e)
        {

        } // end ShowGantt_Executed() --------------------------------------

        private void ShowGanttChart_Executed(object sender, ExecutedRoutedEventArgs e)
        {
			try
			{
				// Like ShowGrid_Executed, it goes through RootViewModel, here selecting the Gantt
				// chart view.
				RootViewModelProp.ViewType = ViewType.eGanttChartCtrl;
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.Message + ex.StackTrace);
				System.Windows.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
			}

        }  // end ShowGanttChart_Executed() ---------------------------------

		#region Nested Types

        /// <summary>
        /// Carries one model change to the host. Tag is settable so that, for eAdding, the handler
        /// can replace it with the tag the host assigns; OnGridUpdated copies it back onto the
        /// activity.
        /// </summary>
        public class GridUpdatedEventArgs : EventArgs
        {
            /// <summary>
            /// The numbers are part of what the host sees; for example, eViewChange is 4.
            /// </summary>
            public enum ActionType
            {
                eNone = 0,
                eAdding = 1,
                eUpdating = 2,
                eDeleting = 3,
                eViewChange = 4,
            }

            protected ActionType m_actionType;
            protected int m_tagScheduledActivity;
            protected bool m_bRequiresAlignStaggerEvaluation;
            protected string m_strXML = "";

            public GridUpdatedEventArgs(ActionType action, int tagScheduledActivity, bool bRequiresAlignStaggerEvaluation, string strXML)
            {
                m_actionType = action;
                m_tagScheduledActivity = tagScheduledActivity;
                m_bRequiresAlignStaggerEvaluation = bRequiresAlignStaggerEvaluation;
                m_strXML = strXML;
            }

            public ActionType Action
            {
                get { return m_actionType; }
                set { m_actionType = value; }
            }

            public int Tag
            {
                get { return m_tagScheduledActivity; }
                set { m_tagScheduledActivity = value; }
            }

            public string XML
            {
                get { return m_strXML; }
                set { m_strXML = value; }
            }

            public bool RequiresAlignStaggerEvaluation
            {
                get { return m_bRequiresAlignStaggerEvaluation; }
                set { m_bRequiresAlignStaggerEvaluation = value; }
            }
        }  // end class GridUpdatedEventArgs

        /// <summary>
        /// Two-way args for GridRequestEvent. The caller fills Request, Tag, XML and Param1 to
        /// Param4. The handler may write Info, XML, Tag and RetVal before returning. Every string
        /// starts as "" and RetVal as false, so outputs the host does not set read as empty or
        /// failed.
        /// </summary>
        public class GridRequestEventArgs : EventArgs
        {
            protected string m_strRequest = "";
            protected int m_tag;
            protected string m_strXML = "";
            protected string m_strInfo = "";
            protected string m_strParam1 = "";
            protected string m_strParam2 = "";
            protected string m_strParam3 = "";
            protected string m_strParam4 = "";
            protected bool m_bRetVal;

            /// <summary>
            /// Despite the parameter name, callers also pass element and subsystem tags, or 0,
            /// here, and strings such as the tab name in strXML.
            /// </summary>
            public GridRequestEventArgs(string strRequest, int tagScheduledActivity, string strXML)
            {
                m_strRequest = strRequest;
                m_tag = tagScheduledActivity;
                m_strXML = strXML;
            }

            public string Request
            {
                get { return m_strRequest; }
                set { m_strRequest = value; }
            }

            public int Tag
            {
                get { return m_tag; }
                set { m_tag = value; }
            }

            public string XML
            {
                get { return m_strXML; }
                set { m_strXML = value; }
            }

            public string Info
            {
                get { return m_strInfo; }
                set { m_strInfo = value; }
            }

            public string Param1
            {
                get { return m_strParam1; }
                set { m_strParam1 = value; }
            }

            public string Param2
            {
                get { return m_strParam2; }
                set { m_strParam2 = value; }
            }

            public string Param3
            {
                get { return m_strParam3; }
                set { m_strParam3 = value; }
            }

            public string Param4
            {
                get { return m_strParam4; }
                set { m_strParam4 = value; }
            }

            public bool RetVal
            {
                get { return m_bRetVal; }
                set { m_bRetVal = value; }
            }
        }  // end class GridRequestEventArgs

        /// <summary>
        /// Sent to the host when another activity becomes the active row; the tags are 0 when no
        /// row is active.
        /// </summary>
        public class SelectedActivityChangedEventArgs : EventArgs
        {
            public SelectedActivityChangedEventArgs(int tagScheduledActivity, int tagElement)
            {
                Tag = tagScheduledActivity;
                ElementTag = tagElement;
            }

            /// <summary>
            /// Both values are fixed when the args are built; GridViewModel_PropertyChanged fills
            /// them from GetSelectedActivity and GetSelectedElement.
            /// </summary>
            public int Tag { get; }
            public int ElementTag { get; }
        }

        /// <summary>
        /// The event handler signatures raised by this control; each receives the control itself as
        /// sender.
        /// </summary>
        public delegate void GridRequestEventHandler(object sender, GridRequestEventArgs e);
        public delegate void SelectedActivityChangedEventHandler(object sender, SelectedActivityChangedEventArgs e);
        public delegate void GridUpdatedEventHandler(object sender, GridUpdatedEventArgs e);

        /// <summary>
        /// The numbers cross to the host: SetData casts nViewType into this enum, and OnGridUpdated
        /// sends the value as an int tag. SetViewType shows a view only for eGrid and
        /// eGanttChartCtrl.
        /// </summary>
        public enum ViewType
        {
            eUnknown = -1,
            eGrid = 0,
            eGanttChartCtrl = 1,
            eGanttEditCtrl = 2,
        }

		#endregion  // Nested Types

		#region MFC Interface Implementation Code

		/// <summary>
		/// InitializeExternalSiting casts the host's integer straight to this enum, so the numeric
		/// values are the contract with the host.
		/// </summary>
		public enum AppFamilyIDCodes     // MUST BE EXACT MATCH TO USER_APPFAMILY in HT_SUFIX.H!
        {
            eUnknown = 0,
            eTaro = 1,
            eSyvenor = 2,
            eCLIB32 = 3,
            eTrail = 4,
            eOffOp = 5,
            eOldACE = 6,
            eRefinery = 7,
            eDefence = 8,
            eOldACEPlus = 9,
            e16BitFile = 999,     // not really- used to mark converted files
        }

        //// View implementation

		// IView implementation
        public void OnActivateView(bool bActivate)
        {

        }  // end OnActivateView() ------------------------------------------

        /// <summary>
        /// Empty, so this IView notification causes no work here; OnUpdate below is empty as well.
        /// </summary>
        public void OnInitialUpdate()
        {

        }  // end OnInitialUpdate() -----------------------------------------

        public void OnUpdate()
        {

        }  // end OnUpdate() ------------------------------------------------

        //// ICommandTarget implementation
        public void Initialize(Microsoft.VisualC.MFC.ICommandSource cmdSource)
        {
            // Kept so that PostCommandToCommandSource can send commands back to the host.
            m_cmdSource = cmdSource;

            // Each ID gets a handler that runs the command on the grid view. Clear, undo, redo,
            // copy, cut and paste also get a UI handler that sets their enabled state. Next pane,
            // previous pane, search and select all get only the command handler, so the command
            // source decides their UI state.
            cmdSource.AddCommandHandler(ID_EDIT_CLEAR,
                new CommandHandler(OnEditClear));
            cmdSource.AddCommandUIHandler(ID_EDIT_CLEAR,
                new CommandUIHandler(OnUpdateEditClear));
            cmdSource.AddCommandHandler(ID_EDIT_UNDO,
                new CommandHandler(OnEditUndo));
            cmdSource.AddCommandUIHandler(ID_EDIT_UNDO,
                new CommandUIHandler(OnUpdateEditUndo));
            cmdSource.AddCommandHandler(ID_EDIT_REDO,
                new CommandHandler(OnEditRedo));
            cmdSource.AddCommandUIHandler(ID_EDIT_REDO,
                new CommandUIHandler(OnUpdateEditRedo));
            cmdSource.AddCommandHandler(ID_NEXT_PANE,
                new CommandHandler(OnNextPane));
            cmdSource.AddCommandHandler(ID_PREV_PANE,
                new CommandHandler(OnPrevPane));
            cmdSource.AddCommandHandler(ID_EDIT_COPY,
                new CommandHandler(OnEditCopy));
            cmdSource.AddCommandUIHandler(ID_EDIT_COPY,
                new CommandUIHandler(OnUpdateEditCopy));
            cmdSource.AddCommandHandler(ID_EDIT_CUT,
                new CommandHandler(OnEditCut));
            cmdSource.AddCommandUIHandler(ID_EDIT_CUT,
                new CommandUIHandler(OnUpdateEditCut));
            cmdSource.AddCommandHandler(ID_EDIT_PASTE,
                new CommandHandler(OnEditPaste));
            cmdSource.AddCommandUIHandler(ID_EDIT_PASTE,
                new CommandUIHandler(OnUpdateEditPaste));
            cmdSource.AddCommandHandler(ID_EDIT_SEARCH,
                new CommandHandler(OnEditSearch));
            cmdSource.AddCommandHandler(ID_EDIT_SELECT_ALL,
                new CommandHandler(OnEditSelectAll));
        }  // end Initilize() -----------------------------------------------

        /// <summary>
        /// Silently drops the command when Initialize(ICommandSource) has not been called yet.
        /// </summary>
        public void PostCommandToCommandSource(uint cmdID)
        {
            if (null != m_cmdSource)
            {
                m_cmdSource.PostCommand(cmdID); 
            }

        }  // end PostCommandToCommandSource() ------------------------------

		/// <summary>
		/// Every MFC command goes to the grid view, even while the Gantt chart view is the one
		/// shown.
		/// </summary>
		protected void OnEditClear(uint cmdID)
        {
            this.m_viewGrid.OnEditClear();
        }  // end OnEditClear() ---------------------------------------------

        /// <summary>
        /// The host calls this when refreshing menu and toolbar items; the grid view's answer sets
        /// whether Clear is enabled.
        /// </summary>
        protected void OnUpdateEditClear(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = this.m_viewGrid.OnUpdateEditClear();
        }  // end OnUpdateEditClear() ----------------------------------------

        protected void OnEditCopy(uint cmdID)
        {
            this.m_viewGrid.OnEditCopy();
        }  // end OnEditCopy() ----------------------------------------------

        /// <summary>
        /// Copy's enabled state comes from the grid view, like the other update handlers.
        /// </summary>
        protected void OnUpdateEditCopy(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = this.m_viewGrid.OnUpdateEditCopy();
        }  // end OnUpdateEditCopy() -----------------------------------------

        protected void OnEditCut(uint cmdID)
        {
            this.m_viewGrid.OnEditCut();
        }  // end OnEditCut() -----------------------------------------------

        protected void OnUpdateEditCut(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = this.m_viewGrid.OnUpdateEditCut();
        }  // end OnUpdateEditCut() ------------------------------------------

        protected void OnEditPaste(uint cmdID)
        {
            this.m_viewGrid.OnEditPaste();
        }  // end OnEditPaste() ----------------------------------------------

        protected void OnUpdateEditPaste(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = this.m_viewGrid.OnUpdateEditPaste();
        }  // end OnUpdateEditPaste() ----------------------------------------

        protected void OnEditSelectAll(uint cmdID)
        {
            // Select All selects all rows in the grid view.
            this.m_viewGrid.OnEditSelectAllRows();
        }  // end OnEditSelectAll() ------------------------------------------

        protected void OnEditUndo(uint cmdID)
        {
            this.m_viewGrid.OnEditUndo();
        }  // end OnEditUndo() -----------------------------------------------

        protected void OnUpdateEditUndo(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = this.m_viewGrid.OnUpdateEditUndo();
        }  // end OnUpdateEditUndo() -----------------------------------------

        protected void OnEditRedo(uint cmdID)
        {
            this.m_viewGrid.OnEditRedo();
        }  // end OnEditRedo() -----------------------------------------------

        protected void OnUpdateEditRedo(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = this.m_viewGrid.OnUpdateEditRedo();
        }  // end OnUpdateEditRedo() -----------------------------------------

        protected void OnNextPane(uint cmdID)
        {
            this.m_viewGrid.OnNextPane();
        }  // end OnNextPane() -----------------------------------------------

        protected void OnPrevPane(uint cmdID)
        {
            this.m_viewGrid.OnPrevPane();
        }  // end OnPrevPane() -----------------------------------------------

        protected void OnEditSearch(uint cmdID)
        {
            // Passes the host window handle stored by SetWin32Hwnd, which is IntPtr.Zero if it was
            // never set.
            this.m_viewGrid.OnEditSearch(this.Win32Hwnd);
        }  // end OnEditSearch() ---------------------------------------------

		#endregion  // MFC Interface Implementation

	}  // end class ScheduledGridCtrl

}  // end namespace ScheduledGrid

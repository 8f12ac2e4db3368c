#define TRACE // needed for trace logging

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Reflection;
using System.Linq;
using Microsoft.VisualC.MFC;     // To expose MFC's cmdTable message map, and other commanding functionality
using EquipmentGrid.Model;          // To expose the view model and failure mode types

namespace EquipmentGrid
{
   /// <summary>
   /// Equipment Grid User Control - exposes the grid UI and interaction
   /// </summary>
   public partial class EquipmentGridCtrl : System.Windows.Controls.UserControl, Microsoft.VisualC.MFC.IView, Microsoft.VisualC.MFC.ICommandTarget
   {
       #region Constants

       //------------- EQUIPMENT GRID CONTROL EVENT HANDLERS --------------//
       public delegate void GridUpdatedEventHandler(object sender, GridUpdatedEventArgs e);
        public class GridUpdatedEventArgs : EventArgs
        {
            /// <summary>
            /// eNone is never sent by this control; it only raises eAdding, eUpdating and
            /// eDeleting.
            /// </summary>
            public enum ActionType { eNone, eAdding, eUpdating, eDeleting };

           protected ActionType m_actionType;
           protected string     m_strXML = "";
           protected int        m_tagFailureMode;

           public ActionType Action { get { return m_actionType; } set { m_actionType = value; } }
           /// <summary>
           /// For eAdding the host overwrites this with the tag it assigned, and the grid reads it
           /// back after the event.
           /// </summary>
           public int    Tag    { get { return m_tagFailureMode; } set { m_tagFailureMode = value; } }
           public string XML    { get { return m_strXML; } set { m_strXML = value; } }
                        
            public GridUpdatedEventArgs(ActionType action, int tagFailureMode, string strXML)
            {
                m_actionType  = action;
                m_tagFailureMode = tagFailureMode;
                m_strXML      = strXML;
            }
        }


       public delegate void GridRequestEventHandler(object sender, GridRequestEventArgs e);
        public class GridRequestEventArgs : EventArgs
        {
           protected int    m_tag;
           protected bool   m_bRetVal;
           protected string m_strRequest = "";
           protected string m_strXML     = "";
           protected string m_strInfo    = "";
           protected string m_strParam1  = "";     // customizable raw string parameters used for things like type, etc
           protected string m_strParam2  = "";
           protected string m_strParam3  = "";
           protected string m_strParam4  = "";

           public string Request { get { return m_strRequest; } set { m_strRequest = value; } }
           /// <summary>
           /// The host writes a returned tag here for the maintenance profile and quick fix
           /// requests.
           /// </summary>
           public int    Tag     { get { return m_tag; } set { m_tag = value; } }
           public string XML     { get { return m_strXML; } set { m_strXML = value; } }
           public string Info    { get { return m_strInfo; } set { m_strInfo = value; } }
           public string Param1 { get { return m_strParam1; } set { m_strParam1 = value; } }
           public string Param2 { get { return m_strParam2; } set { m_strParam2 = value; } }
           public string Param3 { get { return m_strParam3; } set { m_strParam3 = value; } }
           public string Param4 { get { return m_strParam4; } set { m_strParam4 = value; } }
           /// <summary>
           /// Defaults to false, so a request the host does not handle reads as failed.
           /// </summary>
           public bool RetVal { get { return m_bRetVal; } set { m_bRetVal = value; } }

            public GridRequestEventArgs(string strRequest, int tagFailureMode, string strXML)
            {
                m_strRequest = strRequest;
                m_tag = tagFailureMode;
                m_strXML     = strXML;
            }
        }

       public enum AppFamilyIDCodes { eUnknown, eTaro, eSyvenor, eCLIB32, eTrail, eOffOp, eOldACE, eRefinery, eDefence, eOldACEPlus, e16BitFile = 999 };

       //--------------------- WINDOWS msg-MAP CONSTANTS -------------------//
          
       ///<summary>ID for application menu command "Edit_Copy"</summary>
       public const uint ID_EDIT_COPY = 0xe122;
          
       ///<summary>ID for application menu command "Edit_Cut"</summary>
       public const uint ID_EDIT_CUT = 0xe123;
          
       ///<summary>ID for application menu command "Edit_Paste"</summary>
       public const uint ID_EDIT_PASTE = 0xe125;
          
       ///<summary>ID for application menu command "Edit_Clear"</summary>
       public const uint ID_EDIT_CLEAR = 0xe120;
         
       //---------------------
       // Pane/splitter navigation commands
       //---------------------

       ///<summary>ID for application menu command "Pane_Next"</summary>
       public const uint ID_NEXT_PANE = 0xe150;
          
       ///<summary>ID for application menu command "Pane_Prev"</summary>
       public const uint ID_PREV_PANE = 0xe151;

       ///<summary>ID for application menu command "Edit_Undo"</summary>
       public const uint ID_EDIT_UNDO = 0xe12b;

       ///<summary>ID for application menu command "Edit_Redo"</summary>
       public const uint ID_EDIT_REDO = 0xe12c;

       ///<summary>ID for application menu command "Edit_SelectAll"</summary>
       public const uint ID_EDIT_SELECT_ALL = 0xe12a;

       ///<summary>ID for application menu command "Edit_Search"</summary>
       public const uint ID_EDIT_SEARCH = 0x80a9;

       #endregion Constants

       #region Fields

       // A flag to see if Equipment Grid is the stand-alone Sensitivity Manager
       protected static bool s_bSensitivityManagerMode = false;
       protected static AppFamilyIDCodes s_appFamilyCode = AppFamilyIDCodes.eUnknown;  // determines if its ACE, TARO, SYVENOR etc.
       protected static string s_strUserStorageFolderForHostingApp = "";       // Used when externally sited to determine registry and folder 
       protected static string s_strCompanyNameForRegistryPath = "";           // company name used for the registry path
       protected static string s_strUserRegistryForHostingAppName = "";        // e.g. OLDACE
       protected static string s_strHostingAppDisplayName = "";                // e.g. ACE
       protected static string s_strExternalSitedDocPath = "";
       protected EquipmentGridViewModel m_viewModel = null;                    // Equipment Grid ViewModel
       protected static RegistryAccess s_LocalUserRegistry = null;             // Per User Registry access object
       protected static bool s_bDevFeaturesEnabled = false;                    // can only be enabled via user registry

       // The WIN32 HWND of the OwnerWindow (speeds access to the Application value)
       protected IntPtr m_hwndWin32 = IntPtr.Zero;

       // New change guid is allocated when a data change takes place
       protected Guid m_guidLastChange = Guid.NewGuid();

       #endregion Fields

       #region Properties

       public IntPtr Win32Hwnd { get { return m_hwndWin32; } set { m_hwndWin32 = value; } } // O/S Window handle

       public static RegistryAccess LocalUserRegistry { get { return s_LocalUserRegistry; } }

       new
       public static string ProductName { get { return "Equipment Grid"; } }

       public static AppFamilyIDCodes AppFamilyCode { get { return s_appFamilyCode; } }

       #region Sensitivity Stuff

       public static bool SensitivityManagerMode { get { return s_bSensitivityManagerMode; } set { s_bSensitivityManagerMode = value; } }
       /// <summary>
       /// Only eTrail counts here.
       /// </summary>
       public static bool IsTrail { get { return AppFamilyIDCodes.eTrail == AppFamilyCode; } }    // true if Trail OR TRAIL Lite
       /// <summary>
       /// This is true for every family except Trail, including eUnknown before siting is
       /// initialized.
       /// </summary>
       public static bool IsSyvenor { get { return AppFamilyIDCodes.eTrail != AppFamilyCode; } }   // true except for Trail

       #endregion Sensitivity Stuff

       // When externally sited returns the folder used for creating user storage subfolders
       public static string UserStorageFolderForHostingApp { get { return s_strUserStorageFolderForHostingApp; } }

       // When externally sited returns the registry app name
       public static string UserRegistryForHostingAppName { get { return s_strUserRegistryForHostingAppName; } }

       // When externally sited returns the company name used for the registry path.
       public static string CompanyNameForRegistryPath { get { return s_strCompanyNameForRegistryPath; } }

       // When externally sited returns the hosting app display name
       protected static string HostingAppDisplayName { get { return s_strHostingAppDisplayName; } }

       // Returns the external doc path if the EG is sited externally
       public static string ExternalSitedDocPath { get { return s_strExternalSitedDocPath; } }

       // Indicates whether any diagnostic/development features are to be enabled (via a local registry entry)
       public static bool DevFeaturesEnabled { get { return s_bDevFeaturesEnabled; } set { s_bDevFeaturesEnabled = value; } }

       // grid view model accessor
       public EquipmentGridViewModel GridViewModel { get { return m_viewModel; } }
       #endregion //Properties

       #region Events
       public event GridUpdatedEventHandler GridUpdatedEvent;
       public event GridRequestEventHandler GridRequestEvent;
       #endregion Events

       #region Construction

       /// <summary>
        /// Constructor
        /// </summary>
        public EquipmentGridCtrl()
        {
            // Sets the language to english so period decimal seperator is used as rule (we decided to hard code)
            System.Threading.Thread.CurrentThread.CurrentCulture   = new System.Globalization.CultureInfo("en-GB");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-GB");
            // With empty group separators, 1234567.5 formats as "1234567.5" rather than
            // "1,234,567.5", and the period stays the decimal separator. All three number kinds
            // are cleared on both cultures.
            System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyGroupSeparator = "";
            System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.CurrencyGroupSeparator = "";
            System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = "";
            System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberGroupSeparator = "";
            System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.PercentGroupSeparator = "";
            System.Threading.Thread.CurrentThread.CurrentUICulture.NumberFormat.PercentGroupSeparator = "";

            // Loading the XAML creates m_grid, which every later grid call depends on.
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(EquipmentGrid_Loaded);

            Initialize();
        }

       protected void Initialize()
       {
       }

       #endregion Construction

       #region UI Event Handlers

       /// <summary>
       /// Occurs once the control has finished loading.
       /// </summary>
       void EquipmentGrid_Loaded(object sender, RoutedEventArgs e)
       {
       }

       #endregion //UI Event Handlers

       #region Methods

       /// <summary>
       /// Sets the O/S window handle used 
       /// </summary>
       /// <param name="hwndWin32"></param>
       public void SetWin32Hwnd(IntPtr hwndWin32)
       {
           m_hwndWin32 = hwndWin32;
       }

       #region External Siting

       /// <summary>
       /// Prepares the equipment grid for external siting when hosted by another application (e.g. Eclipse or SYVENOR Lite).
       /// Needs to be called once only
       /// </summary>
       /// <param name="strExternalDocPath">External doc path</param>
       /// <param name="strUserStorageFolderForHostingApp">Name of the folder to be used for user storage (if any) by the hosting app</param>
       public static void InitializeExternalSiting(string strExternalDocPath, int nAppFamily, string strUserStorageFolderForHostingApp)
       {
           // Passing an empty company name selects the default company name in the overload below.
           InitializeExternalSiting(strExternalDocPath, nAppFamily, strUserStorageFolderForHostingApp,"");
       }

       /// <summary>
       /// Prepares the equipment grid for external siting when hosted by another application (e.g. Eclipse or SYVENOR Lite).
       /// Needs to be called once only
       /// </summary>
       /// <param name="strExternalDocPath">External doc path</param>
       /// <param name="strUserStorageFolderForHostingApp">Name of the folder to be used for user storage (if any) by the hosting app</param>
       /// <param name="strCompanyNameForRegistryPath">Registry company name</param>
       public static void InitializeExternalSiting(string strExternalDocPath, int nAppFamily, string strUserStorageFolderForHostingApp, string strCompanyNameForRegistryPath)
       {
           bool bFirstCall = false;
           try
           {
               // This must be tested before s_appFamilyCode is overwritten below. A host that
               // passes 0 (eUnknown) leaves the code unknown, so every later call counts as a
               // first call again.
               if (AppFamilyIDCodes.eUnknown == s_appFamilyCode)            // only on the first call so as to enable trace logging
                   bFirstCall = true;

               s_appFamilyCode                 = (AppFamilyIDCodes) nAppFamily;
               s_strExternalSitedDocPath       = strExternalDocPath;
               s_strUserStorageFolderForHostingApp = strUserStorageFolderForHostingApp;

               // Check for a company name being supplied for the registry path. If not available use the default company name.
               if (!String.IsNullOrWhiteSpace(strCompanyNameForRegistryPath))
                   s_strCompanyNameForRegistryPath = strCompanyNameForRegistryPath;
               else
                   s_strCompanyNameForRegistryPath = "Jalroro Technology Ltd";

               // The comparisons are case-insensitive and match the whole string. "tarolite"
               // matches only TAROLITE, never TARO. The registry name and the display name may
               // differ, as they do for TARO.
               if (0 == String.Compare(strUserStorageFolderForHostingApp, "SYVENORLite", true))
               {
                   s_strUserRegistryForHostingAppName = "SYVENOR Lite";
                   s_strHostingAppDisplayName = "SYVENOR Lite";
               }
               else if (0 == String.Compare(strUserStorageFolderForHostingApp, "ACE", true))
               {
                   s_strUserRegistryForHostingAppName = "ACE";
                   s_strHostingAppDisplayName = "ACE";
               }
               else if (0 == String.Compare(strUserStorageFolderForHostingApp, "SYVENOR", true))
               {
                   s_strUserRegistryForHostingAppName = "SYVENOR";
                   s_strHostingAppDisplayName = "SYVENOR";
               }
                else if (0 == String.Compare(strUserStorageFolderForHostingApp, "TAROLITE", true))
                {
                    s_strUserRegistryForHostingAppName = "TARO LITE";
                    s_strHostingAppDisplayName = "TARO LITE";
                }
                else if (0 == String.Compare(strUserStorageFolderForHostingApp, "TARO", true))
                {
                    s_strUserRegistryForHostingAppName = "TARO (Refinery & Petro Chem)";
                    s_strHostingAppDisplayName = "TARO";
                }
               else if (0 == String.Compare(strUserStorageFolderForHostingApp, "TRAIL", true))
               {
                   s_strUserRegistryForHostingAppName = "TRAIL";
                   s_strHostingAppDisplayName = "TRAIL";
               }
               else
               {
                   // The static fields set above stay in place, but registry accessors are not
                   // created and the log is not opened. The catch below only shows the message.
                   throw new Exception("Unable to determine the registry folder to use for this hosting app!");
               }

               // This needs s_strUserRegistryForHostingAppName and the company name, so it must
               // follow the block above.
               CreateRegistryAccessors();

                // Trace log file
                if (bFirstCall)
                {
                    const string EQ_GRID_LOG_FILE = "EquipmentGridCtrl.log";
                    // The previous session's log is removed, and the new one is created with
                    // CreateNew so that an existing file is never appended to. If either step
                    // fails, no listener is added and tracing goes nowhere.
                    string strLogFile = FileUtils.GetApplicationCurrentUserDataDir(true) + EQ_GRID_LOG_FILE;
                    if (File.Exists(strLogFile))
                    {
                        try { File.Delete(strLogFile); }
                        catch (Exception) { }
                    }
                    FileStream fs = null;
                    try { fs = new FileStream(strLogFile, FileMode.CreateNew); }
                    catch (Exception) { }
                    if (fs != null)
                    {
                        // The file was just created empty, so this seek stays at position 0.
                        fs.Seek(0, SeekOrigin.End);
                        TextWriterTraceListener listener = new TextWriterTraceListener(fs);
                        Trace.Listeners.Add(listener);
                        // With AutoFlush on, each Trace.WriteLine reaches the file at once, so the
                        // log is complete even if the host process ends abruptly.
                        Trace.AutoFlush = true;
                    }
                }
           }
           catch (Exception obEx)
           {
                // Every failure during siting ends here as a message box, so the call never throws
                // to the host.
                MessageBox.Show(obEx.Message, ProductName);
           }
      }

       // Setup user settings registry access and other things too
       protected static void CreateRegistryAccessors()
       {
           try
           {
               // An empty app name means InitializeExternalSiting has not mapped a hosting app
               // yet.
               if (string.IsNullOrEmpty(s_strUserRegistryForHostingAppName))
                   throw new Exception("Unable to create registry accessors as InitalizeExternalSiting has not been called.");

               // All per user settings for Fault Trees etc.
               s_LocalUserRegistry = new RegistryAccess(false, s_strCompanyNameForRegistryPath, s_strUserRegistryForHostingAppName, true);
               // Developer features can only be activated from the Local user registry regardless of whether hosted by SYVENOR Lite of Eclipse.
               // They need to be explicity simmed into the Location in which the FT will be loaded.
               s_bDevFeaturesEnabled = (1 == (int)LocalUserRegistry.GetValue("DevFeaturesEnabled", 0));
           }
           catch (Exception obEx)
           {
               Trace.WriteLine(obEx.Message + obEx.StackTrace);
               MessageBox.Show(obEx.Message, ProductName);
           }
        }
        #endregion External Siting


        /// <summary>
        /// Only ListChanged is hooked here. Adds and deletes on this model raise no GridUpdated
        /// events, unlike a model built by SetData.
        /// </summary>
        public EquipmentGridViewModel CreateEquipmentGridViewModelForExternalLoad()
        {
            // Initailise a failure mode list with an empty list - hosting control must call setdata to provide data for grid population
            m_viewModel = new EquipmentGridViewModel(this);

            // Register for model list change events (so we may trigger equipment grid update events)
            m_viewModel.ListChanged      += new ListChangedEventHandler(m_failureModeCollection_ListChanged);

            return m_viewModel;
        }



       /// <summary>
       /// Initializes the ViewModel
       /// </summary>
        public void SetData(string strXML, int tagSelectFM, string strUserCustomizationsXML)
        {
            // Single-package load, treated as file 1 of 1, so it both creates the model and runs
            // the post-load step.
            SetData(strXML, tagSelectFM, strUserCustomizationsXML, 1, 1);
        }
        public void SetData(string strXML, int tagSelectFM, string strUserCustomizationsXML, int nFileNo, int nNumFiles)
        {
            // Files are numbered from 1 to nNumFiles. Only the call where nFileNo equals nNumFiles
            // is the last. For 3 files, calls 1 and 2 load data and call 3 also runs the post-load
            // step.
            bool bLastFile = nFileNo == nNumFiles;
            try
            {
                // Save to diagnostics folder if nominated (on a per file basis)
                try
                {
                    // Automatically generates an xml diagnostic dump if a folder for this has been defined in the registry
                    string strDiagnosticFolder = (string)(LocalUserRegistry.GetValue("DiagnosticFolder") ?? "");
                    if (!string.IsNullOrEmpty(strDiagnosticFolder) && Directory.Exists(strDiagnosticFolder))
                    {
                        var strAssemblyName = Assembly.GetExecutingAssembly().GetName().Name;
                        // The dump is named after this assembly and deleted first, so each call
                        // overwrites it. With 3 packages only the third package's XML is left in
                        // the folder.
                        var strFullPath = Path.Combine(strDiagnosticFolder, string.Format("{0}.xml", strAssemblyName));
                        if (File.Exists(strFullPath))
                            File.Delete(strFullPath);
                        using (StreamWriter sw = File.CreateText(strFullPath))
                        {
                            sw.WriteLine(strXML);
                        }
                    }
                }
                catch (Exception) { }



                // NOTE: This method may be called multiple times (e.g. Fault Tree multiple hazards)
                if (1 == nFileNo)
                {
                    m_viewModel = new EquipmentGridViewModel(this, strXML, strUserCustomizationsXML, bLastFile);

                    // Register for model list change events (so we may trigger equipment grid update events)
                    m_viewModel.AddingNew               += new AddingNewEventHandler(m_failureModeCollection_AddingNew);
                    m_viewModel.ListChanged             += new ListChangedEventHandler(m_failureModeCollection_ListChanged);
                    // Deletions come through this event rather than through ListChanged, so the
                    // host gets eDeleting with the removed item's data.
                    m_viewModel.FailureModeDeleted      += new EquipmentGridViewModel.FailureModeDeletedEventHandler(m_failureModeCollection_FailureModeDeleted);
                }
                else
                {
                    // Loads additional xml packages
                    m_viewModel.LoadAdditionalXMLPackage(strXML, bLastFile);
                }

                //  Note: This call must be done after ALL data has been loaded
                if (bLastFile)
                {
                    // This must follow the last LoadAdditionalXMLPackage. Assigning
                    // m_grid.ViewModel again rebuilds the grid's view over the final data.
                    PerformPostDataLoadInitialization();

                    // Select the initial failure mode?? (optional)
                    if (OBBEBEX.Shared.GUI32.kNULLTAG != tagSelectFM)
                    {
                        m_viewModel.SelectFailureModeInGrid(tagSelectFM);
                    }
                }
           }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
        }

       // Performs initialization after all data is loaded
       public void PerformPostDataLoadInitialization()
       {
           // Calls into the ViewModel to complete final data initialization
           m_viewModel.PerformPostDataLoadInitialization();
           // Also re-create the collection view (NOTE need to improve this)
           m_grid.ViewModel = m_viewModel;
       }
       public void PerformPostSMSensitvititySpecificDataLoadInitialization()
       {
           // This reloads the grid's user customizations without reloading any data.
           m_grid.LoadUserCustomizations();
       }
       //------------------
       // External siting support
       // When the main app is a Sensitivity Manager, and the equipment grid is LAUNCHED (normally not externally sited since it must be directly due to performancge and recalculation)
       // the EG view model needs to be notified when the view gets active again. (RCM Rev4 not using this).
       public void OnActivateView()
       {
           try { m_grid.OnActivateView(); }
           catch (Exception obEx) { Trace.WriteLine(obEx.Message + obEx.StackTrace); MessageBox.Show(obEx.Message, ProductName); }
       }

       /// <summary>
       /// Exceptions from the grid are traced and shown, never passed back to the host.
       /// </summary>
       public void OnDeactivateView()
       {
           try { m_grid.OnDeactivateView(); }
           catch (Exception obEx) { Trace.WriteLine(obEx.Message + obEx.StackTrace); MessageBox.Show(obEx.Message, ProductName); }
       }



       /// <summary>
       /// Sets the current selected failure mode in the grid
       /// </summary>
       /// <param name="tagSelectFM"></param>
       public void SetSelectedFailureMode(int tagSelectFM)
       {
           try
           {
               // With no model loaded yet, or a tag of 0, the call is ignored.
               if (null != m_viewModel && OBBEBEX.Shared.GUI32.kNULLTAG != tagSelectFM)
               {
                   m_viewModel.SelectFailureModeInGrid(tagSelectFM);
               }
           }
           catch (Exception obEx)
           {
               Trace.WriteLine(obEx.Message + obEx.StackTrace);
               MessageBox.Show(obEx.Message, ProductName);
           }
       }

       /// <summary>
       /// Gets the current selected failure mode in the grid
       /// </summary>
       /// <returns>Tag of current selected failure mode</returns>
       public int GetSelectedFailureMode()
       {
           // 0 is returned when there is no model, no active record or an exception occurred, so 0
           // must not be a real failure mode tag.
           int tagSelectFM = 0;
           try
           {
               if (null != m_viewModel && null != m_viewModel.ActiveRecord)
               {
                   tagSelectFM = m_viewModel.ActiveRecord.Tag;
               }
           }
           catch (Exception obEx)
           {
               Trace.WriteLine(obEx.Message + obEx.StackTrace);
               MessageBox.Show(obEx.Message, ProductName);
           }
           return tagSelectFM;
       }

       // Gets the tag of the equipment for the current active record in the grid
       public int GetSelectedEquipmentItem()
       {
           // 0 is returned when there is no model, no active record or an exception occurred.
           int nElementTag = 0;
           try
           {
               if (null != m_viewModel && null != m_viewModel.ActiveRecord)
               {
                   nElementTag = m_viewModel.ActiveRecord.ElementTag;
               }
           }
           catch (Exception obEx)
           {
               Trace.WriteLine(obEx.Message + obEx.StackTrace);
               MessageBox.Show(obEx.Message, ProductName);
           }
           return nElementTag;
       }

       #region failureModeCollection event handlers

       private void m_failureModeCollection_ListChanged(object sender, ListChangedEventArgs e)
       {
            try
            {
                if (ListChangedType.ItemChanged == e.ListChangedType)
                {
                    // e.NewIndex is the position of the changed item in the view model list.
                    FailureMode failureMode = m_viewModel[e.NewIndex];
                    // Only report an item change whose LastChangeGuid differs from the last one
                    // reported. The list can raise ItemChanged several times for a single edit,
                    // and the host should get one eUpdating event per edit.
                    if ((null != failureMode) && (failureMode.LastChangeGuid != m_guidLastChange))
                    {
                        OnGridUpdated(GridUpdatedEventArgs.ActionType.eUpdating, failureMode);
                        // Remember the guid only after the host has been told. A later ItemChanged
                        // carrying the same guid is then dropped, while the next real edit, which
                        // carries a new guid, gets through.
                        m_guidLastChange = failureMode.LastChangeGuid;
                    }
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
        }

        // Called when a new failure mode record has been added to the list in the view model
        void m_failureModeCollection_AddingNew(object sender, AddingNewEventArgs e)
        {
            try
            {
                // The new object is handed to the list through e.NewObject. If creation returns
                // null, the list falls back to its default behaviour and the host is not told.
                FailureMode failureMode = FailureMode.CreateFailureMode(m_viewModel, true);
                if (null != failureMode)
                {
                    e.NewObject = failureMode;

                    // Flag to external host that a new FailureMode has been added (and not been saved to the backend DB)
                    OnGridUpdated(GridUpdatedEventArgs.ActionType.eAdding, failureMode);
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
        }

        // Called when a failure mode has been DELETED from the FM LIST (as opposed to DELETED state)
        void m_failureModeCollection_FailureModeDeleted(object sender, EquipmentGridViewModel.FailureModeDeletedEventArgs e)
        {
            FailureMode failureMode = null;
            try
            {
                // Only items actually removed from the list arrive here; items merely marked as
                // deleted do not.
                failureMode = e.DeletedFailureMode;
                if (null != failureMode)
                {
                    OnGridUpdated(GridUpdatedEventArgs.ActionType.eDeleting, failureMode);
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
        }

       /// <summary>
       /// Triggers the external grid update event for the specified failure mode
       /// </summary>
       /// <param name="actionType">the kind of change</param>
       /// <param name="failureMode">the changed failure mode</param>
        public void OnGridUpdated(GridUpdatedEventArgs.ActionType actionType, FailureMode failureMode)
        {
            string strXML = "";
            try
            {
                // With no subscriber nothing is serialized and, for an add, the failure mode keeps
                // whatever tag CreateFailureMode gave it.
                if (null != GridUpdatedEvent)
                {
                    // Get the data as XML to pass with the event
                    strXML = m_viewModel.SaveToXML(failureMode);

                    // failureMode.Tag is read here, so a null failureMode lands in the catch below
                    // and no event is raised.
                    GridUpdatedEventArgs args = new GridUpdatedEventArgs(actionType, failureMode.Tag, strXML);

                    GridUpdatedEvent(this, args);

                    // If adding a new FM then need to retrieve the new tag and set it in the FM
                    if (GridUpdatedEventArgs.ActionType.eAdding == actionType)
                    {
                        // For eAdding the host writes the tag it assigned into args.Tag during the
                        // event, and it is copied back here. The XML and tag sent above were taken
                        // before the host assigned anything.
                        failureMode.Tag = args.Tag;
                    }
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
        }
        #endregion //failureModeCollection event handlers

        #region Request to Host Query Functionality

        /// <summary>
        /// Queries the host to add a new failure mode
        /// </summary>
        /// <param name="tagEquipmentItem">equipment grpahtag</param>
        public void AddFailureMode(int tagEquipmentItem)
        {
            GridRequestEventArgs args = null;
            try
            {
                if (null != GridRequestEvent)
                {
                    args = new GridRequestEventArgs("AddFailureMode", tagEquipmentItem, "");
                    // Nothing is read back; the host adds the failure mode and reports it through
                    // its own data.
                    GridRequestEvent(this, args);
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
        }

        /// <summary>
        /// Queries the host to add a new equipment item
        /// </summary>
        /// <param name="tagSubsystem">equipment grpahtag</param>
        public void AddEquipmentItem(int tagSubsystem)
        {
            GridRequestEventArgs args = null;
            try
            {
                if (null != GridRequestEvent)
                {
                    args = new GridRequestEventArgs("AddEquipment", tagSubsystem, "");
                    GridRequestEvent(this, args);
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
        }
       
        /// <summary>
        /// Queries the host to display selected equipment items
        /// </summary>
        /// <param name="listTags">List of tags, passed to the host separated by comma (no spaces)</param>
        public void SetSelection(List<int> listTags) {
            GridRequestEventArgs args = null;
            StringBuilder sbTags = new StringBuilder();
            try
            {
                if (null != GridRequestEvent)
                {
                    foreach (int nTag in listTags)
                    {
                        // The tags are joined with commas and no spaces: [3, 7, 12] becomes
                        // "3,7,12". An empty list sends an empty Info string.
                        if (sbTags.Length > 0) sbTags.Append(",");
                        sbTags.Append(nTag.ToString());
                    }
                    // The tag argument is unused for this request and is sent as 0; the tags
                    // travel in Info.
                    args = new GridRequestEventArgs("SetSelection", 0, "");
                    args.Info = sbTags.ToString();
                    GridRequestEvent(this, args);
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
        }

       /// <summary>
       /// Queries the host to highlight the selected failure mode somewhere else (e.g. on a picture or Sankey)
       /// In turn CAdaptUI grid will then set the corresponding grid view control to the supplied failure mode
       /// </summary>
       /// <param name="failureMode">The selected failure mode</param>
        public void DisplaySelectFailureMode(FailureMode failureMode)
        {
            GridRequestEventArgs args = null;
            try
            {
                if (null != GridRequestEvent)
                {
                    // failureMode must not be null; its tag is read before the event is raised.
                    args = new GridRequestEventArgs("DisplaySelectFailureMode", failureMode.Tag, "");
                    GridRequestEvent(this, args);
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
        }

       /// <summary>
       /// Queries the host to display all the comp properties stuff
       /// </summary>
       /// <param name="failureMode">The failure mode</param>
       /// <param name="strTab">the name of the tab to go to (optional)</param>
        public void ShowProperties(FailureMode failureMode, string strTab = "")
        {
            GridRequestEventArgs args = null;
            try
            {
                if (null != GridRequestEvent)
                {
                    // The tab name is sent in the XML field, not in Info. An empty string means
                    // the host's default tab.
                    args = new GridRequestEventArgs("ShowProperties", failureMode.Tag, strTab);
                    GridRequestEvent(this, args);
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
        }

        /// <summary>
        /// Queries the host to create an failure mode code and return it
        /// </summary>
        /// <param name="strNewCode">The new code returned from the host (if successful)</param>
        /// <returns>true if successful</returns>
        public bool CreateFailureModeCodeRequest(ref string strNewCode, ref string strXML)
        {
            bool bRetVal = false;
            GridRequestEventArgs args = null;
            try
            {
                if (null != GridRequestEvent)
                {
                    args = new GridRequestEventArgs("CreateFailureModeCodeRequest", 0, "");
                    GridRequestEvent(this, args);
                    strNewCode = args.Info;
                    strXML = args.XML;
                    // Success means the host put a non-empty code in Info. args.XML is copied back
                    // regardless.
                    bRetVal = (null != strNewCode) && (!string.IsNullOrEmpty(strNewCode));
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
            return bRetVal;
        }

        /// <summary>
       /// Queries the host to create an markers and ORO/Maint Profiles for a failure mode and return them
       /// </summary>
        /// <param name="failureMode">The failure mode graphtag</param>
        /// <param name="tagMaintProfile">The tag of the default mainteance profile (if applicable)</param>
        /// <param name="strXML">The new maintenance profile XML return</param>
        /// <returns>true if successful</returns>
        public bool CreateMaintenanceProfileRequest(FailureMode failureMode, ref int tagMaintProfile, ref string strXML)
        {
            bool bRetVal = false;
            GridRequestEventArgs args = null;
            try
            {
                if (null != GridRequestEvent)
                {
                    args = new GridRequestEventArgs("CreateMaintenanceProfileRequest", failureMode.Tag, "");
                    GridRequestEvent(this, args);
                    // The host returns the profile tag in args.Tag and sets RetVal. RetVal
                    // defaults to false, so a host that ignores the request reports failure.
                    tagMaintProfile = args.Tag;
                    strXML = args.XML;
                    bRetVal = args.RetVal;
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
            return bRetVal;
        }


       /// <summary>
       /// Queries the host to create a quick fix and return it
       /// </summary>
        /// <param name="failureMode">The failure mode graphtag</param>
       /// <param name="tagQuickFix">The quick fix tag (if applicable)</param>
       /// <param name="strXML">The new quick fix XML return</param>
       /// <returns>true if successful</returns>
        public bool CreateQuickFixRequest(FailureMode failureMode, ref int tagQuickFix, ref string strXML)
        {
            bool bRetVal = false;
            GridRequestEventArgs args = null;
            try
            {
                if (null != GridRequestEvent)
                {
                    args = new GridRequestEventArgs("CreateQuickFixRequest", failureMode.Tag, "");
                    GridRequestEvent(this, args);
                    // The same contract applies: the tag comes back in args.Tag, the XML in
                    // args.XML, and success in RetVal.
                    tagQuickFix = args.Tag;
                    strXML = args.XML;
                    bRetVal = args.RetVal;
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
            return bRetVal;
        }

       /// <summary>
       /// Queries the host to update its special str1, str2 and str3 data for an element. Typically called on a change to these params
       /// </summary>
       /// <param name="tagElement">tag of the equipment item</param>
       /// <param name="strDescription">Element name/description</param>
       /// <param name="strCategory">Element assignment/hierarchy path</param>
       /// <param name="strTagString">Element external tag</param>
       /// <param name="bElementDirectlyDisabled">Element disable state</param>
        public void UpdateElementRequest(int tagElement, string strDescription, string strCategory, string strTagString, bool bElementDirectlyDisabled)
        {
            GridRequestEventArgs args = null;
            try
            {
                if (null != GridRequestEvent)
                {
                    args = new GridRequestEventArgs("UpdateElementRequest", tagElement, "");
                    args.Param1 = strDescription;
                    args.Param2 = strCategory;
                    args.Param3 = strTagString;
                    // The flag is sent as "1" or "0" because every parameter is a string.
                    args.Param4 = bElementDirectlyDisabled ? "1" : "0";
                    GridRequestEvent(this, args);
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
        }

       /// <summary>
       /// Used when event user customizatiosn such as column widths and hidden columns are changed 
       /// </summary>
       /// <param name="strUserCustomizationsXML">String in XML representing custom grid settings</param>
        public void SaveUserCustomizationRequest(string strUserCustomizationsXML)
        {
            GridRequestEventArgs args = null;
            try
            {
                if (null != GridRequestEvent)
                {
                    // The customization XML travels in the XML field under the request name
                    // "UserCustomization".
                    args = new GridRequestEventArgs("UserCustomization", 0, strUserCustomizationsXML);
                    GridRequestEvent(this, args);
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
        }


       /// <summary>
       /// Queries the host to delelte the specified trigger
       /// </summary>
       /// <param name="failureMode">the triggering failure mode</param>
       /// <param name="triggerType">the type of the triggered item, e.g. Failure Mode, Control, Pretrigger etc.</param>
       /// <param name="tagTriggeredItem">tag of the triggered item</param>
       /// <returns>true if successful</returns>
        public bool DeleteTriggerRequest(FailureMode failureMode, TriggerItem.TriggerType triggerType, int tagTriggeredItem)
        { 
            bool bRetVal = false;
           GridRequestEventArgs args = null;
            try
            {
                if (null != GridRequestEvent)
                {
                   args = new GridRequestEventArgs("DeleteTriggerRequest", failureMode.Tag, "");
                   // The trigger type is sent as its integer value, so the host must decode it
                   // with the same enum numbering.
                   args.Param1 = ((int)triggerType).ToString();
                   args.Param2 = tagTriggeredItem.ToString();
                   GridRequestEvent(this, args);
                   bRetVal = args.RetVal;
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
            return bRetVal;
        }


       /// <summary>
       /// Queries the host to display the fault tree insert trigger dialogue
       /// </summary>
       /// <param name="failureMode">the triggering failure mode</param>
       /// <param name="strXML">The xml returned by the dialogue</param>
       /// <returns></returns>
        public bool AddTriggerRequest(FailureMode failureMode, ref string strXML)
        {
            bool bRetVal = false;
            GridRequestEventArgs args = null;
            try
            {
                if (null != GridRequestEvent)
                {
                    // No parameters are sent; the host fills in XML and sets RetVal when the
                    // dialogue succeeds.
                    args = new GridRequestEventArgs("AddTriggerRequest", failureMode.Tag, "");
                    GridRequestEvent(this, args);
                    strXML = args.XML;
                    bRetVal = args.RetVal;
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
            return bRetVal;
        }


       /// <summary>
       /// Queries the Host to display the Fault tree edit trigger dialogue for the specified trigger
       /// </summary>
        /// <param name="failureMode">the triggering failure mode</param>
       /// <param name="triggerType">the type of the triggered item, e.g. Failure Mode, Control, Pretrigger etc.</param>
       /// <param name="tagTriggeredItem">tag of the triggered item</param>
       /// <param name="strXML">The xml returned by the dialogue</param>
       /// <returns></returns>
        public bool EditTriggerRequest(FailureMode failureMode, TriggerItem.TriggerType triggerType, int tagTriggeredItem, ref string strXML)
        {
            bool bRetVal = false;
           GridRequestEventArgs args = null;
            try
            {
                if (null != GridRequestEvent)
                {
                   // Param1 holds the integer trigger type and Param2 the triggered item tag, as
                   // in DeleteTriggerRequest.
                   args = new GridRequestEventArgs("EditTriggerRequest", failureMode.Tag, "");
                   args.Param1 = ((int) triggerType).ToString();
                   args.Param2 = tagTriggeredItem.ToString();
                   GridRequestEvent(this, args);
                   strXML = args.XML;
                   bRetVal = args.RetVal;
                }
            }
            catch (Exception obEx)
            {
                Trace.WriteLine(obEx.Message + obEx.StackTrace);
                MessageBox.Show(obEx.Message, ProductName);
            }
            return bRetVal;
        }

        #endregion Request to Host Query Functionality

        #region IView implementation - VC++ Command routing and Window MESSAGE Map processing

        /// <summary>
        /// Called directly by ACE/TARO etc., similar to MFC's CView::OnActivateView function
        /// </summary>
        /// <param name="bActivate">Activate status</param>
        public void OnActivateView(bool bActivate)
        {
        }

        /// <summary>
        /// Called directly by ACE/TARO etc., similar to MFC's CView::OnInitialUpdate function
        /// </summary>
        public void OnInitialUpdate()
        {
        }

        /// <summary>
        /// Called directly by ACE/TARO etc., similar to MFC's CView::OnUpdate()
        /// </summary>
        public void OnUpdate()
        {
        }

        //---------------------------
        // Command Routing Support
        //---------------------------
       
       private ICommandSource m_cmdSource;

        /// <summary>
        /// Called by a container to associate a command source with this view, similar to MFC's CView::OnCreate()
        /// </summary>
        /// <param name="cmdSource">A command source reference</param>
        public void Initialize(ICommandSource cmdSource)
        {
            // The source is kept so that PostCommandToCommandSource can post back to the host.
            m_cmdSource = cmdSource;
            // Add edit command target handlers

            cmdSource.AddCommandHandler(ID_EDIT_CLEAR, new CommandHandler(this.OnEditClear));
            cmdSource.AddCommandUIHandler(ID_EDIT_CLEAR, new CommandUIHandler(this.OnUpdateEditClear));
            cmdSource.AddCommandHandler(ID_EDIT_UNDO, new CommandHandler(this.OnEditUndo));
            cmdSource.AddCommandUIHandler(ID_EDIT_UNDO, new CommandUIHandler(this.OnUpdateEditUndo));
            cmdSource.AddCommandHandler(ID_EDIT_REDO, new CommandHandler(this.OnEditRedo));
            cmdSource.AddCommandUIHandler(ID_EDIT_REDO, new CommandUIHandler(this.OnUpdateEditRedo));

            // Add splitter and equipment tree command target handlers
            cmdSource.AddCommandHandler(ID_NEXT_PANE, new CommandHandler(this.OnNextPane));
            // The pane commands have no UI handler, so their enabled state is left to the host's
            // command routing.
            cmdSource.AddCommandHandler(ID_PREV_PANE, new CommandHandler(this.OnPrevPane));
            cmdSource.AddCommandHandler(ID_EDIT_COPY, new CommandHandler(this.OnEditCopy));
            cmdSource.AddCommandUIHandler(ID_EDIT_COPY, new CommandUIHandler(this.OnUpdateEditCopy));
            cmdSource.AddCommandHandler(ID_EDIT_CUT, new CommandHandler(this.OnEditCut));
            cmdSource.AddCommandUIHandler(ID_EDIT_CUT, new CommandUIHandler(this.OnUpdateEditCut));
            cmdSource.AddCommandHandler(ID_EDIT_PASTE, new CommandHandler(this.OnEditPaste));
            cmdSource.AddCommandUIHandler(ID_EDIT_PASTE, new CommandUIHandler(this.OnUpdateEditPaste));
            // Select All has no UI handler either.
            cmdSource.AddCommandHandler(ID_EDIT_SELECT_ALL, new CommandHandler(this.OnEditSelectAll));
            cmdSource.AddCommandHandler(ID_EDIT_SEARCH, new CommandHandler(this.OnEditSearch));
        }

        /// <summary>
        /// Post a command directly to the parent command source (for example to swap UI tabs)
        /// </summary>
        /// <param name="cmdID"></param>
        public void PostCommandToCommandSource(uint cmdID)
        {
            // Before Initialize has supplied a command source, posting does nothing.
            if (null != m_cmdSource)
                m_cmdSource.PostCommand(cmdID);
        }

        /// <summary>
        /// Handler for ID_EDIT_CLEAR
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        protected void OnEditClear(uint cmdID)
        {
            m_grid.OnEditClear();
        }

        /// <summary>
        /// UI handler for ID_EDIT_CLEAR
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        /// <param name="cmdUI">The command UI pointer</param>
        protected void OnUpdateEditClear(uint cmdID, ICommandUI cmdUI)
        {
            // The grid decides the enabled state, so menu items follow the grid's current
            // selection and focus.
            cmdUI.Enabled = m_grid.OnUpdateEditClear();
        }

        /// <summary>
        /// Handler for ID_EDIT_COPY
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        protected void OnEditCopy(uint cmdID)
        {
            m_grid.OnEditCopy();
        }

        /// <summary>
        /// UI handler for ID_EDIT_COPY
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        /// <param name="cmdUI">The command UI pointer</param>
        protected void OnUpdateEditCopy(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = m_grid.OnUpdateEditCopy();
        }

        /// <summary>
        /// Handler for ID_EDIT_CUT
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        protected void OnEditCut(uint cmdID)
        {
            m_grid.OnEditCut();
        }

        /// <summary>
        /// UI handler for ID_EDIT_CUT
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        /// <param name="cmdUI">The command UI pointer</param>
        protected void OnUpdateEditCut(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = m_grid.OnUpdateEditCut();
        }

        /// <summary>
        /// Handler for ID_EDIT_PASTE
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        protected void OnEditPaste(uint cmdID)
        {
            m_grid.OnEditPaste();
        }

        /// <summary>
        /// UI handler for ID_EDIT_PASTE
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        /// <param name="cmdUI">The command UI pointer</param>
        protected void OnUpdateEditPaste(uint cmdID, ICommandUI cmdUI)
        {
            // Paste is always enabled; the grid is not asked.
            cmdUI.Enabled = true;
        }

        /// <summary>
        /// Handler for ID_EDIT_SELECT_ALL
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        protected void OnEditSelectAll(uint cmdID)
        {
            m_grid.OnEditSelectAllRows();
        }

        /// <summary>
        /// Handler for ID_EDIT_UNDO
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        protected void OnEditUndo(uint cmdID)
        {
            m_grid.OnEditUndo();
        }

        /// <summary>
        /// UI handler for ID_EDIT_UNDO
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        /// <param name="cmdUI">The command UI pointer</param>
        protected void OnUpdateEditUndo(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = m_grid.OnUpdateEditUndo();
        }

        /// <summary>
        /// Handler for ID_EDIT_REDO
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        protected void OnEditRedo(uint cmdID)
        {
            m_grid.OnEditRedo();
        }

        /// <summary>
        /// UI handler for ID_EDIT_REDO
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        /// <param name="cmdUI">The command UI pointer</param>
        protected void OnUpdateEditRedo(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = m_grid.OnUpdateEditRedo();
        }

        /// <summary>
        /// Handler for ID_NEXT_PANE
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        protected void OnNextPane(uint cmdID)
        {
            m_grid.OnNextPane();
        }

        /// <summary>
        /// Handler for ID_PREV_PANE
        /// </summary>
        /// <param name="cmdID">The command identifier</param>
        protected void OnPrevPane(uint cmdID)
        {
            m_grid.OnPrevPane();
        }

        /// <summary>
        /// Occurs on a search request
        /// </summary>
        /// <param name="cmdID">The command identifier (unused)</param>
        protected void OnEditSearch(uint cmdID)
        {
            // The grid receives the host window handle, which is IntPtr.Zero unless SetWin32Hwnd
            // or Win32Hwnd has set it.
            m_grid.OnEditSearch(Win32Hwnd);
        }

       #endregion //IView implementation - VC++ Command routing and Window MESSAGE Map processing

        #endregion //Methods
    }
}

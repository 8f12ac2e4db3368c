using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using FlowGrid.View;
using FlowGrid.ViewModel;
using Microsoft.VisualC.MFC;

namespace FlowGrid
{
    /// <summary>
    /// The flow and capacity profile control the native flow view hosts. SetData hands it the
    /// FlowGridPackage XML; it shows one tab per product table, as a grid or a chart. Every edit goes
    /// back to the host through GridUpdatedEvent, and the node actions and saved customizations through
    /// GridRequestEvent, whose answer the host writes into RetVal.
    /// </summary>
    public partial class FlowGridCtrl : UserControl, Microsoft.VisualC.MFC.IView, Microsoft.VisualC.MFC.ICommandTarget
    {
        #region MFC Interface groundwork

        public const uint ID_EDIT_COPY = 57634;
        public const uint ID_EDIT_CUT = 57635;
        public const uint ID_EDIT_PASTE = 57637;
        public const uint ID_EDIT_CLEAR = 57632;
        public const uint ID_NEXT_PANE = 57680;
        public const uint ID_PREV_PANE = 57681;
        public const uint ID_EDIT_UNDO = 57643;
        public const uint ID_EDIT_REDO = 57644;
        public const uint ID_EDIT_SELECT_ALL = 57642;

        #endregion

        #region Protected Fields

        // Local user registry access object
        protected static RegistryAccess s_LocalUserRegistry = null;

        protected static OBBEBEX.Shared.GUI32.AppFamily s_appFamily = OBBEBEX.Shared.GUI32.AppFamily.eUnknown;

        protected static string s_strUserStorageFolderForHostingApp = "";
        protected static string s_strCompanyNameForRegistryPath = "";
        protected static string s_strUserRegistryForHostingAppName = "";

        protected IntPtr m_hwndWin32 = IntPtr.Zero;

        private MainViewVM m_mainViewVM = null;

        #endregion

        #region Static Properties

        public static RegistryAccess LocalUserRegistry
        { get { return s_LocalUserRegistry; } }

        public static string ProductName
        { get { return "Flow Grid"; } }

        public static string UserStorageFolderForHostingApp
        { get { return s_strUserStorageFolderForHostingApp; } }

        public static string CompanyNameForRegistryPath
        { get { return s_strCompanyNameForRegistryPath; } }

        #endregion

        #region Public Events

        public event GridUpdatedEventHandler GridUpdatedEvent;
        public event GridRequestEventHandler GridRequestEvent;

        #endregion

        #region Public Properties

        public IntPtr Win32Hwnd
        {
            set { m_hwndWin32 = value; }
            get { return m_hwndWin32; }
        }

        /// <summary>
        /// Set by the host that wants eSelectedProductTabChanged whenever another product tab is
        /// selected; off by default.
        /// </summary>
        public bool Fire_SelectedProductTabChanged_Event { get; set; } = false;

        public MainViewVM MainViewModel { get { return m_mainViewVM; } }

        #endregion

        #region Constructors

        public FlowGridCtrl()
        {
            // Use "" group seperators to remove thousands groupings and to render numbers in 'US format'
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-GB");
            Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.CurrencyGroupSeparator = "";
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberGroupSeparator = "";
            Thread.CurrentThread.CurrentCulture.NumberFormat.PercentGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.PercentGroupSeparator = "";

            InitializeComponent();

            // The product views' WinForms chart hosts must be disposed explicitly (MainViewVM.Dispose).
            Unloaded += FlowGridCtrl_Unloaded;
        }

        private void FlowGridCtrl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_mainViewVM != null)
                {
                    m_mainViewVM.Dispose();
                    m_mainViewVM = null;
                    DataContext = null;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
        }

        #endregion

        #region Siting

        public static void InitializeExternalSiting(string strExternalDocPath, int nAppFamily, string strUserStorageFolderForHostingApp)
        {
            InitializeExternalSiting(strExternalDocPath, nAppFamily, strUserStorageFolderForHostingApp, "");
        }

        /// <summary>
        /// Called by the host before the first control is made: the hosting application's family, its
        /// storage folder (SYVENORLite, ACE, SYVENOR, TAROLITE, TARO or TRAIL, in any case) and the
        /// company of its registry path (default "Jalroro Technology Ltd"). The first call also
        /// starts the trace log FlowGridCtrl.log in the user's data folder of that application.
        /// </summary>
        public static void InitializeExternalSiting(string strExternalDocPath, int nAppFamily, string strUserStorageFolderForHostingApp, string strCompanyNameForRegistryPath = "")
        {
            try
            {
                bool bInitializeTrace = (OBBEBEX.Shared.GUI32.AppFamily.eUnknown == s_appFamily);

                s_appFamily = (OBBEBEX.Shared.GUI32.AppFamily)nAppFamily;
                s_strUserStorageFolderForHostingApp = strUserStorageFolderForHostingApp;
                s_strCompanyNameForRegistryPath = string.IsNullOrWhiteSpace(strCompanyNameForRegistryPath) ? "Jalroro Technology Ltd" : strCompanyNameForRegistryPath;

                // The storage folder decides the registry key of the hosting app
                switch (strUserStorageFolderForHostingApp.ToUpperInvariant())
                {
                    case "SYVENORLITE": s_strUserRegistryForHostingAppName = "SYVENOR Lite"; break;
                    case "ACE": s_strUserRegistryForHostingAppName = "ACE"; break;
                    case "SYVENOR": s_strUserRegistryForHostingAppName = "SYVENOR"; break;
                    case "TAROLITE": s_strUserRegistryForHostingAppName = "TARO LITE"; break;
                    case "TARO": s_strUserRegistryForHostingAppName = "TARO (Refinery & Petro Chem)"; break;
                    case "TRAIL": s_strUserRegistryForHostingAppName = "TRAIL"; break;
                    default: throw new Exception("Unable to determine the registry folder to use for this hosting app!");
                }

                // Build registry accessors
                s_LocalUserRegistry = new RegistryAccess(false, s_strCompanyNameForRegistryPath, s_strUserRegistryForHostingAppName, true);

                if (bInitializeTrace)
                {
                    // Create and hook up Trace logger; a log that cannot be replaced is not written
                    string strFileName = FileUtils.GetApplicationCurrentUserDataDir(true) + "FlowGridCtrl.log";
                    try { File.Delete(strFileName); }
                    catch (Exception) { }

                    FileStream fs = null;
                    try { fs = new FileStream(strFileName, FileMode.CreateNew); }
                    catch (Exception) { }
                    if (fs != null)
                    {
                        Trace.Listeners.Add(new TextWriterTraceListener(fs));
                        Trace.AutoFlush = true;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
        }

        #endregion

        #region Data

        /// <summary>
        /// Loads the FlowGridPackage XML with the host's saved customizations (table id to grid
        /// layout XML). The first call builds the view model; later calls reload it, and a package
        /// with SingleTableUpdate="1" reloads only the tables it holds.
        /// </summary>
        public void SetData(string strXML, Dictionary<int, string> dictUserCustomizationsXML)
        {
            try
            {
                // The registry value DumpXmlPath names a file that receives the incoming XML
                string strDumpPath = LocalUserRegistry?.GetValue(RegistryAccess.kstrRegKeyDebugDumpXMLDataToDiskPath, "") as string;
                if (!string.IsNullOrWhiteSpace(strDumpPath))
                {
                    File.WriteAllText(strDumpPath, strXML);
                }

                if (m_mainViewVM == null)
                {
                    m_mainViewVM = new MainViewVM(this, strXML, dictUserCustomizationsXML);
                    DataContext = m_mainViewVM;
                }
                else
                {
                    m_mainViewVM.LoadFromXML(strXML, dictUserCustomizationsXML);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// TableID of the product on the selected tab; -1 when nothing is loaded or selected.
        /// </summary>
        public int GetSelectedTableID()
        {
            int nTableID = -1;
            try
            {
                FlowProductVM product = m_mainViewVM?.SelectedProduct;
                if (product != null)
                {
                    nTableID = product.TableIdentifier;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }

            return nTableID;
        }

        #endregion

        #region Notifications to the host

        /// <summary>
        /// Tells the host of a change in one table: the row added, changed or deleted, the reference
        /// row of an insert, the dates of a series to insert, or a validation, recalculation or tab
        /// change. The suspend flags tell the host which work it may put off during a bulk operation.
        /// </summary>
        public void OnGridUpdated(GridUpdatedEventArgs.ActionType actionType, int nTableID, string strPropertyName, FlowRowVM row, List<DateTime> listRowDateTimes, bool bSuspendValidation, bool bSuspendCalcNormalMaxCapTables, bool bInBulkUpdateOperation)
        {
            try
            {
                GridUpdatedEvent?.Invoke(this, new GridUpdatedEventArgs(actionType, nTableID, strPropertyName, row, listRowDateTimes,
                    bSuspendValidation, bSuspendCalcNormalMaxCapTables, bInBulkUpdateOperation));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Raises one request; the host answers in RetVal. False when no host listens.
        /// </summary>
        protected bool FireGridRequest(string strRequest, int tag, string strXML, string strParam1, string strParam2)
        {
            bool bRetVal = false;
            try
            {
                if (null != GridRequestEvent)
                {
                    GridRequestEventArgs e = new GridRequestEventArgs(strRequest, tag, strXML);
                    e.Param1 = strParam1;
                    e.Param2 = strParam2;

                    GridRequestEvent(this, e);

                    bRetVal = e.RetVal;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }

            return bRetVal;
        }

        /// <summary>
        /// The table's grid layout, for the host to keep and hand back with SetData.
        /// </summary>
        public void SaveUserCustomizationRequest(int nTableID, string strUserCustomizationsXML)
        {
            FireGridRequest("UserCustomization", 0, strUserCustomizationsXML, nTableID.ToString(), "");
        }

        public void FindInHierarchy(int tagItem)
        {
            FireGridRequest("FindInHierarchy", tagItem, "", "", "");
        }

        /// <summary>
        /// strTab, passed in the XML slot, names the page the host's properties should open on.
        /// </summary>
        public void ShowProperties(int tagItem, string strTab)
        {
            FireGridRequest("ShowProperties", tagItem, strTab, "", "");
        }

        /// <summary>
        /// The flags below go as "1" or "0" in Param2, the table in Param1. True when the host
        /// accepted the change.
        /// </summary>
        public bool SetNodeBoostRecoveryStateRequest(int nTableID, int tagNode, bool bState)
        {
            return FireGridRequest("SetNodeBoostRecoveryState", tagNode, "", nTableID.ToString(), bState ? "1" : "0");
        }

        public bool SetLockToNormalCapacityRequest(int nTableID, int tagBranch, bool bLock)
        {
            return FireGridRequest("SetLockToNormalCapacity", tagBranch, "", nTableID.ToString(), bLock ? "1" : "0");
        }

        public bool SetNoBottleneckRestrictionRequest(int nTableID, int tagBranch, bool bState)
        {
            return FireGridRequest("SetNoBottleneckRestriction", tagBranch, "", nTableID.ToString(), bState ? "1" : "0");
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// One change in one table, sent to the host.
        /// </summary>
        public class GridUpdatedEventArgs : EventArgs
        {
            public enum ActionType
            {
                eNone = 0,
                eAdding = 1,
                eUpdating = 2,
                eDeleting = 3,
                eInsertNew = 4,
                eInsertSeries = 5,
                eValidate = 6,
                eCalcNormalMaxCapTables = 7,
                eSelectedProductTabChanged = 8,
            }

            public GridUpdatedEventArgs(ActionType action, int nTableID, string strPropertyName, FlowRowVM row, List<DateTime> listRowDateTimes,
                bool bSuspendValidation, bool bSuspendCalcNormalMaxCapTables, bool bInBulkUpdateOperation)
            {
                Action = action;
                TableID = nTableID;
                PropertyName = strPropertyName;
                Row = row;
                RowDateTimes = listRowDateTimes;
                SuspendValidation = bSuspendValidation;
                SuspendCalcNormalMaxCapTables = bSuspendCalcNormalMaxCapTables;
                InBulkUpdateOperation = bInBulkUpdateOperation;
            }

            public ActionType Action { get; }

            /// <summary>
            /// The table's CapTableID.
            /// </summary>
            public int TableID { get; }

            public string PropertyName { get; }

            /// <summary>
            /// The row added, changed or deleted; for eInsertNew the selected row the insert refers
            /// to (null if none).
            /// </summary>
            public FlowRowVM Row { get; }

            /// <summary>
            /// For eInsertSeries, the dates of the rows to insert.
            /// </summary>
            public List<DateTime> RowDateTimes { get; }

            public bool SuspendValidation { get; }

            public bool SuspendCalcNormalMaxCapTables { get; }

            public bool InBulkUpdateOperation { get; }
        }

        /// <summary>
        /// A request to the host: Tag is the node or branch, Param1 the table id. The host answers
        /// in RetVal, which stays false when it ignores the request.
        /// </summary>
        public class GridRequestEventArgs : EventArgs
        {
            protected string m_strRequest = "";
            protected int m_tag;
            protected string m_strXML = "";
            protected string m_strParam1 = "";
            protected string m_strParam2 = "";
            protected bool m_bRetVal;

            public GridRequestEventArgs(string strRequest, int tag, string strXML)
            {
                m_strRequest = strRequest;
                m_tag = tag;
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

            public bool RetVal
            {
                get { return m_bRetVal; }
                set { m_bRetVal = value; }
            }
        }

        public delegate void GridUpdatedEventHandler(object sender, GridUpdatedEventArgs e);
        public delegate void GridRequestEventHandler(object sender, GridRequestEventArgs e);

        #endregion

        #region MFC Interface Implementation Code

        /// <summary>
        /// The view of the selected product; it takes the edit and pane commands.
        /// </summary>
        protected IViewMFCCommandTarget ActiveCommandTarget
        {
            get { return m_mainViewVM?.SelectedProductView; }
        }

        // IView implementation
        public void OnActivateView(bool bActivate)
        {
            if (!bActivate)
            {
                ActiveCommandTarget?.OnDeactivateView();
            }
        }

        public void OnInitialUpdate()
        {
        }

        public void OnUpdate()
        {
        }

        // ICommandTarget implementation
        public void Initialize(Microsoft.VisualC.MFC.ICommandSource cmdSource)
        {
            cmdSource.AddCommandHandler(ID_EDIT_CLEAR, new CommandHandler(OnEditClear));
            cmdSource.AddCommandUIHandler(ID_EDIT_CLEAR, new CommandUIHandler(OnUpdateEditClear));
            cmdSource.AddCommandHandler(ID_EDIT_UNDO, new CommandHandler(OnEditUndo));
            cmdSource.AddCommandUIHandler(ID_EDIT_UNDO, new CommandUIHandler(OnUpdateEditUndo));
            cmdSource.AddCommandHandler(ID_EDIT_REDO, new CommandHandler(OnEditRedo));
            cmdSource.AddCommandUIHandler(ID_EDIT_REDO, new CommandUIHandler(OnUpdateEditRedo));
            cmdSource.AddCommandHandler(ID_NEXT_PANE, new CommandHandler(OnNextPane));
            cmdSource.AddCommandHandler(ID_PREV_PANE, new CommandHandler(OnPrevPane));
            cmdSource.AddCommandHandler(ID_EDIT_COPY, new CommandHandler(OnEditCopy));
            cmdSource.AddCommandUIHandler(ID_EDIT_COPY, new CommandUIHandler(OnUpdateEditCopy));
            cmdSource.AddCommandHandler(ID_EDIT_CUT, new CommandHandler(OnEditCut));
            cmdSource.AddCommandUIHandler(ID_EDIT_CUT, new CommandUIHandler(OnUpdateEditCut));
            cmdSource.AddCommandHandler(ID_EDIT_PASTE, new CommandHandler(OnEditPaste));
            cmdSource.AddCommandUIHandler(ID_EDIT_PASTE, new CommandUIHandler(OnUpdateEditPaste));
            cmdSource.AddCommandHandler(ID_EDIT_SELECT_ALL, new CommandHandler(OnEditSelectAll));
            cmdSource.AddCommandUIHandler(ID_EDIT_SELECT_ALL, new CommandUIHandler(OnUpdateEditSelectAll));
        }

        protected void OnEditClear(uint cmdID) { ActiveCommandTarget?.OnEditClear(); }
        protected void OnUpdateEditClear(uint cmdID, ICommandUI cmdUI) { cmdUI.Enabled = ActiveCommandTarget?.OnUpdateEditClear() ?? false; }
        protected void OnEditCopy(uint cmdID) { ActiveCommandTarget?.OnEditCopy(); }
        protected void OnUpdateEditCopy(uint cmdID, ICommandUI cmdUI) { cmdUI.Enabled = ActiveCommandTarget?.OnUpdateEditCopy() ?? false; }
        protected void OnEditCut(uint cmdID) { ActiveCommandTarget?.OnEditCut(); }
        protected void OnUpdateEditCut(uint cmdID, ICommandUI cmdUI) { cmdUI.Enabled = ActiveCommandTarget?.OnUpdateEditCut() ?? false; }
        protected void OnEditPaste(uint cmdID) { ActiveCommandTarget?.OnEditPaste(); }
        protected void OnUpdateEditPaste(uint cmdID, ICommandUI cmdUI) { cmdUI.Enabled = ActiveCommandTarget?.OnUpdateEditPaste() ?? false; }
        protected void OnEditSelectAll(uint cmdID) { ActiveCommandTarget?.OnEditSelectAllCells(); }
        protected void OnUpdateEditSelectAll(uint cmdID, ICommandUI cmdUI) { cmdUI.Enabled = ActiveCommandTarget?.OnUpdateEditSelectAllCells() ?? false; }
        protected void OnEditUndo(uint cmdID) { ActiveCommandTarget?.OnEditUndo(); }
        protected void OnUpdateEditUndo(uint cmdID, ICommandUI cmdUI) { cmdUI.Enabled = ActiveCommandTarget?.OnUpdateEditUndo() ?? false; }
        protected void OnEditRedo(uint cmdID) { ActiveCommandTarget?.OnEditRedo(); }
        protected void OnUpdateEditRedo(uint cmdID, ICommandUI cmdUI) { cmdUI.Enabled = ActiveCommandTarget?.OnUpdateEditRedo() ?? false; }
        protected void OnNextPane(uint cmdID) { ActiveCommandTarget?.OnNextPane(); }
        protected void OnPrevPane(uint cmdID) { ActiveCommandTarget?.OnPrevPane(); }

        #endregion
    }
}

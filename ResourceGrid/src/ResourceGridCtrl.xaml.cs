/*
 * Own code: the entry control of the resource grid, which the native host creates in its resource
 * view (CResourceGridView, view id 19) and casts to ResourceGridCtrl. It follows the other grid
 * controls: static siting (registry, log), SetData with the host's document XML, MFC edit commands
 * routed to the view, and GridUpdated / GridRequest events back to the host. The document model
 * comes from IocConfiguration (MEF, DocumentModelPCL*.dll) and lists the resources under the root tag.
 */
namespace ResourceGrid
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.VisualC.MFC;
    using ResourceGrid.Services;
    using ResourceGrid.ViewModel;
    using Syvenor.DocumentModel.Interfaces;

    /// <summary>
    /// Interaction logic for ResourceGridCtrl.xaml
    /// </summary>
    public partial class ResourceGridCtrl : UserControl, IView, ICommandTarget
    {
        #region Events

        public event GridUpdatedEventHandler GridUpdatedEvent;
        public event GridRequestEventHandler GridRequestEvent;

        /// <summary>
        /// Arguments the control raises to the host after a resource is updated or deleted. The
        /// payload is the resource's XML from SaveToXML and its tag.
        /// </summary>
        public class GridUpdatedEventArgs : EventArgs
        {
            public enum ActionType
            {
                eNone,
                eAdding,
                eUpdating,
                eDeleting
            };

            public ActionType Action { get; set; }

            public int Tag { get; set; }

            public string XML { get; set; }

            public GridUpdatedEventArgs(ActionType action, int tag, string strXML)
            {
                Action = action;
                Tag = tag;
                XML = strXML;
            }
        }

        /// <summary>
        /// Arguments for a named request to the host (Request is the verb): SetSelection (tags in
        /// Info, comma separated), ShowProperties (tab in XML), DisplaySelectResource and
        /// UserCustomization (grid layout in XML).
        /// </summary>
        public class GridRequestEventArgs : EventArgs
        {
            public string Request { get; set; }

            public int Tag { get; set; }

            public string XML { get; set; }

            public string Info { get; set; } = "";

            public GridRequestEventArgs(string strRequest, int tag, string strXML)
            {
                Request = strRequest;
                Tag = tag;
                XML = strXML;
            }
        }

        public delegate void GridUpdatedEventHandler(object sender, GridUpdatedEventArgs e);
        public delegate void GridRequestEventHandler(object sender, GridRequestEventArgs e);

        /// <summary>
        /// The host's MFC command ids (ID_EDIT_COPY = 57634 = 0xE122 and so on).
        /// </summary>
        public const uint ID_EDIT_COPY = 57634;
        public const uint ID_EDIT_CUT = 57635;
        public const uint ID_EDIT_PASTE = 57637;
        public const uint ID_EDIT_CLEAR = 57632;
        public const uint ID_NEXT_PANE = 57680;
        public const uint ID_PREV_PANE = 57681;
        public const uint ID_EDIT_UNDO = 57643;
        public const uint ID_EDIT_REDO = 57644;
        public const uint ID_EDIT_SEARCH = 32937;

        #endregion

        #region Fields

        protected IntPtr m_hwndWin32 = IntPtr.Zero;
        protected IocConfiguration m_iocConfiguration = null;
        protected ResourceGridViewModel m_vmResources = null;
        private ICommandSource m_cmdSource;

        protected static GUI32.AppFamilyIDCodes s_appFamilyCode = GUI32.AppFamilyIDCodes.eUnknown;
        protected static string s_strUserStorageFolderForHostingApp = "";
        protected static string s_strCompanyNameForRegistryPath = "";
        protected static string s_strUserRegistryForHostingAppName = "";
        protected static RegistryAccess s_LocalUserRegistry = null;

        #endregion

        #region Constructors

        public ResourceGridCtrl()
        {
            // As in the other grid controls: the UI thread is forced to en-GB with no group
            // separators, which the document model's number parsing (current culture) relies on.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-GB");
            Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.CurrencyGroupSeparator = "";
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberGroupSeparator = "";
            Thread.CurrentThread.CurrentCulture.NumberFormat.PercentGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.PercentGroupSeparator = "";

            InitializeComponent();
        }

        #endregion

        #region Public Properties

        public IntPtr Win32Hwnd
        {
            set { m_hwndWin32 = value; }
            get { return m_hwndWin32; }
        }

        public ResourceGridViewModel GridViewModel
        {
            get { return m_vmResources; }
        }

        public static string ProductName
        {
            get { return "Resource Grid"; }
        }

        /// <summary>
        /// Set by a host that runs the grid for the sensitivity manager rather than SYVENOR/TARO.
        /// </summary>
        public static bool SensitivityManagerMode { get; set; }

        public static RegistryAccess LocalUserRegistry
        {
            get { return s_LocalUserRegistry; }
        }

        public static string UserStorageFolderForHostingApp
        {
            get { return s_strUserStorageFolderForHostingApp; }
        }

        public static string CompanyNameForRegistryPath
        {
            get { return s_strCompanyNameForRegistryPath; }
        }

        #endregion

        #region Siting and data

        public static void InitializeExternalSiting(string strExternalDocPath, int nAppFamily, string strUserStorageFolderForHostingApp)
        {
            InitializeExternalSiting(strExternalDocPath, nAppFamily, strUserStorageFolderForHostingApp, "");
        }

        /// <summary>
        /// Sets the process-wide hosting context (registry key, user data folder, log) before
        /// SetData. An unknown storage folder is reported and leaves no registry accessor.
        /// </summary>
        public static void InitializeExternalSiting(string strExternalDocPath, int nAppFamily, string strUserStorageFolderForHostingApp, string strCompanyNameForRegistryPath)
        {
            bool bSave = false;

            try
            {
                // The log is set up on the first call only.
                if (GUI32.AppFamilyIDCodes.eUnknown == s_appFamilyCode)
                    bSave = true;
                s_appFamilyCode = (GUI32.AppFamilyIDCodes)nAppFamily;
                s_strUserStorageFolderForHostingApp = strUserStorageFolderForHostingApp;
                if (!string.IsNullOrWhiteSpace(strCompanyNameForRegistryPath))
                    s_strCompanyNameForRegistryPath = strCompanyNameForRegistryPath;
                else
                    s_strCompanyNameForRegistryPath = @"Jalroro Technology Ltd";

                if (string.Compare(strUserStorageFolderForHostingApp, "SYVENORLite", true) == 0)
                    s_strUserRegistryForHostingAppName = @"SYVENOR Lite";
                else if (string.Compare(strUserStorageFolderForHostingApp, "ACE", true) == 0)
                    s_strUserRegistryForHostingAppName = @"ACE";
                else if (string.Compare(strUserStorageFolderForHostingApp, "SYVENOR", true) == 0)
                    s_strUserRegistryForHostingAppName = @"SYVENOR";
                else if (string.Compare(strUserStorageFolderForHostingApp, "TAROLITE", true) == 0)
                    s_strUserRegistryForHostingAppName = @"TARO LITE";
                else if (string.Compare(strUserStorageFolderForHostingApp, "TARO", true) == 0)
                    s_strUserRegistryForHostingAppName = @"TARO (Refinery & Petro Chem)";
                else if (string.Compare(strUserStorageFolderForHostingApp, "TRAIL", true) == 0)
                    s_strUserRegistryForHostingAppName = @"TRAIL";
                else
                    throw new Exception(@"Unable to determine the registry folder to use for this hosting app!");

                s_LocalUserRegistry = new RegistryAccess(false, s_strCompanyNameForRegistryPath, s_strUserRegistryForHostingAppName, true);

                if (bSave)
                {
                    string strTraceFilePath = FileUtils.GetApplicationCurrentUserDataDir(true) + @"ResourceGridCtrl.log";
                    if (File.Exists(strTraceFilePath))
                    {
                        File.Delete(strTraceFilePath);
                    }
                    Trace.Listeners.Add(new TextWriterTraceListener(new FileStream(strTraceFilePath, FileMode.CreateNew)));
                    Trace.AutoFlush = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, ResourceGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Loads the host's document into a document model obtained through MEF and shows the
        /// resources that have tagRootTarget as an ancestor. strUserCustomizationsXML is the grid
        /// layout the host saved from an earlier UserCustomization request ("" for none).
        /// </summary>
        public void SetData(string strXML, int tagRootTarget, string strUserCustomizationsXML)
        {
            try
            {
                m_iocConfiguration?.Release();
                m_iocConfiguration = new IocConfiguration();
                m_iocConfiguration.Resolve();

                IDocumentModel docModel = m_iocConfiguration.DocumentModel;
                docModel.LoadFromXML(strXML);

                m_vmResources = new ResourceGridViewModel(this, docModel, tagRootTarget);
                // Set before the view gets the model, because the view loads the layout from it.
                m_vmResources.LoadUserCustomizationsXMLFromExternal(strUserCustomizationsXML);
                m_vmResources.ResourceItemDeleted += m_vmResources_ResourceItemDeleted;
                foreach (INotifyPropertyChanged resource in m_vmResources.Resources.OfType<INotifyPropertyChanged>())
                {
                    resource.PropertyChanged += Resource_PropertyChanged;
                }

                m_viewResourceGrid.ViewModel = m_vmResources;
                m_vmResources.PerformPostDataLoadInitialization();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ResourceGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Makes the resource of this tag the grid's active record; ignored before SetData.
        /// </summary>
        public void SetSelectedResource(int tagSelectResource)
        {
            m_vmResources?.SelectResourceInGrid(tagSelectResource);
        }

        #endregion

        #region Reports to the host

        /// <summary>
        /// An edit of a resource in the grid (a skill edit shows as a change of its crew).
        /// </summary>
        private void Resource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IResourceItem resource = sender as IResourceItem;
            if (resource != null)
            {
                OnGridUpdated(GridUpdatedEventArgs.ActionType.eUpdating, resource);
            }
        }

        private void m_vmResources_ResourceItemDeleted(object sender, ResourceGridViewModel.ResourceItemDeletedEventArgs e)
        {
            (e.DeletedResource as INotifyPropertyChanged).PropertyChanged -= Resource_PropertyChanged;
            OnGridUpdated(GridUpdatedEventArgs.ActionType.eDeleting, e.DeletedResource);
        }

        public void OnGridUpdated(GridUpdatedEventArgs.ActionType actionType, IResourceItem resource)
        {
            try
            {
                GridUpdatedEvent?.Invoke(this, new GridUpdatedEventArgs(actionType, resource.Tag, resource.SaveToXML().ToString()));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ResourceGridCtrl.ProductName);
            }
        }

        protected void OnGridRequest(GridRequestEventArgs eventArgs)
        {
            try
            {
                GridRequestEvent?.Invoke(this, eventArgs);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ResourceGridCtrl.ProductName);
            }
        }

        public void DisplaySelectResource(IResourceItem resource)
        {
            OnGridRequest(new GridRequestEventArgs("DisplaySelectResource", resource.Tag, ""));
        }

        public void ShowProperties(IResourceItem resource, string strTab)
        {
            // The tab name goes in the XML slot; "" means no particular tab.
            OnGridRequest(new GridRequestEventArgs("ShowProperties", resource.Tag, strTab));
        }

        public void SaveUserCustomizationRequest(string strUserCustomizationsXML)
        {
            OnGridRequest(new GridRequestEventArgs("UserCustomization", 0, strUserCustomizationsXML));
        }

        /// <summary>
        /// The selected tags go to the host joined with commas, e.g. "12,14".
        /// </summary>
        public void SetSelection(List<int> listTags)
        {
            OnGridRequest(new GridRequestEventArgs("SetSelection", 0, "") { Info = string.Join(",", listTags) });
        }

        #endregion

        #region IView

        public void OnActivateView(bool bActivate)
        {
            if (bActivate)
                m_viewResourceGrid.OnActivateView();
            else
                m_viewResourceGrid.OnDeactivateView();
        }

        public void OnInitialUpdate()
        {
        }

        public void OnUpdate()
        {
        }

        #endregion

        #region ICommandTarget

        /// <summary>
        /// Registers the edit and pane commands with the host's command source, which calls them
        /// back by id.
        /// </summary>
        public void Initialize(ICommandSource cmdSource)
        {
            m_cmdSource = cmdSource;

            cmdSource.AddCommandHandler(ID_EDIT_CLEAR, id => m_viewResourceGrid.OnEditClear());
            cmdSource.AddCommandUIHandler(ID_EDIT_CLEAR, (id, ui) => ui.Enabled = m_viewResourceGrid.OnUpdateEditClear());
            cmdSource.AddCommandHandler(ID_EDIT_UNDO, id => m_viewResourceGrid.OnEditUndo());
            cmdSource.AddCommandUIHandler(ID_EDIT_UNDO, (id, ui) => ui.Enabled = m_viewResourceGrid.OnUpdateEditUndo());
            cmdSource.AddCommandHandler(ID_EDIT_REDO, id => m_viewResourceGrid.OnEditRedo());
            cmdSource.AddCommandUIHandler(ID_EDIT_REDO, (id, ui) => ui.Enabled = m_viewResourceGrid.OnUpdateEditRedo());
            cmdSource.AddCommandHandler(ID_NEXT_PANE, id => m_viewResourceGrid.OnNextPane());
            cmdSource.AddCommandHandler(ID_PREV_PANE, id => m_viewResourceGrid.OnPrevPane());
            cmdSource.AddCommandHandler(ID_EDIT_COPY, id => m_viewResourceGrid.OnEditCopy());
            cmdSource.AddCommandUIHandler(ID_EDIT_COPY, (id, ui) => ui.Enabled = m_viewResourceGrid.OnUpdateEditCopy());
            cmdSource.AddCommandHandler(ID_EDIT_CUT, id => m_viewResourceGrid.OnEditCut());
            cmdSource.AddCommandUIHandler(ID_EDIT_CUT, (id, ui) => ui.Enabled = m_viewResourceGrid.OnUpdateEditCut());
            cmdSource.AddCommandHandler(ID_EDIT_PASTE, id => m_viewResourceGrid.OnEditPaste());
            cmdSource.AddCommandUIHandler(ID_EDIT_PASTE, (id, ui) => ui.Enabled = m_viewResourceGrid.OnUpdateEditPaste());
            cmdSource.AddCommandHandler(ID_EDIT_SEARCH, id => m_viewResourceGrid.OnEditSearch());
        }

        /// <summary>
        /// Ignored until Initialize has supplied a command source.
        /// </summary>
        public void PostCommandToCommandSource(uint cmdID)
        {
            m_cmdSource?.PostCommand(cmdID);
        }

        #endregion
    }
}

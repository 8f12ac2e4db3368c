/*
 * Hosts a WPF block grid and a transient grid, either side by side or stacked, and passes their
 * changes on to a hosting application through two events. The host first calls the static
 * InitializeExternalSiting to set process-wide settings and build the registry accessor, then
 * calls SetData to build the two view models and bind them to the views. Edits in either grid come
 * back through list-change and adding-new handlers, which serialize the affected block and raise
 * GridUpdatedEvent. Other needs, such as transient data, selection and properties, go out as named
 * requests on GridRequestEvent. Host menu commands registered by Initialize(ICommandSource) are
 * routed to whichever grid holds keyboard focus.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Markup;
using System.Windows.Input;

using ParallelBlockGrid.Model;
using ParallelBlockGrid.Shared;
using ParallelBlockGrid.View;

using Microsoft.VisualC.MFC;

namespace ParallelBlockGrid
{
    /// <summary>
    /// Interaction logic for ParallelBlockGridCtrl.xaml
    /// </summary>
    public partial class ParallelBlockGridCtrl : UserControl, IView, ICommandTarget
    {
        /// <summary>
        /// Holds the current layout, and DisplayOrientationToggle flips between the two members.
        /// The backing field is never assigned before the first toggle, so it starts at the first
        /// member (value 0), and the first toggle therefore takes the branch that builds the
        /// side-by-side layout.
        /// </summary>
        public enum OrientationType
        {
            eVertical,
            eHorizontal
        };

        /// <summary>
        /// The host passes this as a plain int to InitializeExternalSiting, which casts it without
        /// any range check. Members without an initializer take 0, 1, 2 and so on in declaration
        /// order. Inserting or reordering members therefore changes which member a given host
        /// integer lands on. Only the last member has a pinned value.
        /// </summary>
        public enum AppFamilyIDCodes
        {
            eUnknown,
            eTaro,
            eSyvenor,
            eCLIB32,
            eTrail,
            eOffOp,
            eOldACE,
            eRefinery,
            eDefence,
            eOldACEPlus,
            e16BitFile = 999
        };

        #region Events

        /// <summary>
        /// Raised by OnGridUpdated after a block is added, changed or deleted. It carries the
        /// block's serialized XML and its tag.
        /// </summary>
        public event GridUpdatedEventHandler GridUpdatedEvent;
        /// <summary>
        /// Raised for every named request the control sends to the host. The Request string selects
        /// the meaning, and some callers read answers back from the same args object after the
        /// handlers return.
        /// </summary>
        public event GridRequestEventHandler GridRequestEvent;

        /// <summary>
        /// Payload for GridUpdatedEvent. The action says what happened to the block, Tag identifies
        /// it, and XML is the block as serialized by the view model at the moment the event was
        /// raised.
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

            protected ActionType m_actionType;
            protected int m_tagPB;

            public ActionType Action
            {
                get { return m_actionType; }
                set { m_actionType = value; }
            }

            /// <summary>
            /// Writable so that, for an add, a handler can hand back the identifier the host
            /// assigned. OnGridUpdated copies it into the block only when the action is eAdding.
            /// </summary>
            public int Tag
            {
                get { return m_tagPB; }
                set { m_tagPB = value; }
            }

            public string XML
            {
                get { return m_strXML; }
                set { m_strXML = value; }
            }

            protected string m_strXML = "";

            public GridUpdatedEventArgs(ActionType action, int tagPB, string strXML)
            {
                m_actionType = action;
                m_tagPB = tagPB;
                m_strXML = strXML;
            }
        }

        /// <summary>
        /// General request envelope shared by every outgoing request. The same instance is read
        /// again after the event returns, so handlers answer by setting its properties rather than
        /// by a return value.
        /// </summary>
        public class GridRequestEventArgs : EventArgs
        {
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

            /// <summary>
            /// Used in both directions. It is input for the user-customization request and carries
            /// the tab name for ShowProperties. It is output for the transient-data request, where
            /// the host writes the XML that RequestUnitTransientDataFromGUI then parses.
            /// </summary>
            public string XML
            {
                get { return m_strXML; }
                set { m_strXML = value; }
            }

            /// <summary>
            /// SetSelection puts the comma-separated tag list here.
            /// </summary>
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
            /// The third argument fills XML. Info and the Param fields keep their empty-string
            /// defaults until a caller sets them.
            /// </summary>
            public GridRequestEventArgs(string strRequest, int tagConditionalActivity, string strXML)
            {
                m_strRequest = strRequest;
                m_tag = tagConditionalActivity;
                m_strXML = strXML;
            }
        }

        public delegate void GridUpdatedEventHandler(object sender, GridUpdatedEventArgs e);
        public delegate void GridRequestEventHandler(object sender, GridRequestEventArgs e);

        /// <summary>
        /// Command numbers that Initialize(ICommandSource) registers with the host's command
        /// source. The host must route these same numbers for the handlers below to be reached.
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

        #region Constructors, Destructors, and In-place Constructors

        protected IntPtr m_hwndWin32 = IntPtr.Zero;
        /// <summary>
        /// Change guid of the block most recently forwarded by ParallelBlockUpdatedInGrid. It
        /// starts as a fresh guid so that the first comparison against a block's guid does not
        /// match.
        /// </summary>
        protected Guid m_guidLastChange = System.Guid.NewGuid();
        protected Guid m_guidLastTriggerSetChange = System.Guid.NewGuid();
        /// <summary>
        /// Replaced on every SetData call and null until the first successful one. Several public
        /// methods check it for null before using it.
        /// </summary>
        protected ParallelBlockGridViewModel m_vmParallelBlocks = null;
        /// <summary>
        /// Built in SetData on top of the block view model. Its Block property is the block whose
        /// transient rows are shown and is what transient edits are reported against.
        /// </summary>
        protected TransientGridViewModel m_vmTransientGrid = null;
        protected OrientationType m_orientationType;

        /// <summary>
        /// Static settings shared by every instance in the process. They are written only by
        /// InitializeExternalSiting and CreateRegistryAccessors, so calling those again affects
        /// controls that already exist.
        /// </summary>
        protected static AppFamilyIDCodes s_appFamilyCode = AppFamilyIDCodes.eUnknown;
        protected static string s_strUserStorageFolderForHostingApp = "";
        protected static string s_strCompanyNameForRegistryPath = "";
        protected static string s_strUserRegistryForHostingAppName = "";
        protected static string s_strHostingAppDisplayName = "";
        protected static string s_strExternalSitedDocPath = "";
        /// <summary>
        /// Stays null until CreateRegistryAccessors succeeds. SetData checks for that before
        /// reading its debug setting.
        /// </summary>
        protected static RegistryAccess s_LocalUserRegistry = null;

        static ParallelBlockGridCtrl()
        {
        }

        public ParallelBlockGridCtrl()
        {
            // Forces the en-GB culture on the calling thread and clears every group separator, so
            // numbers format without thousands grouping; for example, 12345.6 becomes "12345.6"
            // rather than "12,345.6". This affects everything else that runs on the same thread,
            // not just this control. A newly constructed CultureInfo is writable, which is why its
            // NumberFormat can be changed here. It is done before InitializeComponent and
            // Initialize so that anything they format already sees it.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-GB");

            Thread.CurrentThread.CurrentCulture.NumberFormat.CurrencyGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.CurrencyGroupSeparator = "";
            Thread.CurrentThread.CurrentCulture.NumberFormat.NumberGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberGroupSeparator = "";
            Thread.CurrentThread.CurrentCulture.NumberFormat.PercentGroupSeparator = "";
            Thread.CurrentThread.CurrentUICulture.NumberFormat.PercentGroupSeparator = "";

            // Creates the named XAML elements, such as the main and internal grids, the splitters,
            // the button image and the two views, which the layout and command-routing methods use
            // directly.
            InitializeComponent();

            Initialize();

            this.Unloaded += new RoutedEventHandler(ParallelBlockGridCtrl_Unloaded);
        }

        protected void Initialize()
        {
        }

        private void ParallelBlockGridCtrl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Same field as SetWin32Hwnd; either path may be used to store the handle.
        /// </summary>
        public IntPtr Win32Hwnd
        {
            set { m_hwndWin32 = value; }
            get { return m_hwndWin32; }
        }

        public static RegistryAccess LocalUserRegistry
        {
            get { return s_LocalUserRegistry; }
        }
        /// <summary>
        /// Used as the caption of every error message box this control shows.
        /// </summary>
        public static string ProductName
        {
            get { return "Parallel Block Grid"; }
        }
        /// <summary>
        /// Reflects the most recent InitializeExternalSiting call and stays eUnknown until then.
        /// </summary>
        public static AppFamilyIDCodes AppFamilyCode
        {
            get { return s_appFamilyCode; }
        }
        public static string UserStorageFolderForHostingApp
        {
            get { return s_strUserStorageFolderForHostingApp; }
        }
        public static string UserRegistryForHostingAppName
        {
            get { return s_strUserRegistryForHostingAppName; }
        }
        public static string CompanyNameForRegistryPath
        {
            get { return s_strCompanyNameForRegistryPath; }
        }
        protected static string HostingAppDisplayName
        {
            get { return s_strHostingAppDisplayName; }
        }

        public static string ExternalSitedDocPath
        {
            get { return s_strExternalSitedDocPath; }
        }

        #endregion

        #region Methods

        public void SetWin32Hwnd(IntPtr hwndWin32)
        {
            m_hwndWin32 = hwndWin32;
        }

        /// <summary>
        /// Overload without a company name. The four-argument version then substitutes its built-in
        /// default.
        /// </summary>
        public static void InitializeExternalSiting(string strExternalDocPath, int nAppFamily, string strUserStorageFolderForHostingApp)
        {
            InitializeExternalSiting(strExternalDocPath, nAppFamily, strUserStorageFolderForHostingApp, "");
        }

        public static void InitializeExternalSiting(string strExternalDocPath, int nAppFamily, string strUserStorageFolderForHostingApp, string strCompanyNameForRegistryPath)
        {
            // Marks this call as the first setup when the family code is still eUnknown; only then
            // is the trace log recreated. A call that passes 0 leaves the code at eUnknown, so the
            // next call recreates the log again.
            bool bSave = false;

            try
            {
                if (AppFamilyIDCodes.eUnknown == s_appFamilyCode)
                    bSave = true;
                // The cast is not checked. These assignments happen before the folder name is
                // validated, so a call that later throws still leaves the new family code,
                // document path and storage folder in place.
                s_appFamilyCode = (AppFamilyIDCodes)nAppFamily;
                s_strExternalSitedDocPath = strExternalDocPath;
                s_strUserStorageFolderForHostingApp = strUserStorageFolderForHostingApp;
                // A null, empty or whitespace-only company name falls back to a fixed default.
                if (!string.IsNullOrWhiteSpace(strCompanyNameForRegistryPath))
                    s_strCompanyNameForRegistryPath = strCompanyNameForRegistryPath;
                else
                    s_strCompanyNameForRegistryPath = @"Jalroro Technology Ltd";

                // The storage folder name is compared case-insensitively against a fixed list to
                // choose the registry key name and the display name. Because each comparison is a
                // full-string equality, the order of the tests does not change the outcome. A name
                // outside the list throws, and the outer catch turns that into a message box,
                // which skips both the registry accessor and the trace-log setup.
                if (string.Compare(strUserStorageFolderForHostingApp, "SYVENORLite", true) == 0)
                {
                    s_strUserRegistryForHostingAppName = @"SYVENOR Lite";
                    s_strHostingAppDisplayName = @"SYVENOR Lite";
                }
                else if (string.Compare(strUserStorageFolderForHostingApp, "ACE", true) == 0)
                {
                    s_strUserRegistryForHostingAppName = @"ACE";
                    s_strHostingAppDisplayName = @"ACE";
                }
                else if (string.Compare(strUserStorageFolderForHostingApp, "SYVENOR", true) == 0)
                {
                    s_strUserRegistryForHostingAppName = @"SYVENOR";
                    s_strHostingAppDisplayName = @"SYVENOR";
                }
                else if (string.Compare(strUserStorageFolderForHostingApp, "TAROLITE", true) == 0)
                {
                    s_strUserRegistryForHostingAppName = @"TARO LITE";
                    s_strHostingAppDisplayName = @"TARO LITE";
                }
                else if (string.Compare(strUserStorageFolderForHostingApp, "TARO", true) == 0)
                {
                    s_strUserRegistryForHostingAppName = @"TARO (Refinery & Petro Chem)";
                    s_strHostingAppDisplayName = @"TARO";
                }
                else if (string.Compare(strUserStorageFolderForHostingApp, "TRAIL", true) == 0)
                {
                    s_strUserRegistryForHostingAppName = @"TRAIL";
                    s_strHostingAppDisplayName = @"TRAIL";
                }
                else
                    throw new Exception(@"Unable to determine the registry folder to use for this hosting app!");

                // Depends on the registry name chosen just above, which is why it follows the name
                // matching.
                CreateRegistryAccessors();

                if (bSave)
                {
                    // The log file sits in the current user's application data folder as returned
                    // by FileUtils, with a fixed file name appended.
                    string strTraceFilePath = FileUtils.GetApplicationCurrentUserDataDir(true) + @"ParallelBlockGridCtrl.log";
                    // Deleting first lets FileMode.CreateNew succeed. If the delete fails, for
                    // example because the file is locked, CreateNew throws, fs stays null and no
                    // listener is added, with no error shown.
                    if (File.Exists(strTraceFilePath))
                    {
                        try
                        {
                            File.Delete(strTraceFilePath);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    FileStream fs = null;
                    try
                    {
                        fs = new FileStream(strTraceFilePath, FileMode.CreateNew);
                    }
                    catch (Exception)
                    {
                    }
                    if (null != fs)
                    {
                        fs.Seek(0, SeekOrigin.End);
                        TextWriterTraceListener traceListener = new System.Diagnostics.TextWriterTraceListener(fs);
                        // Adds a listener that writes to the file and turns on AutoFlush, so every
                        // Trace.WriteLine in the catch blocks below reaches disk straight away.
                        System.Diagnostics.Trace.Listeners.Add(traceListener);
                        System.Diagnostics.Trace.AutoFlush = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user rather than rethrown, so the host gets no failure
                // signal from this call.
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        private void _btnToggleOrientation_Click(object sender, RoutedEventArgs e)
        {
            DisplayOrientationToggle();
        }

        /// <summary>
        /// Moves the block grid view between two parent grids and rebuilds row and column sizes, so
        /// the two grids sit either side by side or one above the other. m_orientationType records
        /// which layout is current and decides the direction of the next toggle.
        /// </summary>
        protected void DisplayOrientationToggle()
        {
            try
            {
                // Switching to the stacked layout: columns 0 and 1 of _gridMain collapse to zero
                // and column 2 takes all the width. The block grid then moves into _gridInternal,
                // above the transient grid.
                if (OrientationType.eHorizontal == m_orientationType)
                {
                    _gridMain.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Pixel);
                    _gridMain.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Pixel);
                    _gridMain.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);

                    _splitterHorizontal.Visibility = System.Windows.Visibility.Hidden;
                    // Remove comes before Add because a WPF element can belong to only one panel
                    // at a time, and adding it while it still has a parent throws.
                    _gridMain.Children.Remove(m_viewParallelBlockGrid);
                    _gridInternal.Children.Add(m_viewParallelBlockGrid);

                    _gridInternal.RowDefinitions.Clear();
                    // The rows are 2*, Auto and 1*, holding the block grid, the splitter and the
                    // transient grid. With 600 px left after the splitter, the block grid gets 400
                    // px and the transient grid gets 200 px.
                    _gridInternal.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });
                    _gridInternal.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
                    _gridInternal.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

                    System.Windows.Controls.Grid.SetColumn(m_viewParallelBlockGrid, 0);
                    System.Windows.Controls.Grid.SetRow(m_viewParallelBlockGrid, 0);

                    _splitterVerticalTop.Visibility = System.Windows.Visibility.Visible;

                    System.Windows.Controls.Grid.SetRow(_splitterVerticalTop, 1);

                    System.Windows.Controls.Grid.SetRow(m_viewTransientGrid, 2);

                    m_orientationType = OrientationType.eVertical;
                }
                else
                {
                    // Switching to the side-by-side layout with columns of 1.5*, Auto and 1*. With
                    // 1000 px left after the splitter column, the block grid in column 0 gets 600
                    // px and column 2 gets 400 px.
                    _gridMain.ColumnDefinitions[0].Width = new GridLength(1.5, GridUnitType.Star);
                    _gridMain.ColumnDefinitions[1].Width = new GridLength(0, GridUnitType.Auto);
                    _gridMain.ColumnDefinitions[2].Width = new GridLength(1, GridUnitType.Star);

                    _splitterHorizontal.Visibility = System.Windows.Visibility.Visible;
                    // Moves the block grid out of _gridInternal and back into column 0 of
                    // _gridMain, again removing it before adding it.
                    _gridInternal.Children.Remove(m_viewParallelBlockGrid);
                    _gridMain.Children.Add(m_viewParallelBlockGrid);

                    _gridInternal.RowDefinitions.Clear();
                    // The transient grid moves to row 0, which takes all the height at 1*. The
                    // trailing 0* row gets no space, and the hidden splitter is parked in row 0
                    // too.
                    _gridInternal.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                    _gridInternal.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Auto) });
                    _gridInternal.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(0, GridUnitType.Star) });

                    System.Windows.Controls.Grid.SetColumn(m_viewParallelBlockGrid, 0);
                    System.Windows.Controls.Grid.SetRow(m_viewParallelBlockGrid, 0);

                    _splitterVerticalTop.Visibility = System.Windows.Visibility.Hidden;

                    System.Windows.Controls.Grid.SetRow(_splitterVerticalTop, 0);

                    System.Windows.Controls.Grid.SetRow(m_viewTransientGrid, 0);

                    m_orientationType = OrientationType.eHorizontal;
                }

                // The button image is chosen from the new orientation, since m_orientationType has
                // already been updated above.
                string strImageResource = (OrientationType.eHorizontal != m_orientationType) ? "ViewExplorer" : "ViewVertical";

                System.Windows.Media.Imaging.BitmapImage bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                bitmapImage.BeginInit();
                // Pack URI into this assembly's Resources folder. The resource name must match one
                // of the two image file names chosen above.
                bitmapImage.UriSource = new Uri(string.Format("pack://application:,,,/ParallelBlockGridCtrl;component/Resources/{0}.png", strImageResource));
                bitmapImage.EndInit();

                _imgToggleOrientationButton.Source = bitmapImage;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Rebuilds the static registry accessor that all instances share. It needs
        /// InitializeExternalSiting to have set the hosting-app registry name first. Otherwise the
        /// thrown error is shown as a message box, and s_LocalUserRegistry keeps its previous
        /// value, which is null on the first call.
        /// </summary>
        protected static void CreateRegistryAccessors()
        {
            try
            {
                if (string.IsNullOrEmpty(s_strUserRegistryForHostingAppName))
                    throw new Exception(@"Unable to create registry accessors as InitalizeExternalSiting has not been called.");

                s_LocalUserRegistry = new RegistryAccess(false, s_strCompanyNameForRegistryPath, s_strUserRegistryForHostingAppName, true);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }
        /// <summary>
        /// Loads new data from the host. It dumps the XML if the debug setting is on, replaces both
        /// view models, binds them to the views, wires the change handlers and selects the block
        /// whose tag is tagSelectPB.
        /// </summary>
        public void SetData(string strXML, int tagSelectPB, string strUserCustomizationsXML)
        {
            try
            {
                // A registry value of exactly 1 dumps the incoming XML to a fixed file, replacing
                // any earlier dump.
                if (LocalUserRegistry != null && 1 == (int)LocalUserRegistry.GetValue("DebugDumpXMLDataToDisk", 0))
                {
                    string strFilePath = @"c:\temp\ParallelBlockGrid.xml";
                    if (File.Exists(strFilePath))
                        File.Delete(strFilePath);

                    using (System.IO.StreamWriter sw = new StreamWriter(strFilePath, true, Encoding.Unicode))
                    {
                        sw.WriteLine(strXML);
                    }
                }

                // Each call builds both view models from scratch, and nothing from the previous
                // ones is carried over.
                m_vmParallelBlocks = new ParallelBlockGridViewModel(this, strXML, strUserCustomizationsXML);

                // Suppression stays on while the view is bound, the handlers are attached and the
                // first selection is made. During that time m_vmParallelBlocks_ListChanged ignores
                // item changes, so loading does not send update events to the host.
                m_vmParallelBlocks.SuppressGUIUpdates = true;
                m_viewParallelBlockGrid.ViewModel = m_vmParallelBlocks;

                // Built on top of the block view model, so it must come after that model is
                // created.
                m_vmTransientGrid = new TransientGridViewModel(this, m_vmParallelBlocks);

                m_vmParallelBlocks.AddingNew += new System.ComponentModel.AddingNewEventHandler(m_vmParallelBlocks_AddingNew);
                m_vmParallelBlocks.ListChanged += new System.ComponentModel.ListChangedEventHandler(m_vmParallelBlocks_ListChanged);
                m_vmParallelBlocks.ParallelBlockDeleted += new ParallelBlockGridViewModel.ParallelBlockDeletedEventHandler(m_vmParallelBlocks_PBDeleted);
                m_vmParallelBlocks.SelectParallelBlockInGrid(tagSelectPB);

                m_viewTransientGrid.ViewModel = m_vmTransientGrid;
                m_vmTransientGrid.AddingNew += new System.ComponentModel.AddingNewEventHandler(m_vmTransientGrid_AddingNew);
                m_vmTransientGrid.ListChanged += new System.ComponentModel.ListChangedEventHandler(m_vmTransientGrid_ListChanged);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
            finally
            {
                // Runs even after an error. If the new view model's constructor threw, the field
                // still holds the previous model, or null, and it is that model whose suppression
                // is cleared here.
                if (m_vmParallelBlocks != null)
                    m_vmParallelBlocks.SuppressGUIUpdates = false;
            }
        }

        /// <summary>
        /// Forwards only to the block grid view; the transient grid gets no activation call.
        /// </summary>
        public void OnActivateView()
        {
            try
            {
                m_viewParallelBlockGrid.OnActivateView();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        public void OnDeactivateView()
        {
            try
            {
                m_viewParallelBlockGrid.OnDeactivateView();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// A tag of 0 is taken to mean no selection and is ignored. Before SetData has run, this
        /// does nothing.
        /// </summary>
        public void SetSelectedParallelBlock(int tagSelectPB)
        {
            try
            {
                if (m_vmParallelBlocks != null)
                {
                    if (0 != tagSelectPB)
                        m_vmParallelBlocks.SelectParallelBlockInGrid(tagSelectPB);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Request the hosting app to supply any current transient data for this unit.
        /// </summary>
        /// <param name="unit">The unit to refresh.</param>

        public void RequestUnitTransientDataFromGUI(ParallelUnit unit)
        {
            GridRequestEventArgs eventArgs = null;
            int tag = 0;
            string strTransientXML = "";

            try
            {
                tag = unit.Tag;
                if (GridRequestEvent != null)
                {
                    // The XML starts empty, and a host handler is expected to fill eventArgs.XML,
                    // which is read back once the event returns. If it is left empty, Load throws
                    // and the catch shows a message box.
                    eventArgs = new GridRequestEventArgs("RequestUnitTransientXML", tag, strTransientXML);
                    GridRequestEvent(this, eventArgs);
                    strTransientXML = eventArgs.XML;

                    System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                    // A null resolver keeps the parse from fetching external DTDs or entities.
                    xmldoc.XmlResolver = null;
                    xmldoc.Load(new StringReader(strTransientXML));

                    // No namespaces are added to this manager; it is passed on unchanged to the
                    // unit's loader.
                    System.Xml.XmlNamespaceManager mgr = new System.Xml.XmlNamespaceManager(xmldoc.NameTable);

                    // The //Transients path selects the first element with that name at any depth.
                    // If there is none, the unit is left as it was.
                    System.Xml.XmlNode nodeTransient = xmldoc.SelectSingleNode("//Transients");

                    if (nodeTransient != null)
                    {
                        unit.LoadTransientsFromXML(mgr, nodeTransient);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Returns 0 when there is no view model or no active record. That is the same value
        /// SetSelectedParallelBlock ignores, so the two can round-trip.
        /// </summary>
        public int GetSelectedParallelBlock()
        {
            int tagSelectPB = 0;

            try
            {
                if (m_vmParallelBlocks != null && m_vmParallelBlocks.ActiveRecord != null)
                {
                    tagSelectPB = m_vmParallelBlocks.ActiveRecord.Tag;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }

            return tagSelectPB;
        }

        /// <summary>
        /// Only ItemChanged is forwarded. Added and deleted blocks reach the host through the
        /// AddingNew and ParallelBlockDeleted handlers instead. e.NewIndex is used to look up the
        /// changed block in the view model.
        /// </summary>
        protected void m_vmParallelBlocks_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            try
            {
                if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemChanged)
                {
                    if (m_vmParallelBlocks.SuppressGUIUpdates == false)
                    {
                        ParallelBlock pb = m_vmParallelBlocks[e.NewIndex];

                        if (pb != null)
                        {
                            ParallelBlockUpdatedInGrid(pb, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Reports a block change to the host at most once per change guid unless bForce is set.
        /// For example, if block A changes with guid G1, an event is raised and G1 is stored. A
        /// second ItemChanged still carrying G1 is skipped. A forced call from the transient grid
        /// raises the event again regardless.
        /// </summary>
        public void ParallelBlockUpdatedInGrid(ParallelBlock pb, bool bForce = false)
        {
            try
            {
                if (pb != null)
                {
                    if (bForce || (pb.LastChangeGuid != m_guidLastChange))
                    {
                        OnGridUpdated(GridUpdatedEventArgs.ActionType.eUpdating, pb); //  the implementing app needs to call back and request a new transient set here.

                        // Stored after the event is raised, and also on forced calls, so a later
                        // unforced notice with the same guid is still skipped.
                        m_guidLastChange = pb.LastChangeGuid;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Supplies the object for a row added in the block grid. The block is created and the host
        /// is told with eAdding before the list takes the object. OnGridUpdated writes the tag the
        /// host returns into the block.
        /// </summary>
        private void m_vmParallelBlocks_AddingNew(object sender, System.ComponentModel.AddingNewEventArgs e)
        {
            try
            {
                ParallelBlock pbNew = new ParallelBlock(m_vmParallelBlocks, true);

                if (pbNew != null)
                {
                    e.NewObject = pbNew;

                    OnGridUpdated(GridUpdatedEventArgs.ActionType.eAdding, pbNew);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Tells the host a block was removed, sending its tag and its XML as serialized at the
        /// time of the event.
        /// </summary>
        private void m_vmParallelBlocks_PBDeleted(object sender, ParallelBlockGridViewModel.ParallelBlockEventArgs e)
        {
            ParallelBlock pb = null;

            try
            {
                pb = e.ParallelBlockTarget;

                if (pb != null)
                {
                    OnGridUpdated(GridUpdatedEventArgs.ActionType.eDeleting, pb);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// The transient view model builds the row. If it returns null, NewObject is left unset.
        /// </summary>
        private void m_vmTransientGrid_AddingNew(object sender, System.ComponentModel.AddingNewEventArgs e)
        {
            try
            {
                TransientRow trNew = m_vmTransientGrid.InitializeNewTransientRow();
                if (trNew != null)
                {
                    e.NewObject = trNew;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Changing or deleting a transient row counts as an update to the block the transient grid
        /// is showing. The call is forced so the host is told even when that block's change guid
        /// has not moved since the last event.
        /// </summary>
        protected void m_vmTransientGrid_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            try
            {
                if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemChanged || e.ListChangedType == System.ComponentModel.ListChangedType.ItemDeleted)
                {
                    if (m_vmTransientGrid.SuppressGUIUpdates == false)
                    {
                        if (m_vmTransientGrid.Block != null)
                        {
                            ParallelBlockUpdatedInGrid(m_vmTransientGrid.Block, true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Serializes the block and raises GridUpdatedEvent. If there is no subscriber or no view
        /// model yet, nothing is sent and pb.Tag is left unchanged.
        /// </summary>
        public void OnGridUpdated(GridUpdatedEventArgs.ActionType actionType, ParallelBlock pb)
        {
            string strXML = "";

            try
            {
                if (GridUpdatedEvent != null)
                {
                    if (m_vmParallelBlocks != null)
                    {
                        // Serialized before the event is raised, so the XML reflects the block's
                        // state at this moment.
                        strXML = m_vmParallelBlocks.SaveToXML(pb);

                        GridUpdatedEventArgs args = new GridUpdatedEventArgs(actionType, pb.Tag, strXML);
                        GridUpdatedEvent(this, args);
                        // Only an add takes the tag back from the handler. For updates and
                        // deletes, a Tag changed in args is ignored.
                        if (GridUpdatedEventArgs.ActionType.eAdding == actionType)
                            pb.Tag = args.Tag;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Update the selection on the hosting app.
        /// </summary>
        /// <remarks>
        /// Separating tags with commas for the Info field - (this is the key assumption that the hosting app code relies upon)
        /// </remarks>
        /// <param name="listTags">The tags to set as selected.</param>

        public void SetSelection(List<int> listTags)
        {
            GridRequestEventArgs eventArgs = null;
            StringBuilder strMessage = new StringBuilder();

            try
            {
                if (GridRequestEvent != null)
                {
                    //  Set selection.
                    foreach (int tag in listTags)
                    {
                        // Puts a comma before every tag except the first, so [3, 17, 42] becomes
                        // "3,17,42". An empty list sends an empty Info string, and a request is
                        // still raised.
                        if (strMessage.Length > 0)
                            strMessage.Append(",");
                        strMessage.Append(tag.ToString());
                    }

                    eventArgs = new GridRequestEventArgs("SetSelection", 0, "");
                    eventArgs.Info = strMessage.ToString();

                    GridRequestEvent(this, eventArgs);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// The Request string is the only thing that tells the host which action is wanted, and the
        /// block is identified only by its tag.
        /// </summary>
        public void DisplaySelectParallelBlock(ParallelBlock parallelBlock)
        {
            GridRequestEventArgs eventArgs = null;

            try
            {
                if (GridRequestEvent != null)
                {
                    eventArgs = new GridRequestEventArgs("DisplaySelectParallelBlock", parallelBlock.Tag, "");
                    GridRequestEvent(this, eventArgs);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Sends the tag given by the caller as is, without checking that such an item exists.
        /// </summary>
        public void FindInHierarchy(int tagItem)
        {
            GridRequestEventArgs eventArgs = null;

            try
            {
                if (GridRequestEvent != null)
                {
                    eventArgs = new GridRequestEventArgs("FindInHierarchy", tagItem, "");
                    GridRequestEvent(this, eventArgs);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// The tab name travels in the XML field, not in Info.
        /// </summary>
        public void ShowProperties(ParallelBlock parallelBlock, string strTab = "")
        {
            GridRequestEventArgs eventArgs = null;

            try
            {
                if (GridRequestEvent != null)
                {
                    eventArgs = new GridRequestEventArgs("ShowProperties", parallelBlock.Tag, strTab);
                    GridRequestEvent(this, eventArgs);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// The customizations travel in the XML field with tag 0, since they belong to no block.
        /// </summary>
        public void SaveUserCustomizationRequest(string strUserCustomizationsXML)
        {
            GridRequestEventArgs eventArgs = null;

            try
            {
                if (GridRequestEvent != null)
                {
                    eventArgs = new GridRequestEventArgs("UserCustomization", 0, strUserCustomizationsXML);

                    GridRequestEvent(this, eventArgs);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        #endregion

        #region Overriden Methods (IView)

        /// <summary>
        /// This IView overload with a bool does nothing. Activation work goes through the
        /// parameterless OnActivateView, which the host calls directly.
        /// </summary>
        public void OnActivateView(bool bActivate)
        {
        }

        public void OnInitialUpdate()
        {
        }

        public void OnUpdate()
        {
        }
        #endregion

        #region ICommandTarget Interface

        /// <summary>
        /// Set by Initialize(ICommandSource) and used only to post commands back to the host.
        /// </summary>
        private Microsoft.VisualC.MFC.ICommandSource m_cmdSource;

        /// <summary>
        /// Registers the edit and pane commands with the host. The registration must happen before
        /// the host routes these IDs here. Cut is registered but stays disabled, and select-all
        /// and search get no UI handler.
        /// </summary>
        public void Initialize(Microsoft.VisualC.MFC.ICommandSource cmdSource)
        {
            m_cmdSource = cmdSource;

            cmdSource.AddCommandHandler(ID_EDIT_CLEAR, new CommandHandler(OnEditClear));
            cmdSource.AddCommandUIHandler(ID_EDIT_CLEAR, new CommandUIHandler(OnUpdateEditClear));
            cmdSource.AddCommandHandler(ID_EDIT_UNDO, new CommandHandler(OnEditUndo));
            // This line holds two registrations: the undo UI handler and the redo command handler.
            cmdSource.AddCommandUIHandler(ID_EDIT_UNDO, new CommandUIHandler(OnUpdateEditUndo)); cmdSource.AddCommandHandler(ID_EDIT_REDO, new CommandHandler(OnEditRedo));
            cmdSource.AddCommandUIHandler(ID_EDIT_REDO, new CommandUIHandler(OnUpdateEditRedo));
            // The pane commands get command handlers only, with no UI handler.
            cmdSource.AddCommandHandler(ID_NEXT_PANE, new CommandHandler(OnNextPane));
            cmdSource.AddCommandHandler(ID_PREV_PANE, new CommandHandler(OnPrevPane));

            //	Object control - edit menu
            cmdSource.AddCommandHandler(ID_EDIT_COPY, new CommandHandler(OnEditCopy));
            cmdSource.AddCommandUIHandler(ID_EDIT_COPY, new CommandUIHandler(OnUpdateEditCopy));
            cmdSource.AddCommandHandler(ID_EDIT_CUT, new CommandHandler(OnEditCut));
            cmdSource.AddCommandUIHandler(ID_EDIT_CUT, new CommandUIHandler(OnUpdateEditCut));
            cmdSource.AddCommandHandler(ID_EDIT_PASTE, new CommandHandler(OnEditPaste));
            cmdSource.AddCommandUIHandler(ID_EDIT_PASTE, new CommandUIHandler(OnUpdateEditPaste));
            cmdSource.AddCommandHandler(ID_EDIT_SELECT_ALL, new CommandHandler(OnEditSelectAll));
            cmdSource.AddCommandHandler(ID_EDIT_SEARCH, new CommandHandler(OnEditSearch));
        }

        /// <summary>
        /// Does nothing until Initialize(ICommandSource) has stored a command source.
        /// </summary>
        public void PostCommandToCommandSource(uint cmdID)
        {
            if (null != m_cmdSource)
                m_cmdSource.PostCommand(cmdID);
        }

        /// <summary>
        /// Shows the routing pattern every edit handler below follows. The focused element's visual
        /// ancestors are checked for the block grid view first, then the transient grid view. Focus
        /// outside both, or on an element that is not a FrameworkElement, does nothing.
        /// </summary>
        protected void OnEditClear(uint cmdID)
        {
            IInputElement element = System.Windows.Input.Keyboard.FocusedElement;

            if (element != null && element is System.Windows.FrameworkElement)
            {
                FrameworkElement fe = element as FrameworkElement;

                if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<ParallelBlockGridView>(fe) != null)
                {
                    m_viewParallelBlockGrid.OnEditClear();
                }
                else if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<TransientGridView>(fe) != null)
                {
                    m_viewTransientGrid.OnEditClear();
                }
            }
        }

        /// <summary>
        /// Empty, so this method leaves the enabled state of Clear as the host already has it.
        /// </summary>
        protected void OnUpdateEditClear(uint cmdID, ICommandUI cmdUI)
        {
        }

        protected void OnEditCopy(uint cmdID)
        {
            IInputElement element = System.Windows.Input.Keyboard.FocusedElement;

            if (element != null && element is System.Windows.FrameworkElement)
            {
                FrameworkElement fe = element as FrameworkElement;

                if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<ParallelBlockGridView>(fe) != null)
                {
                    m_viewParallelBlockGrid.OnEditCopy();
                }
                else if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<TransientGridView>(fe) != null)
                {
                    m_viewTransientGrid.OnEditCopy();
                }
            }
        }

        /// <summary>
        /// Starts disabled, so Copy stays off when focus is outside both grids. Otherwise the
        /// focused grid decides.
        /// </summary>
        protected void OnUpdateEditCopy(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = false;
            IInputElement element = System.Windows.Input.Keyboard.FocusedElement;

            if (element != null && element is System.Windows.FrameworkElement)
            {
                FrameworkElement fe = element as FrameworkElement;

                if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<ParallelBlockGridView>(fe) != null)
                {
                    cmdUI.Enabled = m_viewParallelBlockGrid.OnUpdateEditCopy();
                }
                else if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<TransientGridView>(fe) != null)
                {
                    cmdUI.Enabled = m_viewTransientGrid.OnUpdateEditCopy();
                }
            }
        }

        protected void OnEditCut(uint cmdID)
        {
        }

        /// <summary>
        /// Always disabled, so the empty OnEditCut above is not reached from an enabled menu item.
        /// </summary>
        protected void OnUpdateEditCut(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = false;
        }

        protected void OnEditPaste(uint cmdID)
        {
            IInputElement element = System.Windows.Input.Keyboard.FocusedElement;

            if (element != null && element is System.Windows.FrameworkElement)
            {
                FrameworkElement fe = element as FrameworkElement;

                if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<ParallelBlockGridView>(fe) != null)
                {
                    m_viewParallelBlockGrid.OnEditPaste();
                }
                else if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<TransientGridView>(fe) != null)
                {
                    m_viewTransientGrid.OnEditPaste();
                }
            }
        }

        /// <summary>
        /// Paste is enabled only when the grid holding focus says it can accept a paste.
        /// </summary>
        protected void OnUpdateEditPaste(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = false;
            IInputElement element = System.Windows.Input.Keyboard.FocusedElement;

            if (element != null && element is System.Windows.FrameworkElement)
            {
                FrameworkElement fe = element as FrameworkElement;

                if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<ParallelBlockGridView>(fe) != null)
                {
                    cmdUI.Enabled = m_viewParallelBlockGrid.OnUpdateEditPaste();
                }
                else if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<TransientGridView>(fe) != null)
                {
                    cmdUI.Enabled = m_viewTransientGrid.OnUpdateEditPaste();
                }
            }
        }

        /// <summary>
        /// The block grid selects all its conditionals and the transient grid selects all its
        /// cells, using the same focus test as the other handlers.
        /// </summary>
        protected void OnEditSelectAll(uint cmdID)
        {
            IInputElement element = System.Windows.Input.Keyboard.FocusedElement;

            if (element != null && element is System.Windows.FrameworkElement)
            {
                FrameworkElement fe = element as FrameworkElement;

                if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<ParallelBlockGridView>(fe) != null)
                {
                    m_viewParallelBlockGrid.OnEditSelectAllConditionals();
                }
                else if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<TransientGridView>(fe) != null)
                {
                    m_viewTransientGrid.OnEditSelectAllCells();
                }
            }
        }

        /// <summary>
        /// Each grid keeps its own undo, and only the grid holding focus is asked to undo.
        /// </summary>
        protected void OnEditUndo(uint cmdID)
        {
            IInputElement element = System.Windows.Input.Keyboard.FocusedElement;

            if (element != null && element is System.Windows.FrameworkElement)
            {
                FrameworkElement fe = element as FrameworkElement;

                if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<ParallelBlockGridView>(fe) != null)
                {
                    m_viewParallelBlockGrid.OnEditUndo();
                }
                else if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<TransientGridView>(fe) != null)
                {
                    m_viewTransientGrid.OnEditUndo();
                }
            }
        }

        /// <summary>
        /// Starts disabled and asks only the focused grid, so undo availability follows focus
        /// between the two grids.
        /// </summary>
        protected void OnUpdateEditUndo(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = false;
            IInputElement element = System.Windows.Input.Keyboard.FocusedElement;

            if (element != null && element is System.Windows.FrameworkElement)
            {
                FrameworkElement fe = element as FrameworkElement;

                if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<ParallelBlockGridView>(fe) != null)
                {
                    cmdUI.Enabled = m_viewParallelBlockGrid.OnUpdateEditUndo();
                }
                else if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<TransientGridView>(fe) != null)
                {
                    cmdUI.Enabled = m_viewTransientGrid.OnUpdateEditUndo();
                }
            }
        }

        /// <summary>
        /// Redo is routed by focus in the same way as undo.
        /// </summary>
        protected void OnEditRedo(uint cmdID)
        {
            IInputElement element = System.Windows.Input.Keyboard.FocusedElement;

            if (element != null && element is System.Windows.FrameworkElement)
            {
                FrameworkElement fe = element as FrameworkElement;

                if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<ParallelBlockGridView>(fe) != null)
                {
                    m_viewParallelBlockGrid.OnEditRedo();
                }
                else if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<TransientGridView>(fe) != null)
                {
                    m_viewTransientGrid.OnEditRedo();
                }
            }
        }

        /// <summary>
        /// Starts disabled; the focused grid decides whether redo is enabled.
        /// </summary>
        protected void OnUpdateEditRedo(uint cmdID, ICommandUI cmdUI)
        {
            cmdUI.Enabled = false;
            IInputElement element = System.Windows.Input.Keyboard.FocusedElement;

            if (element != null && element is System.Windows.FrameworkElement)
            {
                FrameworkElement fe = element as FrameworkElement;

                if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<ParallelBlockGridView>(fe) != null)
                {
                    cmdUI.Enabled = m_viewParallelBlockGrid.OnUpdateEditRedo();
                }
                else if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<TransientGridView>(fe) != null)
                {
                    cmdUI.Enabled = m_viewTransientGrid.OnUpdateEditRedo();
                }
            }
        }

        /// <summary>
        /// Passes the pane move to the grid holding focus, which decides where focus goes next.
        /// </summary>
        protected void OnNextPane(uint cmdID)
        {
            IInputElement element = System.Windows.Input.Keyboard.FocusedElement;

            if (element != null && element is System.Windows.FrameworkElement)
            {
                FrameworkElement fe = element as FrameworkElement;

                if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<ParallelBlockGridView>(fe) != null)
                {
                    m_viewParallelBlockGrid.OnNextPane();
                }
                else if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<TransientGridView>(fe) != null)
                {
                    m_viewTransientGrid.OnNextPane();
                }
            }
        }

        /// <summary>
        /// Same routing as OnNextPane, in the opposite direction.
        /// </summary>
        protected void OnPrevPane(uint cmdID)
        {
            IInputElement element = System.Windows.Input.Keyboard.FocusedElement;

            if (element != null && element is System.Windows.FrameworkElement)
            {
                FrameworkElement fe = element as FrameworkElement;

                if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<ParallelBlockGridView>(fe) != null)
                {
                    m_viewParallelBlockGrid.OnPrevPane();
                }
                else if (ParallelBlockGrid.Shared.UtilsWPF.FindVisualParent<TransientGridView>(fe) != null)
                {
                    m_viewTransientGrid.OnPrevPane();
                }
            }
        }

        /// <summary>
        /// The find window searches the block grid, wherever the focus is.
        /// </summary>
        protected void OnEditSearch(uint cmdID)
        {
            m_viewParallelBlockGrid.OnEditSearch();
        }

        #endregion
    }
}

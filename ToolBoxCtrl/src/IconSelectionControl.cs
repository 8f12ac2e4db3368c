/*
 * Provides a Windows Forms panel for picking an icon (symbol) from one of several libraries and
 * handing the choice back to its host through events. The libraries are the hosting toolbox's own
 * items, zip archives in a symbols folder, a folder of image files the user browses to, and icons
 * supplied by an external GUI document through an event. Load posts a custom message, and WndProc
 * answers it by filling the library combo. Setting the combo's index then runs its change handler,
 * which either opens a dialog or prompt or calls PopulateListView to build de-duplicated tiles.
 * Each tile's image sits in m_listImages at the item's ImageIndex, and the owner-draw handler
 * paints it from there. Accepting a tile builds an IconPropertyGridPackage, raises the internal
 * event and then the XML event, and disposes the control.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Data;
using System.Xml;
using System.Threading;
using OBBEBEX.Shared;

namespace ToolBoxCtrl
{
	/// <summary>
	/// A UserControl hosted in one of three ways: as a property-grid drop-down editor, inside an
	/// owning form, or externally sited by another application. The matching initialise call has to
	/// run before the posted initialise message is handled, because PopulateLibraryCombo reads
	/// m_bExternallySited, and that field stays true unless an internal siting method clears it.
	/// Display-names state and the last library index are kept in ToolBox.LocalUserRegistry between
	/// sessions.
	/// </summary>
	public class IconSelectionControl : System.Windows.Forms.UserControl
	{
        /* Have put this here instead of in ToolBoxCtrl as derived toolbox controls are not necessarily 
         * going to derive from IconSelectionControl!
         */        
        protected string m_strBaseIconDir = "";
        /// <summary>
        /// True by default and cleared only by the two internal siting methods. It decides whether
        /// the combo offers the toolbox's own symbols or the GUI-document entry, and which window
        /// owns the folder browser.
        /// </summary>
        protected bool m_bExternallySited = true;
        /// <summary>
        /// Non-null only when sited as a drop-down editor. Accept and Cancel use it to close the
        /// drop-down before the control disposes itself.
        /// </summary>
        protected IWindowsFormsEditorService m_editorService = null;
        /// <summary>
        /// Set by the drop-down initialiser, then replaced in AcceptSelectedItemAndClose with a
        /// package built from the chosen tile. Its Icon and IconName feed OKClickedInternalEvent.
        /// </summary>
        protected IconPropertyGridPackage m_package;
        /// <summary>
        /// Source of tabs for the toolbox-local library. It is only assigned by the internal siting
        /// methods, so when externally sited that library yields no tiles.
        /// </summary>
        protected ToolBoxDocument m_document = null;
        /// <summary>
        /// Position in this list equals the ImageIndex given to each ListViewItem in
        /// PopulateListView, and m_listView_DrawItem looks images up by that index. The two must
        /// stay in step.
        /// </summary>
        protected List<Image> m_listImages;  // icons used whose memory is manually managed
        /// <summary>
        /// Affects three things: tile width (150 vs 76), whether the name takes part in the
        /// duplicate hash, and whether DrawItem paints the name text.
        /// </summary>
        protected bool m_bDisplayIconNames = false;
        /// <summary>
        /// Filled from the Icons list returned by a GUIDocIconRequestEvent handler. Each string
        /// becomes one IconSelListItem when the GUI-model library is shown.
        /// </summary>
        protected List<string> m_strGUIXMLPackages = null;
		private ListView m_listView;
        private Button m_btnCancel;
        private Label m_lblInfo;
        private Button m_btnSelectExisting;
        private CheckBox m_checkDisplayIconNames;
        private ComboBox m_comboLibrary;
        private Label m_lblLibrary;

        /// <summary>
        /// After an accept, returns the package built for the chosen icon. Before that, it returns
        /// whatever the drop-down initialiser passed in, or null.
        /// </summary>
        public IconPropertyGridPackage Package
        {
            get { return m_package; }
        }

        public event CancelClickedEventHandler CancelClickedEvent;
        public delegate void CancelClickedEventHandler(object sender, System.EventArgs e);
        public event OKClickedEventHandler OKClickedEvent;
        public delegate void OKClickedEventHandler(object sender, OKClickedEventArgs e);
        public event OKClickedInternalEventHandler OKClickedInternalEvent;
        public delegate void OKClickedInternalEventHandler(object sender, OKClickedInternalEventArgs e);
        /// <summary>
        /// The handler receives the args by ref and is expected to assign Icons. The control
        /// invokes it asynchronously and waits for it in m_comboLibrary_SelectedIndexChanged.
        /// </summary>
        public event GUIDocIconRequestEventHandler GUIDocIconRequestEvent;
        public delegate void GUIDocIconRequestEventHandler(object sender, ref GUIDocIconRequestEventArgs iconRequest);

        #region Common Base Functions and Events

        /// <summary>
        /// Carries the result for external hosts as an XML string plus a set/clear state. IconXML
        /// is empty when the state is eClearIcon.
        /// </summary>
        public class OKClickedEventArgs : EventArgs
        {
            protected string m_strIconXML = "";
            protected IconState m_iconState;

            public string IconXML
            {
                get { return m_strIconXML; }
                set { m_strIconXML = value; }
            }
            public IconState State
            {
                get { return m_iconState; }
                set { m_iconState = value; }
            }

            public OKClickedEventArgs(string strIconXML, IconState state)
            {
                m_strIconXML = strIconXML;
                m_iconState = state;
            }
            public enum IconState {eSetIcon, eClearIcon};
        }

        /// <summary>
        /// Carries the result for in-process hosts as the image and name from the built package
        /// rather than as XML. Its IconState enum mirrors the one in OKClickedEventArgs but is a
        /// separate type.
        /// </summary>
        public class OKClickedInternalEventArgs : EventArgs
        {
            protected Image m_imgSelectedIcon;
            protected string m_strIconName = "";
            protected IconState m_iconState;

            public Image SelectedIcon
            {
                get { return m_imgSelectedIcon; }
                set { m_imgSelectedIcon = value; }
            }
            public string IconName
            {
                get { return m_strIconName; }
                set { m_strIconName = value; }
            }
            public IconState State
            {
                get { return m_iconState; }
                set { m_iconState = value; }
            }

            public OKClickedInternalEventArgs(Image icon, string strIconName, IconState state)
            {
                m_imgSelectedIcon = icon;
                m_strIconName = strIconName;
                m_iconState = state;
            }
            public enum IconState { eSetIcon, eClearIcon };
        }

        /// <summary>
        /// Icons starts out null. If no handler assigns it, m_strGUIXMLPackages becomes null and
        /// the GUI-model library shows no tiles.
        /// </summary>
        public class GUIDocIconRequestEventArgs : System.EventArgs
        {
            protected List<string> m_listIcons;

            public List<string> Icons
            {
                get { return m_listIcons; }
                set { m_listIcons = value; }
            }
        }

		/// <summary>
		/// Initialize sets double buffering on the control itself. The loop then covers the child
		/// controls, which exist only after InitializeComponent, so the loop has to come after that
		/// call.
		/// </summary>
		public IconSelectionControl()
		{
            Initialize();

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

            // https://www.codeproject.com/articles/7555/winforms-and-double-buffering-reduce-flicker-and-i
            foreach (Control c in this.Controls)
            {
                Utils.SetDoubleBuffered(c);
            }
        }

        /// <summary>
        /// For use inside a property-grid drop-down. The registry value "IconPanelDisplayIconNames"
        /// is read as an int, where 1 means show names and any other value hides them. The cast
        /// assumes the value was stored as an integer, as m_checkDisplayIconNames_Click does.
        /// </summary>
        public void InitializeAsPropertyDropDownEditor(IconPropertyGridPackage package, IWindowsFormsEditorService editorService)
        {
            m_bExternallySited = false;

            m_document = ToolBox.ToolBoxControl.Document;
            m_package = package;
            m_editorService = editorService;

            // Reinstate old settings
            m_bDisplayIconNames = ((int)ToolBoxCtrl.ToolBox.LocalUserRegistry.GetValue("IconPanelDisplayIconNames", 0)) == 1;
            // Setting Checked in code does not raise the Click event that is wired up, so this
            // does not trigger a repopulation. The list is built later, from the combo selection.
            m_checkDisplayIconNames.Checked = m_bDisplayIconNames;
        }

        // Call this from the owning form
        public void InitialInternalSitingInForm()
        {
            // Same as the drop-down initialiser except that no package or editor service is
            // stored. Accepting or cancelling therefore only raises events and disposes, with no
            // drop-down to close.
            m_bExternallySited = false;
            
            m_document = ToolBox.ToolBoxControl.Document;

            // Reinstate old settings
            m_bDisplayIconNames = ((int)ToolBoxCtrl.ToolBox.LocalUserRegistry.GetValue("IconPanelDisplayIconNames", 0)) == 1;
            m_checkDisplayIconNames.Checked = m_bDisplayIconNames;
        }

        public void InitalizeExternalSiting(string strExternalDocPath, int nAppFamily, string strUserStorageFolderForHostingApp)
        {
            // Convenience overload that passes no additional information.
            InitalizeExternalSiting(strExternalDocPath, nAppFamily, strUserStorageFolderForHostingApp, null);
        }

        /// <summary>
        /// Hands the document path, app family and storage folder to the static ToolBox setup, then
        /// restores the names checkbox. m_bExternallySited keeps its default of true here. If
        /// anything throws, a message box is shown and the checkbox keeps its designer state.
        /// </summary>
        public void InitalizeExternalSiting(string strExternalDocPath, int nAppFamily, string strUserStorageFolderForHostingApp, Dictionary<string, string> dictAdditionalInfo)
        {
            try
            {
                ToolBox.InitalizeExternalSiting(strExternalDocPath, nAppFamily, strUserStorageFolderForHostingApp, dictAdditionalInfo);
                // Reinstate old settings
                m_bDisplayIconNames = ((int)ToolBoxCtrl.ToolBox.LocalUserRegistry.GetValue("IconPanelDisplayIconNames", 0)) == 1;
                m_checkDisplayIconNames.Checked = m_bDisplayIconNames;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, ToolBox.ProductName);
            }
        }

        /// <summary>
        /// Relies on a forced full garbage collection instead of calling Dispose on each image. It
        /// is called before the list is refilled and when the control is disposed.
        /// </summary>
        protected void DisposeImages()
        {
            /* Use forced garbage collection to dispose of images
             */
            System.GC.Collect();
        }

        /// <summary>
        /// Turns on double buffering for the control itself. Child controls are handled separately
        /// in the constructor.
        /// </summary>
        protected void Initialize()
        {
            try
            {
                this.DoubleBuffered = true;
                SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            }
            catch (Exception e) { MessageBox.Show(e.Message, ToolBox.ProductName); }
        }

        /// <summary>
        /// The directory only matters if it is set before Load. At Load, an empty or missing
        /// directory is replaced by the Symbols folder beside the toolbox DLL.
        /// </summary>
        public void SetSymbolsLibraryBaseDirectory(string strDir)
        {
             try { m_strBaseIconDir = strDir; }
             catch (Exception e) { MessageBox.Show(e.Message, ToolBox.ProductName); }
        }

        /// <summary>
        /// Resolves the symbols directory, then defers combo population by posting
        /// WM_USER_INITIALIZE to its own handle. The combo fill, and the first list fill it
        /// triggers, then run from the message queue after loading finishes.
        /// </summary>
        private void IconSelectionControl_Load(object eventSender, System.EventArgs eventArgs)
        {
            try
            {
                // If not set then use the Symbols folder beside the dll
                if (string.IsNullOrEmpty(m_strBaseIconDir) || !Directory.Exists(m_strBaseIconDir))
                    m_strBaseIconDir = Path.GetDirectoryName(Utils.GetToolBoxCtrlDllPath()) + "\\Symbols";
                
                /* http://www.codeproject.com/Articles/2775/Visually-stunning-windows-form-control
                   Sometimes due to some task on Home Screen a very large delay is observed between this 
                   function call and the completion of population in the list view which is rather 
                   unsettling. To avoid it we use a Windows Message to communicate to the form to do 
                   (in a new message loop) once its load is over.  
                 */
                Utils.MessagePump();
                // PostMessage needs the window handle, which exists by the time Load fires. The
                // message is picked up in WndProc.
                Win32.PostMessage(this.Handle, CustomMsgs.WM_USER_INITIALIZE, 0, 0);
            }
            catch (Exception e) { MessageBox.Show(e.Message, ToolBox.ProductName); }
        }

        // Called from message pump to ensure even Home Screen doesn't cause the delay
        protected void ControlLoaded()
        {
            // Filling the combo also sets its SelectedIndex, which raises
            // m_comboLibrary_SelectedIndexChanged. That is what produces the first list of tiles.
            try { PopulateLibraryCombo(); }
            catch (Exception e) { MessageBox.Show(e.Message, ToolBox.ProductName); }
        }

        /// <summary>
        /// Intercepts only WM_USER_INITIALIZE. Because Return is never changed from 0, every
        /// message, including that one, is still passed on to the base WndProc.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message msg)
        {
            int Return = 0;
            switch (msg.Msg)
            {
                case CustomMsgs.WM_USER_INITIALIZE:
                    ControlLoaded();
                    break;
            }

            if (Return == 0)
                base.WndProc(ref msg);
        }

        /// <summary>
        /// Builds the combo in a fixed order: the toolbox-local entry (internal siting only), one
        /// entry per zip, the GUI-model entry (external siting only), then browse-folder,
        /// browse-file and clear. Example: internally sited with two zips gives indexes 0 to 2 as
        /// built-in entries, so the count is 3, followed by browse-folder at 3, browse-file at 4
        /// and clear at 5.
        /// </summary>
        protected void PopulateLibraryCombo()
        {
            int nNoOfBuiltInOptions = 0;

            try
            {
                // Note that for use from within this plugin, we only allow the ToolBox's doc toolbox items to be used
                if (!m_bExternallySited)
                {
                    // Add option to use symbols from the toolbox
                    m_comboLibrary.Items.Add(new IconSelLibraryComboItem(IconSelLibraryComboItem.LibraryType.eToolBoxLocal, ""));
                }

                 // Zip entries follow the toolbox-local entry, so their indexes shift by one
                 // between internal and external siting.
                 AddLibraryOptionsToLibraryComboFromDir(m_strBaseIconDir);

                // Currently being sited externally from a doc GUI tree and the GUI doc path is known
                if (m_bExternallySited)
                    /* Ensure symbols from GUI doc are added, regardless of whether sited within a plugin or
                     * used externally 
                     */
                    m_comboLibrary.Items.Add(new IconSelLibraryComboItem(IconSelLibraryComboItem.LibraryType.eGUIModel, ToolBox.ExternalSitedDocPath));

                // Get the zero based number of built in library options (to highlight them from user browsed)
                nNoOfBuiltInOptions = m_comboLibrary.Items.Count;

                // These three action entries are added after nNoOfBuiltInOptions is captured, so
                // their indexes are always at or above it.
                m_comboLibrary.Items.Add(new IconSelLibraryComboItem(IconSelLibraryComboItem.LibraryType.eBrowseFolder, ""));
                m_comboLibrary.Items.Add(new IconSelLibraryComboItem(IconSelLibraryComboItem.LibraryType.eBrowseFile, ""));
                m_comboLibrary.Items.Add(new IconSelLibraryComboItem(IconSelLibraryComboItem.LibraryType.eClearIcon, ""));

                // Restore last selected index if valid
                int nLastSetIndex = ((int)ToolBoxCtrl.ToolBox.LocalUserRegistry.GetValue("IconPanelLastLibraryIndex", 0));
                // Only a built-in library is restored. In the earlier example, a stored index of 4
                // (browse-file) becomes 0, which keeps a file dialog or clear prompt from opening
                // as soon as the control loads. Folders added through browsing sit past this range
                // too, so they are not restored.
                if (nLastSetIndex >= nNoOfBuiltInOptions)
                    nLastSetIndex = 0;
                // The combo starts with no selection, so this always changes the index and raises
                // SelectedIndexChanged, which populates the list or requests GUI icons.
                m_comboLibrary.SelectedIndex = nLastSetIndex;
            }
            catch (Exception e) { MessageBox.Show(e.Message, ToolBox.ProductName); }
        }

        /// <summary>
        /// Each *.zip in the folder becomes an eIconLibrary entry holding the file's full path. A
        /// missing folder adds nothing.
        /// </summary>
        protected void AddLibraryOptionsToLibraryComboFromDir(string strDir)
        {
            try
            {
                if (System.IO.Directory.Exists(strDir))
                {
                    foreach (string s in System.IO.Directory.GetFiles(strDir, "*.zip"))
                        m_comboLibrary.Items.Add(new IconSelLibraryComboItem(IconSelLibraryComboItem.LibraryType.eIconLibrary, s));
                }
            }
            catch (Exception e) { MessageBox.Show(e.Message, ToolBox.ProductName); }
        }

        /// <summary>
        /// Keeps the OK button in line with the list selection. It is called after every repopulate
        /// and on each selection change.
        /// </summary>
        protected void EnableWindows()
        {
            try
            {
                // Select button enabled only when something is selected
                m_btnSelectExisting.Enabled = (m_listView.SelectedItems.Count > 0);
            }
            catch (Exception e) { MessageBox.Show(e.Message, ToolBox.ProductName); }
        }

        /// <summary>
        /// Works in two passes. First it gathers IconSelListItems for the selected library type
        /// into listItems. Then it normalises each image to a 66x40 bitmap, drops duplicates, and
        /// adds the survivors as tiles. With no combo item selected, the list stays empty.
        /// </summary>
        protected void PopulateListView()
        {
            int nIndex = 0;
            ListViewItem item = null;
            ListViewItem firstItem = null;
            Image icon = null;
            string strToolTip = "";
            string strHashKey = "";
            // key is MD5 hash of whole item, value is dummy value just so we can use dictionary as quick way to search already added icons
            Dictionary<string, int> dictHash = new Dictionary<string, int>();
            IconSelListItem curItem = null;
            List<IconSelListItem> listItems = new List<IconSelListItem>();
            IconSelLibraryComboItem libItem = null;
            string strLibPath = "";
            string strUserLibFolderPath = "";
            
            try
            {
                // Clear out old images and ensure we have a new image list (when we re-populate, old one will be freed)
				DisposeImages();
                // A fresh list starts at index 0, matching nIndex, which the loop below uses as
                // each item's ImageIndex.
                m_listImages = new List<Image>();

                // Clear whole list view
                m_listView.Items.Clear();

                // Control Appearance
                if (m_bDisplayIconNames)
                    m_listView.TileSize = new Size(150, 50);
                else
                    m_listView.TileSize = new Size(76, 50);

                // The tile width set above is 150 with names and 76 without. That leaves room
                // beside the 66-pixel icon for the name text painted in DrawItem.
                m_listView.View = View.Tile;
                m_listView.Columns.AddRange(new ColumnHeader[] { new ColumnHeader() });

                // Store all toolbox items in a string list - not optimal but best for implementing filtering
                libItem = (m_comboLibrary.SelectedItem as IconSelLibraryComboItem);
                if (libItem != null)
                {
                    // Takes every toolbox item with a non-null Icon, across all tabs in tab order.
                    // Each keeps a reference to its ToolBoxItem, so accepting it can build the
                    // package from that item.
                    if (libItem.LibType == IconSelLibraryComboItem.LibraryType.eToolBoxLocal)
                    {
                        if (m_document != null)
                        {
                            // Add toolbox hosted symbols first
                            foreach (ToolBoxTab tab in m_document.Tabs)
                            {
                                foreach (ToolBoxItem toolBoxItem in tab.ItemList)
                                {
                                    if (toolBoxItem.Icon != null)
                                    {
                                        curItem = new IconSelListItem(toolBoxItem.Icon, toolBoxItem.IconName, toolBoxItem);
                                        listItems.Add(curItem);
                                    }
                                }
                            }
                        }
                    }
                    else if (IconSelLibraryComboItem.LibraryType.eIconLibrary == libItem.LibType)
                    {
                        strLibPath = libItem.LibPath;
                        // Each archive entry is extracted to the temp folder, read into memory and
                        // deleted, so no extracted files stay behind after a successful read.
                        ZipLib.ArchiveReader reader = new ZipLib.ArchiveReader();
                        if (reader != null)
                        {
                            List<string> strItems = null;

                            reader.Open(strLibPath);
                            int getFilesResult = reader.GetFileList(out strItems);

                            // If the entry list cannot be read, the library simply shows no tiles.
                            if (getFilesResult == ZipLib.ArchiveReader.m_cnExtractSuccess)
                            {
                                foreach (string strFile in strItems)
                                {
                                    MemoryStream strmItem = null;
                                    try
                                    {
                                        // The entry name is appended directly to the temp path.
                                        // Any name that resolves outside the temp folder, for
                                        // example one beginning with "..\", is skipped without
                                        // extracting.
                                        string strTempPath = Path.GetTempPath() + strFile;
                                        if (!IsPathInsideFolder(strTempPath, Path.GetTempPath()))
                                            continue;
                                        int extractRet = reader.Extract(strFile, strTempPath);
                                        if (ZipLib.ArchiveReader.m_cnExtractFileExists == extractRet)
                                        {
                                            /* We are using old zip library which doesn't allow overwriting existing - hence append something
                                             * to the filename and then check if file exists. Really bad, but best to replace that library - but
                                             * we don't have source and it combines the reader and writer in one big dll
                                             */
                                            strTempPath = Path.GetTempPath() + (new Random()).Next().ToString() + strFile;
                                            // The random prefix changes the path, so it is checked
                                            // again. Example: "a.png" becomes something like
                                            // "<temp>\123456a.png".
                                            if (!IsPathInsideFolder(strTempPath, Path.GetTempPath()))
                                                continue;
                                            extractRet = reader.Extract(strFile, strTempPath);
                                        }
                                        if (extractRet == ZipLib.ArchiveReader.m_cnExtractSuccess)
                                        {
                                            // Reading the bytes first means the image does not
                                            // hold the file open, which lets the File.Delete on
                                            // the next line succeed. The tile name is the entry
                                            // name without its extension.
                                            icon = Image.FromStream(new MemoryStream(File.ReadAllBytes(strTempPath)));
                                            File.Delete(strTempPath);
                                            if (icon != null)
                                            {
                                                curItem = new IconSelListItem(icon, Path.GetFileNameWithoutExtension(strFile), null);
                                                listItems.Add(curItem);
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        if (strmItem != null)
                                            strmItem.Dispose();
                                    }
                                }
                            }
                        }
                    }
                    else if (IconSelLibraryComboItem.LibraryType.eUserLibrary == libItem.LibType)
                    {
                        // Scans the folder for five extensions in turn, without recursing. A
                        // folder holding both a.png and a.bmp yields two items, both named "a".
                        strUserLibFolderPath = libItem.LibPath;
                        string[] arrFileExts = new string[] { "*.bmp", "*.jpg", "*.jpeg", "*.png", "*.emf" };
                        
                        foreach (string strExt in arrFileExts)
                        {
                            foreach (string s in System.IO.Directory.GetFiles(strUserLibFolderPath, strExt))
                            {
                                curItem = new IconSelListItem(Image.FromStream(new MemoryStream(File.ReadAllBytes(s))), Path.GetFileNameWithoutExtension(s), null);
                                listItems.Add(curItem);
                            }
                        }
                    }
                    else if (IconSelLibraryComboItem.LibraryType.eGUIModel == libItem.LibType)
                    {
                        // Each string from the host becomes one item. Nothing is shown until a
                        // GUIDocIconRequestEvent handler has supplied the list.
                        if (m_strGUIXMLPackages != null)
                        {
                            foreach (string s in m_strGUIXMLPackages)
                                listItems.Add(new IconSelListItem(s));
                        }
                    }
                
                    // Every candidate is normalised to a 66x40 centred bitmap. Metafiles are first
                    // fitted into that box with this control's Graphics, per the note below. Other
                    // images are passed to CentreBitmap as they are.
                    foreach (IconSelListItem iconItem in listItems)
                    {
                        /* Metafile, when saving to much bigger size leads to corruption so best to scale up to be no bigger than 40 pixels in height!
                         */
                        Image i;
                        if (iconItem.Icon is Metafile)
                            using (Graphics g = this.CreateGraphics())
                                i = UtilsImage.FitImage(g, iconItem.Icon, 66, 40, (iconItem.Icon is Metafile));            
                        else
                            i = iconItem.Icon;
                        if (i != null)
                            icon = UtilsImage.CentreBitmap(i, 66, 40);
                        
                        if (icon != null)
                        {
                            /* We need to avoid inserting duplicate symbols as looks ugly.
                               Normally Bill, Navigate to... of the source Toolbox will have duplicate symbols of the main Folder item
                               The best approach here is to compute MD5 hash of whole resulting bitmap and see if it will clash with any previous
                               bitmap added. If it is a duplicate then we don't add it.
                             */
				            strHashKey = UtilsImage.GetItemMD5(icon, m_bDisplayIconNames ? iconItem.IconName : "");
                            // The name is part of the hash only when names are displayed. Two
                            // identical images named "Open" and "Folder" therefore give one tile
                            // with names hidden and two with names shown.
                            if (dictHash.ContainsKey(strHashKey))
                                icon.Dispose(); /* avoid leaking the duplicate image */
                            else
                            {
                                // Only the key matters. The value 1 just fills the dictionary
                                // slot.
                                dictHash.Add(strHashKey, 1);
                                m_listImages.Add(icon);

                                // Empty or null names show as "Unnamed". This text is also what
                                // the ascending sort orders on.
                                string strDisplayText = (string.IsNullOrEmpty(iconItem.IconName) ? "Unnamed" : iconItem.IconName);
                                // The image index travels with the item, so the list view's
                                // ascending sort can reorder tiles without breaking the lookup
                                // into m_listImages.
                                item = new ListViewItem(new String[] { strDisplayText }, nIndex++);
                                if (item != null)
                                {
                                    item.Tag = iconItem;
                                    m_listView.Items.Add(item);
                                }
                            }
                        }
                    }

                    // Select first one
                    if (firstItem != null)
                        firstItem.Selected = true;
                }
            }
            catch (Exception e) { MessageBox.Show(e.Message, ToolBox.ProductName); }
        }

        /// <summary>
        /// Both paths are made absolute before comparing, and the folder gets a trailing separator
        /// so that "C:\Temp2\x" is not accepted as inside "C:\Temp". The comparison ignores case. A
        /// path that GetFullPath rejects counts as outside.
        /// </summary>
        private static bool IsPathInsideFolder(string strPath, string strFolder)
        {
            try
            {
                string strFullFolder = Path.GetFullPath(strFolder);
                if (!strFullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    strFullFolder += Path.DirectorySeparatorChar;
                return Path.GetFullPath(strPath).StartsWith(strFullFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Paints each tile: a solid fill if selected or a horizontal gradient if not, then the
        /// icon 3 pixels in from the top-left, then the name to its right when names are on.
        /// Example: with a 150-wide tile and a 66-wide icon, the text box starts 72 pixels in and
        /// is 150-3-66-3 = 78 wide.
        /// </summary>
        private void m_listView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            StringFormat sF = new StringFormat();
            Rectangle rect;
            int nIconWidth = 0;
            int nX = 0;
            int nY = 0;
            Image icon = null;

            try
            {
                // Backgroup item gradient
                if (e.Item.Selected)
                {
                    e.Graphics.FillRectangle(Brushes.AntiqueWhite, e.Bounds);
                    e.DrawFocusRectangle();
                }
                else
                {
                    using (LinearGradientBrush bgBrush = new LinearGradientBrush(e.Bounds, Color.GhostWhite, Color.LightCyan, LinearGradientMode.Horizontal))
                    {
                        e.Graphics.FillRectangle(bgBrush, e.Bounds);
                    }
                }
                nX = e.Bounds.X + 3;
                nY = e.Bounds.Y;

                // This depends on ImageIndex being a valid position in m_listImages. Any exception
                // is caught below and shown with its stack trace.
                icon = m_listImages[e.Item.ImageIndex];
                if (icon != null)
                {
                    nIconWidth = icon.Width;    // For calculation for text
                    e.Graphics.DrawImage(icon, nX, nY + 3);
                    nX += nIconWidth + 3;
                }

                rect = new Rectangle(new Point(nX, nY + 3), new Size(e.Bounds.Width - 3 - nIconWidth - 3, e.Bounds.Height - 3 - 3));

                Font font = new Font("Arial", (float)10, FontStyle.Bold);

                sF = new StringFormat();
                // Long names are cut at a word boundary with an ellipsis and centred vertically in
                // the text box.
                sF.Trimming = StringTrimming.EllipsisWord;
                sF.LineAlignment = StringAlignment.Center;

                if (m_bDisplayIconNames)
                    using (Font nameFont = new Font("Arial", (float)7))
                        e.Graphics.DrawString(e.Item.Text, nameFont, Brushes.Black, rect, sF);
                font.Dispose();
                sF.Dispose();
            }
            catch (Exception er) { MessageBox.Show(er.Message + er.StackTrace, ToolBox.ProductName); }
        }

        /// <summary>
        /// The only work on a selection change is refreshing the OK button state.
        /// </summary>
        private void m_listView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                EnableWindows();
            }
            catch (Exception er) { MessageBox.Show(er.Message + er.StackTrace, ToolBox.ProductName); }
        }

        /// <summary>
        /// Used by OK and double-click. It acts only when exactly one tile is selected and that
        /// tile's Tag holds an IconSelListItem.
        /// </summary>
        protected void AcceptSelectedItemAndClose()
        {
            IconSelListItem item;

            try
            {
                // Check we have only one item seletected
                if (m_listView.SelectedItems.Count == 1)
                {
                    item = m_listView.SelectedItems[0].Tag as IconSelListItem;
                    if (item != null)
                        AcceptSelectedItemAndClose(item);
                }
            }
            catch (Exception er) { MessageBox.Show(er.Message + er.StackTrace, ToolBox.ProductName); }
        }
        
        /// <summary>
        /// Steps in order: build m_package from the choice, close any drop-down, raise
        /// OKClickedInternalEvent, build XML and raise OKClickedEvent, then dispose the control.
        /// Disposal comes last, so both sets of handlers still see a live control.
        /// </summary>
        protected void AcceptSelectedItemAndClose(IconSelListItem iconSelected)
        {
            string strRet = "";
            OKClickedEventArgs.IconState state = OKClickedEventArgs.IconState.eSetIcon;
            OKClickedInternalEventArgs.IconState stateInternal = OKClickedInternalEventArgs.IconState.eSetIcon;

            try
            {
                if (iconSelected != null)
                {
                    /* Get an icon package first so that it's standardized
                     * i.e. resized etc
                     */
                    if (iconSelected.RelatedToolBoxItem != null)
                        m_package = IconPropertyGridPackage.GetIconPackagePropertyGrid(iconSelected.RelatedToolBoxItem);
                    else
                    {
                        // Items with no toolbox item (zip, folder, browsed file, GUI model, clear)
                        // get a new package holding a clone of the image. The browse-file path
                        // disposes its image straight after this call, and the clone keeps the
                        // package's copy usable.
                        m_package = new IconPropertyGridPackage();
                        if (iconSelected.Icon != null)
                            m_package.Icon = (iconSelected.Icon.Clone() as Image);
                        m_package.IconName = iconSelected.IconName;
                    }
                }

                // The drop-down only exists when sited as a property-grid editor, which is when
                // m_editorService was stored.
                if (m_editorService != null)
                {
                    Invalidate(false);
                    m_editorService.CloseDropDown();
                }

                /* Fire event strictly first so that container can tell IconSelectionControl to dispose of itself
                   by responding to this event
                 */
                if (OKClickedInternalEvent != null && iconSelected != null)
                {
                    // The clear option reports eClearIcon, but the event still passes whatever
                    // Icon and IconName the package was built with.
                    if (iconSelected.ClearIconOption)
                    {
                        strRet = "";
                        stateInternal = OKClickedInternalEventArgs.IconState.eClearIcon;
                    }
                    else
                        stateInternal = OKClickedInternalEventArgs.IconState.eSetIcon;

                    OKClickedInternalEvent(this, new OKClickedInternalEventArgs(m_package.Icon, m_package.IconName, stateInternal));
                }

                // Generate XML from Toolbox item
                if (OKClickedEvent != null && iconSelected != null)
                {
                    if (iconSelected.ClearIconOption)
                    {
                        strRet = "";
                        state = OKClickedEventArgs.IconState.eClearIcon;
                    }
                    else
                    {
                        state = IconSelectionControl.OKClickedEventArgs.IconState.eSetIcon;
                        // Items without ready-made GUI XML get a new presentation-icon document.
                        // Its ID is the toolbox item's IconTag, or a random number from 9000000 to
                        // 99999998 because Next's upper bound is exclusive. Its GUID is the
                        // toolbox item's IconGuid, or a new GUID if that is null or there is no
                        // toolbox item.
                        if (string.IsNullOrEmpty(iconSelected.GUIXML))
                        {
                            XmlDocument xmlDoc = new XmlDocument();
                            XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-16", null);

                            int nIconID = (iconSelected.RelatedToolBoxItem != null) ? iconSelected.RelatedToolBoxItem.IconTag : new Random().Next(9000000, 99999999);
                            Guid iconGuid = (iconSelected.RelatedToolBoxItem != null) ? (iconSelected.RelatedToolBoxItem.IconGuid != null ? iconSelected.RelatedToolBoxItem.IconGuid.Value : Guid.NewGuid()) : Guid.NewGuid();
                            XmlNode presentationNode = ToolBoxItem.CreatePresentationIconNode(xmlDoc, null, nIconID);
                            ToolBoxItem.SetPresentationIconNodeAttributes(xmlDoc, presentationNode, iconSelected.Icon, iconSelected.IconName, iconGuid);

                            // The declaration goes ahead of the presentation node, so the
                            // serialised text starts with the UTF-16 declaration.
                            xmlDoc.InsertBefore(xmldecl, presentationNode);
                            strRet = XMLUtils.GetXMLFromDocument(xmlDoc, false, true);
                        }
                        else
                            strRet = iconSelected.GUIXML;
                    }

                    // Trimming also makes the cleared case arrive as an exact empty string.
                    OKClickedEvent(this, new OKClickedEventArgs(strRet.Trim(), state));
                }
                // Disposal happens whether or not any handler is attached. The control cannot be
                // reused after an accept.
                Dispose(true);
            }
            catch (Exception er) { MessageBox.Show(er.Message, ToolBox.ProductName); }
        }

        private void m_listView_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                AcceptSelectedItemAndClose();
            }
            catch (Exception er) { MessageBox.Show(er.Message, ToolBox.ProductName); }
        }

        private void m_btnSelectExisting_Click(object sender, EventArgs e)
        {
            try
            {
                AcceptSelectedItemAndClose();
            }
            catch (Exception er) { MessageBox.Show(er.Message, ToolBox.ProductName); }
        }

		/// <summary>
		/// Unlike accept, the control is disposed before CancelClickedEvent is raised. Handlers
		/// therefore receive an already-disposed sender.
		/// </summary>
		private void m_btnCancel_Click(object sender, EventArgs e)
		{
            try
            {
                // Cancel Option
                if (m_editorService != null)
                {
                    Invalidate(false);
                    m_editorService.CloseDropDown();
                }

                Dispose(true);

                if (CancelClickedEvent != null)
                    CancelClickedEvent(this, new EventArgs());
            }
            catch (Exception er) { MessageBox.Show(er.Message, ToolBox.ProductName); }
		}

        /// <summary>
        /// Persists the new choice as 1 or 0 and rebuilds the list. Tile size, duplicate hashing
        /// and name drawing all depend on this flag.
        /// </summary>
        private void m_checkDisplayIconNames_Click(object sender, EventArgs e)
        {
            try
            {
                m_bDisplayIconNames = m_checkDisplayIconNames.Checked;
                ToolBoxCtrl.ToolBox.LocalUserRegistry.SetValue("IconPanelDisplayIconNames", m_bDisplayIconNames ? 1 : 0);
                PopulateListView();
            }
            catch (Exception er) { MessageBox.Show(er.Message, ToolBox.ProductName); }
        }

        /// <summary>
        /// Stores every new index, including action entries, which PopulateLibraryCombo later
        /// resets to 0. The action entries either finish immediately, as clear and browse-file do,
        /// or add and select a folder entry. Library entries just repopulate. Each fallback to
        /// index 0 re-enters this handler and shows the first library.
        /// </summary>
        private void m_comboLibrary_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            string strFilter = "";
            IconSelLibraryComboItem libComboItem = null;

            try
            {
                libComboItem = (m_comboLibrary.SelectedItem as IconSelLibraryComboItem);
                if (libComboItem != null)
                {
                    // Store for restoration
                    ToolBoxCtrl.ToolBox.LocalUserRegistry.SetValue("IconPanelLastLibraryIndex", m_comboLibrary.SelectedIndex);

                    if (IconSelLibraryComboItem.LibraryType.eClearIcon == libComboItem.LibType)
                    {
                        // The default button is No, so pressing Enter does not clear. Clearing
                        // sends a dedicated clear item through the normal accept path, which
                        // raises the events and disposes the control.
                        if (DialogResult.Yes == MessageBox.Show("Are you sure that you want to clear the icon ?", "Clearing Icon", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2))
                            // We have to create an item
                            AcceptSelectedItemAndClose(new IconSelListItem(true));
                        else
                            m_comboLibrary.SelectedIndex = 0;
                    }
                    else if (IconSelLibraryComboItem.LibraryType.eBrowseFile == libComboItem.LibType)
                    {
                        strFilter = "Image Files (*.bmp, *.jpg, *.png, *.gif)|*.bmp;*.jpg;*.png;*.gif|All Files (*.*)|*.*";
                        dlg.Filter = strFilter;
                        dlg.DefaultExt = "png";
                        dlg.Multiselect = false;
                        dlg.CheckFileExists = true;
                        dlg.CheckPathExists = true;

                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            // The file is read into memory so it is not held open. A name is then
                            // asked for, and the item is accepted straight away without being
                            // added to the list. If the name dialog is dismissed, its IconName is
                            // used as it stands.
                            Image img = Image.FromStream(new MemoryStream(File.ReadAllBytes(dlg.FileName)));
                            FrmIconName iconNameForm = new FrmIconName();
                            iconNameForm.Title = "Importing Symbol";
                            iconNameForm.ShowDialog();
                            AcceptSelectedItemAndClose(new IconSelListItem(img, iconNameForm.IconName, null));
                            img.Dispose();
                        }
                        else
                            m_comboLibrary.SelectedIndex = 0;
                    }
                    else if (IconSelLibraryComboItem.LibraryType.eBrowseFolder == libComboItem.LibType)
                    {
                        // Starts at the last browsed folder when it still exists, and hides the
                        // new-folder button since only existing folders are read.
                        FolderBrowserDialog f = new FolderBrowserDialog();

                        // Set last browsed if available
                        string strLastBrowsedLibraryFolder = (string)(ToolBoxCtrl.ToolBox.LocalUserRegistry.GetValue("LastBrowseUserLibraryFolder", ""));
                        if (!string.IsNullOrEmpty(strLastBrowsedLibraryFolder) && Directory.Exists(strLastBrowsedLibraryFolder))
                            f.SelectedPath = strLastBrowsedLibraryFolder; /* Set up last browsed so user is spared having to go up once */
                        f.ShowNewFolderButton = false;

                        IWin32Window owner;
                        // When sited internally, the toolbox control owns the dialog. When sited
                        // externally, this control does.
                        if (!m_bExternallySited)
                            owner = ToolBoxCtrl.ToolBox.ToolBoxControl;
                        else
                            owner = this;

                        if (DialogResult.OK == f.ShowDialog(owner))
                        {
                            if (Directory.Exists(f.SelectedPath))
                            {
                                // Each browse appends a new eUserLibrary entry after the clear
                                // entry and selects it. That re-enters this handler, reaching the
                                // final else and populating from the folder. These entries lie
                                // past the built-in range, so they are not restored next time.
                                int nIndex = m_comboLibrary.Items.Add(new IconSelLibraryComboItem(IconSelLibraryComboItem.LibraryType.eUserLibrary, f.SelectedPath));
                                m_comboLibrary.SelectedIndex = nIndex;

                                // Store for future restoration
                                ToolBoxCtrl.ToolBox.LocalUserRegistry.SetValue("LastBrowseUserLibraryFolder", f.SelectedPath);
                            }
                            else
                                m_comboLibrary.SelectedIndex = 0;
                        }
                        else
                            m_comboLibrary.SelectedIndex = 0;
                    }
                    else if (IconSelLibraryComboItem.LibraryType.eGUIModel == libComboItem.LibType)
                    {
                        // Perform external event to request the symbols in current doc
                        if (GUIDocIconRequestEvent != null)
                        {
                            GUIDocIconRequestEventArgs eGUIIconRequest = new GUIDocIconRequestEventArgs();

                            // Delegate BeginInvoke runs the handler on a thread-pool thread and
                            // needs exactly one subscriber. The loop below keeps the UI thread
                            // sleeping in 10 ms steps until it finishes, so the handler must not
                            // wait on this UI thread.
                            IAsyncResult asyncResult = GUIDocIconRequestEvent.BeginInvoke(this, ref eGUIIconRequest, null, null);
                            while (!asyncResult.IsCompleted)
                            {
                                Thread.Sleep(10); // still doing something
                            }
                            // EndInvoke copies the ref argument back, so any Icons list the
                            // handler assigned is visible from here on.
                            this.GUIDocIconRequestEvent.EndInvoke(ref eGUIIconRequest, asyncResult);
                  
                            m_strGUIXMLPackages = eGUIIconRequest.Icons;
                            PopulateListView();
                            EnableWindows();
                        }
                    }
                    else
                    {
                        // Reached by the toolbox-local, zip and user-folder libraries, which all
                        // fill the list directly.
                        PopulateListView();
                        EnableWindows();
                    }
                }
            }
            catch (Exception er) { MessageBox.Show(er.Message, ToolBox.ProductName); }
        }
            
        /// <summary>
        /// Draws a diagonal gradient from the top-left to the bottom-right corner. The size checks
        /// prevent building the brush from two identical points when the client area is empty.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);
            
            if(this.ClientSize.Width > 0)
                if(this.ClientSize.Height > 0)
                    using (LinearGradientBrush bgBrush = new LinearGradientBrush(new Point(0, 0), new Point(this.ClientSize.Width, this.ClientSize.Height), Color.SeaShell, Color.Silver))
                        pevent.Graphics.FillRectangle(bgBrush, this.ClientRectangle);
        }

        /// <summary>
        /// Runs the forced collection before the base class releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        { 
            if (disposing)
            {
                DisposeImages();
            }

            base.Dispose(disposing);
        }
        #endregion

		#region Control Auto-Generated Code

        /// <summary>
        /// Designer layout. The list view uses owner draw, so every tile is painted by
        /// m_listView_DrawItem. The list sorts ascending on item text, and Load, the combo, the
        /// buttons, the checkbox and list events are all wired here.
        /// </summary>
        private void InitializeComponent() {
            this.m_listView = new System.Windows.Forms.ListView();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_lblInfo = new System.Windows.Forms.Label();
            this.m_btnSelectExisting = new System.Windows.Forms.Button();
            this.m_checkDisplayIconNames = new System.Windows.Forms.CheckBox();
            this.m_comboLibrary = new System.Windows.Forms.ComboBox();
            this.m_lblLibrary = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_listView
            // 
            this.m_listView.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_listView.FullRowSelect = true;
            this.m_listView.Location = new System.Drawing.Point(6, 71);
            this.m_listView.MultiSelect = false;
            this.m_listView.Name = "m_listView";
            this.m_listView.OwnerDraw = true;
            this.m_listView.Size = new System.Drawing.Size(478, 254);
            this.m_listView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.m_listView.TabIndex = 0;
            this.m_listView.UseCompatibleStateImageBehavior = false;
            this.m_listView.View = System.Windows.Forms.View.Tile;
            this.m_listView.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.m_listView_DrawItem);
            this.m_listView.SelectedIndexChanged += new System.EventHandler(this.m_listView_SelectedIndexChanged);
            this.m_listView.DoubleClick += new System.EventHandler(this.m_listView_DoubleClick);
            // 
            // m_btnCancel
            // 
            this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(409, 331);
            this.m_btnCancel.Name = "m_btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 2;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.m_btnCancel_Click);
            // 
            // m_lblInfo
            // 
            this.m_lblInfo.BackColor = System.Drawing.Color.Transparent;
            this.m_lblInfo.Location = new System.Drawing.Point(5, 52);
            this.m_lblInfo.Name = "m_lblInfo";
            this.m_lblInfo.Size = new System.Drawing.Size(218, 16);
            this.m_lblInfo.TabIndex = 3;
            this.m_lblInfo.Text = "Select an existing symbol or import a new one...";
            // 
            // m_btnSelectExisting
            // 
            this.m_btnSelectExisting.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnSelectExisting.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnSelectExisting.Location = new System.Drawing.Point(325, 331);
            this.m_btnSelectExisting.Name = "m_btnSelectExisting";
            this.m_btnSelectExisting.Size = new System.Drawing.Size(75, 23);
            this.m_btnSelectExisting.TabIndex = 1;
            this.m_btnSelectExisting.Text = "OK";
            this.m_btnSelectExisting.UseVisualStyleBackColor = true;
            this.m_btnSelectExisting.Click += new System.EventHandler(this.m_btnSelectExisting_Click);
            // 
            // m_checkDisplayIconNames
            // 
            this.m_checkDisplayIconNames.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_checkDisplayIconNames.AutoSize = true;
            this.m_checkDisplayIconNames.BackColor = System.Drawing.Color.Transparent;
            this.m_checkDisplayIconNames.Location = new System.Drawing.Point(6, 336);
            this.m_checkDisplayIconNames.Name = "m_checkDisplayIconNames";
            this.m_checkDisplayIconNames.Size = new System.Drawing.Size(120, 17);
            this.m_checkDisplayIconNames.TabIndex = 4;
            this.m_checkDisplayIconNames.Text = "Display Symbol Names";
            this.m_checkDisplayIconNames.UseVisualStyleBackColor = false;
            this.m_checkDisplayIconNames.Click += new System.EventHandler(this.m_checkDisplayIconNames_Click);
            // 
            // m_comboLibrary
            // 
            this.m_comboLibrary.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_comboLibrary.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboLibrary.FormattingEnabled = true;
            this.m_comboLibrary.Location = new System.Drawing.Point(6, 25);
            this.m_comboLibrary.Name = "m_comboLibrary";
            this.m_comboLibrary.Size = new System.Drawing.Size(478, 21);
            this.m_comboLibrary.TabIndex = 5;
            this.m_comboLibrary.SelectedIndexChanged += new System.EventHandler(this.m_comboLibrary_SelectedIndexChanged);
            // 
            // m_lblLibrary
            // 
            this.m_lblLibrary.BackColor = System.Drawing.Color.Transparent;
            this.m_lblLibrary.Location = new System.Drawing.Point(5, 5);
            this.m_lblLibrary.Name = "m_lblLibrary";
            this.m_lblLibrary.Size = new System.Drawing.Size(258, 16);
            this.m_lblLibrary.TabIndex = 6;
            this.m_lblLibrary.Text = "Choose a Symbol library..";
            // 
            // IconSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_lblLibrary);
            this.Controls.Add(this.m_comboLibrary);
            this.Controls.Add(this.m_checkDisplayIconNames);
            this.Controls.Add(this.m_btnSelectExisting);
            this.Controls.Add(this.m_lblInfo);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_listView);
            this.DoubleBuffered = true;
            this.MinimumSize = new System.Drawing.Size(300, 140);
            this.Name = "IconSelectionControl";
            this.Size = new System.Drawing.Size(490, 359);
            this.Load += new System.EventHandler(this.IconSelectionControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
	}
}

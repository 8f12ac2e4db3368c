using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;


namespace ToolBoxCtrl
{
    /// <summary>
    /// ToolDocument.
    /// </summary>
    public class ToolBoxDocument
    {
        #region Member Variables    

        // Database file path for database containing; master tabs as well shared tabs if any.
        protected string m_strMasterDBPath = "";

        // List of display tabs.
        protected List<ToolBoxTab> m_listTabs = new List<ToolBoxTab>();
        protected TabsDisplayedTable m_bllTabsDisplayed = null;

        protected SettingsTable m_tableSettings = null;

        protected ToolBox m_view = null;

        protected Image m_iconDefault = null;

        protected Size m_szMaxScaleWarning = new Size(100, 100);

        protected bool m_bDisplayTypeIconOverlay = true;


        #endregion

        #region Events

        public event EventHandler DocumentLoadedEvent;

        #endregion

        #region Properties

        public string MasterDBPath
        {
            get { return m_strMasterDBPath; }
        }

        public TabsDisplayedTable ToolboxTabsDisplayed
        {
            get { return m_bllTabsDisplayed; }
        }

        public List<ToolBoxTab> Tabs
        {
            get { return m_listTabs; }
        }

        public ToolBox View
        {
            get { return m_view; }
        }

        public SettingsTable SettingsTableProp
        {
            get { return m_tableSettings; }
        }

        public Image DefaultIcon
        {
            get { return m_iconDefault; }
        }

        public Size MaxScaleWarning
        {
            get { return m_szMaxScaleWarning; }
            set { SetMaxScaleWarning(value); }
        }

        public bool DisplayTypeIconOverlay
        {
            get { return m_bDisplayTypeIconOverlay; }
            set { SetDisplayTypeIconOverlay(value); }
        }

        #endregion

        #region Construction\Destruction

        /// <summary>
        /// constructor.
        /// </summary>
        public ToolBoxDocument( ToolBox view )
        {
            m_view = view;

            // The path is resolved once here without browsing. Later moves of the master file are
            // not picked up by this instance.
            m_strMasterDBPath = GetMasterDatabasePath();
        }

        #endregion


        #region Methods

        /// <summary>
        /// Return the full path of the master database, creating a default one if it does not exist.
        /// </summary>
        /// <returns></returns>
        public static string GetMasterDatabasePath()
        {
            return GetMasterDatabasePath( false );
        }


        public static string GetMasterDatabasePath( bool bBrowseForDBIfNotFound )
        {
            string strDBPath = "";


            // The database is located in the user's local appdata directory.
            strDBPath = FileUtils.GetApplicationCurrentUserDataDir( true ) + "ToolboxMaster.mdb";

            // Do a one off copy of portable .mdb file associated with M9 (if one 
            // exists) into app local data dir.
            if ( !File.Exists( strDBPath ) && ToolBoxCtrl.ToolBox.IsSyvenor9 )
            {
                string strDBM9Path = FileUtils.GetApplicationCurrentUserDataDirUsingCompanyName( "GALDALOR" ) + "ToolboxMasterM9.mdb";
                if ( File.Exists( strDBM9Path ) )
                {
                    File.Copy( strDBM9Path, strDBPath );
                }
            }

            // If not present then try to create a new default database.
            if ( !File.Exists( strDBPath ) )
            {
                // If creation fails the user is told, but the path is still returned. Without
                // browsing, callers may receive the path of a file that does not exist.
                if ( !UtilsData.CreateToolBoxDatabase( strDBPath, true ) )
                {
                    MessageBox.Show( String.Format( "Failed to locate or create Equipment Catalogue Database at '{0}'!", strDBPath ),
                                     ToolBoxCtrl.ToolBox.ProductName );
                }
            }

            // Browsing is only offered to callers that ask for it. Cancelling the dialog returns
            // an empty string.
            if ( bBrowseForDBIfNotFound )
            {
                // If it is still not present so display open file dialog.           
                if ( String.IsNullOrEmpty( strDBPath ) || !File.Exists( strDBPath ) )
                {
                    OpenFileDialog opdLocateDB = new OpenFileDialog();

                    opdLocateDB.Filter = "Catalogue Database (*.jcdb)|*.jcdb|All Files (*.*)|*.*";
                    opdLocateDB.Title = "Please locate the Catalogue Database.";
                    opdLocateDB.DefaultExt = "mdb";
                    opdLocateDB.Multiselect = false;
                    opdLocateDB.CheckFileExists = true;
                    opdLocateDB.CheckPathExists = true;

                    if ( DialogResult.OK != opdLocateDB.ShowDialog() )
                    {
                        strDBPath = "";
                    }
                    else
                    {
                        strDBPath = opdLocateDB.FileName;
                    }
                }
            }

            return strDBPath;
        }


        /// <summary>
        /// Return true if strDBPath corresponds to the Master Database.
        /// </summary>
        /// <param name="strDBPath"></param>
        /// <returns></returns>
        public static bool IsMasterDatabasePath( string strDBPath )
        {
            // This calls GetMasterDatabasePath, which may copy or create the master database as a
            // side effect.
            return FileUtils.CompareFilePaths( strDBPath, GetMasterDatabasePath() );
        }


        /// <summary>
        /// Return the path of catalogues delivered in older product versions.
        /// Thie location defines the initial directory that Open dialog box shows when trying to locate databases.
        /// </summary>
        /// <returns></returns>
        public static string GetCategoriesFolder()
        {
            // The folder sits next to the assembly returned by Utils.GetToolBoxCtrlDllPath.
            return Path.GetDirectoryName( Utils.GetToolBoxCtrlDllPath() ) + @"\Catalogues";
        }


        /// <summary>
        /// Load data.
        /// </summary>
        /// <returns></returns>
        public bool LoadData()
        {
            bool bResult = false;

            OleDbConnection oleDBConn = null;
            ToolBoxTab tab = null;

            string strDBCategoriesPath = "";

            try
            {
                // Open database connection.
                if ( UtilsData.OpenConnection( m_strMasterDBPath, out oleDBConn, true ) )
                {
                    strDBCategoriesPath = GetCategoriesFolder();

                    // Load the tabs Data.
                    m_bllTabsDisplayed = new TabsDisplayedTable();
                    if ( null == m_bllTabsDisplayed )
                        throw new ApplicationException( "Failed to create instance of BllTabsDisplayedTable" );
                    // The categories folder is passed in so the displayed table can resolve tab
                    // database paths delivered with the product.
                    if ( !m_bllTabsDisplayed.LoadFromDatabase( oleDBConn, null, strDBCategoriesPath ) )
                        throw new ApplicationException( "Failed to load the ToolBoxTabsDisplayed table" );


                    // Load settings dbtable.
                    m_tableSettings = new SettingsTable();
                    if ( null == m_tableSettings )
                        throw new ApplicationException( "Failed to create instance of SettingsTable" );
                    if ( !m_tableSettings.LoadFromDatabase( oleDBConn, null ) )
                        throw new ApplicationException( "Failed to load the SettingsTable table" );

                    // Settings are read into the fields directly, not through the property
                    // setters, because the setters write back to the database.
                    m_tableSettings.GetData( SettingsTable.ID.eDefaultIcon, ref m_iconDefault );
                    m_tableSettings.GetData( SettingsTable.ID.eMaxSizeScaleWarning, ref m_szMaxScaleWarning );
                    m_tableSettings.GetData( SettingsTable.ID.eDisplayTypeIcon, ref m_bDisplayTypeIconOverlay );


                    // Sort the ToolBoxTab display tables according to tabs order ( using TabOrder fields ).
                    List<ToolBoxTabsDisplayed> listOrderedTabs = m_bllTabsDisplayed.GetOrderedTabList( true );

                    m_listTabs = new List<ToolBoxTab>();

                    foreach ( ToolBoxTabsDisplayed bll in listOrderedTabs )
                    {
                        // Create intance for ToolBoxInfo.
                        tab = new ToolBoxTab( this, bll );
                        if ( null == tab ) throw new ApplicationException( "Failed to create instance of ToolBoxTab" );

                        // Figure out if tab is in the categories folder ?
                        bool bHasMasterDBPath = bll.HasMasterDatabasePath();
                        string strDirect = Path.GetDirectoryName( bll.DatabasePath );
                        string strCategories = GetCategoriesFolder();
                        int nResult = String.Compare( strDirect, strCategories, true );
                        tab.IsLibraryTab = bll.IsLibrary;
                        // A tab is shared when it lives outside the master database and is not a
                        // library tab.
                        tab.IsSharedTab = !bHasMasterDBPath && !bll.IsLibrary;


                        // Load the items belonging to the tab.
                        tab.SynchronizeWithDatabase( (Guid) bll.TabID, bll.DatabasePath );

                        tab.TabSelectedEvent += TabSelectedEvent;

                        // Add the tab to the list.
                        m_listTabs.Add( tab );
                    }

                    // If the previous version of database schema has been converted then
                    // save the new database to synchronize the Version Info attributes in Table.
                    if ( ToolBox.Schema1To2Conversion )
                    {
                        // After a schema conversion the data is saved again so the stored version
                        // information matches the new schema.
                        SaveData();
                    }

                    // If the ToolBoxTabsDisplayed table has been downgraded to runtime level and has
                    // become dirty, then that's because the item or tab data did not correspond to displayed
                    // tabs information: update database. 
                    if ( m_bllTabsDisplayed.Dirty )
                    {
                        // The displayed table turns dirty during loading when it does not match
                        // the tab or item data. Saving makes the master database agree with what
                        // was loaded.
                        SaveData();
                    }

                    // Listeners are only told after all tabs have loaded and any corrective saves
                    // are done.
                    OnDocumentLoaded();
                    bResult = true;
                }
            }
            catch ( Exception ex )
            {
                if ( null != oleDBConn )
                {
                    oleDBConn.Dispose();
                    oleDBConn = null;
                }

                Trace.WriteLine( ex.Message + ex.StackTrace );
                MessageBox.Show( ex.Message, ToolBox.ProductName );
                bResult = false;
            }
            finally
            {
                if ( null != oleDBConn )
                {
                    oleDBConn.Dispose();
                    oleDBConn = null;
                }

                // If schema conversion has taken place, compact master database.
                if ( ToolBox.Schema1To2Conversion )
                {
                    // Compaction runs after the connection above is disposed, so the file is not
                    // held open. It runs whether or not loading succeeded.
                    UtilsData.CompactDatabase( m_strMasterDBPath );
                }
            }

            return bResult;
        }


        /// <summary>
        /// Load the list of tabs from database.
        /// </summary>
        /// <param name="strDBPath"></param>
        /// <param name="bLoadItems"></param>
        /// <returns></returns>
        public bool LoadTabListFromDatabase( string strDBPath,
                                             bool bLoadItems )
        {
            bool bResult = false;

            OleDbConnection oleDBConn = null;
            List<string> listTabIDs = new List<string>();
            ToolBoxTab tab = null;
            OleDbCommand oleDBCmd = null;
            OleDbDataReader oleDataReader = null;

            string strGUID = "";

            try
            {
                // Clear tab Information contained in document.
                m_listTabs.Clear();

                // Open database connection.
                if ( UtilsData.OpenConnection( strDBPath, out oleDBConn, false ) )
                {
                    // Put all tabs into a new List, so that they may be sorted by name.
                    using ( oleDBCmd = new OleDbCommand( "SELECT [TabID] FROM ToolBoxTabs ORDER BY [TabName]", oleDBConn ) )
                    {
                        using ( oleDataReader = oleDBCmd.ExecuteReader() )
                        {
                            while ( oleDataReader.Read() )
                            {
                                strGUID = UtilsData.GetFieldValueString( oleDataReader, 0 );
                                listTabIDs.Add( strGUID );
                            }
                        }
                    }

                    // The connection is released once the IDs are read, before each tab loads
                    // itself.
                    oleDBConn.Dispose();
                    oleDBConn = null;
                }


                // Retrieve data in each ToolBoxTabInfo
                foreach ( string strTabID in listTabIDs )
                {
                    // Create a non empty object.
                    tab = new ToolBoxTab( this, null );
                    m_listTabs.Add( tab );

                    // Properties that don't stick to items in ToolBoxTabInfo.
                    tab.TabID = new Guid( strTabID );
                    tab.DatabasePath = strDBPath;


                    // Get the tab and its items ffrom the document database.
                    if ( !tab.LoadTab( bLoadItems ) )
                        throw new Exception( "Failed to load tab." );
                }

                bResult = true;
            }
            catch ( Exception ex )
            {
                Trace.WriteLine( ex.Message + ex.StackTrace );
                MessageBox.Show( ex.Message, ToolBox.ProductName );
                bResult = false;
            }
            finally
            {
                if ( null != oleDBConn )
                {
                    oleDBConn.Dispose();
                    oleDBConn = null;
                }
            }

            return bResult;
        }


        public virtual void OnDocumentLoaded()
        {
            // Listeners are re-notified after reorder, show/hide and disconnect operations as well
            // as after a load.
            if ( DocumentLoadedEvent != null )
            {
                DocumentLoadedEvent( this, new EventArgs() );
            }
        }


        /// <summary>
        /// Save data when User specifies it.
        /// </summary>
        /// <returns></returns>
        public bool SaveData()
        {
            bool bResult = false;

            OleDbConnection oleDBConn = null;
            OleDbTransaction oleDBtrans = null;

            bool bRollBackTransaction = false;

            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // Open database connection.
                if ( UtilsData.OpenConnection( m_strMasterDBPath, out oleDBConn, false ) )
                {
                    // Initiate a transaction.
                    oleDBtrans = oleDBConn.BeginTransaction();


                    // Save the table containing the tab order info.
                    if ( null != m_bllTabsDisplayed )
                    {
                        // Only dirty data is written, so calling SaveData repeatedly with nothing
                        // changed writes nothing.
                        if ( m_bllTabsDisplayed.Dirty )
                        {
                            m_bllTabsDisplayed.SaveToDatabase( oleDBConn, oleDBtrans );
                        }
                    }

                    // Firstly, save all tabs modified in database.
                    foreach ( ToolBoxTab tab in m_listTabs )
                    {
                        if ( tab.Dirty )
                        {
                            if ( !tab.SynchronizeWithDatabase() )
                                bRollBackTransaction = true;
                        }
                    }

                    // If all operations have been executed successfully,
                    // commit the transaction.
                    if ( !bRollBackTransaction )
                    {
                        oleDBtrans.Commit();
                    }
                    else
                    {
                        oleDBtrans.Rollback();
                    }

                    oleDBConn.Close();
                    oleDBConn.Dispose();
                    oleDBConn = null;

                    bResult = !bRollBackTransaction;
                }
            }
            catch ( Exception ex )
            {
                // The cursor is reset here as well as in finally so that it is not a wait cursor
                // while the message box is shown.
                Cursor.Current = Cursors.Default;

                if ( null != oleDBtrans )
                    oleDBtrans.Rollback();

                Trace.WriteLine( ex.Message + ex.StackTrace );
                MessageBox.Show( ex.Message, ToolBox.ProductName );
                bResult = false;
            }
            finally
            {
                Cursor.Current = Cursors.Default;

                if ( null != oleDBtrans )
                {
                    oleDBtrans.Dispose();
                    oleDBtrans = null;
                }

                if ( null != oleDBConn )
                {
                    oleDBConn.Dispose();
                    oleDBConn = null;
                }

                // Compaction runs after the connection is disposed, and only when the ToolBox flag
                // requests it.
                if ( ToolBox.CompactMasterDatabase )
                {
                    UtilsData.CompactDatabase( m_strMasterDBPath );
                }
            }
            return bResult;
        }

        /// <summary>
        /// Return ToolBoxTab with 'Selected' attribute set to true.
        /// </summary>
        /// <returns></returns>
        public ToolBoxTab GetSelectedTab()
        {
            ToolBoxTab tabSelected = null;

            try
            {
                foreach ( ToolBoxTab t in m_listTabs )
                {
                    if ( t.Selected )
                    {
                        tabSelected = t;
                        break;
                    }
                }
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }

            return tabSelected;
        }

        /// <summary>
        /// Desele all tabs,  select current clicked tab.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void TabSelectedEvent( Object sender, EventArgs e )
        {
            ToolBoxTab tab = null;

            try
            {
                if ( sender != null )
                {
                    tab = sender as ToolBoxTab;
                }

                if ( tab != null )
                {
                    foreach ( ToolBoxTab t in m_listTabs )
                    {
                        // All tabs are deselected first so that at most one tab is ever selected.
                        t.Selected = false;
                    }

                    tab.Selected = true;
                    // The whole view is redrawn because the previously selected tab may be
                    // anywhere.
                    m_view.InvalidateAll();
                }
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
        }


        /// <summary>
        /// Ensure Tab tabMove is moved after TabTo in the list.
        /// </summary>
        /// <param name="TabMove"></param>
        /// <param name="TabTo"></param>
        public void MoveTab( ToolBoxTab tabMove,
                             ToolBoxTab tabTo )
        {
            int nIndexMove = -1;
            int nIndexTo = -1;

            try
            {
                nIndexMove = m_listTabs.IndexOf( tabMove );
                nIndexTo = m_listTabs.IndexOf( tabTo );

                // Both tabs must be in m_listTabs; IndexOf returns -1 otherwise. When the indices
                // are equal the list is left unchanged, but TabOrder is still renumbered and the
                // data saved.
                if ( nIndexMove < nIndexTo )
                {
                    // Insert after.
                    m_listTabs.Insert( nIndexTo + 1, tabMove );
                    m_listTabs.RemoveAt( nIndexMove );
                }
                else if ( nIndexMove > nIndexTo )
                {
                    // Insert before.
                    m_listTabs.RemoveAt( nIndexMove );
                    m_listTabs.Insert( nIndexTo, tabMove );
                }

                // Set document as dirty so that next call to SaveData() updates database.
                m_bllTabsDisplayed.Dirty = true;


                // Update displayed tabs table to take into account new ordering.
                for ( int nIndex = 0; nIndex < m_listTabs.Count; nIndex++ )
                {
                    ToolBoxTab tab = m_listTabs[nIndex];
                    if ( tab != null && tab.TabDisplayedRef != null )
                    {
                        tab.TabDisplayedRef.TabOrder = nIndex;
                    }
                }


                // Save Data.
                SaveData();

                // Analyze the corresponding tables to take into account that
                // the containing database may have changed if the TabMove object
                // was moved accross different databases.
                OnDocumentLoaded();
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
        }


        /// <summary>
        /// Change the tab displayed status
        /// </summary>
        /// <param name="tab"></param>
        /// <param name="bVisible"></param>
        public void SetTabVisibility( ToolBoxTab tab,
                                      bool bVisible )
        {
            try
            {
                // If the tab is not displayed then set visible to true.
                if ( bVisible != ( tab.TabDisplayedRef != null ? tab.TabDisplayedRef.ShowTab : m_listTabs.Contains( tab ) ) )
                {
                    // Save Data before modifying view layout.
                    SaveData();

                    // Set document as dirty so that next call to SaveData() updates database.
                    m_bllTabsDisplayed.Dirty = true;

                    if ( tab.TabDisplayedRef != null )
                    {
                        tab.TabDisplayedRef.ShowTab = bVisible;
                    }

                    if ( bVisible )
                    {
                        // A tab made visible is appended, so it is placed last in the list.
                        m_listTabs.Add( tab );
                    }
                    else
                    {
                        m_listTabs.Remove( tab );
                    }

                    // Save Data.
                    SaveData();

                    // This is usefull when active tab becomes hidden.
                    OnDocumentLoaded();
                }
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
        }


        /// <summary>
        /// Delete tab. 
        /// The source database is left as it is and therefore this option is equivalent to Hide.
        /// </summary>
        /// <param name="tab"></param>
        public void DeleteTab( ToolBoxTab tab )
        {
            try
            {
                // Save changes.
                SaveData();

                // Delete all items and tab info from own database.
                tab.DeleteTabFromDatabase();

                // Delete displayed table entry.
                m_bllTabsDisplayed.DeleteTab( tab.TabDisplayedRef );


                // Reload database.
                LoadData();
            }
            catch ( Exception ex )
            {
                Trace.WriteLine( ex.Message + ex.StackTrace );
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
        }

        /// <summary>
        /// Delete tab from displayed tabs.
        /// The shared panel itself remains untouched in original database.
        /// </summary>
        /// <param name="tabRemove"></param>
        public void DisconnectSharedPanel( ToolBoxTab tabRemove )
        {
            try
            {
                // Save changes.
                SaveData();

                // Delete displayed table entry.
                m_bllTabsDisplayed.DeleteTab( tabRemove.TabDisplayedRef );

                // Update displayed tabs table to take into account new ordering.
                m_bllTabsDisplayed.Dirty = true;

                // Remove entry from displayed tabs table.
                m_listTabs.Remove( tabRemove );

                // Update displayed tabs table to take into account new ordering.
                for ( int nIndex = 0; nIndex < m_listTabs.Count; nIndex++ )
                {
                    ToolBoxTab tab = m_listTabs[nIndex];
                    if ( tab != null && tab.TabDisplayedRef != null )
                    {
                        tab.TabDisplayedRef.TabOrder = nIndex;
                    }
                }

                // If all operations have been executed successfully,
                // Save data.
                SaveData();
                OnDocumentLoaded();
            }
            catch ( Exception ex )
            {
                Trace.WriteLine( ex.Message + ex.StackTrace );
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
        }


        public void MakeTempDirBackupOfDatabases( List<ToolBoxTab> listTabs,
                                                  bool bIncludeMasterDB )
        {
            List<string> listDatabases = new List<string>();

            try
            {
                // Always make a backup of the current database.
                if ( bIncludeMasterDB )
                {
                    // When included, the master database is listed first.
                    listDatabases.Add( m_strMasterDBPath );
                }

                // Increment list of databases path from list of tabs.
                foreach ( ToolBoxTab tab in listTabs )
                {
                    // Make sure there is a physical file.
                    if ( File.Exists( tab.DatabasePath ) &&
                         !listDatabases.Contains( tab.DatabasePath ) )
                    {
                        listDatabases.Add( tab.DatabasePath );
                    }
                }

                // Check that property FileName is effective.
                if ( listDatabases.Count > 0 )
                {
                    // Save files into a temporary directory.
                    FileUtils.CreateZipFile( FileUtils.GetTempFilePathWithExtension( ".zip" ), listDatabases );
                }
            }
            catch ( Exception ex )
            {
                System.Diagnostics.Trace.WriteLine( ex.Message + ex.StackTrace );
                // Don't display error in case problem arises with zip component.
            }
        }


        /// <summary>
        /// Applicatively display Open file dialog so that user can specify the catalogue database to open.
        /// Returns true if user has clicked OK and database exits, false otherwise.
        /// </summary>
        /// <param name="strTitle"></param>
        /// <param name="strRegValName"></param>
        /// <param name="strDefaultPath"></param>
        /// <param name="bFileMustExist"></param>
        /// <param name="bAllowMasterDbAsSelection"></param>
        /// <param name="strMasterDBSelErrMsg"></param>
        /// <param name="strDBPath"></param>
        /// <returns></returns>
        public bool DisplayOpenFileDialogForCatalogue( string strTitle,
                                                       string strRegValName,
                                                       string strDefaultPath,
                                                       bool bFileMustExist,
                                                       bool bAllowMasterDbAsSelection,
                                                       string strMasterDBSelErrMsg,
                                                       ref string strDBPath )
        {
            bool bResult = false;

            OpenFileDialog ofdOpenDialog = new OpenFileDialog();
            string strFilter = "";

            string strLastDBPath = "";

            bool bIsMasterDb = false;

            string strMstrDBselErrMsg = "";

            try
            {
                // Retrieve last database directory.
                if ( String.IsNullOrEmpty( strRegValName ) )
                {
                    strLastDBPath = strDefaultPath;
                }
                else
                {
                    strLastDBPath = (String)ToolBox.LocalUserRegistry.GetValue( strRegValName,
                                                                                strDefaultPath );
                }


                // Set the file dialog filter.
                strFilter = "Catalogue Database (*.jcdb)|*.jcdb|All Files (*.*)|*.*";
                ofdOpenDialog.Filter = strFilter;

                // Set extension by default to .jcdb
                ofdOpenDialog.DefaultExt = "jcdb";
                ofdOpenDialog.Multiselect = false;

                ofdOpenDialog.CheckFileExists = bFileMustExist;
                ofdOpenDialog.CheckPathExists = true;

                ofdOpenDialog.FileName = strLastDBPath;

                // Set the dialog title 
                ofdOpenDialog.Title = strTitle;

                // Check if a database was previously loaded 
                // Its name gives initial file
                if ( DialogResult.OK == ofdOpenDialog.ShowDialog() )
                {
                    strDBPath = ofdOpenDialog.FileName;

                    if ( !bAllowMasterDbAsSelection )
                    {
                        // Compare file path with master database path.
                        bIsMasterDb = ToolBoxDocument.IsMasterDatabasePath( strDBPath );
                        if ( !bIsMasterDb )
                        {
                            // Compare file md5.
                            bIsMasterDb = FileUtils.CompareFilesByMD5( strDBPath, GetMasterDatabasePath() );
                        }
                        if ( bIsMasterDb )
                        {
                            strMstrDBselErrMsg = strMasterDBSelErrMsg;
                            if ( String.IsNullOrEmpty( strMstrDBselErrMsg ) )
                                strMstrDBselErrMsg = "";

                            // Throwing sends the refusal to the message box in the catch, and the
                            // method returns false. strDBPath has already been set to the chosen
                            // file at this point.
                            throw new Exception( strMstrDBselErrMsg );
                        }
                    }


                    // If user has not cancelled.
                    if ( !String.IsNullOrEmpty( strRegValName ) )
                    {
                        // The registry is updated only for an accepted selection.
                        ToolBox.LocalUserRegistry.SetValue( strRegValName, strDBPath );
                    }

                    bResult = true;
                }
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }

            ofdOpenDialog.Dispose();
            return bResult;
        }


        /// <summary>
        /// Adding 'Read Only' equipment catalogues to the definitive list.
        /// </summary>
        public void OpenTabsFromDatabase() 
        {
            string strTitle = "";
            string strDBPath = "";
            string strDefaultPath = "";

            try
            {
                // First save any modified data.
                SaveData();

                // Set the dialog title
                strTitle = "Select the catalogue database from which you want to add a catalogue.";

                // Retrieve last opened databse directory.
                strDefaultPath = Environment.GetFolderPath( Environment.SpecialFolder.MyComputer );

                // Applicatively display open file dialog.
                if ( DisplayOpenFileDialogForCatalogue( strTitle,
                                                        "LastOpenCataloguePath",
                                                        strDefaultPath,
                                                        true,
                                                        false,
                                                        "You cannot open catalogues in the Master database.  Use the Show/Hide Equipment Catalogues option instead.",
                                                        ref strDBPath ) )
                {
                    // Open dialog that allows selection of the tabs to display.
                    FrmTabOpen dlg = new FrmTabOpen( this, strDBPath );
                    if ( DialogResult.OK == dlg.ShowDialog( ToolBox.ToolBoxControl ) )
                    {
                        // Save modifications made to the other databases.
                        SaveData();

                        // Reload Data.
                        LoadData();
                    }
                }
            }
            catch ( Exception ex )
            {
                Trace.WriteLine( ex.Message + ex.StackTrace );
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
        }


        /// <summary>
        /// Open dialog in which user can show/hide tabs.
        /// </summary>
        public void ShowHideSelectedTabs()
        {
            try
            {
                // First save any modified data.
                SaveData();

                // Open dialog that allows selection of the tabs to display.
                FrmTabShowHide dlg = new FrmTabShowHide( this );

                dlg.ShowDialog( ToolBox.ToolBoxControl );
            }
            catch ( Exception ex )
            {
                Trace.WriteLine( ex.Message + ex.StackTrace );
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
        }


        public void ExportTabs( ToolBoxTab tabInitiator )
        {
            List<ToolBoxTab> listTabsToExport = new List<ToolBoxTab>();
            string strDestDBPath = "";
            OleDbConnection oleDBConn = null;
            bool bCompactPerformed = false;
            FrmTabExport dlg = null;
            List<Guid> listTabsToExportIDs = new List<Guid>();


            try
            {
                dlg = new FrmTabExport( this );
                // The initiating tab, if any, is preselected in the dialog. The dialog's returned
                // list replaces it.
                if ( tabInitiator != null )
                {
                    listTabsToExportIDs.Add( (Guid) tabInitiator.TabID );
                }
                dlg.TabsToExport = listTabsToExportIDs;


                if ( DialogResult.OK == dlg.ShowDialog( ToolBox.ToolBoxControl ) )
                {
                    Cursor.Current = Cursors.WaitCursor;

                    strDestDBPath = dlg.DestDBPath;
                    listTabsToExportIDs = dlg.TabsToExport;


                    // Acquire all tabs to export.
                    foreach ( ToolBoxTab tr in m_listTabs )
                    {
                        if ( listTabsToExportIDs.Contains( (Guid) tr.TabID ) )
                        {
                            listTabsToExport.Add( tr );
                        }
                    }

                    // Save in-memory changes to database.
                    SaveData();

                    // Save a backup of databases to export into the designated directory.
                    MakeTempDirBackupOfDatabases( listTabsToExport, true );


                    // Open connection to the MasterDB (create if not exists).
                    if ( UtilsData.OpenConnectionCreateIfRequired( strDestDBPath, false, true, out oleDBConn, out bCompactPerformed ) )
                    {
                        foreach ( ToolBoxTab tabSrc in listTabsToExport )
                        {
                            try
                            {
                                // The export only writes into the destination file. The source
                                // tabs and the master database's displayed table are not changed.
                                tabSrc.DbDirectInsertTabAndItems( oleDBConn, null, false, true );
                            }
                            catch ( Exception ex )
                            {
                                // The error is rethrown so the outer catch closes the destination
                                // connection and shows the message.
                                throw;
                            }
                        }
                    }
                    else
                    {
                        throw new Exception( String.Format( "Unable to open or create database '{0}'.", strDestDBPath ) );
                    }

                    // Do not delete unused types in this case as sometimes the types may be used by tabs named differently, so the risk is that
                    // types or graphics of some of the exported tabs appear lost after in the new database.

                    // Display operation completion notification.
                    MessageBox.Show( (IWin32Window) m_view, "Export Complete.",
                                                            ToolBox.ProductName );
                }
            }
            catch ( Exception ex )
            {
                Cursor.Current = Cursors.Default;

                if ( oleDBConn != null )
                {
                    oleDBConn.Close();
                    oleDBConn.Dispose();
                }

                Trace.WriteLine( ex.Message + ex.StackTrace );
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
            finally
            {
                Cursor.Current = Cursors.Default;

                if ( oleDBConn != null )
                {
                    oleDBConn.Close();
                    oleDBConn.Dispose();
                }
            }
        }


        /// <summary>
        /// Return true if given tab name corresponds to a tab name already defined by specified tabs.
        /// The recommended name can be used instead of given tab name to avoid conflict.
        /// </summary>
        /// <param name="strTabName"></param>
        /// <param name="strRecommendedName"></param>
        /// <returns></returns>
        public bool CheckForConflictingTabName( string strTabName,
                                                out string strRecommendedName )
        {
            bool bResult = false;
            string strTabTestName = "";
            int TabsWithSpecifiedNameCount = 0;

            strRecommendedName = "";

            try
            {
                // Check existence of conflicting name.
                foreach ( ToolBoxTab tr in m_listTabs )
                {
                    // The match is case-insensitive, so "pumps" conflicts with "Pumps". Only tabs
                    // currently in m_listTabs are checked.
                    if ( String.Compare( strTabName, tr.TabName, true ) == 0 )
                    {
                        TabsWithSpecifiedNameCount++;
                    }
                }
                bResult = TabsWithSpecifiedNameCount > 0;


                // If conflicting name exists...
                if ( bResult )
                {
                    // Try alternativve names.
                    for ( int nNameIndex = 1; nNameIndex < 1000; nNameIndex++ )
                    {
                        // Increment name by a numeric affix.
                        strTabTestName = strTabName + nNameIndex.ToString();

                        TabsWithSpecifiedNameCount = 0;
                        foreach ( ToolBoxTab tr in m_listTabs )
                        {
                            if ( String.Compare( strTabTestName, tr.TabName, true ) == 0 )
                            {
                                TabsWithSpecifiedNameCount++;
                            }
                        }


                        // Check existence of the test name.
                        if ( TabsWithSpecifiedNameCount == 0 )
                        {
                            // Found a non conflicting tab name.
                            strRecommendedName = strTabTestName;
                            break;
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                Trace.WriteLine( ex.Message + ex.StackTrace );
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }

            return bResult;
        }


        /// <summary>
        /// Allow selection of an .mdb file from which to import catalgues to the master database.
        /// </summary>
        public void ImportTabs()
        {
            string strTitle = "";
            string strDefaultPath = "";

            List<ToolBoxTab> listTabsToImport = new List<ToolBoxTab>();
            string strSrcDBPath = "";

            OleDbConnection oleDBConn = null;
            bool bMasterCompactPerformed = false;

            bool bMastDBreadOnly = false;

            FrmTabImport dlg = null;
            bool bRenameOfConflictingNamesCancelled = false;

            string strRecommendedName = "";


            try
            {
                // Set the dialog title
                strTitle = "Select the catalogue database from which you want to import catalogues.";

                // Retrieve last database directory.
                strDefaultPath = Environment.GetFolderPath( Environment.SpecialFolder.MyComputer );

                // Applicatively display open file dialog.
                if ( DisplayOpenFileDialogForCatalogue( strTitle,
                                                        "LastOpenCataloguePath",
                                                        strDefaultPath,
                                                        true,
                                                        false,
                                                        "You cannot import catalogues that are in the Master database.",
                                                        ref strSrcDBPath ) )
                {
                    // Open dialog.
                    dlg = new FrmTabImport( strSrcDBPath );

                    // Open dialog that allows selection of the tabs to display.
                    if ( DialogResult.OK == dlg.ShowDialog( ToolBox.ToolBoxControl ) )
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        // Acquire the result of tabs selection.
                        listTabsToImport = dlg.TabsToImport;


                        // Save in-memory changes to database.
                        this.SaveData();

                        // Save a backup of databases to export into the designated directory.
                        MakeTempDirBackupOfDatabases( listTabsToImport, true );


                        // Open master database connection for writing.
                        if ( UtilsData.OpenConnection( m_strMasterDBPath, true, out oleDBConn, out bMastDBreadOnly, out bMasterCompactPerformed ) )
                        {
                            foreach ( ToolBoxTab tr in listTabsToImport )
                            {
                                // Conflicts are checked against the tabs currently displayed. An
                                // accepted rename changes the import tab object before anything is
                                // written.
                                if ( CheckForConflictingTabName( tr.TabName, out strRecommendedName ) )
                                {
                                    string strMsg = String.Format( "There is a catalogue named '{0}' already.\nDo you want to import the catalogue giving it the new name '{1}' ?", tr.TabName, strRecommendedName );
                                    if ( DialogResult.No == MessageBox.Show( strMsg, ToolBox.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2 ) )
                                    {
                                        // Declining any single rename cancels the whole import.
                                        // Nothing has been inserted yet at this point.
                                        bRenameOfConflictingNamesCancelled = true;
                                        break;
                                    }
                                    // Modify tab with re-affixed name.
                                    tr.TabName = strRecommendedName;
                                }
                            }


                            if ( bRenameOfConflictingNamesCancelled )
                            {
                                MessageBox.Show( "Import Cancelled.", ToolBox.ProductName );
                            }
                            else
                            {
                                // Update the Displayed table to take into account new tabs.
                                foreach ( ToolBoxTab tr in listTabsToImport )
                                {
                                    try
                                    {
                                        // The tab is re-pointed at the master database before
                                        // insertion, so the data becomes a master tab rather than
                                        // a link to the source file.
                                        tr.DatabasePath = m_strMasterDBPath;
                                        tr.DbDirectInsertTabAndItems( oleDBConn, null, true, true );
                                    }
                                    catch ( Exception ex )
                                    {
                                        throw;
                                    }
                                }


                                // Re-load the tabs.
                                this.LoadData();
                            }
                        }

                        Cursor.Current = Cursors.Default;
                    }
                }
            }
            catch ( Exception ex )
            {
                Cursor.Current = Cursors.Default;

                if ( oleDBConn != null )
                {
                    oleDBConn.Close();
                    oleDBConn.Dispose();
                }

                Trace.WriteLine( ex.Message + ex.StackTrace );
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
            finally
            {
                Cursor.Current = Cursors.Default;

                if ( oleDBConn != null )
                {
                    oleDBConn.Close();
                    oleDBConn.Dispose();
                }
            }
        }


        /// <summary>
        /// Write specified tabs selection to a new databse.
        /// </summary>
        public void MoveTabsToAnotherDatabase( ToolBoxTab tabInitiator )
        {
            List<ToolBoxTab> listSelectedTabs = new List<ToolBoxTab>();
            string strDestDBPath = "";
            string strRecommendedTabName = "";

            OleDbConnection oleDBConnSrc = null;
            OleDbConnection oleDBConnDst = null;

            bool bSrcDBreadOnly = false;
            bool bSrcCompactPerformed = false;

            bool bMastDBreadOnly = false;


            FrmTabMove dlg = null;
            List<Guid> listTabsToMoveIDs = new List<Guid>();

            bool bOpenDestDBSuccess = false;
            bool bMoveOperationCancelled = false;
            
            // Original tab IDs, keyed by the tab IDs used in the destination database.
            Dictionary<Guid, Guid> dicIDsToMove = new Dictionary<Guid, Guid>();
            Guid idToMove;


            try
            {
                // Open dialog that allows selection of the tabs and destination file path.
                dlg = new FrmTabMove( this );
                if ( tabInitiator != null )
                {
                    listTabsToMoveIDs.Add( (Guid) tabInitiator.TabID );
                }
                dlg.TabsToMove = listTabsToMoveIDs;

                if ( DialogResult.OK == dlg.ShowDialog( ToolBox.ToolBoxControl ) )
                {
                    Cursor.Current = Cursors.WaitCursor;

                    // Acquire dest. database path.
                    strDestDBPath = dlg.DestDBPath;

                    // Acquire list of tab IDs to move.
                    listTabsToMoveIDs = dlg.TabsToMove;


                    // Convert list of IDs to move into a list of ToolBoxTabs to move.
                    foreach ( ToolBoxTab tr in m_listTabs )
                    {
                        if ( listTabsToMoveIDs.Contains( (Guid) tr.TabID ) )
                        {
                            listSelectedTabs.Add( tr );
                        }
                    }


                    // Save in-memory changes to database.
                    SaveData();

                    // Save a backup of databases to export into the designated directory.
                    MakeTempDirBackupOfDatabases( listSelectedTabs, true );


                    // Check if destination file already exists 
                    bOpenDestDBSuccess = File.Exists( strDestDBPath );


                    // Open destination database connection (create if not exists).
                    if ( UtilsData.OpenConnectionCreateIfRequired( strDestDBPath, false, true, out oleDBConnDst,
                                                                   out bMastDBreadOnly ) )
                    {
                        // If destination database is read-only ...
                        if ( bMastDBreadOnly )
                        {
                            // Display error and cancel operation.
                            throw new Exception( String.Format( "Unable to move tabs to database '{0}' as it is read-only.", strDestDBPath ) );
                        }


                        // At this time we must take into account the fact that scenario in which 
                        // the tabs are moved toward a new file path does not exist even at this time.
                        if ( bOpenDestDBSuccess )
                        {
                            // Check that tabs to move do not have conflicting name or ID in the destination database
                            // and ask user for action.            
                            foreach ( ToolBoxTab tri in listSelectedTabs )
                            { 
                                // Check for equal names.
                                if ( ToolBoxTab.DbDirectHasTabWithName( oleDBConnDst, tri.TabName, out strRecommendedTabName ) )
                                {
                                    string strMsg = String.Format( "The destination database already has a catalogue named '{0}'.\nDo you want to move the catalogue giving it the new name '{1}' ?", tri.TabName, strRecommendedTabName );
                                    if ( DialogResult.No == MessageBox.Show( strMsg, ToolBox.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2 ) )
                                    {
                                        bMoveOperationCancelled = true;
                                        // Declining any single rename cancels the whole move.
                                        // Nothing has been moved yet at this point.
                                        break;
                                    }
                                
                                    // Perform tab rename.
                                    tri.TabName = strRecommendedTabName;
                                }

                                // Hard test for ID conflicts.
                                idToMove = (Guid) tri.TabID;
                                if ( ToolBoxTab.DbDirectHasTabWithID( oleDBConnDst, tri.TabID ) )
                                {
                                    // The destination already holds a tab with this ID, so the tab
                                    // and its items get fresh IDs before insertion. After this
                                    // call tri.TabID is the new ID, and the original is the value
                                    // captured in idToMove just above.
                                    tri.AllocateTabAndItemsNewIDs();
                                }
                                // Key is the ID used in the destination and value is the source
                                // ID. A second entry with the same key would make Dictionary.Add
                                // throw ArgumentException, which the outer catch reports.
                                dicIDsToMove.Add( (Guid) tri.TabID, idToMove );
                            }
                        }

                        if ( bMoveOperationCancelled )
                        {
                            MessageBox.Show( "Move Cancelled.", ToolBox.ProductName );
                        }
                        else
                        {
                            // Update the Displayed table to take into account new tabs.
                            foreach ( ToolBoxTab tri in listSelectedTabs )
                            {
                                // Open database connection.
                                if ( UtilsData.OpenConnection( tri.DatabasePath, false, out oleDBConnSrc, out bSrcDBreadOnly, out bSrcCompactPerformed ) )
                                {
                                    try
                                    {
                                        tri.DbDirectInsertTabAndItems( oleDBConnDst, null, false, false );

 
                                        // If tab ID of moving tab has been allocated a different ID, use this ID when processing
                                        // Remove tab from original database.
                                        if ( dicIDsToMove.ContainsKey( (Guid) tri.TabID ) )
                                        {
                                            // Deletion from the source must use the ID the tab had
                                            // there. A renumbered tab's current TabID does not
                                            // exist in the source database.
                                            idToMove = dicIDsToMove[(Guid) tri.TabID];
                                        }
                                        else
                                        {
                                            // The tab kept its ID, either because there was no
                                            // conflict or because the destination file is new and
                                            // the conflict checks were skipped.
                                            idToMove = (Guid) tri.TabID;
                                        }
                                        // Insert into the destination happens before deletion from
                                        // the source. If the insert throws, the tab is not removed
                                        // from its source.
                                        tri.DbDirectDeleteTabAndItems( oleDBConnSrc, null, false, idToMove );
                                    }
                                    catch ( Exception ex )
                                    {
                                        // The error is rethrown after the source connection is
                                        // closed in finally, so the outer catch reports it and
                                        // nothing is reloaded.
                                        throw;
                                    }
                                    finally
                                    {
                                        if ( oleDBConnSrc != null )
                                        {
                                            oleDBConnSrc.Close();
                                            oleDBConnSrc.Dispose();
                                        }               
                                    }
                                }
                            }


                            // Re-assign new database path to tabs.
                            foreach ( ToolBoxTab tri in listSelectedTabs )
                            {
                                // The displayed-tabs entry must follow the tab to its new file and
                                // to any new ID. Otherwise the next LoadData would look for it in
                                // the old database under the old ID.
                                if ( tri.TabDisplayedRef != null )
                                {                             
                                    tri.TabDisplayedRef.DatabasePath = strDestDBPath;
                                    tri.TabDisplayedRef.TabID = tri.TabID;
                                }
                            }


                            // Displayed table will have to be saved and its widths re-set.
                            m_bllTabsDisplayed.Dirty = true;

                            // Save changed to database.
                            SaveData();

                            // Re-load data.
                            LoadData();
                        }
                    }

                    Cursor.Current = Cursors.Default;
                }
            }
            catch ( Exception ex )
            {
                Cursor.Current = Cursors.Default;

                if ( oleDBConnDst != null )
                {
                    oleDBConnDst.Close();
                    oleDBConnDst.Dispose();
                }

                Trace.WriteLine( ex.Message + ex.StackTrace );
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
            finally
            {
                Cursor.Current = Cursors.Default;

                if ( oleDBConnDst != null )
                {
                    oleDBConnDst.Close();
                    oleDBConnDst.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns a tab link to toolbox file given a panel name. 
        /// </summary>
        /// <param name="strTabName"></param>
        /// <param name="bCreate"></param>
        /// <returns></returns>
        public ToolBoxTab GetTabWithName( string strTabName,
                                          bool bCreate )
        {
            ToolBoxTab tab = null;
            ToolBoxTabsDisplayed tabdsp = null;

            try
            {
                foreach ( ToolBoxTab tr in m_listTabs )
                {
                    // This match is case-sensitive, unlike CheckForConflictingTabName, so "pumps"
                    // does not find "Pumps" here.
                    if ( String.Compare( tr.TabName, strTabName ) == 0 )
                    {
                        tab = tr;
                        break;
                    }
                }

       
                // If tab has not been found then create it.
                if ( null == tab && bCreate )
                {
                    // A new tab always lives in the master database under a new GUID. Dirty is set
                    // so SynchronizeWithDatabase writes it, rather than loading it.
                    tabdsp = m_bllTabsDisplayed.AddNewTab();
                    if ( tabdsp != null )
                    {
                        tabdsp.DatabasePath = m_strMasterDBPath;
                        tabdsp.TabID = Guid.NewGuid();

                        tab = new ToolBoxTab( this, tabdsp );
                        if ( null == tab )
                        {
                            throw new ApplicationException( "Failed to create instance of ToolBoxTab" );
                        }

                        tab.DatabasePath = m_strMasterDBPath;
                        tab.TabID = tabdsp.TabID;
                        tab.TabName = strTabName;
                        tab.Dirty = true;


                        // Push changes to master databse.
                        if ( !tab.SynchronizeWithDatabase() )
                        {
                            throw new ApplicationException( "Failed to load the ToolBoxTabs table" );
                        }


                        // Every tab in the list must be wired to TabSelectedEvent so that
                        // selecting it deselects the others.
                        tab.TabSelectedEvent += TabSelectedEvent;

                        // Add the tab to the page control.
                        m_listTabs.Add( tab );


                        // Save changed to database.
                        SaveData();
                    }
                }
            }
            catch ( Exception ex )
            {
                Trace.WriteLine( ex.Message + ex.StackTrace );
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }

            return tab;
        }


        /// <summary>
        /// Return true and tab above if any tab above TabIndex has state 'state'.
        /// </summary>
        /// <param name="nTabIndex"></param>
        /// <param name="state"></param>
        /// <param name="nTabAboveIndex"></param>
        /// <returns></returns>
        public bool GetTabAboveIndexWithState( int nTabIndex, FormWindowState state,
                                               out int nTabAboveIndex )
        {
            bool bResult = false;
            nTabAboveIndex = -1;

            try
            {
                // Pass to tab above.
                nTabIndex--;

                // Search for the adjacent tab above which has the specified status.
                for ( ; nTabIndex >= 0; nTabIndex-- )
                {
                    // If we found a tab with the specified status, break.
                    if ( state == m_listTabs[nTabIndex].WindowState )
                    {
                        bResult = true;
                        nTabAboveIndex = nTabIndex;
                        break;
                    }
                }
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }

            return bResult;
        }


        /// <summary>
        /// Return true and tab below if there is any tab below TabIndex with state 'state'.
        /// </summary>
        /// <param name="nTabIndex"></param>
        /// <param name="state"></param>
        /// <param name="nTabBelowIndex"></param>
        /// <returns></returns>
        public bool GetTabBelowIndexWithState( int nTabIndex, FormWindowState state,
                                               out int nTabBelowIndex )
        {
            bool bResult = false;
            nTabBelowIndex = -1;

            try
            {
                // Pass to tab below.
                nTabIndex++;

                // Search for the adjacent tab below which has the specified status.
                for ( ; nTabIndex < m_listTabs.Count; nTabIndex++ )
                {
                    // If we found a tab with the specified status, break.
                    if ( state == m_listTabs[nTabIndex].WindowState )
                    {
                        bResult = true;
                        nTabBelowIndex = nTabIndex;
                        break;
                    }
                }
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }

            return bResult;
        }

        /// <summary>
        /// Increment height of tabs between tab from index and tab to index so that span between
        /// tabs is left unchanged.
        /// </summary>
        /// <param name="nTabFromIndex"></param>
        /// <param name="nTabToIndex"></param>
        /// <param name="nYDelta"></param>
        /// <param name="bMinimizing"></param>
        public void AdjustHeightBetweenTabs( int nTabFromIndex, int nTabToIndex, 
                                             int nYDelta, bool bMinimizing )
        {
            ToolBoxTab fromTab = null;
            ToolBoxTab toTab = null;
            bool bResizeAllowed = false;

            try
            {
                // If we're minimizing the moving bar, the height is alread OK.
                if ( bMinimizing )
                {
                    bResizeAllowed = true;
                }
                // In any other case check that resize is allowed so that neither tab gets a negative height.
                else
                {
                    fromTab = m_listTabs[nTabFromIndex];
                    toTab = m_listTabs[nTabToIndex];

                    // Check that resulting height of tabs is greater than a minimum allowed height.
                    if ( null != fromTab && null != toTab &&
                         fromTab.Height + nYDelta >= fromTab.GetMinimumResizeHeight() &&
                         toTab.Height - nYDelta >= toTab.GetMinimumResizeHeight() )
                    {
                        bResizeAllowed = true;
                    }
                }


                // If resize is allowed...
                if ( bResizeAllowed )
                { 
                    // Change the height of all range tab between TabIndex and PrevTab.
                    for ( int i = nTabFromIndex; i <= nTabToIndex; i++ )
                    {
                        ToolBoxTab tab = m_listTabs[i];
                        if ( null != tab )
                        { 
                            if ( i == nTabFromIndex )
                            {
                                tab.Height += nYDelta;
                            }
                            else if ( i == nTabToIndex )
                            {
                                tab.Location = new Point( tab.Location.X, tab.Location.Y + nYDelta );
                                tab.Height -= nYDelta;
                            }
                            else
                            {
                                tab.Location = new Point( tab.Location.X, tab.Location.Y + nYDelta );
                            }
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
        }


        /// <summary>
        /// Return true if any ToolBoxTab in document has tab ID tabID.
        /// </summary>
        /// <param name="strDBPath"></param>
        /// <param name="tabID"></param>
        /// <returns></returns>
        public bool IsTabDisplayed( string strDBPath, Guid tabID )
        {
            bool bResult = false;

            try
            {
                if ( null != m_bllTabsDisplayed )
                {
                    bResult = m_bllTabsDisplayed.IsTabDisplayed( strDBPath, tabID );
                }
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }

            return bResult;
        }


        public void SetDisplayTypeIconOverlay( bool bDisplayTypeIconOverlay )
        {
            OleDbConnection oleDBConn = null;

            try
            {
                // The field is updated before the write, so the in-memory value changes even if
                // the database cannot be opened.
                m_bDisplayTypeIconOverlay = bDisplayTypeIconOverlay;

                // Open database connection.
                if ( UtilsData.OpenConnection( m_strMasterDBPath, out oleDBConn, false ) )
                {
                    m_tableSettings.SetData( oleDBConn, SettingsTable.ID.eDisplayTypeIcon, m_bDisplayTypeIconOverlay );

                    oleDBConn.Dispose();
                    oleDBConn = null;
                }

                // The overlay affects every item's drawing, so the whole view is redrawn.
                m_view.InvalidateAll();
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
            finally
            {
                if ( null != oleDBConn )
                {
                    oleDBConn.Dispose();
                    oleDBConn = null;
                }
            }
        }


        public void SetDefaultIcon( Image iconDefault )
        {
            bool bChangeIconsNow = false;
            OleDbConnection oleDBConn = null;

            try
            {
                // Check that icon has changed.
                bChangeIconsNow = iconDefault != null && m_iconDefault != iconDefault;
                m_iconDefault = iconDefault;

                // Open database connection.
                if ( UtilsData.OpenConnection( m_strMasterDBPath, out oleDBConn, false ) )
                {
                    // The setting is written even when the icon is unchanged.
                    m_tableSettings.SetData( oleDBConn, SettingsTable.ID.eDefaultIcon, m_iconDefault );

                    oleDBConn.Dispose();
                    oleDBConn = null;
                }

                // If icon has changed then update the Settings docuement data.
                if ( bChangeIconsNow )
                {
                    // If the previous default icon has changed then ask user if it's OK to update
                    // those items that used to hold the previous default icon.
                    bChangeIconsNow = DialogResult.Yes == MessageBox.Show( "Do you want to apply this new default symbol across all items that do currently have any icon ?", ToolBox.ProductName,
                                                                           MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk );
                }

                if ( bChangeIconsNow )
                {
                    foreach ( ToolBoxTab tr in m_listTabs )
                    {
                        foreach ( ToolBoxItem item in tr.ItemList )
                        {
                            // Only items without an icon receive the default. Items with their own
                            // icon are left alone.
                            if ( item.Icon == null )
                            {
                                item.Icon = m_iconDefault;
                                // The tab is marked dirty so the SaveData below writes the new
                                // icons.
                                tr.Dirty = true;
                            }
                        }
                    }

                    // Save Settings data.
                    SaveData();

                    // Redraw icons.
                    m_view.InvalidateAll();
                }
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
            finally
            {
                if ( null != oleDBConn )
                {
                    oleDBConn.Dispose();
                    oleDBConn = null;
                }
            }
        }


        public void SetMaxScaleWarning( Size szMaxScaleWarning )
        {
            OleDbConnection oleDBConn = null;

            try
            {
                // An unchanged size writes nothing.
                if ( szMaxScaleWarning != m_szMaxScaleWarning )
                {
                    m_szMaxScaleWarning = szMaxScaleWarning;

                    // Open database connection.
                    if ( UtilsData.OpenConnection( m_strMasterDBPath, out oleDBConn, false ) )
                    {
                        m_tableSettings.SetData( oleDBConn, SettingsTable.ID.eMaxSizeScaleWarning, m_szMaxScaleWarning );

                        oleDBConn.Dispose();
                        oleDBConn = null;
                    }

                    // Save Settings data.
                    SaveData();
                }
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message, ToolBox.ProductName );
            }
            finally
            {
                if ( null != oleDBConn )
                {
                    oleDBConn.Dispose();
                    oleDBConn = null;
                }
            }
        }


        #endregion 
    }
}

/*
 * Keeps the per-tab display settings of the toolbox (visibility, order, window state and size,
 * library flag) in memory and persists them to the ToolBoxTabsDisplayed table. LoadFromDatabase
 * fills the list from that table and then scans a categories folder of .jcdb library files, adding
 * library tabs not yet listed and repointing entries whose file has moved. Callers then query or
 * change entries through the Locate, IsTabDisplayed, SetTabDisplayedState and ordering methods,
 * which set Dirty so the owner knows to call SaveToDatabase. SaveToDatabase empties the table and
 * rewrites every entry, storing an empty path for tabs in the master database so that database can
 * be moved.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Data.OleDb;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
    #region ToolBoxTabsDisplayed

    public class ToolBoxTabsDisplayed
    {
        protected String m_strDatabasePath = "";
        /// <summary>
        /// Reading falls back to the master database path when no path is stored, so it never
        /// returns empty unless the master path is empty.
        /// </summary>
        public String DatabasePath
        {
            get { return GetDatabasePath(); }
            set { m_strDatabasePath = value; }
        }
        /// <summary>
        /// The stored value only, which is empty for tabs in the master database; SaveToDatabase
        /// and path comparisons use this rather than the resolved path.
        /// </summary>
        public String DatabasePathRaw 
        { 
            get {return m_strDatabasePath; }
        }

        protected Guid? m_tabID = null;
        public Guid? TabID
        {
            get { return m_tabID; }
            set { m_tabID = value; }
        }

        /// <summary>
        /// New entries are visible by default.
        /// </summary>
        protected bool m_bShowTab = true;
        public bool ShowTab
        {
            get { return m_bShowTab; }
            set { m_bShowTab = value; }
        }

        protected bool m_bIsLibrary = false;
        public bool IsLibrary
        {
            get { return m_bIsLibrary; }
            set { m_bIsLibrary = value; }
        }

        /// <summary>
        /// Sort key for GetOrderedTabList; library tabs found during loading get -1, so they sort
        /// ahead of tabs with explicit orders.
        /// </summary>
        protected int m_nTabOrder = 0;
        public int TabOrder
        {
            get { return m_nTabOrder; }
            set { m_nTabOrder = value; }
        }

        /// <summary>
        /// Persisted as a single byte (TinyInt) and cast back to FormWindowState when loaded.
        /// </summary>
        protected FormWindowState m_windowState = FormWindowState.Normal;
        public FormWindowState WindowState
        {
            get { return m_windowState; }
            set { m_windowState = value; }
        }

        /// <summary>
        /// In-memory link to the live tab; it is neither saved nor loaded, so it stays null until a
        /// caller sets it.
        /// </summary>
        protected ToolBoxTab m_tabRef = null;
        public ToolBoxTab TabRef
        {
            get { return m_tabRef; }
            set { m_tabRef = value; }
        }

        protected float m_fWindowSize = 0;
        public float WindowSize
        {
            get { return m_fWindowSize; }
            set { m_fWindowSize = value; }
        }

        public ToolBoxTabsDisplayed() { }

        /// <summary>
        /// Example: with no stored path this returns ToolBoxDocument.GetMasterDatabasePath(); with
        /// "C:\lib\a.jcdb" stored it returns that path unchanged.
        /// </summary>
        public String GetDatabasePath()
        {
            String strPath = "";
            if(!String.IsNullOrEmpty(m_strDatabasePath))
            {
                strPath = m_strDatabasePath;
            }
            else
            {
                strPath = ToolBoxDocument.GetMasterDatabasePath();
            }
            return strPath;
        }

        /// <summary>
        /// True when no path is stored, or when the stored path is recognised as the master
        /// database by ToolBoxDocument.IsMasterDatabasePath.
        /// </summary>
        public bool HasMasterDatabasePath()
        {
            bool bRet = false;
            bRet = String.IsNullOrEmpty(m_strDatabasePath);
            if (!bRet)
                bRet = ToolBoxDocument.IsMasterDatabasePath(m_strDatabasePath);
            return bRet;
        }

        /// <summary>
        /// Ascending comparison on TabOrder for List.Sort; if either argument is null the pair is
        /// treated as equal.
        /// </summary>
        public static Int32 CompareByTabOrder(ToolBoxTabsDisplayed obj1, ToolBoxTabsDisplayed obj2)
        {
            int nRet = 0;
            if (obj1 != null && obj2 != null)
            {
                if (obj1.TabOrder < obj2.TabOrder)
                    nRet = -1;
                else if (obj1.TabOrder > obj2.TabOrder)
                    nRet = 1;
                else
                    nRet = 0;
            }
            return nRet;
        }

        /// <summary>
        /// Prefers the live tab's name; otherwise looks the name up in the entry's database by
        /// TabID, and returns an empty string when there is neither a tab reference nor an ID.
        /// </summary>
        public override String ToString()
        {
            String strTabName = "";

            if (TabRef != null)
            {
                strTabName = TabRef.TabName;
            }
            else
            {
                if (TabID != null)
                {
                    ToolBoxTab.DbDirectGetTabName(DatabasePath, TabID.Value, ref strTabName);
                }
            }
            return strTabName;
        }
    }
    #endregion

    #region TabsDisplayedTable

    /// <summary>
    /// Owns the list of ToolBoxTabsDisplayed entries; entries are matched by TabID and database
    /// path, and there is no check against adding two entries for the same tab.
    /// </summary>
    public class TabsDisplayedTable
    {
        protected List<ToolBoxTabsDisplayed> m_listData = new List<ToolBoxTabsDisplayed>();

        /// <summary>
        /// Set by every method that changes the list or an entry's path; nothing here clears it, so
        /// resetting it after a save is the owner's job.
        /// </summary>
        protected bool m_bDirty = false;
        public bool Dirty
        {
            get { return m_bDirty; }
            set { m_bDirty = value; }
        }


        public TabsDisplayedTable() { }

        #region Database - Direct Access Methods

        /// <summary>
        /// Removes every row for the tab, whatever its database path, inside the caller's
        /// transaction; the ID is matched in its string form, the same form SaveToDatabase writes.
        /// Errors propagate to the caller.
        /// </summary>
        public static void DbDirectDeleteTab(OleDbConnection dbConnection, OleDbTransaction dbTransaction, Guid tabID)
        {
            try
            {
                String dbQuery = "DELETE FROM ToolBoxTabsDisplayed WHERE TabID=@TabID";

                using (OleDbCommand dbCommand = new OleDbCommand(dbQuery, dbConnection, dbTransaction))
                {
                    dbCommand.Parameters.AddWithValue("@TabID", tabID.ToString());
                    dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a prepared insert whose seven parameters must be filled in this exact order by
        /// DbDirectExecuteTabInsertCommand, because OLE DB binds parameters by position, not by
        /// name. The caller owns and must dispose the returned command.
        /// </summary>
        public static OleDbCommand DbDirectPrepareTabInsertCommand(OleDbConnection dbConnection, OleDbTransaction dbTransaction)
        {
            OleDbCommand dbCommand = null;

            try
            {
                String dbQuery = "INSERT INTO ToolBoxTabsDisplayed ([DatabasePath], [TabID], [ShowTab], [TabOrder], " +
                    "[WindowState], [WindowSize], [IsLibrary]) VALUES (@DatabasePath, @TabID, @ShowTab, @TabOrder, " +
                    "@WindowState, @WindowSize, @IsLibrary)";

                dbCommand = new OleDbCommand(dbQuery, dbConnection, dbTransaction);
                dbCommand.Parameters.Add("@DatabasePath", OleDbType.BSTR);
                dbCommand.Parameters.Add("@TabID", OleDbType.BSTR);
                dbCommand.Parameters.Add("@ShowTab", OleDbType.Boolean);
                dbCommand.Parameters.Add("@TabOrder", OleDbType.Integer);
                dbCommand.Parameters.Add("@WindowState", OleDbType.TinyInt);
                dbCommand.Parameters.Add("@WindowSize", OleDbType.Single);
                dbCommand.Parameters.Add("@IsLibrary", OleDbType.Boolean);
                // Preparing once lets SaveToDatabase run the same command for every entry with
                // only the parameter values changing.
                dbCommand.Prepare();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            return dbCommand;
        }

        /// <summary>
        /// Assigns values by index 0 to 6, matching the Add order in
        /// DbDirectPrepareTabInsertCommand, then runs one insert; any failure is passed on.
        /// </summary>
        public static void DbDirectExecuteTabInsertCommand(OleDbCommand dbInsertCommand, String strDBPath, String strTabID, bool bShowTab, 
            int nTabOrder, byte nWindowState, float fWindowSize, bool bIsLibrary)
        {
            try
            {
                dbInsertCommand.Parameters[0].Value = strDBPath;
                dbInsertCommand.Parameters[1].Value = strTabID;
                dbInsertCommand.Parameters[2].Value = bShowTab;
                dbInsertCommand.Parameters[3].Value = nTabOrder;
                dbInsertCommand.Parameters[4].Value = nWindowState;
                dbInsertCommand.Parameters[5].Value = fWindowSize;
                dbInsertCommand.Parameters[6].Value = bIsLibrary;
                dbInsertCommand.ExecuteNonQuery();
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        #endregion
        #region Database - Access methods

        /// <summary>
        /// Returns true once the table has been read, even if no rows exist; any exception during
        /// reading or the library scan shows a message and returns false, keeping whatever entries
        /// were added before the failure.
        /// </summary>
        public bool LoadFromDatabase(OleDbConnection dbConnection, OleDbTransaction dbTransaction, String strCategoriesFolder)
        {
            bool bRet = false;
            OleDbCommand dbCommand = null;
            OleDbDataReader dbReader = null;
            ToolBoxTabsDisplayed data = null;
            String strGuid = "";
            Dictionary<String, ToolBoxTabsDisplayed> dicTabs = new Dictionary<String, ToolBoxTabsDisplayed>();
            String strPath = "";

            try
            {
                String dbQuery = "SELECT [DatabasePath], [TabID], [ShowTab], [TabOrder], [WindowState], [WindowSize], " +
                    "[IsLibrary] FROM ToolBoxTabsDisplayed ORDER BY [TabOrder]";

                // The list is replaced before reading, so earlier entries and their TabRef links
                // are discarded even when the load then fails.
                m_listData = new List<ToolBoxTabsDisplayed>();

                using (dbCommand = new OleDbCommand(dbQuery, dbConnection, dbTransaction))
                {
                    using (dbReader = dbCommand.ExecuteReader())
                    {
                        while (dbReader.Read())
                        {
                            data = new ToolBoxTabsDisplayed();
                            data.DatabasePath = UtilsData.GetFieldValueString(dbReader, 0);
                            strGuid = UtilsData.GetFieldValueString(dbReader, 1);
                            // A TabID that is not a valid GUID string throws here and ends the
                            // whole load.
                            data.TabID = new Guid(strGuid);
                            data.ShowTab = UtilsData.GetFieldValueBool(dbReader, 2);
                            data.TabOrder = UtilsData.GetFieldValueInt(dbReader, 3);
                            data.WindowState = (FormWindowState)UtilsData.GetFieldValueByte(dbReader, 4, 0);
                            data.WindowSize = UtilsData.GetFieldValueFloat(dbReader, 5);
                            data.IsLibrary = UtilsData.GetFieldValueBool(dbReader, 6);
                            m_listData.Add(data);
                            // The dictionary maps TabID strings to entries for the library scan; a
                            // TabID stored twice in the table throws on Add and aborts loading.
                            dicTabs.Add(strGuid, data);
                        }
                        bRet = true;
                    }
                }
                
                //Add any new library tabs with default properties to the list
                if (Directory.Exists(strCategoriesFolder))
                {
                    // Each .jcdb file in the folder is treated as a library database whose
                    // ToolBoxTabs rows are matched to the loaded entries by TabID string.
                    foreach (String strFileName in Directory.GetFiles(strCategoriesFolder, "*.jcdb"))
                    {
                        // Opens a separate connection per library file; the using block below
                        // disposes it, and files that fail to open are skipped silently.
                        if (UtilsData.OpenConnection(strFileName, out dbConnection, false))
                        {
                            dbQuery = "SELECT [TabID] FROM ToolBoxTabs ORDER BY [TabName]";
                            using (dbConnection)
                            using (dbCommand = new OleDbCommand(dbQuery, dbConnection))
                            {
                                using (dbReader = dbCommand.ExecuteReader())
                                {
                                    while (dbReader.Read())
                                    {
                                        strGuid = UtilsData.GetFieldValueString(dbReader, 0);
                                        // The key is the TabID text exactly as each database
                                        // stores it, so the same GUID written with different
                                        // letter case or formatting is seen as a new tab.
                                        if (dicTabs.ContainsKey(strGuid))       //This library tab exists in the list
                                        {
                                            data = dicTabs[strGuid];
                                            if (data != null)
                                            {
                                                strPath = data.DatabasePath;
                                                // An existing entry is repointed only when its
                                                // stored path differs from this file, is not empty,
                                                // and no longer exists, so a tab whose database
                                                // moved into the categories folder is found again.
                                                if ((!FileUtils.CompareFilePaths(strFileName, strPath)) && (!String.IsNullOrEmpty(strPath)))
                                                {
                                                    if (!File.Exists(strPath))
                                                    {
                                                        data.DatabasePath = strFileName;
                                                        Dirty = true;   //Tell the owner to save any changes that were made
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            //This library tab does not exist in the list, add a new one with default property values
                                            data = new ToolBoxTabsDisplayed();
                                            data.DatabasePath = strFileName;
                                            data.TabID = new Guid(strGuid);
                                            data.ShowTab = true;
                                            // Example: with saved orders 1, 2, 3 a new library tab
                                            // gets -1 and appears first after GetOrderedTabList
                                            // sorts the list.
                                            data.TabOrder = -1;
                                            data.WindowState = FormWindowState.Normal;
                                            data.WindowSize = 100.0f;
                                            data.IsLibrary = true;
                                            m_listData.Add(data);
                                            dicTabs.Add(strGuid, data);
                                            Dirty = true;       //Tell the owner to save any changes that were made
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ToolBox.ProductName);
                // Caught errors are traced and shown to the user rather than rethrown.
                bRet = false;
            }
            finally
            {
                // Closes the last reader used if an exception skipped its using block's normal
                // exit.
                if (dbReader != null)
                {
                    dbReader.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Deletes every row of the table and re-inserts the current list, so the table ends up
        /// mirroring memory; with a transaction passed in, committing or rolling back is the
        /// caller's decision. Errors are rethrown to the caller.
        /// </summary>
        public bool SaveToDatabase(OleDbConnection dbConnection, OleDbTransaction dbTransaction)
        {
            bool bRet = false;
            String strPath = "";

            try
            {
                // Clearing first means entries removed from the list disappear from the table, and
                // nothing is left from the previous save.
                String dbQuery = "DELETE FROM ToolBoxTabsDisplayed";

                using (OleDbCommand dbCommand = new OleDbCommand(dbQuery, dbConnection, dbTransaction))
                {
                    dbCommand.ExecuteNonQuery();
                }

                // The prepared command is disposed when all inserts are done.
                using (OleDbCommand dbCommand = DbDirectPrepareTabInsertCommand(dbConnection, dbTransaction))
                {
                    foreach (ToolBoxTabsDisplayed tab in m_listData)
                    {
                        //We don't want to store the main DB path in the ToolBoxTabsDisplayed table. This is to allow the master DB to be moved from location to location.
                        strPath = (tab.HasMasterDatabasePath() ? "" : tab.DatabasePathRaw);
                        // Master-database entries are written with an empty path, which
                        // GetDatabasePath later resolves to wherever the master database currently
                        // lives.
                        DbDirectExecuteTabInsertCommand(dbCommand, strPath, 
                            tab.TabID.ToString(), tab.ShowTab, tab.TabOrder, (byte)tab.WindowState, tab.WindowSize, tab.IsLibrary);
                    }
                    // Reached only after every entry has been inserted; an empty list still gives
                    // true with an emptied table.
                    bRet = true;
                }
            }
            catch (Exception exc)
            {
                bRet = false;
                throw exc;
            }
            return bRet;
        }
        #endregion
        #region Functionality

        /// <summary>
        /// Walks the list by a caller-held index: example, with two entries and nIndex 0 it returns
        /// the first and sets nIndex to 1; once nIndex reaches the count it returns null and leaves
        /// the index unchanged.
        /// </summary>
        public ToolBoxTabsDisplayed GetNext(ref int nIndex)
        {
            ToolBoxTabsDisplayed data = null;

            if(nIndex >= 0 && nIndex < m_listData.Count)
            {
                data = m_listData[nIndex];
                nIndex++;
            }
            return data;
        }


        /// <summary>
        /// Starts at 0, so an empty list or one holding only -1 library entries yields 0 and the
        /// next added tab gets order 1.
        /// </summary>
        public int GetMaxTabOrderValue()
        {
            int nOrder = 0;
            foreach (ToolBoxTabsDisplayed tab in m_listData)
            {
                if(tab.TabOrder > nOrder)
                    nOrder = tab.TabOrder;
            }
            return nOrder;
        }


        public ToolBoxTabsDisplayed AddNewTab()
        {
            ToolBoxTabsDisplayed data = null;

            try
            {
                data = new ToolBoxTabsDisplayed();
                if (data != null)
                {
                    // Places the new entry after the highest existing order; its path, ID and
                    // other fields keep their defaults until the caller sets them.
                    data.TabOrder = GetMaxTabOrderValue() + 1;   //Move to the end of the list
                    m_listData.Add(data);
                    m_bDirty = true;
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ToolBox.ProductName);
            }
            return data;
        }


        /// <summary>
        /// Sorts the stored list itself in place before copying, so later GetNext calls also see
        /// the sorted order. List.Sort is not stable, so entries with equal TabOrder, such as
        /// several -1 library tabs, may come out in any relative order.
        /// </summary>
        public List<ToolBoxTabsDisplayed> GetOrderedTabList(bool bVisibleOnly)
        {
            List<ToolBoxTabsDisplayed> listTabs = new List<ToolBoxTabsDisplayed>();

            try
            {
                m_listData.Sort(ToolBoxTabsDisplayed.CompareByTabOrder);
                
                foreach (ToolBoxTabsDisplayed tab in m_listData)
                {
                    if(bVisibleOnly)
                    {
                        if(tab.ShowTab)
                            listTabs.Add(tab);
                    }
                    else
                    {
                        listTabs.Add(tab);
                    }
                }
            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ToolBox.ProductName);
            }
            return listTabs;
        }


        /// <summary>
        /// Returns the first entry with this TabID regardless of database path, or null when none
        /// matches.
        /// </summary>
        public ToolBoxTabsDisplayed LocateTabData(Guid tabID)
        {
            ToolBoxTabsDisplayed tabReturn = null;

            try
            {
                foreach (ToolBoxTabsDisplayed tab in m_listData)
                {
                    if (tabID == tab.TabID)
                    {
                        tabReturn = tab;
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, ToolBox.ProductName);
            }
            return tabReturn;
        }


        /// <summary>
        /// Only entries with a live TabRef can match; the tab name is compared ignoring case and
        /// the database path is compared against the entry's stored raw path.
        /// </summary>
        public ToolBoxTabsDisplayed LocateTabData(ToolBoxTab tab)
        {
            ToolBoxTabsDisplayed tabReturn = null;

            try
            {
                foreach (ToolBoxTabsDisplayed tabData in m_listData)
                {                   
                    if (tabData.TabRef != null && String.Compare(tab.TabName, tabData.TabRef.TabName, true) == 0 &&
                            FileUtils.CompareFilePaths(tab.DatabasePath, tabData.DatabasePathRaw))
                    {
                        tabReturn = tabData;
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, ToolBox.ProductName);
            }
            return tabReturn;
        }

        /// <summary>
        /// An entry matches on TabID plus either a master-database path or a case-insensitive text
        /// match on the stored path; example, an entry with an empty stored path matches any
        /// strDBPath given with its ID.
        /// </summary>
        public ToolBoxTabsDisplayed LocateTabData(String strDBPath, Guid tabID)
        {
            ToolBoxTabsDisplayed tabReturn = null;
            bool bRet = false;

            try
            {
                foreach (ToolBoxTabsDisplayed tab in m_listData)
                {
                    if (tabID == tab.TabID)
                    {
                        bRet = tab.HasMasterDatabasePath();
                        if (!bRet)
                            bRet = String.Compare(strDBPath, tab.DatabasePathRaw, true) == 0;
                        if (bRet)   //If the database paths match
                        {
                            tabReturn = tab;
                            break;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, ToolBox.ProductName);
            }
            return tabReturn;
        }


        /// <summary>
        /// A tab with no entry counts as not displayed.
        /// </summary>
        public bool IsTabDisplayed(String strDBPath, Guid tabID)
        {
            bool bRet = false;
            ToolBoxTabsDisplayed tab = null;
 
            try
            {
                tab = LocateTabData(strDBPath, tabID);
                if (tab != null)
                {
                    bRet = tab.ShowTab;
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, ToolBox.ProductName);
            }
            return bRet;
        }


        /// <summary>
        /// Updates the matching entry or, if none exists, appends a new non-library entry at the
        /// end of the order; either way Dirty is set, even if the visibility did not actually
        /// change.
        /// </summary>
        public void SetTabDisplayedState(String strDBPath, Guid tabID, bool bShowTab)
        {
            ToolBoxTabsDisplayed tab = null;
            ToolBoxTabsDisplayed tabNew = null;

            try
            {
                tab = LocateTabData(strDBPath, tabID);
                if (tab != null)
                {
                    tab.ShowTab = bShowTab;
                }
                else
                {
                    tabNew = new ToolBoxTabsDisplayed();
                    if (tabNew != null)
                    {
                        tabNew.DatabasePath = strDBPath;
                        tabNew.TabID = tabID;
                        tabNew.ShowTab = bShowTab;
                        tabNew.TabOrder = GetMaxTabOrderValue() + 1;   //Move to the end of the list
                        m_listData.Add(tabNew);
                    }
                }
                m_bDirty = true;    //Tell the owner to save any changes that were made
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, ToolBox.ProductName);
            }
        }


        /// <summary>
        /// Removes the entry and immediately rewrites the table in the master database without a
        /// transaction; if the entry is not in the list, nothing is written. Any error is shown
        /// rather than thrown.
        /// </summary>
        public void DeleteTab(ToolBoxTabsDisplayed tab)
        {
            OleDbConnection dbConnection = null;

            try
            {
                if (UtilsData.OpenConnection(ToolBoxDocument.GetMasterDatabasePath(), out dbConnection, false))
                {
                    if (m_listData.Remove(tab))
                    {
                        m_bDirty = true;    //Tell the owner to save any changes that were made
                        // Saving here uses the whole current list, so other unsaved changes are
                        // written too, and Dirty stays set afterwards.
                        SaveToDatabase(dbConnection, null);
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, ToolBox.ProductName);
            }
            finally
            {
                // The connection is disposed whether or not the save succeeded.
                if (dbConnection != null)
                {
                    dbConnection.Dispose();
                    dbConnection = null;
                }
            }
        }
        #endregion
    }

    #endregion
}

using System;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.Resources;
using ZipLib;


namespace ToolBoxCtrl
{
    public class ToolBoxTab : UserControl
    {
        public const int    kSplitterHeight = 4;
        public const int    kTitleHeight = 19;
        public const int    kMinimumHeight = kSplitterHeight+kTitleHeight;

        protected Guid?         m_tabID = null;
        protected string        m_strTabName = "";
        protected string        m_strDBPath = "";

        protected bool          m_bReadOnly = false;
        protected Guid?         m_guidTabUpdated = null;

        protected bool          m_bDatabaseNotFound = false;

        protected ToolBoxDocument       m_document = null;
        protected List<ToolBoxItem>     m_listItems = new List<ToolBoxItem>();
        protected List<Guid>            m_listDeletedItems = new List<Guid>();
        protected List<Guid>            m_listAddedItems = new List<Guid>();
        protected ToolBoxItem           m_itemSelected = null;
        protected bool                  m_bSelected = false;
        protected bool                  m_bDirty = false;

        protected ToolBoxTabsDisplayed      m_tabDisplayed = null;
        protected bool                      m_bSelectedEnsureVisibleOnNextLayout = false;
        
        protected bool                  m_bSharedTab;
        protected bool                  m_bLibraryTab;
        protected string                m_strLoadedFilter = "";

        protected bool              m_bFutureSchema = false;

        protected Cursor            m_cursorMove = null;

        //
        // Event Handlers
        //
        public event EventHandler TabSelectedEvent;

        private System.ComponentModel.IContainer components;
        private ToolBoxTabSplitter m_ctlSplitter;
        private ToolBoxTabTitle m_ctlTitle;
        private ToolBoxTabInternal m_ctlItems;

        //
        // Public Properties
        //
        public Guid?                TabID
        {
            get { return m_tabID; } 
            set { m_tabID = value; }
        }
        public string               DatabasePath
        {
            get { return m_strDBPath; } 
            set { m_strDBPath = value; }
        }
        public bool                 DatabaseNotFound
        {
            get { return m_bDatabaseNotFound; } 
            set { m_bDatabaseNotFound = value; }
        }
        public string               TabName
        {
            get { return m_strTabName; } 
            set { m_strTabName = value; }
        }
        public bool                 ReadOnly
        {
            // Library tabs always report read-only, whatever the stored flag says.
            get { return (m_bReadOnly || IsLibraryTab); }
            set { SetReadOnly(value); }
        }
        public List<ToolBoxItem>    DisplayedItemList
        {
            get { return (GetDisplayedItemList()); }
        }
        public List<ToolBoxItem>    ItemList
        {
            get { return m_listItems; }
            set { m_listItems = value; }
        }
        public Guid?                TabUpdatedGuid
        {
            get { return m_guidTabUpdated; }
            set { m_guidTabUpdated = value; }
        }
        public ToolBoxItem          ItemSelected
        {
            get { return m_itemSelected; }
            set { m_itemSelected = value; }
        }
        public ToolBoxDocument      Document
        { 
            get { return m_document; }
        }
        public bool                 Selected
        {
            get { return m_bSelected; }
            set { m_bSelected = value; }
        }
        public bool                 Dirty
        {
            get { return m_bDirty; }
            set { SetDirty(value); }
        }
        public static int           DefaultHeight
        {
            get { return (ToolBoxTab.kTitleHeight); }
        }
        public ToolBoxTabsDisplayed TabDisplayedRef
        {
            get { return m_tabDisplayed; }
        }
        public bool                 SelectedEnsureVisibleOnNextLayout
        {
            get { return m_bSelectedEnsureVisibleOnNextLayout; }
            set { m_bSelectedEnsureVisibleOnNextLayout = value; }
        }
        public FormWindowState      WindowState
        { 
            get { return m_tabDisplayed.WindowState; }
            // Requires a ToolBoxTabsDisplayed. Tabs built without one throw here.
            set { m_tabDisplayed.WindowState = value; }
        }
        public bool ShowSplitter
        {
            get { return m_ctlSplitter.Visible; }
            set { m_ctlSplitter.Visible = value; }
        }
        public bool IsSharedTab
        {
            get { return m_bSharedTab; }
            set { m_bSharedTab = value; }
        }
        public bool IsLibraryTab
        {
            get { return m_bLibraryTab; }
            set { m_bLibraryTab = value; }
        }


        /// <summary>
        /// Constructor, this is a tab to display
        /// </summary>
        public ToolBoxTab(ToolBoxDocument document, ToolBoxTabsDisplayed tabDisplayed)
        {
            InitializeComponent();
        
            // So that it can access us
            m_ctlSplitter.Owner = this;
            m_ctlTitle.Owner = this;
            m_ctlItems.Owner = this;

            m_document = document;
            m_tabDisplayed = tabDisplayed;
            if (null != tabDisplayed)
                tabDisplayed.TabRef = this;

            // This runs before any ReadOnly setting, so drop is enabled here. Later calls to
            // SetReadOnly keep AllowDrop in step.
            AllowDrop = !m_bReadOnly;
        }

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (null != components)
                    components.Dispose();
                if (null != m_cursorMove)
                {
                    m_cursorMove.Dispose();
                    m_cursorMove = null;
                }
            }
            base.Dispose( disposing );
        }
        public override string ToString()
        {
            return TabName;
        }

        /// <summary>
        /// Counts only the strips that are visible. With both showing, the result is 19 + 4 = 23,
        /// the same as kMinimumHeight.
        /// </summary>
        public int GetMinimumHeight()
        {
            int nHeight = 0;
            if (m_ctlTitle.Visible)
                nHeight += ToolBoxTab.kTitleHeight;
            
            // Do we have a splitter yet?
            if (m_ctlSplitter.Visible)
                nHeight += ToolBoxTab.kSplitterHeight;

            return (nHeight);
        }
        public int GetDisplayHeight()
        {
            return (ClientRectangle.Height - GetMinimumHeight());
        }
        /// <summary>
        /// The extra 40 pixels stop a neighbouring tab from being resized down to nothing.
        /// </summary>
        public int GetMinimumResizeHeight()
        {
            // Get the minimum height of this tab, then add a bit extra so if we have 2 even by resizing them we don't get one hidden
            // also makes it nice having a bit extra so it matches what normally uses when we use minimum window size.
            return (GetMinimumHeight()+40);
        }
        /// <summary>
        /// Any change that makes the tab dirty throws away the cached drag cursor. CreateCursor
        /// builds it again from the current title when it is next needed.
        /// </summary>
        protected void SetDirty(bool bDirty)
        {
            m_bDirty = bDirty;

            // Dirtied differs from clean - so get rid of any custom cursor that we have, if someone wants it
            // back then we will automatically create it for them.
            if (true == m_bDirty && null != m_cursorMove)
            {
                m_cursorMove.Dispose();
                m_cursorMove = null;
            }
        }
        public void MouseWheelEvent(int nDelta)
        {
            // Pass the mouse wheel event to the internal control so it can handle the scrolling
            if (null != m_ctlItems)
                m_ctlItems.MouseWheelEvent(nDelta);
        }
        private void SetReadOnly(bool bReadOnly)
        {
            m_bReadOnly = bReadOnly;
            AllowDrop = !bReadOnly;
        }
        /// <summary>
        /// Builds a new item from a metafile and appends it at the end. Its order is the new list
        /// count, so with 5 items it gets ItemOrder 6. It is queued as added and the tab is marked
        /// dirty. TabID must have a value, or the exception is reported and a half-built item is
        /// still returned.
        /// </summary>
        public ToolBoxItem AddItemFromMetaFile(Metafile metafile, string strIconName)
        {
            ToolBoxItem item = new ToolBoxItem();

            try
            {
                item.SetToEmptyPayload();
                item.ID = Guid.NewGuid();
                item.IconGuid = Guid.NewGuid();
                item.Icon = metafile;
                item.IconName = strIconName;
                item.TabID = TabID.Value;

                m_listItems.Add(item);

                item.ItemOrder = m_listItems.Count;
                item.Owner = this;

                if (!m_listAddedItems.Contains(item.ID.Value))
                    m_listAddedItems.Add(item.ID.Value);
                
                Dirty = true;
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, ToolBox.ProductName);
            }
            return (item);
        }
        /// <summary>
        /// Builds an item from an XML payload with fresh IDs. A payload that fails to load returns
        /// null. The item is appended and queued as added only when bAddToList is set.
        /// strForceCategory is used only if the payload has no category.
        /// </summary>
        public ToolBoxItem GenerateItemFromXML(string strXML, bool bAddToList, bool bScrapbookImport, string strForceCategory)
        {
            ToolBoxItem item = new ToolBoxItem();

            try
            {
                if (true == item.LoadXMLPayload(strXML, bScrapbookImport))
                {
                    item.ID = Guid.NewGuid();
                    item.TabID = TabID.Value;
                    item.Owner = this;
                    if (String.IsNullOrEmpty(item.Category))
                        item.Category = strForceCategory;

                    if (true == bAddToList)
                    {
                        m_listItems.Add(item);

                        item.ItemOrder = m_listItems.Count;

                        if (!m_listAddedItems.Contains(item.ID.Value))
                            m_listAddedItems.Add(item.ID.Value);

                        Dirty = true;
                    }
                }
                else
                {
                    item.Dispose();
                    item = null;
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, ToolBox.ProductName);
            }
            return (item);
        }
        public ToolBoxItem GenerateItemFromXML(string strXML, bool bAddToList)
        {
            return (GenerateItemFromXML(strXML, bAddToList, false, ""));
        }
        /// <summary>
        /// Sorts the tab's own list in place and returns that same list, not a copy.
        /// </summary>
        public List<ToolBoxItem> GetOrderedItemList()
        {
            List<ToolBoxItem> listItems = null;

            try
            {
                // Sort them by their ItemOrder
                m_listItems.Sort(ToolBoxItem.CompareByItemOrder);

                // Return the list
                listItems = m_listItems;
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
            }

            return (listItems);
        }
        /// <summary>
        /// Returns a new list of only the items whose DisplayItem is set. Changing that list does
        /// not affect the tab.
        /// </summary>
        public List<ToolBoxItem> GetDisplayedItemList()
        {
            List<ToolBoxItem> listItemList = new List<ToolBoxItem>();

            try
            {
                foreach (ToolBoxItem item in m_listItems)
                {
                    // Add only those items, which we are displaying right now.
                    if (true == item.DisplayItem)
                        listItemList.Add(item);
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, ToolBox.ProductName);
            }
            return (listItemList);
        }
        /// <summary>
        /// Clears the selection on every item before marking the hit item, so at most one item is
        /// selected. Passing null clears the selection.
        /// </summary>
        public void SelectItem(ToolBoxItem itemHit)
        {
            foreach (ToolBoxItem item in m_listItems)
                item.Selected = false;

            if (null != itemHit)
                itemHit.Selected = true;

            m_itemSelected = itemHit;
        }
        /// <summary>
        /// Takes the item off the tab and queues its ID for deletion at the next synchronize. An
        /// item without an ID was never stored, so only the list entry goes.
        /// </summary>
        public bool RemoveItemFromTab(ToolBoxItem itemMoved)
        {
            bool    bRetVal = false;

            try
            {
                // Remove it (will not work if not in the list so don't worry about checking the return value)
                m_listItems.Remove(itemMoved);

                // For this to work we need it to exist in the database, i.e. have an ID
                // Need to mark these items as being deleted, and will then delete from deletion list when
                // performing SynchronizeWithDatabase.
                if (null != itemMoved.ID)
                {
                    Guid    guidGUID = itemMoved.ID.Value;

                    // The deleting thread gets the items from this list, so only add items
                    // to it that are committed to the database. Otherwise a deleting thread
                    // will try and delete from the deleting list which is now empty due to SIP'ing.
                    if (false == m_listDeletedItems.Contains(guidGUID))
                        m_listDeletedItems.Add(guidGUID);

                    // Remove it from the list that need to be added
                    m_listAddedItems.Remove(guidGUID);
                }

                Dirty = true;
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, ToolBox.ProductName);
            }
            return (bRetVal);
        }
        /// <summary>
        /// Moves or inserts an item before or after another, or at the end when itemInsertRelative
        /// is null. Afterwards every item is renumbered 1..n in list order. Returns true only if
        /// the item was inserted.
        /// </summary>
        public bool MoveItemWithinTab(ToolBoxItem itemMoved, ToolBoxItem itemInsertRelative, bool bInsertBefore, bool bAddingToTab)
        {
            bool    bRetVal = false;
            int     nInsertPos = -1;
            int     nCurrentPos = -1;
            int     nItemOrder = 1;

            try
            {
                // Re-Order the items so that their order is correct.
                m_listItems.Sort(ToolBoxItem.CompareByItemOrder);

                // Get the position of this item, incase it isn't marked as being scheduled for deletion
                nCurrentPos = m_listItems.IndexOf(itemMoved);
                // The item is taken out before the target position is looked up. Otherwise its own
                // slot would shift the index by one.
                if (-1 != nCurrentPos)
                    m_listItems.RemoveAt(nCurrentPos);
                
                // Find out where we are being asked to insert this
                if (null != itemInsertRelative)
                {
                    // If the relative item is not in the list, IndexOf gives -1. With
                    // bInsertBefore the item goes back to its old place, or is skipped if it was not
                    // in the list. With insert-after it becomes 0, and the item goes first.
                    nInsertPos = m_listItems.IndexOf(itemInsertRelative);

                    // If they want to insert AFTER this item, then add one (will go onto the end if at the end anyway)
                    if (false == bInsertBefore)
                        nInsertPos++;
                    else if (-1 == nInsertPos)
                        nInsertPos = nCurrentPos;
                }
                else
                {
                    // Add it to the end, this will add immediately after the last displayed item.
                    // The last item now may not be the last item in the table.
                    nInsertPos = m_listItems.Count;
                }

                // Insert it at the appropriate place
                if (-1 != nInsertPos)
                {
                    m_listItems.Insert(nInsertPos, itemMoved);

                    // Re-Assign all the ItemOrders
                    foreach (ToolBoxItem item in m_listItems)
                    {
                        item.ItemOrder = nItemOrder;
                        nItemOrder++;
                    }
                    bRetVal = true;
                }

                // If we are adding this to a tab for the first time, specifically via SIP then need to give it a UID now,
                // so that it isn't associated with the other tab
                if (true == bAddingToTab)
                {
                    // Need to make an ID now
                    itemMoved.ID = Guid.NewGuid();

                    Guid    guidGUID = itemMoved.ID.Value;
                    if (false == m_listAddedItems.Contains(guidGUID))
                        m_listAddedItems.Add(guidGUID);
                }

                Dirty = true;
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, ToolBox.ProductName);
            }
            return (bRetVal);
        }
        /// <summary>
        /// Invalidating happens only when someone is subscribed to the event.
        /// </summary>
        public virtual void OnTabSelected()
        {
            // Fire the event
            if (null != TabSelectedEvent)
            {
                TabSelectedEvent(this, new System.EventArgs());
                InvalidateAll();
            }
        }
        public void InvalidateAll()
        {
            try
            {
                m_ctlTitle.Invalidate();
                m_ctlItems.Invalidate();
                Invalidate();
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, ToolBox.ProductName);
            }
        }
        /// <summary>
        /// Reads the tab row and, if asked, its items. Returns true when the query ran, even if no
        /// row matched. A missing database sets DatabaseNotFound. Any error shows a message and
        /// returns false.
        /// </summary>
        public bool LoadTab(bool bLoadItems)
        {
            bool            bRetVal = false;
            OleDbConnection conn = null;
            OleDbCommand    cmd = null;
            OleDbDataReader reader = null;
            string          tabGuid = "";
            string          tabUpdatedGuid = "";
            bool            bDatabaseExisted = true;
            bool            bAdditionalInfoColumnExists = false;
            OleDbCommand    itemSelectCmd = null;
            OleDbDataReader readerItems = null;
            bool            bFutureSchema = false;
            int             nSchemaNumber = 0;
            
            try
            {
                // The schema check runs only for tabs that are not library tabs.
                bFutureSchema = !IsLibraryTab;
                // OpenConnection writes m_bReadOnly directly, so a read-only file takes effect
                // before the database flag is read.
                if (true == UtilsData.OpenConnection(m_strDBPath, bFutureSchema, out conn, out bDatabaseExisted, out m_bReadOnly))
                {
                    if (true == bFutureSchema)
                    {
                        // A schema number above 3 counts as newer than this code understands. The
                        // tab is then forced read-only so it is never written in the old format.
                        if (true == UtilsData.GetDatabaseSchemaNumber(conn, out nSchemaNumber) && ToolBox.kCURRENT_SCHEMA_NUMBER < nSchemaNumber)
                        {
                            // A more recent database schema, so it can only be read.
                            m_bFutureSchema = true;
                            m_bReadOnly = true; // Force readonly if need be.
                        }
                    }

                    // This is so that we are backwards compatible with the <= 1.1 Database
                    bAdditionalInfoColumnExists = UtilsData.ColumnExists(conn, "ToolBoxItems", "AdditionalInfo");
                    
                    using (cmd = new OleDbCommand("SELECT [TabID], [TabName], [ReadOnly], [TabUpdatedGuid], [Filter] FROM ToolBoxTabs WHERE "
                        + "[TabID] = '" + m_tabID.ToString() + "'", conn))
                    {
                        using (reader = cmd.ExecuteReader())
                        {
                            if (true == reader.Read())
                            {
                                tabGuid = UtilsData.GetFieldValueString(reader, 0);
                                TabID = new Guid(tabGuid);
                                TabName = UtilsData.GetFieldValueString(reader, 1);
                                
                                // Set to readonly only, never override readonly from the database.
                                if (false == m_bReadOnly)
                                    ReadOnly = UtilsData.GetFieldValueBool(reader, 2);
                                
                                tabUpdatedGuid = UtilsData.GetFieldValueString(reader, 3);
                                m_strLoadedFilter = UtilsData.GetFieldValueString(reader, 4);

                                // new Guid throws if the stored value is empty or malformed. The
                                // catch below then reports the error and returns false.
                                TabUpdatedGuid = new Guid(tabUpdatedGuid);

                                if (true == bLoadItems)
                                {
                                    using (itemSelectCmd = new OleDbCommand(ToolBoxItem.GetSQLSelectByTabID(bAdditionalInfoColumnExists), conn))
                                    {
                                        itemSelectCmd.Parameters.Add("@TabID", OleDbType.BSTR);
                                        itemSelectCmd.Prepare();
                                        itemSelectCmd.Parameters[0].Value = TabID.ToString();

                                        // SequentialAccess requires the item loader to read the
                                        // columns in select order.
                                        using (readerItems = itemSelectCmd.ExecuteReader(CommandBehavior.SequentialAccess))
                                        {
                                            while (readerItems.Read())
                                            {
                                                ToolBoxItem item = new ToolBoxItem();

                                                // The item is added to the list before it loads, so
                                                // it already belongs to this tab while reading its
                                                // fields.
                                                ItemList.Add(item);

                                                item.LoadItemFromReader(this, readerItems, bAdditionalInfoColumnExists, true);
                                            }
                                        }
                                        // Rows are not assumed to arrive in order, so the list is
                                        // sorted by ItemOrder once all of them are read.
                                        m_listItems.Sort(ToolBoxItem.CompareByItemOrder);
                                    }
                                }
                            }
                            bRetVal = true;
                        }
                    }
                }
                else
                    m_bDatabaseNotFound = !bDatabaseExisted;
            }
            catch (Exception exp)
            {
            	Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, ToolBox.ProductName);
            	bRetVal = false; 
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                if (null != conn)
                {
                    conn.Dispose();
                    conn = null;
                }
            }
            return (bRetVal);
        }
        /// <summary>
        /// Points the tab at a database and tab ID, re-reads the tab row without its items, and
        /// then synchronizes. The category combo is rebuilt from the stored filter only if both
        /// steps succeed.
        /// </summary>
        public bool SynchronizeWithDatabase(Guid tabID, string strDBPath)
        {
            bool bRetVal = false;

            try
            {
                // Need to set the database path before synchronizing
                m_strDBPath = strDBPath;

                // For when we open some tabs later on, this could have been deleted
                m_tabID = tabID;

                // Need to load the items now incase we don't have the original items in here. May happen when swapping database backends.
                bRetVal = LoadTab(false);

                if (bRetVal)
                    bRetVal = SynchronizeWithDatabase();

                // Populate the category combo
                if (bRetVal)
                    PopulateCategoryCombo(false, false, m_strLoadedFilter);
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, ToolBox.ProductName);
                bRetVal = false;
            }

            return (bRetVal);
        }
        public void SetTabVisibility(bool bShowTab)
        {
            try
            {
                m_document.SetTabVisibility(this, bShowTab);
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, ToolBox.ProductName);
            }
        }
        public void DeleteTab()
        {
            try
            {
                m_document.DeleteTab(this);
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, ToolBox.ProductName);
            }
        }
        public void DisconnectSharedPanel()
        {
            try
            {
                m_document.DisconnectSharedPanel(this);
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, ToolBox.ProductName);
            }
        }
        public void MoveTabToAnotherDatabase()
        {
            try
            {
                m_document.MoveTabsToAnotherDatabase(this);
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, ToolBox.ProductName);
            }
        }
        public void ExportTab()
        {
            try
            {
                m_document.ExportTabs(this);
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, ToolBox.ProductName);
            }
        }
        /// <summary>
        /// Opens its own connection for a single lookup. Returns false and leaves strTabName
        /// unchanged when no row matches.
        /// </summary>
        public static bool DbDirectGetTabName(string strDBPath, Guid tabID, ref string strTabName)
        {
            bool bRetVal = false;
            OleDbConnection conn = null;
            OleDbCommand cmd = null;
            OleDbDataReader reader = null;
            bool bNewDB = false;
            bool bReadOnly = false;

            try
            {
                // Open the connection
                if (true == UtilsData.OpenConnection(strDBPath, false, out conn, out bNewDB, out bReadOnly))
                {
                    // Prepare the select statement
                    using (cmd = new OleDbCommand("SELECT [TabName] FROM ToolBoxTabs WHERE [TabID] = '" + tabID.ToString() + "'", conn))
                    {
                        // We've been given a physical table to read, normally that exists check should have already been performed,
                        // by the caller.
                        using (reader = cmd.ExecuteReader())
                        {
                            if (true == reader.Read())
                            {
                                strTabName = UtilsData.GetFieldValueString(reader, 0);
                                bRetVal = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            finally
            {
                if (null != conn)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return (bRetVal);
        }
        /// <summary>
        /// Returns true if the name is taken. In that case it suggests the first free name from
        /// name1 to name999, and the suggestion stays empty if all of them are taken. Single quotes
        /// are doubled so names containing them still match.
        /// </summary>
        public static bool DbDirectHasTabWithName(OleDbConnection dbConnection, string strTabName, out string strRecommendedName)
        {
            bool        bRetVal = false;
            string      strRecommendedNameInternal = "";
            int         nQueryResult = 0;

            strRecommendedName = "";

            try
            {
                // First query the database if there is a tab with this name already
                using (OleDbCommand cmd = new OleDbCommand("SELECT COUNT(*) FROM ToolBoxTabs WHERE TabName = '" + strTabName.Replace("'", "''") + "'", dbConnection))
                {
                    nQueryResult = (System.Int32)cmd.ExecuteScalar();
                }
                bRetVal = (0 < nQueryResult);

                // If so then form up a new name for it
                if (true == bRetVal)
                {
                    for (int i = 1; i < 1000; i++)
                    {
                        strRecommendedNameInternal = strTabName + i.ToString();

                        // Query to see if it exists already
                        using (OleDbCommand cmd = new OleDbCommand("SELECT COUNT(*) FROM ToolBoxTabs WHERE TabName = '" + strRecommendedNameInternal.Replace("'", "''") + "'", dbConnection))
                        {
                            nQueryResult = (System.Int32)cmd.ExecuteScalar();
                            if (0 == nQueryResult)
                            {
                                strRecommendedName = strRecommendedNameInternal;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            return (bRetVal);
        }
        /// <summary>
        /// Returns true only if some row was updated. A null name is stored as an empty string.
        /// </summary>
        public static bool DbDirectSetTabName(string strDBPath, Guid tabID, string strTabName)
        {
            bool bRetVal = false;
            OleDbConnection conn = null;
            OleDbCommand cmd = null;
            int nRowsAffected = 0;
            bool bNewDB = false;
            bool bReadOnly = false;
            
            try
            {
                // Open the connection
                if (true == UtilsData.OpenConnection(strDBPath, false, out conn, out bNewDB, out bReadOnly))
                {
                    // Prepare the update statement
                    using (cmd = new OleDbCommand("UPDATE ToolBoxTabs SET TabName = @TabName WHERE TabID = @TabID", conn))
                    {
                        cmd.Parameters.Add("@TabName", OleDbType.BSTR).Value = strTabName ?? "";
                        cmd.Parameters.Add("@TabID", OleDbType.BSTR).Value = tabID.ToString();

                        // We've been given a physical table to update, normally that exists check should have already been performed,
                        // by the caller.
                        nRowsAffected = cmd.ExecuteNonQuery();
                    }
                    
                    bRetVal = (0 < nRowsAffected);
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            finally
            {
                if (null != conn)
                {
                    conn.Close();
                    conn.Dispose();
                }
            }
            return (bRetVal);
        }
        /// <summary>
        /// A tab also counts as present when only items refer to its ID. This happens for shared
        /// tabs whose tab row is in another database.
        /// </summary>
        public static bool DbDirectHasTabWithID(OleDbConnection dbConnection, Guid? tabID)
        {
            bool bRetVal = false;
            int nQueryResult = 0;

            try
            {
                // First query the database if there is a tab with this ID already
                using (OleDbCommand cmd = new OleDbCommand("SELECT COUNT(*) FROM ToolBoxTabs WHERE TabID ='" + tabID + "'", dbConnection))
                {
                    nQueryResult = (System.Int32)cmd.ExecuteScalar();
                }
                bRetVal = (0 < nQueryResult);
                if (false == bRetVal)
                {
                    // The TabID of displayed table doesn't exist, so is this just because the tab itself is shared
                    // i.e. located in a different database, we need to launch the items for this as well
                    using (OleDbCommand cmd = new OleDbCommand("SELECT COUNT(*) FROM ToolBoxItems WHERE TabID ='" + tabID + "'", dbConnection))
                    {
                        nQueryResult = (System.Int32)cmd.ExecuteScalar();
                    }
                    bRetVal = (0 < nQueryResult);
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            return (bRetVal);
        }
        /// <summary>
        /// Gives the tab and all of its items new IDs, so the set can be stored beside the original
        /// without clashing.
        /// </summary>
        public void AllocateTabAndItemsNewIDs()
        {
            try
            {
                // Allocate us a tab ID
                TabID = Guid.NewGuid();

                // Allocate new IDs for all our items
                foreach (ToolBoxItem item in m_listItems)
                {
                    item.TabID = TabID.Value;
                    item.ID = Guid.NewGuid();
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }
        public void DeleteTabFromDatabase()
        {
            OleDbConnection     dbConnection = null;
            OleDbTransaction    dbTransaction = null;
            OleDbCommand        dbCommand = null;

            try
            {
                // Open the database connection
                if (true == UtilsData.OpenConnection(m_strDBPath, out dbConnection, false))
                {
                    // Delete the tab
                    using (dbCommand = new OleDbCommand("DELETE FROM ToolBoxTabs WHERE TabID='" + TabID + "'", dbConnection, dbTransaction))
                    {
                        dbCommand.ExecuteNonQuery();
                    }

                    // Delete it's items
                    using (dbCommand = new OleDbCommand("DELETE FROM ToolBoxItems WHERE TabID='" + TabID + "'", dbConnection, dbTransaction))
                    {
                        dbCommand.ExecuteNonQuery();
                    }
                }
                return;
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            finally
            {
                if (null != dbConnection)
                {
                    dbConnection.Dispose();
                    dbConnection = null;
                }
            }
        }
        public void DbDirectInsertTab(OleDbConnection dbConnection, OleDbTransaction dbTransaction)
        {
            try
            {
                using (OleDbCommand dbInsertCommand = DbDirectPrepareTabInsertCommand(dbConnection, dbTransaction))
                {
                    DbDirectExecuteTabInsertCommand(dbInsertCommand);
                }
            }
            catch (Exception exp)
            {
                throw (exp);
            }
            return;
        }
        /// <summary>
        /// Declares the parameters in the same order as the VALUES list. OLE DB binds them by
        /// position, not by name.
        /// </summary>
        public OleDbCommand DbDirectPrepareTabInsertCommand(OleDbConnection dbConnection, OleDbTransaction dbTransaction)
        {
            OleDbCommand    dbInsertCommand = null;
	    
            try
            {
                // Create the insert command for the tab
                dbInsertCommand = new OleDbCommand("INSERT INTO ToolBoxTabs " +
                    "([TabID], [TabName], [ReadOnly], [TabUpdatedGuid], [Filter]) " +
	            "VALUES (@TabID, @TabName, @ReadOnly, @TabUpdatedGuid, @Filter)", dbConnection, dbTransaction);

                // Bind our variables
                dbInsertCommand.Parameters.Add("@TabID", OleDbType.BSTR);
                dbInsertCommand.Parameters.Add("@TabName", OleDbType.BSTR);
                dbInsertCommand.Parameters.Add("@ReadOnly", OleDbType.Boolean);
                dbInsertCommand.Parameters.Add("@TabUpdatedGuid", OleDbType.BSTR);
                dbInsertCommand.Parameters.Add("@Filter", OleDbType.BSTR);

                // Prepare Command
                dbInsertCommand.Prepare();
            }
            catch (Exception exp)
            {
                throw (exp);
            }
            return (dbInsertCommand);
        }
        public void DbDirectExecuteTabInsertCommand(OleDbCommand dbInsertCommand)
        {
            DbDirectExecuteTabInsertCommand(dbInsertCommand, TabID.Value);
        }
        /// <summary>
        /// Parameter indexes must match the order declared in DbDirectPrepareTabInsertCommand. The
        /// filter is read from the live combo box, not from the filter loaded from the database.
        /// </summary>
        public void DbDirectExecuteTabInsertCommand(OleDbCommand dbInsertCommand, Guid tabID)
        {
            try
            {
                // Populate all the details for this tab
                dbInsertCommand.Parameters[0].Value = tabID.ToString();
                dbInsertCommand.Parameters[1].Value = TabName;
                dbInsertCommand.Parameters[2].Value = ReadOnly;
                dbInsertCommand.Parameters[3].Value = TabUpdatedGuid.ToString();
                dbInsertCommand.Parameters[4].Value = GetCategoryFilter();

                // Execute Command
                dbInsertCommand.ExecuteNonQuery();
            }
            catch (Exception exp)
            {
                throw (exp);
            }
            return;
        }
        public void DbDirectDeleteTab(OleDbConnection dbConnection, OleDbTransaction dbTransaction)
        {
            OleDbCommand    dbCommand = null;

            try
            {
                using (dbCommand = new OleDbCommand("DELETE FROM ToolBoxTabs WHERE TabID='" + TabID.ToString() + "'",
                        dbConnection, dbTransaction))
                {
                    // Execute Command
                    dbCommand.ExecuteNonQuery();
                }
            }
            catch (Exception exp)
            {
                throw (exp);
            }
            return;
        }
        /// <summary>
        /// Deletes the tab's displayed row if asked, then the tab row, then its items.
        /// tabIDOverride, when set, is used instead of TabID. A local transaction is used only when
        /// the caller passes none.
        /// </summary>
        public void DbDirectDeleteTabAndItems(OleDbConnection dbConnection, OleDbTransaction dbTransaction, bool bDeleteFromDisplayedTabsTable, Guid? tabIDOverride)
        {
            OleDbCommand        dbCommand = null;
            OleDbCommand        dbCommandItems = null;
            OleDbTransaction    dbTransactionInner = null;

            try
            {
                Guid tabID = tabIDOverride.HasValue ? tabIDOverride.Value : TabID.Value;

                // If they didn't pass us a transaction, then start a transaction ourselves.
                if (null == dbTransaction)
                    dbTransactionInner = dbConnection.BeginTransaction();

                // Delete the displayed tab, this can be disabled if we are doing it on a different thread, and have
                // already deleted these objects online, without deleting from the display table.
                if (true == bDeleteFromDisplayedTabsTable)
                    TabsDisplayedTable.DbDirectDeleteTab(dbConnection, (null != dbTransactionInner ) ? dbTransactionInner : dbTransaction, tabID);

                // Delete the tab
                using (dbCommand = new OleDbCommand("DELETE FROM ToolBoxTabs WHERE TabID='" + tabID.ToString() + "'",
                        dbConnection, (null != dbTransactionInner ) ? dbTransactionInner : dbTransaction))
                {
                    // Execute Command
                    dbCommand.ExecuteNonQuery();
                }

                // Delete it's items
                using (dbCommandItems = new OleDbCommand("DELETE FROM ToolBoxItems WHERE TabID='" + tabID.ToString() + "'",
                        dbConnection, (null != dbTransactionInner) ? dbTransactionInner : dbTransaction))
                {
                    // Execute Command
                    dbCommandItems.ExecuteNonQuery();
                }

                // If we created it, we commit it
                if (null != dbTransactionInner)
                    dbTransactionInner.Commit();
            }
            catch (Exception exp)
            {
                // Rollback as something wen't wrong.
                if (null != dbTransactionInner)
                    dbTransactionInner.Rollback();

                throw (exp);
            }
            finally
            {
                if (null != dbTransactionInner)
                {
                    dbTransactionInner.Dispose();
                    dbTransactionInner = null;
                }
            }
            return;
        }
        /// <summary>
        /// The parameter order must match the column order in ToolBoxItem.GetSQLInsertItem, because
        /// OLE DB binds by position.
        /// </summary>
        public OleDbCommand DbDirectPrepareItemInsertCommand(OleDbConnection dbConnection, OleDbTransaction dbTransaction)
        {
            OleDbCommand    dbInsertItemCommand = null;
            
            try
            {
                dbInsertItemCommand = new OleDbCommand(ToolBoxItem.GetSQLInsertItem(), dbConnection, dbTransaction);

                // Bind our variables
                dbInsertItemCommand.Parameters.Add("@ID", OleDbType.BSTR);
                dbInsertItemCommand.Parameters.Add("@TabID", OleDbType.BSTR);
                dbInsertItemCommand.Parameters.Add("@Name", OleDbType.BSTR);
                dbInsertItemCommand.Parameters.Add("@Description", OleDbType.BSTR);
                dbInsertItemCommand.Parameters.Add("@Icon", OleDbType.Binary, 1024);
                dbInsertItemCommand.Parameters.Add("@IconName", OleDbType.BSTR);
                dbInsertItemCommand.Parameters.Add("@IconTag", OleDbType.Integer);
                dbInsertItemCommand.Parameters.Add("@ProductType", OleDbType.Integer);
                dbInsertItemCommand.Parameters.Add("@SyvenorState", OleDbType.Integer);
                dbInsertItemCommand.Parameters.Add("@Category", OleDbType.BSTR);
                dbInsertItemCommand.Parameters.Add("@ReadOnly", OleDbType.Boolean);
                dbInsertItemCommand.Parameters.Add("@ItemOrder", OleDbType.Integer);
                dbInsertItemCommand.Parameters.Add("@UpdateGuid", OleDbType.BSTR);
                
                // New Columns
                dbInsertItemCommand.Parameters.Add("@TypeID", OleDbType.Integer);
                dbInsertItemCommand.Parameters.Add("@Comments", OleDbType.BSTR);
                dbInsertItemCommand.Parameters.Add("@IconGuid", OleDbType.BSTR);
                dbInsertItemCommand.Parameters.Add("@AdditionalInfo", OleDbType.BSTR);
                dbInsertItemCommand.Parameters.Add("@Payload", OleDbType.Binary, 1024);

                // Prepare Command
                dbInsertItemCommand.Prepare();
            }
            catch (Exception exp)
            {
                throw (exp);
            }
            return (dbInsertItemCommand);
        }
        public void DbDirectExecuteItemInsertCommand(OleDbCommand dbInsertItemCommand, ToolBoxItem item)
        {
            DbDirectExecuteItemInsertCommand(dbInsertItemCommand, item, item.TabID, false);
        }
        /// <summary>
        /// Writes one item row. Parameter indexes must follow the order in
        /// DbDirectPrepareItemInsertCommand. With bAllocateNewItemIDs the row gets a new ID and the
        /// item keeps its own. Otherwise an item without an ID is given one and keeps it.
        /// </summary>
        public void DbDirectExecuteItemInsertCommand(OleDbCommand dbInsertItemCommand, ToolBoxItem item, Guid guidTab, bool bAllocateNewItemIDs)
        {
            byte[]      abIcon = null;

            try
            {
                // This item may not have an id as yet so allocate it one if not
                Guid itemID;
                if (bAllocateNewItemIDs)
                {
                    itemID = Guid.NewGuid();
                }
                else
                {
                    if (null == item.ID)
                        item.ID = Guid.NewGuid();
                    itemID = item.ID.Value;
                }

                // Populate all the details for this item
                dbInsertItemCommand.Parameters[0].Value = itemID.ToString();
                dbInsertItemCommand.Parameters[1].Value = guidTab.ToString();
                dbInsertItemCommand.Parameters[2].Value = item.Name;
                dbInsertItemCommand.Parameters[3].Value = item.Description;
                if (null != item.Icon)
                    abIcon = UtilsImage.ConvertImageToByteArray(item.Icon, null);
                else
                    abIcon = new byte[0];
                // The binary parameter was prepared with size 1024. Its size is set to the actual
                // length so larger images and payloads are written in full. An empty array is
                // stored when there is no icon.
                dbInsertItemCommand.Parameters[4].Size = abIcon.Length;
                dbInsertItemCommand.Parameters[4].Value = abIcon;
                dbInsertItemCommand.Parameters[5].Value = item.IconName;
                dbInsertItemCommand.Parameters[6].Value = item.IconTag;
                dbInsertItemCommand.Parameters[7].Value = item.ProductType;
                dbInsertItemCommand.Parameters[8].Value = item.SyvenorState;

                dbInsertItemCommand.Parameters[9].Value = item.Category;
                dbInsertItemCommand.Parameters[10].Value = item.ReadOnly;
                dbInsertItemCommand.Parameters[11].Value = item.ItemOrder;
                dbInsertItemCommand.Parameters[12].Value = item.UpdateGuid.ToString();
                dbInsertItemCommand.Parameters[13].Value = item.TypeID;
                dbInsertItemCommand.Parameters[14].Value = item.Comments;
                dbInsertItemCommand.Parameters[15].Value = item.IconGuid.ToString();
                dbInsertItemCommand.Parameters[16].Value = (null != item.Additional) ? item.Additional.SourceXML : "";

                // Populate the option data
                abIcon = Utils.StringToZippedByteArray(item.XMLPayloadForceLoad, "Payload");
                dbInsertItemCommand.Parameters[17].Size = abIcon.Length;
                dbInsertItemCommand.Parameters[17].Value = abIcon;

                // Execute Command
                dbInsertItemCommand.ExecuteNonQuery();
            }
            catch (Exception exp)
            {
                throw (exp);
            }
            return;
        }
        /// <summary>
        /// Inserts the tab row, optionally a displayed-tabs row, and every item under one
        /// transaction. If no transaction is passed in, one is opened here and committed or rolled
        /// back here. If the caller passes one, the caller owns the commit.
        /// </summary>
        public void DbDirectInsertTabAndItems(OleDbConnection dbConnection, OleDbTransaction dbTransaction, bool bInsertIntoTabsDisplayedTable, bool bAllocateNewGuids)
        {
            OleDbTransaction    dbTransactionInner = null;

            try
            {
                // The Tab ID might not be allocated at this point, so lets allocate one now
                Guid guidTabID;
                // With bAllocateNewGuids the rows get new IDs, but the in-memory tab and item IDs
                // stay unchanged. This lets a copy be written next to the original.
                if (bAllocateNewGuids)
                {
                    guidTabID = Guid.NewGuid();
                }
                else
                {
                    if (!TabID.HasValue)
                        TabID = Guid.NewGuid();
                    guidTabID = TabID.Value;
                }

                // If they didn't pass us a transaction, then start a transaction ourselves.
                if (null == dbTransaction)
                    dbTransactionInner = dbConnection.BeginTransaction();

                // Insert it into the tabs displayed table first - we need to update the TabsDisplayed table first because IT will restore
                // the last selected tab. Is important it exists or the down't be restored.
                if (true == bInsertIntoTabsDisplayedTable)
                {
                    using (OleDbCommand dbInsertCommand = TabsDisplayedTable.DbDirectPrepareTabInsertCommand(dbConnection, (null != dbTransactionInner) ? dbTransactionInner : dbTransaction))
                    {
                        // As we are storing tabs we need to store the database backend that is active, unless this tab is local to the database.
                        string strUniqueTabGuid = "";
                        // A tab stored outside the master database records its database path, so
                        // it can be reopened from the right backend. Tabs in the master database
                        // store an empty string.
                        if (false == ToolBoxDocument.IsMasterDatabasePath(m_strDBPath))
                            strUniqueTabGuid = m_strDBPath;

                        TabsDisplayedTable.DbDirectExecuteTabInsertCommand(dbInsertCommand, strUniqueTabGuid, guidTabID.ToString(), true, -1, 0, 0, false);                    
                    }
                }

                // Insert the Tab
                using (OleDbCommand dbInsertCommand = DbDirectPrepareTabInsertCommand(dbConnection, (null != dbTransactionInner) ? dbTransactionInner : dbTransaction))
                {
                    DbDirectExecuteTabInsertCommand(dbInsertCommand, guidTabID);
                }
                
                // Insert the Items
                using (OleDbCommand dbInsertCommand = DbDirectPrepareItemInsertCommand(dbConnection, (null != dbTransactionInner) ? dbTransactionInner : dbTransaction))
                {
                    // Save the items
                    foreach (ToolBoxItem item in m_listItems)
                    {
                        DbDirectExecuteItemInsertCommand(dbInsertCommand, item, guidTabID, bAllocateNewGuids);
                    }
                }

                // If we created it, we commit it
                if (null != dbTransactionInner)
                    dbTransactionInner.Commit();
            }
            catch (Exception exp)
            {
                // Rollback as something wen't wrong.
                if (null != dbTransactionInner)
                    dbTransactionInner.Rollback();

                throw (exp);
            }
            finally
            {
                if (null != dbTransactionInner)
                {
                    dbTransactionInner.Dispose();
                    dbTransactionInner = null;
                }
            }
            return;
        }
        /// <summary>
        /// Writes the whole tab back in one transaction and reconciles it with rows another writer
        /// may have changed in the meantime. The tab row is deleted and re-inserted. Each item is
        /// inserted, replaced, dropped or left alone depending on its ID and update guids. Rows on
        /// this tab that no in-memory item claimed are then loaded as new items. On success the
        /// added and deleted lists are emptied and the tab is clean. On any exception the
        /// transaction is rolled back and the exception is rethrown.
        /// </summary>
        public bool SynchronizeWithDatabase()
        {
            bool                        bRetVal = false;
            OleDbConnection             conn = null;
            OleDbTransaction            transaction = null;
            OleDbCommand                cmd = null;
            List<Guid>                  listProcessedItems = new List<Guid>();
            OleDbCommand                cmdSelect = null;
            OleDbDataReader             reader = null;
            OleDbCommand                cmdProcessByIDUpdatedGuid = null;
            OleDbCommand                cmdDeleteExistingItem = null;
            OleDbCommand                cmdInsertNewItem = null;
            OleDbCommand                cmdCompleteSelect = null;
            string                      cmdDeleteText = "";
            string                      cmdCompleteSelectText = "";
            string                      cmdSelectByIDUpdatedGuid = "";
            OleDbDataReader             readerSelectByID = null;
            string                      strItemID = "";
            List<ToolBoxItem>           listInvalidItems = new List<ToolBoxItem>();
            bool                        bDatabaseExisted = true;
            bool                        bReadOnly = false;
            bool                        bFutureSchema = false;
            bool                        bAdditionalColumnExists = true;

            try
            {
                bFutureSchema = !IsLibraryTab;
                if (true == UtilsData.OpenConnection(m_strDBPath, bFutureSchema, out conn, out bDatabaseExisted, out bReadOnly))
                {
                    // If the Database selected was read-write, probably a new database, then we ignore this for
                    // what we are doing now.
                    if (false == bReadOnly)
                        bReadOnly = IsLibraryTab;

                    // This is so that we are backwards compatible with the <= 1.1 Database
                    bAdditionalColumnExists = UtilsData.ColumnExists(conn, "ToolBoxItems", "AdditionalInfo");

                    // Start Transaction now
                    transaction = conn.BeginTransaction();

                    // Do the tab first now;
                    using (OleDbCommand tabInsertCmd = cmd = DbDirectPrepareTabInsertCommand(conn, transaction))
                    {
                        // Allocate us a tab ID if we don't have one. Happens when moving tabs.
                        if (null == TabID)
                            TabID = Guid.NewGuid();

                        // For now just delete the old one
                        if (false == bReadOnly)
                            DbDirectDeleteTab(conn, transaction);

                        // We are touching the file so need to update the Guid now
                        TabUpdatedGuid = Guid.NewGuid();

                        // Re-create it to be safe
                        if (false == bReadOnly)
                            DbDirectExecuteTabInsertCommand(tabInsertCmd);

                        // Select all only the guids
                        using (OleDbCommand dbIDsOnlySelect = cmdSelect = new OleDbCommand("SELECT [ID] FROM ToolBoxItems WHERE [TabID] = '" + TabID.ToString() + "'", conn, transaction))
                        {
                            using (OleDbDataReader readerIDsSelect = reader = cmdSelect.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    strItemID = UtilsData.GetFieldValueString(reader, 0);

                                    try
                                    {
                                        Guid itemGuid = new Guid(strItemID);
                                        listProcessedItems.Add(itemGuid);
                                    }
                                    catch (Exception) { }
                                }
                            }
                        }

                        cmdSelectByIDUpdatedGuid = "SELECT [UpdateGuid] FROM ToolBoxItems WHERE ID = @ID";
                        cmdDeleteText = "DELETE * FROM ToolBoxItems WHERE ID = @ID";
                        cmdCompleteSelectText = ToolBoxItem.GetSQLSelect(bAdditionalColumnExists, false);

                        // Prepared Comands
                        using (OleDbCommand dbProcessByIDUpdatedGuid = cmdProcessByIDUpdatedGuid = new OleDbCommand(cmdSelectByIDUpdatedGuid, conn, transaction))
                        {
                            using (OleDbCommand dbDeleteExistingItem = cmdDeleteExistingItem = new OleDbCommand(cmdDeleteText, conn, transaction))
                            {
                                using (OleDbCommand dbInsertNewItem = cmdInsertNewItem = DbDirectPrepareItemInsertCommand(conn, transaction))
                                {
                                    using (OleDbCommand dbCompleteSelect = cmdCompleteSelect = new OleDbCommand(cmdCompleteSelectText, conn, transaction))
                                    {
                                        dbProcessByIDUpdatedGuid.Parameters.Add("@ID", OleDbType.BSTR);
                                        dbProcessByIDUpdatedGuid.Prepare();

                                        dbDeleteExistingItem.Parameters.Add("@ID", OleDbType.BSTR);
                                        dbDeleteExistingItem.Prepare();

                                        dbCompleteSelect.Parameters.Add("@ID", OleDbType.BSTR);
                                        dbCompleteSelect.Prepare();

                                        // Go through the items in our tab, if anything has changed then we need to update it in the
                                        // database.
                                        foreach (ToolBoxItem item in m_listItems)
                                        {
                                            bool bItemHasChanged = false;
                                            bool bItemIsNew = false;
                                            bool bItemNotInDatabase = false;
                                            bool bItemInvalid = false;

                                            // If we don't have any IDs then allocate them now
                                            if (null == item.ID)
                                                item.ID = Guid.NewGuid();
                                            if (null == item.UpdateGuid)
                                                item.UpdateGuid = Guid.NewGuid();

                                            // If the item has been modified and it's originals don't match then we need to delete it out of the database and re-insert
                                            // it with the updated attributes. We need to do this because this will be the only way to sort out when it is moving to another
                                            // tab. If the source tab kills it off due to it having been updated, and the destination tab inserts it, regardless if the
                                            // Tab ID is the same, there will be non-uniqueness in the Tab ID <-> ID relationship.
                                            // 'bItemHasChanged = true' means that it has to be updated in the database now, then re-read.
                                            // 'bItemHasChanged = false' means that it has NOT changed and doesn't need to be updated in the database then re-read.
                                            if ((null != item.UpdateGuidOriginal && item.UpdateGuidOriginal != item.UpdateGuid) ||
                                                false == item.UpdateGuidOriginal.HasValue ||
                                                false == item.UpdateGuid.HasValue)
                                                bItemHasChanged = true;

                                            // Need to ask if we have added this to a tab since the last save, then we need to create it
                                            // instead of asking if it has changed.
                                            if (true == m_listAddedItems.Contains(item.ID.Value))
                                            {
                                                bItemIsNew = true;
                                            }
                                            else
                                            {
                                                // So check to see if it's in the database now.
                                                dbProcessByIDUpdatedGuid.Parameters[0].Value = item.ID.ToString();
                                                using (OleDbDataReader readerProcess = reader = dbProcessByIDUpdatedGuid.ExecuteReader())
                                                {
                                                    // It's no longer in the database
                                                    if (false == reader.Read())
                                                    {
                                                        bItemNotInDatabase = true;
                                                    }
                                                    else
                                                    {
                                                        // Otherwise it is in the database, and we need to check if it's changed (via the updated guid)
                                                        string strUpdateGuid = UtilsData.GetFieldValueString(reader, 0);

                                                        // Validate it also while we are there
                                                        try
                                                        {
                                                            // We have previously been updated, do not update me now please
                                                            Guid updateGuid = new Guid(strUpdateGuid);
                                                            // The database row carries a different update guid
                                                            // from the one this item was loaded with, so someone
                                                            // else has saved it since. The in-memory copy is
                                                            // then skipped, unless it has changed locally as
                                                            // well.
                                                            if (item.UpdateGuidOriginal != updateGuid)
                                                                bItemInvalid = true;
                                                        }
                                                        catch (Exception)
                                                        {
                                                        }
                                                    }
                                                }
                                            }

                                            // Set the TabID again now, locks it to this tabID. This fixes bug where item is added to a tab, and then dropped
                                            // onto it's original tab. Was staying with prior TabID.
                                            item.TabID = TabID.Value;

                                            // An item that is stale but unchanged is not removed
                                            // from listProcessedItems. Its ID is therefore still
                                            // in that list at the end, and the newer database row
                                            // is read back in to replace the dropped local copy.
                                            if (false == bItemInvalid || bItemHasChanged)
                                            {
                                                // Mark it as having been processed, so that we don't try and delete it again at the end of this process
                                                listProcessedItems.Remove(item.ID.Value);

                                                // The row was expected but has gone, for example
                                                // because the item moved to another tab. The local
                                                // copy is dropped after the loop rather than
                                                // re-inserted.
                                                if (true == bItemNotInDatabase)
                                                {
                                                    // Something has changed in the database from underneath us,
                                                    // probably the item was moved to another tab. Basically we need
                                                    // to drop this one, as its gone.
                                                    listInvalidItems.Add(item);
                                                }
                                                else if ((true == bItemIsNew || true == bItemHasChanged) && (false == bReadOnly))
                                                {
                                                    // Delete the previous copy from the database
                                                    if (false == bItemIsNew)
                                                    {
                                                        dbDeleteExistingItem.Parameters[0].Value = item.ID.ToString();
                                                        dbDeleteExistingItem.ExecuteNonQuery();
                                                    }
                                                    
                                                    DbDirectExecuteItemInsertCommand(dbInsertNewItem, item);
                                                    // Recording the saved guid as the original makes the
                                                    // next synchronize see this item as unchanged.
                                                    item.UpdateGuidOriginal = item.UpdateGuid;
                                                }
                                            }
                                            else
                                                listInvalidItems.Add(item);
                                        }

                                        // In read-only mode nothing is deleted. The deleted list
                                        // is still cleared below, so those deletions are not tried
                                        // again.
                                        if (false == bReadOnly)
                                        {
                                            // Any items that have been deleted from the tab are deleted from the Database.
                                            foreach (Guid badItem in m_listDeletedItems)
                                            {
                                                dbDeleteExistingItem.Parameters[0].Value = badItem.ToString();
                                                dbDeleteExistingItem.ExecuteNonQuery();
                                            }
                                        }

                                        // Invalid items
                                        foreach (ToolBoxItem badItem in listInvalidItems)
                                        {
                                            // Invalid items are removed after the foreach over
                                            // m_listItems, because removing inside that loop would
                                            // break the enumeration.
                                            m_listItems.Remove(badItem);
                                        }
                                        
                                        // The remaining items in listProcessedItems have not been processed because they have been added to the database
                                        // via another thread. So we want to re-create the item from the database.
                                        foreach (Guid guidItem in listProcessedItems)
                                        {
                                            // The items read here take their ItemOrder from the
                                            // database. The sort that follows puts them among the
                                            // local items.
                                            dbCompleteSelect.Parameters[0].Value = guidItem.ToString();
                                            using (OleDbDataReader readerSelectAll = reader = dbCompleteSelect.ExecuteReader(CommandBehavior.SequentialAccess))
                                            {
                                                while (reader.Read())
                                                {
                                                    ToolBoxItem item = new ToolBoxItem();

                                                    ItemList.Add(item);

                                                    item.LoadItemFromReader(this, reader, bAdditionalColumnExists, false);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Need to sort out the order so that additions, subtractions and changes dont making any difference
                        m_listItems.Sort(ToolBoxItem.CompareByItemOrder);
                        
                        // Clear lists
                        bRetVal = true;
                        m_listDeletedItems = new List<Guid>();
                        m_listAddedItems = new List<Guid>();

                        // We are now not dirty
                        m_bDirty = false;

                        // For conversion to new format, we have to save the xml format in the stringbuilder.
                        if (ToolBox.Schema1To2Conversion)
                        {
                            foreach (ToolBoxItem item in ItemList)
                            {
                                // This just 'caches' the xml payload in the sb variable.
                                string xmlPayload = item.XMLPayloadForceLoad;
                                m_bDirty = true;

                                // Assign it a new ID now. We alter this, get's saved and then we alter it again.
                                item.UpdateGuid = Guid.NewGuid();
                                item.SaveXMLPayload();
                            }
                        }

                    }
                    transaction.Commit();
                }
                else    // Failed to Open Database Connection
                {
                    m_bDatabaseNotFound = !bDatabaseExisted;
                }
            }
            catch (Exception exp)
            {
                if (null != transaction)
                    transaction.Rollback();

                bRetVal = false;
                throw (exp);
            }
            finally
            {
                if (null != transaction)
                {
                    transaction.Dispose();
                    transaction = null;
                }
                if (null != conn)
                {
                    conn.Dispose();
                    conn = null;
                }
            }
            return (bRetVal);
        }
        /// <summary>
        /// Saving is delegated to the document. A tab without a document reports an error instead
        /// of saving.
        /// </summary>
        public void SaveData()
        {
            try
            {
                if (null == m_document)
                    throw (new ApplicationException("Unable to SaveData in ToolBoxTab as it doesn't have a document."));

                // Tell the document to save me
                m_document.SaveData();
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, ToolBox.ProductName);
            }
        }
        /// <summary>
        /// The cursor is built once from a snapshot of the title bar and then reused until the tab
        /// is disposed or made dirty. Null is returned if building it fails.
        /// </summary>
        public Cursor CreateCursor()
        {
            Bitmap bmp = null;

            try
            {
                // Only create it once
                if (null == m_cursorMove)
                {
                    int nHeight = m_ctlTitle.Height;
                    int nWidth = m_ctlTitle.Width;
                    bmp = new Bitmap(nWidth, nHeight);
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        PrintControl.PaintControlToGraphics(m_ctlTitle, g);
                        ControlPaint.DrawFocusRectangle(g, new Rectangle(0, 0, nWidth, nHeight));
                        // The negative offset places the arrow image partly outside the bitmap, so
                        // only part of it shows on the snapshot.
                        Cursors.Arrow.Draw(g, new Rectangle(-9, -10, 5, nHeight));
                    }
                    m_cursorMove = Win32.CreateCursor(bmp, 0, 0);
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            finally
            {
                if (null != bmp)
                    bmp.Dispose();
            }
            return m_cursorMove;
        }

        /// <summary>
        /// Returns the distinct, non-empty categories of all items, sorted. Categories differing
        /// only in case are kept as separate entries.
        /// </summary>
        public List<string> GetCategoryList()
        {
            List<string>                listCategories = new List<string>();
            Dictionary<string, int>     dictCategoriesFound = new Dictionary<string, int>();

            try
            {
                foreach (ToolBoxItem item in m_listItems)
                {
                    if (false == String.IsNullOrEmpty(item.Category))
                    {
                        if (false == dictCategoriesFound.ContainsKey(item.Category))
                        {
                            // Add it to the dictionary of cateogies
                            dictCategoriesFound.Add(item.Category, 1);

                            // Also add it to the list
                            listCategories.Add(item.Category);
                        }
                    }
                }

                // Sort the categories out
                listCategories.Sort();
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            return (listCategories);
        }
        /// <summary>
        /// Rebuilds the category combo. The order is "No Filter", then "No Category" (only when
        /// there are categories), then the sorted categories. An explicit strFilter takes priority
        /// over the current selection. An unmatched filter or bResetFilter selects index 0.
        /// </summary>
        public void PopulateCategoryCombo(bool bResetFilter, bool bApplyFilter, string strFilter)
        {
            ComboBox                ctlCategoryCombo = null;
            ComboCategoryFilter     tmpItem = null;
            string                  strSelFilter = "";
            int                     nSelIndex = 0;
            int                     nRetVal = 0;

            try
            {
                // Make sure we setup the correct tab for us
                if (null != m_ctlTitle && null != m_ctlTitle.FilterCombo)
                {
                    ctlCategoryCombo = m_ctlTitle.FilterCombo;

                    // Prefer the filter over the selected item
                    if (false == String.IsNullOrEmpty(strFilter))
                    {
                        strSelFilter = strFilter;
                    }
                    else if (null != ctlCategoryCombo.SelectedItem)
                    {
                        // Get the current filter
                        tmpItem = ctlCategoryCombo.SelectedItem as ComboCategoryFilter;
                        if (null != tmpItem)
                            strSelFilter = tmpItem.Category;
                    }
                    
                    // Get the categories talked about on this tab
                    List<string> listCategories = GetCategoryList();
                    
                    // Clear the contents of the combobox control
                    ctlCategoryCombo.Items.Clear();

                    // Add the 'no category' to the list control
                    ctlCategoryCombo.Items.Add(new ComboCategoryFilter(ComboCategoryFilter.FilterType.eNoFilter, "No Filter"));

                    // Add these elements to the control (only if there are categories for it to add)
                    if (0 < listCategories.Count)
                    {
                        // Always add the 'No Category' filter, as the XML 'might' have one in it
                        nRetVal = ctlCategoryCombo.Items.Add(new ComboCategoryFilter(ComboCategoryFilter.FilterType.eNoCategory, "No Category"));

                        // If we don't want to reset the filter then lets try and set it now
                        if (false == bResetFilter)
                            if (0 == string.Compare(strSelFilter, "!<=!!!NOCATEGORYFILTER!!!}}#"))
                                nSelIndex = nRetVal;
                    }
                    foreach (string s in listCategories)
                    {
                        nRetVal = ctlCategoryCombo.Items.Add(new ComboCategoryFilter(ComboCategoryFilter.FilterType.eCategoryFilter, s));

                        // If we don't want to reset the filter then lets try and set it now
                        if (false == bResetFilter)
                            if ((false == String.IsNullOrEmpty(strSelFilter)) && (0 == String.Compare(strSelFilter, s)))
                                nSelIndex = nRetVal;
                    }
                    
                    // Switch the event handling off
                    if (false == bApplyFilter)
                        m_ctlTitle.RespondToFilterChangeEvent = false;
                    
                    // Set the selected item to be equal to the filter item (if it's null is no harm)
                    ctlCategoryCombo.SelectedIndex = nSelIndex;
                    
                    // Switch the event handling back on
                    if (false == bApplyFilter)
                        m_ctlTitle.RespondToFilterChangeEvent = true;
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            finally
            {
                // Restore Event Handling
                if (null != m_ctlTitle)
                    m_ctlTitle.RespondToFilterChangeEvent = true;
            }
            return;
        }

        /// <summary>
        /// Returns the filter as stored in the tab row. A category gives its name, "No Category"
        /// gives the marker string, and "No Filter" or no selection gives an empty string.
        /// </summary>
        public string GetCategoryFilter()
        {
            string                  strFilterRetVal = "";
            ComboCategoryFilter     tmpItem = null;

            try
            {
                // Make sure we setup the correct tab for us
                if (null != m_ctlTitle && null != m_ctlTitle.FilterCombo)
                {
                    // Get the current filter
                    tmpItem = m_ctlTitle.FilterCombo.SelectedItem as ComboCategoryFilter;
                    if (null != tmpItem)
                    {
                        if (ComboCategoryFilter.FilterType.eCategoryFilter == tmpItem.TypeOfFilter)
                            strFilterRetVal = tmpItem.Category;
                        else if (ComboCategoryFilter.FilterType.eNoCategory == tmpItem.TypeOfFilter)
                            strFilterRetVal = "!<=!!!NOCATEGORYFILTER!!!}}#";
                    }
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            return (strFilterRetVal);
        }
        /// <summary>
        /// Exports each distinct item image to a zip, removing duplicates by MD5 so a shared image
        /// is written only once. Clashing names get a counter: a second "Pump.png" becomes
        /// "Pump1.png" and a third "Pump2.png".
        /// </summary>
        public void ExportSymbolsToZip()
        {
            SaveFileDialog  saveFileDialog = new SaveFileDialog();
            Dictionary<string, int> dictionaryMD5 = new Dictionary<string, int>();
            Dictionary<string, int> dictionaryFilename = new Dictionary<string, int>();
            string              strMD5 = "";
            ArchiveWriter       archiver = null;
            byte[]              abBuffer = null;
            string              strFilename = "";
            string              strZipFile = "";
            string              strFilenameTemplate = "";
            string              strExt = "";

            try
            {
                saveFileDialog.Filter = "Zip File (*.zip)|*.zip";
                saveFileDialog.OverwritePrompt = true;
                saveFileDialog.Title = "Select the zip file path to export the symbols to.";
                DialogResult result = saveFileDialog.ShowDialog();
                if (DialogResult.OK == result)
                {
                    // Pickup the actual file we want.
                    strZipFile = saveFileDialog.FileName;

                    // Delete old versions of the file
                    if (File.Exists(strZipFile))
                    {
                        // Delete the old file
                        File.Delete(strZipFile);
                    }

                    // Create the archiver now and open it
                    archiver = new ArchiveWriter();
                    if (null == archiver)
                        throw (new Exception("Failed to create ArchiveWriter."));
                    archiver.Open(strZipFile, 7);

                    // Iterate the items adding the icons
                    foreach (ToolBoxItem item in m_listItems)
                    {
                        // Check the item has an icon
                        if (null != item.Icon)
                        {
                            // Get the MD5 of this image, so that the same image is only exported once
                            strMD5 = UtilsImage.GetItemMD5(item.Icon, "");

                            // Check we don't already have it
                            if (false == dictionaryMD5.ContainsKey(strMD5))
                            {
                                // Add it to the dictionary
                                dictionaryMD5.Add(strMD5, 1);
                                
                                // Replace Invalid Characters
                                strFilenameTemplate = FileUtils.MakeFileNameValid(item.IconName);
                                if (String.IsNullOrEmpty(strFilenameTemplate))
                                    strFilenameTemplate = "Unnamed";
                                
                                // Get the extension to use to save out this image
                                strExt = UtilsImage.GetImageExtension(item.Icon);
                                
                                // Properly sort out the name to use
                                strFilename = strFilenameTemplate + strExt;
                                if (dictionaryFilename.ContainsKey(strFilename))
                                {
                                    int i = dictionaryFilename[strFilename];
                                    dictionaryFilename[strFilename] = i + 1;
                                    // The numbered name is not itself recorded, so it could still
                                    // clash with an item whose own name ends in that number.
                                    strFilename = strFilenameTemplate + i.ToString() + strExt;
                                }
                                else
                                {
                                    dictionaryFilename[strFilename] = 1;
                                }
                                
                                // Convert the image to a byte array
                                abBuffer = UtilsImage.ConvertImageToByteArray(item.Icon, null);
                                if (null == abBuffer)
                                    throw (new Exception("Failed to convert image to byte array."));

                                // Add it to the archiver ready to write it out.
                                archiver.Add(abBuffer, strFilename);
                            }
                        }
                    }

                    // Close the archive file
                    archiver.Close();
                    archiver = null;

                    // Informational only, let the user know the file was exported.
                    MessageBox.Show("Export Complete!", ToolBox.ProductName);
                }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
            finally
            {
                // After a failure part way through, the archive is still closed. A normal close
                // sets archiver to null first, so it is not closed twice.
                if (null != archiver)
                    archiver.Close();
            }
            return;
        }

        private void InitializeComponent()
        {
            this.m_ctlSplitter = new ToolBoxCtrl.ToolBoxTabSplitter();
            this.m_ctlTitle = new ToolBoxCtrl.ToolBoxTabTitle();
            this.m_ctlItems = new ToolBoxCtrl.ToolBoxTabInternal();
            this.SuspendLayout();
            // 
            // m_ctlSplitter
            // 
            this.m_ctlSplitter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ctlSplitter.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ctlSplitter.Location = new System.Drawing.Point(0, 0);
            this.m_ctlSplitter.Name = "m_ctlSplitter";
            this.m_ctlSplitter.Size = new System.Drawing.Size(180, 4);
            this.m_ctlSplitter.TabIndex = 0;
            // 
            // m_ctlTitle
            // 
            this.m_ctlTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ctlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ctlTitle.Location = new System.Drawing.Point(0, 5);
            this.m_ctlTitle.Name = "m_ctlTitle";
            this.m_ctlTitle.Size = new System.Drawing.Size(180, 19);
            this.m_ctlTitle.TabIndex = 0;
            // 
            // m_ctlItems
            // 
            this.m_ctlItems.AllowDrop = true;
            this.m_ctlItems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.m_ctlItems.AutoScroll = true;
            this.m_ctlItems.AutoScrollMinSize = new System.Drawing.Size(180, 25);
            this.m_ctlItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ctlItems.Location = new System.Drawing.Point(0, 20);
            this.m_ctlItems.Name = "m_ctlItems";
            this.m_ctlItems.Size = new System.Drawing.Size(180, 777);
            this.m_ctlItems.TabIndex = 1;
            // 
            // ToolBoxTab
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Controls.Add(this.m_ctlItems);
            this.Controls.Add(this.m_ctlTitle);
            this.Controls.Add(this.m_ctlSplitter);
            this.DoubleBuffered = true;
            this.Name = "ToolBoxTab";
            this.Size = new System.Drawing.Size(180, 800);
            this.ResumeLayout(false);

        }
    }
}

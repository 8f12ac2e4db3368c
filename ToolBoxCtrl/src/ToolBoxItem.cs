using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Drawing.Design;
using System.Drawing;
using System.Reflection;
using System.Drawing.Imaging;
using System.ComponentModel;
using ToolBoxCtrl.Properties;
using OBBEBEX.Shared;

namespace ToolBoxCtrl
{
    /// <summary>
    /// The Item of the ToolBox UserControl
    /// </summary>
    [Serializable()]
    public class ToolBoxItem : IDisposable
    {
        # region Constants

        //
        // These constants are used to extract useful information from the XML payload
        //
        private const string DESCDATA_OLETRANSFERPACKAGE = "JTLOLETransferPkg";
        private const string DESCDATA_OLETRANSFERPACKAGE_DATETIME = "OTPDateTime";
        private const string DESCDATA_DOCINFOBLOCK = "DocInfoBlock";
        private const string DESCDATA_DOCINFOBLOCK_MRUAPPNAME = "MRUAppName";
        private const string DESCDATA_DOCINFOBLOCK_MRUAPPVERSION = "MRUAppVersion";
        private const string DESCDATA_OTPPRIMARYLIST = "PrimaryItems";
        private const string DESCDATA_OTPSECONDARYLIST = "SecondaryItems";
        private const string DESCDATA_STOCKOBJECT = "IsStockObject";
        private const string DESCDATA_DESCRIPTION = "Description";
        private const string DESCDATA_SCRAPBOOK_DISPLAYNAME = "ScrapbookDisplayName";
        private const string DESCDATA_TYPENAME = "TypeName";
        private const string DESCDATA_TYPEID = "TypeID";
        private const string DESCDATA_COMMENT = "Comment";
        private const string DESCDATA_BRANCH_ICONID = "IconID";
        private const string DESCDATA_ITEM_CATEGORY = "Category";
        private const string DESCDATA_ITEMQB_CATEGORY = "QBCategory";
        private const string DESCDATA_PBLOCK_PRODUCTTYPE = "RelatedProduct";
        private const string DESCDATA_DISPLAYPRODUCTTYPE = "DisplayProductType";
        private const string DESCDATA_PRESENTATION_ICON = "PresentationIcon";
        private const string DESCDATA_PRESENTATION_ICON_DOCTAG = "DocTag";
        private const string DESCDATA_PRESENTATION_ICONELEMENT = "CPresentationIcon";
        private const string DESCDATA_PRESENTATION_ICONIMAGE = "PresentationIconImage";
        private const string DESCDATA_PRESENTATION_ICON_DESC = "PresentationIconDesc";
        private const string DESCDATA_PRESENTATION_ICON_IMAGETYPE = "PresentationIconImageType";
        private const string DESCDATA_PRESENTATION_ICON_DESCDATA_ITEMGUID = "ItemGUID";
        private const string DESCDATA_BULKTRANSPORT_MODE = "Mode";
        private const string DESCDATA_BUFFER = "Buffer";
        private const string DESCDATA_ALIASTARGETTAG = "AliasTargetTag";

        private const string DESCDATA_RESERVED_ARRAYFOLDER = "_SimpleArrayFolder";
        private const string DESCDATA_RESERVED_ARRAYTYPE = "_ArrayType";
        private const string DESCDATA_RESERVED_ARRAYCOUNT = "_ArrayCount";
        private const string DESCDATA_RESERVED_ARRAYELEMENT = "_ArrayElement";
        private const string DESCDATA_RESERVED_VALUE = "_Value";

        /// <summary>
        /// Static String: kSTR_ZIPPAYLOAD_NAME.
        /// </summary>
        public const string kSTR_ZIPPAYLOAD_NAME = "Payload";
        #endregion

        # region Member data
        //
        // m_guidID are set by ScrapBookWindow when an item is dropped on Scrapbook.
        //
        protected Guid? m_guidID = null;
        protected string m_strName = "";
        protected string m_strDescription = "";

        /// <summary>
        /// The tab ID is runtime-only and is not part of the serialised form.
        /// </summary>
        protected Guid m_tabID = Guid.Empty;  // Not serialized here as only used at runtime
        protected System.Drawing.Image m_imgIcon = null;
        protected string m_strIconName = "";
        protected int m_tagIcon = 0;
        protected Guid? m_guidIcon = null;

        protected int m_nProductType = 0;
        protected int m_nSyvenorState = 0;
        protected string m_strCategory = "";


        //
        // XML payload for this item
        //
        protected string m_strXMLPayload = "";

        protected bool m_bReadOnly = false;
        protected int m_nItemOrder = 0;
        protected string m_strComments = "";

        //
        // This GUID is to implement our own change counting.
        //
        protected Guid? m_guidUpdate = null;
        protected Guid? m_guidUpdateOriginal = null;

        //
        // Localised name of the type of item. For example, rail car, structure, etc.
        //
        protected int m_nTypeID = (int)GUI32.HierTypeConstants.kHIERTYPE_INVALID;

        //
        // Additional information.
        //
        protected AdditionalInfo m_additionalInfo;

        //
        // Tells us if this item should be drawn on display. May be false if filtered out.
        // Runtime only, so serialisation not required.
        //
        [NonSerialized]
        protected bool m_bDisplayItem;

        //
        // Contains the bounding rectangle of the item, in local coordinates.
        //
        [NonSerialized]
        protected Rectangle m_rectBounds = new Rectangle(0, 0, 0, 0);
        //
        // Contains the bounding rectangle of the Icon associated with this item, in local coordinates.
        //
        [NonSerialized]
        protected Rectangle m_rectIconBounds = new Rectangle(0, 0, 0, 0);
        //
        // Contains the bounding rectangle of the Title Text associated with this item, in local coordinates.
        //
        [NonSerialized]
        protected Rectangle m_rectTitleTextBounds = new Rectangle(0, 0, 0, 0);
        //
        // Tells us if the item is selected or mouse over.
        //
        [NonSerialized]
        protected bool m_bSelected = false;
        //
        // Flags the internal icon has been re-sized
        //
        [NonSerialized]
        protected bool m_bIconResized = false;
        //
        // The Tab that this item belongs to.
        //
        [NonSerialized]
        protected ToolBoxTab m_owner = null;
        //
        // The suppresses the firing of events when the item is being loaded.
        //
        [NonSerialized]
        protected bool m_bLoading = false;
        [NonSerialized]
        protected Cursor m_cursorMove = null;
        [NonSerialized]
        protected Cursor m_cursorCopy = null;
        //
        // Flags we are in the middle of a re-scale - do not attempt again
        //
        [NonSerialized]
        protected bool m_bPreventScaleIconReentrancy = false;
        # endregion


        #region PropertyGridAccessors

        /// <summary>
        /// Gets or sets the cateogry.
        /// </summary>
        /// <value>The cateogry.</value>
        [TypeConverter(typeof(CategoryConverter))]
        [Description("The category selected or entered here will appear in the panel filter.")]
        public string Category
        {
            get { return m_strCategory; }
            set { SetCategory(value); }
        }

        /// <summary>
        /// Gets or sets the comments.
        /// </summary>
        /// <value>The comments.</value>
        [Description("Enter a comment as a reminder of the purpose or source of the item.")]
        public string Comments
        {
            get { return m_strComments; }
            set { SetComments(value); }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [Description("The item description will appear below the item in the catalogue panel.")]
        public string Description
        {
            get { return m_strDescription; }
            set { SetDescription(value); }
        }

        /// <summary>
        /// Gets or sets the symbol.
        /// </summary>
        /// <value>The symbol.</value>
        [DisplayName("Symbol")]
        [Description("Select a symbol from supplied library or from a symbol file.")]
        [Editor(typeof(CustomImageEditor), typeof(UITypeEditor))]
        public IconPropertyGridPackage IconPackageForPropertyGrid
        {
            get { return IconPropertyGridPackage.GetIconPackagePropertyGrid(this); }
            set { IconPropertyGridPackage.SetIconPackagePropertyGrid(this, value); }
        }

        /// <summary>
        /// Gets or sets the name of the icon.
        /// </summary>
        /// <value>The name of the icon.</value>
        [DisplayName("Symbol Name")]
        [Description("This is normally the original file name of the symbol.")]
        public string IconName
        {
            get { return m_strIconName; }
            set { SetIconName(value); }
        }

        /// <summary>
        /// Gets the type name.
        /// </summary>
        /// <value>The type name.</value>
        [DisplayName("Type")]
        [Description("This is the item type such as Equipment Item or System.")]
        public string TypeName
        {
            get { return GUI32.GetHierTypeLabel((GUI32.HierTypeConstants)m_nTypeID); }
        }

        #endregion

        #region Property accessors

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        /// <value>The ID.</value>
        [Browsable(false)]
        public Guid? ID
        {
            get { return m_guidID; }
            set { m_guidID = value; }
        }

        /// <summary>
        /// Gets or sets the tab ID.
        /// </summary>
        /// <value>The tab ID.</value>
        [Browsable(false)]
        public Guid TabID
        {
            get { return m_tabID; }
            set { SetTabID(value); }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        [Browsable(false)]
        public string Name
        {
            get { return m_strName; }
            set { SetName(value); }
        }

        /// <summary>
        /// Get and Set Icon without setting the modified flags etc.
        /// </summary>
        /// <value>The icon external.</value>
        [Browsable(false)]
        public System.Drawing.Image IconExternal
        {
            get { return m_imgIcon; }
            set { SetIcon(value, true); }
        }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>The icon.</value>
        [Browsable(false)]
        public System.Drawing.Image Icon
        {
            get { return m_imgIcon; }
            set { SetIcon(value, false); }
        }

        /// <summary>
        /// Gets or sets the icon tag.
        /// </summary>
        /// <value>The icon tag.</value>
        [Browsable(false)]
        public int IconTag
        {
            get { return m_tagIcon; }
            set { SetIconTag(value); }
        }

        /// <summary>
        /// Keeps track of the version of the icon.
        /// </summary>
        /// <value>The icon GUID.</value>
        [Browsable(false)]
        public Guid? IconGuid
        {
            get { return m_guidIcon; }
            set { SetIconGuid(value); }
        }

        /// <summary>
        /// Gets or sets the type of the product.
        /// </summary>
        /// <value>The type of the product.</value>
        [Browsable(false)]
        public int ProductType
        {
            get { return m_nProductType; }
            set { SetProductType(value); }
        }

        /// <summary>
        /// Gets or sets the syvenor state.
        /// </summary>
        /// <value>The syvenor state.</value>
        [Browsable(false)]
        public int SyvenorState
        {
            get { return m_nSyvenorState; }
            set { SetSyvenorState(value); }
        }

        /// <summary>
        /// Gets or sets the XML payload.
        /// </summary>
        /// <value>The XML payload.</value>
        [Browsable(false)]
        public string XMLPayload
        {
            get { return GetXMLPayload(false); }
            set { SetXMLPayload(value); }
        }

        /// <summary>
        /// Gets the XML payload, loading it first if necessary, or sets it.
        /// </summary>
        /// <value>The XML payload force load.</value>
        [Browsable(false)]
        public string XMLPayloadForceLoad
        {
            get { return GetXMLPayload(true); }
            set { SetXMLPayload(value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item is read only.
        /// </summary>
        /// <value><c>true</c> if [read only]; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool ReadOnly
        {
            get { return m_bReadOnly; }
            set { SetReadOnly(value); }
        }

        /// <summary>
        /// Gets or sets the item order.
        /// </summary>
        /// <value>The item order.</value>
        [Browsable(false)]
        public int ItemOrder
        {
            get { return m_nItemOrder; }
            set { SetItemOrder(value); }
        }

        /// <summary>
        /// Gets or sets the type ID.
        /// </summary>
        /// <value>The type ID.</value>
        [Browsable(false)]
        public int TypeID
        {
            get { return m_nTypeID; }
            set { m_nTypeID = value; }
        }

        /// <summary>
        /// Gets or sets the update GUID.
        /// </summary>
        /// <value>The update GUID.</value>
        [Browsable(false)]
        public Guid? UpdateGuid
        {
            get { return m_guidUpdate; }
            set { m_guidUpdate = value; }
        }

        /// <summary>
        /// Gets or sets the original update GUID.
        /// </summary>
        /// <value>The update GUID original.</value>
        [Browsable(false)]
        public Guid? UpdateGuidOriginal
        {
            get { return m_guidUpdateOriginal; }
            set { m_guidUpdateOriginal = value; }
        }

        /// <summary>
        /// Gets or sets the additional info.
        /// </summary>
        /// <value>The additional.</value>
        [Browsable(false)]
        public AdditionalInfo Additional
        {
            get { return m_additionalInfo; }
            set { m_additionalInfo = value; }
        }

        /// <summary>
        /// Gets or sets the bounds.
        /// </summary>
        /// <value>The bounds.</value>
        [Browsable(false)]
        public Rectangle Bounds
        {
            get { return m_rectBounds; }
            set { m_rectBounds = value; }
        }

        /// <summary>
        /// Gets or sets the icon bounds.
        /// </summary>
        /// <value>The icon bounds.</value>
        [Browsable(false)]
        public Rectangle IconBounds
        {
            get { return m_rectIconBounds; }
            set { m_rectIconBounds = value; }
        }

        /// <summary>
        /// Gets or sets the title text bounds.
        /// </summary>
        /// <value>The title text bounds.</value>
        [Browsable(false)]
        public Rectangle TitleTextBounds
        {
            get { return m_rectTitleTextBounds; }
            set { m_rectTitleTextBounds = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item is selected.
        /// </summary>
        /// <value><c>true</c> if selected; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool Selected
        {
            get { return m_bSelected; }
            set { m_bSelected = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the icon has been resized.
        /// </summary>
        /// <value><c>true</c> if [icon resized]; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool IconResized
        {
            get { return m_bIconResized; }
            set { m_bIconResized = value; }
        }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>The owner.</value>
        [Browsable(false)]
        public ToolBoxTab Owner
        {
            get { return m_owner; }
            set { m_owner = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item is loading.
        /// </summary>
        /// <value><c>true</c> if loading; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool Loading
        {
            get { return m_bLoading; }
            set { m_bLoading = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item is displayed.
        /// </summary>
        /// <value><c>true</c> if [display item]; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool DisplayItem
        {
            get { return m_bDisplayItem; }
            set { m_bDisplayItem = value; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolBoxItem"/> class.
        /// </summary>
        public ToolBoxItem()
        {
        }

        /// <summary>
        /// Creates a clone of a toolbox item for drag/drop and copy/paste purposes.
        /// </summary>
        /// <returns>A new toolbox item object</returns>
        public ToolBoxItem Clone()
        {
            // The clone gets a new ID and null update GUIDs, so it is treated as a new, unsaved
            // item. XMLPayloadForceLoad pulls the payload from the database first, so the copy is
            // complete even if this item was lazily loaded.
            ToolBoxItem tbi = new ToolBoxItem { XMLPayload = XMLPayloadForceLoad, m_guidID = Guid.NewGuid(), 
                TabID = this.m_tabID, Name = this.m_strName, Description = this.m_strDescription, Icon = this.m_imgIcon, 
                IconName = this.m_strIconName, IconTag = this.m_tagIcon, IconGuid = this.m_guidIcon, ProductType = this.m_nProductType, 
                SyvenorState = this.m_nSyvenorState, Category = this.m_strCategory, ReadOnly = this.m_bReadOnly, ItemOrder = this.m_nItemOrder, 
                UpdateGuid = null, UpdateGuidOriginal = null, Owner = this.m_owner, TypeID = this.m_nTypeID, Additional = this.m_additionalInfo
            };
            return tbi;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            if (this.m_imgIcon != null)
            {
                this.m_imgIcon.Dispose();
                this.m_imgIcon = null;
            }
            if (null != this.m_cursorMove)
            {
                m_cursorMove.Dispose();
                m_cursorMove = null;
            }
            if (null != this.m_cursorCopy)
            {
                m_cursorCopy.Dispose();
                m_cursorCopy = null;
            }
        }

        /// <summary>
        /// Sets the tab ID.
        /// </summary>
        /// <param name="guidVal">The Guid passed in.</param>
        protected void SetTabID(Guid guidVal)
        {
            if (guidVal != m_tabID)
            {
                m_tabID = guidVal;
                SetModifiedFlag();
            }
        }

        /// <summary>
        /// Sets the name of the class.
        /// </summary>
        /// <param name="strVal">The STR val.</param>
        protected void SetName(string strVal)
        {
            // This is an ordinal, case-sensitive comparison, so a change of letter case alone
            // counts as a change. The other string setters behave the same way.
            if (string.Compare(strVal, m_strName, false) != 0)
            {
                m_strName = strVal;

                SetModifiedFlag();

            }
        }

        /// <summary>
        /// Sets the description.
        /// </summary>
        /// <param name="strVal">The STR val.</param>
        protected void SetDescription(string strVal)
        {
            if (string.Compare(strVal, m_strDescription, false) != 0)
            {
                m_strDescription = strVal;

                SetModifiedFlag();

            }
        }

        /// <summary>
        /// Sets the icon.
        /// </summary>
        /// <param name="img">The img.</param>
        /// <param name="bUserSetting">if set to <c>true</c> [b user setting].</param>
        protected void SetIcon(Image img, bool bUserSetting)
        {

            // This is a reference comparison. Setting the same Image object again does nothing,
            // but an equal-looking copy counts as a change.
            if (img != m_imgIcon)
            {
                m_imgIcon = img;
                // Only IconExternal passes true, giving the symbol a new version GUID. Icon, used
                // by the loaders, keeps the current GUID.
                if (bUserSetting)
                {
                    m_guidIcon = Guid.NewGuid();
                }
                SetModifiedFlag();

                // AttemptScaleIcon may open a dialog that sets Icon again. The flag stops that
                // nested set from prompting a second time. Rescaling is also skipped while
                // loading, so stored icons are not questioned at start-up.
                if (!this.m_bPreventScaleIconReentrancy && !Loading)
                {
                    try
                    {
                        this.m_bPreventScaleIconReentrancy = true;
                        this.AttemptScaleIcon();
                    }
                    finally
                    {
                        this.m_bPreventScaleIconReentrancy = false;
                    }
                }

            }


        }

        /// <summary>
        /// Sets the name of the icon.
        /// </summary>
        /// <param name="strVal">The STR val.</param>
        protected void SetIconName(string strVal)
        {

            if (string.Compare(strVal, m_strIconName, false) != 0)
            {
                m_strIconName = strVal;

                SetModifiedFlag();

            }

        }

        /// <summary>
        /// Sets the icon tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        protected void SetIconTag(int tag)
        {
            if (tag != m_tagIcon)
            {
                m_tagIcon = tag;

                SetModifiedFlag();

            }
        }

        /// <summary>
        /// Sets the icon GUID.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        protected void SetIconGuid(Guid? guid)
        {
            if (guid != m_guidIcon)
            {
                m_guidIcon = guid;

                SetModifiedFlag();

            }
        }

        /// <summary>
        /// Sets the type of the product.
        /// </summary>
        /// <param name="nVal">The n val.</param>
        protected void SetProductType(int nVal)
        {
            if (nVal != m_nProductType)
            {
                m_nProductType = nVal;

                SetModifiedFlag();

            }
        }

        /// <summary>
        /// Sets the state of the syvenor.
        /// </summary>
        /// <param name="nVal">The n val.</param>
        protected void SetSyvenorState(int nVal)
        {
            if (nVal != m_nSyvenorState)
            {
                m_nSyvenorState = nVal;

                SetModifiedFlag();

            }

        }

        /// <summary>
        /// Sets the category.
        /// </summary>
        /// <param name="strVal">The STR val.</param>
        protected void SetCategory(string strVal)
        {
            if (string.Compare(strVal, m_strCategory, false) != 0)
            {
                m_strCategory = strVal;

                SetModifiedFlag();

            }
        }

        /// <summary>
        /// Sets the comments.
        /// </summary>
        /// <param name="strVal">The STR val.</param>
        protected void SetComments(string strVal)
        {
            if (string.Compare(strVal, m_strComments, false) != 0)
            {
                m_strComments = strVal;

                SetModifiedFlag();

            }
        }

        /// <summary>
        /// Gets the XML payload of the item.
        /// </summary>
        /// <param name="bForceLoad">If true will load the payload if in memory</param>
        /// <returns>A string of the XML payload</returns>
        protected string GetXMLPayload(bool bForceLoad)
        {
            string strRet = "";
            try
            {
                // Only a forced read triggers the database round trip. A plain XMLPayload get on
                // an unloaded item returns "".
                if (bForceLoad && string.IsNullOrEmpty(m_strXMLPayload))
                {
                    LoadXMLPayloadFromDatabase();
                }

                // Getting the payload from the DB uses a different method for zipping and unzipping hence
                // different: database gives deflated and this gives inflated so the first character signifies which
                // method has been used.
                if (!string.IsNullOrEmpty(m_strXMLPayload) && m_strXMLPayload.Substring(0, 1) == "?")
                {
                    m_strXMLPayload = m_strXMLPayload.Substring(1);
                }
                strRet = m_strXMLPayload;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
            }

            return strRet;
        }

        /// <summary>
        /// Sets the XML payload.
        /// </summary>
        /// <param name="strVal">The STR val.</param>
        protected void SetXMLPayload(string strVal)
        {
            // Setting the payload to different text re-runs SaveXMLPayload through
            // SetModifiedFlag, which parses the new XML and stamps the current member values into
            // it.
            if (string.Compare(strVal, m_strXMLPayload, false) != 0)
            {
                m_strXMLPayload = strVal;

                SetModifiedFlag();

            }
        }

        /// <summary>
        /// Sets the read only.
        /// </summary>
        /// <param name="bVal">if set to <c>true</c> [b val].</param>
        protected void SetReadOnly(bool bVal)
        {
            if (bVal != m_bReadOnly)
            {
                m_bReadOnly = bVal;

                SetModifiedFlag();

            }
        }

        /// <summary>
        /// Sets the item order.
        /// </summary>
        /// <param name="nVal">The n val.</param>
        protected void SetItemOrder(int nVal)
        {
            if (nVal != m_nItemOrder)
            {
                m_nItemOrder = nVal;

                SetModifiedFlag();

            }
        }

        /// <summary>
        /// Sets the modified flag.
        /// </summary>
        public void SetModifiedFlag()
        {
            // All change side effects are skipped while loading. Otherwise, every property set
            // during a database or XML load would mark the tab dirty and rewrite the payload.
            if (!m_bLoading)
            {
                if (m_owner != null)
                {
                    m_owner.Dirty = true;
                }
                // Every property change re-serialises the whole XML payload, so the embedded model
                // always carries the current name, description, category and symbol.
                SaveXMLPayload();
                // A fresh UpdateGuid marks the item as changed. Comparing it with
                // UpdateGuidOriginal, captured at load time, reveals whether the item was edited.
                m_guidUpdate = Guid.NewGuid();

                // The cached drag cursors are discarded so that the next CreateCursor call
                // rebuilds them after any change.
                if (null != m_cursorMove)
                {
                    m_cursorMove.Dispose();
                    m_cursorMove = null;
                }

                if (null != m_cursorCopy)
                {
                    m_cursorCopy.Dispose();
                    m_cursorCopy = null;
                }
            }
        }

        /// <summary>
        /// Sorts by item order.
        /// </summary>
        /// <param name="obj1">The obj1.</param>
        /// <param name="obj2">The obj2.</param>
        /// <returns>An integer indicating sort comparison order</returns>
        public static int CompareByItemOrder(ToolBoxItem obj1, ToolBoxItem obj2)
        {
            int nRetVal = 0;

            // A null argument on either side compares as equal.
            if (obj1 != null && obj2 != null)
            {
                if (obj1.ItemOrder < obj2.ItemOrder)
                {
                    nRetVal = (-1);
                }
                else if (obj1.ItemOrder > obj2.ItemOrder)
                {
                    nRetVal = 1;
                }
                else
                {
                    nRetVal = 0;
                }
            }

            return nRetVal;
        }

        /// <summary>
        /// Gets the type of the image.
        /// </summary>
        /// <param name="icon">The icon.</param>
        /// <returns>0 if illegal type, 1 for Bitmaps, 2 for Enh Metafiles</returns>
        protected static int GetImageType(Image icon)
        {
            // The return value is 0 for no image, 2 for a Metafile and 1 for any other Image. It
            // is written as PresentationIconImageType.
            int nRet = 0;
            if (icon != null)
            {
                if (icon is System.Drawing.Imaging.Metafile)
                {
                    nRet = 2;
                }
                else
                {
                    nRet = 1;
                }
            }

            return nRet;
        }

        /// <summary>
        /// Loads the XML payload from database.
        /// </summary>
        /// <returns>True if successfull, otherwise false.</returns>
        public bool LoadXMLPayloadFromDatabase()
        {
            bool bRet = false;

            OleDbConnection dbCon = null;
            OleDbCommand cmdSel = null;
            OleDbDataReader dbPayloadReader = null;

            bool bExclusive = false;
            bool bRetry = false;

            // A resource exclusive connection to the DB must be used to avoid errors opening the DB
            // Use retry - but only once

            System.Diagnostics.Debug.WriteLineIf(Utils.DebugOutput, "ToolBoxItem LoadXMLPayloadFromDatabase " + this.ID.ToString());

            try
            {
                if (m_owner != null && !m_owner.DatabaseNotFound)
                {
                    // Loading suppresses SetModifiedFlag while XMLPayload is assigned below.
                    // Without it, the assignment would call SaveXMLPayload and recurse back into
                    // this method.
                    this.Loading = true;

                    // Exclusive access is requested only for writable, non-library tabs.
                    // UtilsData.OpenConnection reports whether exclusive access was actually
                    // obtained and whether a retry occurred.
                    bool bExclusiveRequired = this.m_owner.IsLibraryTab == false && this.m_owner.ReadOnly == false;
                    if (UtilsData.OpenConnection(this.m_owner.DatabasePath, bExclusiveRequired, out dbCon, out bExclusive, out bRetry))
                    {
                        string strCmd = "SELECT [Payload] FROM ToolBoxItems WHERE ID = @ID";

                        using (cmdSel = new OleDbCommand(strCmd, dbCon))
                        {
                            // The ID is passed as its string form. When ID is null,
                            // Nullable<Guid>.ToString() yields "", which matches no row, and the
                            // method then returns false.
                            cmdSel.Parameters.AddWithValue("@ID", this.ID.ToString());
                            // SequentialAccess streams the large Payload blob instead of buffering
                            // the whole row.
                            using (dbPayloadReader = cmdSel.ExecuteReader(CommandBehavior.SequentialAccess))
                            {
                                if (dbPayloadReader.Read())
                                {
                                    this.XMLPayload = UtilsData.GetFieldValueZippedStringFromBlob(dbPayloadReader, 0,
                                        ToolBoxItem.kSTR_ZIPPAYLOAD_NAME, ToolBox.Schema1To2Conversion);
                                }
                            }
                        }
                    }

                    this.Loading = false;

                    // Success means a non-empty payload is now in memory. A missing row, a
                    // DB-not-found tab or a null owner all give false.
                    bRet = !string.IsNullOrEmpty(m_strXMLPayload);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
                bRet = false;
            }
            finally
            {
                this.Loading = false;
                if (dbPayloadReader != null)
                {
                    dbPayloadReader.Close();
                }

                if (null != dbCon)
                {
                    dbCon.Dispose();
                    dbCon = null;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Gets the SQL insert string for a ToolBoxItem
        /// </summary>
        /// <returns>SQL prepared insert string</returns>
        public static string GetSQLInsertItem()
        {
            // Parameters in OleDb are bound by position, not name, so values must be added in this
            // column order.
            return "INSERT INTO ToolBoxItems "
                + "([ID], [TabID],  [Name], [Description],  [Icon], [IconName], [IconTag], [ProductType], [SyvenorState], "
                + "[Category], [ReadOnly], [ItemOrder], [UpdateGuid], [TypeID], [Comments], [IconGuid], [AdditionalInfo], [Payload]) "
                + "VALUES ("
                + "@ID, @TabID, @Name, @Description, "
                + "@Icon, @IconName,@IconTag, @ProductType, @SyvenorState, "
                + "@Category, @ReadOnly, @ItemOrder, @UpdateGuid, @TypeID, @Comments, @IconGuid, @AdditionalInfo, @Payload "
                + ")";
        }

        /// <summary>
        /// Gets the SQL select by tab ID string.
        /// </summary>
        /// <param name="bHasAdditionalInfoColumn">If true schema has additional info col</param>
        /// <returns>SQL string to select by tab id</returns>
        public static string GetSQLSelectByTabID(bool bHasAdditionalInfoColumn)
        {
            // The column order here is the order LoadItemFromReader reads by ordinal. The optional
            // AdditionalInfo column sits just before Payload, matching that reader.
            return "SELECT [ID], [TabID], [Name], [Description], [Icon], [IconName], [IconTag], [ProductType], [SyvenorState], [Category], [ReadOnly], "
                + "[ItemOrder], [UpdateGuid],[TypeID], [Comments], [IconGuid], " + (bHasAdditionalInfoColumn ? "[AdditionalInfo], " : "" ) + "[Payload] FROM ToolBoxItems WHERE TabID = @TabID ORDER BY [ItemOrder]";
        }

        /// <summary>
        /// Gets the SQL select by item ID string.
        /// </summary>
        /// <param name="bHasAdditionalInfoColumn">If true schema has additional info col</param>
        /// <param name="bLoadPayload">If true also load payload column</param>
        /// <returns>SQL string to select by item id</returns>
        public static string GetSQLSelect(bool bHasAdditionalInfoColumn, bool bLoadPayload)
        {
            // Payload is last so that the sequential-access reader reaches it after all the small
            // columns.
            return "SELECT [ID], [TabID], [Name], [Description], [Icon], [IconName], [IconTag], [ProductType], [SyvenorState], [Category], [ReadOnly], "
                + "[ItemOrder], [UpdateGuid],[TypeID], [Comments], [IconGuid] " + (bHasAdditionalInfoColumn ? ", [AdditionalInfo]" : "")
                + (bLoadPayload ? ", [Payload]" : "") + "FROM ToolBoxItems WHERE ID = @ID";
        }

        /// <summary>
        /// Loads the item from reader.
        /// </summary>
        /// <param name="tab">The tab that this item came from.</param>
        /// <param name="dbItemReader">An OleDbDataReader instance with an item already loaded that we will retrieve data from.</param>
        /// <param name="bHasAdditionalInfoColumn">If true schema has additional info col</param>
        /// <param name="bLoadPayload">If true load the payload rather than leaving it until payload requested</param>
        /// <returns>True if successfull, otherwise false.</returns>
        public bool LoadItemFromReader(ToolBoxTab tab, OleDbDataReader dbItemReader, bool bHasAdditionalInfoColumn, bool bLoadPayload)
        {
            bool bRet = false;
            string strGUID = "";
            string strTabID = "";
            string strIconGuid = "";
            string strUpdateGuid = "";

            System.Diagnostics.Debug.WriteLineIf(Utils.DebugOutput, "ToolBoxItem LoadItemFromReader");
            try
            {
                this.Loading = true;

                // The column order must match GetSQLSelectByTabID and GetSQLSelect exactly: ID,
                // TabID, Name, Description, Icon, IconName, IconTag, ProductType, SyvenorState,
                // Category, ReadOnly, ItemOrder, UpdateGuid, TypeID, Comments, IconGuid,
                // [AdditionalInfo], [Payload].
                int nOrdinal = 0;
                strGUID = UtilsData.GetFieldValueString(dbItemReader, nOrdinal++);
                try
                {
                    // An unreadable ID is replaced with a new GUID so that the item can still be
                    // shown. It will then no longer match its database row.
                    this.ID = new Guid(strGUID);
                }
                catch (Exception)
                {
                    this.ID = Guid.NewGuid();
                }

                strTabID = UtilsData.GetFieldValueString(dbItemReader, nOrdinal++);
                try
                {
                    // A malformed TabID is ignored, which leaves the TabID the item already had.
                    this.TabID = new Guid(strTabID);
                }
                catch (Exception)
                {
                }
                this.Name = UtilsData.GetFieldValueString(dbItemReader, nOrdinal++);

                // Description

                this.Description = UtilsData.GetFieldValueString(dbItemReader, nOrdinal++);
                this.Icon = UtilsData.GetFieldValueImage(dbItemReader, nOrdinal++);
                this.IconName = UtilsData.GetFieldValueString(dbItemReader, nOrdinal++);
                this.IconTag = UtilsData.GetFieldValueInt(dbItemReader, nOrdinal++);
                this.ProductType = UtilsData.GetFieldValueInt(dbItemReader, nOrdinal++);
                this.SyvenorState = UtilsData.GetFieldValueInt(dbItemReader, nOrdinal++);
                this.Category = UtilsData.GetFieldValueString(dbItemReader, nOrdinal++);
                this.ReadOnly = UtilsData.GetFieldValueBool(dbItemReader, nOrdinal++);
                this.ItemOrder = UtilsData.GetFieldValueInt(dbItemReader, nOrdinal++);

                strUpdateGuid = UtilsData.GetFieldValueString(dbItemReader, nOrdinal++);

                // -1 is the fallback when TypeID is null, so such rows are distinguishable from a
                // stored 0.
                this.TypeID = UtilsData.GetFieldValueInt(dbItemReader, nOrdinal++, -1);

                this.Comments = UtilsData.GetFieldValueString(dbItemReader, nOrdinal++);

                // IconGuid may be null if upgrading from prev version
                strIconGuid = UtilsData.GetFieldValueString(dbItemReader, nOrdinal++);

                // A missing or malformed IconGuid gets a new GUID, so every loaded item has a
                // symbol version.
                if (string.IsNullOrEmpty(strIconGuid))
                {
                    this.IconGuid = Guid.NewGuid();
                }
                else
                {
                    try
                    {
                        this.IconGuid = new Guid(strIconGuid);
                    }
                    catch (Exception)
                    {
                        this.IconGuid = Guid.NewGuid();
                    }
                }

                string strInfo = "";
                // AdditionalInfo is only read when the schema has that column; otherwise its
                // ordinal is not consumed. An empty string still creates an AdditionalInfo object,
                // so Additional is never null after load.
                if (bHasAdditionalInfoColumn)
                {
                    strInfo = UtilsData.GetFieldValueString(dbItemReader, nOrdinal++);
                }
                this.Additional = new AdditionalInfo(strInfo);

                // Always load payload on restore to ToolBox at start-up if specified

                if (bLoadPayload)
                {
                    this.XMLPayload = UtilsData.GetFieldValueZippedStringFromBlob(dbItemReader, nOrdinal++,
                        kSTR_ZIPPAYLOAD_NAME, ToolBox.Schema1To2Conversion);
                }

                // An empty or malformed UpdateGuid is replaced with a new one. UpdateGuidOriginal
                // is copied afterwards, so the pair starts out equal.
                if (string.IsNullOrEmpty(strUpdateGuid))
                {
                    this.UpdateGuid = Guid.NewGuid();
                }
                else
                {
                    try
                    {
                        this.UpdateGuid = new Guid(strUpdateGuid);
                    }
                    catch (Exception)
                    {
                        this.UpdateGuid = Guid.NewGuid();
                    }
                }
                this.UpdateGuidOriginal = this.UpdateGuid;

                // Owner is set last. Setters called earlier therefore have no tab to mark dirty,
                // which is in addition to the suppression from Loading.
                this.Owner = tab;

                this.Loading = false;

                bRet = true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
                bRet = false;
            }
            finally
            {
                this.Loading = false;
            }

            return bRet;
        }

        /// <summary>
        /// Loads the empty payload from resources.
        /// </summary>
        /// <returns>A string containing XML payload data</returns>
        protected string LoadEmptyPayloadFromResources()
        {
            string strRet = "";

            try
            {
                Assembly assembly;
                // The empty template is read from the embedded resource named
                // "ToolBoxCtrl.Payload.xml". If that resource is missing, the stream is null and
                // the resulting error is reported, leaving the payload "".
                assembly = Assembly.GetExecutingAssembly();
                using (Stream stream = assembly.GetManifestResourceStream("ToolBoxCtrl.Payload.xml"))
                {

                    using (StreamReader rdr = new StreamReader(stream))
                    {
                        strRet = rdr.ReadToEnd();
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
            }

            return strRet;
        }

        /// <summary>
        /// Sets the payload to empty payload.
        /// </summary>
        public void SetToEmptyPayload()
        {
            try
            {
                // The payload field is assigned directly, so loading the template does not mark
                // the item as modified.
                m_strXMLPayload = LoadEmptyPayloadFromResources();
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
            }
        }

        /// <summary>
        /// Saves data about the item back to the xml payload
        /// </summary>
        /// <returns>True if successful, otherwise false.</returns>
        public bool SaveXMLPayload()
        {
            bool bRet = false;


            XmlDocument docXML = null;
            XmlNodeList nodesXWay;
            XmlNamespaceManager nmXML = null;
            XmlNode nodeXML = null;
            XmlNode nodeCPresentationIcon = null;
            // List of ints that define icon tags used in the XML payload
            List<int> listIconTagsUsed = new List<int>();
            try
            {
                docXML = new XmlDocument();

                // An item restored without its payload (lazy load) must fetch it from the database
                // before it can be edited. Failing to do so throws, which ends up in the catch
                // below and returns false.
                if (string.IsNullOrEmpty(m_strXMLPayload))
                {
                    if(!LoadXMLPayloadFromDatabase())
                    {
                        throw (new Exception("There has been a problem loading the internal data for this item."));
                    }
                }

                // The payload is stored without an encoding declaration. AddUTF16Encoding restores
                // one so that XmlDocument can parse it from a .NET string.
                docXML.Load(new StringReader(XMLUtils.AddUTF16Encoding(this.XMLPayload)));

                nmXML = new XmlNamespaceManager(docXML.NameTable);

                nodesXWay = docXML.SelectNodes(@"//JTLOLETransferPkg/_ComplexAttribFolder/PrimaryItems/_ComplexAttribFolder", nmXML);
                // If PrimaryItems is missing, nothing in the payload is rewritten, yet the method
                // still returns true.
                if (nodesXWay.Count >= 1)
                {
                    nodeXML = nodesXWay[0];
                    if (nodeXML != null)
                    {
                        XmlNode nodeData = nodeXML.ChildNodes[0];
                        if (nodeData != null)
                        {
                            XMLUtils.SetAttributeValue(nodeData, DESCDATA_SCRAPBOOK_DISPLAYNAME, m_strName);
                            XMLUtils.SetAttributeValue(nodeData, DESCDATA_DESCRIPTION, m_strDescription);
                            XMLUtils.SetAttributeValue(nodeData, DESCDATA_COMMENT, m_strComments);
                            XMLUtils.SetAttributeValue(nodeData, DESCDATA_ITEM_CATEGORY, m_strCategory);
                            // Both the Category attribute and the QBCategory attribute receive the
                            // same value, so readers that look for either one (see LoadXMLPayload)
                            // see the same category.
                            XMLUtils.SetAttributeValue(nodeData, DESCDATA_ITEMQB_CATEGORY, m_strCategory);
                            // A new icon with no tag gets a random tag in [9000000, 99999999). The
                            // tag links the primary item's PresentationIcon attribute to the
                            // DocTag of the CPresentationIcon node below. Collisions with existing
                            // tags are not checked.
                            if (m_imgIcon != null && m_tagIcon == 0)
                            {
                                Random randomTag = new Random();
                                m_tagIcon = randomTag.Next(9000000, 99999999);
                            }

                            // If no icon then tag must be zero
                            if (m_imgIcon == null)
                                m_tagIcon = 0;

                            XMLUtils.SetAttributeValue(nodeData, DESCDATA_PRESENTATION_ICON, m_tagIcon.ToString());
                        }
                        // Collect a list of all PresentationIcon tags that are used in the item XML (which should be none other than m_tagIcon),
                        // so that we can remove any mitted icons in the DocInfoBlock
                        GetPresentationIconTagsUsed(nodeXML, ref listIconTagsUsed);
                    }

                    // Now get the secondary list and remove any icons that were missed during editing
                    nodesXWay = docXML.SelectNodes(@"//JTLOLETransferPkg/_ComplexAttribFolder/SecondaryItems/_ComplexAttribFolder/CPresentationIcon", nmXML);
                    if (nodesXWay.Count != 0)
                    {
                        // The loop walks backwards so that removing a node does not disturb the
                        // indices of the nodes not yet visited. Nodes whose DocTag is 0 or cannot
                        // be parsed are always kept.
                        for (int i = nodesXWay.Count - 1; i >= 0; i--)
                        {
                            XmlNode node = nodesXWay[i];
                            if (node != null && node.Attributes != null)
                            {
                                XmlAttribute attrIconTAG = node.Attributes[DESCDATA_PRESENTATION_ICON_DOCTAG];
                                if (attrIconTAG != null)
                                {
                                    int nTagVal = 0;
                                    if (int.TryParse(attrIconTAG.Value, out nTagVal))
                                    {
                                        if (nTagVal != 0 && ! listIconTagsUsed.Contains(nTagVal))
                                        {
                                            // DocTag is not zero and not contained in m_tagIcon: the icon entries must be removed
                                            XmlNode parentNode = node.ParentNode;   // As we need to remove the PresentIconImage _ArrayFolder element as well
                                            if (parentNode != null)
                                                parentNode.RemoveChild(node);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (m_tagIcon != 0)
                    {

                        // The tag is an int, so it is placed directly into the XPath predicate
                        // without quoting. Matching by DocTag finds the existing icon node, if
                        // any, to update in place instead of adding a duplicate.
                        nodesXWay = docXML.SelectNodes(@"//JTLOLETransferPkg/_ComplexAttribFolder/SecondaryItems/_ComplexAttribFolder/CPresentationIcon[@DocTag=" + m_tagIcon.ToString() + "]", nmXML);

                        if (nodesXWay.Count == 0)
                        {
                            // Add new icon entry to secondary list
                            nodesXWay = docXML.SelectNodes(@"//JTLOLETransferPkg/_ComplexAttribFolder/SecondaryItems/_ComplexAttribFolder", nmXML);
                            // A new icon node is only created when exactly one SecondaryItems
                            // folder exists. With zero or several folders, nodeCPresentationIcon
                            // stays null and the icon bytes are not written.
                            if (nodesXWay.Count == 1)
                            {
                                nodeCPresentationIcon = nodesXWay[0];
                                if (nodeCPresentationIcon != null)
                                {
                                    nodeCPresentationIcon = CreatePresentationIconNode(docXML, nodeCPresentationIcon, m_tagIcon);
                                }
                            }
                        }
                        else
                        {
                            nodeCPresentationIcon = nodesXWay[0];
                        }

                        if (nodeCPresentationIcon != null)
                        {
                            // Every written icon node needs an ItemGUID, so a GUID is generated
                            // lazily here if none exists yet.
                            if (!m_guidIcon.HasValue)
                            {
                                m_guidIcon = Guid.NewGuid();
                            }
                            SetPresentationIconNodeAttributes(docXML, nodeCPresentationIcon, m_imgIcon, m_strIconName, m_guidIcon.Value);
                        }

                        // search for presentation icon mapping

                        nodesXWay = docXML.SelectNodes(@"//JTLOLETransferPkg/_ComplexAttribFolder/DocInfoBlock /_ComplexAttribFolder/SerialisableClassVersioning/_ComplexAttribFolder/RTCMapping[@MapFrom='CPresentationIcon']", nmXML);

                        // if its not there then add new RTCMapping and set properties

                        if (nodesXWay.Count == 0)
                        {
                            nodeXML = docXML.SelectSingleNode("/JTLOLETransferPkg/_ComplexAttribFolder/DocInfoBlock /_ComplexAttribFolder/SerialisableClassVersioning/_ComplexAttribFolder");
                            if (nodeXML != null)
                            {
                                XmlNode RTCMapping = docXML.CreateElement("RTCMapping");
                                nodeXML.AppendChild(RTCMapping);
                                XMLUtils.SetAttributeValue(RTCMapping, "MapFrom", DESCDATA_PRESENTATION_ICONELEMENT);
                                XMLUtils.SetAttributeValue(RTCMapping, "MapTo", "1");
                            }
                        }
                    }
                    // The serialised text has its encoding declaration removed, the reverse of
                    // AddUTF16Encoding above, so that the stored form stays free of it.
                    string strXML = XMLUtils.GetXMLFromDocument(docXML, false, true);
                    // Remvove any encoding info from the start of XMLPayload
                    m_strXMLPayload = XMLUtils.RemoveEncoding(strXML);
                }

                bRet = true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Recursively gets a list of PresentationIcons tags used in this item
        /// </summary>
        /// <param name="nodeXML">Node to examine</param>
        /// <param name="listIconTags">List of ints to add detected icon tags</param>
        public static void GetPresentationIconTagsUsed(System.Xml.XmlNode nodeXML, ref List<int> listIconTags)
        {
            XmlAttribute attr = null;
            int nTagVal = 0;
            try
            {
                foreach (XmlNode node in nodeXML.ChildNodes)
                {
                    if (node.Attributes != null)
                    {
                        attr = node.Attributes[DESCDATA_PRESENTATION_ICON];
                        // Zero or unparsable values are ignored, because 0 means "no icon". The
                        // recursion covers the whole subtree beneath the start node, not just its
                        // direct children.
                        if (attr != null && int.TryParse(attr.Value, out nTagVal) && nTagVal != 0)
                        {
                            // The same tag may be used more than once - so ignore the duplicates
                            if (!listIconTags.Contains(nTagVal))
                                listIconTags.Add(nTagVal);
                        }
                    }
                    GetPresentationIconTagsUsed(node, ref listIconTags);
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
            }
        }

        /// <summary>
        /// Creates the presentation icon node.
        /// </summary>
        /// <param name="docXML">The doc XML.</param>
        /// <param name="nodeParent">The node parent.</param>
        /// <param name="tagIcon">The tag icon.</param>
        /// <returns>the created XML node</returns>
        public static XmlNode CreatePresentationIconNode(XmlDocument docXML, XmlNode nodeParent, int tagIcon)
        {
            XmlNode nodeCPresentationIcon = null;
            XmlNode nodeSimpleArrayFolder = null;
            XmlNode nodePresentationIconImage = null;

            try
            {
                nodeCPresentationIcon = docXML.CreateElement(ToolBoxItem.DESCDATA_PRESENTATION_ICONELEMENT);
                if (nodeParent != null)
                {
                    nodeParent.AppendChild(nodeCPresentationIcon);
                }
                else
                {
                    // Without a parent, the node becomes a document child. This only works if the
                    // document has no root element yet.
                    docXML.AppendChild(nodeCPresentationIcon);
                }

                XMLUtils.SetAttributeValue(nodeCPresentationIcon, "_DYNCREATE", ToolBoxItem.DESCDATA_PRESENTATION_ICONELEMENT);
                XMLUtils.SetAttributeValue(nodeCPresentationIcon, ToolBoxItem.DESCDATA_PRESENTATION_ICON_DOCTAG, tagIcon.ToString());
                XMLUtils.SetAttributeValue(nodeCPresentationIcon, ToolBoxItem.DESCDATA_STOCKOBJECT, "0");

                nodeSimpleArrayFolder = docXML.CreateElement(ToolBoxItem.DESCDATA_RESERVED_ARRAYFOLDER);
                nodeCPresentationIcon.AppendChild(nodeSimpleArrayFolder);

                nodePresentationIconImage = docXML.CreateElement(ToolBoxItem.DESCDATA_PRESENTATION_ICONIMAGE);
                nodeSimpleArrayFolder.AppendChild(nodePresentationIconImage);

                // The array type attribute is set to "17" and the count starts at 0.
                // SetPresentationIconNodeAttributes fills in the real bytes and count.
                XMLUtils.SetAttributeValue(nodePresentationIconImage, ToolBoxItem.DESCDATA_RESERVED_ARRAYTYPE, "17");
                XMLUtils.SetAttributeValue(nodePresentationIconImage, ToolBoxItem.DESCDATA_RESERVED_ARRAYCOUNT, "0");
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
            }

            return nodeCPresentationIcon;
        }

        /// <summary>
        /// Sets the presentation icon node attributes.
        /// </summary>
        /// <param name="docXML">The doc XML.</param>
        /// <param name="nodeIcon">The node icon.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="strIconName">Name of the icon.</param>
        /// <param name="guidIcon">The icon GUID.</param>
        public static void SetPresentationIconNodeAttributes(XmlDocument docXML, XmlNode nodeIcon, Image icon, string strIconName, Guid guidIcon)
        {
            XmlNode nodePresentationIconImage = null;

            byte[] bytes = null;

            try
            {
                XMLUtils.SetAttributeValue(nodeIcon, ToolBoxItem.DESCDATA_PRESENTATION_ICON_DESC, strIconName);
                XMLUtils.SetAttributeValue(nodeIcon, ToolBoxItem.DESCDATA_PRESENTATION_ICON_IMAGETYPE,
                                                        (ToolBoxItem.GetImageType(icon)).ToString());
                XMLUtils.SetAttributeValue(nodeIcon, ToolBoxItem.DESCDATA_PRESENTATION_ICON_DESCDATA_ITEMGUID,
                                                        "{" + guidIcon.ToString() + "}");

                // This relative path must match the structure built by CreatePresentationIconNode.
                // If the array folder is missing, the name, type and GUID attributes are still
                // written, but no image bytes are.
                nodePresentationIconImage = nodeIcon.SelectSingleNode("_SimpleArrayFolder/PresentationIconImage");
                if (nodePresentationIconImage != null)
                {

                    if (icon != null)
                    {
                        bytes = UtilsImage.ConvertImageToByteArray(icon, null);
                    }
                    else
                    {
                        // A null icon writes an empty array with count 0, which LoadIconFromNode
                        // treats as "no image".
                        bytes = new byte[0];
                    }

                    XMLUtils.SetAttributeValue(nodePresentationIconImage,
                                       DESCDATA_RESERVED_ARRAYCOUNT,
                                       (bytes.Length).ToString());

                    // Old element children are collected first and removed afterwards, because
                    // removing them while enumerating ChildNodes would skip some. Non-element
                    // children such as whitespace are left in place.
                    List<XmlNode> oldElements = new List<XmlNode>();
                    foreach (XmlNode element in nodePresentationIconImage.ChildNodes)
                    {
                        if (element is XmlElement)
                            oldElements.Add(element);
                    }
                    foreach (XmlNode element in oldElements)
                        nodePresentationIconImage.RemoveChild(element);

                    // One _ArrayElement is created per byte, each with its decimal value, so a 10
                    // KB PNG produces 10,240 elements. This is why large symbols bloat the
                    // payload.
                    foreach (byte b in bytes)
                    {
                        XmlNode nodeArrElement = docXML.CreateElement(ToolBoxItem.DESCDATA_RESERVED_ARRAYELEMENT);
                        nodePresentationIconImage.AppendChild(nodeArrElement);

                        XMLUtils.SetAttributeValue(nodeArrElement, DESCDATA_RESERVED_VALUE, b.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
            }
        }

        /// <summary>
        /// Gets the PresentationIcon tag from an item XML payload - used to add an icon to an existing item
        /// </summary>
        /// <param name="nIconTag">Returned int containing the tag if success</param>
        /// <param name="strXML">XML as a string</param>
        /// <returns>True if success, false otherwise</returns>
        public bool GetIconTagFromXMLPayload(ref int nIconTag, string strXML)
        {
            bool bRet = false;
            string strAttr = "";
            int nStart = 0;
            int nEnd = 0;

            nIconTag = -1;


            // The search starts at offset 0 and returns the first PresentationIcon attribute in
            // the text, whichever element it belongs to. The result stays -1 when the attribute is
            // absent or not an int.
            if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_PRESENTATION_ICON, ref strAttr, ref nStart, ref nEnd))
            {
                int nVal = 0;
                if (int.TryParse(strAttr, out nVal))
                {
                    nIconTag = nVal;
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Get the TypeID from an item XML payload - used to add an icon to an existing item
        /// </summary>
        /// <param name="nTypeID">The type ID.</param>
        /// <param name="strXML">The STR XML.</param>
        /// <returns>True if success, false otherwise</returns>
        public bool GetTypeIDFromXMLPayload(ref int nTypeID, string strXML)
        {
            bool bRet = false;
            string strAttr = "";
            int nStart = 0;
            int nEnd = 0;

            nTypeID = 0;


            // The TypeID result stays 0 on failure, unlike the -1 used for the icon tag.
            if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_TYPEID, ref strAttr, ref nStart, ref nEnd))
            {
                int nVal = 0;
                if (int.TryParse(strAttr, out nVal))
                {
                    nTypeID = nVal;
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Gets the hier type constant from element.
        /// </summary>
        /// <param name="strName">The str name of an element from the item XML.</param>
        /// <returns>HierTypeConstants based on element (0 if no match found)</returns>
        protected GUI32.HierTypeConstants GetHierTypeConstantFromElementName(string strName)
        {

            GUI32.HierTypeConstants hierTypeConstantResult = GUI32.HierTypeConstants.kHIERTYPE_INVALID;

            switch (strName)
            {
                case "SystemorGroup":
                    hierTypeConstantResult = GUI32.HierTypeConstants.kHIERTYPE_GROUP;
                    break;
                case "ParallelBlock":
                    hierTypeConstantResult = GUI32.HierTypeConstants.kHIERTYPE_PBLOCK;
                    break;
                case "ParallelBlockUnit":
                    hierTypeConstantResult = GUI32.HierTypeConstants.kHIERTYPE_PUNIT;
                    break;
                case "EquipmentItem":
                    hierTypeConstantResult = GUI32.HierTypeConstants.kHIERTYPE_UELMT;
                    break;
                case "ConditionalElement":
                    hierTypeConstantResult = GUI32.HierTypeConstants.kHIERTYPE_CELMT;
                    break;
                case "ScheduledElement":
                    hierTypeConstantResult = GUI32.HierTypeConstants.kHIERTYPE_SELMT;
                    break;
                case "Unsched.FailureMode":
                    hierTypeConstantResult = GUI32.HierTypeConstants.kHIERTYPE_UFMOD;
                    break;
                case "ScheduledActivity":
                    hierTypeConstantResult = GUI32.HierTypeConstants.kHIERTYPE_SFACT;
                    break;
                case "Black-Box":
                    hierTypeConstantResult = GUI32.HierTypeConstants.kHIERTYPE_BLACKBOX;
                    break;

            }

            return hierTypeConstantResult;
        }

        /// <summary>
        /// Recursively count the component objects in a toolbox item. Allows us to prevent loading of some embedded model contents in the catalog.
        /// </summary>
        /// <param name="bIsRootItem">If true ignore the element - it can not be counted.</param>
        /// <param name="node">The node used to start the search.</param>
        /// <param name="dictContents">dictionary containing the type constants as keys and an int for number of occurances.</param>
        protected void DetermineContentsOfItem(bool bIsRootItem, XmlNode node, ref Dictionary<GUI32.HierTypeConstants, int> dictContents)
        {
            // Ignore the outermost element as only the contents are counted

            if (!bIsRootItem)
            {
                string strElemName = node.Name;

                GUI32.HierTypeConstants hierTypeConstant = this.GetHierTypeConstantFromElementName(strElemName);
                // kHIERTYPE_INVALID is assumed to be 0 here; element names not listed in the
                // switch are not counted.
                if (hierTypeConstant != 0)
                {

                    int nCount;
                    nCount = (dictContents.ContainsKey(hierTypeConstant)) ? dictContents[hierTypeConstant] : 0;

                    dictContents[hierTypeConstant] = nCount + 1;
                }
            }

            foreach (XmlNode childNode in node.ChildNodes)
            {
                this.DetermineContentsOfItem(false, childNode, ref dictContents);

            }
        }

        /// <summary>
        /// Loads the XML payload of the item.
        /// </summary>
        /// <param name="strXML">String containing the XML payload</param>
        /// <param name="bScrapbookImport">If true indicates this is scrapbook import case - allows poorly ordered attribs to be found</param>
        /// <returns>True if successfull, otherwise false.</returns>
        public bool LoadXMLPayload(string strXML, bool bScrapbookImport)
        {

            bool bRet = false;

            XmlDocument docXML = null;
            XmlNamespaceManager nmXML = null;
            XmlNode nodeXML = null;

            // Note this returns a node list, to supported nested cylatroTransferPackage content
            XmlNodeList nodesXWay;

            int nValue = 0;
            int nIconTag = 0;

            // Substring containing the alias target tag that has an invalid icon tag reference
            string strAliasWithInvalidTag = "";

            System.Diagnostics.Debug.WriteLineIf(Utils.DebugOutput, "ToolBoxItem LoadXMLPayload string ");
            try
            {
                this.Loading = true;

                docXML = new XmlDocument();
                docXML.Load(new StringReader(XMLUtils.AddUTF16Encoding(strXML)));

                nmXML = new XmlNamespaceManager(docXML.NameTable);

                nodesXWay = docXML.SelectNodes(@"//JTLOLETransferPkg/_ComplexAttribFolder/PrimaryItems/_ComplexAttribFolder", nmXML);

                //if the xml doc contains recognized data, proceed
                if (nodesXWay.Count >= 1)
                {
                    nodeXML = nodesXWay[0];

                    // root node of this item contains device data

                    if (nodeXML != null)
                    {

                        // Only one top-level child of PrimaryItems is accepted. A drop that
                        // carries several items is rejected with a message instead of silently
                        // keeping the first one.
                        if (nodeXML.ChildNodes.Count > 1)
                        {
                            throw new Exception(
                                "You can only drag a single item on to the Equipment Catalog.");
                        }

                        XmlNode nodeData = nodeXML.ChildNodes[0];
                        if (nodeData != null)
                        {

                            // Any element whose name ends with "Alias" is rejected at the root,
                            // because an alias on its own has no target inside the item.
                            if (nodeData.Name.EndsWith("Alias"))
                            {
                                throw new Exception(
                                "You cannot drag an Alias item on to the Equipment Catalog.");

                            }
                            // Name and description
                            XMLUtils.GetAttributeValue(nodeData, DESCDATA_DESCRIPTION, ref m_strDescription, "");

                            // Get all target tags of alias elements contained in this item - they carry icon tags to icons in DockInfoBlock's PresentIcons _ArrayFolder
                            XmlNodeList listAliasProps = nodeData.SelectNodes(String.Format("//*[@{0}]", DESCDATA_ALIASTARGETTAG));
                            if (listAliasProps.Count > 0)
                            {
                                foreach (XmlNode xmlNode in listAliasProps)
                                {
                                    XMLUtils.GetAttributeValue(xmlNode, DESCDATA_ALIASTARGETTAG, ref nIconTag, 0);
                                    // The DocTag search also uses "//", so it runs against the
                                    // entire document.
                                    if (nodeData.SelectSingleNode(String.Format("//*[@{0}={1}]", DESCDATA_PRESENTATION_ICON_DOCTAG, nIconTag.ToString())) == null)
                                    {
                                        // Not allowed - the item referenced by the alias is not in the dragged item
                                        XMLUtils.GetAttributeValue(xmlNode, DESCDATA_DESCRIPTION, ref strAliasWithInvalidTag, "");
                                        // The exception is caught by the method's own catch, which
                                        // shows the message and returns false. The member fields
                                        // read before this point, such as Description, have
                                        // already been overwritten.
                                        throw new Exception(string.Format("You cannot drag this item on to the Equipment Catalogue as it contains an external alias '{0}'.  External aliases are not allowed.", strAliasWithInvalidTag));
                                    }
                                }
                            }

                            // The display name falls back to the description when
                            // ScrapbookDisplayName is absent. For that to work, the description
                            // has to be read first.
                            XMLUtils.GetAttributeValue(nodeData, DESCDATA_SCRAPBOOK_DISPLAYNAME, ref m_strName, m_strDescription);

                            // Try first for 5x style category and then 6x - this is so we can synchronize Scrapbook with the ToolBox and still allow Scrapbook drag/drop in Catalog
                            // if Scrapbook has any effectively uncategorized entries)
                            if (!XMLUtils.GetAttributeValue(nodeData, DESCDATA_ITEM_CATEGORY, ref m_strCategory, "") ||
                                (bScrapbookImport && string.IsNullOrEmpty(m_strCategory)))
                            {
                                XMLUtils.GetAttributeValue(nodeData, DESCDATA_ITEMQB_CATEGORY, ref m_strCategory, "");
                            }
                            XMLUtils.GetAttributeValue(nodeData, DESCDATA_DISPLAYPRODUCTTYPE, ref m_nProductType, -1);
                            // A missing PresentationIcon attribute leaves the tag at 0, which the
                            // icon lookup below treats as "no symbol".
                            XMLUtils.GetAttributeValue(nodeData, DESCDATA_PRESENTATION_ICON, ref m_tagIcon, 0);
                            XMLUtils.GetAttributeValue(nodeData, DESCDATA_TYPEID, ref m_nTypeID, 0);

                            // Check Parallel Blocks for individual Units
                            if ((int)GUI32.HierTypeConstants.kHIERTYPE_PUNIT == m_nTypeID)
                            {
                                throw new Exception("The Equipment Catalogue does not accept individual units.\n\nSelect a Parallel Block instead.");
                            }

                            // Type specific additional info
                            this.Additional = new AdditionalInfo("");
                            if ((int)GUI32.HierTypeConstants.kHIERTYPE_BULKTRANSPORT == m_nTypeID)
                            {
                                XMLUtils.GetAttributeValue(nodeData, DESCDATA_BULKTRANSPORT_MODE, ref nValue, 0);
                                this.Additional.SubTypeID = nValue;
                            }
                            else if ((int)GUI32.HierTypeConstants.kHIERTYPE_SUBNET == m_nTypeID)
                            {
                                nValue = (int)GUI32.SubnetTypeConstants.kMATERIALPROCESSING;
                                // "//Buffer" searches the whole document, not just nodeData. Any
                                // Buffer element anywhere marks the subnet as storage (1);
                                // otherwise it is treated as material processing (0).
                                // GetDefaultIcon later picks a symbol from this value.
                                if (nodeData.SelectNodes("//Buffer", nmXML).Count > 0)
                                {
                                    nValue = (int)GUI32.SubnetTypeConstants.kSTORAGEBUFFER;     // Storage. Default nValue = 0 = Material Processing
                                }
                                this.Additional.SubTypeID = nValue;
                            }

                            XMLUtils.GetAttributeValue(nodeData, DESCDATA_COMMENT, ref m_strComments, "");

                            // In the beginning code did not check the content of the key elements.  The content may be empty.
                            // Following code tests for this and fixes empty elements
                            if (string.IsNullOrEmpty(this.m_strDescription) &&
                                string.IsNullOrEmpty(this.m_strName) &&
                                this.m_nTypeID != (int)GUI32.HierTypeConstants.kHIERTYPE_INVALID)
                            {
                                switch (m_nTypeID)
                                {
                                    case (int)GUI32.HierTypeConstants.kHIERTYPE_BRANCH:
                                        m_strName = "Branch";
                                        break;
                                    case (int)GUI32.HierTypeConstants.kHIERTYPE_BUFFER:
                                        m_strName = ToolBoxItem.DESCDATA_BUFFER;
                                        break;
                                    case (int)GUI32.HierTypeConstants.kHIERTYPE_GROUP:
                                        m_strName = "System";
                                        break;
                                    case (int)GUI32.HierTypeConstants.kHIERTYPE_PBLOCK:
                                        m_strName = "Parallel Block";
                                        break;
                                    case (int)GUI32.HierTypeConstants.kHIERTYPE_PUNIT:
                                        m_strName = "Parallel Block Unit";
                                        break;
                                    case (int)GUI32.HierTypeConstants.kHIERTYPE_UELMT:
                                        m_strName = "Equipment Item";
                                        break;
                                    case (int)GUI32.HierTypeConstants.kHIERTYPE_CELMT:
                                        m_strName = "Conditional Element";
                                        break;
                                    case (int)GUI32.HierTypeConstants.kHIERTYPE_SELMT:
                                        m_strName = "Scheduled Element";
                                        break;
                                    case (int)GUI32.HierTypeConstants.kHIERTYPE_UFMOD:
                                        m_strName = "Unscheduled Failure Mode";
                                        break;
                                    case (int)GUI32.HierTypeConstants.kHIERTYPE_SFACT:
                                        m_strName = "Scheduled Activity";
                                        break;
                                }

                                m_strDescription = m_strName;
                            }
                        }
                    }

                    // The icon is cleared before the lookup so that an item whose tag has no
                    // matching CPresentationIcon node ends up with no icon, not the icon of a
                    // previously loaded item. A tag of -1 skips the lookup entirely. A tag of 0,
                    // the default when the attribute is missing, still runs the query and normally
                    // finds nothing.
                    this.m_imgIcon = null;
                    if (-1 != m_tagIcon)
                    {
                        nodesXWay = docXML.SelectNodes(@"//JTLOLETransferPkg/_ComplexAttribFolder/SecondaryItems/_ComplexAttribFolder/CPresentationIcon[@DocTag=" + this.m_tagIcon.ToString() + "]", nmXML);
                        if (nodesXWay.Count >= 1)
                        {
                            nodeXML = nodesXWay[0];
                            if (nodeXML != null)
                            {
                                Image imgIcon = null;
                                string strGuid = "";

                                LoadIconFromNode(nmXML, nodeXML, ref m_strIconName, ref strGuid, ref imgIcon);

                                if (string.IsNullOrEmpty(strGuid))
                                {
                                    m_guidIcon = Guid.NewGuid();
                                }
                                else
                                {
                                    // This throws a FormatException if ItemGUID is present but
                                    // malformed. The outer catch then reports the error, and the
                                    // whole load returns false.
                                    m_guidIcon = new Guid(strGuid);
                                }

                                // This goes through the Icon property, so SetIcon runs. Because
                                // Loading is true, both the modified flag and the oversized-icon
                                // rescale prompt are skipped during load.
                                this.Icon = imgIcon;
                            }
                        }
                    }

                    // Must set these first - so that XMLPayload set as last value and SaveXMLPayload not triggered inappropriately
                    // Ensure it saves the xml payload in loading case
                    XMLPayload = strXML;

                    m_guidID = Guid.NewGuid();
                    // When the dropped item carried no usable symbol, the document's default icon
                    // is applied. The explicit SaveXMLPayload then writes a PresentationIcon tag
                    // and icon node for that default into the stored payload, because Loading
                    // suppresses the save that SetModifiedFlag would otherwise do.
                    if (m_imgIcon == null && ToolBox.ToolBoxControl.Document.DefaultIcon != null)
                    {
                        Icon = ToolBox.ToolBoxControl.Document.DefaultIcon;
                        SaveXMLPayload();   // set payload to have PresentationIcon ID of new default
                    }

                    // Loading may already be true here because the default icon path above calls
                    // SaveXMLPayload, so resetting it in both the try and the finally means the
                    // flag is cleared whether the load succeeds or throws.
                    bRet = true;
                }

                this.Loading = false;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
                bRet = false;
                System.Diagnostics.Trace.WriteLine("Loading - " + m_strXMLPayload);
            }
            finally
            {
                this.Loading = false;
            }

            return bRet;
        }

        /// <summary>
        /// Loads the icon from node.
        /// </summary>
        /// <param name="nmXML">The namespace object.</param>
        /// <param name="nodeXML">The node XML.</param>
        /// <param name="strIconName">Icon name output.</param>
        /// <param name="strGuid">Guid output.</param>
        /// <param name="icon">Icon output.</param>
        /// <returns>True if successfull, false otherwise.</returns>
        public static bool LoadIconFromNode(XmlNamespaceManager nmXML, XmlNode nodeXML, ref string strIconName, ref string strGuid, ref Image icon)
        {
            bool bRet = false;
            XmlNode nodeCTBPresentationIcon = null;
            XmlNodeList nodesXWay;
            int nCount = 0;
            int nValue = 0;

            try
            {

                // Missing attributes leave the name and GUID as "". The caller treats an empty
                // GUID as "generate a new one".
                XMLUtils.GetAttributeValue(nodeXML, DESCDATA_PRESENTATION_ICON_DESC, ref strIconName, "");
                XMLUtils.GetAttributeValue(nodeXML, DESCDATA_PRESENTATION_ICON_DESCDATA_ITEMGUID, ref strGuid, "");

                // ToolBox for 6x featured "_SimpleArrayFolder" to hold icon data, previously immediately under parent node

                nodeCTBPresentationIcon = nodeXML.SelectSingleNode("_SimpleArrayFolder/PresentationIconImage");
                if (nodeCTBPresentationIcon != null)
                {
                    XMLUtils.GetAttributeValue(nodeCTBPresentationIcon, ToolBoxItem.DESCDATA_RESERVED_ARRAYCOUNT, ref nCount, 0);
                    nodesXWay = nodeCTBPresentationIcon.SelectNodes(ToolBoxItem.DESCDATA_RESERVED_ARRAYELEMENT, nmXML);
                    // Bytes are only decoded when the declared count matches the number of
                    // elements, so a truncated array yields no icon rather than a corrupt image.
                    // Values above 255 wrap when cast to byte.
                    if (nCount > 0 && nodesXWay.Count == nCount)
                    {
                        List<byte> listBytes = new List<byte>();
                        foreach (XmlNode n in nodesXWay)
                        {
                            XMLUtils.GetAttributeValue(n, ToolBoxItem.DESCDATA_RESERVED_VALUE, ref nValue, 0);
                            listBytes.Add((byte)nValue);

                        }

                        byte[] bytes = listBytes.ToArray();

                        icon = UtilsImage.ConvertByteArrayToImage(bytes);
                        bRet = true;

                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Versions prior to 2.2 stored all properties as straight (uncompressed) data in the Payload,
        /// and so the following code was used to identify and collect key properties such as 
        /// name, description, and symbol, so that these could be displayed with the symbols.
        /// 
        /// Beginning in version 2.2, the whole XML description is uncompressed so that properties are
        /// stored and retrieved using an XML library, however all key properties are still stored in 
        /// the Payload field as allows older tabs to be used and modified by 2.2 and later Scrapbook tabs.
        /// </summary>
        /// <param name="strXML">The STR XML.</param>
        /// <returns>True if successfull, otherwise false.</returns>
        private bool LoadXMLPayloadDirect(string strXML)
        {
            bool bRet = false;
            int nStart = 0;
            int nEnd = -1;
            int nFoundPos = -1;
            string strAttr = "";
            try
            {
                // This is a plain text scan, not an XML parse. Each later search starts at nStart,
                // which is moved forward past the sections already read so that attributes with
                // the same name elsewhere are not picked up.
                int nFirstPos = strXML.IndexOf(DESCDATA_OLETRANSFERPACKAGE);
                if (-1 != nFirstPos)
                {
                    nStart = nFirstPos;

                    Utils.GetAttribute(strXML, nStart, -1, DESCDATA_OLETRANSFERPACKAGE_DATETIME, ref strAttr, ref nFoundPos, ref nEnd);

                    int nPos = strXML.IndexOf(DESCDATA_DOCINFOBLOCK, nStart);
                    if (-1 != nPos)
                    {
                        nStart = nPos;
                        int nMaxInfoEnd = 0;

                        if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_DOCINFOBLOCK_MRUAPPNAME, ref strAttr, ref nFoundPos, ref nEnd))
                        {
                            nMaxInfoEnd = Math.Max(nMaxInfoEnd, nEnd);
                        }
                        if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_DOCINFOBLOCK_MRUAPPVERSION, ref strAttr, ref nFoundPos, ref nEnd))
                        {
                            nMaxInfoEnd = Math.Max(nMaxInfoEnd, nEnd);
                        }

                        // Primary items are searched for only after the DocInfoBlock attributes,
                        // so that same-named attributes in that block are skipped.
                        nStart = Math.Max(nMaxInfoEnd, nStart);
                    }


                    int nOTPPrimaryListPos = strXML.IndexOf(DESCDATA_OTPPRIMARYLIST, nStart);
                    if (-1 != nOTPPrimaryListPos)
                    {
                        // search only from this point from now on
                        nStart = nOTPPrimaryListPos;

                        // first up try and get the description. This is a mandatory attribute
                        int nMaxDataEnd = 0;
                        if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_DESCRIPTION, ref strAttr, ref nFoundPos, ref nEnd))
                        {
                            this.m_strDescription = strAttr;
                            XMLUtils.ConvertXMLControlCharacters(ref this.m_strDescription);

                            nMaxDataEnd = Math.Max(nMaxDataEnd, nEnd);
                        }

                        // next get the display name
                        if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_SCRAPBOOK_DISPLAYNAME, ref strAttr, ref nFoundPos, ref nEnd))
                        {
                            this.m_strName = strAttr;
                            XMLUtils.ConvertXMLControlCharacters(ref this.m_strName);
                            nMaxDataEnd = Math.Max(nMaxDataEnd, nEnd);
                        }
                        else
                        {
                            // no name go with the description
                            this.m_strName = "";
                        }

                        if (String.IsNullOrEmpty(this.m_strName))
                        {
                            this.m_strName = this.m_strDescription;
                        }

                        // type name
                        if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_TYPENAME, ref strAttr, ref nFoundPos, ref nEnd))
                        {
                            nMaxDataEnd = Math.Max(nMaxDataEnd, nEnd);
                        }

                        // type ID
                        if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_TYPEID, ref strAttr, ref nFoundPos, ref nEnd))
                        {
                            int nVal = 0;
                            if (int.TryParse(strAttr, out nVal))
                            {
                                this.m_nTypeID = nVal;
                            }
                            else
                            {
                                this.m_nTypeID = 0;
                            }
                            nMaxDataEnd = Math.Max(nMaxDataEnd, nEnd);
                        }

                        // icon id
                        if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_BRANCH_ICONID, ref strAttr, ref nFoundPos, ref nEnd))
                        {
                            nMaxDataEnd = Math.Max(nMaxDataEnd, nEnd);
                        }

                        // item category
                        if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_ITEM_CATEGORY, ref strAttr, ref nFoundPos, ref nEnd))
                        {
                            this.m_strCategory = strAttr;
                            nMaxDataEnd = Math.Max(nMaxDataEnd, nEnd);
                        }
                        else if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_ITEMQB_CATEGORY, ref strAttr, ref nFoundPos, ref nEnd))
                        {
                            this.m_strCategory = strAttr;
                            nMaxDataEnd = Math.Max(nMaxDataEnd, nEnd);
                        }
                        else
                        {
                            // Items with neither category attribute are filed as "Unclassified".
                            this.m_strCategory = "Unclassified";
                        }

                        // related product type - we now use product type to replace this value
                        if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_PBLOCK_PRODUCTTYPE, ref strAttr, ref nFoundPos, ref nEnd))
                        {
                            nMaxDataEnd = Math.Max(nMaxDataEnd, nEnd);
                        }

                        // product type
                        if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_DISPLAYPRODUCTTYPE, ref strAttr, ref nFoundPos, ref nEnd))
                        {
                            int nVal = 0;
                            if (int.TryParse(strAttr, out nVal))
                            {
                                this.m_nProductType = nVal;
                            }
                            else
                            {
                                this.m_nProductType = 0;
                            }
                            nMaxDataEnd = Math.Max(nMaxDataEnd, nEnd);
                        }

                        // get presentation icon ... symbols
                        if (Utils.GetAttribute(strXML, nStart, -1, DESCDATA_PRESENTATION_ICON, ref strAttr, ref nFoundPos, ref nEnd))
                        {
                            int nVal = 0;
                            if (int.TryParse(strAttr, out nVal))
                            {
                                if (0 != nVal)
                                {
                                    nStart = nEnd;
                                    int nOTPSecondaryListPos = strXML.IndexOf(DESCDATA_OTPSECONDARYLIST, nStart);
                                    if (-1 != nOTPSecondaryListPos)
                                    {
                                        nStart = nOTPSecondaryListPos;
                                        int nPresentationIconPos = 0;
                                        // Each PresentationIcon occurrence after SecondaryItems is
                                        // tried in turn. The loop stops at the first DocTag equal
                                        // to the primary item's tag, or when no array count
                                        // follows.
                                        while ((nPresentationIconPos = strXML.IndexOf(DESCDATA_PRESENTATION_ICON, nStart)) != -1)
                                        {
                                            // we need to increment the start point for the next search
                                            nStart = nPresentationIconPos + 1;
                                            // all that work just to get a position to start searching from

                                            if (Utils.GetAttribute(strXML, nStart, -1,
                                                DESCDATA_PRESENTATION_ICON_DOCTAG, ref strAttr, ref nFoundPos, ref nEnd))
                                            {
                                                nStart = nEnd;

                                                int nIconVal = 0;

                                                if (int.TryParse(strAttr, out nIconVal))
                                                {
                                                    if ((0 != nIconVal) && (nIconVal == nVal))
                                                    {
                                                        int nSize = 0;
                                                        if (!Utils.GetAttribute(strXML, nStart, -1,
                                                                        DESCDATA_RESERVED_ARRAYCOUNT, ref strAttr, ref nFoundPos, ref nEnd))
                                                        {
                                                            // if the size attribute is not foudn ... then there is not much we can do
                                                            break;
                                                        }

                                                        // we have the size
                                                        // so the rest is easy, take out the char digits, cast them to bytes and pump them into an channel,
                                                        // work out the size by comparing it to the size attribute.
                                                        if (!int.TryParse(strAttr, out nSize))
                                                        {
                                                            nSize = 0;
                                                        }

                                                        List<byte> listBytes = new List<byte>();

                                                        int nBodyStart = strXML.IndexOf(DESCDATA_RESERVED_ARRAYCOUNT, nStart);
                                                        // The "+ 2" skips the `="` that follows the
                                                        // attribute name, so the remainder starts at the
                                                        // count value. The byte values are then read from
                                                        // successive `_Value="..."` attributes.
                                                        string strRemainder = strXML.Substring(nBodyStart + DESCDATA_RESERVED_ARRAYCOUNT.Length + 2);
                                                        string strSearch = DESCDATA_RESERVED_VALUE + "=\"";
                                                        // Up to nSize bytes are read. If fewer `_Value`
                                                        // attributes exist, the image simply has fewer
                                                        // bytes. Convert.ToByte throws on values outside
                                                        // 0..255, which lands in the outer catch.
                                                        for (int nPixel = 0; nPixel < nSize; nPixel++)
                                                        {
                                                            // search for next byte
                                                            nBodyStart = strRemainder.IndexOf(strSearch);

                                                            if (-1 != nBodyStart)
                                                            {
                                                                // what a bodge, but to remove this attribute just eliminates it safely
                                                                strRemainder = strRemainder.Substring(nBodyStart + strSearch.Length);

                                                                int nByteEnd = strRemainder.IndexOf("\"");
                                                                if (-1 != nByteEnd)
                                                                {
                                                                    strAttr = strRemainder.Substring(0, nByteEnd);
                                                                    strRemainder = strRemainder.Substring(nByteEnd);
                                                                    byte b = System.Convert.ToByte(strAttr);
                                                                    listBytes.Add(b);
                                                                }
                                                            }
                                                        }

                                                        byte[] bytes = listBytes.ToArray();
                                                        this.m_imgIcon = UtilsImage.ConvertByteArrayToImage(bytes);
                                                       break;
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }

                        }

                        // The raw text is stored directly in the field, bypassing SetXMLPayload,
                        // so no modified flag or re-save happens.
                        this.m_strXMLPayload = strXML;

                        this.m_guidID = Guid.NewGuid();

                        bRet = true;
                    }
                }

            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
                bRet = false;
            }

            return bRet;

        }

        /// <summary>
        /// Creates the drag cursor for the given drag/drop effect.
        /// </summary>
        /// <param name="effects">The effects.</param>
        /// <returns>A Windows.Forms.Cursor object</returns>
        public Cursor CreateCursor(DragDropEffects effects)
        {
            Cursor cursor = null;
            Bitmap bmMask = null;

            try
            {
                // Cursors are cached per item and reused until SetModifiedFlag or Dispose clears
                // them.
                if ((DragDropEffects.Copy == effects) && (null != m_cursorCopy))
                {
                    cursor = m_cursorCopy;
                    return cursor;
                }
                if ((DragDropEffects.Move == effects) && (null != m_cursorMove))
                {
                    cursor = m_cursorMove;
                    return cursor;
                }

                // Both cursors are built together from the embedded cursor resources.
                if (null == m_cursorCopy)
                {
                    using (MemoryStream ms = new MemoryStream(Resources.CopyCursor))
                        m_cursorCopy = new Cursor(ms);
                }
                if (null == m_cursorMove)
                {
                    using (MemoryStream ms = new MemoryStream(Resources.MoveCursor))
                        m_cursorMove = new Cursor(ms);
                }

                if (DragDropEffects.Copy == effects)
                    cursor = m_cursorCopy;
                else if (DragDropEffects.Move == effects)
                    cursor = m_cursorMove;
            }
            finally
            {
                if (bmMask != null) bmMask.Dispose();
            }

            return cursor;
        }

        /// <summary>
        /// Scales the current icon
        /// </summary>
        public void ScaleIcon()
        {
            try
            {
                // The Icon setter inside this dialog path runs while the reentrancy flag set by
                // SetIcon is still active, so a rescaled image is not checked again.
                using (FrmScaleImage dlg = new FrmScaleImage(this.Icon))
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    Icon = dlg.NewImage;
                    // A rescaled image gets a new tag and GUID, so the payload writes a fresh icon
                    // node. SaveXMLPayload then removes the old node because no primary item
                    // references its tag any more.
                    IconTag = new Random().Next(9000000, 99999999);
                    IconGuid = Guid.NewGuid();
                    SetModifiedFlag();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
            }
        }

        /// <summary>
        /// Ensures that icons larger than (allowed by ToolBox) bitmaps are not stored - they slow down everything after 
        /// a certain limit (that it is unclear how to calculate), such as opening specifying/calculation life cycles, etc.
        /// </summary>
        public void AttemptScaleIcon()
        {
            try
            {
                // limit bitmaps to MAXSCALEWARNING_X x MAXSCALEWARNING_Y - before ask user if want to re-scale icon
                // Metafile aren't limited - but should also be < MAXSCALEWARNING_X x MAXSCALEWARNING_Y
                if (Icon != null && !(Icon is Metafile))
                {
                    if (Icon.Width > ToolBox.ToolBoxControl.Document.MaxScaleWarning.Width || Icon.Height > ToolBox.ToolBoxControl.Document.MaxScaleWarning.Height)
                    {
                        ScaleIcon();
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                System.Windows.Forms.MessageBox.Show(e.Message, ToolBox.ProductName);
            }
        }

        /// <summary>
        /// Gets the default icon.
        /// </summary>
        /// <returns>The default icon for this item.</returns>
        public Image GetDefaultIcon()
        {
            // ToolBox.DefaultIcon is the fallback for every type that is not handled below, and
            // for unknown bulk transport modes.
            Image img = ToolBox.DefaultIcon;

            int nSubTypeID = 0;
            // Additional may be null before a load has run. In that case the sub-type is treated
            // as 0.
            if (this.Additional != null)
            {
                nSubTypeID = this.Additional.SubTypeID;
            }
            if ((int)(GUI32.HierTypeConstants.kHIERTYPE_SUBNET) == m_nTypeID)
            {
                // Default based on Subnet type: storage or material processing
                if ((int)GUI32.SubnetTypeConstants.kSTORAGEBUFFER == nSubTypeID)
                {
                    img = ToolBox.DefaultIconSubnetStorage;
                }
                else
                {
                    img = ToolBox.DefaultIconSubnetProcess;
                }
            }
            else if ((int)(GUI32.HierTypeConstants.kHIERTYPE_BULKTRANSPORT) == m_nTypeID)
            {
                // Default based on bulk transport subtype
                switch ((GUI32.BulkTransportMode)nSubTypeID)
                {
                    case GUI32.BulkTransportMode.eRailCar:
                        img = ToolBox.DefaultIconTransportRailCar;
                        break;
                    case GUI32.BulkTransportMode.eBarge:
                        img = ToolBox.DefaultIconTransportBarge;
                        break;
                    case GUI32.BulkTransportMode.eShip:
                        img = ToolBox.DefaultIconTransportShip;
                        break;
                    case GUI32.BulkTransportMode.eRoadTanker:
                        img = ToolBox.DefaultIconTransportRoadCar;
                        break;
                    // Miscellaneous transport modes share the subnet process symbol.
                    case GUI32.BulkTransportMode.eMisc:
                        img = ToolBox.DefaultIconSubnetProcess;
                        break;
                    default:
                        break;
                }

            }
            else if ((int)(GUI32.HierTypeConstants.kHIERTYPE_SVGTNK) == m_nTypeID)
            {
                img = ToolBox.DefaultIconShadowTank;

            }
            else if ((int)(GUI32.HierTypeConstants.kHIERTYPE_BERTH) == m_nTypeID)
            {
                img = ToolBox.DefaultIconBerth;
            }
            return img;
        }
    }
}

namespace ParallelBlockGrid.Model
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Windows.Forms;
    using System.Diagnostics;

    /// <summary>
    /// Base object for MaintenanceProfile. Most notably, this
    /// base object serializes as one XML node so that the data can be easily
    /// placed in relational database storage.
    /// </summary>
    public class TaggedObject : BusinessEntity      // CObject
    {
        protected int m_tag;
        [Browsable(false)]
        public int Tag
        {
            get
            {
                return this.m_tag;
            }
            set
            {
                // Setters raise change notification only when the value really changes.
                if (value != this.Tag)
                {
                    this.m_tag = value;
                    this.OnNotifyPropertyChanged("Tag");
                }
            }
        }
        protected string m_strDyncreate = "";
        [Browsable(false)]
        public string Dyncreate
        {
            get
            {
                return this.m_strDyncreate;
            }
            set
            {
                if (value != this.Dyncreate)
                {
                    this.m_strDyncreate = value;
                    this.OnNotifyPropertyChanged("Dyncreate");
                }
            }
        }

        protected string m_strStockObject = "";
        [Browsable(false)]
        public string StockObject
        {
            get
            {
                return this.m_strStockObject;
            }
            set
            {
                if (value != this.StockObject)
                {
                    this.m_strStockObject = value;
                    this.OnNotifyPropertyChanged("StockObject");
                }
            }
        }
        /// <summary>
        /// We'll allow nulls for this property since it is a
        /// late-comer to the party.
        /// </summary>
        protected string m_strItemGuid = "";
        /// <summary>
        /// Hidden from property grids like the other bookkeeping fields.
        /// </summary>
        [Browsable(false)]
        public string ItemGuid
        {
            get
            {
                return this.m_strItemGuid;
            }
            set
            {
                if (value != this.ItemGuid)
                {
                    this.m_strItemGuid = value;
                    this.OnNotifyPropertyChanged("ItemGuid");
                }
            }
        }

        // Constructor

        public TaggedObject()
        {
            // Every new object gets a unique GUID, which stays until LoadFromXML replaces it.
            this.m_strItemGuid = Guid.NewGuid().ToString();
            this.m_strStockObject = "0";
        }

        // Serialization

        /// <summary>
        /// Load the members of this object from an XML node. 
        /// </summary>
        /// <param name="node">the XML node this object will use as its data
        /// source when initializing member variables</param>
        public virtual void LoadFromXML(XmlNode node)
        {
            try
            {
                // Missing attributes fall back to the defaults given here, so an old node without
                // ItemGUID loads with an empty GUID instead of the constructor's value.
                XMLUtils.GetAttributeValue(node, TaggedObject.DESCDATA_TAGGEDOBJECT_DYNCREATE, ref m_strDyncreate, "");
                // Assigns the fields directly, so loading raises no property change notifications.
                XMLUtils.GetAttributeValue(node, TaggedObject.DESCDATA_TAGGEDOBJECT_DOCTAG, ref m_tag, 0);
                XMLUtils.GetAttributeValue(node, TaggedObject.DESCDATA_TAGGEDOBJECT_ISSTOCKOBJECT, ref m_strStockObject, "");
                XMLUtils.GetAttributeValue(node, TaggedObject.DESCDATA_TAGGEDOBJECT_ITEMGUID, ref m_strItemGuid, "");
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// <para>Save all members of this object to an XmlNode --  
        /// <para> converting them to text in the XmlNode
        /// attributes of this node. In our case with MaintenanceProfile
        /// serialization, we store the attributes of the MaintenanceProfile</para>
        /// following the standard directives.</para>
        /// </summary>
        /// <param name="node">the XmlNode to save this to</param>
        public virtual void SaveToXML(ref XmlNode node)
        {
            try
            {
                // Attribute names are the DESCDATA_TAGGEDOBJECT constants below; renaming them
                // breaks reading previously saved XML.
                XMLUtils.SetAttributeValue(node, TaggedObject.DESCDATA_TAGGEDOBJECT_DYNCREATE, m_strDyncreate);
                XMLUtils.SetAttributeValue(node, TaggedObject.DESCDATA_TAGGEDOBJECT_DOCTAG, m_tag);
                XMLUtils.SetAttributeValue(node, TaggedObject.DESCDATA_TAGGEDOBJECT_ISSTOCKOBJECT, m_strStockObject );
                XMLUtils.SetAttributeValue(node, TaggedObject.DESCDATA_TAGGEDOBJECT_ITEMGUID, m_strItemGuid);
            }
            catch (Exception e)
            {
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, ParallelBlockGridCtrl.ProductName);
            }
        }

        public const string DESCDATA_TAGGEDOBJECT_DYNCREATE = "_DYNCREATE";
        public const string DESCDATA_TAGGEDOBJECT_DOCTAG = "DocTag";
        public const string DESCDATA_TAGGEDOBJECT_ISSTOCKOBJECT = "IsStockObject";
        public const string DESCDATA_TAGGEDOBJECT_ITEMGUID = "ItemGUID";
    }
}

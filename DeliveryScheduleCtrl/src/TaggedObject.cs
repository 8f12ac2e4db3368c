// Adapted from ParallelBlockGrid/src/Model/TaggedObject.cs: 002 needs it in its own namespace, on its
// own BusinessEntity, with the members 002 uses.
namespace DeliveryScheduleCtrl
{
    using System;
    using System.ComponentModel;
    using System.Xml;
    using System.Windows.Forms;
    using System.Diagnostics;

    /// <summary>
    /// Base object for the items of the host document. Most notably, this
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
                    this.OnPropertyChanged("Tag");
                }
            }
        }
        protected string m_strDyncreate = "";
        protected string m_strStockObject = "";
        protected string m_strItemGuid = "";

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
                MessageBox.Show(e.Message, DeliveryScheduleCtrl.ProductName);
            }
        }

        /// <summary>
        /// Save all members of this object to an XmlNode, converting them to text in the
        /// XmlNode attributes of this node.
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
                MessageBox.Show(e.Message, DeliveryScheduleCtrl.ProductName);
            }
        }

        public const string DESCDATA_TAGGEDOBJECT_DYNCREATE = "_DYNCREATE";
        public const string DESCDATA_TAGGEDOBJECT_DOCTAG = "DocTag";
        public const string DESCDATA_TAGGEDOBJECT_ISSTOCKOBJECT = "IsStockObject";
        public const string DESCDATA_TAGGEDOBJECT_ITEMGUID = "ItemGUID";
    }
}

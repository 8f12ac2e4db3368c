/*
 * Stores the description, comment, type, last display geometry and a few integer flags of an
 * object in the hierarchy, and moves them to and from XML attributes. Each public setter compares
 * the new value with the current one and calls OnPropertyChanged only when it differs. LoadFromXML
 * and SaveToXML call the base class first and then read or write one attribute per field, using
 * the DESCDATA constants as attribute names. Loading writes straight into the fields through ref
 * parameters, so it raises no change notifications. In both methods any exception is traced, shown
 * in a message box and not rethrown.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace DeliveryScheduleCtrl
{
    /// <summary>
    /// Extends TaggedObject, whose XML handling runs before this class's own attributes in both
    /// load and save.
    /// </summary>
    public class HierObject : TaggedObject
    {
        // Constants used to serialize from XML files.
        public const string DESCDATA_HIEROBJECT_DESCRIPTION = "Description";
        /// <summary>
        /// These strings are the XML attribute names used by both LoadFromXML and SaveToXML.
        /// Renaming one means files written under the old name no longer supply that attribute
        /// under the new one.
        /// </summary>
        public const string DESCDATA_HIEROBJECT_COMMENT = "Comment";
        public const string DESCDATA_HIEROBJECT_TYPEID = "TypeID";
        public const string DESCDATA_HIEROBJECT_TYPENAME = "TypeName";
        public const string DESCDATA_HIEROBJECT_POSLEFT = "PosLeft";
        public const string DESCDATA_HIEROBJECT_POSTOP = "PosTop";
        public const string DESCDATA_HIEROBJECT_POSWIDTH = "PosWidth";
        public const string DESCDATA_HIEROBJECT_POSHEIGHT = "PosHeight";
        public const string DESCDATA_HIEROBJECT_RELATEDPRODUCT = "HierObjRelatedProduct";
        public const string DESCDATA_HIEROBJECT_PRODUCTTYPE = "DisplayProductType";
        /// <summary>
        /// The attribute name for Suspended has a leading underscore and does not match the
        /// property name.
        /// </summary>
        public const string DESCDATA_HIEROBJECT_SUSPENDED = "_SUSPENDED";
        public const string DESCDATA_HIEROBJECT_PRESENTATIONICON= "PresentationIcon";

        #region Members
        // HierObjectDisplayParams.
        protected string m_strDescription = "";
        protected string m_strComment = "";
        /// <summary>
        /// The type stays kHIERTYPE_INVALID (0) until it is set or loaded, so a newly constructed
        /// object has no valid type.
        /// </summary>
        protected GUI32.HierTypeConstants m_nTypeID = GUI32.HierTypeConstants.kHIERTYPE_INVALID;
        protected string m_strTypeName = "";
        /// <summary>
        /// The stored display geometry starts at zero for all four values until it is loaded or
        /// assigned.
        /// </summary>
        protected int m_nLastDisplayPosLeft = 0;
        protected int m_nLastDisplayPosTop = 0;
        protected int m_nLastDisplayWidth = 0;
        protected int m_nLastDisplayHeight = 0;
        protected int m_nRelatedProduct = 0;
        protected int m_nProductType = 0;
        protected int m_nSuspended = 0;
        protected int m_tagIcon = 0;
        #endregion

        #region Properties
        // HierObjectDisplayParams.
        [System.ComponentModel.Browsable(false)]
        public string Description
        {
            get { return m_strDescription; }
            set
            {
                // Each setter checks for a change first, so assigning the current value raises no
                // notification. String != compares contents, but null and "" count as different,
                // so setting null over "" stores null and raises a notification.
                if (value != Description)
                {
                    m_strDescription = value;
                    OnPropertyChanged(DESCDATA_HIEROBJECT_DESCRIPTION);
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public string Comment
        {
            get { return m_strComment; }
            set
            {
                if (value != Comment)
                {
                    m_strComment = value;
                    OnPropertyChanged(DESCDATA_HIEROBJECT_COMMENT);
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public GUI32.HierTypeConstants TypeID
        {
            get { return m_nTypeID; }
            set
            {
                if (value != TypeID)
                {
                    m_nTypeID = value;
                    // For Description, Comment, TypeID and TypeName, the notification name is the
                    // XML attribute constant, which here matches the property name.
                    OnPropertyChanged(DESCDATA_HIEROBJECT_TYPEID);
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public string TypeName
        {
            get { return m_strTypeName; }
            set
            {
                if (value != TypeName)
                {
                    m_strTypeName = value;
                    OnPropertyChanged(DESCDATA_HIEROBJECT_TYPENAME);
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public int LastDisplayPosLeft
        {
            get { return m_nLastDisplayPosLeft; }
            set
            {
                if (value != LastDisplayPosLeft)
                {
                    m_nLastDisplayPosLeft = value;
                    // From this property down, the notification name is the property name itself
                    // and not the XML attribute name. For example, this raises
                    // "LastDisplayPosLeft" while the attribute is "PosLeft".
                    OnPropertyChanged("LastDisplayPosLeft");
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public int LastDisplayPosTop
        {
            get { return m_nLastDisplayPosTop; }
            set
            {
                if (value != LastDisplayPosTop)
                {
                    m_nLastDisplayPosTop = value;
                    OnPropertyChanged("LastDisplayPosTop");
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public int LastDisplayWidth
        {
            get { return m_nLastDisplayWidth; }
            set
            {
                if (value != LastDisplayWidth)
                {
                    m_nLastDisplayWidth = value;
                    OnPropertyChanged("LastDisplayWidth");
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public int LastDisplayHeight
        {
            get { return m_nLastDisplayHeight; }
            set
            {
                if (value != LastDisplayHeight)
                {
                    m_nLastDisplayHeight = value;
                    OnPropertyChanged("LastDisplayHeight");
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public int RelatedProduct
        {
            get { return m_nRelatedProduct; }
            set
            {
                if (value != RelatedProduct)
                {
                    m_nRelatedProduct = value;
                    // This raises "RelatedProduct", while the field is stored in XML under
                    // "HierObjRelatedProduct".
                    OnPropertyChanged("RelatedProduct");
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public int ProductType
        {
            get { return m_nProductType; }
            set
            {
                if (value != ProductType)
                {
                    m_nProductType = value;
                    OnPropertyChanged("ProductType");
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public int Suspended
        {
            get { return m_nSuspended; }
            set
            {
                if (value != Suspended)
                {
                    m_nSuspended = value;
                    OnPropertyChanged("Suspended");
                }
            }
        }
        [System.ComponentModel.Browsable(false)]
        public int IconTag
        {
            get { return m_tagIcon; }
            set
            {
                if (value != IconTag)
                {
                    m_tagIcon = value;
                    OnPropertyChanged("IconTag");
                }
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// The constructor adds nothing to the field initialisers, so every value starts empty,
        /// zero or INVALID and no notification is raised.
        /// </summary>
        public HierObject()
        {
        }
        #endregion

        #region Methods
        // Based on Description
         public override string ToString()
        {
            // Lists and controls that display the object through ToString show its Description. If
            // Description was set to null, this returns null.
            return Description;
        }

        /// <summary>
        /// Reads the base attributes and then this class's fields from the attributes of node. Each
        /// field is passed by ref together with a fallback equal to its initial value. Because the
        /// fields are written directly rather than through the setters, loading raises no
        /// OnPropertyChanged calls, and listeners are not told about the new values.
        /// </summary>
        public override void LoadFromXML(System.Xml.XmlNode node)
        {
            try
            {
                // base
                base.LoadFromXML(node);

                // HierObject
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_DESCRIPTION, ref m_strDescription, "");
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_COMMENT, ref m_strComment, "");
                // The TypeID attribute is read into the enum field with INVALID as the fallback,
                // matching the field's initial value.
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_TYPEID, ref m_nTypeID, GUI32.HierTypeConstants.kHIERTYPE_INVALID);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_TYPENAME, ref m_strTypeName, "");
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_POSLEFT, ref m_nLastDisplayPosLeft, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_POSTOP, ref m_nLastDisplayPosTop, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_POSWIDTH, ref m_nLastDisplayWidth, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_POSHEIGHT, ref m_nLastDisplayHeight, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_RELATEDPRODUCT, ref m_nRelatedProduct, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_PRODUCTTYPE, ref m_nProductType, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_SUSPENDED, ref m_nSuspended, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_PRESENTATIONICON, ref m_tagIcon, 0);
            }
            catch (Exception e)
            {
                // The exception is swallowed after being traced and shown. Fields read before the
                // failing call keep their new values and the rest keep their old ones, so the
                // object can be left partly loaded. The message box blocks the calling thread
                // until it is dismissed.
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, DeliveryScheduleCtrl.ProductName);
            }
        }

        /// <summary>
        /// Writes the base attributes and then one attribute per field, under the same names
        /// LoadFromXML reads. Because node is passed by ref, base.SaveToXML can replace it.
        /// </summary>
        public override void SaveToXML(ref XmlNode node)
        {
            try
            {
                // base
                base.SaveToXML(ref node);

                // HierObject
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_DESCRIPTION, m_strDescription);
                // This runs after the base call, so if node was replaced through ref, these
                // attributes go on the replacement node.
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_COMMENT, m_strComment);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_TYPEID, m_nTypeID);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_TYPENAME, m_strTypeName);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_POSLEFT, m_nLastDisplayPosLeft);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_POSTOP, m_nLastDisplayPosTop);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_POSWIDTH, m_nLastDisplayWidth);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_POSHEIGHT, m_nLastDisplayHeight);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_RELATEDPRODUCT, m_nRelatedProduct);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_PRODUCTTYPE, m_nProductType);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_SUSPENDED, m_nSuspended);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_PRESENTATIONICON, m_tagIcon);
            }
            catch (Exception e)
            {
                // As in loading, the error is shown and not rethrown. Attributes written before
                // the failure remain on node, so the caller cannot tell a partial save from a
                // complete one.
                System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, DeliveryScheduleCtrl.ProductName);
            }
        }
        #endregion
    }
}

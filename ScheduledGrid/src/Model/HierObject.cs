/*
 * Holds the descriptive state of one hierarchy object on top of TaggedObject, exposes it as
 * properties that raise change notifications, and round-trips it through XML attributes. Each
 * setter stores a value only when it differs from the current one and then raises a notification,
 * so assigning the same value again is silent. LoadFromXML and SaveToXML both hand the node to the
 * base class first, then read or write one attribute per field under the same constant names, so a
 * node written by SaveToXML reloads into the same values. Loading writes the fields directly and
 * raises no notifications.
 */
using System;
using System.Linq;

using OBBEBEX.Shared;
using static OBBEBEX.Shared.GUI32;
using System.ComponentModel;
using System.Xml;
using System.Windows.Forms;
using System.Diagnostics;

namespace ScheduledGrid.Model
{
    public class HierObject : TaggedObject
    {
        #region XML Consts
		/// <summary>
		/// Attribute names shared by LoadFromXML and SaveToXML; renaming one stops nodes saved
		/// earlier from reloading that field. The Description, Comment, TypeID and TypeName
		/// constants also serve as the change-notification names, since their text equals the
		/// property names.
		/// </summary>
		public const string DESCDATA_HIEROBJECT_DESCRIPTION			= "Description";	// match CDBDescData::DB_DESCDATA_DESCRIPTION
		public const string DESCDATA_HIEROBJECT_COMMENT				= "Comment";		// match CDBDescData::DB_DESCDATA_COMMENT
		public const string DESCDATA_HIEROBJECT_TYPEID				= "TypeID";			// match CDBDescData::DB_DESCDATA_TYPEID
		public const string DESCDATA_HIEROBJECT_TYPENAME			= "TypeName";		// match CDBDescData::DB_DESCDATA_TYPENAME
		public const string DESCDATA_HIEROBJECT_POSLEFT				= "PosLeft";		// match CDBDescData::DB_DESCDATA_POSLEFT
		public const string DESCDATA_HIEROBJECT_POSTOP				= "PosTop";			// match CDBDescData::DB_DESCDATA_POSTOP
		public const string DESCDATA_HIEROBJECT_POSWIDTH			= "PosWidth";		// match CDBDescData::DB_DESCDATA_POSWIDTH
		public const string DESCDATA_HIEROBJECT_POSHEIGHT			= "PosHeight";		// match CDBDescData::DB_DESCDATA_POSHEIGHT
		public const string DESCDATA_HIEROBJECT_RELATEDPRODUCT		= "HierObjRelatedProduct"; // match CDBDescData::DB_DESCDATA_RELATEDPRODUCT
		public const string DESCDATA_HIEROBJECT_PRODUCTTYPE			= "DisplayProductType";  // match CDBDescData::DB_DESCDATA_PRODUCTTYPE
		public const string DESCDATA_HIEROBJECT_SUSPENDED			= "_SUSPENDED";  // match CDBDescData::DB_DESCDATA_SUSPENDED
		public const string DESCDATA_HIEROBJECT_PRESENTATIONICON	= "PresentationIcon";  // match CDBDescData::DB_DESCDATA_ICONTAG
        #endregion


        #region Exposed Properties
        /// <summary>
        /// Description is the only property here left visible to a property grid, under its
        /// DisplayName; every other property carries Browsable(false).
        /// </summary>
        [DisplayName("Description")]
        public virtual string Description
        {
            get { return m_strDescription; }
            set
            { 
                // The comparison goes through the virtual getter, so a subclass that overrides
                // Description decides what counts as a change; an equal value stores and raises
                // nothing.
                if (value != Description)
                {
                    m_strDescription = value;
                    OnNotifyPropertyChanged(DESCDATA_HIEROBJECT_DESCRIPTION);
                }
            }
        }
        [Browsable(false)]
        public string Comment
        {
            get { return m_strComment; }
            set
            { 
                if (value != Comment)
                {
                    m_strComment = value; 
                    OnNotifyPropertyChanged(DESCDATA_HIEROBJECT_COMMENT);
                }
            }
        }
        [Browsable(false)]
        public HierTypeConstants TypeID
        {
            get { return m_nTypeID; }
            set
            { 
                if (value != TypeID)
                {
                    m_nTypeID = value;
                    OnNotifyPropertyChanged(DESCDATA_HIEROBJECT_TYPEID);
                }
            }
        }

        [Browsable(false)]
        public string TypeName
        {
            get { return m_strTypeName; }
            set
            { 
                if (value != TypeName)
                {
                    m_strTypeName = value;
                    OnNotifyPropertyChanged(DESCDATA_HIEROBJECT_TYPENAME);
                }
            }
        }
        [Browsable(false)]
        public int LastDisplayPosLeft
        {
            get { return m_nLastDisplayPosLeft; }
            set
            { 
                if (value != LastDisplayPosLeft)
                {
                    m_nLastDisplayPosLeft = value; 
                    // The position, size, product, suspended and icon properties notify under
                    // their property names, not under the XML constants, so a listener waiting for
                    // "PosLeft", for example, is never called from here.
                    OnNotifyPropertyChanged("LastDisplayPosLeft");
                }
            }
        }
        [Browsable(false)]
        public int LastDisplayPosTop
        {
            get { return m_nLastDisplayPosTop; }
            set
            { 
                if (value != LastDisplayPosTop)
                {
                    m_nLastDisplayPosTop = value; 
                    OnNotifyPropertyChanged("LastDisplayPosTop");
                }
            }
        }
        [Browsable(false)]
        public int LastDisplayWidth
        {
            get { return m_nLastDisplayWidth; }
            set
            { 
                if (value != LastDisplayWidth)
                {
                    m_nLastDisplayWidth = value; 
                    OnNotifyPropertyChanged("LastDisplayWidth");
                }
            }
        }
        [Browsable(false)]
        public int LastDisplayHeight
        {
            get { return m_nLastDisplayHeight; }
            set
            { 
                if (value != LastDisplayHeight)
                {
                    m_nLastDisplayHeight = value; 
                    OnNotifyPropertyChanged("LastDisplayHeight");
                }
            }
        }
        [Browsable(false)]
        public int RelatedProduct
        {
            get { return m_nRelatedProduct; }
            set
            { 
                if (value != RelatedProduct)
                {
                    m_nRelatedProduct = value;
                    OnNotifyPropertyChanged("RelatedProduct");
                }
            }
        }
        [Browsable(false)]
        public int ProductType
        {
            get { return m_nProductType; }
            set
            { 
                if (value != ProductType)
                {
                    m_nProductType = value;
                    OnNotifyPropertyChanged("ProductType");
                }
            }
        }
        [Browsable(false)]
        public int Suspended
        {
            get { return m_nSuspended; }
            set
            { 
                if (value != Suspended)
                {
                    m_nSuspended = value; 
                    OnNotifyPropertyChanged("Suspended");
                }
            }
        }
        [Browsable(false)]
        public int IconTag
        {
            get { return m_tagIcon; }
            set
            {
                if(value != IconTag)
                {
                    m_tagIcon = value;
                    OnNotifyPropertyChanged("IconTag");
                }
            }
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// Backing fields are protected so subclasses and LoadFromXML can set them without the
        /// change check or any notification; empty string and zero are the defaults here and also
        /// the fallbacks when an attribute is missing on load.
        /// </summary>
        protected string m_strDescription = "";
        protected string m_strComment = "";
        /// <summary>
        /// kHIERTYPE_INVALID marks a type that was never set; LoadFromXML falls back to the same
        /// value when the TypeID attribute is absent.
        /// </summary>
        protected HierTypeConstants m_nTypeID = HierTypeConstants.kHIERTYPE_INVALID;
        protected string m_strTypeName = "";
        protected int m_nLastDisplayPosLeft = 0;
        protected int m_nLastDisplayPosTop = 0;
        protected int m_nLastDisplayWidth = 0;
        protected int m_nLastDisplayHeight = 0;
        protected int m_nRelatedProduct = 0;  // no longer in use.
        protected int m_nProductType = 0;
        protected int m_nSuspended = 0;
        protected int m_tagIcon = 0;
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public HierObject()
        {
        }

        /// <summary>
        /// return the description of the object
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Because Description is virtual, an override also changes the text this object shows
            // wherever it is converted to a string.
            return Description;
        }

        #region XML Load/Save functions

        /// <summary>
        /// extract attributes from Xml to set initial state of this object
        /// </summary>
        /// <param name="node"></param>
        public override void LoadFromXML(XmlNode node)
        {
            try
            {
                // The base class reads its part of the node first; each GetAttributeValue below
                // falls back to the default passed in, empty or zero, when its attribute is
                // missing.
                base.LoadFromXML(node);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_DESCRIPTION, ref m_strDescription, "");
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_COMMENT, ref m_strComment, "");
                // The type is read straight into the enum field, so a round trip through SaveToXML
                // keeps the type unless the attribute is lost.
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_TYPEID, ref m_nTypeID, HierTypeConstants.kHIERTYPE_INVALID);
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
            catch (System.Exception ex)
            {
                // A failure part way through leaves the fields read so far with their new values
                // and the rest unchanged; the error is traced and shown to the user instead of
                // being rethrown.
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// set XML attributes from our local eqivilants
        /// </summary>
        /// <param name="node"></param>
        public override void SaveToXML(ref XmlNode node)
        {
            try
            {
                // The node is passed by ref so the base class can replace the caller's node
                // variable; the attributes below are then added to whatever node it leaves.
                base.SaveToXML(ref node);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_DESCRIPTION, m_strDescription);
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
            catch (System.Exception ex)
            {
                // As in loading, an exception is reported rather than rethrown, so the caller gets
                // back a node that may carry only some of the attributes.
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }
        #endregion
    }
}

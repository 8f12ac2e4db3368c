/*
 * Holds a hierarchy object's description, comment, type, last on-screen position and size, product
 * numbers, suspension flag and icon tag, on top of the tag, class name, stock marker and GUID kept
 * by TaggedObject. It moves all of them to and from attributes of one XML element. Each property
 * setter stores the value and raises a change notification only when the new value differs from
 * the current one. LoadFromXML and SaveToXML handle the TaggedObject attributes first, then this
 * class's attributes on the same node. LoadFromXML writes the fields directly, so a load raises no
 * notifications.
 */
namespace ConditionalGrid.Model {
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.Xml;
    using OBBEBEX.Shared;
    using static OBBEBEX.Shared.GUI32;

    public class HierObject : TaggedObject {
        /// <summary>
        /// These are the attribute names in the XML element. The Description, Comment, TypeID and
        /// TypeName names also serve as the change-notification names for those properties. Load
        /// and save must use the same constant for each field, or a saved value will not be read
        /// back.
        /// </summary>
        public const string DESCDATA_HIEROBJECT_DESCRIPTION = "Description";
        public const string DESCDATA_HIEROBJECT_COMMENT = "Comment";
        public const string DESCDATA_HIEROBJECT_TYPEID = "TypeID";
        public const string DESCDATA_HIEROBJECT_TYPENAME = "TypeName";
        public const string DESCDATA_HIEROBJECT_POSLEFT = "PosLeft";
        public const string DESCDATA_HIEROBJECT_POSTOP = "PosTop";
        public const string DESCDATA_HIEROBJECT_POSWIDTH = "PosWidth";
        public const string DESCDATA_HIEROBJECT_POSHEIGHT = "PosHeight";
        /// <summary>
        /// The related product and product type are stored under attribute names that differ from
        /// their property names, and the suspended flag under "_SUSPENDED", so a saved file shows
        /// these spellings.
        /// </summary>
        public const string DESCDATA_HIEROBJECT_RELATEDPRODUCT = "HierObjRelatedProduct";
        public const string DESCDATA_HIEROBJECT_PRODUCTTYPE = "DisplayProductType";
        public const string DESCDATA_HIEROBJECT_SUSPENDED = "_SUSPENDED";
        public const string DESCDATA_HIEROBJECT_PRESENTATIONICON = "PresentationIcon";

        /// <summary>
        /// The setter compares against the Description property rather than the field, and ToString
        /// returns the property. An override of this virtual property therefore changes both the
        /// comparison and the displayed text.
        /// </summary>
        [DisplayName("Description")]
        public virtual string Description {
            get {
                return this.m_strDescription;
            }
            set {
                // The string != operator compares content, so assigning equal text, even as a
                // different string instance, raises no notification.
                if (value != this.Description) {
                    this.m_strDescription = value;
                    this.OnNotifyPropertyChanged(DESCDATA_HIEROBJECT_DESCRIPTION, true);
                }
            }
        }

        [Browsable(false)]
        public string Comment {
            get {
                return this.m_strComment;
            }
            set {
                if (value != this.Comment) {
                    this.m_strComment = value;
                    this.OnNotifyPropertyChanged(DESCDATA_HIEROBJECT_COMMENT, true);
                }
            }
        }

        [Browsable(false)]
        public HierTypeConstants TypeID {
            get {
                return this.m_nTypeID;
            }
            set {
                // LoadFromXML passes kHIERTYPE_INVALID as the fallback for this field, not 0.
                if (value != this.TypeID) {
                    this.m_nTypeID = value;
                    this.OnNotifyPropertyChanged(DESCDATA_HIEROBJECT_TYPEID, true);
                }
            }
        }

        [Browsable(false)]
        public string TypeName {
            get {
                return this.m_strTypeName;
            }
            set {
                if (value != this.TypeName) {
                    this.m_strTypeName = value;
                    this.OnNotifyPropertyChanged(DESCDATA_HIEROBJECT_TYPENAME, true);
                }
            }
        }

        /// <summary>
        /// The four LastDisplay values are saved as PosLeft, PosTop, PosWidth and PosHeight but
        /// notify under their property names. A listener must match "LastDisplayPosLeft", not the
        /// attribute name.
        /// </summary>
        [Browsable(false)]
        public int LastDisplayPosLeft {
            get {
                return this.m_nLastDisplayPosLeft;
            }
            set {
                if (value != this.LastDisplayPosLeft) {
                    this.m_nLastDisplayPosLeft = value;
                    this.OnNotifyPropertyChanged("LastDisplayPosLeft", true);
                }
            }
        }

        [Browsable(false)]
        public int LastDisplayPosTop {
            get {
                return this.m_nLastDisplayPosTop;
            }
            set {
                if (value != this.LastDisplayPosTop) {
                    this.m_nLastDisplayPosTop = value;
                    this.OnNotifyPropertyChanged("LastDisplayPosTop", true);
                }
            }
        }

        [Browsable(false)]
        public int LastDisplayWidth {
            get {
                return this.m_nLastDisplayWidth;
            }
            set {
                if (value != this.LastDisplayWidth) {
                    this.m_nLastDisplayWidth = value;
                    this.OnNotifyPropertyChanged("LastDisplayWidth", true);
                }
            }
        }

        [Browsable(false)]
        public int LastDisplayHeight {
            get {
                return this.m_nLastDisplayHeight;
            }
            set {
                if (value != this.LastDisplayHeight) {
                    this.m_nLastDisplayHeight = value;
                    this.OnNotifyPropertyChanged("LastDisplayHeight", true);
                }
            }
        }

        [Browsable(false)]
        public int RelatedProduct {
            get {
                return this.m_nRelatedProduct;
            }
            set {
                if (value != this.RelatedProduct) {
                    this.m_nRelatedProduct = value;
                    this.OnNotifyPropertyChanged("RelatedProduct", true);
                }
            }
        }

        [Browsable(false)]
        public int ProductType {
            get {
                return this.m_nProductType;
            }
            set {
                if (value != this.ProductType) {
                    this.m_nProductType = value;
                    this.OnNotifyPropertyChanged("ProductType", true);
                }
            }
        }

        /// <summary>
        /// This is kept as an int rather than a bool and saved as a number under "_SUSPENDED"; the
        /// setter reports a change only when the number differs.
        /// </summary>
        [Browsable(false)]
        public int Suspended {
            get {
                return this.m_nSuspended;
            }
            set {
                if (value != this.Suspended) {
                    this.m_nSuspended = value;
                    this.OnNotifyPropertyChanged("Suspended", true);
                }
            }
        }

        /// <summary>
        /// This is saved under the PresentationIcon attribute but notifies as "IconTag".
        /// </summary>
        [Browsable(false)]
        public int IconTag {
            get {
                return this.m_tagIcon;
            }
            set {
                if (value != this.IconTag) {
                    this.m_tagIcon = value;
                    this.OnNotifyPropertyChanged("IconTag", true);
                }
            }
        }

        /// <summary>
        /// The strings start empty rather than null and the numbers at 0, so a new object saves
        /// empty or zero attributes. The fields are protected and passed by ref in LoadFromXML,
        /// which is how loading sets them without going through the setters.
        /// </summary>
        protected string m_strDescription = "";
        protected string m_strComment = "";
        protected HierTypeConstants m_nTypeID;
        protected string m_strTypeName = "";
        protected int m_nLastDisplayPosLeft;
        protected int m_nLastDisplayPosTop;
        protected int m_nLastDisplayWidth;
        protected int m_nLastDisplayHeight;
        protected int m_nRelatedProduct;
        protected int m_nProductType;
        protected int m_nSuspended;
        protected int m_tagIcon;

        public HierObject() { }

        public override string ToString() {
            return this.Description;
        }

        //	 Load from XML stream...
        //
        public override void LoadFromXML(XmlNode node) {
            // Reads the TaggedObject attributes first, then each field of this class from the same
            // node. Each call also receives a fallback value: "" for text, 0 for numbers and
            // kHIERTYPE_INVALID for the type.
            try {
                base.LoadFromXML(node);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_DESCRIPTION, ref this.m_strDescription, "");
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_COMMENT, ref this.m_strComment, "");
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_TYPEID, ref this.m_nTypeID, HierTypeConstants.kHIERTYPE_INVALID);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_TYPENAME, ref this.m_strTypeName, "");
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_POSLEFT, ref this.m_nLastDisplayPosLeft, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_POSTOP, ref this.m_nLastDisplayPosTop, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_POSWIDTH, ref this.m_nLastDisplayWidth, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_POSHEIGHT, ref this.m_nLastDisplayHeight, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_RELATEDPRODUCT, ref this.m_nRelatedProduct, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_PRODUCTTYPE, ref this.m_nProductType, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_SUSPENDED, ref this.m_nSuspended, 0);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIEROBJECT_PRESENTATIONICON, ref this.m_tagIcon, 0);
            } catch (Exception e) {
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, ConditionalGridCtrl.ProductName);
            }
        }

        // Save this object to xml stream passed in
        //
        public override void SaveToXML(ref XmlNode node) {
            // Writes the TaggedObject attributes onto the same element first, then one attribute
            // per field, using the same names LoadFromXML reads. This override never assigns a new
            // node to the ref parameter.
            try {
                base.SaveToXML(ref node);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_DESCRIPTION, this.m_strDescription);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_COMMENT, this.m_strComment);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_TYPEID, this.m_nTypeID);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_TYPENAME, this.m_strTypeName);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_POSLEFT, this.m_nLastDisplayPosLeft);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_POSTOP, this.m_nLastDisplayPosTop);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_POSWIDTH, this.m_nLastDisplayWidth);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_POSHEIGHT, this.m_nLastDisplayHeight);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_RELATEDPRODUCT, this.m_nRelatedProduct);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_PRODUCTTYPE, this.m_nProductType);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_SUSPENDED, this.m_nSuspended);
                XMLUtils.SetAttributeValue(node, DESCDATA_HIEROBJECT_PRESENTATIONICON, this.m_tagIcon);
            } catch (Exception e) {
                Trace.WriteLine(e.Message + e.StackTrace);
                MessageBox.Show(e.Message, ConditionalGridCtrl.ProductName);
            }
        }
    }
}

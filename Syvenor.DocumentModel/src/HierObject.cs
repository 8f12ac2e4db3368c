/*
 * Represents one node of a document's hierarchy tree, with its descriptive text, type, last
 * display rectangle and a few integer values. Each settable property stores its value and raises a
 * change notification through NotifyOfPropertyChange only when the value really changes. Parent
 * and ChildCollection hold the tree links but are set independently, so callers must keep both
 * sides in step. LoadFromXML and SaveToXML map the properties to attributes named by the
 * constants, each calling the base class first. The icon path, type label, ancestor path and
 * sub-system are derived from TypeID and by walking up the Parent chain.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;
using Caliburn.Micro;
using Extensions;
using Syvenor.DocumentModel.Extensions;
using Syvenor.DocumentModel.Interfaces;
using DocumentModel.Interfaces.Enums;

namespace Syvenor.DocumentModel
{
    public class HierObject : TaggedObject, IHierObject
    {
        #region Attribute Names
        /// <summary>
        /// Attribute names shared by LoadFromXML and SaveToXML; both must use the same constant for
        /// a value to round-trip, and changing a string here stops that attribute being read from
        /// existing files.
        /// </summary>
        public const string DESCDATA_HIEROBJECT_DESCRIPTION = "Description";
        public const string DESCDATA_HIEROBJECT_COMMENT = "Comment";
        public const string DESCDATA_HIEROBJECT_TYPEID = "TypeID";
        public const string DESCDATA_HIEROBJECT_TYPENAME = "TypeName";
        public const string DESCDATA_HIEROBJECT_POSLEFT = "PosLeft";
        public const string DESCDATA_HIEROBJECT_POSTOP = "PosTop";
        public const string DESCDATA_HIEROBJECT_POSWIDTH = "PosWidth";
        public const string DESCDATA_HIEROBJECT_POSHEIGHT = "PosHeight";
        public const string DESCDATA_HIEROBJECT_RELATEDPRODUCT = "HierObjRelatedProduct";
        public const string DESCDATA_HIEROBJECT_PRODUCTTYPE = "DisplayProductType";
        public const string DESCDATA_HIEROBJECT_SUSPENDED = "_SUSPENDED";
        public const string DESCDATA_HIEROBJECT_PRESENTATIONICON = "PresentationIcon";
        public const string kstrAttributeDisabled = "Disabled";
        #endregion

        #region Member Variables
        /// <summary>
        /// IconSrc and HierTypeLabel read this field directly, so a derived class that writes
        /// _nTypeID instead of TypeID changes those results without a TypeID notification.
        /// </summary>
        protected HierTypeConstants _nTypeID;
        protected string _strDescription = "";
        protected string _strComment = "";
        protected string _strTypeName = "";
        protected int _nLastDisplayPosLeft;
        protected int _nLastDisplayPosTop;
        protected int _nLastDisplayWidth;
        protected int _nLastDisplayHeight;
        protected int _nRelatedProduct;
        protected int _nProductType;
        protected int _nSuspended;
        protected int _tagIcon;
        protected IHierObject _parent;
        protected ObservableCollection<IHierObject> _childCollection;
        /// <summary>
        /// Lazily filled caches for Hierarchy and SubSystem. Nothing in this class clears them, so
        /// once read they keep the value computed from the tree as it was then, even if Parent or
        /// an ancestor's description changes later.
        /// </summary>
        private string _strHierarchy;
        private string _strSubSystem;
        protected bool _isSelected;
        protected bool _isExpanded;
        #endregion

        #region Properties

        /// <summary>
        /// Overridable limit exposed for callers and derived classes; the Description setter below
        /// stores strings of any length.
        /// </summary>
        public virtual int DescriptionMaxLength
        {
            get { return 40; }
        }

        public virtual string Description
        {
            get { return _strDescription;}
            set
            {
                // Null becomes "" so ToString and SaveToXML get a string; an XAttribute built with
                // a null value would throw ArgumentNullException.
                if (value == null)
                    value = "";

                // The equality check means assigning the same text raises no PropertyChanged; the
                // same pattern in the setters below keeps bound views from refreshing for no
                // change.
                if (value != Description)
                {
                    _strDescription = value;
                    NotifyOfPropertyChange(()=> Description);
                }
            }
        }

        public string Comment
        {
            get { return _strComment;}
            set
            {
                if (value != Comment)
                {
                    _strComment = value;
                    NotifyOfPropertyChange(()=>Comment);
                }
            }
        }

        /// <summary>
        /// Record type constant (HierType enumerator)
        /// </summary>
        public HierTypeConstants TypeID
        {
            get { return _nTypeID; }
            set
            {
                if (value != TypeID)
                {
                    _nTypeID = value;
                    NotifyOfPropertyChange(() => TypeID);
                }
            }
        }

        public string TypeName
        {
            get { return _strTypeName; }
            set
            {
                if (value != TypeName)
                {
                    _strTypeName = value;
                    NotifyOfPropertyChange(() => TypeName);
                }
            }
        }

        public int LastDisplayPosLeft
        {
            get { return _nLastDisplayPosLeft; }
            set
            {
                if (value != LastDisplayPosLeft)
                {
                    _nLastDisplayPosLeft = value;
                    NotifyOfPropertyChange(() => LastDisplayPosLeft);
                }
            }
        }

        public int LastDisplayPosTop
        {
            get { return _nLastDisplayPosTop; }
            set
            {
                if (value != LastDisplayPosTop)
                {
                    _nLastDisplayPosTop = value;
                    NotifyOfPropertyChange(() => LastDisplayPosTop);
                }
            }
        }

        public int LastDisplayWidth
        {
            get { return _nLastDisplayWidth; }
            set
            {
                if (value != LastDisplayWidth)
                {
                    _nLastDisplayWidth = value;
                    NotifyOfPropertyChange(() => LastDisplayWidth);
                }
            }
        }

        public int LastDisplayHeight
        {
            get { return _nLastDisplayHeight; }
            set
            {
                if (value != LastDisplayHeight)
                {
                    _nLastDisplayHeight = value;
                    NotifyOfPropertyChange(() => LastDisplayHeight);
                }
            }
        }

        public int RelatedProduct
        {
            get { return _nRelatedProduct;}
            set
            {
                if (value != RelatedProduct)
                {
                    _nRelatedProduct = value;
                    NotifyOfPropertyChange(()=> RelatedProduct);
                }
            }
        }

        public int ProductType
        {
            get { return _nProductType; }
            set
            {
                if (value != ProductType)
                {
                    _nProductType = value;
                    NotifyOfPropertyChange(()=> ProductType);
                }
            }
        }

        public int Suspended
        {
            get { return _nSuspended;}
            set
            {
                if (value != Suspended)
                {
                    _nSuspended = value;
                    NotifyOfPropertyChange(()=> Suspended);
                }
            }
        }

        public int IconTag
        {
            get { return _tagIcon; }
            set
            {
                if (value != IconTag)
                {
                    _tagIcon = value;
                    NotifyOfPropertyChange(() => IconTag);
                }
            }
        }

        #region Hierarchy Tree Properties
        /// <summary>
        /// Reassigning Parent doesn't add this object to the new parent's ChildCollection or remove
        /// it from the old one. It also doesn't refresh the cached Hierarchy or SubSystem strings.
        /// </summary>
        public IHierObject Parent
        {
            get { return _parent; }
            set
            {
                if (value != Parent)
                {
                    _parent = value;
                    NotifyOfPropertyChange(()=> Parent);
                }
            }
        }

        /// <summary>
        /// Replacing the whole collection notifies ChildCollection itself; adding to or removing
        /// from it raises the collection's own CollectionChanged instead.
        /// </summary>
        public ObservableCollection<IHierObject> ChildCollection
        {
            get { return _childCollection; }
            set
            {
                if (value != ChildCollection)
                {
                    _childCollection = value;
                    NotifyOfPropertyChange(()=> ChildCollection);
                }
            }
        }
        #endregion

        #region Convenience Properties
        public string IconSrc
        {
            get
            {
                // Reads the field, not the property, and maps it through GetIconSrcFromTypeID; it
                // raises no notification of its own when TypeID changes.
                return GetIconSrcFromTypeID(_nTypeID);
            }
        }

        public string HierTypeLabel
        {
            get {return DocumentModel.GetHierTypeLabel(_nTypeID);}
        }

        public string TooltipText
        {
            get { return HierTypeLabel; }
        }

        public string DescriptionWithType
        {
            get
            {
                // Example: Description "Pump A" with a type label of "Unit" gives "Pump A (Unit)";
                // an empty Description still yields " (Unit)".
                return string.Format("{0} ({1})", Description, HierTypeLabel);
            }
        }

        public string DescriptionOrType
        {
            get
            {
                // Whitespace-only text counts as missing, so a description of "   " shows the type
                // label instead.
                if (!string.IsNullOrWhiteSpace(Description))
                {
                    return Description;
                }
                return HierTypeLabel;
            }
        }

        public virtual bool ShowInHierarchyTree
        {
            get { return true; }
        }

        public string Hierarchy
        {
            // The ?? assignment computes the path only on the first read, and later reads return
            // the stored string. An empty result is stored as "" and, being non-null, is not
            // recomputed either.
            get { return _strHierarchy ?? (_strHierarchy = DetermineHierarchy()); }
        }

        public string SubSystem
        {
            get { return _strSubSystem ?? (_strSubSystem = DetermineSubSystem()); }
        }

        public bool IsSelected
        {
            get { return _isSelected;}
            set
            {
                if (value != IsSelected)
                {
                    _isSelected = value;
                    NotifyOfPropertyChange(()=> IsSelected);
                }
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded;}
            set
            {
                if (value != IsExpanded)
                {
                    _isExpanded = value;
                    NotifyOfPropertyChange(()=>IsExpanded);
                    // Expanding propagates upward, because the parent's setter runs this same
                    // code, so every ancestor up to the root opens. Ancestors that are already
                    // expanded stop the walk, because their setter sees no change. Collapsing is
                    // not propagated.
                    if (_isExpanded && _parent != null)
                    {
                        _parent.IsExpanded = true;
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Constructor
        public HierObject(IDocumentModel doc) : base(doc)
        {
            // Created here so AddChild and tree bindings never meet a null collection; going
            // through the setter also raises a ChildCollection notification during construction.
            ChildCollection = new ObservableCollection<IHierObject>();
        } 
        #endregion

        public override string ToString()
        {
            // Lists and trees that display the object through ToString show its description text.
            return Description;
        }

        #region File io
        public override void LoadFromXML(XElement xmlElement)
        {
            // Loads the base class's attributes before this class's own, the same order SaveToXML
            // writes them in.
            base.LoadFromXML(xmlElement);

            // Writes the field directly, so unlike the lines below it skips the null-to-empty rule
            // and raises no Description notification. Every other value goes through its setter
            // and notifies only if it differs from the current one.
            _strDescription = xmlElement.GetAttributeStringValue(DESCDATA_HIEROBJECT_DESCRIPTION, true);
            Comment = xmlElement.GetAttributeStringValue(DESCDATA_HIEROBJECT_COMMENT, true);
            // SaveToXML writes TypeID as (int)TypeID, and it is cast back here with 0 passed as
            // the fallback. The cast accepts any integer, even one with no named HierTypeConstants
            // member.
            TypeID = (HierTypeConstants)xmlElement.GetAttributeIntValue(DESCDATA_HIEROBJECT_TYPEID, 0);
            TypeName = xmlElement.GetAttributeStringValue(DESCDATA_HIEROBJECT_TYPENAME, true);
            LastDisplayPosLeft = xmlElement.GetAttributeIntValue(DESCDATA_HIEROBJECT_POSLEFT, 0);
            LastDisplayPosTop = xmlElement.GetAttributeIntValue(DESCDATA_HIEROBJECT_POSTOP, 0);
            LastDisplayWidth = xmlElement.GetAttributeIntValue(DESCDATA_HIEROBJECT_POSWIDTH, 0);
            LastDisplayHeight = xmlElement.GetAttributeIntValue(DESCDATA_HIEROBJECT_POSHEIGHT, 0);
            RelatedProduct = xmlElement.GetAttributeIntValue(DESCDATA_HIEROBJECT_RELATEDPRODUCT, 0);
            ProductType = xmlElement.GetAttributeIntValue(DESCDATA_HIEROBJECT_PRODUCTTYPE, 0);

            // Suspended and IconTag are kept as raw integers; no range check is made on loading.
            Suspended = xmlElement.GetAttributeIntValue(DESCDATA_HIEROBJECT_SUSPENDED, 0);

            IconTag = xmlElement.GetAttributeIntValue(DESCDATA_HIEROBJECT_PRESENTATIONICON, 0);
        }

        public override void SaveToXML(ref XElement xmlElement)
        {
            // Calls the base writer first. XElement.Add throws InvalidOperationException if an
            // attribute of the same name is already present, so none of the names below may be
            // written by the base class or already be on the element.
            base.SaveToXML(ref xmlElement);

            xmlElement.Add(new XAttribute(DESCDATA_HIEROBJECT_DESCRIPTION, Description));
            // Comment and TypeName are written as they are; XAttribute rejects a null value, so
            // both must be non-null when saving.
            xmlElement.Add(new XAttribute(DESCDATA_HIEROBJECT_COMMENT, Comment));
            // Stored as an integer so LoadFromXML can cast it back.
            xmlElement.Add(new XAttribute(DESCDATA_HIEROBJECT_TYPEID, (int)TypeID));
            xmlElement.Add(new XAttribute(DESCDATA_HIEROBJECT_TYPENAME, TypeName));
            xmlElement.Add(new XAttribute(DESCDATA_HIEROBJECT_POSLEFT, LastDisplayPosLeft));
            xmlElement.Add(new XAttribute(DESCDATA_HIEROBJECT_POSTOP, LastDisplayPosTop));
            xmlElement.Add(new XAttribute(DESCDATA_HIEROBJECT_POSWIDTH, LastDisplayWidth));
            xmlElement.Add(new XAttribute(DESCDATA_HIEROBJECT_POSHEIGHT, LastDisplayHeight));

            xmlElement.Add(new XAttribute(DESCDATA_HIEROBJECT_RELATEDPRODUCT, RelatedProduct));
            xmlElement.Add(new XAttribute(DESCDATA_HIEROBJECT_PRODUCTTYPE, ProductType));
            xmlElement.Add(new XAttribute(DESCDATA_HIEROBJECT_SUSPENDED, Suspended));

            xmlElement.Add(new XAttribute(DESCDATA_HIEROBJECT_PRESENTATIONICON, IconTag));
        } 
        #endregion

        #region Tree Functions
        public void AddChild(IHierObject child)
        {
            // Only adds to the list. The child's Parent is not set, so the child's HasAncestor,
            // Hierarchy and SubSystem see nothing until the caller also assigns child.Parent.
            ChildCollection.Add(child);
        }

        /// <summary>
        /// Checks the direct parent's Tag, then recurses from that parent; this object's own Tag is
        /// never compared. Example: for this → A (Tag 5) → B (Tag 9), HasAncestor(9) sees 5, asks
        /// A, which sees 9 and returns true. HasAncestor(7) reaches B's null Parent and returns
        /// false.
        /// </summary>
        public bool HasAncestor(int tagAncestor)
        {
            if (Parent == null)
            {
                return false;
            }

            if (Parent.Tag == tagAncestor)
            {
                return true;
            }

            return Parent.HasAncestor(tagAncestor);
        }

        #endregion

        /// <summary>
        /// Maps each listed hierarchy type to a bitmap name. HIERTYPE_SA and HIERTYPE_SA_HAZOP
        /// share one icon, and every other value, HIERTYPE_FACILITY included, falls through to
        /// TYPE_ROOT.
        /// </summary>
        public static string GetIconSrcFromTypeID( global::DocumentModel.Interfaces.Enums.HierTypeConstants nTypeID)
        {
            string icon;

            switch (nTypeID)
            {
                case HierTypeConstants.HIERTYPE_BRANCH:
                    {
                        icon = "TYPE_BRANCH";
                        break;
                    }
                case HierTypeConstants.HIERTYPE_BLACKBOX:
                    {
                        icon = "TYPE_BLACKBOX";
                        break;
                    }
                case HierTypeConstants.HIERTYPE_CEL:
                    {
                        icon = "type_cel";
                        break;
                    }
                case HierTypeConstants.HIERTYPE_PBLOCK:
                    {
                        icon = "TYPE_PBLOCK";
                        break;
                    }
                case HierTypeConstants.HIERTYPE_PUNIT:
                    {
                        icon = "TYPE_PUNIT";
                        break;
                    }
                case HierTypeConstants.HIERTYPE_REFBERTH:
                    {
                        icon = "TYPE_REFBERTH";
                        break;
                    }
                case HierTypeConstants.HIERTYPE_REFTRANSPORT:
                    {
                        icon = "TYPE_REFTRANSPORT";
                        break;
                    }
                case HierTypeConstants.HIERTYPE_SELMT:
                    {
                        icon = "TYPE_SELMT";
                        break;
                    }
                case HierTypeConstants.HIERTYPE_SA:
                case HierTypeConstants.HIERTYPE_SA_HAZOP:
                    {
                        icon = "TYPE_SA";
                        break;
                    }
                case HierTypeConstants.HIERTYPE_SUBNET:
                    {
                        icon = "TYPE_SUBNET";
                        break;
                    }
                case HierTypeConstants.HIERTYPE_UELMT:
                    {
                        icon = "TYPE_UELMT";
                        break;
                    }
                case HierTypeConstants.HIERTYPE_UF:
                    {
                        icon = "TYPE_UF";
                        break;
                    }
                case HierTypeConstants.HIERTYPE_GROUP:
                    {
                        icon = "TYPE_GROUP";
                        break;
                    }
                default:
                    {
                        icon = "TYPE_ROOT";
                        break;
                    }
            }

            // Builds a component resource path into the DocumentModel.UI assembly. For example,
            // HIERTYPE_BRANCH gives "/DocumentModel.UI;component/Resources/TYPE_BRANCH.bmp", and
            // the named file must exist there for the icon to load.
            return string.Format(@"/DocumentModel.UI;component/Resources/{0}.bmp", icon);
        }

        protected string DetermineHierarchy()
        {
            var strHierarchy = "";

            IHierObject currobj = Parent;
            while (currobj != null)
            {
                if (HierTypeConstants.HIERTYPE_FACILITY == currobj.TypeID)
                {
                    break;
                }
                
                // The nearest ancestor is met first, so each higher ancestor is prepended and the
                // finished path reads from the top down.
                if (!string.IsNullOrWhiteSpace(strHierarchy))
                {
                    strHierarchy = currobj.DescriptionOrType + "->" + strHierarchy;
                }
                else
                {
                    strHierarchy = currobj.DescriptionOrType;
                }

                currobj = currobj.Parent;
            }
            return strHierarchy;
        }

        /// <summary>
        /// Returns the Description of the nearest ancestor whose type is HIERTYPE_BRANCH,
        /// HIERTYPE_GROUP or HIERTYPE_PUNIT, or "" if there is none. Unlike DetermineHierarchy, it
        /// doesn't stop at a facility and uses Description rather than DescriptionOrType, so a
        /// matching ancestor with an empty description also yields "".
        /// </summary>
        protected string DetermineSubSystem()
        {
            var strSubSystem = "";

            IHierObject currobj = Parent;
            while (currobj != null)
            {
                if (HierTypeConstants.HIERTYPE_BRANCH == currobj.TypeID ||
                    HierTypeConstants.HIERTYPE_GROUP == currobj.TypeID ||
                    HierTypeConstants.HIERTYPE_PUNIT == currobj.TypeID)
                {
                    strSubSystem = currobj.Description;
                    break;
                }
                currobj = currobj.Parent;

            }
            return strSubSystem;
        }
    }
}

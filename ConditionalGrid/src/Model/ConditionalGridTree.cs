/*
 * Models the nodes of a hierarchy tree whose items can hold trigger sets, for display in a WPF
 * tree with property-change notification. HierItem fills itself from an XML element: it reads its
 * attributes, turns the encoded hierarchy path into readable text, and builds its children. Those
 * children are TriggerSet nodes when the element has any, and nested HierItem nodes otherwise.
 * TreeCompatibleBusinessEntity holds the parent link, the hosting model, and the selection and
 * expansion state. Expanding a node opens its ancestors, and selecting a node reports it to the
 * hosting model.
 */
using System;
using System.Collections.ObjectModel;
using System.Xml;
using System.Windows;
using System.ComponentModel;
using Infragistics.Windows.DataPresenter;
using System.Diagnostics;

using OBBEBEX.Shared;
using OBBEBEX.Shared.EquipmentGrid;
using GUI32 = OBBEBEX.Shared.GUI32;

namespace ConditionalGrid.Model
{
    /// <summary>
    /// A tree node for one hierarchy item. Its display text, tooltip and icon come from the
    /// description, the type ID and the circular flag. Its children are built only by LoadFromXML.
    /// </summary>
    public class HierItem : TriggerTreeBusinessEntity
    {
        #region Constants
        /// <summary>
        /// XML element and attribute names read by LoadFromXML, and the property names used in
        /// change notifications for the matching properties.
        /// </summary>
        public  const string DESCDATA_ITEMNODE                 = "ItemNode";
        public  const string DESCDATA_HIERITEM_DESCRIPTION     = "Description";
        public  const string DESCDATA_HIERITEM_TAG             = "Tag";
        public  const string DESCDATA_HIERITEM_TYPEID          = "TypeID";
        public  const string DESCDATA_HIERITEM_TYPENAME        = "TypeName";
        public  const string DESCDATA_HIERITEM_TRIGGERSET      = "TriggerSet";
        public  const string DESCDATA_HIERITEM_PARENT          = "Parent";
        public  const string DESCDATA_HIERITEM_HIERARCHY       = "Hierarchy";
        public  const string DESCDATA_HIERITEM_CIRCULAR        = "Circular";
        #endregion

        protected int m_tag;
        protected GUI32.HierTypeConstants m_nTypeID;
        protected bool m_bIsCircular;

        #region Virtual properties

        /// <summary>
        /// The tree shows the description as the node title, which is why setting Description also
        /// raises a change for NodeTitle.
        /// </summary>
        public override string NodeTitle
        {
            get { return Description; }
        }

        /// <summary>
        /// A circular item shows a fixed error text instead of its title.
        /// </summary>
        public override string TooltipText
        {
            get
            {
                if (IsCircular) 
                {
                    return "Error - Circular Trigger!";
                }
                else
                {
                    return NodeTitle;
                }
            }
        }

        public override string Parent
        {
            get { return m_strParent; }
            set
            {
                // Notifies only on a real change, so assigning the current value again raises no
                // event.
                if (value != Parent)
                {
                    m_strParent = value;
                    OnNotifyPropertyChanged(DESCDATA_HIERITEM_PARENT);
                }
            }
        }

        public override string Hierarchy
        {
            get { return m_strHierarchy; }
            set
            {
                if (value != Hierarchy)
                {
                    m_strHierarchy = value;
                    OnNotifyPropertyChanged(DESCDATA_HIERITEM_HIERARCHY);
                }
            }
        }

        /// <summary>
        /// Read-only. It is set only from the Circular attribute in LoadFromXML and does not raise
        /// a change notification.
        /// </summary>
        public bool IsCircular
        {
            get { return m_bIsCircular; }
        }

        /// <summary>
        /// A circular item always shows the Circular.bmp resource, whatever its type ID.
        /// </summary>
        public override string Icon
        {
            get
            {
                if(! IsCircular)
                    return GetIconSrcFromTypeID();
                else
                    return String.Format("/ConditionalGridCtrl;component/Resources/Circular.bmp");
            }
        }

        /// <summary>
        /// Collapsed when the item is not circular, so any element bound to this property is hidden
        /// for normal items.
        /// </summary>
        public override Visibility IsCircularVisibility
        {
            get
            {
                if (!IsCircular)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        public override Visibility IconVisibility
        {
            get { return Visibility.Visible; }
        }
        #endregion


        #region public Properties
        [Browsable(false)]
        public int Tag
        {
            // gop_tag
            get { return m_tag; }
            set
            {
                if (value != Tag)
                {
                    m_tag = value;
                    OnNotifyPropertyChanged(DESCDATA_HIERITEM_TAG);
                }
            }
        }

        [DisplayName("Description")]
        public virtual string Description
        {
            get { return m_strDescription; }
            set
            {
                if (value != Description)
                {
                    m_strDescription = value;
                    OnNotifyPropertyChanged(DESCDATA_HIERITEM_DESCRIPTION);
                    OnNotifyPropertyChanged("NodeTitle");
                }
            }
        }

        /// <summary>
        /// Decides which icon GetIconSrcFromTypeID picks. The setter notifies TypeID but not Icon,
        /// so a bound icon does not refresh when only the type changes.
        /// </summary>
        [Browsable(false)]
        public GUI32.HierTypeConstants TypeID
        {
            get { return m_nTypeID; }
            set
            {
                if (value != TypeID)
                {
                    m_nTypeID = value;
                    OnNotifyPropertyChanged(DESCDATA_HIERITEM_TYPEID);
                }
            }
        }

        [Browsable(false)]
        public string TypeName
        {
            get { return m_strTypeName; }
            set
            {
                if(value != TypeName)
                {
                    m_strTypeName = value;
                    OnNotifyPropertyChanged(DESCDATA_HIERITEM_TYPENAME);
                }
            }
        }

        /// <summary>
        /// Children shown in the tree. After LoadFromXML these are either the TriggerSet nodes or
        /// the nested HierItem nodes, never a mix of both.
        /// </summary>
        public ObservableCollection<TriggerTreeBusinessEntity> ChildItems
        {
            get { return m_childCollection; }
            set
            {
                if (value != ChildItems)
                {
                    m_childCollection = value;
                    OnNotifyPropertyChanged("ChildItems");
                }
            }
        }

        /// <summary>
        /// Holds the same TriggerSet objects that LoadFromXML also adds to ChildItems.
        /// </summary>
        public ObservableCollection<TriggerSet> TriggerSets
        {
            get { return m_triggerSets; }
            set
            {
                if (value != TriggerSets)
                {
                    m_triggerSets = value;
                    OnNotifyPropertyChanged("TriggerSets");
                }
            }
        }

        /// <summary>
        /// True only when the direct parent is a TriggerInfo; a TriggerInfo further up the tree
        /// does not count.
        /// </summary>
        public bool IsTopLevelTrigger 
        {
            get { return (_parent != null && (_parent as TriggerInfo) != null); }
        }

        public TriggerInfo AncestorTriggerInfo
        {
            get
            {
                return GetAncestorTriggerInfo();
            }
        }
        #endregion
        #region Protected fields

        protected string m_strDescription = "";

        protected string m_strTypeName = "";

        protected string m_strParent = "";

        protected string m_strHierarchy = "";

        protected ObservableCollection<TriggerTreeBusinessEntity> m_childCollection = new ObservableCollection<TriggerTreeBusinessEntity>();

        protected ObservableCollection<TriggerSet> m_triggerSets = new ObservableCollection<TriggerSet>();
 

        #endregion

        /// <summary>
        /// The model and parent are passed to the base class. Later code uses them as _model and
        /// _parent, both for the upward walk and when building children.
        /// </summary>
        public HierItem(ITreeHostingViewModel model, TreeCompatibleBusinessEntity parent)
            : base(model, parent)
        {

        }

        #region Operators 
        public override string ToString()
        {
            return this.Description;
        }

        #endregion

        /// <summary>
        /// Maps the type ID to a bitmap resource path. SFACT and SFMOD share TYPE_SA, and any
        /// unmapped type, including the invalid default, gives "Empty.bmp".
        /// </summary>
        protected string GetIconSrcFromTypeID()
        {
            string strIconName = "Empty";

            switch (m_nTypeID)
            {
                case GUI32.HierTypeConstants.kHIERTYPE_BRANCH:
                    strIconName = "TYPE_BRANCH";
                    break;
                case GUI32.HierTypeConstants.kHIERTYPE_BLACKBOX:
                    strIconName = "TYPE_BLACKBOX";
                    break;
                case GUI32.HierTypeConstants.kHIERTYPE_CELMT:
                    strIconName = "type_cel";
                    break;
                case GUI32.HierTypeConstants.kHIERTYPE_PBLOCK:
                    strIconName = "TYPE_PBLOCK";
                    break;
                case GUI32.HierTypeConstants.kHIERTYPE_PUNIT:
                    strIconName = "TYPE_PUNIT";
                    break;
                case GUI32.HierTypeConstants.kHIERTYPE_REFBERTH:
                    strIconName = "TYPE_REFBERTH";
                    break;
                case GUI32.HierTypeConstants.kHIERTYPE_REFTRANSPORT:
                    strIconName = "TYPE_REFTRANSPORT";
                    break;
                case GUI32.HierTypeConstants.kHIERTYPE_SELMT:
                    strIconName = "TYPE_SELMT";
                    break;
                case GUI32.HierTypeConstants.kHIERTYPE_SFACT:
                case GUI32.HierTypeConstants.kHIERTYPE_SFMOD:
                    strIconName = "TYPE_SA";
                    break;
                case GUI32.HierTypeConstants.kHIERTYPE_SUBNET:
                    strIconName = "TYPE_SUBNET";
                    break;
                case GUI32.HierTypeConstants.kHIERTYPE_UELMT:
                    strIconName = "TYPE_UELMT";
                    break;
                case GUI32.HierTypeConstants.kHIERTYPE_UFMOD:
                    strIconName = "TYPE_UF";
                    break;
                case GUI32.HierTypeConstants.kHIERTYPE_GROUP:
                    strIconName = "TYPE_GROUP";
                    break;
                default:
                    break;
            }

            return String.Format("/ConditionalGridCtrl;component/Resources/{0}.bmp", strIconName);
        }


        /// <summary>
        /// Fills the item from an XML element. Fields are assigned directly, not through the
        /// property setters, so the only notification raised is the final one for TriggerSets.
        /// </summary>
        public void LoadFromXML(XmlNode node)
        {
            TriggerSet    pTriggerSet = null;
            try
            {
                XMLUtils.GetAttributeValue(node, DESCDATA_HIERITEM_DESCRIPTION, ref m_strDescription);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIERITEM_TAG, ref m_tag);
                // A missing TypeID attribute leaves the type at kHIERTYPE_INVALID, which maps to
                // the Empty icon.
                XMLUtils.GetAttributeValue(node, DESCDATA_HIERITEM_TYPEID, ref m_nTypeID, GUI32.HierTypeConstants.kHIERTYPE_INVALID);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIERITEM_TYPENAME, ref m_strTypeName);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIERITEM_PARENT, ref m_strParent);
                // The raw hierarchy text is read into a local variable, because m_strHierarchy
                // keeps only the readable path built below.
                string strHierarchy = "";
                XMLUtils.GetAttributeValue(node, DESCDATA_HIERITEM_HIERARCHY, ref strHierarchy);
                XMLUtils.GetAttributeValue(node, DESCDATA_HIERITEM_CIRCULAR, ref m_bIsCircular, false);

                // The hierarchy attribute lists tag^text pairs joined by '¬'. Only the text parts
                // are kept, joined with " -> ". For example, "3^Plant¬7^Area" becomes "Plant ->
                // Area".
                m_strHierarchy = "";
                if (!String.IsNullOrWhiteSpace(strHierarchy))
                {
                    char[] delimiters = { '¬' };
                    char[] seps = { '^' };
                    foreach (string strChildTextPair in strHierarchy.Split(delimiters))
                    {
                        // Empty pieces, such as one left by a trailing '¬', are skipped.
                        if (String.IsNullOrWhiteSpace(strChildTextPair))
                        {
                            continue;
                        }

                        string[] parts = strChildTextPair.Split(seps);
                        // A piece without exactly one '^' is dropped, so a text part that contains
                        // '^' is lost.
                        if (parts.Length != 2)
                        {
                            continue;
                        }

                        int tag = 0;
                        // The tag is parsed with TryParse, so text that is not a number gives 0
                        // instead of throwing.
                        Int32.TryParse(parts[0], out tag);
                        string txt = parts[1];
                        if (!String.IsNullOrWhiteSpace(m_strHierarchy))
                        {
                            m_strHierarchy += " -> ";
                        }
                        m_strHierarchy += txt;                        
                    }
                }

                // if there are any trigger set nodes, they are our children
                if (m_triggerSets != null)
                {
                    // The collections are cleared before loading, so calling LoadFromXML again
                    // replaces the children instead of adding to them.
                    m_triggerSets.Clear();
                }
                else
                {
                    m_triggerSets = new ObservableCollection<TriggerSet>();
                }

                if (m_childCollection != null)
                {
                    m_childCollection.Clear();
                }
                else
                {
                    m_childCollection = new ObservableCollection<TriggerTreeBusinessEntity>();
                }

                // Each TriggerSet gets a zero-based index in the order its element appears. It is
                // added to both TriggerSets and ChildItems.
                XmlNodeList tsNodeChildren = node.SelectNodes(DESCDATA_HIERITEM_TRIGGERSET);
                int nTriggerSetIndex = 0;
                foreach (XmlNode nodeTS in tsNodeChildren)
                {
                    pTriggerSet = new TriggerSet(_model, this, nTriggerSetIndex++);
                    pTriggerSet.LoadFromXML(nodeTS);
                    m_triggerSets.Add(pTriggerSet);
                    m_childCollection.Add(pTriggerSet);
                }

                // if we don't have any trigger set nodes, but do have child hier nodes, we
                // are our own set and our parent is our child
                if (m_childCollection.Count == 0)
                {
                    // ItemNode children are read only when no TriggerSet elements were found, so
                    // trigger sets take priority. Each child HierItem loads its own subtree
                    // recursively, with this item as its parent.
                    XmlNodeList xmlChildren = node.SelectNodes(DESCDATA_ITEMNODE);
                    foreach (XmlNode child in xmlChildren)
                    {
                        HierItem h = new HierItem(_model, this);
                        h.LoadFromXML(child);
                        // we don't create an assocoated TriggerSet. We show our parent instead!
                        m_childCollection.Add(h);
                    }
                }

                OnNotifyPropertyChanged("TriggerSets");
            }
            catch (Exception ex)
            {
                // On any exception the error is traced and shown in a message box, and loading
                // stops. Fields and children read before the failure keep their new values.
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// Setting IsExpanded also opens every ancestor. The recursion then opens every descendant,
        /// whether it is a TriggerSet or a HierItem.
        /// </summary>
        public override void ExpandAll()
        {
            IsExpanded = true;
            foreach (TriggerTreeBusinessEntity entity in this.ChildItems)
            {
                entity.ExpandAll();
            }
        }

        /// <summary>
        /// Walks up through HierItem parents until it reaches a TriggerInfo. It returns null at the
        /// root, or when a parent is neither a TriggerInfo nor a HierItem.
        /// </summary>
        protected TriggerInfo GetAncestorTriggerInfo()
        {
            TriggerInfo retObj = null;

            if (_parent != null)
            {
                if (_parent is TriggerInfo)
                {
                    retObj = _parent as TriggerInfo;
                }
                else if (_parent is HierItem)
                {
                    retObj = (_parent as HierItem).AncestorTriggerInfo;
                }
            }

            return retObj;
        }

    }

    /// <summary>
    /// Base for tree nodes. It keeps the parent link, the hosting model, and the selection and
    /// expansion flags that a tree view binds to.
    /// </summary>
    public class TreeCompatibleBusinessEntity : BusinessEntity
    {
        protected TreeCompatibleBusinessEntity _parent = null;
        public bool IsSelected
        {
            get { return _bIsSelected; }
            set
            {
                if (value != IsSelected)
                {
                    _bIsSelected = value;
                    OnNotifyPropertyChanged("IsSelected");

                    // Only selecting a node is reported to the model. Deselecting it, or having no
                    // model, just raises the property change.
                    if (_model != null && IsSelected)
                    {
                        _model.NewSelectedTreeItem(this);
                    }
                }
            }
        }

        public bool IsExpanded
        {
            get { return _bIsExpanded; }
            set
            {
                if (value != IsExpanded)
                {
                    _bIsExpanded = value;
                    OnNotifyPropertyChanged("IsExpanded");

                    // Expanding a node expands its parent, and that chain continues up to the
                    // root, so a deep node is never hidden under a collapsed ancestor. The chain
                    // stops at the first parent that is already expanded, because its setter sees
                    // no change. Collapsing does not spread to other nodes.
                    if (_bIsExpanded == true && _parent != null)
                    {
                        _parent.IsExpanded = true;
                    }
                }
            }
        }

        public TreeCompatibleBusinessEntity ParentEntity
        {
            get
            {
                return _parent;
            }
        }

        protected bool _bIsSelected = false;
        protected bool _bIsExpanded = false;
        protected ITreeHostingViewModel _model;

        /// <summary>
        /// The parent may be null for a root node. The upward expansion and the ancestor lookup
        /// both treat null as the top of the tree.
        /// </summary>
        public TreeCompatibleBusinessEntity(ITreeHostingViewModel model, TreeCompatibleBusinessEntity parent)
        {
            _parent = parent;
            _model = model;
        }

        /// <summary>
        /// The base version expands only this node and its ancestors. HierItem overrides it to
        /// expand its children as well.
        /// </summary>
        public virtual void ExpandAll()
        {
            IsExpanded = true;
        }
    }
}

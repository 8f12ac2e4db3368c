/*
 * Holds the description of one branch column in a flow table: branch and node identity, units, a
 * set of flags, and how cells in the column are edited. The constructor fills the fields straight
 * from attributes of an XML node. It then derives two things from the IsEnabled flag and the
 * product's UseMaxCapRules setting: whether cells bind to their numeric Value or to a locked-down
 * text, and the text shown for such locked cells. Public setters raise change notification only
 * when the value actually changes, and Clone gives a shallow copy that shares the same product.
 */
using System;
using System.Xml;
using System.Windows;
using System.Diagnostics;

using ParallelBlockGrid.MVVMHelper;

namespace ParallelBlockGrid.Model.FlowTable
{
    public class BranchColumn : ViewModelBase, ICloneable
    {
        /// <summary>
        /// Each DESCDATA_ name is used as the XML attribute read in LoadFromXML and, for most
        /// properties, as the name passed to OnNotifyPropertyChanged, so renaming one changes the
        /// stored format and the bound property name together.
        /// </summary>
        public const string DESCDATA_BRANCHTAG = "BranchTag";
        public const string DESCDATA_BRANCHNAME = "BranchName";
        public const string DESCDATA_BRANCHNUM = "BranchNum";
        public const string DESCDATA_NODETAG = "NodeTag";
        public const string DESCDATA_NODENAME = "NodeName";
        public const string DESCDATA_NODENUM = "NodeNum";
        public const string DESCDATA_NODEUNITS = "NodeUnits";

        public const string DESCDATA_ISENABLED = "IsEnabled";
        public const string DESCDATA_ISINTERMEDIATE = "IsIntermediate";
        public const string DESCDATA_ISLOCKEDTONORMALCAP = "IsLockedToNormalCap";
        public const string DESCDATA_ISBOTTLENECK = "IsBottleneck";
        public const string DESCDATA_ISAUTODEFAULT = "IsAutoDefault";
        public const string DESCDATA_ISNONPURGE = "IsNonPurge";
        public const string DESCDATA_ISDISPLAYED = "IsDisplayed";

        /// <summary>
        /// These two serve only as XML attribute names; ColumnName and RelatedItemTag notify under
        /// their own property names instead.
        /// </summary>
        public const string DESCDATA_COLNAME = "ColName";
        public const string DESCDATA_RELATEDTAG = "RelatedTag";
        /// <summary>
        /// The owning product; LoadFromXML and UpdateLockedDownCellDisplayValue read its
        /// UseMaxCapRules, so it must be set before loading.
        /// </summary>
        protected FlowProductVM _product = null;

        protected string _strBranchName = "";
        protected int _nBranchNum = 0;
        protected int _tagBranch = 0;
        protected string _strNodeName = "";
        protected int _nNodeNum = 0;
        protected int _tagNode = 0;
        protected string _strNodeUnits = "";
        protected bool _bIsEnabled = false;
        protected bool _bIsIntermediate = false;
        protected bool _bIsLockedToNormalCap = false;
        protected bool _bIsBottleneck = false;
        protected bool _bIsAutoDefault = false;
        protected bool _bIsNonPurge = false;
        protected bool _bIsDisplayed = false;
        /// <summary>
        /// Text shown in place of a number for locked cells; computed during load by
        /// UpdateLockedDownCellDisplayValue.
        /// </summary>
        protected string _strLockedDownCellDisplayValue = "";
        protected string _strColumnName = "";
        protected int _tagRelatedItem = 0;

        /// <summary>
        /// Name of the cell property the grid binds to, either Value or LockedDownValueString,
        /// matching property names on BranchValVM.
        /// </summary>
        protected string _strBindingProperty = "";
        /// <summary>
        /// Stays double for editable numeric columns and becomes string when the column is locked
        /// under max-cap rules.
        /// </summary>
        protected Type _typeEditAs = typeof(double);

        /// <summary>
        /// Every setter below compares with the current value first, so assigning the same value
        /// raises no notification.
        /// </summary>
        public FlowProductVM Product
        {
            get { return _product; }
            set 
            {
                if ( this.Product != value )
                {
                    _product = value;
                    OnNotifyPropertyChanged("Product");
                }
            }
        }

        public String BranchName
        {
            get { return _strBranchName; }
            set 
            {
                if ( this.BranchName != value )
                {
                    _strBranchName = value;
                    OnNotifyPropertyChanged(DESCDATA_BRANCHNAME);
                }
            }
        }

        public Int32 BranchNum
        {
            get { return _nBranchNum; }
            set 
            {
                if ( this.BranchNum != value )
                {
                    _nBranchNum = value;
                    OnNotifyPropertyChanged(DESCDATA_BRANCHNUM);
                }
            }
        }

        /// <summary>
        /// BranchValVM.BranchTag exposes this for each cell, returning 0 when a cell has no column.
        /// </summary>
        public int BranchTag
        {
            get { return _tagBranch; }
            set
            {
                if (this.BranchTag != value)
                {
                    _tagBranch = value;
                    OnNotifyPropertyChanged(DESCDATA_BRANCHTAG);
                }
            }
        }

        public String NodeName
        {
            get { return _strNodeName; }
            set 
            {
                if ( this.NodeName != value )
                {
                    _strNodeName = value;
                    OnNotifyPropertyChanged(DESCDATA_NODENAME);
                }
            }
        }

        public String NodeUnits
        {
            get { return _strNodeUnits; }
            set 
            {
                if ( this.NodeUnits != value )
                {
                    _strNodeUnits = value;
                    OnNotifyPropertyChanged(DESCDATA_NODEUNITS);
                }
            }
        }

        public Int32 NodeNum
        {
            get { return _nNodeNum; }
            set 
            {
                if ( this.NodeNum != value )
                {
                    _nNodeNum = value;
                    OnNotifyPropertyChanged(DESCDATA_NODENUM);
                }
            }
        }

        public int NodeTag
        {
            get { return _tagNode; }
            set
            {
                if (this.NodeTag != value)
                {
                    _tagNode = value;
                    OnNotifyPropertyChanged(DESCDATA_NODETAG);
                }
            }
        }

        public String ColumnName
        {
            get { return _strColumnName; }
            set 
            {
                if ( this.ColumnName != value )
                {
                    _strColumnName = value;
                    OnNotifyPropertyChanged("ColumnName");
                }
            }
        }

        public int RelatedItemTag
        {
            get { return _tagRelatedItem; }
            set
            {
                if (this.RelatedItemTag != value)
                {
                    _tagRelatedItem = value;
                    OnNotifyPropertyChanged("RelatedItemTag");
                }
            }
        }

        /// <summary>
        /// Changing this or the bottleneck and normal-cap flags after load does not recompute the
        /// locked-down text, EditAsType or BindingProperty; within this class only LoadFromXML
        /// calls UpdateLockedDownCellDisplayValue.
        /// </summary>
        public bool IsEnabled
        {
            get { return _bIsEnabled; }
            set 
            {
                if ( this.IsEnabled != value )
                {
                    _bIsEnabled = value;
                    OnNotifyPropertyChanged(DESCDATA_ISENABLED);
                }
            }
        }

        public bool IsIntermediate
        {
            get { return _bIsIntermediate; }
            set 
            {
                if ( this.IsIntermediate != value )
                {
                    _bIsIntermediate = value;
                    OnNotifyPropertyChanged(DESCDATA_ISINTERMEDIATE);
                }
            }
        }

        public bool IsLockedToNormalCap
        {
            get { return _bIsLockedToNormalCap; }
            set
            {
                if (this.IsLockedToNormalCap != value)
                {
                    _bIsLockedToNormalCap = value;
                    OnNotifyPropertyChanged(DESCDATA_ISLOCKEDTONORMALCAP);
                }
            }
        }

        public bool IsBottleneck
        {
            get { return _bIsBottleneck; }
            set 
            {
                if ( this.IsBottleneck != value )
                {
                    _bIsBottleneck = value;
                    OnNotifyPropertyChanged(DESCDATA_ISBOTTLENECK);
                }
            }
        }

        public bool IsAutoDefault
        {
            get { return _bIsAutoDefault; }
            set 
            {
                if ( this.IsAutoDefault != value )
                {
                    _bIsAutoDefault = value;
                    OnNotifyPropertyChanged(DESCDATA_ISAUTODEFAULT);
                }
            }
        }

        public bool IsNonPurge
        {
            get { return _bIsNonPurge; }
            set 
            {
                if ( this.IsNonPurge != value )
                {
                    _bIsNonPurge = value;
                    OnNotifyPropertyChanged(DESCDATA_ISNONPURGE);
                }
            }
        }

        public bool IsDisplayed
        {
            get { return _bIsDisplayed; }
            set 
            {
                if ( this.IsDisplayed != value )
                {
                    _bIsDisplayed = value;
                    OnNotifyPropertyChanged(DESCDATA_ISDISPLAYED);
                }
            }
        }

        /// <summary>
        /// Notification name for LockedDownCellDisplayValueString, raised only through its setter,
        /// not when the load step writes the field.
        /// </summary>
        public const string LockedDownCellDisplayValueStringProperty = "LockedDownCellDisplayValueString";
        
        public String LockedDownCellDisplayValueString
        {
            get { return _strLockedDownCellDisplayValue; }
            set 
            {
                if ( value != this.LockedDownCellDisplayValueString )
                {
                    _strLockedDownCellDisplayValue = value;
                    OnNotifyPropertyChanged(LockedDownCellDisplayValueStringProperty);
                }
            }

        }

        /// <summary>
        /// Read-only; fixed by LoadFromXML when the column is constructed.
        /// </summary>
        public Type EditAsType { get { return _typeEditAs; } }

        public string BindingProperty { get { return _strBindingProperty; } }

        public BranchColumn(FlowProductVM product, XmlNode nodeColumn)
        {
            // Stored before LoadFromXML runs because the load reads the product's UseMaxCapRules.
            _product = product;
            LoadFromXML(nodeColumn);
        }

        #region "ICloneable Implementation"

            /// <summary>
            /// MemberwiseClone makes a shallow copy: value fields are duplicated, while the product
            /// and Type references are shared with the original.
            /// </summary>
            public object Clone()
            {
                return this.MemberwiseClone();
            }
        
        #endregion


        #region "Internal Methods"

            /// <summary>
            /// Reads each attribute by ref straight into the backing fields, bypassing the setters,
            /// so no change notifications fire during construction; each call supplies the fallback
            /// default for its field.
            /// </summary>
            protected void LoadFromXML(XmlNode nodeTable)
            {
                try
                {
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_BRANCHNAME, ref _strBranchName, "");
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_BRANCHTAG, ref _tagBranch, 0);
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_BRANCHNUM, ref _nBranchNum, 0);
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_NODENAME, ref _strNodeName, "");
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_NODETAG, ref _tagNode, 0);
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_NODENUM, ref _nNodeNum, 0);
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_NODEUNITS, ref _strNodeUnits, "");
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISENABLED, ref _bIsEnabled, false);
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISINTERMEDIATE, ref _bIsIntermediate, false);
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISLOCKEDTONORMALCAP, ref _bIsLockedToNormalCap, false );
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISBOTTLENECK, ref _bIsBottleneck, false);
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISAUTODEFAULT, ref _bIsAutoDefault, false);
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISNONPURGE, ref _bIsNonPurge, false);
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISDISPLAYED, ref _bIsDisplayed, false);
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_COLNAME, ref _strColumnName, "");
                    XMLUtils.GetAttributeValue(nodeTable, DESCDATA_RELATEDTAG, ref _tagRelatedItem, 0);

                    // Derives the editing mode: a disabled column under max-cap rules is shown as
                    // text bound to LockedDownValueString, otherwise cells bind to Value as
                    // double.
                    _strBindingProperty = "Value";
                    if (!_bIsEnabled && _product.UseMaxCapRules)
                    {
                        _typeEditAs = typeof(string);
                        _strBindingProperty = "LockedDownValueString";
                    }


                    // Must run after the flags above are loaded, since it reads IsEnabled,
                    // IsBottleneck and IsLockedToNormalCap.
                    UpdateLockedDownCellDisplayValue();
                }
                catch (Exception e)
                {
                    // An exception stops the remaining reads; fields read before it keep their
                    // loaded values, the rest keep their initial defaults, and the object is still
                    // constructed.
                    Trace.WriteLine(e.Message + e.StackTrace);
                }
            }

            /// <summary>
            /// Clears the text, then fills it only for a disabled column under max-cap rules: not a
            /// bottleneck gives No Bottleneck, a bottleneck locked to normal capacity gives As
            /// Normal, and a bottleneck not locked leaves it empty. An enabled column always gets
            /// an empty string. The field is written directly, so no notification is raised.
            /// </summary>
            protected void UpdateLockedDownCellDisplayValue()
            {
                _strLockedDownCellDisplayValue = "";

                if (!_bIsEnabled && _product.UseMaxCapRules)
                {
                    if (!_bIsBottleneck)
                    {
                        _strLockedDownCellDisplayValue = "No Bottleneck";
                    }
                    else
                    {
                        if (_bIsLockedToNormalCap)
                        {
                            _strLockedDownCellDisplayValue = "As Normal";
                        }
                    }
                }
            }

        #endregion
    }
}

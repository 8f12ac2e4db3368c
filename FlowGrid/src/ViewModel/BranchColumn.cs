/*
 * Holds one grid column's branch and node settings as change-notifying properties, filled once
 * from the attributes of an XML element when the object is constructed. The constructor stores the
 * owner control and product first, because LoadFromXML reads the product's IsTaro and
 * UseMaxCapRules flags. Those flags, together with the loaded enabled and distribution values,
 * decide whether the cell edits as a double bound to "Value" or as a string bound to
 * "LockedDownValueString". They also decide the text shown in locked cells. Each setter raises a
 * notification only when the value really changes.
 */
using System;
using System.Windows;
using System.Xml;
using OBBEBEX.Shared;
using FlowGrid.MVVMHelper;
using FlowGrid.View;
using Infragistics.Windows.DataPresenter;

namespace FlowGrid.ViewModel;

/// <summary>
/// Implements ICloneable through MemberwiseClone, so a clone shares the product, owner control and
/// FieldInfoTagItem references with its source.
/// </summary>
public class BranchColumn : ViewModelBase, ICloneable
{
    /// <summary>
    /// LoadFromXML casts the integer in the DemandDistribution attribute straight to this enum, so
    /// the numeric order of these members must match the stored values: eDistNone is 0,
    /// eDistConstant is 1, and so on up to eDistWeibul at 7.
    /// </summary>
    public enum VarRateDistributionKind
    {
        eDistNone = 0,
        eDistConstant,
        eDistRectangular,
        eDistTriangular,
        eDistNormal,
        eDistCDF,
        eDistTable,
        eDistWeibul
    }

    protected FlowGridCtrl _ownerCtrl;

    /// <summary>
    /// Must be set before LoadFromXML runs, because the edit mode and the locked-cell text depend
    /// on this product's flags.
    /// </summary>
    protected FlowProductVM _product;

    protected int                   _nBranchNum;
    protected string                _strBranchName = "";
    protected int                   _tagBranch;
    protected double                _nodeCapacity;
    protected bool                  _nodeBoostRecovery;
    protected int                   _nNodeNum;
    protected string                _strNodeName = "";
    protected string                _strNodeUnits = "";
    protected int                   _tagNode;
    protected DateTime?             _dtNodePhaseIn;
    protected DateTime?             _dtNodePhaseOut;
    protected bool                  _bIsEnabled;
    protected bool                  _bIsIntermediate;
    protected bool                  _bIsLockedToNormalCap;
    protected bool                  _bIsBottleneck;
    protected bool                  _bIsAutoDefault;
    protected bool                  _bIsNonPurge;
    protected bool                  _bIsDisplayed;
    protected string                _strLockedDownCellDisplayValue = "";
    protected string                _strColumnName = "";
    protected int                   _tagRelatedItem;
    protected string                _strBindingProperty = "";
    /// <summary>
    /// Stays double unless LoadFromXML switches the column to string editing for a locked or
    /// non-constant-distribution cell.
    /// </summary>
    protected Type                   _typeEditAs = typeof(double);
    /// <summary>
    /// LoadFromXML overwrites this value with the cast of a local that starts at 0.
    /// </summary>
    protected VarRateDistributionKind _demandDistribution = VarRateDistributionKind.eDistConstant;

    public FlowProductVM Product
    {
        get => _product;
        set
        {
            if (Product != value)
            {
                _product = value;
                OnNotifyPropertyChanged("Product");
            }
        }
    }

    /// <summary>
    /// Returns false when no product is attached, so a null product takes the non-Taro path in
    /// LoadFromXML.
    /// </summary>
    public bool IsTaro => Product?.IsTaro == true;

    public string BranchName
    {
        get => _strBranchName;
        set
        {
            if (BranchName != value)
            {
                _strBranchName = value;
                OnNotifyPropertyChanged(DESCDATA_BRANCHNAME);
            }
        }
    }

    public int BranchNum
    {
        get => _nBranchNum;
        set
        {
            if (BranchNum != value)
            {
                _nBranchNum = value;
                OnNotifyPropertyChanged(DESCDATA_BRANCHNUM);
            }
        }
    }

    public int BranchTag
    {
        get => _tagBranch;
        set
        {
            if (BranchTag != value)
            {
                _tagBranch = value;
                OnNotifyPropertyChanged(DESCDATA_BRANCHTAG);
            }
        }
    }

    public string NodeName
    {
        get => _strNodeName;
        set
        {
            if (NodeName != value)
            {
                _strNodeName = value;
                OnNotifyPropertyChanged(DESCDATA_NODENAME);
            }
        }
    }

    public double NodeCapacity
    {
        get => _nodeCapacity;
        set
        {
            // Values within 0.0001 of the current capacity count as unchanged. For example,
            // setting 10.00005 when the capacity is 10 stores nothing and raises no notification.
            if (Math.Abs(NodeCapacity - value) > 0.0001)
            {
                _nodeCapacity = value;
                OnNotifyPropertyChanged(DESCDATA_NODECAPACITY);
            }
        }
    }

    public string NodeUnits
    {
        get => _strNodeUnits;
        set
        {
            if (NodeUnits != value)
            {
                _strNodeUnits = value;
                OnNotifyPropertyChanged(DESCDATA_NODEUNITS);
            }
        }
    }

    public bool NodeBoostRecovery
    {
        get => _nodeBoostRecovery;
        set
        {
            if (value == NodeBoostRecovery)
                return;

            _nodeBoostRecovery = value;
            OnNotifyPropertyChanged(DESCDATA_NODEBOOSTRECOVERY);
        }
    }

    public int NodeNum
    {
        get => _nNodeNum;
        set
        {
            if (NodeNum != value)
            {
                _nNodeNum = value;
                OnNotifyPropertyChanged(DESCDATA_NODENUM);
            }
        }
    }

    public int NodeTag
    {
        get => _tagNode;
        set
        {
            if (NodeTag != value)
            {
                _tagNode = value;
                OnNotifyPropertyChanged(DESCDATA_NODETAG);
            }
        }
    }

    /// <summary>
    /// These flags are derived from the dates and raise no change notification of their own, so
    /// bindings to them do not refresh when a date changes.
    /// </summary>
    public bool NodePhaseInDefined => NodePhaseInDate.HasValue;
    public bool NodePhaseOutDefined => NodePhaseOutDate.HasValue;

    public DateTime? NodePhaseInDate
    {
        get => _dtNodePhaseIn;
        set
        {
            if (NodePhaseInDate != value)
            {
                _dtNodePhaseIn = value;
                OnNotifyPropertyChanged("NodePhaseInDate");
            }
        }
    }

    public DateTime? NodePhaseOutDate
    {
        get => _dtNodePhaseOut;
        set
        {
            if (NodePhaseOutDate != value)
            {
                _dtNodePhaseOut = value;
                OnNotifyPropertyChanged("NodePhaseOutDate");
            }
        }
    }

    /// <summary>
    /// No notification is raised under this property's own name. The DemandDistributionType setter
    /// instead tells FieldInfoTagItem to refresh "DistributionString".
    /// </summary>
    public string DemandDistributionString => GetDemandDistributionColumnDisplayName(DemandDistributionType);

    public VarRateDistributionKind DemandDistributionType
    {
        get => _demandDistribution;
        set
        {
            if (DemandDistributionType != value)
            {
                _demandDistribution = value;
                OnNotifyPropertyChanged("DemandDistributionType");
                // The null-conditional call means nothing extra happens until an external caller
                // assigns FieldInfoTagItem.
                FieldInfoTagItem?.NotifyPropertyChanged("DistributionString");
            }
        }
    }

    public string ColumnName
    {
        get => _strColumnName;
        set
        {
            if (ColumnName != value)
            {
                _strColumnName = value;
                OnNotifyPropertyChanged("ColumnName");
            }
        }
    }

    public int RelatedItemTag
    {
        get => _tagRelatedItem;
        set
        {
            if (RelatedItemTag != value)
            {
                _tagRelatedItem = value;
                OnNotifyPropertyChanged("RelatedItemTag");
            }
        }
    }


    public bool IsEnabled
    {
        get => _bIsEnabled;
        set
        {
            if (IsEnabled != value)
            {
                _bIsEnabled = value;
                OnNotifyPropertyChanged(DESCDATA_ISENABLED);
            }
        }
    }


    public bool IsIntermediate
    {
        get => _bIsIntermediate;
        set
        {
            if (IsIntermediate != value)
            {
                _bIsIntermediate = value;
                OnNotifyPropertyChanged(DESCDATA_ISINTERMEDIATE);
            }
        }
    }

    public bool IsLockedToNormalCap
    {
        get => _bIsLockedToNormalCap;
        set
        {
            if (IsLockedToNormalCap != value)
            {
                _bIsLockedToNormalCap = value;
                OnNotifyPropertyChanged(DESCDATA_ISLOCKEDTONORMALCAP);
            }
        }
    }


    public bool IsBottleneck
    {
        get => _bIsBottleneck;
        set
        {
            if (IsBottleneck != value)
            {
                _bIsBottleneck = value;
                OnNotifyPropertyChanged(DESCDATA_ISBOTTLENECK);
            }
        }
    }


    public bool IsAutoDefault
    {
        get => _bIsAutoDefault;
        set
        {
            if (IsAutoDefault != value)
            {
                _bIsAutoDefault = value;
                OnNotifyPropertyChanged(DESCDATA_ISAUTODEFAULT);
            }
        }
    }


    public bool IsNonPurge
    {
        get => _bIsNonPurge;
        set
        {
            if (IsNonPurge != value)
            {
                _bIsNonPurge = value;
                OnNotifyPropertyChanged(DESCDATA_ISNONPURGE);
            }
        }
    }


    public bool IsDisplayed
    {
        get => _bIsDisplayed;
        set
        {
            if (IsDisplayed != value)
            {
                _bIsDisplayed = value;
                OnNotifyPropertyChanged(DESCDATA_ISDISPLAYED);
            }
        }
    }
    /// <summary>
    /// Exposed as a constant so that the notification name and any external binding use the same
    /// string.
    /// </summary>
    public const string LockedDownCellDisplayValueStringProperty = "LockedDownCellDisplayValueString";

    public string LockedDownCellDisplayValueString
    {
        get => _strLockedDownCellDisplayValue;
        set
        {
            if (value != LockedDownCellDisplayValueString)
            {
                _strLockedDownCellDisplayValue = value;
                OnNotifyPropertyChanged(LockedDownCellDisplayValueStringProperty);
            }
        }
    }


    /// <summary>
    /// Both values are read-only and fixed by LoadFromXML. After construction, no code here changes
    /// the edit type or the binding path.
    /// </summary>
    public Type EditAsType => _typeEditAs;
    public string BindingProperty => _strBindingProperty;
    /// <summary>
    /// Null until assigned from outside. DemandDistributionType uses it to push a refresh of the
    /// distribution text.
    /// </summary>
    public FieldInfoTag FieldInfoTagItem { get; set; }

    /// <summary>
    /// Loading happens inside the constructor, so a badly formed element produces a message box
    /// during construction instead of an exception for the caller.
    /// </summary>
    public BranchColumn(FlowGridCtrl ownerCtrl, FlowProductVM product, XmlNode nodeColumn)
    {
        _ownerCtrl = ownerCtrl;
        _product = product;
        LoadFromXML(nodeColumn);
    }

    public object Clone() => MemberwiseClone();

    /// <summary>
    /// These names serve as XML attribute names in LoadFromXML, and most also serve as
    /// property-change names. The two OADate names are used only as attributes, because the date
    /// properties notify under "NodePhaseInDate" and "NodePhaseOutDate".
    /// </summary>
    public const string DESCDATA_BRANCHTAG = "BranchTag";
    public const string DESCDATA_BRANCHNAME = "BranchName";
    public const string DESCDATA_BRANCHNUM = "BranchNum";
    public const string DESCDATA_NODETAG = "NodeTag";
    public const string DESCDATA_NODENAME = "NodeName";
    public const string DESCDATA_NODENUM = "NodeNum";
    public const string DESCDATA_NODECAPACITY = "NodeCapacity";
    public const string DESCDATA_NODEUNITS = "NodeUnits";
    public const string DESCDATA_NODEBOOSTRECOVERY = "NodeBoostRecovery";
    public const string DESCDATA_NODEPHASEINOADATE = "NodePhaseInOADate";
    public const string DESCDATA_NODEPHASEOUTOADATE = "NodePhaseOutOADate";
    public const string DESCDATA_ISENABLED = "IsEnabled";
    public const string DESCDATA_ISINTERMEDIATE = "IsIntermediate";
    public const string DESCDATA_ISLOCKEDTONORMALCAP = "IsLockedToNormalCap";
    public const string DESCDATA_ISBOTTLENECK = "IsBottleneck";
    public const string DESCDATA_ISAUTODEFAULT = "IsAutoDefault";
    public const string DESCDATA_ISNONPURGE = "IsNonPurge";
    public const string DESCDATA_ISDISPLAYED = "IsDisplayed";
    public const string DESCDATA_COLNAME = "ColName";
    public const string DESCDATA_RELATEDTAG = "RelatedTag";
    public const string DESCDATA_DEMANDDISTRIBUTION = "DemandDistribution";

    /// <summary>
    /// Writes the backing fields by reference, so only the two phase-date properties, which go
    /// through their setters, raise notifications while loading. Any exception stops loading at
    /// that point, leaving the fields read so far and defaults for the rest.
    /// </summary>
    protected void LoadFromXML(XmlNode nodeTable)
    {
        try
        {
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_BRANCHNAME, ref _strBranchName);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_BRANCHTAG, ref _tagBranch);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_BRANCHNUM, ref _nBranchNum);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_NODENAME, ref _strNodeName);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_NODETAG, ref _tagNode);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_NODENUM, ref _nNodeNum);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_NODECAPACITY, ref _nodeCapacity);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_NODEUNITS, ref _strNodeUnits);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_NODEBOOSTRECOVERY, ref _nodeBoostRecovery);
            // Phase dates are stored as OLE Automation day counts. These locals start at 0 so that
            // an attribute left unread counts as having no date.
            var oadatePhaseIn = 0.0;
            var oadatePhaseOut = 0.0;
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_NODEPHASEINOADATE, ref oadatePhaseIn);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_NODEPHASEOUTOADATE, ref oadatePhaseOut);
            // A magnitude of 0.1 or less means no date: 0.0 becomes null, while 1.0 is converted
            // by DateTime.FromOADate. A value outside the range FromOADate accepts throws
            // ArgumentException, which lands in the catch block below.
            NodePhaseInDate = Math.Abs(oadatePhaseIn) <= 0.1 ? null : DateTime.FromOADate(oadatePhaseIn);
            NodePhaseOutDate = Math.Abs(oadatePhaseOut) <= 0.1 ? null : DateTime.FromOADate(oadatePhaseOut);

            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISENABLED, ref _bIsEnabled);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISINTERMEDIATE, ref _bIsIntermediate);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISLOCKEDTONORMALCAP, ref _bIsLockedToNormalCap);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISBOTTLENECK, ref _bIsBottleneck);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISAUTODEFAULT, ref _bIsAutoDefault);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISNONPURGE, ref _bIsNonPurge);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_ISDISPLAYED, ref _bIsDisplayed);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_COLNAME, ref _strColumnName);
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_RELATEDTAG, ref _tagRelatedItem);
            var distribution = 0;
            XMLUtils.GetAttributeValue(nodeTable, DESCDATA_DEMANDDISTRIBUTION, ref distribution);
            // The cast performs no range check. An integer outside the listed members is kept as
            // is and matches no case in GetDemandDistributionColumnDisplayName.
            _demandDistribution = (VarRateDistributionKind)distribution;

            // The default binding path, kept unless one of the locked cases below applies.
            _strBindingProperty = "Value";

            // For Taro products only the distribution decides the edit mode: eDistNormal (4)
            // switches to string editing, while eDistConstant keeps double. For other products, a
            // column that is disabled while the product uses max-cap rules is edited as a locked
            // string, regardless of its distribution.
            if (IsTaro)
            {
                // The literal 0 converts implicitly to the enum, so this first test excludes
                // eDistNone.
                if (_demandDistribution != 0 && VarRateDistributionKind.eDistConstant != _demandDistribution)
                {
                    _typeEditAs = typeof(string);
                    _strBindingProperty = "LockedDownValueString";
                }
            }
            else if (!_bIsEnabled && _product.UseMaxCapRules)
            {
                _typeEditAs = typeof(string);
                _strBindingProperty = "LockedDownValueString";
            }

            // Must run after the enabled, bottleneck and locked-to-normal flags have been read
            // above, because the display text is computed only from them.
            UpdateLockedDownCellDisplayValue();
        }
        catch (Exception e)
        {
            // Reports the failure both to trace listeners and to the user, titled with the
            // control's product name. It does not rethrow.
            System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
            MessageBox.Show(e.Message, FlowGridCtrl.ProductName);
        }
    }

    /// <summary>
    /// Sets the field directly, so no change notification is raised for
    /// LockedDownCellDisplayValueString. Enabled columns, and products that do not use max-cap
    /// rules, get an empty string. A disabled column gets "No Bottleneck" when it is not a
    /// bottleneck, "As Normal" when it is a bottleneck locked to normal capacity, and an empty
    /// string when it is a bottleneck that is not locked.
    /// </summary>
    protected void UpdateLockedDownCellDisplayValue()
    {
        _strLockedDownCellDisplayValue = "";

        if (_bIsEnabled)
            return;

        // For a disabled column this dereferences _product, so the product must be set before this
        // method runs.
        if (!_product.UseMaxCapRules)
            return;

        if (!_bIsBottleneck)
            _strLockedDownCellDisplayValue = "No Bottleneck";
        else if (_bIsLockedToNormalCap)
            _strLockedDownCellDisplayValue = "As Normal";
    }

    /// <summary>
    /// Convenience overload that reads this column's loaded distribution kind.
    /// </summary>
    public string GetDemandDistributionColumnDisplayName() => GetDemandDistributionColumnDisplayName(_demandDistribution);

    /// <summary>
    /// Maps each listed kind to its display text, for example eDistWeibul to "Weibull". Any
    /// unlisted value falls through and returns the initial empty string.
    /// </summary>
    public static string GetDemandDistributionColumnDisplayName(VarRateDistributionKind distribution)
    {
        var strDisplayName = "";
        switch (distribution)
        {
            case VarRateDistributionKind.eDistNone:
                strDisplayName = "None";
                break;
            case VarRateDistributionKind.eDistConstant:
                strDisplayName = "Constant";
                break;
            case VarRateDistributionKind.eDistRectangular:
                strDisplayName = "Rectangular";
                break;
            case VarRateDistributionKind.eDistTriangular:
                strDisplayName = "Triangular";
                break;
            case VarRateDistributionKind.eDistNormal:
                strDisplayName = "Normal";
                break;
            case VarRateDistributionKind.eDistCDF:
                strDisplayName = "CDF";
                break;
            case VarRateDistributionKind.eDistTable:
                strDisplayName = "Table";
                break;
            case VarRateDistributionKind.eDistWeibul:
                strDisplayName = "Weibull";
                break;
        }

        return strDisplayName;
    }
}

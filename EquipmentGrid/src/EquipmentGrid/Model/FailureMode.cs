/*
 * Models one failure-mode row of the equipment grid as bindable properties that raise change
 * notifications: element identity, capacity losses, mode code, failure and repair distributions,
 * maintenance profile, triggers and disable flags. LoadFromXML fills the fields from the
 * comma-separated inner text of a node, resolves names through the owning view model and converts
 * parameters to display form; SaveToXML converts them back and writes named attributes.
 * SensitivityManagerBaseLoadCompleted must run once the owner's lists exist; it re-resolves
 * references and snapshots the base values that the ModifiedFromBase flags and tooltips compare
 * against. ValidateData supplies the row and column error text.
 */
#nullable enable

using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using OBBEBEX.Shared;
using ExtensionMethods;
using static EquipmentGrid.EquipmentGridCtrl;

namespace EquipmentGrid.Model {
  /// <summary>
  /// A grid row for one unscheduled failure mode. Most setters ignore a write equal to the current
  /// value, so repeated binding updates raise no extra notifications. Most string setters turn null
  /// into "" first, so those fields are never null after a write.
  /// </summary>
  public class FailureMode : HierObject, IEditableObject {
    /// <summary>
    /// Read from column 26 of a non-Trail row by a plain int cast, so the stored numbers must stay
    /// 0, 1 and 2. The field keeps its default, eNoError (0), when the row has fewer columns.
    /// </summary>
    public enum ErrorState {
      eNoError = 0,
      eWarning = 1,
      eError = 2
    }
    /// <summary>
    /// Members take sequential values from 0 (eFailDemandLoad) to 24 (eFailLogNormal). LoadFromXML
    /// casts column 15 straight to this type and FailureTypeInt casts any int, so inserting or
    /// reordering members changes what stored rows mean; only appending keeps existing codes
    /// intact.
    /// </summary>
    public enum FailureType {
      eFailDemandLoad = 0,
      eFailDemandLoadExp,
      eFailExponential,
      eFailNormal,
      eFailRandomFixedProb,
      eFailRandom,
      eFailRectangular,
      eFailTriangular,
      eFailWeibullNoDelay,
      eFailWeibullTimeDelay,
      eFailWeibullAgeAtStart,
      eFailWeibullTimeDelayFirst,
      /// <summary>
      /// Takes no parameters, so every failure parameter cell is marked not required.
      /// </summary>
      eFailNone,
      eFailFlaringLimit,
      eFailDemandOpChecks,
      eFailDemandPlatformArrival,
      eFailDemandPlatformDep,
      eFailDemandAllStationsArrival,
      eFailDemandAllStationsDep,
      eFailDemandStartStations,
      eFailDemandEnRoute,
      /// <summary>
      /// For this type parameter 1 holds the table tag as a double, not a typed value; the table
      /// name lives in m_strFailureParam1CDF.
      /// </summary>
      eFailDistributionTable,
      /// <summary>
      /// Takes no parameters in the grid, yet SaveToXML writes a fixed value into parameter 1 for
      /// it.
      /// </summary>
      eFailBufferLevelTrigger,
      eFailMeanMiles,
      /// <summary>
      /// Value 24, the last member, so the highest code that casts to a named failure type.
      /// </summary>
      eFailLogNormal
    }
    /// <summary>
    /// Values run 0 to 12 in order, with eRepSeasonal fixed at 99. An int between 13 and 98 casts
    /// to an unnamed value whose text is "" and whose parameter count is 0.
    /// </summary>
    public enum RepairType {
      eRepConditional = 0,
      eRepConstRepairTime,
      eRepExponential,
      eRepLogNormal,
      eRepNormal,
      eRepRectangular,
      eRepSeasonalLogNormal,
      eRepTriangular,
      eRepWeibullNoDelay,
      eRepWeibullTimeDelay,
      eRepNone,
      eRepMultiShot,
      eRepDistributionTable,
      eRepSeasonal = 99
    }

    /// <summary>
    /// Composite format for the sensitivity tooltips; {0} receives the base value, for example
    /// "Base case value is Weibull (no delay)" for a changed failure type. The numeric tooltips
    /// append "%" or the base type name after it.
    /// </summary>
    public const string kstrBaseCaseValue = "Base case value is {0}";

    /// <summary>
    /// Names of the XML attributes that SaveToXML writes. LoadFromXML does not read them by name;
    /// it takes its values from the comma-separated inner text by position, with only the ID
    /// attribute read as an attribute.
    /// </summary>
    public const string DESCDATA_FAILUREMODEENTRY = "Unsched.FailureMode";
    const string DESCDATA_DYNCREATENAME = "_DYNCREATE";
    const string DESCDATA_ELEMENTTAG = "ElementTag";
    const string DESCDATA_ELEMENTDESC = "ElementDesc";
    const string DESCDATA_ELEMENTCATEGORY = "ElementCategory";
    const string DESCDATA_ELEMENTTAGSTRING = "ElementTagString";
    const string DESCDATA_SUBSYSTEMTAG = "SubsystemTag";
    const string DESCDATA_SUBSYSTEMDESC = "SubsystemDesc";
    const string DESCDATA_CAPLOSSFAIL = "CapLossAtFailure";
		const string DESCDATA_CAPLOSSREP = "CapLossAtRepair";
		const string DESCDATA_CAPLOSSEQUATION = "CapLossEquation";
    const string DESCDATA_USECAPLOSSEQUATION = "UseCapLossEquation";
    const string DESCDATA_SOURCE = "Source";
    const string DESCDATA_FAILMODE = "FailMode";
    const string DESCDATA_ELEMENTDESCMODE = "DescriptionMode";
    const string DESCDATA_FAILURETYPE = "FailureType";
    const string DESCDATA_FAILUREPARAM1 = "FailureParam1";
    const string DESCDATA_FAILUREPARAM2 = "FailureParam2";
    const string DESCDATA_FAILUREPARAM3 = "FailureParam3";
    const string DESCDATA_REPAIRTYPE = "RepairType";
    const string DESCDATA_REPAIRPARAM1 = "RepairParam1";
    const string DESCDATA_REPAIRPARAM2 = "RepairParam2";
    const string DESCDATA_REPAIRPARAM3 = "RepairParam3";
    const string DESCDATA_MAINTENANCEPROFILETAG = "Maintenance";
    const string DESCDATA_DISABLED = "Disabled";

    #region Property Names
    /// <summary>
    /// Names passed to OnNotifyPropertyChanged and, for some, compared with the column name in
    /// ValidateData. Most equal the property they announce, but a few differ: HasTriggersProperty
    /// names HasTriggersText, FailureTypeProperty names FailureTypeProp, MaintenanceProfileProperty
    /// names MaintenanceProfileString, and SubSystemProperty and ElementProperty are raised for
    /// both the tag and the text property.
    /// </summary>
    public const string HierarchyProperty = "Hierarchy";
    public const string SubSystemProperty = "SubSystem";
    public const string ElementProperty = "Element";
    public const string CategoryProperty = "Category";
    public const string TagStringProperty = "TagString";
    public const string ElementDirectlyDisabledProperty = "ElementDirectlyDisabled";
    public const string ElementAncestorDisabledProperty = "ElementAncestorDisabled";
    public const string ElementAncestorEnabledProperty = "ElementAncestorEnabled";
    public const string ElementEffectivelyDisabledProperty = "ElementEffectivelyDisabled";
    public const string FailureModeDirectlyDisabledProperty = "FailureModeDirectlyDisabled";
    public const string FailureModeEffectivelyDisabledProperty = "FailureModeEffectivelyDisabled";
    public const string FailureModeAncestorEnabledProperty = "FailureModeAncestorEnabled";
    public const string DescriptionProperty = "Description";
    public const string CapLossBrushProperty = "CapLossBrush";
    public const string CapLossForegroundBrushProperty = "CapLossForegroundBrush";
    public const string CapLossFailureProperty = "CapLossFailure";
    public const string CapLossFailureTooltipProperty = "CapLossFailureTooltip";
    public const string CapLossRepairProperty = "CapLossRepair";
    public const string CapLossRepairTooltipProperty = "CapLossRepairTooltip";
    public const string CapLossEqnProperty = "CapLossEqn";
    public const string HasCapLossEqnProperty = "HasCapLossEqn";
    public const string UseModeDescriptionProperty = "UseModeDescription";
    public const string ModeDescriptionProperty = "ModeDescription";
    public const string ModeProperty = "Mode";
    public const string SourceProperty = "Source";
    public const string HasTriggersProperty = "HasTriggersText";
    public const string FailureTypeProperty = "FailureTypeProp";
    public const string FailureParam1TypeProperty = "FailureParam1Type";
    public const string FailureParam1TypeBrushProperty = "FailureParam1TypeBrush";
    public const string FailureParam1TypeForegroundBrushProperty = "FailureParam1TypeForegroundBrush";
    public const string NoFailureParam1RequiredProperty = "NoFailureParam1Required";
    public const string FailureParam2TypeProperty = "FailureParam2Type";
    public const string FailureParam2TypeBrushProperty = "FailureParam2TypeBrush";
    public const string FailureParam2TypeForegroundBrushProperty = "FailureParam2TypeForegroundBrush";
    public const string NoFailureParam2RequiredProperty = "NoFailureParam2Required";
    public const string FailureParam3TypeProperty = "FailureParam3Type";
    public const string FailureParam3TypeBrushProperty = "FailureParam3TypeBrush";
    public const string FailureParam3TypeForegroundBrushProperty = "FailureParam3TypeForegroundBrush";
    public const string NoFailureParam3RequiredProperty = "NoFailureParam3Required";
    public const string FailureParam1Property = "FailureParam1";
    public const string FailureParam2Property = "FailureParam2";
    public const string FailureParam3Property = "FailureParam3";
    public const string FailureParam1CDFStringProperty = "FailureParam1CDFString";
    public const string FailureDistTypeIsCDFProperty = "FailureDistTypeIsCDF";
    public const string RepairTypeProperty = "RepairTypeProp";
    public const string RepairParam1TypeProperty = "RepairParam1Type";
    public const string RepairParam1TypeBrushProperty = "RepairParam1TypeBrush";
    public const string RepairParam1TypeForegroundBrushProperty = "RepairParam1TypeForegroundBrush";
    public const string NoRepairParam1RequiredProperty = "NoRepairParam1Required";
    public const string RepairParam2TypeProperty = "RepairParam2Type";
    public const string RepairParam2TypeBrushProperty = "RepairParam2TypeBrush";
    public const string RepairParam2TypeForegroundBrushProperty = "RepairParam2TypeForegroundBrush";
    public const string NoRepairParam2RequiredProperty = "NoRepairParam2Required";
    public const string RepairParam3TypeProperty = "RepairParam3Type";
    public const string RepairParam3TypeBrushProperty = "RepairParam3TypeBrush";
    public const string RepairParam3TypeForegroundBrushProperty = "RepairParam3TypeForegroundBrush";
    public const string NoRepairParam3RequiredProperty = "NoRepairParam3Required";
    public const string RepairParam1Property = "RepairParam1";
    public const string RepairParam2Property = "RepairParam2";
    public const string RepairParam3Property = "RepairParam3";
    public const string RepairParam1CDFStringProperty = "RepairParam1CDFString";
    public const string RepairDistTypeIsCDFProperty = "RepairDistTypeIsCDF";
    public const string MaintenanceProfileProperty = "MaintenanceProfileString";
    #endregion Property Names

    #region Fields
    /// <summary>
    /// The owning view model supplies lookups (descriptions, mode codes, distribution tables,
    /// profiles, type names), display settings and brushes, and receives element updates and create
    /// requests. Many members dereference it directly; only
    /// HookUpMaintenanceProfileObjectAndStringFromTag tests it for null.
    /// </summary>
    protected EquipmentGridViewModel m_ownerCollection;
    /// <summary>
    /// Shallow copy taken by BeginEdit; CancelEdit reads only its MaintenanceProfileString, and
    /// EndEdit clears it.
    /// </summary>
    private FailureMode m_IEditableObjectBackup;
    /// <summary>
    /// True between BeginEdit and EndEdit or CancelEdit; while it is true a second BeginEdit keeps
    /// the first backup.
    /// </summary>
    protected bool m_bIEditableObjectEditing;
    /// <summary>
    /// Defaults to true, but the constructor always overwrites it with its argument; it is read
    /// through IsNewRow.
    /// </summary>
    protected bool m_bIsNewRow = true;
    /// <summary>
    /// Element and subsystem tags come from columns 0 and 1. A column that fails to parse leaves 0,
    /// because int.TryParse sets its out value to 0 on failure.
    /// </summary>
    protected int m_tagSubSystem = 0;
    protected int m_tagElement = 0;
    /// <summary>
    /// Three independent disable flags: the element's own, one inherited from an ancestor of the
    /// element, and the failure mode's own. The effective properties OR them together, and the
    /// effective setters only accept a change while no flag above it is set.
    /// </summary>
    protected bool m_bElementDirectlyDisabled = false;
    protected bool m_bElementAncestorDisabled = false;
    protected bool m_bFailureModeDirectlyDisabled = false;
    protected string m_strHierarchy = "";
    protected string m_strSubSystem = "";
    protected string m_strElement = "";
    protected string m_strElementCategory = "";
    protected string m_strElementTagString = "";
    /// <summary>
    /// Capacity losses as percentages, defaulting to 100; ValidateData accepts 0 to 100 inclusive.
    /// A row with at least 25 columns overwrites both, and an unparseable column gives 0, not 100,
    /// because double.TryParse writes 0 on failure.
    /// </summary>
    protected double m_fCapLossFailure = 100.0;
    protected double m_fCapLossRepair = 100.0;
    /// <summary>
    /// Empty means no equation; HasCapLossEqn, both cap-loss brushes and both cap-loss tooltips
    /// switch on its length.
    /// </summary>
    protected string m_strCapLossEqn = "";
    /// <summary>
    /// Loaded from column 25 in non-Trail rows; ValidateData rejects the eFailDemandLoad failure
    /// type unless it is set.
    /// </summary>
    protected bool m_bPassiveUnitDescendent = false;
    protected bool m_bSuspendParentElementUpdates = false;
    /// <summary>
    /// The mode code text, the code held before the last Mode write (used to back out of a declined
    /// create request), and the matching code object from the owner's list, which supplies
    /// ModeDescription. The object is null when no code matches.
    /// </summary>
    protected string m_strMode = "";
    protected string m_strOldModeCode = "";
    protected FailureModeCode? m_failureModeCode = null;
    /// <summary>
    /// When true, Description shows the mode code's description in place of m_strDescription. It is
    /// loaded from column 9 and also recomputed by the Description setter.
    /// </summary>
    protected bool m_bUseModeDescription = true;
    protected string m_strSource = "";
    /// <summary>
    /// The failure type as display text and as enum, plus the number of parameters it takes. They
    /// start out of step (exponential enum, empty text, count 0) until a load or a FailureTypeProp
    /// write sets all three from one source.
    /// </summary>
    protected string m_strFailureType = "";
    protected FailureType m_failureType = FailureType.eFailExponential;
    protected int m_nNumFailureParams = 0;
    /// <summary>
    /// Failure parameters as held for the grid. For exponential failures shown as a rate, parameter
    /// 1 holds failures per 10^6 hours in place of the stored MTTF. For CDF-table failures it holds
    /// the table tag as a double.
    /// </summary>
    protected double m_fFailureParam1 = 0.0;
    protected double m_fFailureParam2 = 0.0;
    protected double m_fFailureParam3 = 0.0;
    /// <summary>
    /// Tag and name of the failure CDF table. They are filled from parameter 1 by
    /// MapFailureParam1ToDistributionTable for CDF-table types, or from a typed name by
    /// MatchFailureCDFTableToTag.
    /// </summary>
    protected int m_tagFailureCDFTable = 0;
    protected string m_strFailureParam1CDF = "";
    protected string m_strRepairType = "";
    /// <summary>
    /// Repair counterpart of the failure type fields. For log-normal repair shown as log values,
    /// parameters 1 and 2 hold the mean and standard deviation of the logs in place of mode and
    /// MTTR.
    /// </summary>
    protected RepairType m_repairType = RepairType.eRepExponential;
    protected int m_nNumRepairParams = 0;
    protected double m_fRepairParam1 = 0.0;
    protected double m_fRepairParam2 = 0.0;
    protected double m_fRepairParam3 = 0.0;
    protected int m_tagRepairCDFTable = 0;
    protected string m_strRepairParam1CDF = "";
    /// <summary>
    /// The maintenance profile as tag (the saved value), display name and object.
    /// m_strOldMaintenanceProfile records the name held before MaintenanceProfileProp last changed,
    /// so a declined create request in MatchMaintenanceProfileToObject can go back to it.
    /// </summary>
    protected int m_tagMaintenanceProfile = 0;
    protected string m_strMaintenanceProfile = "";
    protected string m_strOldMaintenanceProfile = "";
    protected OBBEBEX.Shared.MaintenanceProfile? m_maintenanceProfile = null;
    /// <summary>
    /// Error message read from column 27 of a non-Trail row; GetRowErrorString returns it outside
    /// sensitivity-manager mode.
    /// </summary>
    protected string m_strRowError = "";
    /// <summary>
    /// Null until LoadFromXML or LoadTriggerDataFromXML runs. Triggers exposes it, and HasTriggers
    /// treats null as having no triggers.
    /// </summary>
    protected TriggerData? m_triggerData;
    protected ErrorState m_errorState;
    /// <summary>
    /// Backing field for LoadingSMUpdates; false until a caller sets it.
    /// </summary>
    protected bool _loadingSMUpdates;
    #endregion Fields

    #region Constructors
    /// <summary>
    /// Sets the base-class dynamic-create name and hierarchy type ID. All other fields keep their
    /// declared defaults until LoadFromXML runs. CreateFailureMode chooses between this class and
    /// TrailFailureMode.
    /// </summary>
    public FailureMode(EquipmentGridViewModel ownerCollection, bool bIsNewRow) {
      m_ownerCollection = ownerCollection;
      m_bIsNewRow = bIsNewRow;
      m_strDyncreate = "CFailureMode";
      m_nTypeID = GUI32.HierTypeConstants.kHIERTYPE_UFMOD;
    }
    #endregion

    #region XML
    /// <summary>
    /// Reads one row from the node: the ID attribute gives the tag and the inner text is split into
    /// columns by position. Column order is fixed: 0-1 tags, 2-6 looked-up text, 7-9 flags, 10-14
    /// cap losses, equation, source and mode, 15-18 failure type and parameters, 19-22 repair type
    /// and parameters, 23 profile tag, 24 failure-mode disable flag, then app-specific columns.
    /// Errors are traced and shown in a message box, not rethrown, so a bad row stays partly
    /// loaded.
    /// </summary>
    public override void LoadFromXML(XmlNode node) {
      string[]? strColumns = null;
      int tempInt = 0;

      try {
        // Parses the ID attribute into m_tag, with 0 as the default when it is absent; ModelID
        // returns this value.
        XMLUtils.GetAttributeValue(node, "ID", ref m_tag, 0);
        strColumns = Utils.BreakUpCommaSeparatedString(node.InnerText);
        // Rows with fewer than 25 comma-separated columns keep their field defaults; only the ID
        // attribute and a fresh TriggerData are applied. Column 25 outside Trail is read only when
        // present; Trail's columns 25 to 33 only when all are present.
        if (strColumns.Count() >= 25) {
          int.TryParse(strColumns[0], out m_tagSubSystem);
          int.TryParse(strColumns[1], out m_tagElement);
          // Columns 2 to 6 are not used verbatim. Each goes through the owner's LookupDescription,
          // and the results become the description, equipment, subsystem, category and tag string
          // in that order.
          m_strDescription = m_ownerCollection.LookupDescription(strColumns[2]);
          m_strElement = m_ownerCollection.LookupDescription(strColumns[3]);
          m_strSubSystem = m_ownerCollection.LookupDescription(strColumns[4]);
          m_strElementCategory = m_ownerCollection.LookupDescription(strColumns[5]);
          m_strElementTagString = m_ownerCollection.LookupDescription(strColumns[6]);
          // Flags are stored as integers, and only exactly 1 means true; 0, 2 or an unparseable
          // column all give false.
          int.TryParse(strColumns[7], out tempInt);
          m_bElementAncestorDisabled = (tempInt == 1);
          int.TryParse(strColumns[8], out tempInt);
          m_bElementDirectlyDisabled = (tempInt == 1);
          int.TryParse(strColumns[9], out tempInt);
          m_bUseModeDescription = (tempInt == 1);
          double.TryParse(strColumns[10], out m_fCapLossFailure);
          double.TryParse(strColumns[11], out m_fCapLossRepair);
          // The token "¬^!" stands for a double quote inside the comma-separated text, so quotes
          // in these fields don't break the column split.
          m_strCapLossEqn = strColumns[12].Replace("¬^!", "\"");
          m_strSource = strColumns[13].Replace("¬^!", "\"");
          m_strMode = strColumns[14].Replace("¬^!", "\"");
          // Must run after m_strMode is set, because the lookup matches on the mode code. A code
          // whose entry type is eCreateEntry can start a create request and reassign Mode.
          MatchFailureModeCodeToObject();
          int.TryParse(strColumns[15], out tempInt);
          // The integer is cast without a range check, so a value outside the enum gives an
          // unnamed FailureType whose text is "" and whose parameter count is 0.
          m_failureType = (FailureType)tempInt;
          // Text and count are derived from the enum here, not through FailureTypeProp, so no
          // change notifications or column-header updates run during a load.
          m_strFailureType = GetFailureTypeText(m_failureType);
          m_nNumFailureParams = GetNumFailureParamsRequired(m_failureType);
          // Parameters arrive in stored (standard) form; for a CDF-table failure parameter 1 is
          // the table tag.
          double.TryParse(strColumns[16], out m_fFailureParam1);
          double.TryParse(strColumns[17], out m_fFailureParam2);
          double.TryParse(strColumns[18], out m_fFailureParam3);
          // Runs before the display conversion so the table tag is read from the raw parameter 1
          // as it was stored.
          MapFailureParam1ToDistributionTable();
          // For exponential failures shown as a rate, parameter 1 is turned from MTTF into
          // failures per 10^6 hours. SaveToXML applies the same formula to turn it back.
          ConvertFailureDistributionParametersToDisplay();
          // Read the same way as the failure type: a plain cast, then text and parameter count
          // from the static tables. A stored 99 gives eRepSeasonal.
          int.TryParse(strColumns[19], out tempInt);
          m_repairType = (RepairType)tempInt;
          m_strRepairType = GetRepairTypeText(m_repairType);
          m_nNumRepairParams = GetNumRepairParamsRequired(m_repairType);
          double.TryParse(strColumns[20], out m_fRepairParam1);
          double.TryParse(strColumns[21], out m_fRepairParam2);
          double.TryParse(strColumns[22], out m_fRepairParam3);
          // Same order as the failure side: the table lookup reads the stored parameter before the
          // log-normal display conversion replaces parameters 1 and 2.
          MapRepairParam1ToDistributionTable();
          ConvertRepairDistributionParametersToDisplay();
          // Column 23 is the profile tag. The hook-up resolves the object and name only if the
          // owner's profile list already exists, and SensitivityManagerBaseLoadCompleted repeats
          // it later.
          int.TryParse(strColumns[23], out m_tagMaintenanceProfile);
          HookUpMaintenanceProfileObjectAndStringFromTag();
          int.TryParse(strColumns[24], out tempInt);
          m_bFailureModeDirectlyDisabled = (tempInt == 1);
          // Trail rows hand the trailing columns to the subclass; other rows read the passive-unit
          // flag and, when present, a stored error state and message.
          if(AppFamilyIDCodes.eTrail == AppFamilyCode) {
            if(strColumns.GetUpperBound(0) >= 33) {
              LoadFromXMLTrailSpecific(strColumns);
            }
          } else {
            if(strColumns.GetUpperBound(0) >= 25) {
              int.TryParse(strColumns[25], out tempInt);
              m_bPassiveUnitDescendent = (tempInt == 1);
            }
            // GetUpperBound(0) >= 27 means at least 28 columns, which covers both index 26 and
            // index 27.
            if(strColumns.GetUpperBound(0) >= 27) {
              int.TryParse(strColumns[26], out tempInt);
              m_errorState = (ErrorState)tempInt;
              // The stored error text uses the same quote token as columns 12 to 14, so it is
              // restored the same way.
              m_strRowError = strColumns[27].Replace("¬^!", "\"");
            }
          }
        }
        // Replaced even when the column count is too low, so Triggers is never null once a load
        // has run.
        m_triggerData = new TriggerData(m_ownerCollection, this);
      }
      catch(Exception excep) {
        Trace.WriteLine(excep.Message + excep.StackTrace);
        MessageBox.Show(excep.Message, ProductName);
      }
    }
    /// <summary>
    /// Only for CDF-table failures: truncates parameter 1 to an int tag, asks the owner for that
    /// table and copies its tag and description. When no table has that tag, both become 0 and "".
    /// For other types the previous tag and name are left untouched. For example, a stored 7.0
    /// resolves to the table with tag 7 if the owner has one.
    /// </summary>
    private void MapFailureParam1ToDistributionTable() {
      if(FailureType.eFailDistributionTable == m_failureType) {
        DistributionTable? dt = m_ownerCollection.GetDistributionTableByTag((int)m_fFailureParam1);
        m_tagFailureCDFTable = dt?.Tag ?? 0;
        m_strFailureParam1CDF = dt?.Description ?? "";
      }
    }
    /// <summary>
    /// Repair counterpart of MapFailureParam1ToDistributionTable, keyed on repair parameter 1 and
    /// eRepDistributionTable.
    /// </summary>
    private void MapRepairParam1ToDistributionTable() {
      if(RepairType.eRepDistributionTable == m_repairType) {
        DistributionTable? dt = m_ownerCollection.GetDistributionTableByTag((int)m_fRepairParam1);
        m_tagRepairCDFTable = dt?.Tag ?? 0;
        m_strRepairParam1CDF = dt?.Description ?? "";
      }
    }
    /// <summary>
    /// Empty hook for the Trail subclass. LoadFromXML calls it with the full column array only when
    /// index 33 exists, after the common columns 0 to 24 are loaded.
    /// </summary>
    protected virtual void LoadFromXMLTrailSpecific(string[] strColumns) {
    }
    /// <summary>
    /// Called once base-case data is fully loaded. It re-resolves the profile and CDF table
    /// references, because those collections may not have existed during LoadFromXML, and then
    /// takes a snapshot of every compared value as its base value.
    /// </summary>
    public void SensitivityManagerBaseLoadCompleted() {
      try {
        HookUpMaintenanceProfileObjectAndStringFromTag();
        MapFailureParam1ToDistributionTable();
        MapRepairParam1ToDistributionTable();
        // Doubles are snapshotted through their getters, so the base values are already
        // precision-limited and match what the ModifiedFromBase comparisons read.
        CapLossFailureBaseVal = CapLossFailure;
        CapLossRepairBaseVal = CapLossRepair;
        ModeBaseVal = Mode;
        SourceBaseVal = Source;
        // Failure and repair types are snapshotted as display text, and the type ModifiedFromBase
        // flags compare that text, not enum values.
        FailureTypeBaseVal = FailureTypeProp;
        FailureParam1CDFStringBaseVal = FailureParam1CDFString;
        FailureParam1BaseVal = FailureParam1;
        FailureParam2BaseVal = FailureParam2;
        FailureParam3BaseVal = FailureParam3;
        RepairTypeBaseVal = RepairTypeProp;
        RepairParam1CDFStringBaseVal = RepairParam1CDFString;
        RepairParam1BaseVal = RepairParam1;
        RepairParam2BaseVal = RepairParam2;
        RepairParam3BaseVal = RepairParam3;
        // The base value is the profile description, so that MaintenanceProfileModifiedFromBase
        // can compare strings.
        MaintenanceProfileBaseVal = MaintenanceProfileProp?.Description ?? "";
        FailureModeEffectivelyDisabledBaseVal = FailureModeEffectivelyDisabled;
      }
      catch(Exception excep) {
        Trace.WriteLine(excep.Message + excep.StackTrace);
        MessageBox.Show(excep.Message, ProductName);
      }
    }
    /// <summary>
    /// When the owner or its profile list is missing, nothing changes and the old object and string
    /// stay. When no profile has the tag, both become empty.
    /// </summary>
    private void HookUpMaintenanceProfileObjectAndStringFromTag() {
      if(null != m_ownerCollection && null != m_ownerCollection.MaintenanceProfiles) {
        // Tag 0 resolves to a profile only if one really has tag 0. Otherwise the result is null
        // and the description is "".
        m_maintenanceProfile = m_ownerCollection.MaintenanceProfiles.FirstOrDefault(p => p.Tag == m_tagMaintenanceProfile);
        m_strMaintenanceProfile = m_maintenanceProfile?.Description ?? "";
      }
    }
    /// <summary>
    /// Handler with the NotifyCollectionChanged signature. Any add, remove or reset re-announces
    /// HasTriggersText (the value of HasTriggersProperty), so the Trigger column refreshes.
    /// </summary>
    public void Triggers_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
      OnNotifyPropertyChanged(HasTriggersProperty, true);
    }
    /// <summary>
    /// Rebuilds the trigger set from the children of the given node, one TriggerItem per child in
    /// document order. If an item throws, the error is shown and the new set keeps only the items
    /// added before it, because the old set was already replaced.
    /// </summary>
    public void LoadTriggerDataFromXML(XmlNode nodeFMTriggers) {
      TriggerItem? trigIt = null;

      try {
        // Any existing triggers are discarded; the XML replaces the set completely.
        m_triggerData = new TriggerData(m_ownerCollection, this);
        foreach(XmlNode nodeFMTrig in nodeFMTriggers) {
          trigIt = new TriggerItem(m_triggerData, m_ownerCollection, this);
          trigIt.LoadFromXML(nodeFMTrig);
          m_triggerData.Triggers.Add(trigIt);
        }
      }
      catch(Exception excep) {
        Trace.WriteLine(excep.Message + excep.StackTrace);
        MessageBox.Show(excep.Message, ProductName);
      }
    }
    /// <summary>
    /// Parameters are written in their standard form, not the display form, so a file never depends
    /// on the current display setting.
    /// </summary>
    public override void SaveToXML(ref XmlNode node) {
      double fStandardParam1, fStandardParam2, fStandardParam3;

      try {
        // The base class writes its attributes first, and this class then adds its own to the same
        // node.
        base.SaveToXML(ref node);
        XMLUtils.SetAttributeValue(node, DESCDATA_CAPLOSSFAIL, m_fCapLossFailure);
        XMLUtils.SetAttributeValue(node, DESCDATA_CAPLOSSREP, m_fCapLossRepair);
        XMLUtils.SetAttributeValue(node, DESCDATA_CAPLOSSEQUATION, m_strCapLossEqn);
        // The equation flag is not stored as a separate field; it is derived from whether the
        // equation text is non-empty.
        XMLUtils.SetAttributeValue(node, DESCDATA_USECAPLOSSEQUATION, HasCapLossEqn);
        XMLUtils.SetAttributeValue(node, DESCDATA_ELEMENTDESCMODE, m_bUseModeDescription);
        XMLUtils.SetAttributeValue(node, DESCDATA_FAILMODE, m_strMode);
        XMLUtils.SetAttributeValue(node, DESCDATA_SOURCE, m_strSource);
        // The values are reset before each conversion so that failure values cannot leak into the
        // repair attributes.
        fStandardParam1 = fStandardParam2 = fStandardParam3 = 0.0;
        ConvertFailureDistributionParametersToStandard(ref fStandardParam1, ref fStandardParam2, ref fStandardParam3);
        // Trigger-driven failures save a fixed sentinel in parameter 1 whatever was entered. The
        // number is written as it stands.
        if(FailureType.eFailBufferLevelTrigger == m_failureType) {
          fStandardParam1 = 9999999.0;
        }
        XMLUtils.SetAttributeValue(node, DESCDATA_FAILURETYPE, m_failureType);
        XMLUtils.SetAttributeValue(node, DESCDATA_FAILUREPARAM1, fStandardParam1);
        XMLUtils.SetAttributeValue(node, DESCDATA_FAILUREPARAM2, fStandardParam2);
        XMLUtils.SetAttributeValue(node, DESCDATA_FAILUREPARAM3, fStandardParam3);
        fStandardParam1 = fStandardParam2 = fStandardParam3 = 0.0;
        ConvertRepairDistributionParametersToStandard(ref fStandardParam1, ref fStandardParam2, ref fStandardParam3);
        XMLUtils.SetAttributeValue(node, DESCDATA_REPAIRTYPE, m_repairType);
        XMLUtils.SetAttributeValue(node, DESCDATA_REPAIRPARAM1, fStandardParam1);
        XMLUtils.SetAttributeValue(node, DESCDATA_REPAIRPARAM2, fStandardParam2);
        XMLUtils.SetAttributeValue(node, DESCDATA_REPAIRPARAM3, fStandardParam3);
        // The profile is saved by tag only; the name is rebuilt from the owner's list the next
        // time the tag is resolved.
        XMLUtils.SetAttributeValue(node, DESCDATA_MAINTENANCEPROFILETAG, m_tagMaintenanceProfile);
        // Only the failure mode's own flag is written, as 1 or 0; this method writes neither
        // element flag nor the effective value.
        XMLUtils.SetAttributeValue(node, DESCDATA_DISABLED, m_bFailureModeDirectlyDisabled ? 1 : 0);
      }
      catch(Exception excep) {
        Trace.WriteLine(excep.Message + excep.StackTrace);
        MessageBox.Show(excep.Message, ProductName);
      }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Read-only view of m_tag, the ID attribute read by LoadFromXML, shown as a grid column.
    /// </summary>
    [DisplayName("Model ID")]
    public int ModelID {
      get {
        return m_tag;
      }
    }
    #region Elements and Sub Systems
    [DisplayName("Hierarchy")]
    public string Hierarchy {
      get {
        return m_strHierarchy;
      }
      set {
        if(value != Hierarchy) {
          m_strHierarchy = value;
          OnNotifyPropertyChanged(HierarchyProperty, true);
        }
      }
    }
    [Browsable(false)]
    public int SubSystemTag {
      get {
        return m_tagSubSystem;
      }
      set {
        if(value != SubSystemTag) {
          m_tagSubSystem = value;
          OnNotifyPropertyChanged(SubSystemProperty, true);
        }
      }
    }
    [DisplayName("SubSystem")]
    public string SubSystem {
      get {
        return m_strSubSystem;
      }
      set {
        if (null == value) {
          value = "";
        }
        if (value != SubSystem) {
          m_strSubSystem = value;
          OnNotifyPropertyChanged(SubSystemProperty, true);
        }
      }
    }
    [Browsable(false)]
    public int ElementTag {
      get {
        return m_tagElement;
      }
      set {
        if(value != ElementTag) {
          m_tagElement = value;
          OnNotifyPropertyChanged(ElementProperty, true);
        }
      }
    }
    [DisplayName("Equipment")]
    public string Element {
      get {
        return m_strElement;
      }
      set {
        if (null == value) {
          value = "";
        }
        if (value != Element) {
          m_strElement = value;
          UpdateParentElement();
          OnNotifyPropertyChanged(ElementProperty, true);
        }
      }
    }
    [DisplayName("Category")]
    public string Category {
      get {
        return m_strElementCategory;
      }
      set {
        if (null == value) {
          value = "";
        }
        if (value != Category) {
          m_strElementCategory = value;
          UpdateParentElement();
          OnNotifyPropertyChanged(CategoryProperty, true);
        }
      }
    }
    [DisplayName("Tag String")]
    public string TagString {
      get {
        return m_strElementTagString;
      }
      set {
        if (null == value) {
          value = "";
        }
        if (value != TagString) {
          m_strElementTagString = value;
          UpdateParentElement();
          OnNotifyPropertyChanged(TagStringProperty, true);
        }
      }
    }
    #endregion Elements and Sub Systems

    #region Disable
    [DisplayName("Element Disabled")]
    public bool ElementDirectlyDisabled {
      get {
        return m_bElementDirectlyDisabled;
      }
      set {
        if(value != ElementDirectlyDisabled) {
          m_bElementDirectlyDisabled = value;
          UpdateParentElement();
          OnNotifyPropertyChanged(ElementDirectlyDisabledProperty, true);
          OnNotifyPropertyChanged(ElementEffectivelyDisabledProperty, false);
          OnNotifyPropertyChanged(FailureModeAncestorEnabledProperty, false);
          OnNotifyPropertyChanged(FailureModeEffectivelyDisabledProperty, false);
        }
      }
    }
    /// <summary>
    /// Inverse of the ancestor flag, which in this class only LoadFromXML sets (from column 7).
    /// </summary>
    public bool ElementAncestorEnabled {
      get {
        return !m_bElementAncestorDisabled;
      }
    }
    [DisplayName("Element Disabled")]
    public bool ElementEffectivelyDisabled {
      get {
        return (m_bElementDirectlyDisabled || m_bElementAncestorDisabled);
      }
      set {
        // Has no effect while an ancestor is disabled, so the user can't clear a disable that
        // comes from above.
        if(!m_bElementAncestorDisabled && value != m_bElementDirectlyDisabled) {
          m_bElementDirectlyDisabled = value;
          UpdateParentElement();
          OnNotifyPropertyChanged(ElementEffectivelyDisabledProperty, true);
          OnNotifyPropertyChanged(ElementAncestorEnabledProperty, false);
          OnNotifyPropertyChanged(FailureModeAncestorEnabledProperty, false);
          OnNotifyPropertyChanged(FailureModeEffectivelyDisabledProperty, false);
        }
      }
    }
    /// <summary>
    /// True only when neither element flag is set. This is exactly the condition under which the
    /// FailureModeEffectivelyDisabled setter accepts a write.
    /// </summary>
    public bool FailureModeAncestorEnabled {
      get {
        return (!m_bElementDirectlyDisabled && !m_bElementAncestorDisabled);
      }
    }
    /// <summary>
    /// Snapshot from SensitivityManagerBaseLoadCompleted. While it is null the ModifiedFromBase
    /// flag below is false.
    /// </summary>
    public bool? FailureModeEffectivelyDisabledBaseVal { get; set; }
    public bool FailureModeEffectivelyDisabledModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && FailureModeEffectivelyDisabledBaseVal != null
          && FailureModeEffectivelyDisabledBaseVal != FailureModeEffectivelyDisabled);
      }
    }
    [DisplayName("Failure Mode Disabled")]
    public bool FailureModeEffectivelyDisabled {
      get {
        return (m_bFailureModeDirectlyDisabled || m_bElementDirectlyDisabled || m_bElementAncestorDisabled);
      }
      set {
        // The failure-mode flag can only be edited while its element is enabled; otherwise the
        // write is ignored.
        if(!m_bElementDirectlyDisabled && !m_bElementAncestorDisabled && value != m_bFailureModeDirectlyDisabled) {
          m_bFailureModeDirectlyDisabled = value;
          OnNotifyPropertyChanged(FailureModeEffectivelyDisabledProperty, true);
          OnNotifyPropertyChanged(nameof(FailureModeEffectivelyDisabledModifiedFromBase), true);
          OnNotifyPropertyChanged(nameof(FailureModeEffectivelyDisabledTooltip), true);
        }
      }
    }
    public string? FailureModeEffectivelyDisabledTooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !FailureModeEffectivelyDisabledModifiedFromBase) {
          // Also used as the tooltip source: null means no tooltip is shown.
          return null;
        } else {
          return string.Format(kstrBaseCaseValue, (FailureModeEffectivelyDisabledBaseVal ?? false) ? "disabled" : "active");
        }
      }
    }
    #endregion Disable

    #region Description
    [DisplayName("Description")]
    public override string Description {
      get {
        return m_bUseModeDescription ? ModeDescription : m_strDescription;
      }
      set {
        if(null == value) {
          value = "";
        }
        // Compared with the shown text, so writing the mode description while following it changes
        // nothing. String.Compare here is culture-sensitive and case-sensitive; with mode text
        // "Seal leak", typing "seal leak" does not switch following back on.
        if(value != Description) {
          m_strDescription = value;
          // Typing text equal to the mode description switches the row back to following the mode
          // description; any other text stops it following.
          m_bUseModeDescription = String.Compare(m_strDescription, ModeDescription) == 0;
          OnNotifyPropertyChanged(DescriptionProperty, true);
        }
      }
    }
    public int DescriptionMaxLength {
      get {
        if(AppFamilyIDCodes.eTrail != AppFamilyCode) {
          // Non-Trail apps allow 39 characters and Trail allows 64; ValidateData uses this for
          // both the equipment and the description.
          return 39;
        }
        return 64;
      }
    }
    #endregion Description

    #region Cap Loss
    [Browsable(false)]
    public bool HasCapLossEqn {
      get {
        return (m_strCapLossEqn.Length > 0);
      }
    }
    [Browsable(false)]
    public Brush CapLossBrush {
      get {
        return HasCapLossEqn ? m_ownerCollection.UsesEquationBrush : Brushes.Transparent;
      }
    }
    [Browsable(false)]
    public Brush CapLossForegroundBrush {
      get {
        return HasCapLossEqn ? Brushes.Transparent : Brushes.Black;
      }
    }

    /// <summary>
    /// Null until the base snapshot is taken; the ModifiedFromBase flag then falls back to the
    /// current value.
    /// </summary>
    public double? CapLossFailureBaseVal { get; set; }
    public bool CapLossFailureModifiedFromBase {
      get {
        // A null base value falls back to the current value, so a row without a snapshot never
        // reads as modified. The comparison uses EquivalentTo with 4 as its precision argument, so
        // small float noise is not flagged.
        return (EquipmentGridCtrl.SensitivityManagerMode && (!CapLossFailure.EquivalentTo(CapLossFailureBaseVal ?? CapLossFailure, 4)));
      }
    }
    [DisplayName("Cap Loss Fail")]
    public double CapLossFailure {
      get { return m_fCapLossFailure; }
      set {
        if(value != CapLossFailure) {
          m_fCapLossFailure = value;
          OnNotifyPropertyChanged(CapLossFailureProperty, true);
          OnNotifyPropertyChanged(nameof(CapLossFailureModifiedFromBase), false);
          OnNotifyPropertyChanged(nameof(CapLossFailureTooltip), false);
        }
      }
    }
    public string? CapLossFailureTooltip {
      get {
        // When an equation exists, the tooltip shows the equation and takes priority over the
        // base-case message.
        if (HasCapLossEqn) {
          return CapLossEqn;
        } else if (!EquipmentGridCtrl.SensitivityManagerMode || !CapLossFailureModifiedFromBase) {
          return null;
        } else {
          // The base value is shown with up to 4 decimals; for example 12.5 shows as "Base case
          // value is 12.5%".
          return string.Format(kstrBaseCaseValue, (CapLossFailureBaseVal ?? 0.0).ToString("0.####")) + "%";
        }
      }
    }

    /// <summary>
    /// Same pattern as the failure cap loss: a nullable snapshot, a precision-4 comparison and a
    /// tooltip that yields to the equation.
    /// </summary>
    public double? CapLossRepairBaseVal { get; set; }
    public bool CapLossRepairModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && (!CapLossRepair.EquivalentTo(CapLossRepairBaseVal ?? CapLossRepair, 4)));
      }
    }
    [DisplayName("Cap Loss Repair")]
    public double CapLossRepair {
      get { return m_fCapLossRepair; }
      set {
        if(value != CapLossRepair) {
          m_fCapLossRepair = value;
          OnNotifyPropertyChanged(CapLossRepairProperty, true);
          OnNotifyPropertyChanged(nameof(CapLossRepairModifiedFromBase), false);
          OnNotifyPropertyChanged(nameof(CapLossRepairTooltip), false);
        }
      }
    }
    public string? CapLossRepairTooltip {
      get {
        if (HasCapLossEqn) {
          return CapLossEqn;
        } else if (!EquipmentGridCtrl.SensitivityManagerMode || !CapLossRepairModifiedFromBase) {
          return null;
        } else {
          return string.Format(kstrBaseCaseValue, (CapLossRepairBaseVal ?? 0.0).ToString("0.####")) + "%";
        }
      }
    }

    [DisplayName("Capacity Loss Equation")]
    public string CapLossEqn {
      get { return m_strCapLossEqn; }
      set {
        if(null == value) {
          value = "";
        }
        // An ordinal comparison means a case-only edit still counts as a change and refreshes
        // every cap-loss display property.
        if(0 != String.Compare(value, CapLossEqn, StringComparison.Ordinal)) {
          m_strCapLossEqn = value;
          OnNotifyPropertyChanged(CapLossEqnProperty, true);
          OnNotifyPropertyChanged(HasCapLossEqnProperty, false);
          OnNotifyPropertyChanged(CapLossFailureProperty, false);
          OnNotifyPropertyChanged(CapLossFailureTooltipProperty, false);
          OnNotifyPropertyChanged(CapLossRepairProperty, false);
          OnNotifyPropertyChanged(CapLossRepairTooltipProperty, false);
          OnNotifyPropertyChanged(CapLossBrushProperty, false);
          OnNotifyPropertyChanged(CapLossForegroundBrushProperty, false);
        }
      }
    }
    #endregion Cap Loss

    #region Use Mode Description
    [DisplayName("Use Mode Description")]
    public bool UseModeDescription {
      get {
        return m_bUseModeDescription;
      }
      set {
        if(value != UseModeDescription) {
          m_bUseModeDescription = value;
          OnNotifyPropertyChanged(UseModeDescriptionProperty, true);
        }
      }
    }
    #endregion Use Mode Description

    /// <summary>
    /// Null until the base snapshot; the comparison is ordinal, so a change of case alone counts as
    /// modified.
    /// </summary>
    public string? ModeBaseVal { get; set; }
    public bool ModeModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && ModeBaseVal != null
          && 0 != String.Compare(Mode, ModeBaseVal, StringComparison.Ordinal));
      }
    }
    /// <summary>
    /// Empty when no code matched, or when the owner had no code list at the last match.
    /// </summary>
    public string ModeDescription {
      get {
        return m_failureModeCode?.Description ?? "";
      }
    }
    [DisplayName("Mode")]
    public string Mode {
      get {
        return m_strMode;
      }
      set {
        if(null == value) {
          value = "";
        }
        // The previous code is recorded before the equality check, so a declined create request in
        // MatchFailureModeCodeToObject can restore it.
        m_strOldModeCode = m_strMode;
        if (value != Mode) {
          m_strMode = value;
          // This can call the Mode setter again (re-entrantly) when the matched code is a create
          // entry.
          MatchFailureModeCodeToObject();
          OnNotifyPropertyChanged(ModeProperty, true);
          OnNotifyPropertyChanged(ModeDescriptionProperty, false);
          OnNotifyPropertyChanged(DescriptionProperty, false);
          OnNotifyPropertyChanged(nameof(ModeModifiedFromBase), false);
          OnNotifyPropertyChanged(nameof(ModeTooltip), false);
        }
      }
    }
    /// <summary>
    /// Unlike most tooltips, this one falls back to the mode description rather than null, so a
    /// mode cell still explains itself when no base-case change applies.
    /// </summary>
    public string? ModeTooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !ModeModifiedFromBase) {
          return ModeDescription;
        } else {
          return string.Format(kstrBaseCaseValue, ModeBaseVal ?? "");
        }
      }
    }

    public string? SourceBaseVal { get; set; }
    public bool SourceModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && SourceBaseVal != null
          && 0 != String.Compare(Source, SourceBaseVal, StringComparison.Ordinal));
      }
    }
    [DisplayName("Source")]
    public string Source {
      get {
        return m_strSource;
      }
      set {
        if(null == value) {
          value = "";
        }
        if(value != Source) {
          m_strSource = value;
          OnNotifyPropertyChanged(SourceProperty, true);
          OnNotifyPropertyChanged(nameof(SourceModifiedFromBase), false);
          OnNotifyPropertyChanged(nameof(SourceTooltip), false);
        }
      }
    }
    public string? SourceTooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !SourceModifiedFromBase) {
          return null;
        } else {
          return string.Format(kstrBaseCaseValue, SourceBaseVal ?? "");
        }
      }
    }

    #region Failure Distrubution Data
    /// <summary>
    /// Re-announces every failure-distribution property, because a change of type or of any
    /// parameter can alter labels, brushes, required flags, CDF state and sensitivity tooltips
    /// together. Only the first call passes true; the rest pass false.
    /// </summary>
    public void OnPropertyChangedAllFailureDistProps() {
      OnNotifyPropertyChanged(FailureTypeProperty, true);
      OnNotifyPropertyChanged(FailureParam1TypeProperty, false);
      OnNotifyPropertyChanged(FailureParam1TypeBrushProperty, false);
      OnNotifyPropertyChanged(FailureParam1TypeForegroundBrushProperty, false);
      OnNotifyPropertyChanged(NoFailureParam1RequiredProperty, false);
      OnNotifyPropertyChanged(FailureParam2TypeProperty, false);
      OnNotifyPropertyChanged(FailureParam2TypeBrushProperty, false);
      OnNotifyPropertyChanged(FailureParam2TypeForegroundBrushProperty, false);
      OnNotifyPropertyChanged(NoFailureParam2RequiredProperty, false);
      OnNotifyPropertyChanged(FailureParam3TypeProperty, false);
      OnNotifyPropertyChanged(FailureParam3TypeBrushProperty, false);
      OnNotifyPropertyChanged(FailureParam3TypeForegroundBrushProperty, false);
      OnNotifyPropertyChanged(NoFailureParam3RequiredProperty, false);
      OnNotifyPropertyChanged(FailureParam1Property, false);
      OnNotifyPropertyChanged(FailureParam2Property, false);
      OnNotifyPropertyChanged(FailureParam3Property, false);
      OnNotifyPropertyChanged(nameof(FailureParam1CDFString), false);
      OnNotifyPropertyChanged(nameof(FailureParam1CDFStringModifiedFromBase), false);
      OnNotifyPropertyChanged(nameof(FailureParam1CDFStringTooltip), false);
      OnNotifyPropertyChanged(nameof(FailureDistTypeIsCDF), false);
      OnNotifyPropertyChanged(nameof(FailureTypeModifiedFromBase), false);
      OnNotifyPropertyChanged(nameof(FailureTypeTooltip), false);
      OnNotifyPropertyChanged(nameof(FailureParam1ModifiedFromBase), false);
      OnNotifyPropertyChanged(nameof(FailureParam1Tooltip), false);
      OnNotifyPropertyChanged(nameof(FailureParam2ModifiedFromBase), false);
      OnNotifyPropertyChanged(nameof(FailureParam2Tooltip), false);
      OnNotifyPropertyChanged(nameof(FailureParam3ModifiedFromBase), false);
      OnNotifyPropertyChanged(nameof(FailureParam3Tooltip), false);
    }
    #region Distribution
    /// <summary>
    /// Holds the base failure type as display text; the tooltips also append it to the numeric base
    /// values.
    /// </summary>
    public string? FailureTypeBaseVal { get; set; }
    public bool FailureTypeModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && FailureTypeBaseVal != null
          && 0 != String.Compare(FailureTypeProp, FailureTypeBaseVal, StringComparison.Ordinal));
      }
    }
    public string? FailureTypeTooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !FailureTypeModifiedFromBase) {
          return null;
        } else {
          return string.Format(kstrBaseCaseValue, FailureTypeBaseVal ?? "");
        }
      }
    }
    [DisplayName("Failure Type")]
    public string FailureTypeProp {
      get {
        return m_strFailureType;
      }
      set {
        if(null == value) {
          value = "";
        }
        if(value != FailureTypeProp) {
          m_strFailureType = value;
          MatchFailureTypeName();
          m_nNumFailureParams = GetNumFailureParamsRequired(m_failureType);
          OnPropertyChangedAllFailureDistProps();
          // Changing the type can change how many parameters apply and what they are called, so
          // the grid's column headers and CDF column are refreshed.
          m_ownerCollection.UpdateFailureDistColumnHeaders();
          m_ownerCollection.UpdateDisplayFailureCDFFieldDisplay();
        }
      }
    }
    /// <summary>
    /// Writes the enum directly. The text and parameter count are only kept in step while
    /// sensitivity-manager updates are loading; at other times the caller must set FailureTypeProp
    /// or refresh them.
    /// </summary>
    public int FailureTypeInt {
      get { return (int)m_failureType; }
      set {
        m_failureType = (FailureType)value;
        if (LoadingSMUpdates) {
          m_strFailureType = GetFailureTypeText(m_failureType);
          m_nNumFailureParams = GetNumFailureParamsRequired(m_failureType);
        }
      }
    }
    [Browsable(false)]
    public string FailureParam1Type {
      get { return GetFailureParam1Type(m_ownerCollection, m_failureType); }
    }
    [Browsable(false)]
    public VisualBrush? FailureParam1TypeBrush {
      // A null brush hides the hint background. The type hint shows only when the parameter is
      // required and still 0, or when a CDF table makes it not applicable.
      get { return (!FailureDistTypeIsCDF && m_nNumFailureParams >= 1 && m_fFailureParam1 != 0.0) ? null : m_ownerCollection.GetFailureParamTypeBrush(FailureParam1Type); }
    }
    [Browsable(false)]
    public Brush FailureParam1TypeForegroundBrush {
      get { return (!FailureDistTypeIsCDF && m_nNumFailureParams >= 1) ? Brushes.Black : Brushes.Transparent; }
    }
    [Browsable(false)]
    public bool NoFailureParam1Required {
      get { return (FailureDistTypeIsCDF || 0 == m_nNumFailureParams); }
    }
    [Browsable(false)]
    public string FailureParam2Type {
      get { return GetFailureParam2Type(m_ownerCollection, m_failureType); }
    }
    [Browsable(false)]
    public VisualBrush? FailureParam2TypeBrush {
      get { return ((m_nNumFailureParams >= 2 && m_fFailureParam2 != 0.0)) ? null : m_ownerCollection.GetFailureParamTypeBrush(FailureParam2Type); }
    }
    public Brush FailureParam2TypeForegroundBrush {
      get { return (m_nNumFailureParams >= 2) ? Brushes.Black : Brushes.Transparent; }
    }
    [Browsable(false)]
    public bool NoFailureParam2Required {
      get { return (m_nNumFailureParams < 2); }
    }
    [Browsable(false)]
    public string FailureParam3Type {
      get { return GetFailureParam3Type(m_ownerCollection, m_failureType); }
    }
    [Browsable(false)]
    public VisualBrush? FailureParam3TypeBrush {
      get { return (m_nNumFailureParams >= 3 && m_fFailureParam3 != 0.0) ? null : m_ownerCollection.GetFailureParamTypeBrush(FailureParam3Type); }
    }
    [Browsable(false)]
    public Brush FailureParam3TypeForegroundBrush {
      get { return (m_nNumFailureParams >= 3) ? Brushes.Black : Brushes.Transparent; }
    }
    [Browsable(false)]
    public bool NoFailureParam3Required {
      get { return (m_nNumFailureParams < 3); }
    }
    /// <summary>
    /// Compares against parameter 1 and not the stored tag, because for table types parameter 1
    /// holds the tag. For other types the tag still updates but parameter 1 is left alone.
    /// </summary>
    public int FailureParam1CDFTag {
      get {
        return m_tagFailureCDFTable;
      }
      set {
        // Example: a CDF-table row with parameter 1 = 7.0 ignores a write of 7; a write of 3 sets
        // both tag and parameter 1 to 3 and re-announces the distribution properties.
        if(value != (int)m_fFailureParam1) {
          m_tagFailureCDFTable = value;
          if(FailureType.eFailDistributionTable == m_failureType) {
            m_fFailureParam1  = (double)value;
          }
          OnPropertyChangedAllFailureDistProps();
        }
      }
    }
    [DisplayName("Failure CDF Table")]
    public string FailureParam1CDFString {
      get {
        return m_strFailureParam1CDF;
      }
      set {
        if(null == value) {
          value = "";
        }
        if(value != FailureParam1CDFString) {
          m_strFailureParam1CDF = value;
          MatchFailureCDFTableToTag();
          // In sensitivity mode, parameter 1 is also set to the tag so the compared parameter
          // value follows the chosen table.
          if(EquipmentGridCtrl.SensitivityManagerMode) {
            FailureParam1 = FailureParam1CDFTag;
          }
          OnPropertyChangedAllFailureDistProps();
        }
      }
    }
    public string? FailureParam1CDFStringBaseVal { get; set; }
    public bool FailureParam1CDFStringModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && FailureParam1CDFStringBaseVal != null
          && 0 != String.Compare(FailureParam1CDFString, FailureParam1CDFStringBaseVal, StringComparison.Ordinal));
      }
    }
    public string? FailureParam1CDFStringTooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !FailureParam1CDFStringModifiedFromBase) {
          return null;
        } else {
          return string.Format(kstrBaseCaseValue, FailureParam1CDFStringBaseVal ?? "");
        }
      }
    }

    [Browsable(false)]
    public bool FailureDistTypeIsCDF {
      get {
        return FailureType.eFailDistributionTable == m_failureType;
      }
    }

    public double? FailureParam1BaseVal { get; set; }
    public bool FailureParam1ModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && (!FailureParam1.EquivalentTo(FailureParam1BaseVal ?? FailureParam1, 4)));
      }
    }
    [DisplayName("Failure Param 1")]
    public double FailureParam1 {
      // Reads go through precision limiting, so the getter can differ from the stored field and
      // setters compare with the rounded value.
      get { return LimitDistributionParamToAppDefinedPrecision(m_fFailureParam1); }
      set {
        // Example with precision 6: the field holds 1234.5678 and the getter returns 1234.57.
        // Writing 1234.57 is ignored and the field keeps the longer value, while writing 1234.58
        // replaces it.
        if(value != FailureParam1) {
          m_fFailureParam1 = value;
          // During sensitivity-manager loads, parameter 1 is a table tag, so the table name is
          // resolved again from it.
          if (LoadingSMUpdates) {
            MapFailureParam1ToDistributionTable();
          }
          OnPropertyChangedAllFailureDistProps();
        }
      }
    }
    /// <summary>
    /// Falls back to the parameter label, so the cell says what it holds when no base-case change
    /// applies.
    /// </summary>
    public string? FailureParam1Tooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !FailureParam1ModifiedFromBase) {
          return FailureParam1Type;
        } else {
          // The base-case tooltip adds the base failure type name, for example "Base case value is
          // 5000 Exponential".
          return string.Format(kstrBaseCaseValue, (FailureParam1BaseVal ?? 0.0).ToString("0.####")) + " " + FailureTypeBaseVal;
        }
      }
    }

    public double? FailureParam2BaseVal { get; set; }
    public bool FailureParam2ModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && (!FailureParam2.EquivalentTo(FailureParam2BaseVal ?? FailureParam2, 4)));
      }
    }
    public string? FailureParam2Tooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !FailureParam2ModifiedFromBase) {
          return FailureParam2Type;
        } else {
          return string.Format(kstrBaseCaseValue, (FailureParam2BaseVal ?? 0.0).ToString("0.####")) + " " + FailureTypeBaseVal;
        }
      }
    }
    [DisplayName("Failure Param 2")]
    public double FailureParam2 {
      get { return LimitDistributionParamToAppDefinedPrecision(m_fFailureParam2); }
      set {
        if(value != FailureParam2) {
          m_fFailureParam2 = value;
          OnPropertyChangedAllFailureDistProps();
        }
      }
    }

    public double? FailureParam3BaseVal { get; set; }
    public bool FailureParam3ModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && (!FailureParam3.EquivalentTo(FailureParam3BaseVal ?? FailureParam3, 4)));
      }
    }
    public string? FailureParam3Tooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !FailureParam3ModifiedFromBase) {
          return FailureParam3Type;
        } else {
          return string.Format(kstrBaseCaseValue, (FailureParam3BaseVal ?? 0.0).ToString("0.####")) + " " + FailureTypeBaseVal;
        }
      }
    }
    [DisplayName("Failure Param 3")]
    public double FailureParam3 {
      get { return LimitDistributionParamToAppDefinedPrecision(m_fFailureParam3); }
      set {
        if(value != FailureParam3) {
          m_fFailureParam3 = value;
          OnPropertyChangedAllFailureDistProps();
        }
      }
    }
    #endregion Distribution
    #endregion Failure Distrubution Data

    #region Repair Distribution Data
    /// <summary>
    /// Repair counterpart of OnPropertyChangedAllFailureDistProps; the CDF string uses its
    /// constant, whose value equals the property name.
    /// </summary>
    public void OnPropertyChangedAllRepairDistProps() {
      OnNotifyPropertyChanged(RepairTypeProperty, true);
      OnNotifyPropertyChanged(RepairParam1TypeProperty, false);
      OnNotifyPropertyChanged(RepairParam1TypeBrushProperty, false);
      OnNotifyPropertyChanged(RepairParam1TypeForegroundBrushProperty, false);
      OnNotifyPropertyChanged(NoRepairParam1RequiredProperty, false);
      OnNotifyPropertyChanged(RepairParam2TypeProperty, false);
      OnNotifyPropertyChanged(RepairParam2TypeBrushProperty, false);
      OnNotifyPropertyChanged(RepairParam2TypeForegroundBrushProperty, false);
      OnNotifyPropertyChanged(NoRepairParam2RequiredProperty, false);
      OnNotifyPropertyChanged(RepairParam3TypeProperty, false);
      OnNotifyPropertyChanged(RepairParam3TypeBrushProperty, false);
      OnNotifyPropertyChanged(RepairParam3TypeForegroundBrushProperty, false);
      OnNotifyPropertyChanged(NoRepairParam3RequiredProperty, false);
      OnNotifyPropertyChanged(RepairParam1Property, false);
      OnNotifyPropertyChanged(RepairParam2Property, false);
      OnNotifyPropertyChanged(RepairParam3Property, false);
      OnNotifyPropertyChanged(RepairParam1CDFStringProperty, false);
      OnNotifyPropertyChanged(RepairDistTypeIsCDFProperty, false);
      OnNotifyPropertyChanged(nameof(RepairParam1CDFStringModifiedFromBase), false);
      OnNotifyPropertyChanged(nameof(RepairParam1CDFStringTooltip), false);
      OnNotifyPropertyChanged(nameof(RepairTypeModifiedFromBase), false);
      OnNotifyPropertyChanged(nameof(RepairTypeTooltip), false);
      OnNotifyPropertyChanged(nameof(RepairParam1ModifiedFromBase), false);
      OnNotifyPropertyChanged(nameof(RepairParam1Tooltip), false);
      OnNotifyPropertyChanged(nameof(RepairParam2ModifiedFromBase), false);
      OnNotifyPropertyChanged(nameof(RepairParam2Tooltip), false);
      OnNotifyPropertyChanged(nameof(RepairParam3ModifiedFromBase), false);
      OnNotifyPropertyChanged(nameof(RepairParam3Tooltip), false);
    }
    public bool HasSeasonalRepair {
      get {
        // eRepSeasonal is 99, outside the sequential range, so it is tested by its explicit value.
        return (RepairType.eRepSeasonal == (RepairType)this.RepairTypeInt);
      }
    }
    #region Distribution
    public string? RepairTypeBaseVal { get; set; }
    public bool RepairTypeModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && RepairTypeBaseVal != null
          && 0 != String.Compare(RepairTypeProp, RepairTypeBaseVal, StringComparison.Ordinal));
      }
    }
    public string? RepairTypeTooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !RepairTypeModifiedFromBase) {
          return null;
        } else {
          return string.Format(kstrBaseCaseValue, RepairTypeBaseVal ?? "");
        }
      }
    }
    [DisplayName("Repair Type")]
    public string RepairTypeProp {
      get {
        return m_strRepairType;
      }
      set {
        if(null == value) {
          value = "";
        }
        if(value != RepairTypeProp) {
          m_strRepairType = value;
          MatchRepairTypeName();
          m_nNumRepairParams = GetNumRepairParamsRequired(m_repairType);
          OnPropertyChangedAllRepairDistProps();
          m_ownerCollection.UpdateRepairDistColumnHeaders();
          m_ownerCollection.UpdateDisplayRepairCDFFieldDisplay();
          // Seasonal repair has no editable grid parameters, so its settings are opened in the
          // properties view.
          if(RepairType.eRepSeasonal == m_repairType) {
            m_ownerCollection.ShowProperties(this, "Repair");
          }
        }
      }
    }
    [Browsable(false)]
    public int RepairTypeInt {
      get { return (int)m_repairType; }
      set {
        m_repairType = (RepairType)value;
        if (LoadingSMUpdates) {
          m_strRepairType = GetRepairTypeText(m_repairType);
          m_nNumRepairParams = GetNumRepairParamsRequired(m_repairType);
        }
      }
    }
    [Browsable(false)]
    public string RepairParam1Type {
      get { return GetRepairParam1Type(m_ownerCollection, m_repairType); }
    }
    [Browsable(false)]
    public VisualBrush? RepairParam1TypeBrush {
      get { return (m_nNumRepairParams >= 1 && m_fRepairParam1 != 0.0) ? null : m_ownerCollection.GetRepairParamTypeBrush(RepairParam1Type); }
    }
    [Browsable(false)]
    public Brush RepairParam1TypeForegroundBrush {
      get { return (m_nNumRepairParams >= 1) ? Brushes.Black : Brushes.Transparent; }
    }
    [Browsable(false)]
    public bool NoRepairParam1Required {
      get { return (m_nNumRepairParams < 1); }
    }
    [Browsable(false)]
    public string RepairParam2Type {
      get { return GetRepairParam2Type(m_ownerCollection, m_repairType); }
    }
    [Browsable(false)]
    public VisualBrush? RepairParam2TypeBrush {
      get { return ((m_nNumRepairParams >= 2) && (m_fRepairParam2 != 0.0)) ? null : m_ownerCollection.GetRepairParamTypeBrush(RepairParam2Type); }
    }
    [Browsable(false)]
    public Brush RepairParam2TypeForegroundBrush {
      get { return (m_nNumRepairParams >= 2) ? Brushes.Black : Brushes.Transparent; }
    }
    /// <summary>
    /// 1 when parameter 2 is required and 0 otherwise; the numeric counterpart of
    /// RepairParam2TypeForegroundBrush.
    /// </summary>
    public double RepairParam2Opacity {
      get { return (m_nNumRepairParams >= 2) ? 1 : 0; }
    }
    [Browsable(false)]
    public bool NoRepairParam2Required {
      get { return (m_nNumRepairParams < 2); }
    }
    [Browsable(false)]
    public string RepairParam3Type {
      get { return GetRepairParam3Type(m_ownerCollection, m_repairType); }
    }
    [Browsable(false)]
    public VisualBrush? RepairParam3TypeBrush {
      get { return ((m_nNumRepairParams >= 3) && (m_fRepairParam3 != 0.0)) ? null : m_ownerCollection.GetRepairParamTypeBrush(RepairParam3Type); }
    }
    [Browsable(false)]
    public Brush RepairParam3TypeForegroundBrush {
      get { return (m_nNumRepairParams >= 3) ? Brushes.Black : Brushes.Transparent; }
    }
    [Browsable(false)]
    public bool NoRepairParam3Required {
      get { return (m_nNumRepairParams < 3); }
    }
    /// <summary>
    /// Same as FailureParam1CDFTag, but compared with the precision-limited RepairParam1 getter
    /// cast to int, not with the raw field.
    /// </summary>
    public int RepairParam1CDFTag {
      get {
        return m_tagRepairCDFTable;
      }
      set {
        if(value != (int)RepairParam1) {
          m_tagRepairCDFTable = value;
          if(RepairType.eRepDistributionTable == m_repairType) {
            m_fRepairParam1 = (double)value;
          }
          OnPropertyChangedAllRepairDistProps();
        }
      }
    }
    [DisplayName("Repair CDF Table")]
    public string RepairParam1CDFString {
      get {
        return m_strRepairParam1CDF;
      }
      set {
        if(null == value) {
          value = "";
        }
        if(value != RepairParam1CDFString) {
          m_strRepairParam1CDF = value;
          MatchRepairCDFTableToTag();
          if(EquipmentGridCtrl.SensitivityManagerMode) {
            RepairParam1 = RepairParam1CDFTag;
          }
          OnPropertyChangedAllRepairDistProps();
        }
      }
    }
    public string? RepairParam1CDFStringBaseVal { get; set; }
    public bool RepairParam1CDFStringModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && RepairParam1CDFStringBaseVal != null
          && 0 != String.Compare(RepairParam1CDFString, RepairParam1CDFStringBaseVal, StringComparison.Ordinal));
      }
    }
    public string? RepairParam1CDFStringTooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !RepairParam1CDFStringModifiedFromBase) {
          return null;
        } else {
          return string.Format(kstrBaseCaseValue, RepairParam1CDFStringBaseVal ?? "");
        }
      }
    }

    [Browsable(false)]
    public bool RepairDistTypeIsCDF {
      get {
        return RepairType.eRepDistributionTable == m_repairType;
      }
    }

    public double? RepairParam1BaseVal { get; set; }
    public bool RepairParam1ModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && (!RepairParam1.EquivalentTo(RepairParam1BaseVal ?? RepairParam1, 4)));
      }
    }
    public string? RepairParam1Tooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !RepairParam1ModifiedFromBase) {
          return RepairParam1Type;
        } else {
          return string.Format(kstrBaseCaseValue, (RepairParam1BaseVal ?? 0.0).ToString("0.####")) + " " + RepairTypeBaseVal;
        }
      }
    }
    [DisplayName("Repair Param 1")]
    public double RepairParam1 {
      get { return LimitDistributionParamToAppDefinedPrecision(m_fRepairParam1); }
      set {
        if(value != RepairParam1) {
          m_fRepairParam1 = value;
          if (LoadingSMUpdates) {
            MapRepairParam1ToDistributionTable();
          }
          OnPropertyChangedAllRepairDistProps();
        }
      }
    }

    public double? RepairParam2BaseVal { get; set; }
    public bool RepairParam2ModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && (!RepairParam2.EquivalentTo(RepairParam2BaseVal ?? RepairParam2, 4)));
      }
    }
    public string? RepairParam2Tooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !RepairParam2ModifiedFromBase) {
          return RepairParam2Type;
        } else {
          return string.Format(kstrBaseCaseValue, (RepairParam2BaseVal ?? 0.0).ToString("0.####")) + " " + RepairTypeBaseVal;
        }
      }
    }
    [DisplayName("Repair Param 2")]
    public double RepairParam2 {
      get { return LimitDistributionParamToAppDefinedPrecision(m_fRepairParam2); }
      set {
        if(value != RepairParam2) {
          m_fRepairParam2 = value;
          OnPropertyChangedAllRepairDistProps();
        }
      }
    }

    public double? RepairParam3BaseVal { get; set; }
    public bool RepairParam3ModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && (!RepairParam3.EquivalentTo(RepairParam3BaseVal ?? RepairParam3, 4)));
      }
    }
    public string? RepairParam3Tooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !RepairParam3ModifiedFromBase) {
          return RepairParam3Type;
        } else {
          return string.Format(kstrBaseCaseValue, (RepairParam3BaseVal ?? 0.0).ToString("0.####")) + " " + RepairTypeBaseVal;
        }
      }
    }
    [DisplayName("Repair Param 3")]
    public double RepairParam3 {
      get { return LimitDistributionParamToAppDefinedPrecision(m_fRepairParam3); }
      set {
        if(value != RepairParam3) {
          m_fRepairParam3 = value;
          OnPropertyChangedAllRepairDistProps();
        }
      }
    }
    #endregion Distribution
    #endregion Repair Distribution Data

    #region Maintenance Profile
    public string? MaintenanceProfileBaseVal { get; set; }
    public bool MaintenanceProfileModifiedFromBase {
      get {
        return (EquipmentGridCtrl.SensitivityManagerMode && MaintenanceProfileBaseVal != null
          && 0 != String.Compare(MaintenanceProfileString, MaintenanceProfileBaseVal, StringComparison.Ordinal));
      }
    }
    [DisplayName("Maintenance Profile")]
    public string MaintenanceProfileString {
      get {
        return m_strMaintenanceProfile;
      }
      set {
        if(null == value) {
          value = "";
        }
        if(value != MaintenanceProfileString) {
          // pname2use starts as the requested name and ends as the name actually applied: the new
          // profile's description after a successful create, or the previous name after a declined
          // one.
          string pname2use = value;
          string strActualOldMaintenanceProfile = m_strMaintenanceProfile;
          // Choosing the special create entry starts a create request in place of assigning that
          // entry.
          OBBEBEX.Shared.MaintenanceProfile? testMaintenanceProfile = GetMaintenanceProfileObjectFromName(value);
          if(OBBEBEX.Shared.MaintenanceProfile.EntryType.eCreateEntry == testMaintenanceProfile?.EntryTypeProp) {
            testMaintenanceProfile = null;
            // When the request returns true, the code reads the description of the object written
            // to the ref argument and applies that name.
            if(m_ownerCollection.CreateMaintenanceProfileRequest(this, ref testMaintenanceProfile)) {
              pname2use = testMaintenanceProfile.Description;
            } else {
              pname2use = strActualOldMaintenanceProfile;
              // When the create is cancelled, the grid cell may still show the create entry. After
              // a short delay on the UI context the value is cleared and set again, so that the
              // change notifications repaint the old name.
              Task.Delay(20).ContinueWith(_ => { MaintenanceProfileString = "";  MaintenanceProfileString = pname2use; }, TaskScheduler.FromCurrentSynchronizationContext());
            }
          }
          SetMaintenanceProfile(pname2use);
        }
      }
    }
    /// <summary>
    /// Returns the first profile in the owner's list whose description equals the name exactly
    /// (ordinal, case-sensitive), or null when none does.
    /// </summary>
    private OBBEBEX.Shared.MaintenanceProfile? GetMaintenanceProfileObjectFromName(string profileName) {
      return m_ownerCollection.MaintenanceProfiles.Find(p => p.Description.Equals(profileName));
    }
    /// <summary>
    /// Sets name, object and tag together without going through MaintenanceProfileProp, so
    /// m_strOldMaintenanceProfile stays unchanged.
    /// </summary>
    private void SetMaintenanceProfile(string profileName) {
      m_strMaintenanceProfile = profileName;
      // A name that matches no profile leaves the object null and the tag 0, but the typed string
      // is still kept.
      m_maintenanceProfile = GetMaintenanceProfileObjectFromName(profileName);
      m_tagMaintenanceProfile = m_maintenanceProfile?.Tag ?? 0;
      OnNotifyPropertyChanged(MaintenanceProfileProperty, true);
      OnNotifyPropertyChanged(nameof(MaintenanceProfileModifiedFromBase), false);
      OnNotifyPropertyChanged(nameof(MaintenanceProfileTooltip), false);
    }

    /// <summary>
    /// Handles the case where the held object is the create entry itself. A successful request
    /// applies the new profile's name through MaintenanceProfileString; a declined one goes back to
    /// m_strOldMaintenanceProfile.
    /// </summary>
    public void MatchMaintenanceProfileToObject() {
      if(null != m_maintenanceProfile && OBBEBEX.Shared.MaintenanceProfile.EntryType.eCreateEntry == m_maintenanceProfile.EntryTypeProp) {
        OBBEBEX.Shared.MaintenanceProfile? newMaintenanceProfile = null;
        if(m_ownerCollection.CreateMaintenanceProfileRequest(this, ref newMaintenanceProfile)) {
          MaintenanceProfileString = newMaintenanceProfile.Description;
        } else {
          SetMaintenanceProfile(m_strOldMaintenanceProfile);
        }
      }
    }
    public string? MaintenanceProfileTooltip {
      get {
        if (!EquipmentGridCtrl.SensitivityManagerMode || !MaintenanceProfileModifiedFromBase) {
          return null;
        } else {
          return string.Format(kstrBaseCaseValue, MaintenanceProfileBaseVal ?? "");
        }
      }
    }
    /// <summary>
    /// Writes the tag only. During sensitivity-manager loads it also resolves the profile through
    /// MaintenanceProfileProp, which records the old name and notifies, and it refreshes the name;
    /// otherwise the object and name stay as they were.
    /// </summary>
    public int MaintenanceProfileTag {
      get {
        return m_tagMaintenanceProfile;
      }
      set {
        m_tagMaintenanceProfile = value;
        if (LoadingSMUpdates) {
          MaintenanceProfileProp = m_ownerCollection.MaintenanceProfiles.FirstOrDefault(p => p.Tag == m_tagMaintenanceProfile);
          m_strMaintenanceProfile = MaintenanceProfileProp?.Description ?? "";
        }
      }
    }
    [Browsable(false)]
    public OBBEBEX.Shared.MaintenanceProfile? MaintenanceProfileProp {
      get {
        return m_maintenanceProfile;
      }
      set {
        if(!ReferenceEquals(value, MaintenanceProfileProp)) {
          m_strOldMaintenanceProfile = m_strMaintenanceProfile;
          m_maintenanceProfile = value;
          OnNotifyPropertyChanged(MaintenanceProfileProperty, true);
        }
      }
    }
    #endregion Maintenance Profile

    [Browsable(false)]
    public bool PassiveUnitDescendent {
      get {
        return m_bPassiveUnitDescendent;
      }
    }
    public TriggerData? Triggers {
      get {
        return m_triggerData;
      }
    }
    /// <summary>
    /// False while no trigger data exists yet, which is the case before any load.
    /// </summary>
    public bool HasTriggers {
      get {
        return ((m_triggerData != null) && m_triggerData.HasTriggers);
      }
    }
    [DisplayName("Trigger")]
    public string HasTriggersText {
      get {
        return HasTriggers ? "yes" : "no";
      }
    }
    [Browsable(false)]
    public bool IsNewRow {
      get { return m_bIsNewRow; }
    }
    [Browsable(false)]
    public bool SuspendParentElementUpdates {
      get {
        // Sensitivity-manager mode always suspends element propagation, whatever the flag holds.
        return EquipmentGridCtrl.SensitivityManagerMode || m_bSuspendParentElementUpdates;
      }
      set {
        m_bSuspendParentElementUpdates = value;
      }
    }
    /// <summary>
    /// While true, FailureTypeInt, RepairTypeInt, FailureParam1, RepairParam1 and
    /// MaintenanceProfileTag also rebuild the text, parameter count, table name or profile name
    /// they imply; while false they write only their own value. Sensitivity-manager values
    /// therefore need it set before they are applied.
    /// </summary>
    public bool LoadingSMUpdates {
      get { return _loadingSMUpdates; }
      set {
        _loadingSMUpdates = value;
      }
    }
    #endregion Properties

    #region Publicly Available Functions
    /// <summary>
    /// Factory: Trail apps get the subclass with its extra columns; all others get the base class.
    /// </summary>
    public static FailureMode CreateFailureMode(EquipmentGridViewModel ownerCollection, bool bIsNewRow) {
      if(IsTrail) {
        return new TrailFailureMode(ownerCollection, bIsNewRow);
      } else {
        return new FailureMode(ownerCollection, bIsNewRow);
      }
    }
    /// <summary>
    /// In sensitivity mode the row is checked again in full; otherwise the error stored from the
    /// file is returned.
    /// </summary>
    public override string GetRowErrorString() {
      if(EquipmentGridCtrl.SensitivityManagerMode) {
        // Passes an empty column name with bCheckAll true, so every column is checked and the
        // first failing message wins.
        return (ValidateData("", true));
      }
      return m_strRowError;
    }
    /// <summary>
    /// Returns the first failing message in a fixed order, or "" when the checked columns pass. An
    /// empty column name with bCheckAll false checks nothing and returns "".
    /// </summary>
    private string ValidateData(string strColumnName, bool bCheckAll = false) {
      // Each block runs when bCheckAll is set or the column name matches, and returns as soon as
      // retVal is non-empty, so retVal is always "" on entry to the next block. The block order
      // therefore decides which message a row shows when several checks fail.
      string retVal = "";

      if((bCheckAll || (ElementProperty == strColumnName))) {
        if(m_strElement.Length > DescriptionMaxLength) {
          retVal = "Equipment description cannot be longer than " + DescriptionMaxLength.ToString() + " characters";
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }

      if((bCheckAll || (DescriptionProperty == strColumnName))) {
        // Checks the stored text, not the Description getter, so a row that follows the mode
        // description is checked against its own hidden text.
        if(m_strDescription.Length > DescriptionMaxLength) {
          retVal = "Description cannot be longer than " + DescriptionMaxLength.ToString() + " characters";
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }

      if((bCheckAll || (CapLossFailureProperty == strColumnName))) {
        // An inclusive range: 0 and 100 pass, while -0.1 and 100.5 fail.
        if(m_fCapLossFailure < 0.0 || m_fCapLossFailure > 100.0) {
          retVal = "Capacity Loss at Failure must be between 0 - 100%";
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }
      if((bCheckAll || (CapLossRepairProperty == strColumnName))) {
        if(m_fCapLossRepair < 0.0 || m_fCapLossRepair > 100.0) {
          retVal = "Capacity Loss at Repair must be between 0 - 100%";
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }
      if((bCheckAll || (CapLossEqnProperty == strColumnName))) {
        // The equation may contain only digits, the letters r and t, plus, minus, comma, period
        // and space; every other character is listed in the message in order, duplicates included.
        const string kstrCapLossEqnValidChars = "0123456789rt+-,. ";
        string strInvalidChars = "";
        // Example: "2r+t*3" yields a message ending in "*", and "a/b" lists "a/b". The match is
        // per character and case-sensitive, so "R" is invalid.
        for(int i = 0; i < m_strCapLossEqn.Length; i++) {
          if(-1 == kstrCapLossEqnValidChars.IndexOf(m_strCapLossEqn[i])) {
            strInvalidChars += m_strCapLossEqn[i];
          }
        }
        if(strInvalidChars.Length > 0) {
          retVal = "The capacity loss equation contains the following invalid character(s) " + strInvalidChars;
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }
      if((bCheckAll || (ModeProperty == strColumnName))) {
        // Mode codes longer than 5 characters fail; Length counts UTF-16 code units.
        if(m_strMode.Length > 5) {
          retVal = "Mode cannot be longer than 5 characters";
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }

      if((bCheckAll || (FailureTypeProperty == strColumnName))) {
        switch(m_failureType) {
        case FailureType.eFailDemandLoad:
          // Only eFailDemandLoad has a type-level rule; every other type passes this block.
          if(!PassiveUnitDescendent) {
            retVal = "The On Demand distribution should be used only on a passive Parallel Block Unit..";
          }
          break;
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }
      // The literal equals FailureParam1Property. The parameter checks read the raw fields, not
      // the precision-limited getters, except where noted.
      if((bCheckAll || ("FailureParam1" == strColumnName))) {
        switch(m_failureType) {
        case FailureType.eFailDemandLoad:
          // Reliability must lie in (0, 1]: 1.0 passes, while 0 and 1.2 fail.
          retVal = (m_fFailureParam1 > 0.0 && m_fFailureParam1 <= 1.0) ? "" : "Reliability on Demand must be > 0 and <= 1";
          break;
        case FailureType.eFailDemandLoadExp:
          retVal = (m_fFailureParam1 > 0.0 && m_fFailureParam1 <= 1.0) ? "" : "Reliability on Demand must be > 0 and <= 1";
          break;
        case FailureType.eFailExponential:
          // When exponential is shown as a rate, parameter 1 is a rate and a zero is not rejected
          // here.
          retVal = ((m_fFailureParam1 <= 0.0) && (false == m_ownerCollection.CalcDisplayFailExponential)) ? "MTTF must be greater than 0" : "";
          break;
        case FailureType.eFailLogNormal:
          // Both log-normal parameters are checked here and again in the parameter 2 block, so
          // either column reports an ordering error. Example: Mode 5 with MTTF 3 gives "Mode must
          // be less than MTTF" here.
          if (m_fFailureParam1 <= 0.0) {
            retVal = "Mode must be > 0";
          } else if (m_fFailureParam2 <= m_fFailureParam1) {
            retVal = "Mode must be less than MTTF";
          } else {
            retVal = "";
          }
          break;
        case FailureType.eFailRectangular:
          // Equal minimum and maximum pass; for example, 10 and 10 is accepted.
          retVal = (m_fFailureParam1 <= m_fFailureParam2) ? "" : "Min.TTF cannot be greater than Max.TTF";
          break;
        case FailureType.eFailTriangular:
          // Parameter 1 is checked against parameter 3, the maximum; parameter 2 has its own check
          // in the next block.
          retVal = (m_fFailureParam1 <= m_fFailureParam3) ? "" : "Min.TTF cannot be greater than Max.TTF";
          break;
        case FailureType.eFailWeibullNoDelay:
        case FailureType.eFailWeibullTimeDelay:
        case FailureType.eFailWeibullAgeAtStart:
        case FailureType.eFailWeibullTimeDelayFirst:
          // All four Weibull variants share the characteristic-life rule.
          retVal = (m_fFailureParam1 > 0.0) ? "" : "Characteristic Life must be greater than 0.";
          break;
        case FailureType.eFailDemandOpChecks:
        case FailureType.eFailDemandPlatformArrival:
        case FailureType.eFailDemandPlatformDep:
        case FailureType.eFailDemandAllStationsArrival:
        case FailureType.eFailDemandAllStationsDep:
        case FailureType.eFailDemandStartStations:
        case FailureType.eFailDemandEnRoute:
          // These demand types need only a positive value; unlike eFailDemandLoad, no upper limit
          // of 1 is applied.
          retVal = (m_fFailureParam1 > 0.0) ? "" : "Reliability on Demand must be greater than 0.";
          break;
        case FailureType.eFailMeanMiles:
          retVal = (m_fFailureParam1 > 0.0) ? "" : "Miles (between events) must be greater than 0.";
          break;
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }
      if((bCheckAll || ("FailureParam2" == strColumnName))) {
        switch(m_failureType) {
        case FailureType.eFailDemandLoadExp:
          retVal = (m_fFailureParam2 > 0.0) ? "" : "MTTF Exponential must be greater than 0";
          break;
        case FailureType.eFailNormal:
          retVal = (m_fFailureParam2 > 0.0) ? "" : "Standard Deviation must be greater than 0.";
          break;
        case FailureType.eFailLogNormal:
          if (m_fFailureParam2 <= 0.0) {
            retVal = "MTTF must be > 0";
          } else if (m_fFailureParam2 <= m_fFailureParam1) {
            retVal = "MTTF must be greater than Mode";
          } else {
            retVal = "";
          }
          break;
        case FailureType.eFailRectangular:
          retVal = (m_fFailureParam1 <= m_fFailureParam2) ? "" : "Min.TTF cannot be greater than Max.TTF";
          break;
        case FailureType.eFailTriangular:
          // The most likely value must satisfy min <= most likely <= max. Example: 2, 5, 4 fails
          // because 5 > 4.
          retVal = (m_fFailureParam1 <= m_fFailureParam2 && m_fFailureParam2 <= m_fFailureParam3) ? "" : "Most likely TTF must fall within the Min Max TTF range.";
          break;
        case FailureType.eFailWeibullNoDelay:
        case FailureType.eFailWeibullTimeDelay:
        case FailureType.eFailWeibullAgeAtStart:
        case FailureType.eFailWeibullTimeDelayFirst:
          retVal = (m_fFailureParam2 > 0.0) ? "" : "Shape Factor must be greater than 0.";
          break;
        case FailureType.eFailMeanMiles:
          retVal = (m_fFailureParam2 > 0.0) ? "" : "MTTF (current usage) must be greater than 0.";
          break;
        case FailureType.eFailDistributionTable:
          // This check reads the FailureParam2 getter, so the value is precision-limited first; a
          // negative value such as -0.5 still fails.
          retVal = (FailureParam2 >= 0.0) ? "" : "Age at Startup cannot be negative.";
          break;
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }
      if((bCheckAll || ("FailureParam3" == strColumnName))) {
        switch(m_failureType) {
        case FailureType.eFailTriangular:
          retVal = (m_fFailureParam3 >= m_fFailureParam1) ? "" : "Min.TTF cannot be greater than Max.TTF";
          break;
        case FailureType.eFailWeibullTimeDelay:
        case FailureType.eFailWeibullAgeAtStart:
        case FailureType.eFailWeibullTimeDelayFirst:
          // The message uses the parameter 3 label, for example "Time Delay cannot be less than
          // 0." for the time-delay Weibull; eFailWeibullNoDelay has no third parameter and is not
          // listed.
          if(m_fFailureParam3 < 0.0) {
            string strType1 = "", strType2 = "", strType3 = "";
            GetFailureParamTypes(m_ownerCollection, m_failureType, ref strType1, ref strType2, ref strType3);
            retVal = string.Format("{0} cannot be less than 0.", strType3);
          }
          break;
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }
      if((bCheckAll || nameof(FailureParam1CDFString) == strColumnName)) {
        // Applies only to CDF-table failures; the message tells an empty table name apart from a
        // name that matched no table.
        if(FailureType.eFailDistributionTable == m_failureType) {
          if(m_tagFailureCDFTable == GUI32.kNULLTAG) {
            retVal = (String.IsNullOrEmpty(m_strFailureParam1CDF) ? "Must specify a Distribution Table." : "This Distribution Table is not recognized.");
          }
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }
      if((bCheckAll || (RepairTypeProperty == strColumnName))) {
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }
      if((bCheckAll || ("RepairParam1" == strColumnName))) {
        switch(m_repairType) {
        case RepairType.eRepConstRepairTime:
          retVal = (m_fRepairParam1 > 0.0) ? "" : "Must be greater than 0";
          break;
        case RepairType.eRepExponential:
          retVal = (m_fRepairParam1 > 0.0) ? "" : "MTTR must be greater than 0";
          break;
        case RepairType.eRepLogNormal:
          // When log-normal repair is shown as log mean and standard deviation, the mode and MTTR
          // ordering rules don't apply, so the checks are skipped.
          if(!m_ownerCollection.CalcDisplayRepLogNormal) {
            if(m_fRepairParam1 <= 0.0) {
              retVal = "Mode must be greater than 0";
            } else if(m_fRepairParam1 >= m_fRepairParam2) {
              retVal = "Mode must be less than the MTTR";
            }
          }
          break;
        case RepairType.eRepRectangular:
          retVal = (m_fRepairParam1 <= m_fRepairParam2) ? "" : "Min.Time cannot be greater than Max.Time";
          break;
        case RepairType.eRepTriangular:
          retVal = (m_fRepairParam1 <= m_fRepairParam3) ? "" : "Min.Time cannot be greater than Max.Time";
          break;
        case RepairType.eRepWeibullNoDelay:
        case RepairType.eRepWeibullTimeDelay:
          retVal = (m_fRepairParam1 > 0.0) ? "" : "Characteristic Repair Time must be greater than 0";
          break;
        case RepairType.eRepMultiShot:
          // Multi-shot and conditional repair need a strictly smaller minimum, so equal values
          // such as 3 and 3 fail, unlike rectangular repair.
          retVal = (m_fRepairParam1 < m_fRepairParam2) ? "" : "Min.Time must be less than Max.Time";
          break;
        case RepairType.eRepConditional:
          retVal = (m_fRepairParam1 < m_fRepairParam2) ? "" : "Min.Time must be less than Max.Time";
          break;
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }
      if((bCheckAll || ("RepairParam2" == strColumnName))) {
        switch(m_repairType) {
        case RepairType.eRepLogNormal:
          if(!m_ownerCollection.CalcDisplayRepLogNormal) {
            // The ordering check runs before the positivity check. Example: Mode 0 with MTTR -1
            // reports "MTTR must be greater than the Mode." rather than the positivity message.
            if(m_fRepairParam1 >= m_fRepairParam2) {
              retVal = "MTTR must be greater than the Mode.";
            } else if(m_fRepairParam2 <= 0.0) {
              retVal = "MTTR must be greater than 0";
            }
          }
          break;
        case RepairType.eRepNormal:
          retVal = (m_fRepairParam2 > 0.0) ? "" : "Standard Deviation must be greater than 0";
          break;
        case RepairType.eRepRectangular:
          retVal = (m_fRepairParam1 <= m_fRepairParam2) ? "" : "Max.Time must be greater than Min.Time";
          break;
        case RepairType.eRepTriangular:
          retVal = (m_fRepairParam1 <= m_fRepairParam2 && m_fRepairParam2 <= m_fRepairParam3) ? "" : "Most likely TTR must fall within the Min Max Time range.";
          break;
        case RepairType.eRepWeibullNoDelay:
        case RepairType.eRepWeibullTimeDelay:
          retVal = (m_fRepairParam2 > 0.0) ? "" : "Shape Factor must be greater than 0";
          break;
        case RepairType.eRepMultiShot:
          retVal = (m_fRepairParam1 < m_fRepairParam2) ? "" : "Max.Time must be greater than Min.Time";
          break;
        case RepairType.eRepConditional:
          retVal = (m_fRepairParam1 < m_fRepairParam2) ? "" : "Max.Time must be greater than Min.Time";
          break;
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }
      if((bCheckAll || ("RepairParam3" == strColumnName))) {
        switch(m_repairType) {
        case RepairType.eRepTriangular:
          // Only triangular repair has a third-parameter rule.
          retVal = (m_fRepairParam3 >= m_fRepairParam1) ? "" : "Min.Time cannot be greater than Max.Time";
          break;
        }
        if(!String.IsNullOrWhiteSpace(retVal)) {
          return retVal;
        }
      }
      if((bCheckAll || nameof(RepairParam1CDFString) == strColumnName)) {
        if(RepairType.eRepDistributionTable == m_repairType) {
          if(m_tagRepairCDFTable == GUI32.kNULLTAG) {
            retVal = (String.IsNullOrEmpty(m_strRepairParam1CDF) ? "Must specify a Distribution Table." : "This Distribution Table is not recognized.");
          }
        }
        // This is the last check, so it returns whatever the result is, including "".
        return retVal;
      }
      // Reached when the named column passed its check or matched no block; retVal is "" either
      // way.
      return retVal;
    }
    /// <summary>
    /// Checks a single column. The name must be one of the strings the blocks test, such as
    /// "FailureParam1" or "RepairParam1CDFString"; any other name returns "".
    /// </summary>
    public override string GetColumnErrorString(string strColumnName) {
      return (ValidateData(strColumnName, false));
    }

    #endregion Publicly Available Functions

    #region Static Methods
    #region Failure Methods
    /// <summary>
    /// Each of these three helpers builds all three labels and returns one of them, so the labels
    /// always come from the single table in GetFailureParamTypes.
    /// </summary>
    public static string GetFailureParam1Type(EquipmentGridViewModel model, FailureType failureType) {
      string strType1 = "", strType2 = "", strType3 = "";

      GetFailureParamTypes(model, failureType, ref strType1, ref strType2, ref strType3);
      return strType1;
    }
    public static string GetFailureParam2Type(EquipmentGridViewModel model, FailureType failureType) {
      string strType1 = "", strType2 = "", strType3 = "";

      GetFailureParamTypes(model, failureType, ref strType1, ref strType2, ref strType3);
      return strType2;
    }
    public static string GetFailureParam3Type(EquipmentGridViewModel model, FailureType failureType) {
      string strType1 = "", strType2 = "", strType3 = "";

      GetFailureParamTypes(model, failureType, ref strType1, ref strType2, ref strType3);
      return strType3;
    }
    /// <summary>
    /// Every FailureType member has a case, so the 0 default is reached only for an int outside the
    /// enum. The count drives the Param Required flags and the foreground brushes.
    /// </summary>
    protected static int GetNumFailureParamsRequired(FailureType failureType) {
      int retVal = 0;

      switch(failureType) {
      case FailureType.eFailDemandLoad:
        retVal = 1;
        break;
      case FailureType.eFailDemandLoadExp:
        retVal = 2;
        break;
      case FailureType.eFailExponential:
        retVal = 1;
        break;
      case FailureType.eFailNormal:
        retVal = 2;
        break;
      case FailureType.eFailLogNormal:
        retVal = 2;
        break;
      case FailureType.eFailRandomFixedProb:
        retVal = 1;
        break;
      case FailureType.eFailRandom:
        retVal = 1;
        break;
      case FailureType.eFailRectangular:
        retVal = 2;
        break;
      case FailureType.eFailTriangular:
        retVal = 3;
        break;
      case FailureType.eFailWeibullNoDelay:
        retVal = 2;
        break;
      case FailureType.eFailWeibullTimeDelay:
        retVal = 3;
        break;
      case FailureType.eFailWeibullAgeAtStart:
        retVal = 3;
        break;
      case FailureType.eFailWeibullTimeDelayFirst:
        retVal = 3;
        break;
      case FailureType.eFailNone:
        retVal = 0;
        break;
      case FailureType.eFailFlaringLimit:
        retVal = 2;
        break;
      case FailureType.eFailDemandOpChecks:
      case FailureType.eFailDemandPlatformArrival:
      case FailureType.eFailDemandPlatformDep:
      case FailureType.eFailDemandAllStationsArrival:
      case FailureType.eFailDemandAllStationsDep:
      case FailureType.eFailDemandStartStations:
      case FailureType.eFailDemandEnRoute:
        retVal = 1;
        break;
      case FailureType.eFailDistributionTable:
        // Only refinery apps use a second parameter for CDF tables (age at startup).
        retVal = (AppFamilyIDCodes.eRefinery == AppFamilyCode) ? 2 : 1;
        break;
      case FailureType.eFailBufferLevelTrigger:
        retVal = 0;
        break;
      case FailureType.eFailMeanMiles:
        retVal = 2;
        break;
      }
      return retVal;
    }
    /// <summary>
    /// All three labels start as "N/A", and each case overwrites only the ones that apply. The
    /// random and flaring-limit types set "" instead, so they show a blank label rather than "N/A".
    /// </summary>
    protected static void GetFailureParamTypes(EquipmentGridViewModel model, FailureType failureType, ref string strType1, ref string strType2, ref string strType3) {
      strType1 = "N/A";
      strType2 = "N/A";
      strType3 = "N/A";

      switch(failureType) {
      case FailureType.eFailDemandLoad:
        strType1 = "Reliability on Demand";
        break;
      case FailureType.eFailDemandLoadExp:
        strType1 = "Reliability on Demand";
        strType2 = "MTTF Exponential";
        break;
      case FailureType.eFailExponential:
        // The exponential label follows the owner's rate display setting, matching the conversion
        // in ConvertFailureDistributionParametersToDisplay.
        strType1 = model.CalcDisplayFailExponential ? "Failures (per 10^6 hours)" : "MTTF";
        break;
      case FailureType.eFailNormal:
        strType1 = "Expected Value";
        strType2 = "Standard Deviation";
        break;
      case FailureType.eFailLogNormal:
        // This reuses the property-name constant, whose value is "Mode", as the column label.
        strType1 = ModeProperty;
        strType2 = "MTTF";
        break;
      case FailureType.eFailRandomFixedProb:
        strType1 = "";
        break;
      case FailureType.eFailRandom:
        strType1 = "";
        break;
      case FailureType.eFailRectangular:
        strType1 = "Min.TTF";
        strType2 = "Max.TTF";
        break;
      case FailureType.eFailTriangular:
        strType1 = "Min.TTF";
        strType2 = "Most Likely TTF";
        strType3 = "Max.TTF";
        break;
      case FailureType.eFailWeibullNoDelay:
        strType1 = "Characteristic Life";
        strType2 = "Shape Factor";
        break;
      case FailureType.eFailWeibullTimeDelay:
        strType1 = "Characteristic Life";
        strType2 = "Shape Factor";
        strType3 = "Time Delay";
        break;
      case FailureType.eFailWeibullAgeAtStart:
        strType1 = "Characteristic Life";
        strType2 = "Shape Factor";
        strType3 = "Age at start of sim.";
        break;
      case FailureType.eFailWeibullTimeDelayFirst:
        strType1 = "Characteristic Life";
        strType2 = "Shape Factor";
        strType3 = "Time delay to start 1st Fail Dist.";
        break;
      case FailureType.eFailFlaringLimit:
        strType1 = "";
        strType2 = "";
        break;
      case FailureType.eFailDemandOpChecks:
      case FailureType.eFailDemandPlatformArrival:
      case FailureType.eFailDemandPlatformDep:
      case FailureType.eFailDemandAllStationsArrival:
      case FailureType.eFailDemandAllStationsDep:
      case FailureType.eFailDemandStartStations:
      case FailureType.eFailDemandEnRoute:
        strType1 = "Reliability on Demand";
        break;
      case FailureType.eFailDistributionTable:
        // CDF-table failures keep "N/A" for parameter 1, which holds the table tag; refinery apps
        // label parameter 2 as age at startup.
        if (AppFamilyIDCodes.eRefinery == AppFamilyCode) {
          strType2 = "Age at Startup";
        }
        break;
      case FailureType.eFailMeanMiles:
        strType1 = "Miles (between events)";
        strType2 = "MTTF (current usage)";
        break;
      }
    }

    /// <summary>
    /// Display names used as FailureTypeProp values and as sensitivity base values.
    /// eFailFlaringLimit, like any int outside the enum, maps to "", and eFailDemandLoad is named
    /// differently in Trail apps.
    /// </summary>
    public static string GetFailureTypeText(FailureType failureType) {
      string retVal = "";

      switch(failureType) {
      case FailureType.eFailDemandLoad:
        retVal = AppFamilyIDCodes.eTrail == AppFamilyCode ? "Failure on Demand (switching)" : "Demand Load";
        break;
      case FailureType.eFailDemandLoadExp:
        retVal = "Demand Load (exp)";
        break;
      case FailureType.eFailExponential:
        retVal = "Exponential";
        break;
      case FailureType.eFailNormal:
        retVal = "Normal";
        break;
      case FailureType.eFailLogNormal:
        retVal = "Log-Normal";
        break;
      case FailureType.eFailRandomFixedProb:
        retVal = "Random Fixed Prob";
        break;
      case FailureType.eFailRandom:
        retVal = "Random";
        break;
      case FailureType.eFailRectangular:
        retVal = "Rectangular";
        break;
      case FailureType.eFailTriangular:
        retVal = "Triangular";
        break;
      case FailureType.eFailWeibullNoDelay:
        retVal = "Weibull (no delay)";
        break;
      case FailureType.eFailWeibullTimeDelay:
        retVal = "Weibull (time delay)";
        break;
      case FailureType.eFailWeibullAgeAtStart:
        retVal = "Weibull (age at startup)";
        break;
      case FailureType.eFailWeibullTimeDelayFirst:
        retVal = "Weibull (time delay on 1st failure)";
        break;
      case FailureType.eFailNone:
        retVal = "None";
        break;
      case FailureType.eFailDistributionTable:
        retVal = "CDF Table";
        break;
      case FailureType.eFailDemandOpChecks:
        retVal = "Failure on Demand (op.checks)";
        break;
      case FailureType.eFailDemandPlatformArrival:
        retVal = "Failure on Demand (Platform Arrival)";
        break;
      case FailureType.eFailDemandPlatformDep:
        retVal = "Failure on Demand (Platform Departure)";
        break;
      case FailureType.eFailDemandAllStationsArrival:
        retVal = "Failure on Demand (All Stations Arrival)";
        break;
      case FailureType.eFailDemandAllStationsDep:
        retVal = "Failure on Demand (All Stations Departure)";
        break;
      case FailureType.eFailDemandStartStations:
        retVal = "Failure on Demand (Start Stations)";
        break;
      case FailureType.eFailDemandEnRoute:
        retVal = "Failure on Demand (En-Route)";
        break;
      case FailureType.eFailBufferLevelTrigger:
        retVal = "Trigger";
        break;
      case FailureType.eFailMeanMiles:
        retVal = "Mean Miles to Event";
        break;
      }
      return retVal;
    }
    /// <summary>
    /// Maps the stored text back to an enum through the owner; FailureTypeProp calls it after
    /// storing new text.
    /// </summary>
    public void MatchFailureTypeName() {
      m_failureType = m_ownerCollection.GetFailureTypeByString(m_strFailureType);
    }
    #endregion Failure Methods

    #region Repair Methods
    public static string GetRepairParam1Type(EquipmentGridViewModel model, RepairType RepairType) {
      string strType1 = "", strType2 = "", strType3 = "";

      GetRepairParamTypes(model, RepairType, ref strType1, ref strType2, ref strType3);
      return strType1;
    }
    public static string GetRepairParam2Type(EquipmentGridViewModel model, RepairType RepairType) {
      string strType1 = "", strType2 = "", strType3 = "";

      GetRepairParamTypes(model, RepairType, ref strType1, ref strType2, ref strType3);
      return strType2;
    }
    public static string GetRepairParam3Type(EquipmentGridViewModel model, RepairType RepairType) {
      string strType1 = "", strType2 = "", strType3 = "";

      GetRepairParamTypes(model, RepairType, ref strType1, ref strType2, ref strType3);
      return strType3;
    }
    /// <summary>
    /// Every RepairType member is listed. eRepNone, eRepSeasonal, eRepSeasonalLogNormal and
    /// eRepDistributionTable all take 0 parameters, so none of their parameter cells are marked
    /// required.
    /// </summary>
    protected static int GetNumRepairParamsRequired(RepairType repairType) {
      int retVal = 0;

      switch(repairType) {
      case RepairType.eRepConditional:
        retVal = 3;
        break;
      case RepairType.eRepConstRepairTime:
        retVal = 1;
        break;
      case RepairType.eRepExponential:
        retVal = 1;
        break;
      case RepairType.eRepLogNormal:
        retVal = 2;
        break;
      case RepairType.eRepNormal:
        retVal = 2;
        break;
      case RepairType.eRepRectangular:
        retVal = 2;
        break;
      case RepairType.eRepSeasonalLogNormal:
        retVal = 0;
        break;
      case RepairType.eRepTriangular:
        retVal = 3;
        break;
      case RepairType.eRepWeibullNoDelay:
        retVal = 2;
        break;
      case RepairType.eRepWeibullTimeDelay:
        retVal = 3;
        break;
      case RepairType.eRepMultiShot:
        retVal = 3;
        break;
      case RepairType.eRepDistributionTable:
        retVal = 0;
        break;
      case RepairType.eRepSeasonal:
        retVal = 0;
        break;
      case RepairType.eRepNone:
        break;
      }
      return retVal;
    }
    /// <summary>
    /// Constant repair time takes its label from the static RepairDataUnits when that is non-empty.
    /// Seasonal repair labels all three "Not Editable", while seasonal log-normal, none and
    /// CDF-table repairs keep "N/A".
    /// </summary>
    protected static void GetRepairParamTypes(EquipmentGridViewModel model, RepairType RepairType, ref string strType1, ref string strType2, ref string strType3) {
      strType1 = "N/A";
      strType2 = "N/A";
      strType3 = "N/A";

      switch(RepairType) {
      case RepairType.eRepConditional:
        strType1 = "Min.Time";
        strType2 = "Max.Time";
        strType3 = "Failure Period";
        break;
      case RepairType.eRepConstRepairTime:
        strType1 = string.IsNullOrEmpty(EquipmentGridViewModel.RepairDataUnits) ? "Const Repair Time" : EquipmentGridViewModel.RepairDataUnits;
        break;
      case RepairType.eRepExponential:
        strType1 = "MTTR";
        break;
      case RepairType.eRepLogNormal:
        // The log-normal labels switch with the owner's display setting, matching the log-value
        // conversion in ConvertRepairDistributionParametersToDisplay.
        strType1 = model.CalcDisplayRepLogNormal ? "Mean of Log values" : ModeProperty;
        strType2 = model.CalcDisplayRepLogNormal ? "St.Dev. of Log values" : "MTTR";
        break;
      case RepairType.eRepNormal:
        strType1 = "Expected Value";
        strType2 = "Standard Deviation";
        break;
      case RepairType.eRepRectangular:
        strType1 = "Min.Time";
        strType2 = "Max.Time";
        break;
      case RepairType.eRepTriangular:
        strType1 = "Min.Time";
        strType2 = "Most Likely TTR";
        strType3 = "Max.Time";
        break;
      case RepairType.eRepWeibullNoDelay:
        strType1 = "Characteristic Repair Time";
        strType2 = "Shape Factor";
        break;
      case RepairType.eRepWeibullTimeDelay:
        strType1 = "Characteristic Repair Time";
        strType2 = "Shape Factor";
        strType3 = "Min.Completion Time";
        break;
      case RepairType.eRepMultiShot:
        strType1 = "Min Time";
        strType2 = "Max Time";
        strType3 = "Sequential Lives Available";
        break;
      case RepairType.eRepSeasonal:
        strType1 = "Not Editable";
        strType2 = "Not Editable";
        strType3 = "Not Editable";
        break;
      case RepairType.eRepSeasonalLogNormal:
        break;
      case RepairType.eRepNone:
        break;
      case RepairType.eRepDistributionTable:
        break;
      }
    }

    /// <summary>
    /// eRepSeasonalLogNormal, like any int outside the enum, maps to "".
    /// </summary>
    public static string GetRepairTypeText(RepairType repairType) {
      string retVal = "";

      switch(repairType) {
      case RepairType.eRepConditional:
        retVal = "Conditional";
        break;
      case RepairType.eRepConstRepairTime:
        retVal = "Constant Repair Time";
        break;
      case RepairType.eRepExponential:
        retVal = "Exponential";
        break;
      case RepairType.eRepLogNormal:
        retVal = "Log-Normal";
        break;
      case RepairType.eRepNormal:
        retVal = "Normal";
        break;
      case RepairType.eRepRectangular:
        retVal = "Rectangular";
        break;
      case RepairType.eRepTriangular:
        retVal = "Triangular";
        break;
      case RepairType.eRepWeibullNoDelay:
        retVal = "Weibull (no delay)";
        break;
      case RepairType.eRepWeibullTimeDelay:
        retVal = "Weibull (time delay)";
        break;
      case RepairType.eRepNone:
        retVal = "None";
        break;
      case RepairType.eRepMultiShot:
        retVal = "Multi-Shot Life";
        break;
      case RepairType.eRepDistributionTable:
        retVal = "CDF Table";
        break;
      case RepairType.eRepSeasonal:
        retVal = "Seasonal";
        break;
      case RepairType.eRepSeasonalLogNormal:
        break;
      }
      return retVal;
    }
    /// <summary>
    /// Maps the stored repair text back to an enum through the owner; RepairTypeProp calls it after
    /// storing new text.
    /// </summary>
    public void MatchRepairTypeName() {
      m_repairType = m_ownerCollection.GetRepairTypeByString(m_strRepairType);
    }

    #endregion Repair Methods
    #endregion Static Methods

    #region Private Functions
    /// <summary>
    /// Looks up the code whose Code equals m_strMode exactly. Returns whether a code object is held
    /// afterwards; when the owner has no code list, the previous object is kept and its presence
    /// decides the result.
    /// </summary>
    public bool MatchFailureModeCodeToObject() {
      string strNewModeCode = "";
      if (m_ownerCollection.FailureModeCodes != null) {
        m_failureModeCode = m_ownerCollection.FailureModeCodes.Find(fmc => fmc.Code.Equals(m_strMode));
        // A create entry asks the owner for a new code; the result, or the code recorded before
        // the change, is written back through Mode, which runs this method again.
        if (null != m_failureModeCode && FailureModeCode.EntryType.eCreateEntry == m_failureModeCode.EntryTypeProp) {
          // Example: Mode "AB" is changed to the create entry, and the setter records "AB" as the
          // old code; a declined request writes "AB" back through Mode, whose inner call matches
          // "AB" normally. When reached from LoadFromXML, the old code is whatever the Mode setter
          // last recorded, which is "" for a fresh row.
          if (m_ownerCollection.CreateFailureModeCodeRequest(ref strNewModeCode)) {
            Mode = strNewModeCode;
          } else {
            Mode = m_strOldModeCode;
          }
        }
      }
      return (null != m_failureModeCode);
    }
    public bool MatchFailureCDFTableToTag() {
      // The table name is matched by exact, case-sensitive description. No match sets the tag to
      // 0, which validation reports as unrecognised.
      DistributionTable? dt = m_ownerCollection.DistributionTables.Find(t => t.Description.Equals(m_strFailureParam1CDF));
      if(dt != null) {
        // Assigned through the property, so for CDF-table rows parameter 1 follows and the
        // distribution properties are re-announced; the property skips the write when the tag
        // already equals parameter 1.
        FailureParam1CDFTag = dt.Tag;
      } else {
        FailureParam1CDFTag = 0;
      }
      // Returns whether the tag differs from GUI32.kNULLTAG after the match.
      return (FailureParam1CDFTag != GUI32.kNULLTAG);
    }

    /// <summary>
    /// Repair counterpart; RepairParam1CDFTag compares against the precision-limited RepairParam1
    /// getter.
    /// </summary>
    public bool MatchRepairCDFTableToTag() {
      DistributionTable? dt = m_ownerCollection.DistributionTables.Find(t => t.Description.Equals(m_strRepairParam1CDF));
      if(dt != null) {
        RepairParam1CDFTag = dt.Tag;
      } else {
        RepairParam1CDFTag = 0;
      }
      return (RepairParam1CDFTag != GUI32.kNULLTAG);
    }

    /// <summary>
    /// Passes the element tag, text, category, tag string and direct disable flag to the owner's
    /// UpdateElement; skipped while suspended, which includes all of sensitivity-manager mode.
    /// </summary>
    protected void UpdateParentElement() {
      if(!SuspendParentElementUpdates) {
        m_ownerCollection.UpdateElement(m_tagElement, m_strElement, m_strElementCategory, m_strElementTagString, m_bElementDirectlyDisabled);
      }
    }
    /// <summary>
    /// Keeps about DistributionParamPrecision significant digits in total by taking the integer
    /// digits away from the decimals. For example, with precision 6, 1234.56789 has 4 integer
    /// digits and rounds to 2 decimals, giving 1234.57, and 0.1234567 keeps 6 decimals, giving
    /// 0.123457.
    /// </summary>
    public double LimitDistributionParamToAppDefinedPrecision(double fValue) {
      // DistributionParamPrecision is a static setting on the view model, shared by every row.
      int digits = EquipmentGridViewModel.DistributionParamPrecision;
      // ToString("0") rounds to an integer first, so 9.6 formats as "10" and counts as 2 integer
      // digits; with precision 6 it keeps 4 decimals. A minus sign also counts, so -1234.5 keeps 1
      // decimal.
      string strNumbersBeforePoint = fValue.ToString("0");
      int numbersBeforePoint = strNumbersBeforePoint.Length;
      // A value below 1 formats as "0", which counts as no integer digits, so all the precision
      // goes to decimals.
      if ("0" == strNumbersBeforePoint) {
        numbersBeforePoint = 0;
      }
      // A value with at least as many integer digits as the precision rounds to a whole number;
      // for example, 12345678.9 with precision 6 gives 12345679. Math.Round uses
      // round-half-to-even by default.
      int digits2return = Math.Max(digits - numbersBeforePoint, 0);
      return Math.Round(fValue, Math.Min(digits2return, digits));
    }
    protected void ConvertFailureDistributionParametersToDisplay() {
      double fTemp = m_fFailureParam1;

      // Zero is left unconverted, so an empty MTTF shows as 0 rather than dividing by zero; only
      // exponential rows are affected, and only when the rate display is on.
      if((m_ownerCollection.CalcDisplayFailExponential) && (FailureType.eFailExponential == m_failureType) && fTemp != 0.0) {
        // Example: an MTTF of 2000 with 1 hour per data unit shows as 10^6/2000 = 500 failures per
        // 10^6 hours. The formula is its own inverse, so saving uses the same one.
        m_fFailureParam1 = 1000000.0 / (fTemp * m_ownerCollection.CalcDisplayFailHoursInFalDatUnit);
      }
    }
    /// <summary>
    /// Copies all three parameters and converts only parameter 1 of exponential rows shown as a
    /// rate; the other parameters are already in standard form.
    /// </summary>
    protected void ConvertFailureDistributionParametersToStandard(ref double fStandardParam1, ref double fStandardParam2, ref double fStandardParam3) {
      fStandardParam1 = m_fFailureParam1;
      fStandardParam2 = m_fFailureParam2;
      fStandardParam3 = m_fFailureParam3;

      if((m_ownerCollection.CalcDisplayFailExponential) && (FailureType.eFailExponential == m_failureType) && m_fFailureParam1 != 0.0) {
        fStandardParam1 = 1000000.0 / (m_fFailureParam1 * m_ownerCollection.CalcDisplayFailHoursInFalDatUnit);
      }
    }
    protected void ConvertRepairDistributionParametersToDisplay() {
      // The stored mode and MTTR are read before anything is overwritten, because parameter 2's
      // formula needs the new parameter 1 together with the old mode.
      double fRepairLogMode = m_fRepairParam1;
      double fRepairLogMTTR = m_fRepairParam2;

      if((m_ownerCollection.CalcDisplayRepLogNormal) && (RepairType.eRepLogNormal == m_repairType)) {
        // Converts mode m and MTTR M to log parameters: mu = (2 ln M + ln m)/3 and sigma = sqrt(mu
        // - ln m). For example, m = e and M = e^4 give mu = 3 and sigma = sqrt(2). It requires m <
        // M, or the square root becomes NaN.
        m_fRepairParam1 = ((Math.Log(fRepairLogMTTR) * 2) + Math.Log(fRepairLogMode)) / 3;
        m_fRepairParam2 = Math.Sqrt(m_fRepairParam1 - Math.Log(fRepairLogMode));
      }
    }
    /// <summary>
    /// Repair parameter 3 is never converted; only log-normal rows shown as log values change.
    /// </summary>
    protected void ConvertRepairDistributionParametersToStandard(ref double fStandardParam1, ref double fStandardParam2, ref double fStandardParam3) {
      fStandardParam1 = m_fRepairParam1;
      fStandardParam2 = m_fRepairParam2;
      fStandardParam3 = m_fRepairParam3;
      if((m_ownerCollection.CalcDisplayRepLogNormal) && (RepairType.eRepLogNormal == m_repairType)) {
        // The inverse of the display conversion: mode = exp(mu - sigma^2) and MTTR = exp(mu +
        // sigma^2/2). With mu = 3 and sigma^2 = 2 this gives e and e^4 back.
        fStandardParam1 = Math.Exp(m_fRepairParam1 - (Math.Pow(m_fRepairParam2, 2))); // Mode
        fStandardParam2 = Math.Exp(m_fRepairParam1 + (Math.Pow(m_fRepairParam2, 2) / 2)); // MTTR
      }
    }
    #endregion PrivateFunctions

    #region IEditableObject Members
    /// <summary>
    /// Only the first call in an edit session takes a backup; nested calls keep it.
    /// </summary>
    void IEditableObject.BeginEdit() {
      if(!m_bIEditableObjectEditing) {
        m_bIEditableObjectEditing = true;
        // A shallow copy; only the maintenance profile is restored from it on cancel.
        m_IEditableObjectBackup = MemberwiseClone() as FailureMode;
      }
    }
    /// <summary>
    /// The backup reference stays set after a cancel; only EndEdit clears it.
    /// </summary>
    void IEditableObject.CancelEdit() {
      if(m_bIEditableObjectEditing && (null != m_IEditableObjectBackup)) {
        // Restored through the setter, so the owner's profile object and tag are resolved again.
        MaintenanceProfileString = m_IEditableObjectBackup.MaintenanceProfileString;
        m_bIEditableObjectEditing = false;
      }
    }
    /// <summary>
    /// Ends the session and drops the backup whether or not BeginEdit ran.
    /// </summary>
    void IEditableObject.EndEdit() {
      m_bIEditableObjectEditing = false;
      m_IEditableObjectBackup = null;
    }
    #endregion IEditableObject Members

  }
}

/*
 * Holds one row of an editable grid of conditional elements: subsystem, effect type, probability
 * of occurrence, capacity losses, a repair distribution with up to three parameters, and a
 * maintenance profile. Text columns such as effect type, repair type, CDF table and maintenance
 * profile are turned into enums, tags or objects by lookups on the owning
 * ConditionalGridViewModel, so the owner must be set before those setters run. Most setters skip
 * unchanged values, then raise notifications for the edited property and for the labels, brushes
 * and flags derived from it. LoadFromXML parses a fifteen-field comma-separated record, SaveToXML
 * writes attributes, and the two map a probability of 1 to and from -1 and convert log-normal
 * parameters between stored and log-space display forms. GetColumnErrorString gives per-column
 * validation text, and IEditableObject takes a snapshot when an edit begins.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using OBBEBEX.Shared;

namespace ConditionalGrid.Model
{
/// <summary>
/// A grid row bound through property names: every change is announced with one of the name
/// constants declared below, so a renamed property needs its constant changed too.
/// </summary>
public class ConditionalElement : HierObject, IEditableObject
	{
        public const string DESCDATA_CONDITIONALELEMENTENTRY = "ConditionalElement";
        private const string DESCDATA_DYNCREATENAME = "_DYNCREATE";
        private const string DESCDATA_SUBSYSTEMTAG = "SubsystemTag";
        private const string DESCDATA_SUBSYSTEMDESC = "SubsystemDesc";
        /// <summary>
        /// Attribute names that SaveToXML writes after the base class has written its own part of
        /// the node.
        /// </summary>
        private const string DESCDATA_CONDEFFECTTYPE = "EffectType";
        private const string DESCDATA_CONDPROBOCCURRENCE = "ProbabilityOfOccurrence";
        private const string DESCDATA_CAPLOSSFAILURE = "CapLossAtFailure";
        private const string DESCDATA_CAPLOSSREPAIR = "CapLossAtRepair";
        private const string DESCDATA_ELEMENT_CATEGORY = "Category";
        private const string DESCDATA_REPAIRTYPE = "RepairType";
        private const string DESCDATA_REPAIRPARAM1 = "RepairParam1";
        private const string DESCDATA_REPAIRPARAM2 = "RepairParam2";
        private const string DESCDATA_REPAIRPARAM3 = "RepairParam3";
        private const string DESCDATA_MAINTENANCEPROFILETAG = "Maintenance";
        private const string DESCDATA_DISABLED = "Disabled";

        // Displayed in grid as part of Hierarchical-ID (treeview outline)
        [DisplayName("Model ID")]
        public int ModelID {
			// Returns the inherited tag, which LoadFromXML fills from the node's ID attribute and
			// leaves at 0 when that attribute is missing.
			get {
				return m_tag;
			}
		}

        // Shows where this element fits within a hierarchical tree.
        [DisplayName("Hierarchy")]
        public string Hierarchy {
			get {
				return m_strHierarchy;
			}
			set {
				// Null is stored as empty text, and an unchanged value raises no notification; the
				// other text setters in this class follow the same pattern.
				if (value == null) value = "";
				if (value != this.Hierarchy) {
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
				// Tag changes are announced under the SubSystem property name rather than a
				// separate tag name.
				if (value != this.SubSystemTag) {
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
				if (value == null) value = "";
				if (value != this.SubSystem) {
					m_strSubSystem = value;
					OnNotifyPropertyChanged(SubSystemProperty, true);
				}
			}
		}

        [DisplayName("Category")]
        public string Category {
			get {
				return m_strCategory;
			}
			set {
				if (value == null) value = "";
				if (value != this.Category) {
					m_strCategory = value;
					OnNotifyPropertyChanged(CategoryProperty, true);
				}
			}
		}

        [DisplayName("Disabled")]
        public bool DirectlyDisabled {
			get {
				return m_bDirectlyDisabled;
			}
			set {
				if (value != this.DirectlyDisabled) {
					m_bDirectlyDisabled = value;
					OnNotifyPropertyChanged(DirectlyDisabledProperty, true);
					// EffectivelyDisabled is derived from the direct flag, so its binding has to
					// be refreshed as well.
					OnNotifyPropertyChanged(EffectivelyDisabledProperty, false);
				}
			}
		}

        public bool AncestorEnabled {
			// In this class the ancestor flag is written only by LoadFromXML, from the fifth field
			// of the record.
			get {
				return !m_bAncestorDisabled;
			}
		}

        [DisplayName("Disabled")]
        public bool EffectivelyDisabled {
			get {
				// True when the element itself or any ancestor is disabled.
				return m_bDirectlyDisabled || m_bAncestorDisabled;
			}
			set {
				// Writes are dropped while an ancestor is disabled, so a child of a disabled
				// parent cannot be switched back on from this column; otherwise the value goes to
				// the direct flag.
				if (!m_bAncestorDisabled && value != m_bDirectlyDisabled) {
					m_bDirectlyDisabled = value;
					OnNotifyPropertyChanged(EffectivelyDisabledProperty, true);
					OnNotifyPropertyChanged(AncestorEnabledProperty, false);
				}
			}
		}

        [DisplayName("Description")]
        public override string Description {
			get {
				return m_strDescription;
			}
			set {
				if (value == null) value = "";
				if (value != this.Description) {
					m_strDescription = value;
					OnNotifyPropertyChanged("Description", true);
				}
			}
		}

        [DisplayName("Cap Loss Failure")]
        public double CapLossFailure {
			get {
				return m_fCapLossFailure;
			}
			set {
				// Stored as given; the 0 to 100 range is only reported by GetColumnErrorString,
				// never enforced here.
				if (value != this.CapLossFailure) {
					m_fCapLossFailure = value;
					OnNotifyPropertyChanged(CapLossFailureProperty, true);
				}
			}
		}

        [DisplayName("Cap Loss Repair")]
        public double CapLossRepair {
			get {
				return m_fCapLossRepair;
			}
			set {
				if (value != this.CapLossRepair) {
					m_fCapLossRepair = value;
					OnNotifyPropertyChanged(CapLossRepairProperty, true);
				}
			}
		}

        [DisplayName("Effect Type")]
        public string EffectTypeProp {
			get {
				return m_strEffectType;
			}
			set {
				if (value == null) value = "";
				if (value != this.EffectTypeProp) {
					m_strEffectType = value;
					// The enum comes from the owner's text lookup, not from EffectTypeInt, and
					// both editability flags depend on that enum, so their notifications follow.
					MatchEffectTypeName();
					OnNotifyPropertyChanged(EffectTypePropProperty, true);
					OnNotifyPropertyChanged(EffectTypeIntProperty, false);
					OnNotifyPropertyChanged(AllowDistEditingProperty, false);
					OnNotifyPropertyChanged(AllowMaintProfileSelectionProperty, false);
				}
			}
		}

        [DisplayName("Probability of Occurrence")]
        public double ProbabilityOfOccurrence {
			get {
				return m_fProbabilityOfOccurrence;
			}
			set {
				// Any value is accepted; GetColumnErrorString flags anything outside (0, 1].
				if (value != this.ProbabilityOfOccurrence) {
					m_fProbabilityOfOccurrence = value;
					OnNotifyPropertyChanged(ProbabilityOfOccurrenceProperty, true);
				}
			}
		}

        // This one not visible to end user.
        // Backing field for visible enum field in grid, i.e. the database export
        [Browsable(false)]
        public int EffectTypeInt {
			get {
				return (int)m_effectType;
			}
			set {
				// Casts without a range check and raises no notification; LoadFromXML follows this
				// with EffectTypeProp to bring the text in line.
				m_effectType = (ConditionalElement.EffectType)value;
			}
		}

        /// <summary>
        /// Labels, brushes, required flags, displayed values and CDF fields are all derived from
        /// the repair type and the three parameters, so any change to those refreshes the whole
        /// set; only the first call passes true.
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
			OnNotifyPropertyChanged(AllowDistEditingProperty, false);
		}

        public bool HasSeasonalRepair {
			get {
				// Seasonal is the out-of-sequence value 99, so this test cannot be replaced by a
				// range check on the enum.
				return (
					(int)RepairType.eRepSeasonal
					== RepairTypeInt);
			}
		}

        // Used by UI
        public bool AllowDistEditing {
			get {
				// False for Common, Common During Repair and Concurrent effects;
				// GetColumnErrorString also skips all parameter checks while this is false.
				return !(
					EffectType.eCommon == m_effectType
					|| EffectType.eCommon_During_Repair == m_effectType
                    || EffectType.eConcurrent == m_effectType);
			}
		}

        public bool AllowMaintProfileSelection {
			// Uses the same three effect types as AllowDistEditing, so a change to one rule likely
			// needs the other checked.
			get {
				return !(
					EffectType.eCommon == m_effectType
					|| EffectType.eCommon_During_Repair == m_effectType
					|| EffectType.eConcurrent == m_effectType);
			}
		}

        [DisplayName("Repair Type")]
        public string RepairTypeProp {
			get {
				return m_strRepairType;
			}
			set {
				if (value == null) value = "";
				if (value != this.RepairTypeProp) {
					// Order matters: the enum is resolved from the text, then the parameter count
					// is recomputed, and only then are the brushes and required flags notified,
					// because they read that count.
					m_strRepairType = value;
					MatchRepairTypeName();
					m_nNumRepairParams = GetNumRepairParamsRequired(m_repairType);

					OnPropertyChangedAllRepairDistProps();
					// The owner refreshes shared column headers and CDF display after this row
					// changes its repair type.
					m_ownerCollection.UpdateRepairDistColumnHeaders();
					m_ownerCollection.UpdateDisplayRepairCDFFieldDisplay();
				}
			}
		}
        // Backing field for visible enum field in grid, i.e. the database export
        [Browsable(false)]
        public int RepairTypeInt {
			get {
				return (int)m_repairType;
			}
			set {
				// Casts without validation or notification; callers that need labels updated must
				// also set RepairTypeProp or call OnPropertyChangedAllRepairDistProps.
				m_repairType = (ConditionalElement.RepairType)value;
			}
		}

        [Browsable(false)]
        public string RepairParam1Type {
			get {
				// Label for the first parameter column of the current repair type, for example
				// MTTR for exponential, or N/A where the type has no first parameter.
				return GetRepairParam1Type(m_ownerCollection, m_repairType);
			}
		}

        [Browsable(false)]
        public VisualBrush RepairParam1TypeBrush {
			get {
				// A zero-valued cell gets the owner's brush for its label and a nonzero one gets
				// none; the same rule applies to parameters 2 and 3.
				return ((m_fRepairParam1 != 0.0)
					? null
					: m_ownerCollection.GetRepairParamTypeBrush(
							this.RepairParam1Type));
			}
		}

        [Browsable(false)]
        public Brush RepairParam1TypeForegroundBrush {
			get {
				// Parameters beyond the type's count are drawn transparent: for exponential the
				// count is 1, so only parameter 1 is black.
				return ((m_nNumRepairParams >= 1) ? Brushes.Black : Brushes.Transparent);
			}
		}

        [Browsable(false)]
        public bool NoRepairParam1Required {
			get {
				// True when the current repair type uses no first parameter, using the count
				// cached in m_nNumRepairParams.
				return (m_nNumRepairParams < 1);
			}
		}

        [Browsable(false)]
        public string RepairParam2Type {
			get {
				return GetRepairParam2Type(m_ownerCollection, m_repairType);
			}
		}

        [Browsable(false)]
        public VisualBrush RepairParam2TypeBrush {
			get {
				return ((m_fRepairParam2 != 0.0)
					? null
					: m_ownerCollection.GetRepairParamTypeBrush(
							this.RepairParam2Type));
			}
		}

        [Browsable(false)]
        public Brush RepairParam2TypeForegroundBrush {
			get {
				return ((m_nNumRepairParams >= 2) ? Brushes.Black : Brushes.Transparent);
			}
		}

        [Browsable(false)]
        public bool NoRepairParam2Required {
			get {
				return (m_nNumRepairParams < 2);
			}
		}

        [Browsable(false)]
        public string RepairParam3Type {
			get {
				return GetRepairParam3Type(m_ownerCollection, m_repairType);
			}
		}

        [Browsable(false)]
        public VisualBrush RepairParam3TypeBrush {
			get {
				return ((m_fRepairParam3 != 0.0)
					? null
					: m_ownerCollection.GetRepairParamTypeBrush(
							this.RepairParam3Type));
			}
		}

        [Browsable(false)]
        public Brush RepairParam3TypeForegroundBrush {
			get {
				return ((m_nNumRepairParams >= 3) ? Brushes.Black : Brushes.Transparent);
			}
		}

        [Browsable(false)]
        public bool NoRepairParam3Required {
			get {
				return (m_nNumRepairParams < 3);
			}
		}

        // Used for dual-editing w/ CDF drop-down box
        public int RepairParam1CDFTag {
			get {
				return m_tagRepairCDFTable;
			}
			set {
				// The no-change test compares the new tag with the displayed first parameter cast
				// to int, not with the stored tag.
				if (value != (int)this.RepairParam1) {
					m_tagRepairCDFTable = value;

					// Avoid a new round trip to the DB by setting this now.
					if (RepairType.eRepDistributionTable == m_repairType) {
						// For example, picking table tag 7 while the type is CDF Table stores 7 as
						// the tag and 7.0 as the first parameter, which is what SaveToXML writes.
						m_fRepairParam1 = (double)value;
					}

					OnPropertyChangedAllRepairDistProps();
				}
			}
		}

        // The only visible field. Must match back to the matching tag
        [DisplayName("Repair CDF Table")]
        public string RepairParam1CDFString {
			get {
				return m_strRepairParam1CDF;
			}
			set {
				if (value == null) value = "";
				if (value != this.RepairParam1CDFString) {
					m_strRepairParam1CDF = value;
					// Resolves the text to a table by description and pushes the tag through
					// RepairParam1CDFTag, which can also update the first parameter.
					MatchRepairCDFTableToTag();

					OnPropertyChangedAllRepairDistProps();
				}
			}
		}

        [Browsable(false)]
        public bool RepairDistTypeIsCDF {
			get {
				// When true the first parameter holds a distribution table tag rather than a time
				// value.
				return (RepairType.eRepDistributionTable == m_repairType);
			}
		}

        // Special case. While backing value may hold anything, the UI only presents
        // a limited precision. Limit the UI display to that.
        [DisplayName("Repair Param 1")]
        public double RepairParam1 {
			get {
				// Only the displayed value is rounded; the field keeps full precision and
				// SaveToXML writes the full value.
				return LimitDistributionParamToAppDefinedPrecision(m_fRepairParam1);
			}
			set {
				// The test compares against the rounded display value, so a new value that rounds
				// to the same display value is not stored.
				if (value != this.RepairParam1) {
					m_fRepairParam1 = value;
					OnPropertyChangedAllRepairDistProps();
				}
			}
		}

        [DisplayName("Repair Param 2")]
        public double RepairParam2 {
			get {
				return LimitDistributionParamToAppDefinedPrecision(m_fRepairParam2);
			}
			set {
				if (value != this.RepairParam2) {
					m_fRepairParam2 = value;
					OnPropertyChangedAllRepairDistProps();
				}
			}
		}

        [DisplayName("Repair Param 3")]
        public double RepairParam3 {
			get {
				return LimitDistributionParamToAppDefinedPrecision(m_fRepairParam3);
			}
			set {
				if (value != this.RepairParam3) {
					m_fRepairParam3 = value;
					OnPropertyChangedAllRepairDistProps();
				}
			}
		}

        [DisplayName("Maintenance Profile")]
        public string MaintenanceProfileString {
			get {
				return m_strMaintenanceProfile;
			}
			set {
				if (value == null) value = "";
				if (value != this.MaintenanceProfileString) {
					// The previous text is kept so MatchMaintenanceProfileToObject can restore it
					// when creating a new profile is declined.
					m_strOldMaintenanceProfile = m_strMaintenanceProfile;
					m_strMaintenanceProfile = value;
					// Resolves the object and tag from the text and may set this property again
					// through a nested call.
					MatchMaintenanceProfileToObject();
					OnNotifyPropertyChanged(MaintenanceProfileProperty, true);
				}
			}
		}

        [Browsable(false)]
        public int MaintenanceProfileTag {
			get {
				return m_tagMaintenanceProfile;
			}
			set {
				// Stored with no lookup and no notification, so the profile object and text are
				// left as they were.
				m_tagMaintenanceProfile = value;
			}
		}

        /// <summary>
        /// "MaintenanceProfile" child object of this element or NULL if none.
        /// </summary>
        [Browsable(false)]
        public Model.MaintenanceProfile MaintenanceProfileProp {
			get {
				return m_maintenanceProfile;
			}
			set {
				// Compared by reference; only the object is replaced, while the tag and text stay
				// as they were.
				if ((object)value != (object)this.MaintenanceProfileProp) {
					m_maintenanceProfile = value;
					OnNotifyPropertyChanged(MaintenanceProfileProperty, true);
				}
			}
		}

        // This one not visible to end user.
        [Browsable(false)]
        public bool IsNewRow {
			get {
				// Fixed at construction; nothing in this class changes it afterwards.
				return m_bIsNewRow;
			}
		}

        /// <summary>
        /// The numeric values are what SaveToXML and EffectTypeInt carry, so members must keep
        /// their numbers.
        /// </summary>
        public enum EffectType {
			// Keep in same order as table "FactoryData_ConditionalEffectType"
			eReplace_last = 0,
			eReplace_All = 1,
			eIndependent = 2,
			eCommon = 3,
			eSequential = 4,
			eLine_Pack = 5,
			eCommon_During_Repair = 6,
			eConcurrent = 7,
		}
        /// <summary>
        /// eRepSeasonal is 99, outside the 0 to 12 run; GetNumRepairParamsRequired treats it as
        /// needing no parameters.
        /// </summary>
        public enum RepairType {
			// Keep in same order as table "Repair_Distribution_Types"
			eRepConditional = 0,
			eRepConstRepairTime = 1,
			eRepExponential = 2,
			eRepLogNormal = 3,
			eRepNormal = 4,
			eRepRectangular = 5,
			eRepSeasonalLogNormal = 6,
			eRepTriangular = 7,
			eRepWeibullNoDelay = 8,
			eRepWeibullTimeDelay = 9,
			eRepNone = 10,
			eRepMultiShot = 11,
			eRepDistributionTable = 12,
			eRepSeasonal = 99
		}
		/// <summary>
		/// Used for text-to-enum lookups, table and profile lists, brushes and display options;
		/// almost every setter and getter reaches it.
		/// </summary>
		protected ConditionalGridViewModel m_ownerCollection;
		/// <summary>
		/// Shallow copy taken by BeginEdit; reference fields such as the profile object are shared
		/// with the live row.
		/// </summary>
		private ConditionalElement m_IEditableObjectBackup;
		protected bool m_bIEditableObjectEditing;

		protected int m_tagSubSystem;
		/// <summary>
		/// The constructor always overwrites this default with its argument.
		/// </summary>
		protected bool m_bIsNewRow = true;
		protected string m_strHierarchy = "";
		protected string m_strSubSystem = "";
		protected bool m_bDirectlyDisabled;
		/// <summary>
		/// Combined with the direct flag to give EffectivelyDisabled.
		/// </summary>
		protected bool m_bAncestorDisabled;
		/// <summary>
		/// Both capacity losses start at 100, the top of the range GetColumnErrorString allows.
		/// </summary>
		protected double m_fCapLossFailure = 100.0;
		protected double m_fCapLossRepair = 100.0;
		protected string m_strCategory = "";
		protected string m_strEffectType = "";
		/// <summary>
		/// Starting as Common means AllowDistEditing and AllowMaintProfileSelection are false until
		/// the effect type changes.
		/// </summary>
		protected ConditionalElement.EffectType m_effectType = EffectType.eCommon;
		/// <summary>
		/// Starting at 0 means a new row fails the probability check until a value greater than 0
		/// is entered.
		/// </summary>
		protected double m_fProbabilityOfOccurrence;
		protected string m_strRepairType = "";
		protected ConditionalElement.RepairType m_repairType = RepairType.eRepExponential;
		/// <summary>
		/// Cached parameter count; it starts at 0 and is recomputed only by the RepairTypeProp
		/// setter and by LoadFromXML.
		/// </summary>
		protected int m_nNumRepairParams;
		/// <summary>
		/// When the owner asks for log-space log-normal display, these hold the log mean and
		/// deviation rather than mode and MTTR.
		/// </summary>
		protected double m_fRepairParam1;
		protected double m_fRepairParam2;
		protected double m_fRepairParam3;
		protected string m_strRepairParam1CDF = "";
		/// <summary>
		/// Tag of the chosen CDF table, or 0 when the description matched no table.
		/// </summary>
		protected int m_tagRepairCDFTable;
		protected int m_tagMaintenanceProfile;
		protected MaintenanceProfile m_maintenanceProfile;

		// Set while reading from XML
		protected bool m_bLoadingFromXML;
		protected string m_strMaintenanceProfile = "";
		protected string m_strOldMaintenanceProfile = "";
		/// <summary>
		/// Property names passed to change notifications; each must equal the bound property's name
		/// exactly.
		/// </summary>
		public const string HierarchyProperty = "Hierarchy";
		public const string SubSystemProperty = "SubSystem";
		public const string ElementProperty = "Element";
		public const string CategoryProperty = "Category";
		public const string DirectlyDisabledProperty = "DirectlyDisabled";
		public const string AncestorDisabledProperty = "AncestorDisabled";
		public const string AncestorEnabledProperty = "AncestorEnabled";
		public const string EffectivelyDisabledProperty = "EffectivelyDisabled";
		public const string DescriptionProperty = "Description";
		public const string CapLossFailureProperty = "CapLossFailure";
		public const string CapLossRepairProperty = "CapLossRepair";
		public const string AllowMaintProfileSelectionProperty = "AllowMaintProfileSelection";
		public const string MaintenanceProfileProperty = "MaintenanceProfileString";
		public const string EffectTypePropProperty = "EffectTypeProp";
		public const string EffectTypeIntProperty = "EffectTypeInt";
		public const string ProbabilityOfOccurrenceProperty = "ProbabilityOfOccurrence";
		public const string AllowDistEditingProperty = "AllowDistEditing";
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

		public ConditionalElement(
				ConditionalGridViewModel ownerCollection,
				bool bIsNewRow) {
			// The owner is stored first because later setters call into it.
			this.m_ownerCollection = ownerCollection;
			m_bIsNewRow = bIsNewRow;

			// Fills the inherited dynamic-creation name and hierarchy type id for this kind of
			// element.
			m_strDyncreate = "CCondElement";
			m_nTypeID = GUI32.HierTypeConstants.kHIERTYPE_CELMT;
		}

		public void LoadFromXML(
				XmlNode node,
				bool bIsStaggerAlignUpdate) {
			string[] strValues = null;
			int nValue = 0;
			double fValue = 0.0;

			try {
				// The flag is cleared in the finally block, so it is reset even when parsing
				// throws.
				m_bLoadingFromXML = true;

				XMLUtils.GetAttributeValue(node, "ID", ref m_tag, 0);

				strValues = Utils.BreakUpCommaSeparatedString(node.InnerText);
				// A record with fewer than fifteen fields loads only the ID and leaves every other
				// value at its default.
				if (strValues.Count() >= 15) {
					// TryParse leaves 0 on failure, so unreadable fields become 0, false or the
					// enum member numbered 0 rather than stopping the load.
					int.TryParse(strValues[0], out m_tagSubSystem);
					m_strSubSystem = m_ownerCollection.LookupDescription(strValues[1]);
					m_strDescription = m_ownerCollection.LookupDescription(strValues[2]);
					m_strCategory = m_ownerCollection.LookupDescription(strValues[3]);

					int.TryParse(strValues[4], out nValue);
					// Only the exact value 1 counts as disabled; any other number, or unreadable
					// text, reads as enabled.
					m_bAncestorDisabled = (nValue == 1);

					int.TryParse(strValues[5], out nValue);
					m_bDirectlyDisabled = (nValue == 1);

					double.TryParse(strValues[6], out fValue);
					this.CapLossFailure = fValue;

					double.TryParse(strValues[7], out fValue);
					this.CapLossRepair = fValue;

					int.TryParse(strValues[8], out nValue);
					this.EffectTypeInt = nValue;
					// Sets the text so the owner lookup runs; if the text is empty, as for Line
					// Pack, and the field was already empty, the no-change test skips the lookup
					// and the cast value from EffectTypeInt stays.
					this.EffectTypeProp = GetEffectTypeText(m_effectType);

					double.TryParse(strValues[9], out fValue);
					// A stored -1 means a probability of 1; SaveToXML writes 1 back as -1.
					fValue = (fValue == -1.0) ? 1.0 : fValue;
					this.ProbabilityOfOccurrence = fValue;

					int.TryParse(strValues[10], out nValue);
					this.RepairTypeInt = nValue;
					this.RepairTypeProp = GetRepairTypeText(m_repairType);
					// Recomputed again here in case the setter above saw no text change and
					// skipped its own recount.
					m_nNumRepairParams = GetNumRepairParamsRequired(m_repairType);

					double.TryParse(strValues[11], out fValue);
					// Parameters pass through the setters, so a value whose rounded display equals
					// the current one is not stored; they are read in standard form and converted
					// below.
					this.RepairParam1 = fValue;
					double.TryParse(strValues[12], out fValue);
					this.RepairParam2 = fValue;
					double.TryParse(strValues[13], out fValue);
					this.RepairParam3 = fValue;

					if (RepairType.eRepDistributionTable == m_repairType) {
						// For CDF Table the first parameter holds a table tag, so it is used to
						// find the table and fill the tag and description directly.
						DistributionTable table = m_ownerCollection.GetDistributionTableByTag((int)m_fRepairParam1);
						m_tagRepairCDFTable = (null == table) ? 0 : table.Tag;
						m_strRepairParam1CDF = (null == table) ? "" : table.Description;
					}
					// Runs after all three parameters are read because the log-normal conversion
					// needs both mode and mean.
					ConvertRepairDistributionParametersToDisplay();

					int.TryParse(strValues[14], out m_tagMaintenanceProfile);
					// The profile is found by tag, then its description goes through the text
					// setter, which looks the profile up again by description.
					m_maintenanceProfile = m_ownerCollection.MaintenanceProfiles.Find(
							p => p.Tag.Equals(m_tagMaintenanceProfile));
					if (null != m_maintenanceProfile) {
						this.MaintenanceProfileString = m_maintenanceProfile.Description;
					} else {
						this.MaintenanceProfileString = "";
					}
				}
			} catch (Exception ex) {
				Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
			} finally {
				m_bLoadingFromXML = false;
			}
		}

		// Called directly when initializing the factory defaults
		public void LoadFromXMLFull(XmlNode node) {
			// Reads the node through the base class only, without the comma-separated record
			// parsing of LoadFromXML.
			try {
				base.LoadFromXML(node);
				// Writes the field directly, bypassing the setter, so no lookup or new-profile
				// request happens.
				m_strMaintenanceProfile = (null != m_maintenanceProfile) ? m_maintenanceProfile.Description : "";
			} catch (Exception ex) {
				Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
			}
		}

		/// <summary>
		/// Errors are traced and shown, not rethrown, so the caller cannot tell a partly written
		/// node from a complete one.
		/// </summary>
		public override void SaveToXML(ref XmlNode node) {
			try {
				base.SaveToXML(ref node);

				XMLUtils.SetAttributeValue(node, DESCDATA_CONDEFFECTTYPE, ((int)m_effectType).ToString());
				XMLUtils.SetAttributeValue(node, DESCDATA_CAPLOSSFAILURE, this.CapLossFailure);
				XMLUtils.SetAttributeValue(node, DESCDATA_CAPLOSSREPAIR, this.CapLossRepair);
				XMLUtils.SetAttributeValue(node, DESCDATA_ELEMENT_CATEGORY, this.Category);

				// Reverses the load mapping: a probability of exactly 1.0 is written as -1.0, and
				// any other value is written as is.
				double fTranslatedConditionalProbability =
					(m_fProbabilityOfOccurrence == 1.0)
						? (-1.0)
						: this.ProbabilityOfOccurrence;
				XMLUtils.SetAttributeValue(
					node, DESCDATA_CONDPROBOCCURRENCE,
					fTranslatedConditionalProbability);

				double fStandardParam1=0.0, fStandardParam2=0.0, fStandardParam3=0.0;
				// Undoes the log-space display form so the file always holds mode and mean for
				// log-normal repairs.
				ConvertRepairDistributionParametersToStandard(
					ref fStandardParam1, ref fStandardParam2, ref fStandardParam3);

				XMLUtils.SetAttributeValue(node, DESCDATA_REPAIRTYPE, m_repairType);
				XMLUtils.SetAttributeValue(node, DESCDATA_REPAIRPARAM1, fStandardParam1);
				XMLUtils.SetAttributeValue(node, DESCDATA_REPAIRPARAM2, fStandardParam2);
				XMLUtils.SetAttributeValue(node, DESCDATA_REPAIRPARAM3, fStandardParam3);
				XMLUtils.SetAttributeValue(node, DESCDATA_MAINTENANCEPROFILETAG, m_tagMaintenanceProfile);
				XMLUtils.SetAttributeValue(node, DESCDATA_DISABLED, m_bDirectlyDisabled ? 1 : 0);
			} catch (Exception ex) {
				Trace.WriteLine(ex.Message + ex.StackTrace);
				MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
			}
		}

        /// <summary>
        /// Returns an empty string when the column is valid, or the message to show; column names
        /// not listed here are always valid.
        /// </summary>
        public override string GetColumnErrorString(string strColumnName) {
			string tooltip = "";

			if ("Description" == strColumnName) {
				// The description limit depends on the application family: 64 characters for the
				// trail family, 39 otherwise.
				int nMaxLength = (
						(ConditionalGridCtrl.AppFamilyCode == ConditionalGridCtrl.AppFamilyIDCodes.eTrail)
						? 64
						: 39);

				if (m_strDescription.Length > nMaxLength) {
					tooltip = String.Format(
							"Description cannot be longer than {0} characters",
						nMaxLength.ToString());
				} else if (m_strDescription.Length == 0) {
					tooltip="Must have a description.";
				}
			} else if ("ProbabilityOfOccurrence" == strColumnName) {
				if (m_fProbabilityOfOccurrence <= 0.0 || m_fProbabilityOfOccurrence > 1.0) {
					tooltip = "Conditional Probability of Occurence must be > 0 and <= 1";
				}
			} else if (CapLossFailureProperty == strColumnName) {
				if (this.CapLossFailure < 0.0 || this.CapLossFailure > 100.0) {
					tooltip = "Capacity Loss must be between 0 - 100%";
				}
			} else if (CapLossRepairProperty == strColumnName) {
				if (this.CapLossRepair < 0.0 || this.CapLossRepair > 100.0) {
					tooltip = "Capacity Loss must be between 0 - 100%";
				}
			} else if (RepairTypeProperty == strColumnName) {
				// Repair type itself has no check here; the empty statement keeps it from falling
				// into the parameter branches.
				;
			} else if ("RepairParam1" == strColumnName
					&& this.AllowDistEditing) {
				switch (m_repairType) {
					case RepairType.eRepConstRepairTime:
						tooltip = (m_fRepairParam1 > 0.0)
							? ""
							: "Must be greater than 0";
						break;
					case RepairType.eRepExponential:
						tooltip = (m_fRepairParam1 > 0.0)
							? ""
							: "MTTR must be greater than 0";
						break;
					case RepairType.eRepLogNormal:
						// In log-space display the parameters are log mean and deviation, so the
						// mode and MTTR ordering rules do not apply and nothing is reported.
						if (m_ownerCollection.CalcDisplayRepLogNormal) {
							break;
						}
						if (m_fRepairParam1 <= 0.0) {
							tooltip = "Mode must be greater than 0";
						} else if (m_fRepairParam1 >= m_fRepairParam2) {
							tooltip="Mode must be less than the MTTR";
						}
						break;
					case RepairType.eRepRectangular:
						tooltip = (m_fRepairParam1 <= m_fRepairParam2)
							? "" : "Min.Time cannot be greater than Max.Time";
						break;
					case RepairType.eRepTriangular:
						// Triangular uses parameter 1 as minimum, 2 as most likely and 3 as
						// maximum, so parameter 1 is checked against 3 here.
						tooltip = (m_fRepairParam1 < m_fRepairParam3)
							? "" : "Min.Time must be less than Max.Time";
						break;
					case RepairType.eRepWeibullNoDelay:
					case RepairType.eRepWeibullTimeDelay:
						tooltip = (m_fRepairParam1 > 0.0)
							? "" : "Characteristic Repair Time must be greater than 0";
						break;
					case RepairType.eRepMultiShot:
						tooltip = (m_fRepairParam1 < m_fRepairParam2)
								? "" : "Min.Time must be less than Max.Time";
						break;
					// Conditional repairs use the same min-below-max rule as Multi-Shot on the
					// first two parameters.
					case RepairType.eRepConditional:
						tooltip = (m_fRepairParam1 < m_fRepairParam2)
								? "" : "Min.Time must be less than Max.Time";
						break;
					default:
						break;
				}
			} else if ("RepairParam2" == strColumnName
					&& this.AllowDistEditing) {
				switch (m_repairType) {
					case RepairType.eRepLogNormal:
						if (m_ownerCollection.CalcDisplayRepLogNormal) {
							break;
						}
						if (m_fRepairParam1 >= m_fRepairParam2) {
							tooltip = "MTTR must be greater than the Mode.";
						} else if (m_fRepairParam2 <= 0.0) {
							tooltip="MTTR must be greater than 0";
						}
						break;
					case RepairType.eRepNormal:
						tooltip = (m_fRepairParam2 > 0.0)
							? "" : "Standard Deviation must be greater than 0";
						break;
					case RepairType.eRepRectangular:
						tooltip = (m_fRepairParam1 <= m_fRepairParam2)
							? "" : "Max.Time must be greater than Min.Time";
						break;
					case RepairType.eRepTriangular:
						// Passes when the most likely time lies inside the range, ends included:
						// 2, 2, 5 is accepted and 3, 6, 5 is not.
						tooltip = (m_fRepairParam1 <= m_fRepairParam2
					            && m_fRepairParam2 <= m_fRepairParam3)
							? "" : "Most likely TTR must fall within the Min Max Time range.";
						break;
					case RepairType.eRepWeibullNoDelay:
					case RepairType.eRepWeibullTimeDelay:
						tooltip = (m_fRepairParam2 > 0.0)
							? "" : "Shape Factor must be greater than 0";
						break;
					case RepairType.eRepMultiShot:
						tooltip = (m_fRepairParam1 < m_fRepairParam2)
								? "" : "Max.Time must be greater than Min.Time";
						break;
					case RepairType.eRepConditional:
						tooltip = (m_fRepairParam1 < m_fRepairParam2)
								? "" : "Max.Time must be greater than Min.Time";
						break;
					default:
						break;
				}
			} else if ("RepairParam3" == strColumnName
					&& this.AllowDistEditing) {
				switch (m_repairType) {
					case RepairType.eRepTriangular:
						tooltip = (m_fRepairParam1 < m_fRepairParam3)
							? "" : "Max.Time must be greater than Min.Time";
						break;
					default:
						break;
				}
			} else if (RepairParam1CDFStringProperty == strColumnName) {
				// Only a CDF Table repair needs a resolved table; the message tells apart a blank
				// entry and text that matched no table.
				if (RepairType.eRepDistributionTable == m_repairType
						&& m_tagRepairCDFTable == GUI32.kNULLTAG) {
					tooltip = String.IsNullOrEmpty(m_strRepairParam1CDF)
							? "Must specify a Distribution Table."
							: "This Distribution Table is not recognized.";
				}
			}
			return tooltip;
		}

		#region typename lookups

		/// <summary>
		/// These three wrappers each build all labels and return one, keeping the label rules in a
		/// single place.
		/// </summary>
		public static string GetRepairParam1Type(
				ConditionalGridViewModel model,
				ConditionalElement.RepairType RepairType) {
			string strType1 = "", strType2 = "", strType3 = "";
			GetRepairParamTypes(model, RepairType, ref strType1, ref strType2, ref strType3);
			return strType1;
		}

		public static string GetRepairParam2Type(
				ConditionalGridViewModel model,
				ConditionalElement.RepairType RepairType) {
			string strType1 = "", strType2 = "", strType3 = "";
			GetRepairParamTypes(model, RepairType, ref strType1, ref strType2, ref strType3);
			return strType2;
		}

		public static string GetRepairParam3Type(
				ConditionalGridViewModel model,
				ConditionalElement.RepairType RepairType) {
			string strType1 = "", strType2 = "", strType3 = "";
			GetRepairParamTypes(model, RepairType, ref strType1, ref strType2, ref strType3);
			return strType3;
		}

		/// <summary>
		/// Counts how many parameter columns a repair type uses; this drives the foreground brushes
		/// and the not-required flags.
		/// </summary>
		protected static int GetNumRepairParamsRequired(ConditionalElement.RepairType repairType) {
			int nNumParams = 0;
			switch (repairType) {
				case RepairType.eRepConditional:
					nNumParams = 3;
					break;
				case RepairType.eRepConstRepairTime:
				case RepairType.eRepExponential:
					nNumParams = 1;
					break;
				case RepairType.eRepLogNormal:
				case RepairType.eRepNormal:
				case RepairType.eRepRectangular:
				case RepairType.eRepWeibullNoDelay:
					nNumParams = 2;
					break;
				case RepairType.eRepTriangular:
				case RepairType.eRepWeibullTimeDelay:
				case RepairType.eRepMultiShot:
					nNumParams = 3;
					break;
				// Seasonal log-normal, CDF Table, Seasonal, None and any unknown value all need no
				// editable parameters.
				case RepairType.eRepSeasonalLogNormal:
				case RepairType.eRepDistributionTable:
				case RepairType.eRepSeasonal:
				case RepairType.eRepNone:
				default:
					nNumParams = 0;
					break;
			}
			return nNumParams;
		}

		/// <summary>
		/// Every label starts as N/A, so each case sets only the labels its type uses; for
		/// exponential the result is MTTR, N/A, N/A.
		/// </summary>
		protected static void GetRepairParamTypes(
				ConditionalGridViewModel model,
				ConditionalElement.RepairType RepairType,
				ref string strType1,
				ref string strType2,
				ref string strType3) {
			strType1 = "N/A";
			strType2 = "N/A";
			strType3 = "N/A";

			switch (RepairType) {
				case RepairType.eRepConditional:
					strType1 = "Min.Time";
					strType2 = "Max.Time";
					strType3 = "Failure Period";
					break;
				case RepairType.eRepConstRepairTime:
					strType1 = ConditionalGridViewModel.RepairDataUnits;
					break;
				case RepairType.eRepExponential:
					strType1 = "MTTR";
					break;
				case RepairType.eRepLogNormal:
					// Labels follow the owner's display option: log-space names when it is on,
					// Mode and MTTR when it is off.
					strType1 = model.CalcDisplayRepLogNormal ? "Mean of Log values" : "Mode";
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
				default:
					break;
			}
		}

		/// <summary>
		/// Seasonal log-normal has no case and falls to the default, giving empty text.
		/// </summary>
		public static string GetRepairTypeText(ConditionalElement.RepairType repairType) {
			string strText = "";
			switch (repairType) {
				case RepairType.eRepConditional:
					strText = "Conditional";
					break;
				case RepairType.eRepConstRepairTime:
					strText = "Constant Repair Time";
					break;
				case RepairType.eRepExponential:
					strText = "Exponential";
					break;
				case RepairType.eRepLogNormal:
					strText = "Log-Normal";
					break;
				case RepairType.eRepNormal:
					strText = "Normal";
					break;
				case RepairType.eRepRectangular:
					strText = "Rectangular";
					break;
				case RepairType.eRepTriangular:
					strText = "Triangular";
					break;
				case RepairType.eRepWeibullNoDelay:
					strText = "Weibull (no delay)";
					break;
				case RepairType.eRepWeibullTimeDelay:
					strText = "Weibull (time delay)";
					break;
				case RepairType.eRepNone:
					strText = "None";
					break;
				case RepairType.eRepMultiShot:
					strText = "Multi-Shot Life";
					break;
				case RepairType.eRepDistributionTable:
					strText = "CDF Table";
					break;
				case RepairType.eRepSeasonal:
					strText = "Seasonal";
					break;
				default:
					break;
			}
			return strText;
		}

		/// <summary>
		/// The enum is taken from the owner's text lookup, not from this class's text table.
		/// </summary>
		public void MatchRepairTypeName() {
			m_repairType = m_ownerCollection.GetRepairTypeByString(m_strRepairType);
		}

		/// <summary>
		/// Line Pack has no case and gives empty text, like any value not listed.
		/// </summary>
		public static string GetEffectTypeText(ConditionalElement.EffectType effectType) {
			string strText = "";
			switch (effectType) {
				case EffectType.eReplace_last:
					strText = "Replace Last Trigger";
					break;
				case EffectType.eReplace_All:
					strText = "Replace All Triggers";
					break;
				case EffectType.eIndependent:
					strText = "Independent";
					break;
				case EffectType.eCommon:
					strText = "Common";
					break;
				case EffectType.eSequential:
					strText = "Sequential";
					break;
				case EffectType.eCommon_During_Repair:
					strText = "Common During Repair";
					break;
				case EffectType.eConcurrent:
					strText = "Concurrent";
					break;
				default:
					break;
			}
			return strText;
		}

		public void MatchEffectTypeName() {
			m_effectType = m_ownerCollection.GetEffectTypeByString(m_strEffectType);
		}

		/// <summary>
		/// Finds the first profile whose description matches the text exactly; when none matches
		/// the tag is set to 0.
		/// </summary>
		public bool MatchMaintenanceProfileToObject() {
			m_maintenanceProfile = m_ownerCollection.MaintenanceProfiles.Find(
					p => p.Description.Equals(m_strMaintenanceProfile));
			m_tagMaintenanceProfile = (null != m_maintenanceProfile) ? m_maintenanceProfile.Tag : 0;

			if (null != m_maintenanceProfile
					&& MaintenanceProfile.EntryType.eCreateEntry == m_maintenanceProfile.EntryTypeProp) {
				MaintenanceProfile newProfile = null;
				if (m_ownerCollection.CreateMaintenanceProfileRequest(this, ref newProfile)) {
					// Re-enters the setter: on success the new profile's description is resolved;
					// when declined, the previously saved text is restored and its tag looked up
					// again.
					this.MaintenanceProfileString = newProfile.Description;
				} else {
					this.MaintenanceProfileString = m_strOldMaintenanceProfile;
				}
			}
			// The caller learns whether a real profile tag ended up set after any nested update.
			return (m_tagMaintenanceProfile != GUI32.kNULLTAG);
		}

		/// <summary>
		/// Finds the first table with an exactly matching description and stores its tag, or 0 when
		/// there is none.
		/// </summary>
		public bool MatchRepairCDFTableToTag() {
			DistributionTable table = m_ownerCollection.DistributionTables.Find(
					t => t.Description.Equals(m_strRepairParam1CDF));
			this.RepairParam1CDFTag = (null != table) ? table.Tag : 0;
			return (this.RepairParam1CDFTag != GUI32.kNULLTAG);
		}

		#endregion

		/// <summary>
		/// Keeps a fixed number of significant digits: with a precision of 6, 123.456789 has three
		/// whole digits and rounds to 123.457, while 0.123456789 counts zero whole digits and
		/// rounds to 0.123457.
		/// </summary>
		public double LimitDistributionParamToAppDefinedPrecision(double fValue) {
			int nPrecision = ConditionalGridViewModel.DistributionParamPrecision;
			string strWholePart = fValue.ToString("0");
			// The whole-digit count comes from the rounded text, so 9.7 formats as 10 and counts
			// two digits; a minus sign also counts.
			int nWholeDigits = (strWholePart == "0") ? 0 : strWholePart.Length;
			// Values with more whole digits than the precision get zero decimals and round to an
			// integer.
			int nDecimals = Math.Max(nPrecision - nWholeDigits, 0);
			return Math.Round(fValue, Math.Min(nDecimals, nPrecision));
		}

		protected void ConvertRepairDistributionParametersToDisplay() {
			// Log-normal relations used here: mode equals exp(mu minus sigma squared) and mean
			// equals exp(mu plus sigma squared over two).
			double fMode = m_fRepairParam1;
			double fMean = m_fRepairParam2;

			if (m_ownerCollection.CalcDisplayRepLogNormal
					&& RepairType.eRepLogNormal == m_repairType) {
				// Solving those gives mu as (2 ln mean + ln mode) / 3; with mode 1 and mean e
				// cubed, mu is 2 and sigma is the square root of 2.
				m_fRepairParam1 = (Math.Log(fMean) * 2.0 + Math.Log(fMode)) / 3.0;
				// The root's argument is two thirds of ln mean minus ln mode, so a mode above the
				// mean gives NaN.
				m_fRepairParam2 = Math.Sqrt(m_fRepairParam1 - Math.Log(fMode));
			}
		}

		protected void ConvertRepairDistributionParametersToStandard(
				ref double fStandardParam1,
				ref double fStandardParam2,
				ref double fStandardParam3) {
			// Non-log-normal types, and log-normal without log-space display, are written
			// unchanged.
			fStandardParam1 = m_fRepairParam1;
			fStandardParam2 = m_fRepairParam2;
			fStandardParam3 = m_fRepairParam3;

			if (m_ownerCollection.CalcDisplayRepLogNormal
					&& RepairType.eRepLogNormal == m_repairType) {
				// Inverse of the display conversion: mu 2 and sigma squared 2 give mode exp(0) = 1
				// and mean exp(3).
				fStandardParam1 = Math.Exp(m_fRepairParam1 - Math.Pow(m_fRepairParam2, 2.0));
				fStandardParam2 = Math.Exp(m_fRepairParam1 + Math.Pow(m_fRepairParam2, 2.0) / 2.0);
			}
		}

		#region IEditableObject

		void IEditableObject.BeginEdit() {
			// A repeated BeginEdit during an open edit keeps the first snapshot.
			if (!m_bIEditableObjectEditing) {
				m_bIEditableObjectEditing = true;
				m_IEditableObjectBackup = this.MemberwiseClone() as ConditionalElement;
			}
		}

		void IEditableObject.CancelEdit() {
			// Restores only the maintenance profile text, through its setter so the lookup runs
			// again; the other fields keep their edited values and the snapshot is left in place.
			if (m_bIEditableObjectEditing && null != m_IEditableObjectBackup) {
				this.MaintenanceProfileString = m_IEditableObjectBackup.MaintenanceProfileString;
				m_bIEditableObjectEditing = false;
			}
		}

		void IEditableObject.EndEdit() {
			// Ends the edit and releases the snapshot.
			m_bIEditableObjectEditing = false;
			m_IEditableObjectBackup = null;
		}

		#endregion
	}
}

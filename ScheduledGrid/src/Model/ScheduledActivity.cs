/*
 * Models one row of the scheduled-activity grid: identity, schedule, repair distribution,
 * maintenance profile, align/stagger links, triggers and disabled state. LoadFromXML fills the row
 * from a fixed-position comma-separated column list plus a few attributes, and the owning
 * ScheduledGridViewModel resolves names, tags, codes, tables and profiles. Property setters store
 * the value, resolve any linked objects and raise change notifications for every dependent cell,
 * while GetColumnErrorString checks each column on request. In sensitivity-manager mode,
 * SensitivityManagerBaseLoadCompleted snapshots the base case, and each *ModifiedFromBase and
 * *Tooltip property compares against that snapshot. SaveToXML writes the row back as attributes in
 * standard parameter form, and the LoadingFromXML and LoadingSMUpdates flags change what several
 * setters do while data is being loaded.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Reflection;using System.Globalization;
using System.Windows.Threading;using OBBEBEX.Shared;using static OBBEBEX.Shared.GUI32;
using ScheduledGrid.Model;

namespace ScheduledGrid.Model
{
	/// <summary>
	/// One grid row for a scheduled activity. It handles validation, base-case comparison, XML
	/// loading from a comma-separated row and saving to attributes.
	/// </summary>
	public class ScheduledActivity : HierObject, IEditableObject
	{
		#region Constants
		/// <summary>
		/// Used by every *Tooltip property as the format for the base-case value. For example, a
		/// CapLoss base of 12.5 becomes "Base case value is 12.5", and the CapLoss tooltip then
		/// appends "%".
		/// </summary>
		public const string kstrBaseCaseValue = "Base case value is {0}";
		/// <summary>
		/// These limits are used only by the Frequency column check in GetColumnErrorString, with
		/// one limit for each unit. The month, week and day limits are the year limit times 12, 52
		/// and 365.
		/// </summary>
		public const double kMaxYears = 1000;
		public const double kMaxMonths = 12000; //1000 years
		public const double kMaxWeeks = 52000; //1000 years
		public const double kMaxDays = 365000; //1000 years

		public const string DESCDATA_SCHEDULEDACTIVITYENTRY = "Unsched.ScheduledActivity";
		/// <summary>
		/// These attribute names are used only by SaveToXML. LoadFromXML reads positional columns
		/// from the inner text, so renaming one changes the saved output but not what is read back.
		/// </summary>
		private const string DESCDATA_FREQUENCY = "Frequency";
		private const string DESCDATA_FREQUENCYUNITS = "FrequencyUnits";
		private const string DESCDATA_STARTYEAR = "StartYear";
		private const string DESCDATA_STARTMONTH = "StartMonth";
		private const string DESCDATA_STARTDAY = "StartDay";
		private const string DESCDATA_STARTHOUR = "StartHour";
		private const string DESCDATA_STARTMINUTE = "StartMinute";
		private const string DESCDATA_USEENDTIME = "UseEndTime";
		private const string DESCDATA_ENDYEAR = "EndYear";
		private const string DESCDATA_ENDMONTH = "EndMonth";
		private const string DESCDATA_ENDDAY = "EndDay";
		private const string DESCDATA_ENDHOUR = "EndHour";
		private const string DESCDATA_ENDMINUTE = "EndMinute";
		private const string DESCDATA_CAPLOSS = "CapLoss";
		private const string DESCDATA_SOURCE = "Source";
		private const string DESCDATA_ACTIVITYCODE = "ActivityCode";
		private const string DESCDATA_ELEMENTDESCMODE = "DescriptionMode";
		private const string DESCDATA_REPAIRTYPE = "RepairType";
		private const string DESCDATA_REPAIRPARAM1 = "RepairParam1";
		private const string DESCDATA_REPAIRPARAM2 = "RepairParam2";
		private const string DESCDATA_REPAIRPARAM3 = "RepairParam3";
		private const string DESCDATA_MAINTENANCEPROFILETAG = "Maintenance";
		private const string DESCDATA_ALIGN_TAG = "tagAlign";
		private const string DESCDATA_STAGGER_TAG = "tagStagger";
		private const string DESCDATA_DISABLED = "Disabled";
		#endregion

		#region Nested Types
		/// <summary>
		/// LoadFromXML casts the optional row column offset+25 straight to this enum, so these
		/// numbers must match the values the row carries.
		/// </summary>
		public enum ErrorState {
			eNoError = 0,
			eWarning = 1,
			eError = 2,
		};

		/// <summary>
		/// These numbers are the values stored in column offset+5 and written to the FrequencyUnits
		/// attribute. A new row starts at eUnknown, and the FrequencyUnits column check reports
		/// that value as an unrecognized unit.
		/// </summary>
		public enum FrequencyUnitsType {
			eUnknown = -1,
			eYears = 0,
			eMonths = 1,
			eWeeks = 2,
			eDays = 3,
		}
		/// <summary>
		/// RepairTypeInt casts stored integers to this enum and SaveToXML writes it back, so the
		/// numbering is part of the stored data. eRepSeasonal is 99, apart from the run of 0 to 12.
		/// </summary>
		public enum RepairType : int
		{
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
			eRepSeasonal = 99,
		}
		/// <summary>
		/// Names the cell that a stagger/align error is attached to.
		/// GetAssociatedStaggerAlignFieldPropertyName turns it into the bound property name, and
		/// eNone attaches the error to no cell.
		/// </summary>
		public enum FieldInErrorType {
			eNone = 0,
			eFrequency,
			eStartDate,
			eRepairDuration
		};
		#endregion

		#region Member Variables
		/// <summary>
		/// Set once by the constructor and exposed read-only through IsNewRow.
		/// </summary>
		protected bool m_bIsNewRow = true;
		/// <summary>
		/// The owning view model supplies profiles, CDF tables, reference codes, system start date
		/// and display settings. Loading, validation and most setters dereference it, so it must
		/// not be null.
		/// </summary>
		protected ScheduledGridViewModel m_ownerCollection;
		protected string m_strStaggerAlignError = ""; //Technical reason for the item being in error - meant for display as a tooltip or popup
		protected FieldInErrorType m_staggerAlignErrorField; //Controls which Field Provides the Error Information
		protected int m_nActivityID;
		protected string m_strHierarchy = "";
		protected int m_tagSubSystem;
		protected string m_strSubSystem = "";
		protected int m_tagElement;
		protected string m_strElement = "";
		protected bool m_bElementDirectlyDisabled;
		protected bool m_bElementAncestorDisabled;
		protected string m_strElementCategory = "";
		protected string m_strElementRoutineNumber = "";
		protected bool m_bActivityDirectlyDisabled;
		/// <summary>
		/// Capacity loss in percent. The default is 100, and the CapLoss column accepts 0 to 100
		/// inclusive.
		/// </summary>
		protected double m_fCapLoss = 100;
		protected ActivityReferenceCode m_scheduledActivityCode;
		protected string m_strActivityRefCode = "";
		/// <summary>
		/// Holds the code as it was before the latest ActivityRefCode assignment, so a declined
		/// create request can put it back.
		/// </summary>
		protected string m_strOldActivityRefCode = "";
		/// <summary>
		/// While this is true, the Description getter returns the reference code's description
		/// instead of m_strDescription.
		/// </summary>
		protected bool m_bUseActivityRefCodeDescription = true;
		protected string m_strSource = "";
		/// <summary>
		/// Until a load or an edit sets it, this is DateTime.MinValue, which the StartDate check
		/// reports as before the system start date.
		/// </summary>
		protected DateTime m_dtStartDate;
		protected bool m_bUseEndDate;
		protected DateTime? m_dtEndDate;

		protected string m_strActivityType = "Level 1: Intrusive / High Priority";

		/// <summary>
		/// A new row has frequency 1 with unknown units. The units column reports an error until
		/// FrequencyUnitsString is set to Years, Months, Weeks or Days, in any letter case.
		/// </summary>
		protected double m_fFrequency = 1;
		protected FrequencyUnitsType m_freqUnits = FrequencyUnitsType.eUnknown;
		protected string m_strFrequencyUnits = "";
		/// <summary>
		/// m_strRepairType is the displayed text and m_repairType is the enum. RepairTypeProp
		/// derives the enum from the text and RepairTypeInt derives it from a number, so the two
		/// agree only after the matching setter has run.
		/// </summary>
		protected string m_strRepairType = "";
		protected RepairType m_repairType = RepairType.eRepExponential;

		/// <summary>
		/// The number of parameter cells in use for the current repair type, taken from
		/// GetNumRepairParamsRequired. The Brush, Opacity and NoRepairParam properties compare
		/// against it.
		/// </summary>
		protected int m_nNumRepairParams;
		/// <summary>
		/// The three parameters are stored unrounded, and the public getters round them to the app
		/// precision. For a log-normal type in log display mode, params 1 and 2 hold the log mean
		/// and log standard deviation instead of Mode and MTTR.
		/// </summary>
		protected double m_fRepairParam1;
		protected double m_fRepairParam2;
		protected double m_fRepairParam3;

		/// <summary>
		/// The name and tag of the CDF table used when the repair type is eRepDistributionTable. A
		/// tag of 0 means no table was resolved.
		/// </summary>
		protected string m_strRepairParam1CDF = "";
		protected int m_tagRepairCDFTable;

		/// <summary>
		/// The tag, object and name of the linked maintenance profile. The old name is kept so it
		/// can be restored after a declined create request.
		/// </summary>
		protected int m_tagMaintenanceProfile;
		protected MaintenanceProfile m_maintenanceProfile;
		protected string m_strMaintenanceProfile = "";
		protected string m_strOldMaintenanceProfile = "";

		/// <summary>
		/// An align or stagger link points to another activity by tag. The *With strings hold the
		/// displayed activity ID, and the External flags mark tags that are not in this grid.
		/// </summary>
		protected int m_tagAlign;
		protected string m_strAlignedWith = "";
		protected bool m_bAlignedExternal;
		protected int m_tagStagger;
		protected string m_strStaggeredWith = "";
		protected bool m_bStaggeredExternal;
		/// <summary>
		/// This is the stored preference. The SuspendParentElementUpdates getter returns true in
		/// sensitivity-manager mode regardless of it.
		/// </summary>
		protected bool m_bSuspendParentElementUpdates;

		/// <summary>
		/// A shallow copy taken by BeginEdit and read by CancelEdit.
		/// </summary>
		private ScheduledActivity m_IEditableObjectBackup = null;
		protected bool m_bIEditableObjectEditing = false;

		/// <summary>
		/// These are filled from the "Dur" and "Dates" attributes in LoadFromXML. Their setters
		/// raise no change notification.
		/// </summary>
		protected float m_fCalculatedDuration;
		protected List<DateTime> m_listOccurrences = new List<DateTime>();

		/// <summary>
		/// Set for the whole of LoadFromXML, so the Frequency and FrequencyUnitsString setters do
		/// not offer to move the start time.
		/// </summary>
		protected bool _bLoadingFromXML = false;

		/// <summary>
		/// This is null until LoadFromXML or LoadTriggerDataFromXML creates it, and HasTriggers
		/// treats null as having no triggers.
		/// </summary>
		protected TriggerData m_triggerData = null;

		/// <summary>
		/// Loaded from the optional trailing row columns. GetRowErrorString returns the text.
		/// </summary>
		protected ErrorState m_errorState = ErrorState.eNoError;
		protected string m_strRowError = "";

		/// <summary>
		/// While this is true, RepairTypeInt, RepairParam1 and MaintenanceProfileTag also refresh
		/// their dependent text, count, table or object, and Frequency edits skip the start-time
		/// prompt.
		/// </summary>
		protected bool _loadingSMUpdates = false;
		#endregion

		#region Constructor
		/// <summary>
		/// Sets the dynamic-create name and the hierarchy type of a scheduled failure mode.
		/// CreateScheduledActivity is the factory that picks the Trail subclass when needed.
		/// </summary>
		public ScheduledActivity(ScheduledGridViewModel ownerCollection, bool bIsNewRow)
		{
			m_ownerCollection = ownerCollection;
			m_bIsNewRow = bIsNewRow;
			m_strDyncreate = "CSchedFailureMode";
			m_nTypeID = HierTypeConstants.kHIERTYPE_SFMOD;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// These are the fields whose change requires the stagger and align links to be checked
		/// again.
		/// </summary>
		public static bool FieldUpdateForcesStaggerAlignEvaluation(string strProperty)
		{
			// The literal names equal FrequencyProperty and RepairParam1Property through
			// RepairParam3Property. Any other name, including an unknown one, returns false.
			if("Frequency" == strProperty
				|| StartDateProperty == strProperty
				|| RepairTypeProperty == strProperty
				|| "RepairParam1" == strProperty
				|| "RepairParam2" == strProperty
				|| "RepairParam3" == strProperty
				|| AlignedWithProperty == strProperty
				|| StaggeredWithProperty == strProperty) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Occurrence dates and duration come from attributes, and everything else comes from the
		/// comma-separated inner text. With bIsStaggerAlignUpdate true, only the activity fields
		/// are refreshed, and the identity and element fields and any existing triggers stay. After
		/// a full load, LoadTriggerDataFromXML must be called to attach the triggers.
		/// </summary>
		public void LoadFromXML(XmlNode node, bool bIsStaggerAlignUpdate)
		{
			try {
				// The flag is raised before any setter runs, so the Frequency and units
				// assignments below never show the start-time prompt.
				_bLoadingFromXML = true;
				// In a full load, columns 0-8 hold the identity data and the activity fields start
				// at column 9. A stagger/align update omits those nine columns, so the activity
				// fields start at column 0.
				int nStaggerAlignOffset = bIsStaggerAlignUpdate ? 0 : 9;

				// The ID goes into the inherited m_tag, which ModelID exposes. A missing attribute
				// gives 0.
				XMLUtils.GetAttributeValue(node, "ID", ref m_tag, 0);

				XMLUtils.GetAttributeValue(node, "Dur", ref m_fCalculatedDuration, 0f);

				string strDates = "";
				XMLUtils.GetAttributeValue(node, "Dates", ref strDates, "");
				// The list is replaced even when Dates is empty, so a reload drops earlier
				// occurrences.
				m_listOccurrences = new List<DateTime>();
				if (!string.IsNullOrWhiteSpace(strDates)) {
					foreach (string strOccurrence in strDates.Split(';')) {
						string[] strDateComponents = strOccurrence.Split(',');
						int nYear;
						int nMonth;
						int nDay;
						int nHour;
						int nMinute;
						// Each occurrence is "year,month,day,hour,minute" and occurrences are
						// separated by ';'. Entries that do not parse are skipped silently. A
						// value that parses but is out of range still throws in the DateTime
						// constructor.
						if (5 == strDateComponents.Count() &&
							int.TryParse(strDateComponents[0], out nYear) && 
							int.TryParse(strDateComponents[1], out nMonth) &&
							int.TryParse(strDateComponents[2], out nDay) &&
							int.TryParse(strDateComponents[3], out nHour) &&
							int.TryParse(strDateComponents[4], out nMinute)) {
							// For example, "2024,3,15,8,0" becomes 15 March 2024 at 08:00, with
							// seconds set to 0.
							DateTime occurrence = new DateTime(nYear, nMonth, nDay, nHour, nMinute, 0);
							m_listOccurrences.Add(occurrence);
						}
					}
				}

				// The column positions are fixed. From the offset: 0 description mode, 1 cap loss,
				// 2 source, 3 code, 4 frequency, 5 units, 6-10 start, 11 end flag, 12-16 end, 17
				// repair type, 18-20 parameters, 21 profile tag, 22 align, 23 stagger, 24
				// disabled.
				String[] strColumns = Utils.BreakUpCommaSeparatedString(node.InnerText);
				// A row with fewer than 20 columns is ignored entirely, and the occurrence data
				// above is still kept. Indexes of offset+20 and higher can still exceed the array
				// when fewer columns are present. Any exception is caught below.
				if (strColumns.Count() >= 20) {
					int nValue;
					double fValue;
					// If not an update for Stagger/Align then we need to do all of the load
					if(!bIsStaggerAlignUpdate) {
						// Identity columns are written straight into the fields, bypassing the
						// setters. They raise no notifications and do not call
						// UpdateParentElement, and a tag that fails to parse becomes 0.
						int.TryParse (strColumns [0], out m_tagSubSystem);
						int.TryParse (strColumns [1], out m_tagElement);
						// Text columns 2 to 6 pass through the owner's LookupDescription before
						// they are stored. Column 2 is the activity's own description, which is
						// shown only while UseActivityRefCodeDescription is false.
						m_strDescription = m_ownerCollection.LookupDescription(strColumns [2]);
						m_strElement = m_ownerCollection.LookupDescription(strColumns [3]);
						m_strSubSystem = m_ownerCollection.LookupDescription(strColumns [4]);
						m_strElementCategory = m_ownerCollection.LookupDescription(strColumns [5]);
						m_strElementRoutineNumber = m_ownerCollection.LookupDescription(strColumns [6]);
						int.TryParse (strColumns [7], out nValue);
						// Only the value 1 counts as disabled. A 0, any other number or unparsable
						// text gives false.
						m_bElementAncestorDisabled = (1 == nValue);
						int.TryParse (strColumns [8], out nValue);
						m_bElementDirectlyDisabled = (1 == nValue);
					}
					// From here on most values go through their property setters, so bindings are
					// notified. TryParse leaves 0 in nValue or fValue on failure, not the previous
					// column's value.
					int.TryParse(strColumns[nStaggerAlignOffset + 0], out nValue);
					UseActivityRefCodeDescription = (1 == nValue);
					double.TryParse(strColumns[nStaggerAlignOffset + 1], out fValue);
					// CapLoss is not range-checked on load. An out-of-range value shows up through
					// the CapLoss column check.
					CapLoss = fValue;
					// "¬^!" is the escape used for a double quote inside comma-separated text
					// fields, so it is turned back into a quote here.
					Source = strColumns[nStaggerAlignOffset + 2].Replace("¬^!", "\"");
					ActivityRefCode = strColumns[nStaggerAlignOffset + 3].Replace("¬^!", "\"");
					// This must run after ActivityRefCode is set, because the lookup matches on
					// m_strActivityRefCode.
					MatchScheduledActivityCodeToObject();
					double.TryParse(strColumns[nStaggerAlignOffset + 4], out fValue);
					// The Frequency setter runs with _bLoadingFromXML set, so only notifications
					// happen and no prompt appears.
					Frequency = fValue;
					int.TryParse(strColumns[nStaggerAlignOffset + 5], out nValue);
					// An out-of-range integer is cast straight into the enum without a check. The
					// units string is then derived from the enum, and unknown values give "".
					FrequencyUnits = (FrequencyUnitsType)nValue;
					FrequencyUnitsString = GetFrequencyUnitsStringFromEnum(m_freqUnits);
					int.TryParse(strColumns[nStaggerAlignOffset + 6], out nValue);
					// Start components here are absolute calendar values. For example, columns
					// 2021,6,1,1,0 give 1 June 2021 at 01:00.
					int nStartYear = nValue;
					int.TryParse(strColumns[nStaggerAlignOffset + 7], out nValue);
					int nStartMonth = nValue;
					int.TryParse(strColumns[nStaggerAlignOffset + 8], out nValue);
					int nStartDay = nValue;
					int.TryParse(strColumns[nStaggerAlignOffset + 9], out nValue);
					int nStartHour = nValue;
					int.TryParse(strColumns[nStaggerAlignOffset + 10], out nValue);
					int nStartMinute = nValue;
					// Components that fail to parse are left at 0. A zero month or day makes this
					// constructor throw, which aborts the rest of the load.
					StartDate = new DateTime(nStartYear, nStartMonth, nStartDay, nStartHour, nStartMinute, 0);
					int.TryParse(strColumns[nStaggerAlignOffset + 11], out nValue);
					// UseEndDate raises no notification. EndDate is set or cleared right after it,
					// and that setter notifies both date cells.
					UseEndDate = (1 == nValue);
					if (!m_bUseEndDate) {
						EndDate = null;
					} else {
						int.TryParse(strColumns[nStaggerAlignOffset + 12], out nValue);
						int nEndYear = nValue;
						int.TryParse(strColumns[nStaggerAlignOffset + 13], out nValue);
						int nEndMonth = nValue;
						int.TryParse(strColumns[nStaggerAlignOffset + 14], out nValue);
						int nEndDay = nValue;
						int.TryParse(strColumns[nStaggerAlignOffset + 15], out nValue);
						int nEndHour = nValue;
						int.TryParse(strColumns[nStaggerAlignOffset + 16], out nValue);
						int nEndMinute = nValue;
						// As with the start date, a month or day of 0 throws here and the rest of
						// the row is not loaded.
						EndDate = new DateTime(nEndYear, nEndMonth, nEndDay, nEndHour, nEndMinute, 0);
					}
					int.TryParse(strColumns[nStaggerAlignOffset + 17], out nValue);
					// RepairTypeInt only sets the text and parameter count while LoadingSMUpdates
					// is true, so both are set explicitly here.
					RepairTypeInt = nValue;
					// The RepairTypeProp setter maps the text back to the enum through the owner.
					// It refreshes every repair binding and the owner's column headers, and opens
					// the properties panel for a seasonal type. It does nothing when the text is
					// unchanged.
					RepairTypeProp = GetRepairTypeText(m_repairType);
					// This is set again because RepairTypeProp recomputes the count only when its
					// text changes.
					m_nNumRepairParams = GetNumRepairParamsRequired(m_repairType);
					double.TryParse(strColumns[nStaggerAlignOffset + 18], out fValue);
					RepairParam1 = fValue;
					double.TryParse(strColumns[nStaggerAlignOffset + 19], out fValue);
					RepairParam2 = fValue;
					// Parameter 3 is read even for types that use fewer parameters. Unused cells
					// are hidden by the brushes and NoRepairParam properties, not cleared.
					double.TryParse(strColumns[nStaggerAlignOffset + 20], out fValue);
					RepairParam3 = fValue;
					// This must follow RepairParam1 because, for a CDF table type, param 1 holds
					// the table tag.
					MapRepairParam1ToDistributionTable();
					// The parameters have just been loaded in standard form. They are converted to
					// display form only after all three are in place.
					ConvertRepairDistributionParametersToDisplay();

					// Extract tag value from the description and use it to look up associated maintenance profile
					int.TryParse(strColumns[nStaggerAlignOffset + 21], out m_tagMaintenanceProfile);
					// Then produce the name of the maintenance profile rather than tag (since that was irrelevant to the external user)
					// and plug it into the view model.
					HookUpMaintenanceProfileObjectAndStringFromTag();

					int.TryParse(strColumns[nStaggerAlignOffset + 22], out nValue);
					// AlignTag and StaggerTag only store the tag. The displayed activity IDs are
					// filled by HookUpActivityIDAlignStagger from a tag-to-ID map.
					AlignTag = nValue;
					int.TryParse(strColumns[nStaggerAlignOffset + 23], out nValue);
					StaggerTag = nValue;
					int.TryParse(strColumns[nStaggerAlignOffset + 24], out nValue);
					// This is written to the field directly, so ActivityEffectivelyDisabled raises
					// no notification during the load.
					m_bActivityDirectlyDisabled = (1 == nValue);

					if (ScheduledGridCtrl.AppFamilyIDCodes.eTrail == ScheduledGridCtrl.AppFamilyCode) {
						LoadFromXMLTrailSpecific(strColumns, nStaggerAlignOffset);
					} else {
						// Error state and row error are optional trailing columns. They are read
						// only when index offset+26 exists.
						if (strColumns.GetUpperBound(0) >= (nStaggerAlignOffset + 26)) {
							int.TryParse(strColumns[nStaggerAlignOffset + 25], out nValue);
							// The number is cast to ErrorState as it stands; for example, 2 gives
							// eError.
							m_errorState = (ErrorState)nValue;
							m_strRowError = strColumns[nStaggerAlignOffset + 26].Replace("¬^!", "\"");
						}
					}
					// A full load replaces any triggers loaded before, so LoadTriggerDataFromXML has
					// to run after this method. A stagger/align update carries no triggers, so the
					// activity keeps its own.
					if (!bIsStaggerAlignUpdate || null == m_triggerData)
						m_triggerData = new TriggerData(m_ownerCollection, this);
				}
			} catch (Exception theException) {
				Trace.WriteLine(theException.Message + theException.StackTrace);
				// The load stops at the failing column. Fields set before the failure keep their
				// new values, and the rest keep their old ones.
				MessageBox.Show(theException.Message, ScheduledGridCtrl.ProductName);
			} finally {
				// This flag is always cleared, even after an exception, so later edits to
				// Frequency can prompt for the start time again.
				_bLoadingFromXML = false;
			}
		}
		#endregion

		#region Private Methods
		private void MapRepairParam1ToDistributionTable()
		{
			// Only the CDF-table type uses parameter 1 as a table tag; for example, 12.0 looks up
			// table 12. Other types leave the CDF tag and name as they were.
			if (RepairType.eRepDistributionTable == m_repairType) {
				DistributionTable theTable = m_ownerCollection.GetDistributionTableByTag((int)m_fRepairParam1);
				m_tagRepairCDFTable = (theTable != null) ? theTable.Tag : 0;
				m_strRepairParam1CDF = (theTable != null) ? theTable.Description : "";
			}
		}

		private void HookUpMaintenanceProfileObjectAndStringFromTag()
		{
			// Nothing happens when the owner or its profile list is null, so the previous object
			// and name stay.
			if (m_ownerCollection != null && m_ownerCollection.MaintenanceProfiles != null) {
				// When no profile has the tag, or the tag is 0, the object is null and the name is
				// "".
				m_maintenanceProfile = m_ownerCollection.MaintenanceProfiles.FirstOrDefault((p) => {
					return (p.Tag == m_tagMaintenanceProfile);
				});
				m_strMaintenanceProfile = m_maintenanceProfile != null ? m_maintenanceProfile.Description : "";
			}
		}

		protected virtual void LoadFromXMLTrailSpecific(String[] strColumns, int nIndexOffset)
		{
		}
		#endregion

		#region SensitivityManager Methods
		/// <summary>
		/// Called once the base case is loaded in sensitivity-manager mode. It resolves the profile
		/// and CDF table first so the name snapshots below reflect the loaded tags. It then copies
		/// each current value into its *BaseVal property.
		/// </summary>
		public void SensitivityManagerBaseLoadCompleted()
		{
			try {
				HookUpMaintenanceProfileObjectAndStringFromTag();
				MapRepairParam1ToDistributionTable();

				// Snapshots the current values as the base case. Each ModifiedFromBase flag then
				// compares against these values.
				ActivityEffectivelyDisabledBaseVal = ActivityEffectivelyDisabled;
				ActivityRefCodeBaseVal = ActivityRefCode;
				CapLossBaseVal = CapLoss;
				SourceBaseVal = Source;
				FrequencyBaseVal = Frequency;
				FrequencyUnitsBaseVal = FrequencyUnitsString;
				StartDateBaseVal = StartDate;
				EndDateBaseVal = EndDate;
				RepairTypeBaseVal = RepairTypeProp;
				RepairParam1CDFStringBaseVal = RepairParam1CDFString;
				RepairParam1BaseVal = RepairParam1;
				RepairParam2BaseVal = RepairParam2;
				RepairParam3BaseVal = RepairParam3;
				// The profile name is taken from the resolved object, so an unresolved tag is
				// snapshotted as an empty name.
				MaintenanceProfileBaseVal = MaintenanceProfileProp != null ? MaintenanceProfileProp.Description : "";
			} catch(Exception theException) {
				Trace.WriteLine(theException.Message + theException.StackTrace);
				MessageBox.Show(theException.Message, ScheduledGridCtrl.ProductName);
			}
		}
		#endregion

		#region Triggers
		/// <summary>
		/// Any change to a collection this handler is subscribed to refreshes the "yes"/"no"
		/// trigger cell.
		/// </summary>
		public void Triggers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			OnNotifyPropertyChanged(HasTriggersProperty, true);
		}

		/// <summary>
		/// Builds a fresh TriggerData and loads one TriggerItem for each child node of
		/// nodeFMTriggers. If an exception occurs, the items added so far stay in the new
		/// TriggerData.
		/// </summary>
		public void LoadTriggerDataFromXML(XmlNode nodeFMTriggers)
		{
			TriggerItem trigger = null;
			try {
				// Get the associated failure triggers for this failure mode
				m_triggerData = new TriggerData(m_ownerCollection, this);
				foreach (XmlNode nodeFailureTrigger in nodeFMTriggers) {
					trigger = new TriggerItem(m_triggerData, m_ownerCollection, this);
					trigger.LoadFromXML(nodeFailureTrigger);
					m_triggerData.Triggers.Add(trigger);
				}
			} catch (Exception theException) {
				Trace.WriteLine(theException.Message + theException.StackTrace);
				MessageBox.Show(theException.Message, ScheduledGridCtrl.ProductName);
			}
		}
		#endregion

		#region Copy Original Product Methods
		public void LoadFromXMLFull(XmlNode node)
		{
			try {
				// This calls HierObject.LoadFromXML, which reads description, comment, type,
				// position and icon attributes. It does not read the comma-separated row that
				// LoadFromXML(node, bool) parses.
				base.LoadFromXML(node);
				// When no maintenance profile is linked, the name is left empty.
				// Other exceptions are caught and shown below.
				m_strMaintenanceProfile = (null != m_maintenanceProfile) ? m_maintenanceProfile.Description : "";
			} catch (Exception theException) {
				Trace.WriteLine(theException.Message + theException.StackTrace);
				MessageBox.Show(theException.Message, ScheduledGridCtrl.ProductName);
			}
		}

		/// <summary>
		/// The HierObject attributes are written first, then the schedule, repair, profile and link
		/// attributes named by the DESCDATA constants.
		/// </summary>
		public override void SaveToXML(ref XmlNode node)
		{
			try {
				base.SaveToXML(ref node);

				// Matching fields to transfer to the database should be prefixed by "Unsched." so they get loaded into
				//	the customer data fields.
				// Schedule
				XMLUtils.SetAttributeValue(node, DESCDATA_FREQUENCY, m_fFrequency);
				// Units are written as their enum number; for example, eWeeks is written as 2.
				XMLUtils.SetAttributeValue(node, DESCDATA_FREQUENCYUNITS, (int)m_freqUnits);
				// Years are written relative to the system start. Example: start year 2020 with a
				// system start year of 2018 is saved as year 3. Minutes are always saved as 0.
				XMLUtils.SetAttributeValue(node, DESCDATA_STARTYEAR, (m_dtStartDate.Year - m_ownerCollection.SystemStartYear + 1));
				XMLUtils.SetAttributeValue(node, DESCDATA_STARTMONTH, m_dtStartDate.Month);
				XMLUtils.SetAttributeValue(node, DESCDATA_STARTDAY, m_dtStartDate.Day);
				XMLUtils.SetAttributeValue(node, DESCDATA_STARTHOUR, m_dtStartDate.Hour);
				XMLUtils.SetAttributeValue(node, DESCDATA_STARTMINUTE, 0);
				// With no end date, the end fields are left out and UseEndTime is false.
				XMLUtils.SetAttributeValue(node, DESCDATA_USEENDTIME, m_dtEndDate.HasValue);
				if (m_dtEndDate.HasValue) {
					DateTime endDate = (DateTime)m_dtEndDate;
					XMLUtils.SetAttributeValue(node, DESCDATA_ENDYEAR, (endDate.Year - m_ownerCollection.SystemStartYear + 1));
					XMLUtils.SetAttributeValue(node, DESCDATA_ENDMONTH, endDate.Month);
					XMLUtils.SetAttributeValue(node, DESCDATA_ENDDAY, endDate.Day);
					XMLUtils.SetAttributeValue(node, DESCDATA_ENDHOUR, endDate.Hour);
					XMLUtils.SetAttributeValue(node, DESCDATA_ENDMINUTE, 0);
				}
				XMLUtils.SetAttributeValue(node, DESCDATA_CAPLOSS, m_fCapLoss);
				XMLUtils.SetAttributeValue(node, DESCDATA_SOURCE, m_strSource);
				XMLUtils.SetAttributeValue(node, DESCDATA_ACTIVITYCODE, m_strActivityRefCode);
				XMLUtils.SetAttributeValue(node, DESCDATA_ELEMENTDESCMODE, m_bUseActivityRefCodeDescription);
				// Repair Distribution
				double fStandardRepairParam1 = 0;
				double fStandardRepairParam2 = 0;
				double fStandardRepairParam3 = 0;
				// Converts the parameters back to standard form before writing, so the saved
				// values do not depend on the display setting.
				ConvertRepairDistributionParametersToStandard(ref fStandardRepairParam1, ref fStandardRepairParam2, ref fStandardRepairParam3);
				XMLUtils.SetAttributeValue(node, DESCDATA_REPAIRTYPE, m_repairType);
				XMLUtils.SetAttributeValue(node, DESCDATA_REPAIRPARAM1, fStandardRepairParam1);
				XMLUtils.SetAttributeValue(node, DESCDATA_REPAIRPARAM2, fStandardRepairParam2);
				XMLUtils.SetAttributeValue(node, DESCDATA_REPAIRPARAM3, fStandardRepairParam3);
				// The profile is saved by tag, not by name.
				XMLUtils.SetAttributeValue(node, DESCDATA_MAINTENANCEPROFILETAG, m_tagMaintenanceProfile);
				// Pass Align and Stagger tags to worker process so it's able to rejoin things up later.
				XMLUtils.SetAttributeValue(node, DESCDATA_ALIGN_TAG, m_tagAlign);
				XMLUtils.SetAttributeValue(node, DESCDATA_STAGGER_TAG, m_tagStagger);
				// Only the activity's own flag is saved. Element and ancestor disabled states are
				// not written to this node.
				XMLUtils.SetAttributeValue(node, DESCDATA_DISABLED, (m_bActivityDirectlyDisabled ? 1 : 0));
			} catch (Exception theException) {
				Trace.WriteLine(theException.Message + theException.StackTrace);
				MessageBox.Show(theException.Message, ScheduledGridCtrl.ProductName);
			}
		}

		/// <summary>
		/// Returns the row error text read from the optional trailing column, or "" when none was
		/// loaded.
		/// </summary>
		public override string GetRowErrorString()
		{
			return m_strRowError;
		}

		/// <summary>
		/// Returns "" when the named column has no problem. Each column applies only its own rules,
		/// and unlisted names give no error unless a stagger/align error is attached to that
		/// column. Several messages are joined with a newline.
		/// </summary>
		public override string GetColumnErrorString(string strColumnName)
		{
			string strError = "";

			if (DescriptionProperty == strColumnName){
				// The limit applies to the stored text even while the reference-code description
				// is displayed. It is 39 characters outside Trail and 64 in Trail.
				if (m_strDescription.Length > DescriptionMaxLength) {
					strError = "Description cannot be longer than " + DescriptionMaxLength + " characters";
				}
			} else if (ActivityTypeProperty == strColumnName) {
				// Text that the view model cannot map to a hierarchy type is flagged here. In that
				// case the ActivityType setter keeps the previous TypeID.
				if (HierTypeConstants.kHIERTYPE_INVALID == ScheduledGridViewModel.GetHierTypeFromActivityType(m_strActivityType)) {
					strError = "Not a recognized activity type.";
				}
			} else if ("CapLoss" == strColumnName){
				// Both ends are allowed: 0 and 100 pass, while -1 and 100.5 fail.
				if (m_fCapLoss < 0 || m_fCapLoss > 100) {
					strError = "Capacity Loss must be between 0 - 100%";
				}
			} else if (ActivityRefCodeProperty == strColumnName){
				if (m_strActivityRefCode.Length > 5) {
					strError = "Activity Reference Code cannot be longer than 5 characters";
				}
			} else if ("Frequency" == strColumnName){
				// Values up to and including the maximum pass, such as 1000 years or 52000 weeks,
				// while 0 or negative values fail. With eUnknown units no frequency rule applies,
				// and the units column reports the problem instead.
				switch (m_freqUnits) {
				case FrequencyUnitsType.eYears:
					if (m_fFrequency <= 0 || m_fFrequency > kMaxYears) {
						strError = string.Format("The frequency must be > 0 and < {0} {1}", kMaxYears.ToString("0.#"), "Years");
					}
					break;
				case FrequencyUnitsType.eMonths:
					if (m_fFrequency <= 0 || m_fFrequency > kMaxMonths) {
						strError = string.Format("The frequency must be > 0 and < {0} {1}", kMaxMonths.ToString("0.#"), "Months");
					}
					break;
				case FrequencyUnitsType.eWeeks:
					if (m_fFrequency <= 0 || m_fFrequency > kMaxWeeks) {
						strError = string.Format("The frequency must be > 0 and < {0} {1}", kMaxWeeks.ToString("0.#"), "Weeks");
					}
					break;
				case FrequencyUnitsType.eDays:
					if (m_fFrequency <= 0 || m_fFrequency > kMaxDays) {
						strError = string.Format("The frequency must be > 0 and < {0} {1}", kMaxDays.ToString("0.#"), "Days");
					}
					break;
				}
			} else if (FrequencyUnitsProperty == strColumnName){
				if (FrequencyUnitsType.eUnknown == m_freqUnits) {
					strError = "Unrecognized Frequency Unit.";
				}
			} else if (StartDateProperty == strColumnName){
				// The system start date is at midnight, so any start time on that day passes the
				// ordering rule.
				DateTime systemStartDate = new DateTime(m_ownerCollection.SystemStartYear, m_ownerCollection.SystemStartMonth, m_ownerCollection.SystemStartDay);
				// The 29 February check applies to every app family except Trail, and it is tested
				// before the ordering rules.
				if (29 == m_dtStartDate.Day && 2 == m_dtStartDate.Month && ScheduledGridCtrl.AppFamilyIDCodes.eTrail != ScheduledGridCtrl.AppFamilyCode) {
					strError = "Start date is set to 29th February, leap days are not supported.";
				} else if (m_dtStartDate < systemStartDate) {
					strError = "The Start Date cannot occur before the system start date of " + systemStartDate.ToString() + ".";
				} else if (m_dtEndDate.HasValue) {
					DateTime endDate = (DateTime)m_dtEndDate;
					if (m_dtStartDate > endDate) {
						strError = "The Start Date cannot occur after the End Date.";
					}
				}
			} else if (EndDateProperty == strColumnName){
				if (m_dtEndDate.HasValue && m_dtEndDate.HasValue) {
					DateTime endDate = (DateTime)m_dtEndDate;
					if (29 == endDate.Day && 2 == endDate.Month && ScheduledGridCtrl.AppFamilyIDCodes.eTrail != ScheduledGridCtrl.AppFamilyCode) {
						strError = "End date is set to 29th February, leap days are not supported.";
					} else if (endDate.Year < m_ownerCollection.SystemStartYear) {
						strError = "The End Date cannot occur before the system start date of " + m_ownerCollection.SystemStartYear + ".";
					} else if (m_dtStartDate > endDate) {
						strError = "The End Date cannot occur before the Start Date.";
					}
				}
			} else if (RepairTypeProperty == strColumnName){
			} else if ("RepairParam1" == strColumnName) {
				// The parameter rules read the unrounded fields. Types with no case here, such as
				// Normal or None, give no error for parameter 1.
				switch (m_repairType) {
				case RepairType.eRepConstRepairTime:
					strError = (m_fRepairParam1 > 0) ? "" : "Must be greater than 0";
					break;
				case RepairType.eRepExponential:
					strError = (m_fRepairParam1 > 0) ? "" : "MTTR must be greater than 0";
					break;
				case RepairType.eRepLogNormal:
					// Mode/MTTR validation applies only when the parameters are in standard form.
					// In log display mode they are not checked.
					if (!m_ownerCollection.CalcDisplayRepLogNormal) {
						// Mode
						if (m_fRepairParam1 <= 0) {
							strError = "Mode must be greater than 0";
						} else if (m_fRepairParam1 >= m_fRepairParam2) {
							strError = "Mode must be less than the MTTR";
						}
					}
					break;
				case RepairType.eRepRectangular:
					strError = (m_fRepairParam1 <= m_fRepairParam2) ? "" : "Min.Time cannot be greater than Max.Time";
					break;
				case RepairType.eRepTriangular:
					// Triangular needs Min below Max, and the most likely value is checked under
					// RepairParam2. For example, 1, 3, 5 passes and 5, 3, 5 fails.
					strError = (m_fRepairParam1 < m_fRepairParam3) ? "" : "Min.Time must be less than Max.Time";
					break;
				case RepairType.eRepWeibullNoDelay:
				case RepairType.eRepWeibullTimeDelay:
					strError = (m_fRepairParam1 > 0) ? "" : "Characteristic Repair Time must be greater than 0";
					break;
				case RepairType.eRepMultiShot:
					strError = (m_fRepairParam1 < m_fRepairParam2) ? "" : "Min.Time must be less than Max.Time";
					break;
				case RepairType.eRepConditional:
					// Multi-shot and Conditional use the same Min-below-Max rule under both
					// parameter 1 and parameter 2, so a bad pair shows on both cells.
					strError = (m_fRepairParam1 < m_fRepairParam2) ? "" : "Min.Time must be less than Max.Time";
					break;
				}
			} else if ("RepairParam2" == strColumnName) {
				switch (m_repairType) {
				case RepairType.eRepLogNormal:
					if (!m_ownerCollection.CalcDisplayRepLogNormal) {
						// MTTR
						if (m_fRepairParam1 >= m_fRepairParam2) {
							strError = "MTTR must be greater than the Mode.";
						} else if (m_fRepairParam2 <= 0) {
							strError = "MTTR must be greater than 0";
						}
					}
					break;
				case RepairType.eRepNormal:
					strError = (m_fRepairParam2 > 0) ? "" : "Standard Deviation must be greater than 0";
					break;
				case RepairType.eRepRectangular:
					strError = (m_fRepairParam1 <= m_fRepairParam2) ? "" : "Max.Time must be greater than Min.Time";
					break;
				case RepairType.eRepTriangular:
					// Both limits are inclusive, so Min 2, most likely 2 and Max 5 pass.
					strError = ((m_fRepairParam1 <= m_fRepairParam2) && (m_fRepairParam2 <= m_fRepairParam3)) ? "" : "Most likely TTR must fall within the Min Max Time range.";
					break;
				case RepairType.eRepWeibullNoDelay:
				case RepairType.eRepWeibullTimeDelay:
					strError = (m_fRepairParam2 > 0) ? "" : "Shape Factor must be greater than 0";
					break;
				case RepairType.eRepMultiShot:
					strError = (m_fRepairParam1 < m_fRepairParam2) ? "" : "Max.Time must be greater than Min.Time";
					break;
				case RepairType.eRepConditional:
					strError = (m_fRepairParam1 < m_fRepairParam2) ? "" : "Max.Time must be greater than Min.Time";
					break;
				}
			} else if ("RepairParam3" == strColumnName) {
				switch (m_repairType) {
				case RepairType.eRepTriangular:
					strError = (m_fRepairParam1 < m_fRepairParam3) ? "" : "Max.Time must be greater than Min.Time";
					break;
				}
			} else if (RepairParam1CDFStringProperty == strColumnName){
				// This applies only while the type is a CDF table. A tag of 0 with text means the
				// name matched no table, and empty text means no table was chosen.
				if (RepairType.eRepDistributionTable == m_repairType && (m_tagRepairCDFTable == 0)) {
					strError = (!string.IsNullOrEmpty(m_strRepairParam1CDF)) ? "This Distribution Table is not recognized." : "Must specify a Distribution Table.";
				}
			} else if (AlignedWithProperty == strColumnName || StaggeredWithProperty == strColumnName) {
				// A row may align or stagger, but not both. The name is checked separately because
				// a tag of 0 with non-empty text means the ID did not resolve.
				if((m_tagAlign != 0) && (m_tagStagger != 0)) {
					strError = "Cannot define both align and stagger.";
				}
				if(AlignedWithProperty == strColumnName && !string.IsNullOrWhiteSpace(m_strAlignedWith) && (m_tagAlign == 0)) {
					if(strError.Length > 0) {
						strError += "\n";
					}
					strError += "Unrecognized Activity ID";
				}
				if(StaggeredWithProperty == strColumnName && !string.IsNullOrWhiteSpace(m_strStaggeredWith) && (m_tagStagger == 0)) {
					if(strError.Length > 0) {
						strError += "\n";
					}
					strError += "Unrecognized Activity ID";
				}
			}

			// External issues associated with staggering or aligning can be shown alongside this activity's own errors.
			if (!string.IsNullOrWhiteSpace(m_strStaggerAlignError) 
				&& (FieldInErrorType.eNone != m_staggerAlignErrorField) 
				&& (strColumnName == GetAssociatedStaggerAlignFieldPropertyName(m_staggerAlignErrorField))) {
				// The stagger/align message is added only when it belongs to this column; for
				// example, an eStartDate error shows under StartDate.
				if (strError.Length > 0) {
					strError += "\n";
				}
				strError += m_strStaggerAlignError;
			}
			return strError;
		}
		#endregion

		#region Repair Distribution Related
		/// <summary>
		/// Each of these three wrappers computes all three labels and returns one of them.
		/// </summary>
		public static string GetRepairParam1Type(ScheduledGridViewModel model, RepairType RepairType)
		{
			string strType1 = "";
			string strType2 = "";
			string strType3 = "";
			GetRepairParamTypes(model, RepairType, ref strType1, ref strType2, ref strType3);
			return strType1;
		}

		public static string GetRepairParam2Type(ScheduledGridViewModel model, RepairType RepairType)
		{
			string strType1 = "";
			string strType2 = "";
			string strType3 = "";
			GetRepairParamTypes(model, RepairType, ref strType1, ref strType2, ref strType3);
			return strType2;
		}

		public static string GetRepairParam3Type(ScheduledGridViewModel model, RepairType RepairType)
		{
			string strType1 = "";
			string strType2 = "";
			string strType3 = "";
			GetRepairParamTypes(model, RepairType, ref strType1, ref strType2, ref strType3);
			return strType3;
		}

		/// <summary>
		/// These counts drive which parameter cells are shown. Types with 0 have none editable, and
		/// eRepNone falls through to 0.
		/// </summary>
		protected static int GetNumRepairParamsRequired(RepairType repairType)
		{
			int nNumParams = 0;
			// For example, Triangular and Weibull with time delay use 3 parameters, Log-Normal
			// uses 2 and Exponential uses 1, while CDF table and seasonal types use none.
			switch (repairType) {
			case RepairType.eRepConditional:
				nNumParams = 3;
				break;
			case RepairType.eRepConstRepairTime:
				nNumParams = 1;
				break;
			case RepairType.eRepExponential:
				nNumParams = 1;
				break;
			case RepairType.eRepLogNormal:
				nNumParams = 2;
				break;
			case RepairType.eRepNormal:
				nNumParams = 2;
				break;
			case RepairType.eRepRectangular:
				nNumParams = 2;
				break;
			case RepairType.eRepSeasonalLogNormal:
				nNumParams = 0;
				break;
			case RepairType.eRepTriangular:
				nNumParams = 3;
				break;
			case RepairType.eRepWeibullNoDelay:
				nNumParams = 2;
				break;
			case RepairType.eRepWeibullTimeDelay:
				nNumParams = 3;
				break;
			case RepairType.eRepMultiShot:
				nNumParams = 3;
				break;
			case RepairType.eRepDistributionTable:
				nNumParams = 0;
				break;
			case RepairType.eRepSeasonal:
				nNumParams = 0;
				break;
			}
			return nNumParams;
		}

		protected static void GetRepairParamTypes(ScheduledGridViewModel model, RepairType RepairType, ref string strType1, ref string strType2, ref string strType3)
		{
			// Every label starts as "N/A", so CDF table, None, seasonal log-normal and unlisted
			// numbers show it on all three cells.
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
				// Constant repair time labels its single cell with the view model's repair data
				// units instead of a parameter name.
				strType1 = ScheduledGridViewModel.RepairDataUnits;
				break;
			case RepairType.eRepExponential:
				strType1 = "MTTR";
				break;
			case RepairType.eRepLogNormal:
				// The log-normal labels follow the owner's display setting, which matches the form
				// ConvertRepairDistributionParametersToDisplay puts the values in.
				strType1 = model.CalcDisplayRepLogNormal ? "Mean of Log values": "Mode";
				strType2 = model .CalcDisplayRepLogNormal  ? "St.Dev. of Log values" : "MTTR";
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
			case RepairType.eRepNone:
			case RepairType.eRepDistributionTable:
			default:
				break;
			}
		}

		public static string GetRepairTypeText(RepairType repairType)
		{
			// Numbers outside the enum and eRepSeasonalLogNormal produce an empty string.
			string strRetValue = "";
			switch (repairType) {
			case RepairType.eRepConditional:
				strRetValue = "Conditional";
				break;
			case RepairType.eRepConstRepairTime:
				strRetValue = "Constant Repair Time";
				break;
			case RepairType.eRepExponential:
				strRetValue = "Exponential";
				break;
			case RepairType.eRepLogNormal:
				strRetValue = "Log-Normal";
				break;
			case RepairType.eRepNormal:
				strRetValue = "Normal";
				break;
			case RepairType.eRepRectangular:
				strRetValue = "Rectangular";
				break;
			case RepairType.eRepTriangular:
				strRetValue = "Triangular";
				break;
			case RepairType.eRepWeibullNoDelay:
				strRetValue = "Weibull (no delay)";
				break;
			case RepairType.eRepWeibullTimeDelay:
				strRetValue = "Weibull (time delay)";
				break;
			case RepairType.eRepNone:
				strRetValue = "None";
				break;
			case RepairType.eRepMultiShot:
				strRetValue = "Multi-Shot Life";
				break;
			case RepairType.eRepDistributionTable:
				strRetValue = "CDF Table";
				break;
			case RepairType.eRepSeasonal:
				strRetValue = "Seasonal";
				break;
			case RepairType.eRepSeasonalLogNormal:
				break;
			}
			return strRetValue;
		}

		public void MatchRepairTypeName()
		{
			// The owner maps the text to the enum. GetRepairTypeText is the reverse mapping, used
			// when a type arrives as a number.
			m_repairType = m_ownerCollection.GetRepairTypeByString(m_strRepairType);
		}

		public string GetFrequencyUnitsStringFromEnum(FrequencyUnitsType unitsType)
		{
			// Units other than the four named ones, including eUnknown, give an empty string.
			string strRetValue = "";
			switch (unitsType) {
			case FrequencyUnitsType.eYears:
				strRetValue = "Years";
				break;
			case FrequencyUnitsType.eMonths:
				strRetValue = "Months";
				break;
			case FrequencyUnitsType.eWeeks:
				strRetValue = "Weeks";
				break;
			case FrequencyUnitsType.eDays:
				strRetValue = "Days";
				break;
			}
			return strRetValue;
		}

		public bool MatchFrequencyUnitsToEnum()
		{
			FrequencyUnitsType units = FrequencyUnitsType.eUnknown;
			// The match ignores case, so "weeks" gives eWeeks while the stored text keeps the
			// spelling as typed. Any other text gives eUnknown, and no notification is raised.
			if (string.Compare("Years", m_strFrequencyUnits, true) == 0) {
				units = FrequencyUnitsType.eYears;
			} else if (string.Compare("Months", m_strFrequencyUnits, true) == 0) {
				units = FrequencyUnitsType.eMonths;
			} else if (string.Compare("Weeks", m_strFrequencyUnits, true) == 0) {
				units = FrequencyUnitsType.eWeeks;
			} else if (string.Compare("Days", m_strFrequencyUnits, true) == 0) {
				units = FrequencyUnitsType.eDays;
			}
			m_freqUnits = units;
			return (FrequencyUnits != FrequencyUnitsType.eUnknown);
		}
		#endregion

		#region Aligns/Staggers
		public void HookUpActivityIDAlignStagger(Dictionary<int, int> dictTagToActivityID)
		{
			// A tag of 0 means no link and leaves that side unchanged. This method sets the
			// External flags to true but does not clear them.
			if (m_tagAlign != 0) {
				if (dictTagToActivityID.ContainsKey(m_tagAlign)) {
					// Tags missing from the map point outside this grid. The activity is flagged
					// as external and the displayed ID is cleared.
					m_strAlignedWith = dictTagToActivityID[m_tagAlign].ToString();
				} else {
					AlignedExternal = true;
					m_strAlignedWith = "";
				}
			}
			if (m_tagStagger != 0) {
				if (dictTagToActivityID.ContainsKey(m_tagStagger)) {
					m_strStaggeredWith = dictTagToActivityID[m_tagStagger].ToString();
				} else {
					StaggeredExternal = true;
					m_strStaggeredWith = "";
				}
			}
		}

		public bool MatchAlignIDToActivity()
		{
			int nActivityID = 0;
			// Text that is empty or not numeric clears the link and sets tag 0. An ID with no
			// matching activity also yields the tag returned by GetTagForActivityID.
			if (int.TryParse(m_strAlignedWith, out nActivityID)) {
				// The text is the other activity's displayed ID, which the owner turns into that
				// activity's tag.
				AlignTag = m_ownerCollection.GetTagForActivityID(nActivityID);
			} else {
				AlignTag = 0;
			}
			// Returns whether a link tag is set after the lookup.
			return (0 != m_tagAlign);
		}

		public bool MatchStaggerIDToActivity()
		{
			int nActivityID = 0;
			if (int.TryParse(m_strStaggeredWith, out nActivityID)) {
				StaggerTag = m_ownerCollection.GetTagForActivityID(nActivityID);
			} else {
				StaggerTag = 0;
			}
			return (0 != m_tagStagger);
		}
		#endregion
		#region Other Structures
		public bool MatchScheduledActivityCodeToObject()
		{
			string strNewValue = "";
			// The match is case-sensitive. Choosing the "create" entry starts a create request: on
			// success the new code is applied, and if it is declined the previous code is
			// restored.
			m_scheduledActivityCode = m_ownerCollection.ActivityReferenceCodes.Find(delegate(ActivityReferenceCode code) {
				return code.Code.Equals(m_strActivityRefCode);
			});
			if (null != m_scheduledActivityCode && ActivityReferenceCode.EntryType.eCreateEntry == m_scheduledActivityCode.EntryTypeProp) {
				if (m_ownerCollection.CreateActivityReferenceCodeRequest(ref strNewValue)) {
					// Setting ActivityRefCode re-enters this method through the setter, which then
					// looks up the new or restored code.
					ActivityRefCode = strNewValue;
				} else {
					ActivityRefCode = m_strOldActivityRefCode;
				}
			}
			// Returns true when any entry matched on the first lookup, including the create
			// placeholder.
			return (null != m_scheduledActivityCode);
		}

		public bool MatchRepairCDFTableToTag()
		{
			// Matches the table by exact, case-sensitive description, and a failed match sets the
			// tag to 0.
			DistributionTable repairDistribution = m_ownerCollection.DistributionTables.Find(delegate(DistributionTable t) {
				return t.Description.Equals(m_strRepairParam1CDF);
			});
			if (null != repairDistribution) {
				// For a CDF type, the RepairParam1CDFTag setter also copies the tag into parameter
				// 1, and it refreshes every repair binding.
				RepairParam1CDFTag = repairDistribution.Tag;
			} else {
				RepairParam1CDFTag = 0;
			}
			return (0 != RepairParam1CDFTag);
		}

		protected void UpdateParentElement()
		{
			if (!SuspendParentElementUpdates) {
				// The owner receives all element fields together, so a change to any one of them
				// sends the whole current set.
				m_ownerCollection.UpdateElement(m_tagElement, m_strElement, m_strElementCategory, m_strElementRoutineNumber, m_bElementDirectlyDisabled);
			}
		}
		#endregion

		#region StaggerAlign Error Related
		public void RefreshIsAlignedStaggeredState()
		{
			// AlignTag and StaggerTag raise no notification themselves, so this refreshes the
			// combined align/stagger state after a link changes.
			OnNotifyPropertyChanged(IsAlignedOrStaggeredProperty, false);
		}

		public string GetAssociatedStaggerAlignFieldPropertyName(FieldInErrorType field)
		{
			// eNone or an unknown value maps to "", which matches no column name.
			string strFieldName = "";
			switch (field) {
			case FieldInErrorType.eFrequency:
				strFieldName = FrequencyProperty;
				break;
			case FieldInErrorType.eStartDate:
				strFieldName = StartDateProperty;
				break;
			case FieldInErrorType.eRepairDuration:
				strFieldName = "RepairParam1";
				break;
			}
			return strFieldName;
		}

		public void ClearStaggerAlignErrors()
		{
			string strPriorErrorField = "";
			// The field that held the error is remembered before clearing, so its cell is
			// re-notified and the cell error disappears.
			if (!string.IsNullOrWhiteSpace(m_strStaggerAlignError) && (FieldInErrorType.eNone != m_staggerAlignErrorField)) {
				strPriorErrorField = GetAssociatedStaggerAlignFieldPropertyName(m_staggerAlignErrorField);
			}
			m_strStaggerAlignError = "";
			m_staggerAlignErrorField = FieldInErrorType.eNone;
			if (!string.IsNullOrWhiteSpace(strPriorErrorField)) {
				OnNotifyPropertyChanged(strPriorErrorField, true);
			}
		}

		public void SetStaggerAlignError(FieldInErrorType fieldInError, string strError)
		{
			m_strStaggerAlignError = strError;
			m_staggerAlignErrorField = fieldInError;
			// This notifies only when both a message and a field are supplied. Passing eNone or
			// empty text stores the values silently.
			if (!string.IsNullOrWhiteSpace(m_strStaggerAlignError) && (FieldInErrorType.eNone != m_staggerAlignErrorField)) {
				OnNotifyPropertyChanged(GetAssociatedStaggerAlignFieldPropertyName(m_staggerAlignErrorField), true);
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Computes a new start date one frequency period after the system start date, and asks the
		/// user whether to apply it.
		/// </summary>
		protected void SynchronizeStartTimeWithFrequency()
		{
			int nYear = 1;
			int nMonth = 1;
			int nDay = 1;
			int nHour = 1;
			double fTotalDurationDays = 0;
			int nNumWholeDays = 0;
			int nNumExtraHours = 0;

			try {
				// This returns when prompting is turned off, so changing the frequency never moves
				// the start date in that case.
				if (!m_ownerCollection.ShowSchedActivityStartTimePrompt) {
					return;
				}
				if (FrequencyUnitsType.eYears == m_freqUnits) {
					fTotalDurationDays = m_fFrequency * 365;
				} else if (FrequencyUnitsType.eMonths == m_freqUnits) {
					// Months count as 30 days each, so 2 months become 60 days.
					fTotalDurationDays = 30 * m_fFrequency;
				} else if (FrequencyUnitsType.eWeeks == m_freqUnits) {
					fTotalDurationDays = m_fFrequency * 7;
				} else { // assume days
					fTotalDurationDays = m_fFrequency;
				}
				// Splits the period into whole days and extra hours. Example: 1.5 weeks = 10.5
				// days, giving 10 days and 12 hours. Months count as 30 days and years as 365
				// days.
				double fDecimalRemainder = fTotalDurationDays - (int)fTotalDurationDays;
				nNumWholeDays = (int)fTotalDurationDays;
				// For example, 0.05 months is 1.5 days, which gives 1 whole day and 12 hours.
				// Months keep the computed hour, so the prompt offers the system start plus one
				// day at 12:00.
				nNumExtraHours = (int)(fDecimalRemainder * 24);
				DateTime dtSystemStartDate = new DateTime(m_ownerCollection.SystemStartYear, m_ownerCollection.SystemStartMonth, m_ownerCollection.SystemStartDay);
				TimeSpan spanDuration = new TimeSpan(nNumWholeDays, nNumExtraHours, 0, 0);
				// The system start is at midnight and the extra hours stay below 24, so only the
				// months case can carry a non-zero hour into the result.
				DateTime dtNewStart = dtSystemStartDate + spanDuration;
				// The day count above ignores 29 February, so one day is added for each leap day
				// crossed. This keeps the calendar date aligned with the 365-day year.
				int nNumLeapDays = Utils.CountLeapDays(dtSystemStartDate, dtNewStart);
				dtNewStart += new TimeSpan(nNumLeapDays, 0, 0, 0);
				nYear = dtNewStart.Year;
				nMonth = dtNewStart.Month;
				nDay = dtNewStart.Day;
				nHour = dtNewStart.Hour;
				// When converting from years, weeks or days we want the activity to start at 01:00
				// since it is one tick after the system's start time.
				if ((FrequencyUnitsType.eYears == m_freqUnits)
					|| (FrequencyUnitsType.eWeeks == m_freqUnits)
					|| (FrequencyUnitsType.eDays == m_freqUnits)) {
					// For months the computed hour is kept, so 0.5 month becomes 15 days and 00
					// hours.
					nHour = 1;
				}
				// The text shows the date in a form such as "1 January 2022 01:00:00", with
				// minutes as 00.
				string strNewDateText = new DateTime(nYear, nMonth, nDay, nHour, 0, 0).ToString("d MMMM yyyy HH:mm:00");
				string strMessageBoxText = string.Format("You have changed the activity frequency.  Do you want the activity start time to be adjusted to {0} ?", strNewDateText);

				if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(strMessageBoxText, "Adjust start time", System.Windows.Forms.MessageBoxButtons.YesNo)) {
					// The stored date matches the prompt text: it uses nHour and :00 minutes.
					StartDate = new DateTime(nYear, nMonth, nDay, nHour, 0, 0);
				}
			} catch (Exception theException) {
				// Failures are only traced; unlike the load methods, no message box is shown.
				Trace.WriteLine(theException.Message + theException.StackTrace);
			}
		}

		public double LimitDistributionParamToAppDefinedPrecision(double fValue)
		{
			// The precision is a static view-model setting shared by every row, and the getters of
			// all three repair parameters use it.
			int nPrecision = ScheduledGridViewModel.DistributionParamPrecision;
			// Rounds to a total number of significant digits shared between the integer and
			// fraction parts. Example: with precision 4, 123.4567 has 3 integer digits and becomes
			// 123.5. The value 0.123456 counts 0 integer digits and becomes 0.1235.
			string strIntegerPart = fValue.ToString("0");
			int nNumIntDigits = strIntegerPart.Length;
			// A leading "0" is not counted as a digit, so values below 1 keep the full precision.
			// Negative values count the minus sign as a digit.
			if ("0" == strIntegerPart) {
				nNumIntDigits = 0;
			}
			// When the integer part has as many digits as the precision or more, no decimals are
			// kept; for example, precision 4 turns 123456.7 into 123457.
			int nAdjPrecision = Math.Max(nPrecision - nNumIntDigits, 0);
			return Math.Round(fValue, Math.Min(nAdjPrecision, nPrecision));
		}
		#endregion

		#region Load from Influence Diagram File (CDR)

		/// <summary>
		/// Convert Log-Normal distribution parameter to and from display settings
		/// </summary>
		protected void ConvertRepairDistributionParametersToDisplay()
		{
			// Converts Mode and MTTR to log mean and log standard deviation. Because Mode = exp(mu
			// - s²) and mean = exp(mu + s²/2), mu = (2 ln MTTR + ln Mode)/3 and s = sqrt(mu - ln
			// Mode). For example, Mode 1 and MTTR 4.4817 (e^1.5) give mu 1 and s 1. A Mode at or
			// above the MTTR makes Math.Sqrt return NaN.
			double fSP1 = m_fRepairParam1;
			double fSP2 = m_fRepairParam2;
			double fSP3 = m_fRepairParam3;
			if (m_ownerCollection.CalcDisplayRepLogNormal && RepairType.eRepLogNormal == m_repairType) {
				// mean of log values
				m_fRepairParam1 = (Math.Log(fSP2) * 2 + Math.Log(fSP1)) / 3;
				// std.dev. of log values
				m_fRepairParam2 = Math.Sqrt(m_fRepairParam1 - Math.Log(fSP1));
			}
		}

		protected void ConvertRepairDistributionParametersToStandard(ref double fStandardParam1, ref double fStandardParam2, ref double fStandardParam3)
		{
			// The file always stores the standard Mode/MTTR form. Only the log-normal type under
			// CalcDisplayRepLogNormal is held in display form, so every other type passes through
			// unchanged.
			fStandardParam1 = m_fRepairParam1;
			fStandardParam2 = m_fRepairParam2;
			fStandardParam3 = m_fRepairParam3;
			if (m_ownerCollection.CalcDisplayRepLogNormal && RepairType.eRepLogNormal == m_repairType) {
				// mode
				fStandardParam1 = Math.Exp(m_fRepairParam1 - Math.Pow(m_fRepairParam2, 2));
				// mttr
				fStandardParam2 = Math.Exp(m_fRepairParam1 + (Math.Pow(m_fRepairParam2, 2) / 2));
			}
		}
		#endregion

		#region IEditableObject

		void IEditableObject.BeginEdit()
		{
			// A second BeginEdit during the same edit keeps the first backup.
			if (!m_bIEditableObjectEditing) {
				m_bIEditableObjectEditing = true;
				// This is a shallow copy. Only the maintenance profile string is restored on
				// cancel, because other grid edits are not rolled back.
				m_IEditableObjectBackup = MemberwiseClone() as ScheduledActivity;
			}
		}

		void IEditableObject.CancelEdit()
		{
			// Does nothing when no edit is open or no backup exists.
			if (m_bIEditableObjectEditing && (null != m_IEditableObjectBackup)) {
				// Setting this goes through the full setter, including any create-request
				// handling.
				MaintenanceProfileString = m_IEditableObjectBackup.MaintenanceProfileString; // only property set in grid that can be affected by dialog
				m_bIEditableObjectEditing = false;
			}
		}

		void IEditableObject.EndEdit()
		{
			// Ends the edit and drops the backup, keeping every change.
			m_bIEditableObjectEditing = false;
			m_IEditableObjectBackup = null;
		}
		#endregion

		#region Properties
		public const string RecordSelectorValueProperty = "RecordSelectorValue";
		public string RecordSelectorValue
		{
			get {
				// The record selector is blank in sensitivity-manager mode and in Trail builds.
				if (ScheduledGridCtrl.SensitivityManagerMode || (ScheduledGridCtrl.AppFamilyIDCodes.eTrail == ScheduledGridCtrl.AppFamilyCode)) {
					return "";
				} else {
					return ActivityID.ToString();
				}
			}
		}

		[DisplayName("Model ID")]
		public int ModelID
		{
			// This is the model tag loaded from the "ID" attribute, which is separate from the
			// user-facing ActivityID.
			get { return m_tag; }
		}

		#region Identification Data
		public const string HierarchyProperty = "Hierarchy";

		public const string SubSystemProperty = "SubSystem";
		public const string ElementProperty = "Element";
		public const string CategoryProperty = "Category";
		public const string RoutineNumberProperty = "RoutineNumber";

		public const string ElementDirectlyDisabledProperty = "ElementDirectlyDisabled";
		public const string ElementAncestorDisabledProperty = "ElementAncestorDisabled";
		public const string ElementAncestorEnabledProperty = "ElementAncestorEnabled";
		public const string ElementEffectivelyDisabledProperty = "ElementEffectivelyDisabled";

		public const string ActivityDirectlyDisabledProperty = "ActivityDirectlyDisabled";
		public const string ActivityEffectivelyDisabledProperty = "ActivityEffectivelyDisabled";
		public const string ActivityAncestorEnabledProperty = "ActivityAncestorEnabled";

		public const string ActivityIDProperty = "ActivityID";
		public const string ActivityTypeProperty = "ActivityType";

		/// <summary>
		/// Joins the non-empty parts with backslashes. For example, Hierarchy "Plant", an empty
		/// SubSystem, Element "Pump", Category "Mech" and an empty RoutineNumber give
		/// "Plant\Pump\Mech".
		/// </summary>
		public string HierarchyFullPath {
			get {
				string strFullPath = Hierarchy;
				if (!string.IsNullOrEmpty(SubSystem)) {
					if (!string.IsNullOrEmpty(strFullPath)) {
						strFullPath += @"\";
					}
					strFullPath += SubSystem;
				}
				if (!string.IsNullOrEmpty(Element)) {
					if (!string.IsNullOrEmpty(strFullPath)) {
						strFullPath += @"\";
					}
					strFullPath += Element;
				}
				if (!string.IsNullOrEmpty(Category)) {
					if (!string.IsNullOrEmpty(strFullPath)) {
						strFullPath += @"\";
					}
					strFullPath += Category;
				}
				if (!string.IsNullOrEmpty(RoutineNumber)) {
					if (!string.IsNullOrEmpty(strFullPath)) {
						strFullPath += @"\";
					}
					strFullPath += RoutineNumber;
				}
				return strFullPath;
			}
		}

		[DisplayName("Activity ID")]
		public int ActivityID
		{
			get { return m_nActivityID; }
			// There is no equality check, so every assignment notifies both the ID cell and the
			// record selector cell.
			set {
				m_nActivityID = value;
				OnNotifyPropertyChanged(ActivityIDProperty, true);
				OnNotifyPropertyChanged(RecordSelectorValueProperty, false);
			}
		}

		[DisplayName("Activity Type")]
		public string ActivityType
		{
			get { return m_strActivityType; }
			set {
				// Null is stored as an empty string, as in the other string setters of this class.
				if (null == value) value = "";
				if (value != ActivityType) {
					m_strActivityType = value;
					// Unrecognized text is stored while TypeID keeps its previous value, and the
					// ActivityType column check reports the text. TypeID is written to the field,
					// so no TypeID notification is raised.
					if (HierTypeConstants.kHIERTYPE_INVALID != ScheduledGridViewModel.GetHierTypeFromActivityType(m_strActivityType)) {
						m_nTypeID = ScheduledGridViewModel.GetHierTypeFromActivityType(m_strActivityType);
					}
					OnNotifyPropertyChanged(ActivityTypeProperty, true);
				}
			}
		}

		[DisplayName("Hierarchy")]
		public string Hierarchy {
			get { return m_strHierarchy; }
			set {
				if (null == value) value = "";
				if (value != Hierarchy) {
					m_strHierarchy = value;
					OnNotifyPropertyChanged(HierarchyProperty, true);
				}
			}
		}
		[ Browsable(false)]
		public int SubSystemTag {
			get { return m_tagSubSystem; }
			set {
				if (value != SubSystemTag) {
					m_tagSubSystem = value;
					// The tag setters notify with the name of the matching text property, so the
					// text cell refreshes.
					OnNotifyPropertyChanged(SubSystemProperty, true);
				}
			}
		}
		[DisplayName("SubSystem")]
		public string SubSystem {
			get { return m_strSubSystem; }
			set {
				if (null == value) value = "";
				if (value != SubSystem) {
					m_strSubSystem = value;
					OnNotifyPropertyChanged(SubSystemProperty, true);
				}
			}
		}

		[ Browsable(false)]
		public int ElementTag {
			get { return m_tagElement; }
			set {
				if (value != ElementTag) {
					m_tagElement = value;
					OnNotifyPropertyChanged(ElementProperty, true);
				}
			}
		}
		[DisplayName("Element")]
		public string Element {
			get { return m_strElement; }
			set {
				if (null == value) value = "";
				if (value != Element) {
					m_strElement = value;
					// The parent element is updated before the notification, and nothing is sent
					// while updates are suspended.
					UpdateParentElement();
					OnNotifyPropertyChanged(ElementProperty, true);
				}
			}
		}

		[DisplayName("Category")]
		public string Category {
			get { return m_strElementCategory; }
			set {
				if (null == value) value = "";
				if (value != Category) {
					m_strElementCategory = value;
					UpdateParentElement();
					OnNotifyPropertyChanged(CategoryProperty, true);
				}
			}
		}

		[DisplayName("Routine Number")]
		public string RoutineNumber {
			get { return m_strElementRoutineNumber; }
			set {
				if (null == value) value = "";
				if (value != RoutineNumber) {
					m_strElementRoutineNumber = value;
					UpdateParentElement();
					OnNotifyPropertyChanged(RoutineNumberProperty, true);
				}
			}
		}

		[DisplayName("Element Disabled")]
		public bool ElementDirectlyDisabled {
			get { return m_bElementDirectlyDisabled; }
			set {
				if (value != ElementDirectlyDisabled) {
					m_bElementDirectlyDisabled = value;
					UpdateParentElement();
					// Changing the element's own flag also changes the effective and ancestor
					// states, so those cells are refreshed too.
					OnNotifyPropertyChanged(ElementDirectlyDisabledProperty, true);
					// Effective Disabled status for self relies on ancestors disabled state.
					OnNotifyPropertyChanged(ElementEffectivelyDisabledProperty, false);
					OnNotifyPropertyChanged(ActivityAncestorEnabledProperty, false);
					OnNotifyPropertyChanged(ActivityEffectivelyDisabledProperty, false);
				}
			}
		}

		public bool ElementAncestorEnabled {
			get { return !m_bElementAncestorDisabled; }
		}

		[DisplayName("Element Disabled")]
		public bool ElementEffectivelyDisabled {
			// True if the element itself or any of its ancestors is disabled.
			get { return (m_bElementDirectlyDisabled || m_bElementAncestorDisabled); }
			set {
				// Ignored while an ancestor is disabled, because the effective state cannot
				// change.
				if (!m_bElementAncestorDisabled) {
					if (value != m_bElementDirectlyDisabled) {
						m_bElementDirectlyDisabled = value;
						UpdateParentElement();
						OnNotifyPropertyChanged(ElementEffectivelyDisabledProperty, true);
						OnNotifyPropertyChanged(ElementDirectlyDisabledProperty, false);
						// If changing effective status of this element, it changes the ancestor status of the activities.
						OnNotifyPropertyChanged(ElementAncestorEnabledProperty, false);
						OnNotifyPropertyChanged(ActivityAncestorEnabledProperty, false);
						OnNotifyPropertyChanged(ActivityEffectivelyDisabledProperty, false);
					}
				}
			}
		}

		public bool ActivityAncestorEnabled {
			// From the activity's side, the ancestors are its element and the element's ancestors.
			get { return ((!m_bElementDirectlyDisabled) && (!m_bElementAncestorDisabled)); }
		}

		[DisplayName("Activity Disabled")]
		public bool ActivityEffectivelyDisabled {
			// For example, with the element and its ancestors enabled this equals the activity's
			// own flag, and with the element disabled it is true whatever that flag holds.
			get { return (m_bActivityDirectlyDisabled || m_bElementDirectlyDisabled || m_bElementAncestorDisabled); }
			set {
				// An activity's own flag can change only while its element and ancestors are
				// enabled.
				if ((!m_bElementDirectlyDisabled) && (!m_bElementAncestorDisabled)) {
					if (value != m_bActivityDirectlyDisabled) {
						m_bActivityDirectlyDisabled = value;
						OnNotifyPropertyChanged(ActivityEffectivelyDisabledProperty, true);
						OnNotifyPropertyChanged("ActivityEffectivelyDisabledModifiedFromBase", true);
						OnNotifyPropertyChanged("ActivityEffectivelyDisabledTooltip", true);
					}
				}
			}
		}

		/// <summary>
		/// Null until SensitivityManagerBaseLoadCompleted takes the snapshot, and while it is null
		/// no change is reported.
		/// </summary>
		public bool? ActivityEffectivelyDisabledBaseVal { get; set; }
		public bool ActivityEffectivelyDisabledModifiedFromBase
		{
			get {
				if (ScheduledGridCtrl.SensitivityManagerMode && ActivityEffectivelyDisabledBaseVal.HasValue &&
					(ActivityEffectivelyDisabledBaseVal != ActivityEffectivelyDisabled)) {
					return true;
				} else {
					return false;
				}
			}
		}
		public string ActivityEffectivelyDisabledTooltip
		{
			get {
				if (ScheduledGridCtrl.SensitivityManagerMode && ActivityEffectivelyDisabledModifiedFromBase) {
					// The base value is set here, because ModifiedFromBase is true only when it
					// has a value.
					return string.Format(kstrBaseCaseValue, ((bool)ActivityEffectivelyDisabledBaseVal) ? "disabled" : "active");
				} else {
					return null;
				}
			}
		}
		#endregion

		public const string DescriptionProperty = "Description";
		[DisplayName("Description")]
		public override string Description 
		{ 
			// For example, with a matched code described as "Pump check" and the flag set, this
			// returns "Pump check" whatever m_strDescription holds. With no matched code it
			// returns "".
			get { 
				if(m_bUseActivityRefCodeDescription) {
					return ActivityRefCodeDescription;
				} else {
					return m_strDescription;
				}
			} 
			set { 
				if(null == value) value = "";
				// The comparison is with the displayed value, so entering the text already shown
				// changes nothing.
				if(value != Description) {
					m_strDescription = value;
					// Typing text equal to the reference code's description switches back to using
					// the code description. Any other text detaches it.
					m_bUseActivityRefCodeDescription = (0 == string.Compare(m_strDescription, ActivityRefCodeDescription));
					OnNotifyPropertyChanged(DescriptionProperty, true);
				}
			}
		}
		const int kDefaultDescriptionLength = 39;
		const int kExtendedDescriptionLength = 64;
		public int DescriptionMaxLength
		{
			get {
				return (ScheduledGridCtrl.AppFamilyIDCodes.eTrail != ScheduledGridCtrl.AppFamilyCode) ? kDefaultDescriptionLength : kExtendedDescriptionLength;
			}
		}

		public const string UseActivityRefCodeDescriptionProperty = "UseActivityRefCodeDescription";
		[DisplayName("Use Activity Ref Code Description")]
		public bool UseActivityRefCodeDescription {
			get { return m_bUseActivityRefCodeDescription; }
			set {
				if(value != UseActivityRefCodeDescription) {
					m_bUseActivityRefCodeDescription = value;
					OnNotifyPropertyChanged(UseActivityRefCodeDescriptionProperty, true);
				}
			}
		}

		public string ActivityRefCodeBaseVal { get; set; }
		public bool ActivityRefCodeModifiedFromBase
		{
			get {
				// A null base means no snapshot was taken, so nothing counts as modified. The
				// comparison is ordinal.
				return ScheduledGridCtrl.SensitivityManagerMode && (ActivityRefCodeBaseVal != null) 
					&& (0 != string.Compare(ActivityRefCode, ActivityRefCodeBaseVal, StringComparison.Ordinal));
			}
		}
		public string ActivityRefCodeTooltip
		{
			get {
				// When the code matches its base case, the tooltip shows the code's description
				// instead.
				return (ScheduledGridCtrl.SensitivityManagerMode && ActivityRefCodeModifiedFromBase) 
					? string.Format(kstrBaseCaseValue, ActivityRefCodeBaseVal)
						: ActivityRefCodeDescription;
			}
		}
		public const string ActivityRefCodeDescriptionProperty = "ActivityRefCodeDescription";
		public string ActivityRefCodeDescription {
			get {
				if(null == m_scheduledActivityCode) return "";
				return m_scheduledActivityCode.Description;
			}
		}
		public const string ActivityRefCodeProperty = "ActivityRefCode";
		[DisplayName("Activity Ref Code")]
		public string ActivityRefCode {
			get { return m_strActivityRefCode; }
			set { 
				if(null == value) value = "";
				// The previous code is recorded before the equality check, so a declined create
				// request can restore it.
				m_strOldActivityRefCode = m_strActivityRefCode;
                if (value != ActivityRefCode) {
                    m_strActivityRefCode = value;
                    // Matching may open a create request and reassign this property, re-entering
                    // this setter before the notifications below run.
                    MatchScheduledActivityCodeToObject();
                    OnNotifyPropertyChanged(ActivityRefCodeProperty, true);
                    OnNotifyPropertyChanged(ActivityRefCodeDescriptionProperty, false);
                    // NOTE: If UseActivityRefCodeDescription == true ... then Description is effectively changed too.
                    OnNotifyPropertyChanged(DescriptionProperty, false);
                    OnNotifyPropertyChanged("ActivityRefCodeModifiedFromBase", false);
                    OnNotifyPropertyChanged("ActivityRefCodeTooltip", false);
                }
            }
        }

        public double? CapLossBaseVal { get; set; }
        public bool CapLossModifiedFromBase
        {
            get {
                // When no base value is recorded, the value is compared with itself, so it never
                // reports a change. The comparison uses 4 decimal places.
                return ScheduledGridCtrl.SensitivityManagerMode && !ExtensionMethods.DoubleExtensionMethods.EquivalentTo(CapLoss, CapLossBaseVal ?? CapLoss, 4);
            }
        }
        public string CapLossTooltip
        {
            get {
                // For example, a base of 12.5 shows "Base case value is 12.5%". The base value has
                // a value here, because a null base is compared with CapLoss itself.
                return (ScheduledGridCtrl.SensitivityManagerMode && CapLossModifiedFromBase)
                    ? string.Format(kstrBaseCaseValue, ((double)CapLossBaseVal).ToString("0.####")) + "%" : null;
            }
        }
        public const string CapLossProperty = "CapLoss";
        [DisplayName("Cap Loss")]
		public double CapLoss {
			get { return m_fCapLoss; }
			set {
				// The comparison is exact, so any difference, however small, is stored and
				// notified.
				if (value != CapLoss) {
					m_fCapLoss = value;
					OnNotifyPropertyChanged(CapLossProperty, true);
					OnNotifyPropertyChanged("CapLossModifiedFromBase", false);
					OnNotifyPropertyChanged("CapLossTooltip", false);
				}
			}
		}

        public string SourceBaseVal { get; set; }
        public bool SourceModifiedFromBase
        {
            get {
                return ScheduledGridCtrl.SensitivityManagerMode && (SourceBaseVal != null) 
					&& (0 != string.Compare(Source, SourceBaseVal, StringComparison.Ordinal));
            }
        }
        public string SourceTooltip
        {
            get {
                return (ScheduledGridCtrl.SensitivityManagerMode && SourceModifiedFromBase) 
					? string.Format(kstrBaseCaseValue, SourceBaseVal) : null;
            }
        }
        public const string SourceProperty = "Source";
        [DisplayName("Source")]
		public string Source {
			get { return m_strSource; }
			set {
				if(null == value) value = "";
				if(value != Source) {
					m_strSource = value;
					OnNotifyPropertyChanged(SourceProperty, true);
					OnNotifyPropertyChanged("SourceModifiedFromBase", false);
					OnNotifyPropertyChanged("SourceTooltip", false);
				}
			}
		}

		/// <summary>
		/// Not nullable: it holds 0 until SensitivityManagerBaseLoadCompleted sets it, and
		/// FrequencyModifiedFromBase compares against whatever it holds.
		/// </summary>
		public double FrequencyBaseVal { get; set; }
		public bool FrequencyModifiedFromBase
		{
			get {
				return ScheduledGridCtrl.SensitivityManagerMode && !ExtensionMethods.DoubleExtensionMethods.EquivalentTo(Frequency, FrequencyBaseVal, 4);
			}
		}
		public string FrequencyTooltip
		{
			get {
				return (ScheduledGridCtrl.SensitivityManagerMode && FrequencyModifiedFromBase) 
					? string.Format(kstrBaseCaseValue, FrequencyBaseVal.ToString("0.####")) : null;
			}
		}
		public const string FrequencyProperty = "Frequency";
		[DisplayName("Frequency")]
		public double Frequency {
			get { return m_fFrequency; }
			set {
				if (value != Frequency) {
					m_fFrequency = value;
					OnNotifyPropertyChanged(FrequencyProperty, true);
					// The units cell is refreshed too, and the units setter likewise refreshes the
					// frequency cell.
					OnNotifyPropertyChanged(FrequencyUnitsProperty, false);
					OnNotifyPropertyChanged("FrequencyModifiedFromBase", false);
					OnNotifyPropertyChanged("FrequencyTooltip", false);

					// The start date prompt is shown only for interactive edits. It is skipped
					// during XML loads and sensitivity-manager loads or updates.
					if (!LoadingFromXML && !LoadingSMUpdates && !m_ownerCollection.LoadingDataForSMBase) {
						SynchronizeStartTimeWithFrequency();
					}
				}
			}
		}

        public string FrequencyUnitsBaseVal { get; set; }
        public bool FrequencyUnitsModifiedFromBase
        {
            get {
                return ScheduledGridCtrl.SensitivityManagerMode && (FrequencyUnitsBaseVal != null) 
					&& (0 != string.Compare(FrequencyUnitsString, FrequencyUnitsBaseVal, StringComparison.Ordinal));
            }
        }
        public string FrequencyUnitsTooltip
        {
            get {
                return (ScheduledGridCtrl.SensitivityManagerMode && FrequencyUnitsModifiedFromBase) 
					? string.Format(kstrBaseCaseValue, FrequencyUnitsBaseVal) : null;
            }
        }
        public const string FrequencyUnitsProperty = "FrequencyUnitsString";
        [DisplayName("Frequency Units")]
		public string FrequencyUnitsString {
			get { return m_strFrequencyUnits; }
			set {
				if (null == value) {
					value = "";
				}
				if (value != FrequencyUnitsString) {
					m_strFrequencyUnits = value;
					// Parses the new text into m_freqUnits, ignoring case; unrecognized text sets
					// eUnknown.
					MatchFrequencyUnitsToEnum();
					OnNotifyPropertyChanged("FrequencyUnitsModifiedFromBase", false);
					OnNotifyPropertyChanged("FrequencyUnitsTooltip", false);
					// Automatically update grid row because this column is suppressed
					OnNotifyPropertyChanged(FrequencyProperty, true);
					OnNotifyPropertyChanged(FrequencyUnitsProperty, false);

					if (!LoadingFromXML && !LoadingSMUpdates && !m_ownerCollection.LoadingDataForSMBase) {
						SynchronizeStartTimeWithFrequency();
					}
				}
			}
		}

		[Browsable(false)]
		public FrequencyUnitsType FrequencyUnits {
			get { return m_freqUnits; }
			set {
				// Only the enum is set, and neither the units text nor any binding is updated.
				// LoadFromXML therefore sets FrequencyUnitsString right after it.
				m_freqUnits = value;
			}
		}

		public DateTime StartDateBaseVal { get; set; }
		public bool StartDateModifiedFromBase
		{
			get {
				// Compares the full DateTime, including hour and minute. StartDateBaseVal is
				// DateTime.MinValue until the snapshot.
				return ScheduledGridCtrl.SensitivityManagerMode && (StartDate != StartDateBaseVal);
			}
		}
		public string StartDateTooltip
		{
			get {
				return (ScheduledGridCtrl.SensitivityManagerMode && StartDateModifiedFromBase) 
					? string.Format(kstrBaseCaseValue, StartDateBaseVal.ToString("yyyy/MM/dd HH:00")) : null;
			}
		}

		public const string StartDateProperty = "StartDate";
		[DisplayName("Start Date")]
		public DateTime StartDate {
			get { return m_dtStartDate; }
			set {
				if (value != StartDate) {
					m_dtStartDate = value;
					OnNotifyPropertyChanged(StartDateProperty, true);
					// The end date cell is refreshed too, because each date's check compares
					// against the other.
					OnNotifyPropertyChanged(EndDateProperty, false);
					OnNotifyPropertyChanged(IsAlignedOrStaggeredProperty, false);
					OnNotifyPropertyChanged("StartDateModifiedFromBase", false);
					OnNotifyPropertyChanged("StartDateTooltip", false);
				}
			}
		}

		[Browsable(false)]
		public bool UseEndDate
		{
			get { return m_bUseEndDate; }
			// Stored without notification. SaveToXML decides from whether EndDate has a value, not
			// from this flag.
			set { m_bUseEndDate = value; }
		}

		public DateTime? EndDateBaseVal { get; set; }
		public bool EndDateModifiedFromBase
		{
			get {
				if(ScheduledGridCtrl.SensitivityManagerMode) {
					DateTime? endDate = EndDate;
					DateTime? baseEndDate = EndDateBaseVal;
					// A difference in whether the end date is set counts as modified, even when
					// one side is null.
					if (endDate.HasValue != baseEndDate.HasValue) {
						// For example, a base with no end date and a current end date that is set
						// gives true, and the tooltip then says the base case has none.
						return true;
					} else if (!endDate.HasValue) {
						return false;
					} else {
						return ((DateTime)endDate != (DateTime)baseEndDate);
					}
				} else {
					return false;
				}
			}
		}
		public string EndDateTooltip
		{
			get {
				return (ScheduledGridCtrl.SensitivityManagerMode && EndDateModifiedFromBase) 
					? (EndDateBaseVal.HasValue) 
						? string.Format(kstrBaseCaseValue, ((DateTime)EndDateBaseVal).ToString("yyyy/MM/dd HH:00")) 
						: "Base case has no end date defined" : null;
			}
		}
		public const string EndDateProperty = "EndDate";
		[DisplayName("End Date")]
		public DateTime? EndDate {
			get { return m_dtEndDate; }
			set {
				DateTime? currentEndDate = EndDate;
				// Compares by ticks, and null against a value counts as a change, so clearing an
				// already empty date does nothing.
				if ((value.HasValue != currentEndDate.HasValue)
					|| (value.HasValue && (((DateTime)value).Ticks != ((DateTime)currentEndDate).Ticks))) {
					m_dtEndDate = value;
					OnNotifyPropertyChanged(EndDateProperty, true);
					OnNotifyPropertyChanged(StartDateProperty, false);
					OnNotifyPropertyChanged("EndDateModifiedFromBase", false);
					OnNotifyPropertyChanged("EndDateTooltip", false);
				}
			}
		}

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

		/// <summary>
		/// A repair type or parameter change alters the labels, brushes, visibility and base-case
		/// flags of all three parameter cells, so every related binding is refreshed at once.
		/// </summary>
		public void OnPropertyChangedAllRepairDistProps()
		{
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
			OnNotifyPropertyChanged("RepairParam1CDFStringModifiedFromBase", false);
			OnNotifyPropertyChanged("RepairParam1CDFStringTooltip", false);
			OnNotifyPropertyChanged("RepairTypeModifiedFromBase", false);
			OnNotifyPropertyChanged("RepairTypeTooltip", false);
			OnNotifyPropertyChanged("RepairParam1ModifiedFromBase", false);
			OnNotifyPropertyChanged("RepairParam1Tooltip", false);
			OnNotifyPropertyChanged("RepairParam2ModifiedFromBase", false);
			OnNotifyPropertyChanged("RepairParam2Tooltip", false);
			OnNotifyPropertyChanged("RepairParam3ModifiedFromBase", false);
			OnNotifyPropertyChanged("RepairParam3Tooltip", false);
		}

		public bool HasSeasonalRepair
		{
			get { return (RepairType.eRepSeasonal == m_repairType); }
		}
        public string RepairTypeBaseVal { get; set; }
        public bool RepairTypeModifiedFromBase
        {
            get {
                // A null base means no snapshot was taken. The texts are compared ordinally.
                return ScheduledGridCtrl.SensitivityManagerMode && (RepairTypeBaseVal != null) 
					&& (0 != string.Compare(RepairTypeProp, RepairTypeBaseVal, StringComparison.Ordinal));
            }
        }
        public string RepairTypeTooltip
        {
            get {
                return (ScheduledGridCtrl.SensitivityManagerMode && RepairTypeModifiedFromBase) 
					? string.Format(kstrBaseCaseValue, RepairTypeBaseVal) : null;
            }
        }
        [DisplayName("Repair Type")]
		public string RepairTypeProp {
			get { return m_strRepairType; }
			set {
				if (null == value) value = "";
				if (value != RepairTypeProp) {
					m_strRepairType = value;
					// The enum comes from the owner's text lookup, and the parameter count follows
					// the new type.
					MatchRepairTypeName();
					m_nNumRepairParams = GetNumRepairParamsRequired(m_repairType);
					OnPropertyChangedAllRepairDistProps();
					// The owner's column headers and CDF field display are updated after the row's
					// own bindings.
					m_ownerCollection.UpdateRepairDistColumnHeaders();
					m_ownerCollection.UpdateDisplayRepairCDFFieldDisplay();
					// Seasonal repair has no editable parameters, so the properties panel opens
					// instead.
					if (RepairType.eRepSeasonal == m_repairType) {
						m_ownerCollection.ShowProperties(this, "Repair");
					}
				}
			}
		}

		[ Browsable(false)]
		public int RepairTypeInt {
			get { return (int)m_repairType; }
			set {
				// The enum is always stored. The text and count are updated only during
				// sensitivity-manager updates, so other callers set them themselves, as
				// LoadFromXML does.
				m_repairType = (RepairType)value;
				if (LoadingSMUpdates) {
					m_strRepairType = GetRepairTypeText(m_repairType);
					m_nNumRepairParams = GetNumRepairParamsRequired(m_repairType);
				}
			}
		}

		[ Browsable(false)]
		public string RepairParam1Type {
			get { return GetRepairParam1Type(m_ownerCollection, m_repairType); }
		}
		[ Browsable(false)]
		public VisualBrush RepairParam1TypeBrush  {
			get {
				// The placeholder label brush appears when the parameter is unused or still 0. A
				// value entered by the user hides it.
				return ((m_nNumRepairParams < 1) || (m_fRepairParam1 == 0)) ? m_ownerCollection.GetRepairParamTypeBrush(RepairParam1Type) : null;
			}
		}
		[ Browsable(false)]
		public Brush RepairParam1TypeForegroundBrush  {
			get {
				// An unused parameter cell gets a transparent foreground, so its value is not
				// visible.
				return (m_nNumRepairParams < 1) 
					? Brushes.Transparent
						: Brushes.Black;
			}
		}
		[ Browsable(false)]
		public bool NoRepairParam1Required {
			get {
				return (m_nNumRepairParams < 1);
			}
		}
		[ Browsable(false)]
		public string RepairParam2Type {
			get { return GetRepairParam2Type(m_ownerCollection, m_repairType); }
		}
		[ Browsable(false)]
		public VisualBrush RepairParam2TypeBrush  {
			get {
				return ((m_nNumRepairParams < 2) || (m_fRepairParam2 == 0)) ? m_ownerCollection.GetRepairParamTypeBrush(RepairParam2Type) : null;
			}
		}
		[ Browsable(false)]
		public Brush RepairParam2TypeForegroundBrush  {
			get {
				return (m_nNumRepairParams < 2) 
					? Brushes.Transparent
						: Brushes.Black;
			}
		}
		public double RepairParam2Opacity  {
			get {
				// Follows the same rule as the foreground brush: 0 when fewer than 2 parameters
				// are used, otherwise 1.
				return (m_nNumRepairParams < 2) 
					? 0
						: 1;
			}
		}
		[ Browsable(false)]
		public bool NoRepairParam2Required {
			get {
				return (m_nNumRepairParams < 2);
			}
		}
		[ Browsable(false)]
		public string RepairParam3Type {
			get { return GetRepairParam3Type(m_ownerCollection, m_repairType); }
		}
		[ Browsable(false)]
		public VisualBrush RepairParam3TypeBrush  {
			get {
				return ((m_nNumRepairParams < 3) || (m_fRepairParam3 == 0)) ? m_ownerCollection.GetRepairParamTypeBrush(RepairParam3Type) : null;
			}
		}
		[ Browsable(false)]
		public Brush RepairParam3TypeForegroundBrush  {
			get {
				return (m_nNumRepairParams < 3) 
					? Brushes.Transparent
						: Brushes.Black;
			}
		}
		[ Browsable(false)]
		public bool NoRepairParam3Required {
			get {
				return (m_nNumRepairParams < 3);
			}
		}
		public int RepairParam1CDFTag {
			get { return m_tagRepairCDFTable; }
			set {
				// This compares against the current RepairParam1, not the CDF tag. For a CDF type,
				// param 1 mirrors the table tag.
				if (value != (int)RepairParam1) {
					m_tagRepairCDFTable = value;
					if (RepairType.eRepDistributionTable == m_repairType) {
						m_fRepairParam1 = value;
					}
					OnPropertyChangedAllRepairDistProps();
				}
			}
		}
		[DisplayName("Repair CDF Table")]
		public string RepairParam1CDFString {
			get { return m_strRepairParam1CDF; }
			set {
				if (null == value) value = "";
				// Resolves the name to a tag through MatchRepairCDFTableToTag. For a CDF type,
				// that call may also copy the tag into parameter 1.
				if (value != RepairParam1CDFString) {
					m_strRepairParam1CDF = value;
					MatchRepairCDFTableToTag();
					if (ScheduledGridCtrl.SensitivityManagerMode) {
						// In sensitivity-manager mode the tag is also written through
						// RepairParam1, so the base-case comparison picks up the change.
						RepairParam1 = RepairParam1CDFTag;
					}
					OnPropertyChangedAllRepairDistProps();
				}
			}
		}

		public string RepairParam1CDFStringBaseVal { get; set; }
		public bool RepairParam1CDFStringModifiedFromBase
		{
			get {
				return ScheduledGridCtrl.SensitivityManagerMode && (RepairParam1CDFStringBaseVal != null) 
					&& (0 != string.Compare(RepairParam1CDFString, RepairParam1CDFStringBaseVal, StringComparison.Ordinal));
			}
		}
		public string RepairParam1CDFStringTooltip
		{
			get {
				return (ScheduledGridCtrl.SensitivityManagerMode && RepairParam1CDFStringModifiedFromBase) 
					? string.Format(kstrBaseCaseValue, RepairParam1CDFStringBaseVal) : null;
			}
		}

		[ Browsable(false)]
		public bool RepairDistTypeIsCDF {
			get {
				return (RepairType.eRepDistributionTable == m_repairType);
			}
		}

		public double? RepairParam1BaseVal { get; set; }
		public bool RepairParam1ModifiedFromBase
		{
			get {
				return ScheduledGridCtrl.SensitivityManagerMode && !ExtensionMethods.DoubleExtensionMethods.EquivalentTo(RepairParam1, RepairParam1BaseVal ?? RepairParam1, 4);
			}
		}
		public string RepairParam1Tooltip
		{
			get {
				// For example, a base of 2.5 with base type Exponential shows "Base case value is
				// 2.5 Exponential". Otherwise the tooltip is the parameter label, such as "MTTR".
				return (ScheduledGridCtrl.SensitivityManagerMode && RepairParam1ModifiedFromBase) 
						? string.Format(kstrBaseCaseValue, ((double)RepairParam1BaseVal).ToString("0.####")) + " " + RepairTypeBaseVal : RepairParam1Type;
			}
		}
		[DisplayName("Repair Param 1")]
		public double RepairParam1 {
			// Reads are rounded by LimitDistributionParamToAppDefinedPrecision, while the field
			// keeps the full value that SaveToXML writes.
			get { return LimitDistributionParamToAppDefinedPrecision(m_fRepairParam1); }
			set {
				// The comparison uses the rounded getter value, so a change smaller than the
				// display precision is ignored.
				if (value != RepairParam1) {
					m_fRepairParam1 = value;
					// During sensitivity-manager updates, the table name and tag follow a new
					// parameter 1 for a CDF type.
					if (LoadingSMUpdates) {
						MapRepairParam1ToDistributionTable();
					}
					OnPropertyChangedAllRepairDistProps();
				}
			}
		}

		public double? RepairParam2BaseVal { get; set; }
		public bool RepairParam2ModifiedFromBase
		{
			get {
				return ScheduledGridCtrl.SensitivityManagerMode && !ExtensionMethods.DoubleExtensionMethods.EquivalentTo(RepairParam2, RepairParam2BaseVal ?? RepairParam2, 4);
			}
		}
		public string RepairParam2Tooltip
		{
			get {
				return (ScheduledGridCtrl.SensitivityManagerMode && RepairParam2ModifiedFromBase) 
						? string.Format(kstrBaseCaseValue, ((double)RepairParam2BaseVal).ToString("0.####")) + " " + RepairTypeBaseVal : RepairParam2Type;
			}
		}

		[DisplayName("Repair Param 2")]
		public double RepairParam2 {
			get { return LimitDistributionParamToAppDefinedPrecision(m_fRepairParam2); }
			set {
				if (value != RepairParam2) {
					m_fRepairParam2 = value;
					OnPropertyChangedAllRepairDistProps();
				}
			}
		}

		public double? RepairParam3BaseVal { get; set; }
		public bool RepairParam3ModifiedFromBase
		{
			get {
				return ScheduledGridCtrl.SensitivityManagerMode && !ExtensionMethods.DoubleExtensionMethods.EquivalentTo(RepairParam3, RepairParam3BaseVal ?? RepairParam3, 4);
			}
		}
		public string RepairParam3Tooltip
		{
			get {
				return (ScheduledGridCtrl.SensitivityManagerMode && RepairParam3ModifiedFromBase) 
						? string.Format(kstrBaseCaseValue, ((double)RepairParam3BaseVal).ToString("0.####")) + " " + RepairTypeBaseVal : RepairParam3Type;
			}
		}

		[DisplayName("Repair Param 3")]
		public double RepairParam3 {
			get { return LimitDistributionParamToAppDefinedPrecision(m_fRepairParam3); }
			set {
				if (value != RepairParam3) {
					m_fRepairParam3 = value;
					OnPropertyChangedAllRepairDistProps();
				}
			}
		}

		public string MaintenanceProfileBaseVal { get; set; }
		public bool MaintenanceProfileModifiedFromBase
		{
			get {
				return ScheduledGridCtrl.SensitivityManagerMode && (MaintenanceProfileBaseVal != null) 
					&& (0 != string.Compare(MaintenanceProfileString, MaintenanceProfileBaseVal, StringComparison.Ordinal));
			}
		}
		public const string MaintenanceProfileProperty = "MaintenanceProfileString";
		[DisplayName("Maintenance Profile")]
		public string MaintenanceProfileString {
			get { return m_strMaintenanceProfile; }
			set {
				if (null == value) {
					value = "";
				}
				if (value != MaintenanceProfileString) {
					string strValueToApply = value;
					string strOldValue = m_strMaintenanceProfile;
					string strProfileNameToCreate = value;
					// Looks the name up among the owner's profiles, including the placeholders
					// whose Description is "None" or "Create/Edit...". Choosing the
					// "Create/Edit..." entry is the create request.
					MaintenanceProfile profileForValue = GetMaintenanceProfileObjectFromName(strValueToApply);

					// Intercept attempts to insert a specific profile
					if (MaintenanceProfile.EntryType.eCreateEntry == profileForValue?.EntryTypeProp) {
						profileForValue = null;
						// When the owner returns true it fills profileForValue with the new
						// profile, whose Description becomes the applied name.
						if (m_ownerCollection.CreateMaintenanceProfileRequest(this, ref profileForValue)) {
							strProfileNameToCreate = profileForValue.Description;
						} else {
							// The user declined to create a profile, so the old name is restored.
							// The binding has already shown the "create" entry, and setting the
							// same value raises no change. The delayed reset through "" forces the
							// grid to refresh.
							strProfileNameToCreate = strOldValue;
							// Trigger workaround:
							// Basically if the string doesn't actually CHANGE then it won't do the update.
							// No way around it except for to do an empty string INBETWEEN the two actual string updates.
							Task
							.Delay(20)
							.ContinueWith(_ => {
								// Both assignments go through this setter, so each one resolves
								// the profile and tag again and notifies.
								MaintenanceProfileString = "";
								MaintenanceProfileString = strProfileNameToCreate;
							},
							TaskScheduler.FromCurrentSynchronizationContext());
						}
					}
					// This runs in every branch, so the stored tag always matches the name
					// applied. An unknown name gives tag 0.
					SetMaintenanceProfile(strProfileNameToCreate);
				}
			}
		}
		private MaintenanceProfile GetMaintenanceProfileObjectFromName(string profileName)
		{
			// Exact, case-sensitive match on the displayed Description. The first match wins, and
			// no match returns null.
			return m_ownerCollection.MaintenanceProfiles.Find(delegate(MaintenanceProfile p) {
				return p.Description.Equals(profileName);
			});
		}
		private void SetMaintenanceProfile(string profileName)
		{
			// The name is stored even when no profile matches, and tag 0 is kept in that case.
			m_strMaintenanceProfile = profileName;

			m_maintenanceProfile = GetMaintenanceProfileObjectFromName(profileName);
			m_tagMaintenanceProfile = (null == m_maintenanceProfile) ? 0 : m_maintenanceProfile.Tag;

			OnNotifyPropertyChanged(MaintenanceProfileProperty, true);
			OnNotifyPropertyChanged("MaintenanceProfileModifiedFromBase", false);
			OnNotifyPropertyChanged("MaintenanceProfileTooltip", false);
		}
		public void MatchMaintenanceProfileToObject()
		{
			// Acts only when the linked object is the create placeholder. A declined request
			// restores the name recorded by the MaintenanceProfileProp setter.
			if (m_maintenanceProfile != null && MaintenanceProfile.EntryType.eCreateEntry == m_maintenanceProfile.EntryTypeProp) {
				// Name of menu entry for requesting new entity matches name of desired template.
				MaintenanceProfile newProfile = null;
				if (m_ownerCollection.CreateMaintenanceProfileRequest(this, ref newProfile)) {
					MaintenanceProfileString = newProfile.Description;
				} else {
					SetMaintenanceProfile(m_strOldMaintenanceProfile);
				}
			}
		}

		public string MaintenanceProfileTooltip
		{
			get {
				return (ScheduledGridCtrl.SensitivityManagerMode && MaintenanceProfileModifiedFromBase) 
					? string.Format(kstrBaseCaseValue, MaintenanceProfileBaseVal) : null;
			}
		}

		public int MaintenanceProfileTag {
			get { return m_tagMaintenanceProfile; }
			set {
				m_tagMaintenanceProfile = value;
				// Only a sensitivity-manager update resolves the tag to an object and name here.
				// Otherwise only the tag changes.
				if (LoadingSMUpdates) {
					// When staggering, found the specified profile tag matches a category, so provide that object to the view model
					MaintenanceProfileProp = m_ownerCollection.MaintenanceProfiles.FirstOrDefault((p) => {
						return (p.Tag == m_tagMaintenanceProfile);
					});
					m_strMaintenanceProfile = (null != MaintenanceProfileProp) ? MaintenanceProfileProp.Description : "";
				}
			}
		}

		[ Browsable(false)]
		public MaintenanceProfile MaintenanceProfileProp {
			get { return m_maintenanceProfile; }
			set {
				// Records the current name before switching objects, for
				// MatchMaintenanceProfileToObject to restore. The name and tag are not changed
				// here.
				if (value != MaintenanceProfileProp) {
					m_strOldMaintenanceProfile = m_strMaintenanceProfile;
					m_maintenanceProfile = value;
					OnNotifyPropertyChanged(MaintenanceProfileProperty, true);
				}
			}
		}

		[ Browsable(false)]
		public int AlignTag {
			get { return m_tagAlign; }
			set {
				// Only the tag is stored and no notification is raised, so IsAlignedOrStaggered is
				// refreshed through RefreshIsAlignedStaggeredState.
				m_tagAlign = value;
			}
		}
		public const string IsAlignedOrStaggeredProperty = "IsAlignedOrStaggered";
		public bool IsAlignedOrStaggered {
			// True when either link tag is set. Having both set is reported by the align/stagger
			// column check.
			get { return ((m_tagAlign != 0) || (m_tagStagger != 0)); }
		}
		public const string AlignedWithProperty = "AlignedWith";
		public const string AlignedExternalProperty = "AlignedExternal";
		public const string AlignedWithBrushProperty = "AlignedWithBrush";
		public const string AlignedWithForegroundBrushProperty = "AlignedWithForegroundBrush";
		[DisplayName("Aligned")]
		public string AlignedWith {
			get { return m_strAlignedWith; }
			set {
				// Null is not normalized here; it parses as no ID and clears the tag. Both link
				// cells are refreshed, because the check for both links being set shows on either
				// cell.
				if (value != AlignedWith) {
					m_strAlignedWith = value;
					MatchAlignIDToActivity();
					OnNotifyPropertyChanged(AlignedWithProperty, true);
					OnNotifyPropertyChanged(StaggeredWithProperty, false);
				}
			}
		}

		[ Browsable(false)]
		public bool AlignedExternal {
			get { return m_bAlignedExternal; }
			set {
				if (value != AlignedExternal) {
					m_bAlignedExternal = value;
					OnNotifyPropertyChanged(AlignedExternalProperty, true);
				}
			}
		}

		[ Browsable(false)]
		public Brush AlignedWithBrush  {
			get {
				return AlignedExternal ? m_ownerCollection.AlignedExternalBrush  : Brushes.Transparent;
			}
		}

		[ Browsable(false)]
		public Brush AlignedWithForegroundBrush  {
			get {
				// An external link hides the ID text with a transparent foreground, while the
				// owner's external brush shows behind it.
				return AlignedExternal ? Brushes.Transparent : Brushes.Black;
			}
		}

		[ Browsable(false)]
		public int StaggerTag {
			get { return m_tagStagger; }
			set {
				m_tagStagger = value;
			}
		}
		public const string StaggeredWithProperty = "StaggeredWith";
		public const string StaggeredExternalProperty = "StaggeredExternal";
		[DisplayName("Staggered")]
		public string StaggeredWith {
			get { return m_strStaggeredWith; }
			set {
				if (value != StaggeredWith) {
					m_strStaggeredWith = value;
					MatchStaggerIDToActivity();
					OnNotifyPropertyChanged(StaggeredWithProperty, true);
					OnNotifyPropertyChanged(AlignedWithProperty, false);
				}
			}
		}

		[ Browsable(false)]
		public bool StaggeredExternal {
			get { return m_bStaggeredExternal; }
			set {
				if (value != StaggeredExternal) {
					m_bStaggeredExternal = value;
					OnNotifyPropertyChanged(StaggeredExternalProperty, true);
				}
			}
		}

		[ Browsable(false)]
		public Brush StaggeredWithBrush  {
			get {
				return StaggeredExternal ? m_ownerCollection.StaggeredExternalBrush : Brushes.Transparent;
			}
		}

		[ Browsable(false)]
		public Brush StaggeredWithForegroundBrush  {
			get {
				return StaggeredExternal ? Brushes.Transparent : Brushes.Black;
			}
		}

		public float CalculatedDuration {
			get { return m_fCalculatedDuration; }
			set {
				// Stored without notification.
				if (value != CalculatedDuration) {
					m_fCalculatedDuration = value;
				}
			}
		}

		public List<DateTime> Occurrences {
			get { return m_listOccurrences; }
			set {
				// Replaces the list by reference, without notification.
				if (value != Occurrences) {
					m_listOccurrences = value;
				}
			}
		}

		public TriggerData Triggers
		{
			get { return m_triggerData; }
		}
		public bool HasTriggers
		{
			get { return ((null != m_triggerData) && (m_triggerData.HasTriggers)); }
		}
		public const string HasTriggersProperty = "HasTriggersText";
		[DisplayName("Trigger")]
		public string HasTriggersText
		{
			get { return HasTriggers ? "yes" : "no"; }
		}

		[ Browsable(false)]
		public bool IsNewRow {
			get { return m_bIsNewRow; }
		}

		[ Browsable(false)]
		public bool SuspendParentElementUpdates {
			get {
				// Sensitivity-manager mode always suspends updates to the parent element, whatever
				// was set.
				return ScheduledGridViewModel.SensitivityManagerMode ? true : m_bSuspendParentElementUpdates;
			}
			set {
				m_bSuspendParentElementUpdates = value;
			}
		}

		public bool LoadingSMUpdates {
			get { return _loadingSMUpdates; }
			set { _loadingSMUpdates = value; }
		}

		public bool LoadingFromXML {
			// LoadFromXML also sets and clears this flag around its own work.
			get { return _bLoadingFromXML; }
			set { _bLoadingFromXML = value; }
		}
		#endregion

		#region Factory
		public static ScheduledActivity CreateScheduledActivity(ScheduledGridViewModel ownerCollection, bool bIsNewRow)
		{
			// Trail builds use the subclass so that its extra XML columns are loaded.
			if(ScheduledGridCtrl.IsTrail){
				return new TrailScheduledActivity(ownerCollection, bIsNewRow);
			} else {
				return new ScheduledActivity(ownerCollection, bIsNewRow);
			}
		}
		#endregion
	}
}

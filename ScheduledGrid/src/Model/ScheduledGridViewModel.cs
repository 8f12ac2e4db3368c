/*
 * The scheduled activities shown by the grid and the Gantt chart, one ScheduledActivity per row,
 * with the pick lists and system settings the rows read while loading and validating. It is built
 * from the host's SetData XML:
 *
 *   <ScheduledGrid SystemStartYear=".." SystemStartMonth=".." SystemStartDay=".." SystemLife=".."
 *                  CalcDisplayRepLogNormal="0|1" EditingTrainActivities="0|1"
 *                  DistributionParamPrecision=".." RepairDataUnits="..">
 *     <Descriptions><Desc ID="key">text</Desc>...</Descriptions>      texts the row columns refer to
 *     <Profiles><Profile DocTag="..">name</Profile>...</Profiles>
 *     <CDFTables><CDFTable DocTag=".." DistributionKind="..">name</CDFTable>...</CDFTables>
 *     <ActivityRefCodes><Code Desc="..">code</Code>...</ActivityRefCodes>
 *     <Responsibilities><Responsibility ID="..">text</Responsibility>...</Responsibilities>
 *     <TrainOperators><Op DocTag=".." Desc=".."/>...</TrainOperators>
 *     <Activities><Activity ID="tag" Dur="minutes" Dates="y,m,d,h,min;...">CSV row</Activity>...</Activities>
 *     <Triggers><Activity ID="tag"><trigger tagItem=".." type=".." description=".."/>...</Activity></Triggers>
 *   </ScheduledGrid>
 *
 * A stagger/align update is <StaggerAlignUpdate> holding <Activity> rows of the same form without
 * the nine identity columns, each optionally carrying ErrorField (FieldInErrorType) and Error.
 * Requests that need the host go to the owning ScheduledGridCtrl, which raises GridRequestEvent.
 */
namespace ScheduledGrid.Model
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Xml;
    using OBBEBEX.Shared;
    using static OBBEBEX.Shared.GUI32;

    /// <summary>
    /// The model the grid binds to, holding one ScheduledActivity per row. Rows carry two keys:
    /// Tag, which the host uses to name a row in its XML, and ActivityID, which the model assigns
    /// and which align/stagger links refer to. LoadFromXML fills the pick lists and then the rows.
    /// PerformPostDataLoadInitialization must follow once every row is present, because it maps
    /// tags to activity IDs across the whole list. While SuppressGUIUpdates is set, the model
    /// raises no deletion event, opens no property pages and refreshes no repair headers.
    /// </summary>
    public class ScheduledGridViewModel : BindingList<ScheduledActivity>, INotifyPropertyChanged
    {
        #region XML Consts
        public const string DESCDATA_ACTIVITIES = "Activities";
        public const string DESCDATA_ACTIVITY = "Activity";
        public const string DESCDATA_DESCRIPTIONS = "Descriptions";
        public const string DESCDATA_DESCRIPTION = "Desc";
        public const string DESCDATA_RESPONSIBILITIES = "Responsibilities";
        public const string DESCDATA_RESPONSIBILITY = "Responsibility";
        public const string DESCDATA_TRIGGERS = "Triggers";
        public const string DESCDATA_ID = "ID";
        public const string DESCDATA_ERRORFIELD = "ErrorField";
        public const string DESCDATA_ERROR = "Error";
        #endregion

        #region Nested Types
        /// <summary>
        /// Carries a row removed from the grid to ScheduledActivityDeleted subscribers.
        /// </summary>
        public class ScheduledActivityDeletedEventArgs : EventArgs
        {
            public ScheduledActivityDeletedEventArgs(ScheduledActivity deletedScheduledActivity)
            {
                DeletedScheduledActivity = deletedScheduledActivity;
            }

            public ScheduledActivity DeletedScheduledActivity { get; }
        }

        /// <summary>
        /// Raised only from RemoveItem, and only when SuppressGUIUpdates is clear. By then the row
        /// is already out of the list.
        /// </summary>
        public delegate void ScheduledActivityDeletedEventHandler(object sender, ScheduledActivityDeletedEventArgs e);
        #endregion

        #region Member Variables
        /// <summary>
        /// Activity type texts and the hierarchy types they stand for.
        /// </summary>
        protected static readonly Dictionary<string, HierTypeConstants> s_dictActivityTypes = new Dictionary<string, HierTypeConstants>
        {
            { "Level 1: Intrusive / High Priority", HierTypeConstants.kHIERTYPE_SFMOD },
            { "Level 2: Non-Intrusive / Low Priority", HierTypeConstants.kHIERTYPE_SFACT },
        };

        /// <summary>
        /// Static, so every model instance shares it. Each LoadFromXML overwrites it from the
        /// DistributionParamPrecision attribute, so one model's load changes what all others
        /// report.
        /// </summary>
        protected static int s_nDistributionParamPrecision = 6;
        /// <summary>
        /// Shared across instances in the same way as the precision, and overwritten by each load
        /// that carries RepairDataUnits.
        /// </summary>
        protected static string s_strRepairDataUnits = "Hours";

        /// <summary>
        /// The owning control, set once in the constructor. Every host request and every saved
        /// layout passes through it.
        /// </summary>
        protected ScheduledGridCtrl m_ownerCtrl;
        /// <summary>
        /// The selected row, or null. It changes through ActiveRecord so that bindings see each
        /// change.
        /// </summary>
        protected ScheduledActivity m_activeRecord;
        protected bool m_bSuppressGUIUpdates;
        protected bool m_bLoadingDataForSMBase;
        /// <summary>
        /// The constructor writes this field directly, not through the property, so loading the
        /// saved layout sends nothing back to the host.
        /// </summary>
        protected string m_strUserCustomizationsXML = "";

        /// <summary>
        /// Until LoadFromXML reads SystemStartYear, this holds the year in which the model was
        /// constructed, and month and day start at 1.
        /// </summary>
        protected int m_nSystemStartYear = DateTime.Now.Year;
        protected int m_nSystemStartMonth = 1;
        protected int m_nSystemStartDay = 1;
        protected int m_nSystemLife = 1;
        /// <summary>
        /// Read from 0/1 attributes; only the value 1 makes either flag true.
        /// </summary>
        protected bool m_bCalcDisplayRepLogNormal;
        protected bool m_bEditingTrainActivities;

        /// <summary>
        /// Keyed by the Desc ID attribute. A later Desc with the same ID replaces an earlier one.
        /// LookupDescription reads it.
        /// </summary>
        protected Dictionary<string, string> m_dictDescriptions = new Dictionary<string, string>();
        /// <summary>
        /// Cache for GetLabelBrush, holding one brush per label text. Each brush is built on first
        /// request and kept for the life of the model.
        /// </summary>
        protected Dictionary<string, VisualBrush> m_dictLabelBrushes = new Dictionary<string, VisualBrush>();
        /// <summary>
        /// Pick lists the grid's combo cells bind to. The constructor seeds the None and Create
        /// entries, and the host requests below add to them.
        /// </summary>
        protected List<MaintenanceProfile> m_listMaintenanceProfiles = new List<MaintenanceProfile>();
        protected List<DistributionTable> m_listDistributionTables = new List<DistributionTable>();
        protected List<ActivityReferenceCode> m_listActivityReferenceCodes = new List<ActivityReferenceCode>();
        protected List<Responsibility> m_listResponsibilities = new List<Responsibility>();
        protected List<TrainOperator> m_listTrainOperators = new List<TrainOperator>();

        /// <summary>
        /// Exactly three entries, indexes 0 to 2, overwritten in place by
        /// UpdateRepairDistColumnHeaders. These starting texts show until the first update.
        /// </summary>
        protected string[] m_strRepairParamHeaders = { "Repair Param 1", "Repair Param 2", "Repair Param 3" };
        /// <summary>
        /// Stays Collapsed until UpdateDisplayRepairCDFFieldDisplay finds a row with a CDF repair
        /// distribution.
        /// </summary>
        protected Visibility m_visRepairCDFField = Visibility.Collapsed;
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        public event ScheduledActivityDeletedEventHandler ScheduledActivityDeleted;
        #endregion

        #region Construction
        /// <summary>
        /// Leaves the row list empty. The Allow flags let the bound grid add, edit and remove rows,
        /// and RaiseListChangedEvents keeps ListChanged flowing to it.
        /// </summary>
        public ScheduledGridViewModel(ScheduledGridCtrl ownerCtrl)
        {
            m_ownerCtrl = ownerCtrl;
            RaiseListChangedEvents = true;
            AllowNew = true;
            AllowEdit = true;
            AllowRemove = true;

            // The pick lists always offer their None and Create entries, sorted to the front.
            m_listMaintenanceProfiles.Add(new MaintenanceProfile { EntryTypeProp = MaintenanceProfile.EntryType.eNoneEntry });
            m_listMaintenanceProfiles.Add(new MaintenanceProfile { EntryTypeProp = MaintenanceProfile.EntryType.eCreateEntry });
            m_listDistributionTables.Add(new DistributionTable { EntryTypeProp = DistributionTable.EntryType.eNoneEntry });
            m_listActivityReferenceCodes.Add(new ActivityReferenceCode { EntryTypeProp = ActivityReferenceCode.EntryType.eNoneEntry });
            m_listActivityReferenceCodes.Add(new ActivityReferenceCode { EntryTypeProp = ActivityReferenceCode.EntryType.eCreateEntry });
        }

        /// <summary>
        /// A null customization string is kept as "". This constructor does not call
        /// PerformPostDataLoadInitialization, so the caller must call it afterwards for
        /// align/stagger links and repair headers to be set up.
        /// </summary>
        public ScheduledGridViewModel(ScheduledGridCtrl ownerCtrl, string strXML, string strUserCustomizationsXML)
            : this(ownerCtrl)
        {
            // Assigned to the field rather than the property, so constructing the model sends no
            // save request to the host.
            m_strUserCustomizationsXML = strUserCustomizationsXML ?? "";
            LoadFromXML(strXML);
        }
        #endregion

        #region Statics
        public static bool SensitivityManagerMode
        {
            // Reads through to the control's static setting, so every model sees the same value.
            get { return ScheduledGridCtrl.SensitivityManagerMode; }
        }

        public static int DistributionParamPrecision
        {
            get { return s_nDistributionParamPrecision; }
        }

        public static string RepairDataUnits
        {
            get { return s_strRepairDataUnits; }
        }

        /// <summary>
        /// Returns the two activity type texts in the dictionary's enumeration order, for the
        /// activity type pick list.
        /// </summary>
        public static IEnumerable<string> ActivityTypes
        {
            get { return s_dictActivityTypes.Keys; }
        }

        /// <summary>
        /// An unknown activity type text gives kHIERTYPE_INVALID.
        /// </summary>
        public static HierTypeConstants GetHierTypeFromActivityType(string strActivityType)
        {
            HierTypeConstants hierType;
            // Null text is looked up as "" and so gives kHIERTYPE_INVALID instead of throwing.
            // Example: "Level 2: Non-Intrusive / Low Priority" gives kHIERTYPE_SFACT.
            return s_dictActivityTypes.TryGetValue(strActivityType ?? "", out hierType) ? hierType : HierTypeConstants.kHIERTYPE_INVALID;
        }

        /// <summary>
        /// A hierarchy type that is no activity type gives "".
        /// </summary>
        public static string GetActivityTypeFromHierType(HierTypeConstants hierType)
        {
            // When no entry has the value, FirstOrDefault returns the default pair, whose Key is
            // null and becomes "". Example: kHIERTYPE_SFMOD gives the "Level 1: Intrusive / High
            // Priority" text.
            return s_dictActivityTypes.FirstOrDefault(kv => kv.Value == hierType).Key ?? "";
        }
        #endregion

        #region Properties
        public ScheduledActivity ActiveRecord
        {
            get { return m_activeRecord; }
            set
            {
                // Assigning the same row again raises nothing, so bindings refresh only on a real
                // change. Null is allowed and clears the selection.
                if (value != m_activeRecord)
                {
                    m_activeRecord = value;
                    OnPropertyChanged("ActiveRecord");
                }
            }
        }

        /// <summary>
        /// Set while the model itself changes rows (loading, stagger/align updates), so the
        /// control does not report those changes back to the host.
        /// </summary>
        public bool SuppressGUIUpdates
        {
            get { return m_bSuppressGUIUpdates; }
            set { m_bSuppressGUIUpdates = value; }
        }

        /// <summary>
        /// Set for a Sensitivity Manager base load; PerformPostDataLoadInitialization then records
        /// every row's values as the base case and clears it.
        /// </summary>
        public bool LoadingDataForSMBase
        {
            get { return m_bLoadingDataForSMBase; }
            set { m_bLoadingDataForSMBase = value; }
        }

        /// <summary>
        /// The grid layout saved for the user. Setting it hands the new layout to the host.
        /// </summary>
        public string UserCustomizationsXML
        {
            get { return m_strUserCustomizationsXML; }
            set
            {
                m_strUserCustomizationsXML = value ?? "";
                // Every assignment is sent to the host, even one that leaves the value unchanged.
                m_ownerCtrl.SaveUserCustomizationRequest(m_strUserCustomizationsXML);
            }
        }

        public int SystemStartYear { get { return m_nSystemStartYear; } }
        public int SystemStartMonth { get { return m_nSystemStartMonth; } }
        public int SystemStartDay { get { return m_nSystemStartDay; } }
        public int SystemLife { get { return m_nSystemLife; } }
        public bool CalcDisplayRepLogNormal { get { return m_bCalcDisplayRepLogNormal; } }
        public bool EditingTrainActivities { get { return m_bEditingTrainActivities; } }

        public List<MaintenanceProfile> MaintenanceProfiles { get { return m_listMaintenanceProfiles; } }
        public List<DistributionTable> DistributionTables { get { return m_listDistributionTables; } }
        public List<ActivityReferenceCode> ActivityReferenceCodes { get { return m_listActivityReferenceCodes; } }
        public List<Responsibility> Responsibilities { get { return m_listResponsibilities; } }
        public List<TrainOperator> TrainOperators { get { return m_listTrainOperators; } }

        /// <summary>
        /// The user is asked whether to move the start time after a frequency edit unless the
        /// HKCU value ShowSchedActivityStartTimePrompt is 0.
        /// </summary>
        public bool ShowSchedActivityStartTimePrompt
        {
            get
            {
                RegistryAccess registry = ScheduledGridCtrl.LocalUserRegistry;
                // The prompt stays on when there is no registry access or the read gives 1. Any
                // other number, including 0, turns it off. The (int) cast expects the value to
                // come back as an integer.
                return (null == registry) || (1 == (int)registry.GetValue("ShowSchedActivityStartTimePrompt", 1));
            }
        }

        /// <summary>
        /// The brush comes from the shared label cache, so every request for the same label returns
        /// the same brush object.
        /// </summary>
        public Brush AlignedExternalBrush { get { return GetLabelBrush("External"); } }
        public Brush StaggeredExternalBrush { get { return GetLabelBrush("External"); } }
        public Brush StoppageBrush { get { return GetLabelBrush("Stoppage"); } }

        /// <summary>
        /// Column titles of the three repair parameters: the parameter names when every row has
        /// the same repair type, otherwise "Repair Param n".
        /// </summary>
        public string RepairParam1Header { get { return m_strRepairParamHeaders[0]; } }
        public string RepairParam2Header { get { return m_strRepairParamHeaders[1]; } }
        public string RepairParam3Header { get { return m_strRepairParamHeaders[2]; } }

        /// <summary>
        /// The CDF table column is shown only while some row uses a CDF table repair distribution.
        /// </summary>
        public Visibility RepairCDFFieldVisibility { get { return m_visRepairCDFField; } }

        public bool CanShowActiveRecordActivityProperties
        {
            // True only while a row is selected; ShowActiveRecordActivityProperties does nothing
            // otherwise.
            get { return null != m_activeRecord; }
        }
        #endregion

        #region Loading
        /// <summary>
        /// The steps run in order: system settings, then lookups, then rows, then triggers. Rows
        /// read the pick lists, and triggers attach to rows found by tag. Entries are appended to
        /// what the lists already hold, not put in their place. An exception stops the load at that
        /// point, keeps everything added before it, traces it and shows the message.
        /// </summary>
        public void LoadFromXML(string strXML)
        {
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                // Set before parsing so the rows added below cause none of the model's own GUI
                // side effects. The finally clears it even when the parse fails.
                m_bSuppressGUIUpdates = true;
                // With no resolver, the parser fetches no external DTDs or entities that the
                // string may reference.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strXML);
                XmlNode root = xmlDoc.DocumentElement;

                XMLUtils.GetAttributeValue(root, "SystemStartYear", ref m_nSystemStartYear, DateTime.Now.Year);
                XMLUtils.GetAttributeValue(root, "SystemStartMonth", ref m_nSystemStartMonth, 1);
                XMLUtils.GetAttributeValue(root, "SystemStartDay", ref m_nSystemStartDay, 1);
                XMLUtils.GetAttributeValue(root, "SystemLife", ref m_nSystemLife, 1);
                // Both flag reads share nValue, and each read passes 0 as its own default.
                int nValue = 0;
                XMLUtils.GetAttributeValue(root, "CalcDisplayRepLogNormal", ref nValue, 0);
                m_bCalcDisplayRepLogNormal = (1 == nValue);
                XMLUtils.GetAttributeValue(root, "EditingTrainActivities", ref nValue, 0);
                m_bEditingTrainActivities = (1 == nValue);
                // The current static value is passed as the default, so a missing attribute keeps
                // the precision and units from the previous load.
                XMLUtils.GetAttributeValue(root, "DistributionParamPrecision", ref s_nDistributionParamPrecision, s_nDistributionParamPrecision);
                XMLUtils.GetAttributeValue(root, "RepairDataUnits", ref s_strRepairDataUnits, s_strRepairDataUnits);

                foreach (XmlNode node in root.SelectNodes(DESCDATA_DESCRIPTIONS + "/" + DESCDATA_DESCRIPTION))
                {
                    string strKey = "";
                    XMLUtils.GetAttributeValue(node, DESCDATA_ID, ref strKey, "");
                    m_dictDescriptions[strKey] = node.InnerText;
                }
                foreach (XmlNode node in root.SelectNodes(MaintenanceProfile.DESCDATA_MAINTENANCEPROFILES + "/" + MaintenanceProfile.DESCDATA_MAINTENANCEPROFILE))
                {
                    MaintenanceProfile profile = new MaintenanceProfile();
                    profile.LoadFromXML(node);
                    m_listMaintenanceProfiles.Add(profile);
                }
                // Sorting after the loop places the loaded entries among the constructor's None
                // and Create entries by the types' own ordering. The same holds for the other
                // sorted lists.
                m_listMaintenanceProfiles.Sort();
                foreach (XmlNode node in root.SelectNodes(DistributionTable.DESCDATA_DISTRIBUTIONTABLES + "/" + DistributionTable.DESCDATA_DISTRIBUTIONTABLE))
                {
                    DistributionTable table = new DistributionTable();
                    table.LoadFromXML(node);
                    m_listDistributionTables.Add(table);
                }
                m_listDistributionTables.Sort();
                foreach (XmlNode node in root.SelectNodes(ActivityReferenceCode.DESCDATA_ACTIVITYREFERENCECODES + "/" + ActivityReferenceCode.DESCDATA_ACTIVITYREFERENCECODE))
                {
                    ActivityReferenceCode code = new ActivityReferenceCode();
                    code.LoadFromXML(node);
                    m_listActivityReferenceCodes.Add(code);
                }
                m_listActivityReferenceCodes.Sort();
                // Responsibilities keep their document order and are not sorted.
                foreach (XmlNode node in root.SelectNodes(DESCDATA_RESPONSIBILITIES + "/" + DESCDATA_RESPONSIBILITY))
                {
                    int nID = 0;
                    XMLUtils.GetAttributeValue(node, DESCDATA_ID, ref nID, 0);
                    m_listResponsibilities.Add(new Responsibility(nID, node.InnerText));
                }
                foreach (XmlNode node in root.SelectNodes(TrainOperator.DESCDATA_TRAINOPERATORS + "/" + TrainOperator.DESCDATA_TRAINOPERATOR))
                {
                    TrainOperator trainOperator = new TrainOperator();
                    trainOperator.LoadFromXML(node);
                    m_listTrainOperators.Add(trainOperator);
                }
                m_listTrainOperators.Sort();

                // The rows come last, because loading a row looks up the lists above.
                foreach (XmlNode node in root.SelectNodes(DESCDATA_ACTIVITIES + "/" + DESCDATA_ACTIVITY))
                {
                    // Each row is built through the factory with this model as its owner, so its
                    // own LoadFromXML can look up descriptions and pick lists here. Add goes
                    // through InsertItem, which gives the row an activity ID when it has none.
                    ScheduledActivity activity = ScheduledActivity.CreateScheduledActivity(this, false);
                    activity.LoadFromXML(node, false);
                    Add(activity);
                }
                // Trigger elements name their row by the same ID tag. A tag with no row is skipped
                // by the null-conditional call, and when tags repeat only the first matching row
                // gets the triggers.
                foreach (XmlNode node in root.SelectNodes(DESCDATA_TRIGGERS + "/" + DESCDATA_ACTIVITY))
                {
                    int tag = 0;
                    XMLUtils.GetAttributeValue(node, DESCDATA_ID, ref tag, 0);
                    this.FirstOrDefault(a => a.Tag == tag)?.LoadTriggerDataFromXML(node);
                }
            }
            catch (Exception ex)
            {
                // Nothing is rolled back: rows and list entries read before the failure stay in
                // the model.
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
            finally
            {
                m_bSuppressGUIUpdates = false;
            }
        }

        /// <summary>
        /// Joins the align/stagger links to the rows' activity IDs, records the Sensitivity
        /// Manager base case when one is being loaded, and refreshes the repair column display.
        /// </summary>
        public void PerformPostDataLoadInitialization()
        {
            try
            {
                m_bSuppressGUIUpdates = true;
                // The map is built from every row before any row is hooked, so a link to a row
                // later in the list still resolves.
                Dictionary<int, int> dictTagToActivityID = GetTagToActivityIDMap();
                foreach (ScheduledActivity activity in this)
                {
                    activity.HookUpActivityIDAlignStagger(dictTagToActivityID);
                }
                // Base-case recording runs once per Sensitivity Manager base load because the flag
                // is cleared right after. A failure before that point leaves the flag set for the
                // next call.
                if (m_bLoadingDataForSMBase)
                {
                    foreach (ScheduledActivity activity in this)
                    {
                        activity.SensitivityManagerBaseLoadCompleted();
                    }
                    m_bLoadingDataForSMBase = false;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
            finally
            {
                m_bSuppressGUIUpdates = false;
            }
            // These calls come after the finally because both return at once while
            // SuppressGUIUpdates is set. The flag has just been cleared here, so headers and the
            // CDF column follow the loaded rows even when the try failed.
            UpdateRepairDistColumnHeaders();
            UpdateDisplayRepairCDFFieldDisplay();
        }

        /// <summary>
        /// Applies the host's re-evaluated schedule fields to the rows it names and shows any
        /// stagger/align error it reports against the field in error.
        /// </summary>
        public void SetStaggerAlignUpdate(string strXML)
        {
            // Holds only the rows this update matched, so the relinking below touches no other
            // row.
            List<ScheduledActivity> listUpdated = new List<ScheduledActivity>();
            try
            {
                m_bSuppressGUIUpdates = true;
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strXML);
                // Only Activity elements that are direct children of the root are read.
                foreach (XmlNode node in xmlDoc.DocumentElement.SelectNodes(DESCDATA_ACTIVITY))
                {
                    int tag = 0;
                    XMLUtils.GetAttributeValue(node, DESCDATA_ID, ref tag, 0);
                    ScheduledActivity activity = this.FirstOrDefault(a => a.Tag == tag);
                    // A tag the grid no longer has is skipped without any message.
                    if (null == activity)
                        continue;
                    // Passes true to read the update form of a row; the full load passes false for
                    // the complete form.
                    activity.LoadFromXML(node, true);
                    int nErrorField = 0;
                    string strError = "";
                    XMLUtils.GetAttributeValue(node, DESCDATA_ERRORFIELD, ref nErrorField, 0);
                    XMLUtils.GetAttributeValue(node, DESCDATA_ERROR, ref strError, "");
                    // Every matched row gets its error state set from this update, so an update
                    // without ErrorField and Error attributes gives the row whatever those
                    // defaults produce.
                    activity.SetStaggerAlignError((ScheduledActivity.FieldInErrorType)nErrorField, strError);
                    listUpdated.Add(activity);
                }
                // Built after every row in the update is applied and over the whole list, because
                // a link can point to a row outside the update.
                Dictionary<int, int> dictTagToActivityID = GetTagToActivityIDMap();
                foreach (ScheduledActivity activity in listUpdated)
                {
                    activity.HookUpActivityIDAlignStagger(dictTagToActivityID);
                    // Relinked rows then recompute whether they count as aligned or staggered.
                    activity.RefreshIsAlignedStaggeredState();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
            finally
            {
                m_bSuppressGUIUpdates = false;
            }
        }

        /// <summary>
        /// Clears the stagger/align error on every row, whatever update set it.
        /// </summary>
        public void ClearStaggerAlignErrors()
        {
            foreach (ScheduledActivity activity in this)
            {
                activity.ClearStaggerAlignErrors();
            }
        }

        /// <summary>
        /// Maps each row's Tag to its ActivityID. If a tag repeats, the last row's ID is kept.
        /// </summary>
        protected Dictionary<int, int> GetTagToActivityIDMap()
        {
            Dictionary<int, int> dictTagToActivityID = new Dictionary<int, int>();
            foreach (ScheduledActivity activity in this)
            {
                dictTagToActivityID[activity.Tag] = activity.ActivityID;
            }
            return dictTagToActivityID;
        }

        /// <summary>
        /// The activity as the host stores it: one element whose attributes are the row's fields.
        /// </summary>
        public string SaveToXML(ScheduledActivity activity)
        {
            // Stays "" when building or serializing fails, so callers get an empty string rather
            // than an exception.
            string strResult = "";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // The declaration carries only the version, with no encoding or standalone
                // attribute.
                xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", null, null));
                XmlNode node = xmlDoc.CreateElement(ScheduledActivity.DESCDATA_SCHEDULEDACTIVITYENTRY);
                // The row writes its fields onto the element it is handed, and the element joins
                // the document only once it is filled.
                activity.SaveToXML(ref node);
                xmlDoc.AppendChild(node);
                strResult = XMLUtils.GetXMLFromDocument(xmlDoc, false, false);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
            return strResult;
        }
        #endregion

        #region List Maintenance
        /// <summary>
        /// Each row gets the next free activity ID, which the align and stagger columns refer to.
        /// </summary>
        protected override void InsertItem(int index, ScheduledActivity item)
        {
            // An ID already set is kept; 0 means unassigned. Example: with rows holding IDs 1, 2
            // and 5, a new row gets 6, and the first row in an empty list gets 1. Gaps left by
            // deleted rows are never refilled.
            if (0 == item.ActivityID)
            {
                item.ActivityID = (0 == Count) ? 1 : this.Max(a => a.ActivityID) + 1;
            }
            base.InsertItem(index, item);
        }

        /// <summary>
        /// A row removed from the grid is reported through ScheduledActivityDeleted.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            // Read before the base call, because afterwards the index no longer points at this
            // row.
            ScheduledActivity activity = this[index];
            base.RemoveItem(index);
            // The selection is cleared through ActiveRecord so that bound views drop the deleted
            // row.
            if (activity == m_activeRecord)
            {
                ActiveRecord = null;
            }
            // Removals the model makes while suppressed never reach subscribers.
            if (!m_bSuppressGUIUpdates)
            {
                ScheduledActivityDeleted?.Invoke(this, new ScheduledActivityDeletedEventArgs(activity));
            }
        }

        public void SelectScheduledActivityInGrid(int tagActivity)
        {
            // An unknown tag leaves the current selection unchanged.
            ScheduledActivity activity = this.FirstOrDefault(a => a.Tag == tagActivity);
            if (null != activity)
            {
                ActiveRecord = activity;
            }
        }

        /// <summary>
        /// 0 when no row has that activity ID.
        /// </summary>
        public int GetTagForActivityID(int nActivityID)
        {
            // When two rows share the ID, the first row in the list gives the tag.
            ScheduledActivity activity = this.FirstOrDefault(a => a.ActivityID == nActivityID);
            return (null != activity) ? activity.Tag : 0;
        }
        #endregion

        #region Lookups
        /// <summary>
        /// A row column holds either a key of the Descriptions table or the text itself, with the
        /// quote token "¬^!" standing for a double quote.
        /// </summary>
        public string LookupDescription(string strColumn)
        {
            string strDescription;
            // strColumn must not be null, because Dictionary.TryGetValue throws on a null key. A
            // table key wins over the literal text. Example: "Pump ¬^!A¬^!" with no such key comes
            // back as Pump "A".
            if (m_dictDescriptions.TryGetValue(strColumn, out strDescription))
            {
                return strDescription;
            }
            return strColumn.Replace("¬^!", "\"");
        }

        public DistributionTable GetDistributionTableByTag(int tagTable)
        {
            // Only real table entries match, so the None entry is never returned. An unknown tag
            // gives null.
            return m_listDistributionTables.Find(t => DistributionTable.EntryType.eDistributionTable == t.EntryTypeProp && t.Tag == tagTable);
        }

        /// <summary>
        /// An unknown repair type text gives eRepNone.
        /// </summary>
        public ScheduledActivity.RepairType GetRepairTypeByString(string strRepairType)
        {
            // Tries each RepairType in enum order and returns the first whose text matches,
            // ignoring case. Types with empty text never match. A null argument matches nothing
            // and so gives eRepNone.
            foreach (ScheduledActivity.RepairType repairType in Enum.GetValues(typeof(ScheduledActivity.RepairType)))
            {
                string strText = ScheduledActivity.GetRepairTypeText(repairType);
                if (!string.IsNullOrEmpty(strText) && 0 == string.Compare(strText, strRepairType, true))
                {
                    return repairType;
                }
            }
            return ScheduledActivity.RepairType.eRepNone;
        }
        #endregion

        #region Display
        /// <summary>
        /// A cell background that shows the parameter's name in grey, for parameters not yet set.
        /// </summary>
        public VisualBrush GetRepairParamTypeBrush(string strParamType)
        {
            return GetLabelBrush(strParamType);
        }

        protected VisualBrush GetLabelBrush(string strLabel)
        {
            VisualBrush brush;
            if (!m_dictLabelBrushes.TryGetValue(strLabel, out brush))
            {
                // Draws grey italic text at its natural size, since Stretch is None, aligned left
                // and centred vertically in the cell.
                TextBlock textBlock = new TextBlock { Text = strLabel, Foreground = Brushes.Gray, FontStyle = FontStyles.Italic };
                brush = new VisualBrush(textBlock) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Center };
                // Caching reuses one brush per label across cell renders. Entries are never
                // removed.
                m_dictLabelBrushes[strLabel] = brush;
            }
            return brush;
        }

        public void UpdateRepairDistColumnHeaders()
        {
            // Returns at once while loads and updates run. PerformPostDataLoadInitialization calls
            // it again after clearing the flag.
            if (m_bSuppressGUIUpdates)
                return;
            // Collects the distinct repair types over all rows. With no rows the list is empty, so
            // bOneType is false and listTypes[0] is never read. With one type the headers become
            // that type's parameter names; with two or more they fall back to the numbered texts.
            List<ScheduledActivity.RepairType> listTypes = this.Select(a => (ScheduledActivity.RepairType)a.RepairTypeInt).Distinct().ToList();
            bool bOneType = (1 == listTypes.Count);
            m_strRepairParamHeaders[0] = bOneType ? ScheduledActivity.GetRepairParam1Type(this, listTypes[0]) : "Repair Param 1";
            m_strRepairParamHeaders[1] = bOneType ? ScheduledActivity.GetRepairParam2Type(this, listTypes[0]) : "Repair Param 2";
            m_strRepairParamHeaders[2] = bOneType ? ScheduledActivity.GetRepairParam3Type(this, listTypes[0]) : "Repair Param 3";
            // All three headers are announced even when unchanged, so bound headers always re-read
            // them.
            OnPropertyChanged("RepairParam1Header");
            OnPropertyChanged("RepairParam2Header");
            OnPropertyChanged("RepairParam3Header");
        }

        public void UpdateDisplayRepairCDFFieldDisplay()
        {
            if (m_bSuppressGUIUpdates)
                return;
            // With no rows, Any gives false and the column stays collapsed.
            m_visRepairCDFField = this.Any(a => a.RepairDistTypeIsCDF) ? Visibility.Visible : Visibility.Collapsed;
            OnPropertyChanged("RepairCDFFieldVisibility");
        }

        protected void OnPropertyChanged(string strPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strPropertyName));
        }
        #endregion

        #region Host Requests
        /// <summary>
        /// Asks the host for a new reference code; on success the code joins the pick list.
        /// </summary>
        public bool CreateActivityReferenceCodeRequest(ref string strNewCode)
        {
            string strXML = "";
            // The host fills in the final code and, optionally, XML describing it.
            bool bSuccess = m_ownerCtrl.CreateActivityReferenceCodeRequest(ref strNewCode, ref strXML);
            // Copied into a local because a lambda cannot capture a ref parameter.
            string strCode = strNewCode;
            // A code already listed as a scheduled activity code is not added again, but the
            // method still returns the host's success.
            if (bSuccess && !m_listActivityReferenceCodes.Exists(c => ActivityReferenceCode.EntryType.eScheduledActivityCode == c.EntryTypeProp && c.Code == strCode))
            {
                ActivityReferenceCode code = new ActivityReferenceCode { Code = strNewCode };
                // When the host sends XML, it is loaded into the entry after Code is set.
                if (!string.IsNullOrEmpty(strXML))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    // This method has no catch, so a parse failure reaches the caller.
                    xmlDoc.LoadXml(strXML);
                    code.LoadFromXML(xmlDoc.DocumentElement);
                }
                m_listActivityReferenceCodes.Add(code);
                // Re-sorted so the new code takes its place among the None and Create entries.
                m_listActivityReferenceCodes.Sort();
            }
            return bSuccess;
        }

        /// <summary>
        /// Asks the host to create or edit a maintenance profile; on success profile is the pick
        /// list entry with the tag the host returned, updated from the host's XML.
        /// </summary>
        public bool CreateMaintenanceProfileRequest(ScheduledActivity activity, ref MaintenanceProfile profile)
        {
            int tagProfile = 0;
            string strXML = "";
            // On failure the caller's profile is left as it was and nothing is added.
            if (!m_ownerCtrl.CreateMaintenanceProfileRequest(activity, ref tagProfile, ref strXML))
                return false;
            // A tag of 0, or a tag no real profile has, matches nothing, so a fresh entry is
            // appended. None and Create entries never match.
            profile = m_listMaintenanceProfiles.Find(p => MaintenanceProfile.EntryType.eMaintenanceProfile == p.EntryTypeProp && p.Tag == tagProfile);
            if (null == profile)
            {
                profile = new MaintenanceProfile();
                m_listMaintenanceProfiles.Add(profile);
            }
            if (!string.IsNullOrEmpty(strXML))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strXML);
                profile.LoadFromXML(xmlDoc.DocumentElement);
            }
            // Applied after the XML so the host's returned tag wins over any tag the XML set. A
            // tag of 0 leaves the XML's tag in place.
            if (0 != tagProfile)
            {
                profile.Tag = tagProfile;
            }
            m_listMaintenanceProfiles.Sort();
            return true;
        }

        /// <summary>
        /// Passes straight to the owner; strXML comes back holding whatever the host returns.
        /// </summary>
        public bool AddTriggerRequest(ScheduledActivity activity, ref string strXML)
        {
            return m_ownerCtrl.AddTriggerRequest(activity, ref strXML);
        }

        public bool EditTriggerRequest(ScheduledActivity activity, TriggerItem.TriggerType triggerType, int tagTriggeredItem, ref string strXML)
        {
            return m_ownerCtrl.EditTriggerRequest(activity, triggerType, tagTriggeredItem, ref strXML);
        }

        public bool DeleteTriggerRequest(ScheduledActivity activity, TriggerItem.TriggerType triggerType, int tagTriggeredItem)
        {
            return m_ownerCtrl.DeleteTriggerRequest(activity, triggerType, tagTriggeredItem);
        }

        /// <summary>
        /// Forwards the element's edited fields to the host unchanged.
        /// </summary>
        public void UpdateElement(int tagElement, string strDescription, string strCategory, string strRoutineNumber, bool bElementDirectlyDisabled)
        {
            m_ownerCtrl.UpdateElementRequest(tagElement, strDescription, strCategory, strRoutineNumber, bElementDirectlyDisabled);
        }

        /// <summary>
        /// Not sent while the model loads its own rows.
        /// </summary>
        public void ShowProperties(ScheduledActivity activity, string strTab)
        {
            // Loads and updates set the flag, so no property page opens for rows the model itself
            // is changing.
            if (!m_bSuppressGUIUpdates)
            {
                m_ownerCtrl.ShowProperties(activity, strTab);
            }
        }

        public void ShowActiveRecordActivityProperties()
        {
            if (null != m_activeRecord)
            {
                // An empty tab string is passed, leaving the choice of tab to the owner.
                ShowProperties(m_activeRecord, "");
            }
        }

        public void AddActivity(ScheduledActivity activity)
        {
            // The host receives only the row's element tag, not the row.
            m_ownerCtrl.AddActivity(activity.ElementTag);
        }

        public void AddElement(ScheduledActivity activity)
        {
            // Only the row's subsystem tag is passed to the host.
            m_ownerCtrl.AddElement(activity.SubSystemTag);
        }

        public void DisplaySelectScheduledActivity(ScheduledActivity activity)
        {
            m_ownerCtrl.DisplaySelectScheduledActivity(activity);
        }

        public void SetSelection(List<int> listTags)
        {
            // The tags are handed to the host as given.
            m_ownerCtrl.SetSelection(listTags);
        }
        #endregion
    }
}

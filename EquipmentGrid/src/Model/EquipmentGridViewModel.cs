/*
 * The failure modes shown by the equipment grid, one FailureMode (TrailFailureMode in Trail) per row,
 * with the pick lists and display settings the rows read while loading and validating. It is built
 * from one or more SetData packages (fault trees send one per hazard), each of the form:
 *
 *   <EquipmentGrid CalcDisplayFailExponential="0|1" CalcDisplayFailHoursInFalDatUnit=".."
 *                  CalcDisplayRepLogNormal="0|1" EditingTrainFailures="0|1"
 *                  DistributionParamPrecision=".." RepairDataUnits="..">
 *     <Descriptions><Desc ID="key">text</Desc>...</Descriptions>      texts the row columns refer to
 *     <Profiles><Profile DocTag="..">name</Profile>...</Profiles>
 *     <CDFTables><CDFTable DocTag=".." DistributionKind="..">name</CDFTable>...</CDFTables>
 *     <FailureModeCodes><Code Desc="..">code</Code>...</FailureModeCodes>
 *     <Responsibilities><Responsibility ID="..">text</Responsibility>...</Responsibilities>
 *     <TrainOperators><Op DocTag=".." Desc=".."/>...</TrainOperators>
 *     <QuickFixes><QuickFix DocTag="..">text</QuickFix>...</QuickFixes>
 *     <FailureModes><FailureMode ID="tag">CSV row</FailureMode>...</FailureModes>
 *     <Triggers><FailureMode ID="tag"><trigger tagItem=".." type=".." description=".."/>...</FailureMode></Triggers>
 *   </EquipmentGrid>
 *
 * The CSV row holds the columns FailureMode.LoadFromXML reads (28, or 34 for Trail). Requests that
 * need the host go to the owning EquipmentGridCtrl, which raises GridRequestEvent.
 */
namespace EquipmentGrid.Model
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

    /// <summary>
    /// Two notification paths run side by side. Row additions, removals and edits go out through
    /// the BindingList's ListChanged event. Model-level values such as ActiveRecord, the parameter
    /// column headers and the CDF column visibility go out through this class's own PropertyChanged
    /// event.
    /// </summary>
    public class EquipmentGridViewModel : BindingList<FailureMode>, INotifyPropertyChanged
    {
        #region XML Consts
        public const string DESCDATA_FAILUREMODES = "FailureModes";
        /// <summary>
        /// The same element name is used in two places: rows under FailureModes, and the per-row
        /// groups of triggers under Triggers, each found by its ID attribute.
        /// </summary>
        public const string DESCDATA_FAILUREMODE = "FailureMode";
        public const string DESCDATA_DESCRIPTIONS = "Descriptions";
        public const string DESCDATA_DESCRIPTION = "Desc";
        public const string DESCDATA_RESPONSIBILITIES = "Responsibilities";
        public const string DESCDATA_RESPONSIBILITY = "Responsibility";
        public const string DESCDATA_TRIGGERS = "Triggers";
        /// <summary>
        /// ID is read as a string key for Descriptions, and as an integer for Responsibilities and
        /// for the failure mode tags of trigger groups.
        /// </summary>
        public const string DESCDATA_ID = "ID";
        #endregion

        #region Nested Types
        /// <summary>
        /// Carries a row removed from the grid to FailureModeDeleted subscribers.
        /// </summary>
        public class FailureModeDeletedEventArgs : EventArgs
        {
            public FailureModeDeletedEventArgs(FailureMode deletedFailureMode)
            {
                DeletedFailureMode = deletedFailureMode;
            }

            /// <summary>
            /// Get-only, so the removed row is fixed once the args are built.
            /// </summary>
            public FailureMode DeletedFailureMode { get; }
        }

        public delegate void FailureModeDeletedEventHandler(object sender, FailureModeDeletedEventArgs e);
        #endregion

        #region Member Variables
        /// <summary>
        /// Static, so every view model instance shares it. It stays at 6 until a package load reads
        /// DistributionParamPrecision into it.
        /// </summary>
        protected static int s_nDistributionParamPrecision = 6;
        /// <summary>
        /// Also static and shared. It is read into by each package load and exposed through
        /// RepairDataUnits.
        /// </summary>
        protected static string s_strRepairDataUnits = "";

        /// <summary>
        /// Every host request made by this class goes through this control.
        /// </summary>
        protected EquipmentGridCtrl m_ownerCtrl;
        /// <summary>
        /// The selected row. RemoveItem clears it when that row is deleted.
        /// </summary>
        protected FailureMode m_activeRecord;
        /// <summary>
        /// Never null: both the loading constructor and the UserCustomizationsXML setter turn null
        /// into "".
        /// </summary>
        protected string m_strUserCustomizationsXML = "";

        protected bool m_bCalcDisplayFailExponential;
        /// <summary>
        /// Starts at 1.0 before any package has been read.
        /// </summary>
        protected double m_fCalcDisplayFailHoursInFalDatUnit = 1.0;
        protected bool m_bCalcDisplayRepLogNormal;
        protected bool m_bEditingTrainFailures;

        /// <summary>
        /// Maps an ID key to its text. Unlike the pick lists, a later package that repeats a key
        /// replaces the earlier text.
        /// </summary>
        protected Dictionary<string, string> m_dictDescriptions = new Dictionary<string, string>();
        /// <summary>
        /// Caches one brush per distinct label text. Entries are added on demand and never removed.
        /// </summary>
        protected Dictionary<string, VisualBrush> m_dictLabelBrushes = new Dictionary<string, VisualBrush>();
        protected List<MaintenanceProfile> m_listMaintenanceProfiles = new List<MaintenanceProfile>();
        protected List<DistributionTable> m_listDistributionTables = new List<DistributionTable>();
        protected List<FailureModeCode> m_listFailureModeCodes = new List<FailureModeCode>();
        protected List<Responsibility> m_listResponsibilities = new List<Responsibility>();
        protected List<TrainOperator> m_listTrainOperators = new List<TrainOperator>();
        protected List<QuickFix> m_listQuickFixes = new List<QuickFix>();

        /// <summary>
        /// These arrays are overwritten in place by the header update methods. Their initial texts
        /// match the generic headers those methods fall back to.
        /// </summary>
        protected string[] m_strFailureParamHeaders = { "Failure Param 1", "Failure Param 2", "Failure Param 3" };
        protected string[] m_strRepairParamHeaders = { "Repair Param 1", "Repair Param 2", "Repair Param 3" };
        /// <summary>
        /// Both columns stay collapsed until the CDF display update methods run.
        /// </summary>
        protected Visibility m_visFailureCDFField = Visibility.Collapsed;
        protected Visibility m_visRepairCDFField = Visibility.Collapsed;
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised by RemoveItem after the row has left the list.
        /// </summary>
        public event FailureModeDeletedEventHandler FailureModeDeleted;
        #endregion

        #region Construction
        /// <summary>
        /// An empty model: the Sensitivity Manager loads it through LoadAdditionalXMLPackage.
        /// </summary>
        public EquipmentGridViewModel(EquipmentGridCtrl ownerCtrl)
        {
            m_ownerCtrl = ownerCtrl;
            // Keeps list change events on so the bound grid sees rows added by later loads and by
            // edits.
            RaiseListChangedEvents = true;
            AllowNew = true;
            AllowEdit = true;
            AllowRemove = true;

            // The pick lists always offer their None and Create entries, sorted to the front.
            m_listMaintenanceProfiles.Add(new MaintenanceProfile { EntryTypeProp = MaintenanceProfile.EntryType.eNoneEntry });
            m_listMaintenanceProfiles.Add(new MaintenanceProfile { EntryTypeProp = MaintenanceProfile.EntryType.eCreateEntry });
            // Distribution tables get only a None entry. Responsibilities and train operators
            // start empty.
            m_listDistributionTables.Add(new DistributionTable { EntryTypeProp = DistributionTable.EntryType.eNoneEntry });
            m_listFailureModeCodes.Add(new FailureModeCode { EntryTypeProp = FailureModeCode.EntryType.eNoneEntry });
            m_listFailureModeCodes.Add(new FailureModeCode { EntryTypeProp = FailureModeCode.EntryType.eCreateEntry });
            m_listQuickFixes.Add(new QuickFix { EntryTypeProp = QuickFix.EntryType.eNoneEntry });
            m_listQuickFixes.Add(new QuickFix { EntryTypeProp = QuickFix.EntryType.eCreateEntry });
        }

        /// <summary>
        /// The chained constructor runs first, so the fixed None and Create entries are in the pick
        /// lists before the package's entries are added. bLastFile should be true when this is the
        /// only package, so the lists get sorted.
        /// </summary>
        public EquipmentGridViewModel(EquipmentGridCtrl ownerCtrl, string strXML, string strUserCustomizationsXML, bool bLastFile)
            : this(ownerCtrl)
        {
            // Assigns the field directly rather than through UserCustomizationsXML, so the
            // setter's save request to the host is not triggered for a layout the host has just
            // supplied.
            m_strUserCustomizationsXML = strUserCustomizationsXML ?? "";
            LoadAdditionalXMLPackage(strXML, bLastFile);
        }
        #endregion

        #region Statics
        public static int DistributionParamPrecision
        {
            // There is no setter. The value changes only when a package load reads it.
            get { return s_nDistributionParamPrecision; }
        }

        /// <summary>
        /// The name of the constant repair time parameter; empty gives "Const Repair Time".
        /// </summary>
        public static string RepairDataUnits
        {
            get { return s_strRepairDataUnits; }
        }
        #endregion

        #region Properties
        public FailureMode ActiveRecord
        {
            get { return m_activeRecord; }
            set
            {
                // Only a real change raises ActiveRecord, so setting the current row again causes
                // no notification.
                if (value != m_activeRecord)
                {
                    m_activeRecord = value;
                    OnPropertyChanged("ActiveRecord");
                }
            }
        }

        /// <summary>
        /// The grid layout saved for the user. Setting it hands the new layout to the host.
        /// </summary>
        public string UserCustomizationsXML
        {
            get { return m_strUserCustomizationsXML; }
            set
            {
                // The value is stored before the host is called, so the host receives the
                // coalesced string, which is "" when null was passed.
                m_strUserCustomizationsXML = value ?? "";
                m_ownerCtrl.SaveUserCustomizationRequest(m_strUserCustomizationsXML);
            }
        }

        /// <summary>
        /// These settings are read-only here and are set only from package root attributes.
        /// </summary>
        public bool CalcDisplayFailExponential { get { return m_bCalcDisplayFailExponential; } }
        public double CalcDisplayFailHoursInFalDatUnit { get { return m_fCalcDisplayFailHoursInFalDatUnit; } }
        public bool CalcDisplayRepLogNormal { get { return m_bCalcDisplayRepLogNormal; } }
        public bool EditingTrainFailures { get { return m_bEditingTrainFailures; } }

        /// <summary>
        /// Each property returns the live list, not a copy. Adding to it directly bypasses the
        /// duplicate checks and the sorting done by the load and create methods.
        /// </summary>
        public List<MaintenanceProfile> MaintenanceProfiles { get { return m_listMaintenanceProfiles; } }
        public List<DistributionTable> DistributionTables { get { return m_listDistributionTables; } }
        public List<FailureModeCode> FailureModeCodes { get { return m_listFailureModeCodes; } }
        public List<Responsibility> Responsibilities { get { return m_listResponsibilities; } }
        public List<TrainOperator> TrainOperators { get { return m_listTrainOperators; } }
        public List<QuickFix> QuickFixes { get { return m_listQuickFixes; } }

        public Brush UsesEquationBrush { get { return GetLabelBrush("Equation"); } }
        /// <summary>
        /// Both stoppage properties use the label "Stoppage", so they return the same cached brush
        /// instance.
        /// </summary>
        public Brush StoppageAtFailureBrush { get { return GetLabelBrush("Stoppage"); } }
        public Brush StoppageAtRepairBrush { get { return GetLabelBrush("Stoppage"); } }

        /// <summary>
        /// Column titles of the distribution parameters: the parameter names when every row has
        /// the same distribution type, otherwise "Failure Param n" / "Repair Param n".
        /// </summary>
        public string FailureParam1Header { get { return m_strFailureParamHeaders[0]; } }
        public string FailureParam2Header { get { return m_strFailureParamHeaders[1]; } }
        public string FailureParam3Header { get { return m_strFailureParamHeaders[2]; } }
        public string RepairParam1Header { get { return m_strRepairParamHeaders[0]; } }
        public string RepairParam2Header { get { return m_strRepairParamHeaders[1]; } }
        public string RepairParam3Header { get { return m_strRepairParamHeaders[2]; } }

        /// <summary>
        /// A CDF table column is shown only while some row uses a CDF table distribution.
        /// </summary>
        public Visibility FailureCDFFieldVisibility { get { return m_visFailureCDFField; } }
        public Visibility RepairCDFFieldVisibility { get { return m_visRepairCDFField; } }
        #endregion

        #region Loading
        /// <summary>
        /// Adds one package's pick list entries (those not already known) and rows; after the last
        /// package the pick lists are sorted.
        /// </summary>
        public void LoadAdditionalXMLPackage(string strXML, bool bLastFile)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the parser from fetching external DTDs or entities referred to
            // by the package.
            xmlDoc.XmlResolver = null;
            // Malformed XML throws here, before any field is touched. The method does not catch
            // it, so it reaches the caller, including the loading constructor.
            xmlDoc.LoadXml(strXML);
            XmlNode root = xmlDoc.DocumentElement;

            // The root attributes are read again for every package, into the same fields.
            XMLUtils.GetAttributeValue(root, "CalcDisplayFailExponential", ref m_bCalcDisplayFailExponential);
            XMLUtils.GetAttributeValue(root, "CalcDisplayFailHoursInFalDatUnit", ref m_fCalcDisplayFailHoursInFalDatUnit);
            XMLUtils.GetAttributeValue(root, "CalcDisplayRepLogNormal", ref m_bCalcDisplayRepLogNormal);
            XMLUtils.GetAttributeValue(root, "EditingTrainFailures", ref m_bEditingTrainFailures);
            // This writes the shared static, so it changes the precision seen by every view model
            // instance.
            XMLUtils.GetAttributeValue(root, "DistributionParamPrecision", ref s_nDistributionParamPrecision);
            XMLUtils.GetAttributeValue(root, "RepairDataUnits", ref s_strRepairDataUnits);

            foreach (XmlNode node in root.SelectNodes(DESCDATA_DESCRIPTIONS + "/" + DESCDATA_DESCRIPTION))
            {
                string strKey = "";
                XMLUtils.GetAttributeValue(node, DESCDATA_ID, ref strKey, "");
                // The indexer overwrites, so a repeated key keeps the last text. A Desc without an
                // ID is stored under the key "".
                m_dictDescriptions[strKey] = node.InnerText;
            }
            foreach (XmlNode node in root.SelectNodes(MaintenanceProfile.DESCDATA_MAINTENANCEPROFILES + "/" + MaintenanceProfile.DESCDATA_MAINTENANCEPROFILE))
            {
                MaintenanceProfile profile = new MaintenanceProfile();
                profile.LoadFromXML(node);
                // The first entry with a given tag wins. A later package's entry with the same tag
                // is dropped, not merged.
                AddIfNew(m_listMaintenanceProfiles, profile, p => p.Tag == profile.Tag);
            }
            foreach (XmlNode node in root.SelectNodes(DistributionTable.DESCDATA_DISTRIBUTIONTABLES + "/" + DistributionTable.DESCDATA_DISTRIBUTIONTABLE))
            {
                DistributionTable table = new DistributionTable();
                table.LoadFromXML(node);
                AddIfNew(m_listDistributionTables, table, t => t.Tag == table.Tag);
            }
            foreach (XmlNode node in root.SelectNodes(FailureModeCode.DESCDATA_FAILUREMODECODES + "/" + FailureModeCode.DESCDATA_FAILUREMODECODE))
            {
                FailureModeCode code = new FailureModeCode();
                code.LoadFromXML(node);
                // Codes are matched by their code text rather than by a tag.
                AddIfNew(m_listFailureModeCodes, code, c => c.Code == code.Code);
            }
            foreach (XmlNode node in root.SelectNodes(DESCDATA_RESPONSIBILITIES + "/" + DESCDATA_RESPONSIBILITY))
            {
                int nID = 0;
                XMLUtils.GetAttributeValue(node, DESCDATA_ID, ref nID, 0);
                // A missing ID reads as 0, so every responsibility without an ID after the first
                // one with ID 0 is dropped.
                AddIfNew(m_listResponsibilities, new Responsibility(nID, node.InnerText), r => r.ID == nID);
            }
            foreach (XmlNode node in root.SelectNodes(TrainOperator.DESCDATA_TRAINOPERATORS + "/" + TrainOperator.DESCDATA_TRAINOPERATOR))
            {
                TrainOperator trainOperator = new TrainOperator();
                trainOperator.LoadFromXML(node);
                AddIfNew(m_listTrainOperators, trainOperator, t => t.Tag == trainOperator.Tag);
            }
            foreach (XmlNode node in root.SelectNodes(QuickFix.DESCDATA_QUICKFIXES + "/" + QuickFix.DESCDATA_QUICKFIX))
            {
                QuickFix quickFix = new QuickFix();
                quickFix.LoadFromXML(node);
                AddIfNew(m_listQuickFixes, quickFix, q => q.Tag == quickFix.Tag);
            }

            // The rows come last, because loading a row looks up the lists above.
            foreach (XmlNode node in root.SelectNodes(DESCDATA_FAILUREMODES + "/" + DESCDATA_FAILUREMODE))
            {
                FailureMode failureMode = FailureMode.CreateFailureMode(this, false);
                failureMode.LoadFromXML(node);
                // Add goes through BindingList, so each row raises ListChanged while events are
                // on.
                Add(failureMode);
            }
            // The rows are in the list by now: loaded triggers must not reach the host as edits.
            RaiseListChangedEvents = false;
            foreach (XmlNode node in root.SelectNodes(DESCDATA_TRIGGERS + "/" + DESCDATA_FAILUREMODE))
            {
                int tag = 0;
                XMLUtils.GetAttributeValue(node, DESCDATA_ID, ref tag, 0);
                // The search covers every row already in the list, including rows from earlier
                // packages, and takes the first row with the tag. A group whose ID matches no row
                // is skipped without notice.
                this.FirstOrDefault(f => f.Tag == tag)?.LoadTriggerDataFromXML(node);
            }
            // Events are switched back on so that later edits reach the grid and the host again.
            RaiseListChangedEvents = true;

            if (bLastFile)
            {
                // Sorting waits for the last package, so intermediate loads do not re-sort.
                // TrainOperator sorts by description using the current culture. Responsibilities
                // are not sorted and keep their load order.
                m_listMaintenanceProfiles.Sort();
                m_listDistributionTables.Sort();
                m_listFailureModeCodes.Sort();
                m_listTrainOperators.Sort();
                m_listQuickFixes.Sort();
            }
        }

        /// <summary>
        /// Exists does a linear scan, so each insert costs one pass over the list. Only the first
        /// item matching the predicate is ever kept.
        /// </summary>
        protected static void AddIfNew<T>(List<T> list, T item, Predicate<T> match)
        {
            if (!list.Exists(match))
                list.Add(item);
        }

        /// <summary>
        /// Runs once all packages are in. In Sensitivity Manager mode the loaded values become the
        /// base case the rows compare their edits with.
        /// </summary>
        public void PerformPostDataLoadInitialization()
        {
            // In Sensitivity Manager mode, each row's SensitivityManagerBaseLoadCompleted runs
            // before the headers and column visibility are computed.
            if (EquipmentGridCtrl.SensitivityManagerMode)
            {
                foreach (FailureMode failureMode in this)
                {
                    failureMode.SensitivityManagerBaseLoadCompleted();
                }
            }
            // The headers and visibility depend on every row, so they are computed only after all
            // rows are in. The update methods are public, so they can be run again after edits.
            UpdateFailureDistColumnHeaders();
            UpdateRepairDistColumnHeaders();
            UpdateDisplayFailureCDFFieldDisplay();
            UpdateDisplayRepairCDFFieldDisplay();
        }

        /// <summary>
        /// The failure mode as the host stores it: one element whose attributes are the row's fields.
        /// </summary>
        public string SaveToXML(FailureMode failureMode)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // The declaration has no encoding or standalone value.
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", null, null));
            XmlNode node = xmlDoc.CreateElement(FailureMode.DESCDATA_FAILUREMODEENTRY);
            // The row writes its fields onto the element through the ref parameter before the
            // element becomes the document root.
            failureMode.SaveToXML(ref node);
            xmlDoc.AppendChild(node);
            return XMLUtils.GetXMLFromDocument(xmlDoc, false, false);
        }
        #endregion

        #region List Maintenance
        /// <summary>
        /// A row removed from the grid is reported through FailureModeDeleted.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            // The row is captured before removal so that it can still be compared with the
            // selection and reported.
            FailureMode failureMode = this[index];
            base.RemoveItem(index);
            if (failureMode == m_activeRecord)
            {
                // Going through the property raises PropertyChanged for ActiveRecord, so bindings
                // drop the deleted row.
                ActiveRecord = null;
            }
            // Subscribers are told only after the base removal has raised ListChanged.
            FailureModeDeleted?.Invoke(this, new FailureModeDeletedEventArgs(failureMode));
        }

        public void SelectFailureModeInGrid(int tagFailureMode)
        {
            // The first row with the tag is selected. An unknown tag leaves the selection
            // unchanged.
            FailureMode failureMode = this.FirstOrDefault(f => f.Tag == tagFailureMode);
            if (null != failureMode)
            {
                ActiveRecord = failureMode;
            }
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
            // Dictionary lookup throws ArgumentNullException when given null. Example: with Desc
            // ID="12" holding "Main pump", the column "12" gives "Main pump".
            if (m_dictDescriptions.TryGetValue(strColumn, out strDescription))
            {
                return strDescription;
            }
            // A column that is not a key is taken as the text itself. Example: "3¬^! valve" gives
            // 3" valve.
            return strColumn.Replace("¬^!", "\"");
        }

        public DistributionTable GetDistributionTableByTag(int tagTable)
        {
            // Only real table entries can match, so the None placeholder is never returned. When
            // nothing matches, Find returns null.
            return m_listDistributionTables.Find(t => DistributionTable.EntryType.eDistributionTable == t.EntryTypeProp && t.Tag == tagTable);
        }

        /// <summary>
        /// An unknown failure type text gives eFailNone.
        /// </summary>
        public FailureMode.FailureType GetFailureTypeByString(string strFailureType)
        {
            // Every enum value is tried in declaration order, and the comparison ignores case.
            // Values with an empty text are skipped, so an empty input matches nothing and falls
            // through to eFailNone.
            foreach (FailureMode.FailureType failureType in Enum.GetValues(typeof(FailureMode.FailureType)))
            {
                string strText = FailureMode.GetFailureTypeText(failureType);
                if (!string.IsNullOrEmpty(strText) && 0 == string.Compare(strText, strFailureType, true))
                {
                    return failureType;
                }
            }
            return FailureMode.FailureType.eFailNone;
        }

        /// <summary>
        /// An unknown repair type text gives eRepNone.
        /// </summary>
        public FailureMode.RepairType GetRepairTypeByString(string strRepairType)
        {
            // The same search is applied to repair types: case-insensitive, with empty texts
            // skipped and eRepNone as the fallback.
            foreach (FailureMode.RepairType repairType in Enum.GetValues(typeof(FailureMode.RepairType)))
            {
                string strText = FailureMode.GetRepairTypeText(repairType);
                if (!string.IsNullOrEmpty(strText) && 0 == string.Compare(strText, strRepairType, true))
                {
                    return repairType;
                }
            }
            return FailureMode.RepairType.eRepNone;
        }
        #endregion

        #region Display
        /// <summary>
        /// A cell background that shows the parameter's name in grey, for parameters not yet set.
        /// </summary>
        public VisualBrush GetFailureParamTypeBrush(string strParamType)
        {
            // Failure and repair parameters share one cache, so a parameter name used by both gets
            // the same brush instance.
            return GetLabelBrush(strParamType);
        }

        public VisualBrush GetRepairParamTypeBrush(string strParamType)
        {
            return GetLabelBrush(strParamType);
        }

        protected VisualBrush GetLabelBrush(string strLabel)
        {
            VisualBrush brush;
            if (!m_dictLabelBrushes.TryGetValue(strLabel, out brush))
            {
                TextBlock textBlock = new TextBlock { Text = strLabel, Foreground = Brushes.Gray, FontStyle = FontStyles.Italic };
                // With Stretch None, the text keeps its natural size, anchored at the left edge
                // and centred vertically in the cell.
                brush = new VisualBrush(textBlock) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Center };
                m_dictLabelBrushes[strLabel] = brush;
            }
            return brush;
        }

        public void UpdateFailureDistColumnHeaders()
        {
            // Collects the distinct failure types across all rows. Rows typed A, A and A give one
            // type and named headers. Rows typed A and B give two types and the generic headers.
            List<FailureMode.FailureType> listTypes = this.Select(f => (FailureMode.FailureType)f.FailureTypeInt).Distinct().ToList();
            // With no rows the count is 0, so the generic headers are used. listTypes[0] is read
            // only when exactly one type exists.
            bool bOneType = (1 == listTypes.Count);
            m_strFailureParamHeaders[0] = bOneType ? FailureMode.GetFailureParam1Type(this, listTypes[0]) : "Failure Param 1";
            m_strFailureParamHeaders[1] = bOneType ? FailureMode.GetFailureParam2Type(this, listTypes[0]) : "Failure Param 2";
            m_strFailureParamHeaders[2] = bOneType ? FailureMode.GetFailureParam3Type(this, listTypes[0]) : "Failure Param 3";
            // Each header is announced on its own because each column binds its own property.
            OnPropertyChanged("FailureParam1Header");
            OnPropertyChanged("FailureParam2Header");
            OnPropertyChanged("FailureParam3Header");
        }

        public void UpdateRepairDistColumnHeaders()
        {
            // Works as the failure header update does, but over the rows' repair types and with
            // the repair parameter names.
            List<FailureMode.RepairType> listTypes = this.Select(f => (FailureMode.RepairType)f.RepairTypeInt).Distinct().ToList();
            bool bOneType = (1 == listTypes.Count);
            m_strRepairParamHeaders[0] = bOneType ? FailureMode.GetRepairParam1Type(this, listTypes[0]) : "Repair Param 1";
            m_strRepairParamHeaders[1] = bOneType ? FailureMode.GetRepairParam2Type(this, listTypes[0]) : "Repair Param 2";
            m_strRepairParamHeaders[2] = bOneType ? FailureMode.GetRepairParam3Type(this, listTypes[0]) : "Repair Param 3";
            OnPropertyChanged("RepairParam1Header");
            OnPropertyChanged("RepairParam2Header");
            OnPropertyChanged("RepairParam3Header");
        }

        public void UpdateDisplayFailureCDFFieldDisplay()
        {
            // Visible as soon as any single row uses a CDF failure distribution. An empty grid
            // collapses the column.
            m_visFailureCDFField = this.Any(f => f.FailureDistTypeIsCDF) ? Visibility.Visible : Visibility.Collapsed;
            OnPropertyChanged("FailureCDFFieldVisibility");
        }

        public void UpdateDisplayRepairCDFFieldDisplay()
        {
            // Visible as soon as any single row uses a CDF repair distribution. An empty grid
            // collapses the column.
            m_visRepairCDFField = this.Any(f => f.RepairDistTypeIsCDF) ? Visibility.Visible : Visibility.Collapsed;
            OnPropertyChanged("RepairCDFFieldVisibility");
        }

        protected void OnPropertyChanged(string strPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strPropertyName));
        }
        #endregion

        #region Host Requests
        /// <summary>
        /// Asks the host for a new failure mode code; on success the code joins the pick list.
        /// </summary>
        public bool CreateFailureModeCodeRequest(ref string strNewCode)
        {
            string strXML = "";
            // The host may rewrite strNewCode through the ref parameter. The returned XML is
            // optional.
            if (!m_ownerCtrl.CreateFailureModeCodeRequest(ref strNewCode, ref strXML))
                return false;
            FailureModeCode code = new FailureModeCode();
            if (!string.IsNullOrEmpty(strXML))
            {
                code.LoadFromXML(LoadHostXML(strXML));
            }
            // The code is set after the XML is loaded, so the code string the host returned wins
            // over any code in the XML.
            code.Code = strNewCode;
            // Only real codes are compared, so a None or Create placeholder can never block the
            // new code.
            AddIfNew(m_listFailureModeCodes, code, c => FailureModeCode.EntryType.eFailureModeCode == c.EntryTypeProp && c.Code == code.Code);
            // The list was already sorted, so the new entry is put in its place at once.
            m_listFailureModeCodes.Sort();
            OnPropertyChanged("PickLists");
            return true;
        }

        /// <summary>
        /// Asks the host to create a maintenance profile; on success profile is the pick list
        /// entry with the tag the host returned, updated from the host's XML.
        /// </summary>
        public bool CreateMaintenanceProfileRequest(FailureMode failureMode, ref MaintenanceProfile profile)
        {
            int tagProfile = 0;
            string strXML = "";
            if (!m_ownerCtrl.CreateMaintenanceProfileRequest(failureMode, ref tagProfile, ref strXML))
                return false;
            // An existing real entry with the returned tag is reused and updated, so no duplicate
            // is created and every holder of that object sees the change.
            profile = m_listMaintenanceProfiles.Find(p => MaintenanceProfile.EntryType.eMaintenanceProfile == p.EntryTypeProp && p.Tag == tagProfile);
            if (null == profile)
            {
                profile = new MaintenanceProfile();
                // A new profile is added before its XML is loaded, so it is already in the list if
                // loading throws.
                m_listMaintenanceProfiles.Add(profile);
            }
            if (!string.IsNullOrEmpty(strXML))
            {
                profile.LoadFromXML(LoadHostXML(strXML));
            }
            // The tag is set after the XML load, so the host's returned tag wins over any tag in
            // the XML.
            profile.Tag = tagProfile;
            m_listMaintenanceProfiles.Sort();
            OnPropertyChanged("PickLists");
            return true;
        }

        /// <summary>
        /// Asks the host to create a quick fix; on success quickFix is the pick list entry with the
        /// tag the host returned, updated from the host's XML.
        /// </summary>
        public bool CreateQuickFixRequest(FailureMode failureMode, ref QuickFix quickFix)
        {
            int tagQuickFix = 0;
            string strXML = "";
            if (!m_ownerCtrl.CreateQuickFixRequest(failureMode, ref tagQuickFix, ref strXML))
                return false;
            // The same find-or-create step as for maintenance profiles, matched only against real
            // quick fix entries.
            quickFix = m_listQuickFixes.Find(q => QuickFix.EntryType.eQuickFix == q.EntryTypeProp && q.Tag == tagQuickFix);
            if (null == quickFix)
            {
                quickFix = new QuickFix();
                m_listQuickFixes.Add(quickFix);
            }
            if (!string.IsNullOrEmpty(strXML))
            {
                quickFix.LoadFromXML(LoadHostXML(strXML));
            }
            // The host's tag overrides any tag read from the XML.
            quickFix.Tag = tagQuickFix;
            m_listQuickFixes.Sort();
            OnPropertyChanged("PickLists");
            return true;
        }

        protected static XmlNode LoadHostXML(string strXML)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // External DTDs and entities are not fetched. Malformed XML throws to the create
            // request that called this.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(strXML);
            return xmlDoc.DocumentElement;
        }

        public bool AddTriggerRequest(FailureMode failureMode, ref string strXML)
        {
            // The host fills strXML with the new trigger's descriptor. TriggerData parses it only
            // when this returns true.
            return m_ownerCtrl.AddTriggerRequest(failureMode, ref strXML);
        }

        public bool EditTriggerRequest(FailureMode failureMode, TriggerItem.TriggerType triggerType, int tagTriggeredItem, ref string strXML)
        {
            // The current type and tag tell the host which trigger to edit. The updated descriptor
            // comes back through strXML.
            return m_ownerCtrl.EditTriggerRequest(failureMode, triggerType, tagTriggeredItem, ref strXML);
        }

        public bool DeleteTriggerRequest(FailureMode failureMode, TriggerItem.TriggerType triggerType, int tagTriggeredItem)
        {
            // True means the host has deleted the trigger. TriggerData removes its local item only
            // in that case.
            return m_ownerCtrl.DeleteTriggerRequest(failureMode, triggerType, tagTriggeredItem);
        }

        /// <summary>
        /// Hands an equipment item's edited fields to the host, and shows them in the item's other
        /// failure mode rows without asking the host again.
        /// </summary>
        public void UpdateElement(int tagElement, string strDescription, string strCategory, string strTagString, bool bElementDirectlyDisabled)
        {
            // The host is told first. The local rows are then updated to match.
            m_ownerCtrl.UpdateElementRequest(tagElement, strDescription, strCategory, strTagString, bElementDirectlyDisabled);
            // Every row of the equipment item is updated, including the row where the edit was
            // made.
            foreach (FailureMode failureMode in this.Where(f => f.ElementTag == tagElement))
            {
                // The flag is set for exactly these four assignments and cleared straight after
                // them.
                failureMode.SuspendParentElementUpdates = true;
                failureMode.Element = strDescription;
                failureMode.Category = strCategory;
                failureMode.TagString = strTagString;
                failureMode.ElementDirectlyDisabled = bElementDirectlyDisabled;
                failureMode.SuspendParentElementUpdates = false;
            }
        }

        public void ShowProperties(FailureMode failureMode, string strTab)
        {
            m_ownerCtrl.ShowProperties(failureMode, strTab);
        }

        public void AddFailureMode(FailureMode failureMode)
        {
            // Passes the row's element tag, so the host adds the new failure mode to the same
            // equipment item.
            m_ownerCtrl.AddFailureMode(failureMode.ElementTag);
        }

        public void AddEquipmentItem(FailureMode failureMode)
        {
            // Passes the row's subsystem tag, so the host adds the new equipment item to the same
            // subsystem.
            m_ownerCtrl.AddEquipmentItem(failureMode.SubSystemTag);
        }

        public void DisplaySelectFailureMode(FailureMode failureMode)
        {
            m_ownerCtrl.DisplaySelectFailureMode(failureMode);
        }

        public void SetSelection(List<int> listTags)
        {
            // The list of tags is handed to the owner control as it is.
            m_ownerCtrl.SetSelection(listTags);
        }
        #endregion
    }
}

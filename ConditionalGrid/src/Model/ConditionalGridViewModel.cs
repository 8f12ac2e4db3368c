/*
 * The conditional elements shown by the grid, one ConditionalElement per row, with the pick lists
 * the rows read while loading and validating. It is built from the host's SetData XML:
 *
 *   <ConditionalGrid CalcDisplayRepLogNormal="0|1" DistributionParamPrecision=".." RepairDataUnits=".."
 *                    AllowAddActivityOnViewedItem="0|1">
 *     <Descriptions><Desc ID="key">text</Desc>...</Descriptions>      texts the row columns refer to
 *     <Categories><Category>text</Category>...</Categories>
 *     <Profiles><Profile DocTag="..">name</Profile>...</Profiles>
 *     <CDFTables><CDFTable DocTag=".." DistributionKind="..">name</CDFTable>...</CDFTables>
 *     <ConditionalElements><ConditionalElement ID="tag">CSV row</ConditionalElement>...</ConditionalElements>
 *   </ConditionalGrid>
 *
 * The CSV row holds the 15 fields ConditionalElement.LoadFromXML reads. Requests that need the host
 * go to the owning ConditionalGridCtrl, which raises GridRequestEvent.
 */
namespace ConditionalGrid.Model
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
    /// As a BindingList it feeds the grid its rows and raises ListChanged for row changes.
    /// INotifyPropertyChanged covers the view model's own properties, such as the column titles and
    /// the CDF column visibility.
    /// </summary>
    public class ConditionalGridViewModel : BindingList<ConditionalElement>, IConditionalGridViewModel, INotifyPropertyChanged
    {
        #region XML Consts
        public const string DESCDATA_CONDITIONALELEMENTS = "ConditionalElements";
        public const string DESCDATA_DESCRIPTIONS = "Descriptions";
        public const string DESCDATA_DESCRIPTION = "Desc";
        public const string DESCDATA_CATEGORIES = "Categories";
        public const string DESCDATA_CATEGORY = "Category";
        public const string DESCDATA_ID = "ID";
        #endregion

        #region Nested Types
        /// <summary>
        /// Carries the element that was selected in, or deleted from, the grid.
        /// </summary>
        public class ConditionalElementEventArgs : EventArgs
        {
            public ConditionalElementEventArgs(ConditionalElement ce)
            {
                ConditionalElementTarget = ce;
            }

            public ConditionalElement ConditionalElementTarget { get; }
        }

        public delegate void ConditionalElementEventHandler(object sender, ConditionalElementEventArgs e);
        public delegate void ConditionalElementDeletedEventHandler(object sender, ConditionalElementEventArgs e);
        #endregion

        #region Member Variables
        /// <summary>
        /// These are static, so loading any grid's XML changes the precision and units seen by
        /// every other instance.
        /// </summary>
        protected static int s_nDistributionParamPrecision = 6;
        protected static string s_strRepairDataUnits = "Hours";

        protected ConditionalGridCtrl m_ownerCtrl;
        protected ConditionalElement m_activeRecord;
        /// <summary>
        /// This is true while loading, so that adding each row does not recompute the headers and
        /// the CDF column; LoadFromXML runs both once afterwards.
        /// </summary>
        protected bool m_bSuppressGUIUpdates;
        protected bool m_bCalcDisplayRepLogNormal;
        protected bool m_bAllowAddActivityOnViewedItem;
        protected string m_strUserCustomizationsXML = "";

        protected Dictionary<string, string> m_dictDescriptions = new Dictionary<string, string>();
        /// <summary>
        /// The brush cache is keyed by parameter name text, so each label brush is built only once.
        /// </summary>
        protected Dictionary<string, VisualBrush> m_dictLabelBrushes = new Dictionary<string, VisualBrush>();
        protected List<string> m_listCategories = new List<string>();
        protected List<MaintenanceProfile> m_listMaintenanceProfiles = new List<MaintenanceProfile>();
        protected List<DistributionTable> m_listDistributionTables = new List<DistributionTable>();

        /// <summary>
        /// The array is indexed 0 to 2 for the three parameter columns and is overwritten by
        /// UpdateRepairDistColumnHeaders.
        /// </summary>
        protected string[] m_strRepairParamTypes = { "Repair Param 1", "Repair Param 2", "Repair Param 3" };
        protected Visibility m_visRepairCDFField = Visibility.Collapsed;
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        public event ConditionalElementEventHandler ConditionalElementSelected;
        public event ConditionalElementDeletedEventHandler ConditionalElementDeleted;
        public event EventHandler MaintenanceProfileCollectionUpdated;
        #endregion

        #region Construction
        public ConditionalGridViewModel(ConditionalGridCtrl ownerCtrl, string strXML, string strUserCustomizationsXML)
        {
            m_ownerCtrl = ownerCtrl;
            m_strUserCustomizationsXML = strUserCustomizationsXML ?? "";
            AllowNew = true;
            AllowEdit = true;
            AllowRemove = true;

            // The pick lists always offer their None and Create entries, sorted to the front.
            m_listMaintenanceProfiles.Add(new MaintenanceProfile { EntryTypeProp = MaintenanceProfile.EntryType.eNoneEntry });
            // The Create entry is a pick-list item without a tag, which
            // CreateMaintenanceProfileRequest skips when it searches by tag.
            m_listMaintenanceProfiles.Add(new MaintenanceProfile { EntryTypeProp = MaintenanceProfile.EntryType.eCreateEntry });
            // The distribution tables get only a None entry; there is no Create entry for them.
            m_listDistributionTables.Add(new DistributionTable { EntryTypeProp = DistributionTable.EntryType.eNoneEntry });

            LoadFromXML(strXML);
        }

        protected void LoadFromXML(string strXML)
        {
            try
            {
                m_bSuppressGUIUpdates = true;
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities in the host's XML are not fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strXML);
                XmlNode root = xmlDoc.DocumentElement;

                int nValue = 0;
                // Only the value 1 turns the flag on; any other number leaves it false.
                XMLUtils.GetAttributeValue(root, "CalcDisplayRepLogNormal", ref nValue, 0);
                m_bCalcDisplayRepLogNormal = (1 == nValue);
                XMLUtils.GetAttributeValue(root, "AllowAddActivityOnViewedItem", ref nValue, 0);
                m_bAllowAddActivityOnViewedItem = (1 == nValue);
                XMLUtils.GetAttributeValue(root, "DistributionParamPrecision", ref s_nDistributionParamPrecision, s_nDistributionParamPrecision);
                XMLUtils.GetAttributeValue(root, "RepairDataUnits", ref s_strRepairDataUnits, s_strRepairDataUnits);

                foreach (XmlNode node in root.SelectNodes(DESCDATA_DESCRIPTIONS + "/" + DESCDATA_DESCRIPTION))
                {
                    string strKey = "";
                    XMLUtils.GetAttributeValue(node, DESCDATA_ID, ref strKey, "");
                    // Assigning through the indexer lets a repeated ID keep the last text instead
                    // of throwing as Dictionary.Add would.
                    m_dictDescriptions[strKey] = node.InnerText;
                }
                foreach (XmlNode node in root.SelectNodes(DESCDATA_CATEGORIES + "/" + DESCDATA_CATEGORY))
                {
                    m_listCategories.Add(node.InnerText);
                }
                foreach (XmlNode node in root.SelectNodes(MaintenanceProfile.DESCDATA_MAINTENANCEPROFILES + "/" + MaintenanceProfile.DESCDATA_MAINTENANCEPROFILE))
                {
                    MaintenanceProfile profile = new MaintenanceProfile();
                    profile.LoadFromXML(node);
                    m_listMaintenanceProfiles.Add(profile);
                }
                // The profiles are sorted once all of them are read;
                // CreateMaintenanceProfileRequest sorts again after each change from the host.
                m_listMaintenanceProfiles.Sort();
                foreach (XmlNode node in root.SelectNodes(DistributionTable.DESCDATA_DISTRIBUTIONTABLES + "/" + DistributionTable.DESCDATA_DISTRIBUTIONTABLE))
                {
                    DistributionTable table = new DistributionTable();
                    table.LoadFromXML(node);
                    m_listDistributionTables.Add(table);
                }
                m_listDistributionTables.Sort();

                // The rows come last, because loading a row looks up the lists above.
                foreach (XmlNode node in root.SelectNodes(DESCDATA_CONDITIONALELEMENTS + "/" + ConditionalElement.DESCDATA_CONDITIONALELEMENTENTRY))
                {
                    ConditionalElement ce = new ConditionalElement(this, false);
                    ce.LoadFromXML(node, false);
                    // Each Add raises ListChanged, but the header and visibility updates are
                    // skipped here while suppression is on.
                    Add(ce);
                }
            }
            catch (Exception ex)
            {
                // A failure keeps the rows loaded so far, and is traced and shown instead of being
                // thrown, so the constructor still completes.
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
            finally
            {
                // The flag is cleared even after a failure, so the two updates below always get to
                // run.
                m_bSuppressGUIUpdates = false;
            }
            // These run only after suppression is off, because both methods return early while it
            // is on.
            UpdateRepairDistColumnHeaders();
            UpdateDisplayRepairCDFFieldDisplay();
        }

        /// <summary>
        /// The element as the host stores it: one element whose attributes are the row's fields.
        /// </summary>
        public string SaveToXML(ConditionalElement ce)
        {
            string strResult = "";
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                // The document holds a declaration and one root element, which ce.SaveToXML fills
                // through the ref parameter. On any exception the method returns an empty string.
                xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", null, null));
                XmlNode node = xmlDoc.CreateElement(ConditionalElement.DESCDATA_CONDITIONALELEMENTENTRY);
                ce.SaveToXML(ref node);
                xmlDoc.AppendChild(node);
                strResult = XMLUtils.GetXMLFromDocument(xmlDoc, false, false);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
            return strResult;
        }
        #endregion

        #region Statics
        public static int DistributionParamPrecision
        {
            get { return s_nDistributionParamPrecision; }
        }

        public static string RepairDataUnits
        {
            get { return s_strRepairDataUnits; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// The element whose triggers are shown; a new one is announced through
        /// ConditionalElementSelected.
        /// </summary>
        public ConditionalElement ActiveRecord
        {
            get { return m_activeRecord; }
            set
            {
                // A reference comparison, so assigning the already active element raises no
                // events.
                if (value != m_activeRecord)
                {
                    m_activeRecord = value;
                    OnPropertyChanged("ActiveRecord");
                    // The event may carry null when the active row is cleared, as RemoveItem does.
                    ConditionalElementSelected?.Invoke(this, new ConditionalElementEventArgs(m_activeRecord));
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
                // Null is stored as an empty string, and every set forwards the layout to the
                // host, even when it has not changed.
                m_strUserCustomizationsXML = value ?? "";
                m_ownerCtrl.SaveUserCustomizationRequest(m_strUserCustomizationsXML);
            }
        }

        public nint Win32Hwnd
        {
            get { return m_ownerCtrl.Win32Hwnd; }
        }

        public bool CalcDisplayRepLogNormal { get { return m_bCalcDisplayRepLogNormal; } }

        /// <summary>
        /// Set by the host when the grid shows the contents of one item, to which a pasted element
        /// is added.
        /// </summary>
        public bool AllowAddActivityOnViewedItem { get { return m_bAllowAddActivityOnViewedItem; } }

        /// <summary>
        /// True when some row is disabled through an ancestor, so that its effective state differs
        /// from its own flag.
        /// </summary>
        public bool HasModelAnyDisabledItems
        {
            // For an empty grid this is false.
            get { return this.Any(ce => !ce.AncestorEnabled); }
        }

        public List<MaintenanceProfile> MaintenanceProfiles { get { return m_listMaintenanceProfiles; } }
        public List<DistributionTable> DistributionTables { get { return m_listDistributionTables; } }

        public IEnumerable<string> MaintenanceProfilesForGrid
        {
            // The None and Create entries are included, in sorted list order.
            get { return m_listMaintenanceProfiles.Select(p => p.Description); }
        }

        public IEnumerable<string> RepairDistributionTablesForGrid
        {
            get
            {
                // Only the None entry and the repair-distribution tables are kept; tables of any
                // other kind are left out.
                return m_listDistributionTables.Where(t => DistributionTable.EntryType.eNoneEntry == t.EntryTypeProp
                                                           || DistributionTable.DistributionKindType.eRepairDistribution == t.DistributionKind)
                                               .Select(t => t.Description);
            }
        }

        public IEnumerable<string> CategoriesForGrid { get { return m_listCategories; } }

        public IEnumerable<string> RepairTypes
        {
            get
            {
                // Enum values whose text is empty are left out of the list; the rest keep enum
                // order.
                return Enum.GetValues(typeof(ConditionalElement.RepairType)).Cast<ConditionalElement.RepairType>()
                           .Select(t => ConditionalElement.GetRepairTypeText(t)).Where(s => s.Length > 0);
            }
        }

        public IEnumerable<string> EffectTypes
        {
            get
            {
                return Enum.GetValues(typeof(ConditionalElement.EffectType)).Cast<ConditionalElement.EffectType>()
                           .Select(t => ConditionalElement.GetEffectTypeText(t)).Where(s => s.Length > 0);
            }
        }

        /// <summary>
        /// Column titles of the three repair parameters: the parameter names when every row has
        /// the same repair type, otherwise "Repair Param n".
        /// </summary>
        public string RepairParam1Type { get { return m_strRepairParamTypes[0]; } }
        public string RepairParam2Type { get { return m_strRepairParamTypes[1]; } }
        public string RepairParam3Type { get { return m_strRepairParamTypes[2]; } }

        /// <summary>
        /// The CDF table column is shown only while some row uses a CDF table repair distribution.
        /// </summary>
        public Visibility DisplayRepairCDFField { get { return m_visRepairCDFField; } }
        #endregion

        #region List Maintenance
        /// <summary>
        /// A row removed from the grid is reported through ConditionalElementDeleted.
        /// </summary>
        protected override void RemoveItem(int index)
        {
            // The element is read before removal, because the index no longer refers to it
            // afterwards.
            ConditionalElement ce = this[index];
            base.RemoveItem(index);
            // The active record is cleared first, so ConditionalElementSelected with null fires
            // before ConditionalElementDeleted.
            if (ce == m_activeRecord)
            {
                ActiveRecord = null;
            }
            ConditionalElementDeleted?.Invoke(this, new ConditionalElementEventArgs(ce));
        }

        public void DeleteConditionalElement(ConditionalElement ce)
        {
            // Remove goes through RemoveItem, so this raises the same events; an element not in
            // the list leaves the list unchanged.
            Remove(ce);
        }

        public void SelectConditionalElementInGrid(int tagCE)
        {
            // When no row has the tag, the active record stays as it is.
            ConditionalElement ce = this.FirstOrDefault(c => c.Tag == tagCE);
            if (null != ce)
            {
                ActiveRecord = ce;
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
            // The key lookup comes first, so a column text that equals a key is replaced by that
            // key's text; for example, ¬^!A¬^! with no matching key comes back as "A".
            if (m_dictDescriptions.TryGetValue(strColumn, out strDescription))
            {
                return strDescription;
            }
            return strColumn.Replace("¬^!", "\"");
        }

        public DistributionTable GetDistributionTableByTag(int tagTable)
        {
            // Only real table entries match, so the None entry is never returned; the result is
            // null when no table has the tag.
            return m_listDistributionTables.Find(t => DistributionTable.EntryType.eDistributionTable == t.EntryTypeProp && t.Tag == tagTable);
        }

        /// <summary>
        /// An unknown repair type text gives eRepNone.
        /// </summary>
        public ConditionalElement.RepairType GetRepairTypeByString(string strRepairType)
        {
            foreach (ConditionalElement.RepairType repairType in Enum.GetValues(typeof(ConditionalElement.RepairType)))
            {
                string strText = ConditionalElement.GetRepairTypeText(repairType);
                // The comparison ignores case and skips values with empty text, so an empty input
                // matches nothing and falls through to eRepNone.
                if (strText.Length > 0 && 0 == string.Compare(strText, strRepairType, true))
                {
                    return repairType;
                }
            }
            return ConditionalElement.RepairType.eRepNone;
        }

        /// <summary>
        /// An unknown effect type text gives eCommon, the type of a new element.
        /// </summary>
        public ConditionalElement.EffectType GetEffectTypeByString(string strEffectType)
        {
            foreach (ConditionalElement.EffectType effectType in Enum.GetValues(typeof(ConditionalElement.EffectType)))
            {
                string strText = ConditionalElement.GetEffectTypeText(effectType);
                // The same case-insensitive match as for repair types, with empty-text values
                // skipped.
                if (strText.Length > 0 && 0 == string.Compare(strText, strEffectType, true))
                {
                    return effectType;
                }
            }
            return ConditionalElement.EffectType.eCommon;
        }
        #endregion

        #region Display
        /// <summary>
        /// A cell background that shows the parameter's name in grey, for parameters not yet set.
        /// </summary>
        public VisualBrush GetRepairParamTypeBrush(string strParamType)
        {
            VisualBrush brush;
            if (!m_dictLabelBrushes.TryGetValue(strParamType, out brush))
            {
                // A label is built only on the first request for a given text and is reused after
                // that.
                TextBlock textBlock = new TextBlock { Text = strParamType, Foreground = Brushes.Gray, FontStyle = FontStyles.Italic };
                brush = new VisualBrush(textBlock) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Center };
                m_dictLabelBrushes[strParamType] = brush;
            }
            return brush;
        }

        public void UpdateRepairDistColumnHeaders()
        {
            // Nothing is done while loading or when there are no rows, so the titles keep their
            // previous values.
            if (m_bSuppressGUIUpdates || 0 == Count)
                return;
            // For example, rows with repair types A, A, A give one distinct type and titles from
            // that type, while A, B gives the defaults "Repair Param 1" to "Repair Param 3".
            List<ConditionalElement.RepairType> listTypes = this.Select(ce => (ConditionalElement.RepairType)ce.RepairTypeInt).Distinct().ToList();
            bool bOneType = (1 == listTypes.Count);
            m_strRepairParamTypes[0] = bOneType ? ConditionalElement.GetRepairParam1Type(this, listTypes[0]) : "Repair Param 1";
            m_strRepairParamTypes[1] = bOneType ? ConditionalElement.GetRepairParam2Type(this, listTypes[0]) : "Repair Param 2";
            m_strRepairParamTypes[2] = bOneType ? ConditionalElement.GetRepairParam3Type(this, listTypes[0]) : "Repair Param 3";
            OnPropertyChanged("RepairParam1Type");
            OnPropertyChanged("RepairParam2Type");
            OnPropertyChanged("RepairParam3Type");
        }

        public void UpdateDisplayRepairCDFFieldDisplay()
        {
            if (m_bSuppressGUIUpdates)
                return;
            // Any is false for an empty grid, so the column is collapsed.
            m_visRepairCDFField = this.Any(ce => ce.RepairDistTypeIsCDF) ? Visibility.Visible : Visibility.Collapsed;
            OnPropertyChanged("DisplayRepairCDFField");
        }

        protected void OnPropertyChanged(string strPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(strPropertyName));
        }
        #endregion

        #region Host Requests
        /// <summary>
        /// Asks the host to create or edit a maintenance profile; on success profile is the pick
        /// list entry with the tag the host returned, updated from the host's XML.
        /// </summary>
        public bool CreateMaintenanceProfileRequest(ConditionalElement ce, ref MaintenanceProfile profile)
        {
            int tagProfile = 0;
            string strXML = "";
            // When the host answers false, nothing changes and the caller's profile is left as it
            // was.
            if (!m_ownerCtrl.CreateMaintenanceProfileRequest(ce, ref tagProfile, ref strXML))
                return false;
            // The type check keeps the tagless None and Create entries out of the match; an
            // unknown tag leads to a new entry below.
            profile = m_listMaintenanceProfiles.Find(p => MaintenanceProfile.EntryType.eMaintenanceProfile == p.EntryTypeProp && p.Tag == tagProfile);
            if (null == profile)
            {
                profile = new MaintenanceProfile();
                m_listMaintenanceProfiles.Add(profile);
            }
            // An empty XML answer leaves the profile's fields as they are, apart from the tag set
            // below.
            if (!string.IsNullOrEmpty(strXML))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(strXML);
                profile.LoadFromXML(xmlDoc.DocumentElement);
            }
            // The tag is assigned only when the host returned a real one, so an entry created here
            // otherwise keeps its default tag.
            if (GUI32.kNULLTAG != tagProfile)
            {
                profile.Tag = tagProfile;
            }
            m_listMaintenanceProfiles.Sort();
            // Subscribers are notified only after sorting, so they see the final order.
            MaintenanceProfileCollectionUpdated?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public void PostCommandToCommandSource(uint cmdID)
        {
            // This and the methods below pass the request straight on to the owning control, which
            // deals with the host.
            m_ownerCtrl.PostCommandToCommandSource(cmdID);
        }

        public void SetSelection(List<int> listTags)
        {
            m_ownerCtrl.SetSelection(listTags);
        }

        public void ShowProperties(ConditionalElement ce, string strTab)
        {
            m_ownerCtrl.ShowProperties(ce, strTab);
        }

        public void DisplaySelectConditionalElement(ConditionalElement ce)
        {
            m_ownerCtrl.DisplaySelectConditionalElement(ce);
        }
        #endregion
    }
}

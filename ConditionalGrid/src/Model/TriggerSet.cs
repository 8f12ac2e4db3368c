/*
 * Holds one condition group as both a tree node and a grid row: a primary logic (all triggers, or
 * any N of them) and an optional secondary logic joined by AND, each mirrored into the TriggerInfo
 * child at index 0 or 1. Edits made through the property setters push the new value into that
 * child, raise change notices for the dependent display properties and tell the owning view model.
 * LoadFromXML fills the group fields from attributes before it rebuilds the children from the
 * child nodes. SaveToXML writes the group attributes, and GetTreeInfoString builds the label shown
 * in the tree.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Xml;
using OBBEBEX.Shared;


namespace ConditionalGrid.Model
{
    public class TriggerSet : TriggerTreeBusinessEntity
    {
        #region Public v-bles.

        /// <summary>
        /// Attribute names on the TriggerSet XML element; values are stored as numbers, with logic
        /// types as their integer enum value and the secondary flag as 1 or 0.
        /// </summary>
        public const string DESCDATA_TRIGGERSET_PRIMARYLOGIC = "PrimaryCondLogic";
        public const string DESCDATA_TRIGGERSET_PRIMARYNUMBER = "PrimaryCondPartial";
        public const string DESCDATA_TRIGGERSET_PRIMARYNUMTRIGGERS = "PrimaryCondNumTriggers";
        public const string DESCDATA_TRIGGERSET_USESECONDARYLOGIC = "UseSecondaryCondLogic";
        public const string DESCDATA_TRIGGERSET_SECONDARYLOGIC = "SecondaryCondLogic";
        public const string DESCDATA_TRIGGERSET_SECONDARYNUMBER = "SecondaryCondPartial";
        public const string DESCDATA_TRIGGERSET_SECONDARYNUMTRIGGERS = "SecondaryCondNumTriggers";

        #endregion

        #region Protected v-bles.

        /// <summary>
        /// Position given at construction; exposed read-only through SetIndex and not changed
        /// elsewhere in this class.
        /// </summary>
        protected int _nSetIndex;

        /// <summary>
        /// Primary and secondary logic; each is copied into the child TriggerInfo at the same
        /// position (0 or 1) whenever it changes through its setter.
        /// </summary>
        protected TriggerInfo.LogicType _logicState1;
        protected TriggerInfo.LogicType _logicState2;

        /// <summary>
        /// Count N for an "Any N of" primary logic; it is kept while the logic is All, where the
        /// display hides it.
        /// </summary>
        protected int _nAnyOf1;
        /// <summary>
        /// Trigger count shown as "of N" and in the tree label; set by its setter or from XML,
        /// separately from the child's own count that NumDirectTriggers1 reads.
        /// </summary>
        protected int _nNumExpandedTriggers1;

        protected int _nAnyOf2;
        protected int _nNumExpandedTriggers2;

        /// <summary>
        /// Turns on the second condition group; when false the secondary display strings are empty
        /// and its cells hidden, but the secondary fields keep their values.
        /// </summary>
        protected bool _bUsingSecondaryLogic;

        /// <summary>
        /// Told through TriggerSetUpdatedInGrid after each logic, number or flag change; when null,
        /// that notice is skipped.
        /// </summary>
        protected TriggerGridViewModel _ownerVM;

        #endregion

        #region Public getters/setters

        public int SetIndex
        {
            get { return _nSetIndex; }
        }

        /// <summary>
        /// Tree nodes show the same text as the tree info string, rebuilt on every read.
        /// </summary>
        public override string NodeTitle
        {
            get
            {
                return TreeInfoString;
            }
        }

        [DisplayName("Logic")]
        public TriggerInfo.LogicType LogicState1
        {
            get { return _logicState1; }
            // Equal values return early, so no notices fire and the view model is not told. The
            // child at index 0 is updated only if it exists, and the extra notices refresh the
            // Number column because both its text and its editability depend on the logic.
            set
            {
                if (value != LogicState1)
                {
                    _logicState1 = value;

                    if (m_triggerInfoItems.Count > 0)
                        m_triggerInfoItems[0].LogicState = _logicState1;

                    OnNotifyPropertyChanged("LogicState1", true);
                    OnNotifyPropertyChanged("NumberOf1NotApplicable", true);
                    OnNotifyPropertyChanged("NumberOf1String", true);

                    if (_ownerVM != null)
                        _ownerVM.TriggerSetUpdatedInGrid(this);
                }
            }
        }

        [DisplayName("Number")]
        public int NumberOf1
        {
            get { return _nAnyOf1; }
            // There is no range check here: any integer, including zero or a negative one, is
            // stored and pushed to the child at index 0.
            set
            {
                if (value != NumberOf1)
                {
                    _nAnyOf1 = value;

                    if (m_triggerInfoItems.Count > 0)
                        m_triggerInfoItems[0].AnyOf = _nAnyOf1;

                    OnNotifyPropertyChanged("NumberOf1", true);
                    OnNotifyPropertyChanged("NumberOf1String", true);

                    if (_ownerVM != null)
                        _ownerVM.TriggerSetUpdatedInGrid(this);
                }
            }
        }

        [DisplayName("Number")]
        public string NumberOf1String
        {
            // Empty for All, where a count does not apply; for Any with _nAnyOf1 = 2 it returns
            // "2".
            get
            {
                if (TriggerInfo.LogicType.eAll == LogicState1)
                    return "";
                else
                    return _nAnyOf1.ToString();
            }
            // Text that is not an integer, including null mapped to empty, leaves the count
            // unchanged; "3" goes through NumberOf1 and so notifies exactly like a typed number.
            set
            {
                if (value == null) value = "";

                int nVal = 0;

                if (int.TryParse(value, out nVal))
                    NumberOf1 = nVal;
            }
        }

        public bool NumberOf1NotApplicable
        {
            get { return (TriggerInfo.LogicType.eAll == LogicState1); }
        }

        [DisplayName("Logic")]
        public string LogicState1String
        {
            // Any with a count of 2 gives "Any 2 of"; every other logic value gives "All".
            get
            {
                if (LogicState1 == TriggerInfo.LogicType.eAny)
                    return String.Format("Any {0} of", _nAnyOf1);
                else
                    return "All";
            }
        }

        public int NumTriggers1
        {
            get { return _nNumExpandedTriggers1; }
            // Unlike the logic setters, this touches neither the children nor the owner view
            // model; it only refreshes the count and its text.
            set
            {
                if (value != NumTriggers1)
                {
                    _nNumExpandedTriggers1 = value;
                    OnNotifyPropertyChanged("NumTriggers1", true);
                    OnNotifyPropertyChanged("NumTriggers1String", true);
                }
            }
        }

        [DisplayName("Triggers")]
        public string NumTriggers1String
        {
            get
            {
                return string.Format("of {0}", _nNumExpandedTriggers1);
            }
        }

        /// <summary>
        /// Read from the first child rather than from _nNumExpandedTriggers1, so the two can
        /// differ; it is 0 when there is no child.
        /// </summary>
        public int NumDirectTriggers1
        {
            get { return GetNumTriggers(0); }
        }

        [DisplayName("And")]
        public bool UsingSecondaryLogic
        {
            get { return _bUsingSecondaryLogic; }
            // Raises notices for every secondary display property, because each of them returns
            // empty or hidden while this flag is off.
            set
            {
                if (value != UsingSecondaryLogic)
                {
                    _bUsingSecondaryLogic = value;
                    OnNotifyPropertyChanged("UsingSecondaryLogic", true);
                    OnNotifyPropertyChanged("UsingSecondaryLogicString", true);
                    OnNotifyPropertyChanged("LogicState2Visibility", true);
                    OnNotifyPropertyChanged("NumberOf2String", true);
                    OnNotifyPropertyChanged("NumTriggers2String", true);

                    if (_ownerVM != null)
                        _ownerVM.TriggerSetUpdatedInGrid(this);
                }
            }
        }

        [DisplayName("And")]
        public string UsingSecondaryLogicString
        {
            get
            {
                if (_bUsingSecondaryLogic)
                    return "And";
                else
                    return "";
            }
        }

        [DisplayName("Logic")]
        public TriggerInfo.LogicType LogicState2
        {
            get { return _logicState2; }
            set
            {
                if (value != LogicState2)
                {
                    _logicState2 = value;

                    if (m_triggerInfoItems.Count > 1)
                        m_triggerInfoItems[1].LogicState = _logicState2;

                    OnNotifyPropertyChanged("LogicState2", true);
                    OnNotifyPropertyChanged("NumberOf2NotApplicable", true);
                    OnNotifyPropertyChanged("NumberOf2String", true);

                    if (_ownerVM != null)
                        _ownerVM.TriggerSetUpdatedInGrid(this);
                }
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed, so the secondary cells keep their space in the layout
        /// while the flag is off.
        /// </summary>
        public Visibility LogicState2Visibility
        {
            get
            {
                if (!_bUsingSecondaryLogic)
                    return Visibility.Hidden;
                else
                    return Visibility.Visible;
            }
        }

        [DisplayName("Logic")]
        public string LogicState2String
        {
            get
            {
                if (LogicState2 == TriggerInfo.LogicType.eAny)
                    return String.Format("Any {0} of", _nAnyOf2);
                else
                    return "All";
            }
        }

        [DisplayName("Number")]
        public int NumberOf2
        {
            get { return _nAnyOf2; }
            set 
            {
                if (value != NumberOf2)
                {
                    _nAnyOf2 = value;

                    if (m_triggerInfoItems.Count > 1)
                        m_triggerInfoItems[1].AnyOf = _nAnyOf2;

                    OnNotifyPropertyChanged("NumberOf2", true);
                    OnNotifyPropertyChanged("NumberOf2String", true);

                    if (_ownerVM != null)
                        _ownerVM.TriggerSetUpdatedInGrid(this);
                }
            }
        }

        [DisplayName("Number")]
        public string NumberOf2String
        {
            get
            {
                // Shows a count only when the secondary group is on and set to Any; for example,
                // flag on, Any and _nAnyOf2 = 4 gives "4", and every other case gives empty.
                if (!_bUsingSecondaryLogic || LogicState2 != TriggerInfo.LogicType.eAny)
                    return "";
                else
                    return _nAnyOf2.ToString();
            }
            set
            {
                if (value == null) value = "";

                int nVal = 0;

                if (int.TryParse(value, out nVal))
                    NumberOf2 = nVal;
            }
        }

        public bool NumberOf2NotApplicable
        {
            // Depends on the logic alone, not on UsingSecondaryLogic.
            get { return (TriggerInfo.LogicType.eAll == LogicState2); }
        }

        public int NumTriggers2
        {
            get { return _nNumExpandedTriggers2; }
            set
            {
                if (value != NumTriggers2)
                {
                    _nNumExpandedTriggers2 = value;
                    OnNotifyPropertyChanged("NumTriggers2", true);
                    OnNotifyPropertyChanged("NumTriggers2String", true);
                }
            }
        }

        [DisplayName("Triggers")]
        public string NumTriggers2String
        {
            get
            {
                // Empty while the secondary group is off, even when a count is stored.
                if (!UsingSecondaryLogic)
                    return "";
                else
                    return string.Format("of {0}", _nNumExpandedTriggers2);
            }
        }

        public int NumDirectTriggers2
        {
            get { return GetNumTriggers(1); }
        }

        public string TreeInfoString
        {
            get { return GetTreeInfoString(); }
        }

        public ObservableCollection<TriggerInfo> TriggerInfoItems
        {
            get { return m_triggerInfoItems; }
            set
            {
                if (value != TriggerInfoItems)
                {
                    m_triggerInfoItems = value;
                    OnNotifyPropertyChanged("TriggerInfoItems", true);
                }
            }
        }

        public TriggerGridViewModel OwnerVM
        {
            get { return _ownerVM; }
            set { _ownerVM = value; }
        }

        #endregion

        #region Protected v-bles.

        /// <summary>
        /// Children of this node: index 0 holds the primary TriggerInfo and index 1 the secondary
        /// one; the setters above index into it directly.
        /// </summary>
        protected ObservableCollection<TriggerInfo> m_triggerInfoItems = new ObservableCollection<TriggerInfo>();
        #endregion
        
        #region Constructor(s).

        /// <summary>
        /// The model and parent go to the base tree entity; the child collection starts empty and
        /// the logic fields start at their default values.
        /// </summary>
        public TriggerSet(ITreeHostingViewModel model, TreeCompatibleBusinessEntity parent, int nSetIndex)
            : base(model, parent)
        {
            _nSetIndex = nSetIndex;
        }
        #endregion

        #region Public/Protected functions.

       

        /// <summary>
        /// Every assignment goes through the public setters, so each one raises change notices and
        /// updates any existing child at index 0 or 1; logic, number and flag changes also notify
        /// the owner view model, except with bUpdating, when the host's reply to an update is
        /// loaded and must not be sent back to it.
        /// </summary>
        public  void LoadFromXML(XmlNode node, bool bUpdating = false)
        {
            TriggerInfo triggerInfo = null;
            int val = 0;
            bool bSuppressedBefore = (_ownerVM != null) && _ownerVM.SuppressGUIUpdates;

            try
            {
                if (bUpdating && _ownerVM != null)
                    _ownerVM.SuppressGUIUpdates = true;

                // The same val is reused for each attribute, with 0 passed as the default value.
                XMLUtils.GetAttributeValue(node, DESCDATA_TRIGGERSET_PRIMARYLOGIC, ref val, 0);
                LogicState1 = (TriggerInfo.LogicType)val;

                XMLUtils.GetAttributeValue(node, DESCDATA_TRIGGERSET_PRIMARYNUMBER, ref val, 0);
                NumberOf1 = val;

                XMLUtils.GetAttributeValue(node, DESCDATA_TRIGGERSET_PRIMARYNUMTRIGGERS, ref val, 0);
                NumTriggers1 = val;

                XMLUtils.GetAttributeValue(node, DESCDATA_TRIGGERSET_USESECONDARYLOGIC, ref val, 0);
                // Only 1 turns the secondary group on; 0 or any other number leaves it off.
                UsingSecondaryLogic = (val == 1);

                XMLUtils.GetAttributeValue(node, DESCDATA_TRIGGERSET_SECONDARYLOGIC, ref val, 0);
                LogicState2 = (TriggerInfo.LogicType)val;

                XMLUtils.GetAttributeValue(node, DESCDATA_TRIGGERSET_SECONDARYNUMBER, ref val, 0);
                NumberOf2 = val;

                XMLUtils.GetAttributeValue(node, DESCDATA_TRIGGERSET_SECONDARYNUMTRIGGERS, ref val, 0);
                NumTriggers2 = val;

                // Load the data for each of the trigger infos.

                m_triggerInfoItems.Clear();

                // The group fields are set before the children are rebuilt because each new child
                // is built from them; index 1 picks the primary values and any later index the
                // secondary ones.
                int nTrigInfoIndex = 1;

                foreach (XmlNode childTrigInfoNode in node.ChildNodes)
                {
                    // Create and load the data for the trigger info item.

                    TriggerInfo.LogicType logicType = (nTrigInfoIndex == 1) ? _logicState1 : _logicState2;
                    int nAnyOf = (nTrigInfoIndex == 1) ? _nAnyOf1 : _nAnyOf2;
                    int nNumTriggers = (nTrigInfoIndex == 1) ? _nNumExpandedTriggers1 : _nNumExpandedTriggers2;

                    // Children get a zero-based index, so the first child node becomes index 0,
                    // matching the positions the setters write to.
                    triggerInfo = new TriggerInfo(_model, this, logicType, nAnyOf, nNumTriggers, nTrigInfoIndex - 1);
                    triggerInfo.LoadFromXML(childTrigInfoNode);

                    m_triggerInfoItems.Add(triggerInfo);

                    nTrigInfoIndex++;
                }
            }
            catch (Exception exc)
            {
                // On failure, the fields and children already loaded stay as they are; the error
                // is traced and shown to the user, not rethrown.
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ConditionalGridCtrl.ProductName);
            }
            finally
            {
                if (_ownerVM != null)
                    _ownerVM.SuppressGUIUpdates = bSuppressedBefore;
            }
        }


        /// <summary>
        /// Builds a new document holding only an XML declaration and one TriggerSet element with
        /// the five group attributes, and returns it as a string; on failure it shows the error and
        /// returns the empty string.
        /// </summary>
        public  string SaveToXML()
        {
            string sXMLDoc = "";
            XmlNode triggerSetNode = null;

            try
            {
                XmlDocument xmldoc = new XmlDocument();
                XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmldoc.NameTable);
                xmldoc.AppendChild(xmldoc.CreateXmlDeclaration("1.0", null, null));

                triggerSetNode = xmldoc.CreateElement("TriggerSet");

                XMLUtils.SetAttributeValue(triggerSetNode, DESCDATA_TRIGGERSET_PRIMARYLOGIC, (int)_logicState1);
                XMLUtils.SetAttributeValue(triggerSetNode, DESCDATA_TRIGGERSET_PRIMARYNUMBER, _nAnyOf1);
                XMLUtils.SetAttributeValue(triggerSetNode, DESCDATA_TRIGGERSET_USESECONDARYLOGIC, _bUsingSecondaryLogic ? 1 : 0);
                XMLUtils.SetAttributeValue(triggerSetNode, DESCDATA_TRIGGERSET_SECONDARYLOGIC, (int)_logicState2);
                XMLUtils.SetAttributeValue(triggerSetNode, DESCDATA_TRIGGERSET_SECONDARYNUMBER, _nAnyOf2);

                xmldoc.AppendChild(triggerSetNode);

                sXMLDoc = XMLUtils.GetXMLFromDocument(xmldoc, false, false);

            }
            catch (Exception exc)
            {
                Trace.WriteLine(exc.Message + exc.StackTrace);
                MessageBox.Show(exc.Message, ConditionalGridCtrl.ProductName);
            }
            return sXMLDoc;
        }

        /// <summary>
        /// Returns 0 for an index outside the collection or for a null entry, so callers may ask
        /// for the secondary group when only one child exists.
        /// </summary>
        public int GetNumTriggers(int nSetIndex)
        {
            int nNumTriggers = 0;

            if (nSetIndex >= 0 && nSetIndex < m_triggerInfoItems.Count)
            {
                if (m_triggerInfoItems[nSetIndex] != null)
                    nNumTriggers = m_triggerInfoItems[nSetIndex].NumTriggers;
            }
            return nNumTriggers;
        }

        /// <summary>
        /// Example: Any with count 2 and NumTriggers1 = 3, with the secondary group on as All and
        /// NumTriggers2 = 1, gives "Any 2 of (3 triggers) AND All (1 trigger)".
        /// </summary>
        public string GetTreeInfoString()
        {
            string sTreeInfoString = "";
            string sPlural = "";

            int nNumTriggers = NumTriggers1;
            sTreeInfoString = this.LogicState1String;
            // Plural suffix for every count except 1, including 0.
            sPlural = (nNumTriggers != 1) ? "s" : "";
            sTreeInfoString += string.Format(" ({0} trigger{1})", nNumTriggers.ToString(), sPlural);

            if (_bUsingSecondaryLogic)
            {
                sTreeInfoString += " AND ";
                sTreeInfoString += this.LogicState2String;
                nNumTriggers = NumTriggers2;
                sPlural = (nNumTriggers != 1) ? "s" : "";
                sTreeInfoString += string.Format(" ({0} trigger{1})", nNumTriggers.ToString(), sPlural);
            }
            
            return sTreeInfoString;
        }

        /// <summary>
        /// Expands this node first, then each child recursively through its own ExpandAll.
        /// </summary>
        public override void ExpandAll()
        {
            this.IsExpanded = true;

            foreach (TriggerInfo info in m_triggerInfoItems)
            {
                info.ExpandAll();
            }
        }
        #endregion
    }
}

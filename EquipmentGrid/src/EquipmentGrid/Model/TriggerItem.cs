/*
 * Represents one trigger of a failure mode as a bindable item: its tag, type and description, and,
 * when it sits inside an enclosure, that enclosure's tag, hierarchy type and description.
 * LoadFromXML fills all of these from an XML element. It is used both when TriggerData creates the
 * item and when EditTrigger reloads it after the view model edits it. Edit and delete are exposed
 * as commands that are disabled while the trigger is enclosed. Delete asks the user to confirm and
 * then hands the item to its owning TriggerData. The icon and description properties come from the
 * type and are refreshed through change notifications whenever the type changes.
 */
namespace EquipmentGrid.Model
{
    using OBBEBEX.Shared;
    using OBBEBEX.Shared.EquipmentGrid;
    using OBBEBEX.Shared.MVVMHelper;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Input;
    using System.Xml;

    public class TriggerItem : BusinessEntity
    {
        /// <summary>
        /// Both command fields are built lazily by their properties and kept for the life of the
        /// item.
        /// </summary>
        private DelegateCommand m_cmdDeleteTrigger;
        private DelegateCommand m_cmdEditTrigger;
        protected FailureMode m_failureMode;
        protected GUI32.HierTypeConstants m_nEnclosureTypeID;
        protected EquipmentGridViewModel m_viewModel;
        /// <summary>
        /// The owning list. DeleteTrigger does nothing when it is null.
        /// </summary>
        protected TriggerData m_ownerData;
        protected int m_tag;
        /// <summary>
        /// The enclosure tag. IsEnclosed compares it with GUI32.kNULLTAG.
        /// </summary>
        protected int m_tagEnclosure;
        protected string m_strDescription = "";
        protected string m_strEnclosureDescription = "";
        /// <summary>
        /// Static, so one cached image per trigger type is shared by every TriggerItem.
        /// </summary>
        protected static Dictionary<TriggerType, System.Drawing.Image> s_dictTypeImages = new Dictionary<TriggerType, System.Drawing.Image>();
        protected TriggerType m_triggerType;

        /// <summary>
        /// Attribute names for the trigger element; LoadFromXML reads the values from these
        /// attributes.
        /// </summary>
        private const string DESCDATA_TRIGGER = "trigger";
        private const string DESCDATA_TRIGGERDESC = "description";
        private const string DESCDATA_TRIGGERENCLOSUREDESC = "encdesc";
        private const string DESCDATA_TRIGGERENCLOSURETAG = "enctag";
        private const string DESCDATA_TRIGGERENCLOSURETYPE = "enctype";
        private const string DESCDATA_TRIGGERTAG = "tagItem";
        private const string DESCDATA_TRIGGERTYPE = "type";

        public TriggerItem(TriggerData ownerData, EquipmentGridViewModel viewModel, FailureMode failureMode)
        {
            m_ownerData = ownerData;
            m_viewModel = viewModel;
            m_failureMode = failureMode;
        }

        /// <summary>
        /// Loads the icon once per type and reuses the cached image after that. eUnknown, or any
        /// value outside the enum, matches no case, leaves the URI null and yields no image.
        /// </summary>
        protected System.Drawing.Image GetTriggerTypeIcon()
        {
            // Looked up first; a missing entry and a null entry both fall through to loading.
            System.Drawing.Image image = null;
            if (s_dictTypeImages.ContainsKey(m_triggerType))
            {
                image = s_dictTypeImages[m_triggerType];
            }
            if (image == null)
            {
                Uri uriResource = null;
                switch (m_triggerType)
                {
                    case TriggerType.eConditional:
                        uriResource = new Uri("/EquipmentGridCtrl;component/Resources/type_ce.bmp", UriKind.Relative);
                        break;

                    case TriggerType.eSubnetworkOpening:
                        uriResource = new Uri("/EquipmentGridCtrl;component/Resources/type_subnet.bmp", UriKind.Relative);
                        break;

                    case TriggerType.ePlannedRenewalInit:
                        uriResource = new Uri("/EquipmentGridCtrl;component/Resources/type_pr_init.bmp", UriKind.Relative);
                        break;

                    case TriggerType.ePlannedRenewalAffected:
                        uriResource = new Uri("/EquipmentGridCtrl;component/Resources/type_pr_aff.bmp", UriKind.Relative);
                        break;
                }
                if (uriResource == null)
                {
                    return null;
                }
                // The Drawing image is built from the stream while it is still open, then copied
                // into a bitmap so that it no longer depends on the stream.
                using (var stream = Application.GetResourceStream(uriResource).Stream)
                using (var streamImage = System.Drawing.Image.FromStream(stream))
                {
                    image = new System.Drawing.Bitmap(streamImage);
                }
                // Stored so that later calls for the same type return this instance without
                // reading the resource again.
                s_dictTypeImages[m_triggerType] = image;
            }
            return image;
        }

        /// <summary>
        /// Example: type eConditional with enclosure description "Main" gives "Conditional Event
        /// Trigger enclosed by X 'Main'", where X is the label GUI32.GetHierTypeLabel returns for
        /// the enclosure type. With an empty enclosure description only the type text is returned,
        /// even when IsEnclosed is true.
        /// </summary>
        public string GetTriggerTypeDescWithEnclosureInfo()
        {
            string strEnclosureText = "";
            if (m_strEnclosureDescription.Length > 0)
            {
                strEnclosureText = string.Format(" enclosed by {0} '{1}'", OBBEBEX.Shared.GUI32.GetHierTypeLabel(m_nEnclosureTypeID), m_strEnclosureDescription);
            }
            return string.Format("{0}{1}", GetTriggerTypeDesc(), strEnclosureText);
        }

        /// <summary>
        /// eUnknown and values outside the enum match no case and give an empty string.
        /// </summary>
        public string GetTriggerTypeDesc()
        {
            string strTypeDesc = "";
            switch (m_triggerType)
            {
                case TriggerType.eConditional:
                    strTypeDesc = "Conditional Event Trigger";
                    break;

                case TriggerType.eSubnetworkOpening:
                    strTypeDesc = "Subnet Opening Trigger";
                    break;

                case TriggerType.ePlannedRenewalInit:
                    strTypeDesc = "Planned Renewal - Initiating";
                    break;

                case TriggerType.ePlannedRenewalAffected:
                    strTypeDesc = "Planned Renewal - Affected";
                    break;
            }
            return strTypeDesc;
        }

        /// <summary>
        /// Both can-execute checks read IsEnclosed each time the command is queried, so an enclosed
        /// trigger can be neither deleted nor edited from the grid.
        /// </summary>
        private bool CanDeleteTrigger
        {
            get
            {
                return (!IsEnclosed);
            }
        }

        private bool CanEditTrigger
        {
            get
            {
                return (!IsEnclosed);
            }
        }

        /// <summary>
        /// The execute delegate ignores its parameter.
        /// </summary>
        public ICommand DeleteTriggerCommand
        {
            get
            {
                if (m_cmdDeleteTrigger == null)
                {
                    m_cmdDeleteTrigger = new DelegateCommand(delegate (object param)
                    {
                        DeleteTrigger();
                    }, delegate (object param)
                    {
                        return CanDeleteTrigger;
                    });
                }
                return m_cmdDeleteTrigger;
            }
        }

        /// <summary>
        /// Gives the reason the delete command is disabled, using the same enclosure label and
        /// description as the type text.
        /// </summary>
        public string DeleteTriggerToolTip
        {
            get
            {
                string strToolTip = "Delete Trigger";
                if (IsEnclosed)
                {
                    strToolTip = string.Format("Cannot delete trigger as it enclosed by {0} '{1}'", OBBEBEX.Shared.GUI32.GetHierTypeLabel(m_nEnclosureTypeID), m_strEnclosureDescription);
                }
                return strToolTip;
            }
        }

        public string Description
        {
            get
            {
                return m_strDescription;
            }
            set
            {
                // Each setter compares with the current value first, so assigning an equal value
                // raises no notification. Reloading unchanged values through LoadFromXML therefore
                // notifies nothing.
                if (value != Description)
                {
                    m_strDescription = value;
                    OnNotifyPropertyChanged("Description", true);
                }
            }
        }

        /// <summary>
        /// The failure mode passed to the constructor. TriggerData.DeleteTriggerRequest forwards it
        /// to the view model.
        /// </summary>
        public FailureMode FailureModeOwner
        {
            get
            {
                return m_failureMode;
            }
        }

        public ICommand EditTriggerCommand
        {
            get
            {
                if (m_cmdEditTrigger == null)
                {
                    m_cmdEditTrigger = new DelegateCommand(delegate (object param)
                    {
                        EditTrigger();
                    }, delegate (object param)
                    {
                        return CanEditTrigger;
                    });
                }
                return m_cmdEditTrigger;
            }
        }

        public string EditTriggerToolTip
        {
            get
            {
                string strToolTip = "Edit Trigger";
                if (IsEnclosed)
                {
                    strToolTip = string.Format("Cannot edit trigger as it enclosed by {0} '{1}'", OBBEBEX.Shared.GUI32.GetHierTypeLabel(m_nEnclosureTypeID), m_strEnclosureDescription);
                }
                return strToolTip;
            }
        }

        public int EnclosureTag
        {
            get
            {
                return m_tagEnclosure;
            }
            set
            {
                if (value != EnclosureTag)
                {
                    m_tagEnclosure = value;
                    OnNotifyPropertyChanged("EnclosureTag", true);
                }
            }
        }

        public string EnclosureDescription
        {
            get
            {
                return m_strEnclosureDescription;
            }
            set
            {
                if (value != EnclosureDescription)
                {
                    m_strEnclosureDescription = value;
                    OnNotifyPropertyChanged("EnclosureDescription", true);
                }
            }
        }

        public GUI32.HierTypeConstants EnclosureTypeID
        {
            get
            {
                return m_nEnclosureTypeID;
            }
            set
            {
                if (value != EnclosureTypeID)
                {
                    m_nEnclosureTypeID = value;
                    OnNotifyPropertyChanged("EnclosureTypeID", true);
                }
            }
        }

        public bool IsEnclosed
        {
            get
            {
                // True for any enclosure tag other than GUI32.kNULLTAG. It drives the enabled
                // state of both commands and the text of both tooltips.
                return (m_tagEnclosure != GUI32.kNULLTAG);
            }
        }

        /// <summary>
        /// All six attributes are read into locals before any property is set, so a read that
        /// throws leaves the item as it was. The exception is traced and shown to the user rather
        /// than passed to the caller. Missing attributes take the given defaults: 0 for the tags
        /// and the type (type 0 is eUnknown), empty text for the descriptions, and
        /// kHIERTYPE_INVALID for the enclosure type.
        /// </summary>
        public void LoadFromXML(XmlNode nodeTrigger)
        {
            int triggerTag = 0;
            int nTriggerType = 0;
            string strDesc = "";
            int enclosureTag = 0;
            string strEnclosureDesc = "";
            GUI32.HierTypeConstants nEnclosureType = GUI32.HierTypeConstants.kHIERTYPE_INVALID;
            try
            {
                OBBEBEX.Shared.XMLUtils.GetAttributeValue(nodeTrigger, DESCDATA_TRIGGERTAG, ref triggerTag, 0);
                OBBEBEX.Shared.XMLUtils.GetAttributeValue(nodeTrigger, DESCDATA_TRIGGERTYPE, ref nTriggerType, 0);
                OBBEBEX.Shared.XMLUtils.GetAttributeValue(nodeTrigger, DESCDATA_TRIGGERDESC, ref strDesc, "");

                OBBEBEX.Shared.XMLUtils.GetAttributeValue(nodeTrigger, DESCDATA_TRIGGERENCLOSURETAG, ref enclosureTag, 0);
                OBBEBEX.Shared.XMLUtils.GetAttributeValue(nodeTrigger, DESCDATA_TRIGGERENCLOSURETYPE, ref nEnclosureType, GUI32.HierTypeConstants.kHIERTYPE_INVALID);
                OBBEBEX.Shared.XMLUtils.GetAttributeValue(nodeTrigger, DESCDATA_TRIGGERENCLOSUREDESC, ref strEnclosureDesc, "");

                // Assigned through the setters so that bindings are told about each changed value.
                Tag = triggerTag;
                // The integer is cast without a check, so a value outside the enum is stored as it
                // is and later yields no description and no icon.
                TriggerTypeProp = (TriggerType)nTriggerType;
                Description = strDesc;
                EnclosureTag = enclosureTag;
                EnclosureTypeID = nEnclosureType;
                EnclosureDescription = strEnclosureDesc;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, EquipmentGridCtrl.ProductName);
            }
        }

        public void EditTrigger()
        {
            XmlDocument xmlDoc = null;
            string strDescData = "";
            try
            {
                // The current type and tag identify the trigger. On success strDescData holds the
                // new XML description, which is loaded into this same item rather than into a new
                // one.
                if (m_viewModel.EditTriggerRequest(m_failureMode, TriggerTypeProp, Tag, ref strDescData))
                {
                    xmlDoc = new XmlDocument();
                    // External resources named in the text are not fetched.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(new System.IO.StringReader(strDescData));
                    XmlNamespaceManager nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);

                    LoadFromXML(xmlDoc.DocumentElement);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, EquipmentGridCtrl.ProductName);
            }
        }

        public void DeleteTrigger()
        {
            try
            {
                // An item with no owner cannot be removed, so the prompt is skipped.
                if (m_ownerData != null)
                {
                    string strMsg = string.Format("Are you sure that you want to delete the trigger of '{0}' (this operation cannot be undone) ?", Description);
                    // Only a Yes answer continues. The owner then removes the item if the view
                    // model accepts.
                    if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(strMsg, "Delete Trigger", System.Windows.Forms.MessageBoxButtons.YesNo))
                    {
                        m_ownerData.DeleteTriggerRequest(this);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, EquipmentGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// eUnknown is 0, the value a missing type attribute maps to.
        /// </summary>
        public enum TriggerType
        {
            eUnknown,
            eConditional,
            eSubnetworkOpening,
            ePlannedRenewalInit,
            ePlannedRenewalAffected
        }

        public TriggerType TriggerTypeProp
        {
            get
            {
                return m_triggerType;
            }
            set
            {
                // Besides the type itself, notifies each property derived from it so that bound
                // icons and descriptions refresh.
                if (value != TriggerTypeProp)
                {
                    m_triggerType = value;
                    OnNotifyPropertyChanged("TriggerTypeProp", true);
                    OnNotifyPropertyChanged("TriggerTypeIconUri", true);
                    OnNotifyPropertyChanged("TriggerTypeIcon2", true);
                    OnNotifyPropertyChanged("TriggerTypeDesc", true);
                    OnNotifyPropertyChanged("TriggerTypeDescWithEnclosureInfo", true);
                }
            }
        }

        /// <summary>
        /// Returns the resource path as text for binding. eUnknown and unmatched values give an
        /// empty string.
        /// </summary>
        public string TriggerTypeIconUri
        {
            get
            {
                string iconUri = "";
                switch (m_triggerType)
                {
                    case TriggerType.eConditional:
                        iconUri = "/EquipmentGridCtrl;component/Resources/type_ce.bmp";
                        break;

                    case TriggerType.eSubnetworkOpening:
                        iconUri = "/EquipmentGridCtrl;component/Resources/type_subnet.bmp";
                        break;

                    case TriggerType.ePlannedRenewalInit:
                        iconUri = "/EquipmentGridCtrl;component/Resources/type_pr_init.png";
                        break;

                    case TriggerType.ePlannedRenewalAffected:
                        iconUri = "/EquipmentGridCtrl;component/Resources/type_pr_aff.png";
                        break;
                }

                return iconUri;
            }
        }

        /// <summary>
        /// Goes through GetTriggerTypeIcon, so the image comes from the shared cache and is null
        /// for an unmatched type.
        /// </summary>
        public System.Drawing.Image TriggerTypeIcon2
        {
            get
            {
                return GetTriggerTypeIcon();
            }
        }

        public string TriggerTypeDesc
        {
            get
            {
                return GetTriggerTypeDesc();
            }
        }

        public string TriggerTypeDescWithEnclosureInfo
        {
            get
            {
                return GetTriggerTypeDescWithEnclosureInfo();
            }
        }

        /// <summary>
        /// The trigger's identifier, sent with edit and delete requests.
        /// </summary>
        public int Tag
        {
            get
            {
                return m_tag;
            }
            set
            {
                if (value != Tag)
                {
                    m_tag = value;
                    OnNotifyPropertyChanged("Tag", true);
                }
            }
        }
    }
}

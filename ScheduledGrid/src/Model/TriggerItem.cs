/*
 * Represents one trigger of a scheduled activity for display and editing in a bound view. Its tag,
 * type and description, plus the tag, type and description of an enclosing hierarchy item, are
 * loaded from an XML element by LoadFromXML. This happens when TriggerData creates the item and
 * again when EditTrigger reloads it from the view model's reply. The type drives the icon, icon
 * path and text shown for the trigger. A nonzero enclosure tag marks the item as enclosed, which
 * disables the edit and delete commands and turns their tooltips into an explanation. Deletion
 * goes through the owning TriggerData after a confirmation dialog.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using OBBEBEX.Shared;



namespace ScheduledGrid.Model
{   
    public class TriggerItem : BusinessEntity   
    {
        private const string DESCDATA_TRIGGER = "trigger";
        /// <summary>
        /// Attribute names read from a trigger element by LoadFromXML.
        /// </summary>
        private const string DESCDATA_TRIGGERTAG = "tagItem";
        private const string DESCDATA_TRIGGERTYPE = "type";
        private const string DESCDATA_TRIGGERDESC = "description";
        private const string DESCDATA_TRIGGERENCLOSURETAG = "enctag";
        private const string DESCDATA_TRIGGERENCLOSURETYPE = "enctype";
        private const string DESCDATA_TRIGGERENCLOSUREDESC = "encdesc";
                    
        /// <summary>
        /// Numeric values matter because LoadFromXML casts the integer type attribute straight to
        /// this enum; for example, 3 becomes ePlannedRenewalInit.
        /// </summary>
        public enum TriggerType
        {
            eUnknown = 0,
            eConditional = 1,
            eSubnetworkOpening = 2,
            ePlannedRenewalInit = 3,
            ePlannedRenewalAffected = 4
        }

        protected TriggerType m_triggerType;
        protected string m_strDescription = "";
        /// <summary>
        /// Identifies the trigger to the view model on edit and delete requests.
        /// </summary>
        protected int m_tag;
        /// <summary>
        /// Nonzero when the trigger is enclosed by another hierarchy item; IsEnclosed tests only
        /// this value.
        /// </summary>
        protected int m_tagEnclosure;
        protected string m_strEnclosureDescription = "";
        protected GUI32.HierTypeConstants m_nEnclosureTypeID;
        /// <summary>
        /// Owning collection; DeleteTrigger does nothing when it is null.
        /// </summary>
        protected TriggerData m_ownerData;
        protected ScheduledActivity m_scheduledActivity;       
        protected ScheduledGridViewModel m_viewModel;

        /// <summary>
        ///  初始化触发器数据
        /// </summary>
        /// <param name="ownerData"></param>
        /// <param name="viewModel"></param>
        /// <param name="scheduledActivity"></param>
        public TriggerItem(TriggerData ownerData, ScheduledGridViewModel viewModel, ScheduledActivity scheduledActivity)
        {
            m_ownerData = ownerData;
            m_viewModel = viewModel;
            m_scheduledActivity = scheduledActivity;
        }

        /// <summary>
        ///   编辑触发器 触发类型
        /// </summary>
        public TriggerType TriggerTypeProp
        {
            get
            {
                return m_triggerType;
            }
            set
            {
                // Assigning the current type is a no-op and raises no notifications.
                if (value != TriggerTypeProp)
                {
                    m_triggerType = value;
                    // The icon, path and description properties are computed from the type, so
                    // bindings to them are also told to refresh here.
                    OnNotifyPropertyChanged("TriggerTypeProp", true);
                    OnNotifyPropertyChanged("TriggerTypeIconUri", true);
                    OnNotifyPropertyChanged("TriggerTypeIcon2", true);
                    OnNotifyPropertyChanged("TriggerTypeDesc", true);
                    OnNotifyPropertyChanged("TriggerTypeDescWithEnclosureInfo", true);
                }
            }
        }

        /// <summary>
        ///   编辑触发器  触发类型 图标统一资源标识符.
        /// </summary>
        public string TriggerTypeIconUri
        {
            get
            {
                string strToolTip = "";
                // eUnknown and any unlisted value return the empty string.
                switch (m_triggerType)
                {
                    case TriggerType.eConditional: strToolTip = "/ScheduledGridCtrl;component/res/type_ce.bmp"; break;
                    case TriggerType.eSubnetworkOpening: strToolTip = "/ScheduledGridCtrl;component/res/type_subnet.bmp"; break;
                    case TriggerType.ePlannedRenewalInit: strToolTip = "/ScheduledGridCtrl;component/res/type_pr_init.png"; break;
                    case TriggerType.ePlannedRenewalAffected: strToolTip = "/ScheduledGridCtrl;component/res/type_pr_aff.png"; break;
                }
                return strToolTip;
            }
        }

        /// <summary>
        /// 触发类型 图标 
        /// </summary>
        public System.Drawing.Image TriggerTypeIcon2
        {
            get { return GetTriggerTypeIcon(); }
        }

        public string TriggerTypeDesc
        {
            get { return GetTriggerTypeDesc(); }
        }

        public string TriggerTypeDescWithEnclosureInfo
        {
            get { return GetTriggerTypeDescWithEnclosureInfo(); }
        }

        /// <summary>
        /// 触发器类型 图标Image
        /// </summary>
        static protected Dictionary<TriggerType, System.Drawing.Image> s_dictTypeImages = new Dictionary<TriggerType, System.Drawing.Image>();
        /// <summary>
        /// Decoded images are cached per type in a static dictionary shared by all items, so later
        /// items of the same type reuse the first decoded image.
        /// </summary>
        protected System.Drawing.Image GetTriggerTypeIcon()
        {
            System.Drawing.Image img = null;
            if (s_dictTypeImages.ContainsKey(m_triggerType) == true)
            {
                img = s_dictTypeImages[m_triggerType];
            }
            if (img == null)
            {
                Uri uri = null;
                // eUnknown and unlisted values leave uri null and yield no image.
                switch (m_triggerType)
                {
                    case TriggerType.eConditional: uri = new Uri("/ScheduledGridCtrl;component/res/type_ce.bmp", UriKind.Relative);
                                                    break;
                    case TriggerType.eSubnetworkOpening: uri = new Uri("/ScheduledGridCtrl;component/res/type_subnet.bmp", UriKind.Relative);   break;
                    case TriggerType.ePlannedRenewalInit: uri = new Uri("/ScheduledGridCtrl;component/res/type_pr_init.bmp", UriKind.Relative); break;
                    case TriggerType.ePlannedRenewalAffected: uri = new Uri("/ScheduledGridCtrl;component/res/type_pr_aff.bmp", UriKind.Relative);  break;                 
                }
                // Nothing is cached for these types, so the switch runs again on each call.
                if (uri == null)
                    return null;
                // The stream is disposed right after decoding; the cached image is a copy that no
                // longer depends on it.
                using (Stream strm = System.Windows.Application.GetResourceStream(uri).Stream)
                using (System.Drawing.Image imgDecoded = System.Drawing.Image.FromStream(strm))
                {
                    img = new System.Drawing.Bitmap(imgDecoded);
                }
                s_dictTypeImages[m_triggerType] = img;      //缓存
            }
            
            return (img);
        }
                
        public string GetTriggerTypeDescWithEnclosureInfo()
        {
            string strDesc = "";
            string strEnclosure = "";
            
            if (m_strEnclosureDescription.Length > 0)   // NB. Only trigger item even loaded from entity xml has the 'm_strEnclosureDescription' field populated !
            {
                // For example, a conditional trigger with enclosure description 'Zone A' yields
                // "Conditional Event Trigger enclosed by <label> 'Zone A'", where the label is
                // GUI32's text for the enclosure type.
                strEnclosure = string.Format(" enclosed by {0} '{1}'", GUI32.GetHierTypeLabel(m_nEnclosureTypeID), m_strEnclosureDescription);
            }
            strDesc = string.Format("{0}{1}", GetTriggerTypeDesc(), strEnclosure);
            return (strDesc);
        }

        /// <summary>
        ///   编辑触发器  触发器类型描述.
        /// </summary>
        public string GetTriggerTypeDesc()
        {
            string strToolTip = "";
            // An unlisted type gives an empty string, so the enclosure-aware text is then either
            // empty or just the enclosure part.
            switch (m_triggerType)
            {
                case TriggerType.eConditional: strToolTip = "Conditional Event Trigger"; break;
                case TriggerType.eSubnetworkOpening: strToolTip = "Subnet Opening Trigger"; break;
                case TriggerType.ePlannedRenewalInit: strToolTip = "Planned Renewal - Initiating"; break;
                case TriggerType.ePlannedRenewalAffected: strToolTip = "Planned Renewal - Affected"; break;
            }
            return strToolTip;
        }

                                
        /// <summary>
        /// Reads all six attributes into locals first and assigns them only afterwards, so an
        /// exception during reading leaves the item unchanged. Each setter raises a change
        /// notification only when its value differs. The last argument of each read is the default
        /// handed to XMLUtils for that attribute.
        /// </summary>
        public void LoadFromXML(XmlNode nodeTrigger)
        {
            int tag = 0;
            int type = 0;
            string strDesc = "";
            int nEnclosureTag = 0;
            GUI32.HierTypeConstants nEnclosureTypeID = GUI32.HierTypeConstants.kHIERTYPE_INVALID;
            string strEnclosureDesc = "";
            
            try
            {
                // Trigger Elements
                XMLUtils.GetAttributeValue(nodeTrigger, DESCDATA_TRIGGERTAG, ref tag, 0);
                XMLUtils.GetAttributeValue(nodeTrigger, DESCDATA_TRIGGERTYPE, ref type, 0);
                XMLUtils.GetAttributeValue(nodeTrigger, DESCDATA_TRIGGERDESC, ref strDesc, "");
                XMLUtils.GetAttributeValue(nodeTrigger, DESCDATA_TRIGGERENCLOSURETAG, ref nEnclosureTag, 0);
                XMLUtils.GetAttributeValue(nodeTrigger, DESCDATA_TRIGGERENCLOSURETYPE, ref nEnclosureTypeID, GUI32.HierTypeConstants.kHIERTYPE_INVALID);
                XMLUtils.GetAttributeValue(nodeTrigger, DESCDATA_TRIGGERENCLOSUREDESC, ref strEnclosureDesc, "");


                Tag = tag;
                // There is no range check: any integer in the type attribute becomes the trigger
                // type, and values outside the enum get no icon or description.
                TriggerTypeProp = (TriggerType)type;
                Description = strDesc;
                EnclosureTag = nEnclosureTag;
                EnclosureTypeID = nEnclosureTypeID;
                EnclosureDescription = strEnclosureDesc;
            }
            catch (Exception ex)
            {
                // Errors are traced and shown rather than rethrown, so AddTrigger still appends
                // the item and EditTrigger still returns normally.
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }
        
        public string Description
        {
            get
            {
                return (m_strDescription);
            }
            set
            {
                if (value != Description)
                {
                    m_strDescription = value;
                    OnNotifyPropertyChanged("Description", true);
                }
            }
        }

        public ScheduledActivity ScheduledActivityOwner
        {
            get { return m_scheduledActivity; }
        }

        public int Tag
        {
            get
            {
                return (m_tag);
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

        public int EnclosureTag
        {
            get
            {
                return (m_tagEnclosure);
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
                return (m_strEnclosureDescription);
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
                return (m_nEnclosureTypeID);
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


        private MVVMHelper.DelegateCommand m_cmdEditTrigger;
        private MVVMHelper.DelegateCommand m_cmdDeleteTrigger;

        public string EditTriggerToolTip
        {
            get
            {
                // When enclosed, the text names the enclosure type label and description, matching
                // the disabled state of EditTriggerCommand.
                return (IsEnclosed ? string.Format("Cannot edit trigger as it enclosed by {0} '{1}'", GUI32.GetHierTypeLabel(m_nEnclosureTypeID), m_strEnclosureDescription)
                                   : "Edit Trigger");
            }
        }
        public string DeleteTriggerToolTip
        {
            get
            {
                return (IsEnclosed ? string.Format("Cannot delete trigger as it enclosed by {0} '{1}'", GUI32.GetHierTypeLabel(m_nEnclosureTypeID), m_strEnclosureDescription)
                                   : "Delete Trigger");
            }
        }
        public bool IsEnclosed
        {
            // Depends only on the enclosure tag, not on the enclosure description; a tag of 0
            // means the trigger is not enclosed.
            get  { return (m_tagEnclosure != 0); }
        }


        /// <summary>
        /// 执行编辑触发器
        /// </summary>
        public void EditTrigger()
        {
            XmlDocument xmlDoc = null;
            string strPayload = "";

            try
            {
                // The current type and tag identify the trigger to the view model, which fills
                // strPayload by reference. On true, the reply is loaded into this same item rather
                // than a new one, so bindings update through property notifications.
                if (m_viewModel.EditTriggerRequest(m_scheduledActivity, m_triggerType, m_tag, ref strPayload) == true)
                {
                    xmlDoc = new XmlDocument();
                    // With no resolver, loading does not fetch external resources the payload
                    // refers to.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(new StringReader(strPayload));

                    LoadFromXML(xmlDoc.DocumentElement);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// 编辑触发器
        /// </summary>
        public System.Windows.Input.ICommand EditTriggerCommand
        {
            get
            {
                if (m_cmdEditTrigger == null)
                {
                    // Created on first access; CanEditTrigger is false for enclosed triggers, so
                    // the command is disabled for them.
                    m_cmdEditTrigger = new MVVMHelper.DelegateCommand(
                        param => this.EditTrigger(),       // 实参param
                        param => this.CanEditTrigger
                    );
                }
                return m_cmdEditTrigger;
            }
        }
        private bool CanEditTrigger
        {
            get  {  return !IsEnclosed; }        
        }

                
        /// <summary>
        /// 删除活动触发器请求
        /// </summary>
        public void DeleteTrigger()
        {
            try
            {                     
                // Without an owner there is no list to remove the item from, so nothing happens
                // and no confirmation is shown.
                if (m_ownerData != null)
                {
                    string strMsg = String.Format("Are you sure that you want to delete the trigger of '{0}' (this operation cannot be undone) ?",
                                            this.Description);
                    // Only a Yes answer proceeds. The owner then asks the view model and removes
                    // this item from its list if the view model agrees.
                    if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(strMsg, "Delete Trigger", 
                                                                    System.Windows.Forms.MessageBoxButtons.YesNo))
                    {
                        m_ownerData.DeleteTriggerRequest(this);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }

        /// <summary>
        /// 删除活动触发器
        /// </summary>
        public System.Windows.Input.ICommand DeleteTriggerCommand
        {
            get
            {
                if (m_cmdDeleteTrigger == null)
                {
                    // Enabled only for triggers that are not enclosed, like EditTriggerCommand.
                    m_cmdDeleteTrigger = new MVVMHelper.DelegateCommand(
                        param => this.DeleteTrigger(),       // 实参param
                        param => this.CanDeleteTrigger
                    );
                }
                return m_cmdDeleteTrigger;
            }
        }
        private bool CanDeleteTrigger
        {
            get { return !IsEnclosed; }
        }
    }
}

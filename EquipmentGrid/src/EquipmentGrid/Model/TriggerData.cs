/*
 * Keeps the list of triggers that belong to one failure mode and turns add and delete actions into
 * requests to the view model. Adding asks the view model for an XML description, parses it into a
 * new TriggerItem and appends that item to the list. Deleting removes an item only after the view
 * model accepts the request. Every change to the list raises CollectionChanged, which is forwarded
 * to the failure mode's Triggers_CollectionChanged handler, so the failure mode sees each addition
 * and removal.
 */
namespace EquipmentGrid.Model
{
    using OBBEBEX.Shared;
    using OBBEBEX.Shared.EquipmentGrid;
    using OBBEBEX.Shared.MVVMHelper;
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Input;
    using System.Xml;

    public class TriggerData : BusinessEntity
    {
        /// <summary>
        /// Created on the first read of AddTriggerCommand and reused after that.
        /// </summary>
        private DelegateCommand m_cmdAddTrigger;
        protected FailureMode m_failureMode;
        protected EquipmentGridViewModel m_viewModel;
        protected ObservableCollection<TriggerItem> m_listTriggers = new ObservableCollection<TriggerItem>();

        public TriggerData(EquipmentGridViewModel viewModel, FailureMode failureMode)
        {
            m_viewModel = viewModel;
            m_failureMode = failureMode;
            // Subscribes to the collection created in the field initializer. The Triggers
            // setter moves the subscription when it swaps in a new collection.
            m_listTriggers.CollectionChanged += new NotifyCollectionChangedEventHandler(failureMode.Triggers_CollectionChanged);
        }

        /// <summary>
        /// Called by TriggerItem.DeleteTrigger after the user confirms. If the view model refuses,
        /// the list and the failure mode stay unchanged.
        /// </summary>
        public void DeleteTriggerRequest(TriggerItem triggerItem)
        {
            if (m_viewModel.DeleteTriggerRequest(triggerItem.FailureModeOwner, triggerItem.TriggerTypeProp, triggerItem.Tag))
            {
                m_listTriggers.Remove(triggerItem);
            }
        }

        private bool CanAddTrigger
        {
            get
            {
                // Always true, so the add command is never disabled.
                return true;
            }
        }

        public ICommand AddTriggerCommand
        {
            get
            {
                if (m_cmdAddTrigger == null)
                {
                    m_cmdAddTrigger = new DelegateCommand(delegate (object param)
                    {
                        AddTrigger();
                    }, delegate (object param)
                    {
                        return CanAddTrigger;
                    });
                }
                return m_cmdAddTrigger;
            }
        }

        public bool HasTriggers
        {
            get
            {
                return m_listTriggers.Count > 0;
            }
        }

        public void AddTrigger()
        {
            XmlDocument xmlDoc = null;
            string strDescData = "";
            TriggerItem newTrigger = null;
            try
            {
                // The view model fills strDescData through the ref argument. A false return means
                // nothing is added.
                if (m_viewModel.AddTriggerRequest(m_failureMode, ref strDescData))
                {
                    xmlDoc = new System.Xml.XmlDocument();
                    // With no resolver, the parser fetches no external resources named in the
                    // text.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(new System.IO.StringReader(strDescData));
                    System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xmlDoc.NameTable);

                    newTrigger = new TriggerItem(this, m_viewModel, m_failureMode);
                    // LoadFromXML catches its own exceptions, so a trigger whose attributes fail
                    // to read is still appended, keeping its default values.
                    newTrigger.LoadFromXML(xmlDoc.DocumentElement);
                    m_listTriggers.Add(newTrigger);
                }
            }
            catch (Exception ex)
            {
                // A parse error or any other exception is traced and shown to the user. If it is
                // raised before the Add call, the list is unchanged.
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, EquipmentGridCtrl.ProductName);
            }
        }

        public ObservableCollection<TriggerItem> Triggers
        {
            get
            {
                return m_listTriggers;
            }
            set
            {
                // Unhooks the old collection before replacing it, so the failure mode stops
                // getting events from a list no longer held here. Null is accepted and leaves no
                // collection and no subscription.
                if (m_listTriggers != null)
                {
                    m_listTriggers.CollectionChanged -= new NotifyCollectionChangedEventHandler(m_failureMode.Triggers_CollectionChanged);
                }
                m_listTriggers = value;
                if (m_listTriggers != null)
                {
                    m_listTriggers.CollectionChanged += new NotifyCollectionChangedEventHandler(m_failureMode.Triggers_CollectionChanged);
                }
            }
        }
    }
}

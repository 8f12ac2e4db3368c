/*
 * Keeps the observable list of triggers for one scheduled activity and routes add and delete
 * requests through the view model. AddTrigger asks the view model for a new trigger, which comes
 * back as an XML payload, builds a TriggerItem from it and appends it. DeleteTriggerRequest
 * removes an item only after the view model agrees. The activity is subscribed to the list's
 * CollectionChanged event, so every add or remove reaches it, and AddTriggerCommand exposes
 * AddTrigger to bindings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.IO;

namespace ScheduledGrid.Model
{
    public class TriggerData : BusinessEntity
    {
        protected ScheduledActivity m_scheduledActivity;
        protected ScheduledGridViewModel m_viewModel;
        protected ObservableCollection<TriggerItem> m_listTriggers = new ObservableCollection<TriggerItem>();
        
        /// <summary>
        ///   构造函数
        /// </summary>
        /// <param name="viewModel"> 视图模型 </param>
        /// <param name="scheduledActivity">标识活动 </param>
        public TriggerData(ScheduledGridViewModel viewModel, ScheduledActivity scheduledActivity)
        {
            m_viewModel = viewModel;
            m_scheduledActivity = scheduledActivity;
            // The activity hears every change to the list; the Triggers setter moves this
            // subscription to a collection assigned later.
            m_listTriggers.CollectionChanged += scheduledActivity.Triggers_CollectionChanged;
        }

        /// <summary>
        ///    编辑触发器  触发器集合
        /// </summary>
        public ObservableCollection<TriggerItem> Triggers
        {
            get
            {
                return m_listTriggers;
            }
            set
            {
                // Unhooks the old list first so that a replaced collection no longer notifies the
                // activity; assigning null leaves no subscription at all.
                if (m_listTriggers != null)
                    m_listTriggers.CollectionChanged -= m_scheduledActivity.Triggers_CollectionChanged;
                m_listTriggers = value;
                if (m_listTriggers != null)
                    m_listTriggers.CollectionChanged += m_scheduledActivity.Triggers_CollectionChanged;
            }
        }

        public bool HasTriggers
        {
            get  {  return (m_listTriggers.Count > 0);  }
        }

                
        /// <summary>
        /// 删除活动触发器请求
        /// </summary>
        /// <param name="triggerItem">要删除的触发器</param>
        public void DeleteTriggerRequest(TriggerItem triggerItem)
        {
            // The view model decides: on false the item stays in the list. Removing it raises
            // CollectionChanged, which reaches the activity.
            if (m_viewModel.DeleteTriggerRequest(triggerItem.ScheduledActivityOwner, triggerItem.TriggerTypeProp, triggerItem.Tag) == true)
            {
                m_listTriggers.Remove(triggerItem);
            }
        }


        /// <summary>
        /// 添加触发器
        /// </summary>
        public void AddTrigger()
        {
            XmlDocument xmlDoc = null;
            string strPayload = "";
            TriggerItem newTriggerItem = null;

            try
            {
                // The view model fills strPayload by reference; on true it is parsed as XML whose
                // root element describes the new trigger.
                if (m_viewModel.AddTriggerRequest(m_scheduledActivity, ref strPayload) == true)
                {
                    xmlDoc = new XmlDocument();
                    // With no resolver, loading does not fetch external resources the payload
                    // refers to.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(new StringReader(strPayload));

                    newTriggerItem = new TriggerItem(this, m_viewModel, m_scheduledActivity);   ////生成 触发器Item
                    newTriggerItem.LoadFromXML(xmlDoc.DocumentElement);

                    // Appended only after LoadFromXML has run, so listeners receive an item that
                    // is already populated.
                    m_listTriggers.Add(newTriggerItem);      
                }
            }
            catch (Exception ex)
            {
                // Any failure, including malformed XML, is traced and shown to the user instead of
                // propagating.
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
        }

        private MVVMHelper.DelegateCommand m_cmdAddTrigger;

        /// <summary>
        /// 添加触发器
        /// </summary>
        public System.Windows.Input.ICommand AddTriggerCommand
        {
            get
            {
                if (m_cmdAddTrigger == null)
                {
                    // Created on first access and reused afterwards; CanAddTrigger returns true,
                    // so the command is never disabled.
                    m_cmdAddTrigger = new MVVMHelper.DelegateCommand(
                        param => this.AddTrigger(),       // 实参param
                        param => this.CanAddTrigger
                    );
                }
                return m_cmdAddTrigger;
            }
        }
        private bool CanAddTrigger
        {
            get { return true; }
        }
        
    }


}

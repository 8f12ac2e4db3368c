/*
 * Backs a WPF trigger view: it holds a tree rooted in a HierItem loaded from trigger XML, tracks
 * the selected trigger set and tree node, and exposes commands whose enabled state follows those
 * selections. When the conditional view model reports a selected element, the owner control is
 * asked for that element's trigger XML, which InitializeFromXML parses into a fresh tree whose
 * first set becomes ActiveRecord. Creating and deleting sets, deleting triggers and adding dropped
 * triggers are not done here but passed to the owner control, with the conditional view model's
 * active record where needed. While a load runs, m_bSuppressGUIUpdates is set so
 * TriggerSetUpdatedInGrid forwards nothing to the owner.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Schema;
using ConditionalGrid.MVVMHelper;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using GongSolutions.Wpf.DragDrop;
using System.Diagnostics;
using System.Runtime.InteropServices;
using OBBEBEX.Shared;
using OBBEBEX.Shared.EquipmentGrid;

namespace ConditionalGrid.Model
{
    /// <summary>
    /// Each command is built on first access and cached; the ActiveRecord setter and
    /// NewSelectedTreeItem call RaiseCanExecuteChanged only on commands that already exist, so a
    /// command never read is never created.
    /// </summary>
    public class TriggerGridViewModel : BusinessEntity, ITreeHostingViewModel, IDropTarget
    {
        // Commands
        #region UI Command Support
        protected ConditionalGridCtrl m_ownerCtrl = null;
        protected ConditionalGridViewModel m_vmConditionals = null;
        protected HierItem m_rootItem = null;
        protected TreeCompatibleBusinessEntity m_selectedTreeNode = null;
        /// <summary>
        /// True only while InitializeFromXML rebuilds the tree or while an outside caller sets
        /// SuppressGUIUpdates; InitializeFromXML clears it in its finally block.
        /// </summary>
        protected bool m_bSuppressGUIUpdates = false;
        /// <summary>
        /// Set only around the DragOver call to InteretGUIXMLPackage; Drop leaves it false, so the
        /// same rejected package is reported when it is dropped.
        /// </summary>
        private bool m_bSilentPackageErrors = false;
        /// <summary>
        /// Backing field of ActiveRecord, the trigger set that the delete-set and properties
        /// commands act on.
        /// </summary>
        protected TriggerSet m_selectedRecord = null;

        #region Implementation for ExpandAll Command
        private DelegateCommand m_cmdExpandAll = null;
        public ICommand ExpandAllCommand
        {
            get
            {
                if (m_cmdExpandAll == null)
                {
                    // CanExecute reads CanExpandAll; NewSelectedTreeItem refreshes it when the
                    // tree selection changes.
                    m_cmdExpandAll = new DelegateCommand(param => ExpandAll(), param => this.CanExpandAll);
                }
                return m_cmdExpandAll;
            }
        }
        #endregion
        #region Implementation for FindInHierarchy Command
        private DelegateCommand m_cmdFindInHierarchy = null;
        public ICommand FindInHierarchyCommand
        {
            get
            {
                if (m_cmdFindInHierarchy == null)
                {
                    m_cmdFindInHierarchy = new DelegateCommand(param => FindInHierarchy(), param => this.CanFindInHierarchy);
                }
                return m_cmdFindInHierarchy;
            }
        }
        #endregion
        #region Implementation for DeleteTrigger Command
        private DelegateCommand m_cmdDeleteTrigger = null;
        public ICommand DeleteTriggerCommand
        {
            get
            {
                if (m_cmdDeleteTrigger == null)
                {
                    m_cmdDeleteTrigger = new DelegateCommand(param => DeleteTrigger(), param => this.CanDeleteTrigger);
                }
                return m_cmdDeleteTrigger;
            }
        }
        #endregion
        #region Implementation for DeleteTriggerSet Command
        private DelegateCommand m_cmdDeleteTriggerSet = null;
        public ICommand DeleteTriggerSetCommand
        {
            get
            {
                if (m_cmdDeleteTriggerSet == null)
                {
                    m_cmdDeleteTriggerSet = new DelegateCommand(param => DeleteTriggerSet(), param => this.CanDeleteTriggerSet);
                }
                return m_cmdDeleteTriggerSet;
            }
        }
        #endregion
        #region Implementation for CreateTriggerSet Command
        private DelegateCommand m_cmdCreateTriggerSet = null;
        public ICommand CreateTriggerSetCommand
        {
            get
            {
                if (m_cmdCreateTriggerSet == null)
                {
                    // CanCreateTriggerSet depends only on RootItem, and nothing in this class
                    // raises CanExecuteChanged for this command.
                    m_cmdCreateTriggerSet = new DelegateCommand(param => CreateTriggerSet(), param => this.CanCreateTriggerSet);
                }
                return m_cmdCreateTriggerSet;
            }
        }
        #endregion
        #region Implementation for ShowTriggerSetProperties Command
        private DelegateCommand m_cmdShowTriggerSetProperties = null;
        public ICommand ShowTriggerSetPropertiesCommand
        {
            get
            {
                if (m_cmdShowTriggerSetProperties == null)
                {
                    m_cmdShowTriggerSetProperties = new DelegateCommand(param => ShowTriggerSetProperties(), param => this.CanShowTriggerSetProperties);
                }
                return m_cmdShowTriggerSetProperties;
            }
        }
        #endregion
        #endregion
        #region Public Properties
        [Browsable(false)]
        public HierItem RootItem
        {
            get
            {
                return m_rootItem;
            }
            set
            {
                // Assigning the same reference is ignored; InitializeFromXML always assigns a new
                // HierItem, so each load notifies bindings.
                if (value != this.RootItem)
                {
                    m_rootItem = value;
                    OnNotifyPropertyChanged("RootItem", true);
                }
            }
        }
        public TriggerSet ActiveRecord
        {
            get
            {
                return m_selectedRecord;
            }
            set
            {
                // Only a changed reference notifies and refreshes the two commands that need an
                // active record; the null set at the start of a load disables both until a set is
                // assigned.
                if (value != this.ActiveRecord)
                {
                    m_selectedRecord = value;
                    OnNotifyPropertyChanged("ActiveRecord", true);
                    if (m_cmdDeleteTriggerSet != null)
                    {
                        m_cmdDeleteTriggerSet.RaiseCanExecuteChanged();
                    }
                    if (m_cmdShowTriggerSetProperties != null)
                    {
                        m_cmdShowTriggerSetProperties.RaiseCanExecuteChanged();
                    }
                }
            }
        }
        public TreeCompatibleBusinessEntity SelectedTreeNode
        {
            get
            {
                return m_selectedTreeNode;
            }
            set
            {
                // Setting this alone does not refresh the tree-dependent commands;
                // NewSelectedTreeItem sets it and refreshes them.
                if (value != this.SelectedTreeNode)
                {
                    m_selectedTreeNode = value;
                    OnNotifyPropertyChanged("SelectedTreeNode", true);
                }
            }
        }
        /// <summary>
        /// Exposes the same flag InitializeFromXML uses; while it is true, TriggerSetUpdatedInGrid
        /// forwards nothing to the owner.
        /// </summary>
        public bool SuppressGUIUpdates
        {
            get { return m_bSuppressGUIUpdates; }
            set { m_bSuppressGUIUpdates = value; }
        }
        #endregion
        public TriggerGridViewModel(ConditionalGridCtrl ownerCtrl, ConditionalGridViewModel vmConditionals)
            : base()
        {
            m_ownerCtrl = ownerCtrl;
            // Starts with an empty root so CanCreateTriggerSet is true before any load; a null
            // vmConditionals only skips the selection subscription.
            m_rootItem = new HierItem(this, null);
            m_vmConditionals = vmConditionals;
            if ( m_vmConditionals!= null )
            {
                m_vmConditionals.ConditionalElementSelected += new ConditionalGridViewModel.ConditionalElementEventHandler(m_vmConditionals_ConditionalElementSelected);
            }
        }
        /// <summary>
        /// The FindInHierarchy, DeleteTrigger and ExpandAll commands are refreshed here, because
        /// they are the ones whose CanExecute depends on the tree selection.
        /// </summary>
        public void NewSelectedTreeItem(TreeCompatibleBusinessEntity selectedItem)
        {
            SelectedTreeNode = selectedItem;
            if (m_cmdFindInHierarchy != null)
            {
                m_cmdFindInHierarchy.RaiseCanExecuteChanged();
            }
            if (m_cmdDeleteTrigger != null)
            {
                m_cmdDeleteTrigger.RaiseCanExecuteChanged();
            }
            if (m_cmdExpandAll != null)
            {
                m_cmdExpandAll.RaiseCanExecuteChanged();
            }
        }
        void m_vmConditionals_ConditionalElementSelected(object sender, ConditionalGridViewModel.ConditionalElementEventArgs e)
        {
            try
            {
                // With a null target, or when the owner returns false, nothing is loaded and the
                // tree keeps its previous content.
                if(e.ConditionalElementTarget != null )
                {
                    string strTriggers = "";
                    bool bResult = m_ownerCtrl.RequestTriggerInformation(e.ConditionalElementTarget, ref strTriggers);
                    if ( bResult )
                    {
                        InitializeFromXML(strTriggers);
                    }
                }
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }
        }
        /// <summary>
        /// Replaces the whole tree: a new root, ActiveRecord cleared, then the first ItemNode found
        /// anywhere in the document is loaded into the root. A null XmlResolver keeps external
        /// resources from being fetched during parsing.
        /// </summary>
        public void InitializeFromXML( String strTriggerXML )
        {
            XmlNode node = null;
            try
            {
                // If the registry option is on, dump the xml out to the disk for assistance
                // in determining the root cause of problems.
                Int32 iDumpXMLDataToDisk = (ConditionalGridCtrl.LocalUserRegistry != null) ? (Int32)ConditionalGridCtrl.LocalUserRegistry.GetValue("DebugDumpXMLDataToDisk", 0) : 0;
                if ( iDumpXMLDataToDisk == 1 )
                {
                    string strTempDirDataPath = @"c:\temp\TriggerData.xml";
                    // An earlier dump is deleted first, so the file holds only the latest XML
                    // text.
                    if (System.IO.File.Exists(strTempDirDataPath))
                    {
                        System.IO.File.Delete(strTempDirDataPath);
                    }
                    using (StreamWriter writer = System.IO.File.CreateText(strTempDirDataPath))
                    {
                        writer.WriteLine(strTriggerXML);
                    }
                }
                // Set before the tree is rebuilt and cleared in finally, so even a failed parse
                // does not leave forwarding switched off.
                m_bSuppressGUIUpdates = true;
                // Cleared before parsing, so if the XML cannot be loaded the view is left with an
                // empty tree and no active record.
                RootItem = new HierItem(this, null);
                ActiveRecord = null;
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(new StringReader(strTriggerXML));
                XmlNamespaceManager nsmRequest = new XmlNamespaceManager(xmlDoc.NameTable);
                // The // query matches ItemNode at any depth and takes the first; with none found,
                // the new root stays empty.
                node = xmlDoc.SelectSingleNode("//ItemNode");
                if (node != null)
                {
                    m_rootItem.LoadFromXML(node);
                }
                // If we have some rows, set the ActiveRecord property.  This initializes 
                // all of the other datagrids.
                if (RootItem != null)
                {
                    if (RootItem.TriggerSets != null)
                    {
                        if (RootItem.TriggerSets.Count > 0)
                        {
                            foreach( TriggerSet ts in RootItem.TriggerSets )
                            {
                                // Each loaded set is pointed back to this model, and every
                                // TriggerInfo is expanded so the tree opens fully.
                                ts.OwnerVM = this;
                                foreach(TriggerInfo ti in ts.TriggerInfoItems)
                                {
                                    ti.IsExpanded = true;
                                }
                            }
                            // The first set becomes the active record. If there are no sets,
                            // ActiveRecord stays null.
                            ActiveRecord = RootItem.TriggerSets[0];
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }
            finally
            {
                m_bSuppressGUIUpdates = false;
            }
        }
        /// <summary>
        /// Forwards grid edits to the owner only when there is an owner and the flag is clear;
        /// during InitializeFromXML the flag is true, so a call returns with no effect.
        /// </summary>
        public void TriggerSetUpdatedInGrid(TriggerSet triggerSet)
        {
            try
            {
                if (m_ownerCtrl != null)
                {
                    if (m_bSuppressGUIUpdates == false)
                    {
                        m_ownerCtrl.TriggerSetUpdatedInGrid(triggerSet);
                    }
                }
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }
        }
        /// <summary>
        /// Passes the command identifier to the owner unchanged; does nothing when there is no
        /// owner.
        /// </summary>
        public void PostCommandToCommandSource(UInt32 cmdID)
        {
            try
            {
                if ( m_ownerCtrl != null )
                {
                    m_ownerCtrl.PostCommandToCommandSource(cmdID);
                }
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }
        }
        /// <summary>
        /// strTab defaults to empty and is passed on as it is with the set.
        /// </summary>
        public void ShowProperties(TriggerSet triggerSet, string strTab = "")
        {
            try
            {
                m_ownerCtrl.ShowProperties(triggerSet, strTab);
            }
            catch (System.Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }
        }
        /// <summary>
        /// Asks for confirmation in a Windows Forms Yes/No box; only Yes forwards the deletion to
        /// the owner.
        /// </summary>
        public void DeleteTriggerSet(TriggerSet triggerSet)
        {
            try
            {
                System.Windows.Forms.DialogResult dlgResult = System.Windows.Forms.MessageBox.Show("Are you sure that you want to delete this trigger set ?", "Delete Trigger Set", System.Windows.Forms.MessageBoxButtons.YesNo);
                if (dlgResult == System.Windows.Forms.DialogResult.Yes)
                {
                    m_ownerCtrl.DeleteTriggerSet(triggerSet);
                }
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }
        }
        public void CreateTriggerSet(HierItem conditionalEvent)
        {
            try
            {
                m_ownerCtrl.CreateTriggerSet(conditionalEvent);
            }
            catch (System.Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }
        }
        /// <summary>
        /// Same Yes/No confirmation as for a set; on Yes the owner also gets the conditional view
        /// model's current ActiveRecord.
        /// </summary>
        public void DeleteTrigger( TriggerSet triggerSet, TriggerInfo triggerInfo, HierItem hierTrigger )
        {
            try
            {
                System.Windows.Forms.DialogResult dlgResult = System.Windows.Forms.MessageBox.Show("Are you sure that you want to delete this trigger ?", "Delete Trigger", System.Windows.Forms.MessageBoxButtons.YesNo);
                if (dlgResult == System.Windows.Forms.DialogResult.Yes)
                {
                    m_ownerCtrl.DeleteTrigger(triggerSet, triggerInfo, hierTrigger, this.m_vmConditionals.ActiveRecord );
                }
            }
            catch (System.Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }
        }
        /// <summary>
        /// Called from Drop with the tag read from the package; no confirmation is asked.
        /// </summary>
        public void AddTrigger(TriggerSet triggerSet, TriggerInfo triggerInfo, int tagTrigger)
        {
            try
            {
                m_ownerCtrl.AddTrigger(triggerSet, triggerInfo, tagTrigger, this.m_vmConditionals.ActiveRecord);
            }
            catch (System.Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }
        }
        #region Expand All Commands
        /// <summary>
        /// Acts only when the selected node is a TriggerTreeBusinessEntity, the same test
        /// CanExpandAll makes; errors here are shown but not traced.
        /// </summary>
        public void ExpandAll()
        {
            try
            {
                TriggerTreeBusinessEntity triggerSet = this.m_selectedTreeNode as TriggerTreeBusinessEntity;
                if (triggerSet != null)
                {
                    triggerSet.ExpandAll();
                }
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        private bool CanExpandAll
        {
            get
            {
                if (this.m_selectedTreeNode != null)
                {
                    if (this.m_selectedTreeNode is TriggerTreeBusinessEntity)
                    {
                        return (true);
                    }
                }
                return (false);
            }
        }
        #endregion
        #region Find In Hierarchy Commands
        public void FindInHierarchy()
        {
            try
            {
                HierItem hierItem = this.m_selectedTreeNode as HierItem;
                if (hierItem != null)
                {
                    // Sends the selected HierItem's Tag to the owner.
                    m_ownerCtrl.FindInHierarchy(hierItem.Tag);
                }
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        private bool CanFindInHierarchy
        {
            get
            {
                if (this.m_selectedTreeNode != null)
                {
                    if (this.m_selectedTreeNode is HierItem)
                    {
                        return (true);
                    }
                }
                return (false);
            }
        }
        #endregion
        #region Delete Trigger Commands
        /// <summary>
        /// Walks from the selected HierItem to its AncestorTriggerInfo and then to that info's
        /// ParentEntity as a TriggerSet; if any link is missing, it returns without a prompt.
        /// </summary>
        public void DeleteTrigger()
        {
            try
            {
                TriggerSet triggerSet = null;
                TriggerInfo triggerInfo = null;
                HierItem hierTrigger = this.m_selectedTreeNode as HierItem;
                if (hierTrigger != null)
                {
                    triggerInfo = hierTrigger.AncestorTriggerInfo;
                }
                if (triggerInfo != null)
                {
                    if( triggerInfo.ParentEntity != null )
                    {
                        triggerSet = triggerInfo.ParentEntity as TriggerSet;
                    }
                }
                if (hierTrigger != null && triggerInfo != null && triggerSet != null)
                {
                    DeleteTrigger(triggerSet, triggerInfo, hierTrigger);
                }
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        /// <summary>
        /// Enabled for any selected HierItem, even one with no TriggerInfo above it; in that case
        /// DeleteTrigger() finds nothing and does nothing.
        /// </summary>
        private bool CanDeleteTrigger
        {
            get
            {
                if (this.m_selectedTreeNode != null)
                {
                    if (this.m_selectedTreeNode is HierItem)
                    {
                        return (true);
                    }
                }
                return (false);
            }
        }
        #endregion
        #region Delete Trigger Set Commands
        /// <summary>
        /// Acts on ActiveRecord, the same property CanDeleteTriggerSet tests and whose setter
        /// refreshes this command.
        /// </summary>
        public void DeleteTriggerSet()
        {
            try
            {
                if (this.ActiveRecord != null)
                {
                    DeleteTriggerSet(this.ActiveRecord);
                }
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        private bool CanDeleteTriggerSet
        {
            get
            {
                if (this.ActiveRecord != null)
                {
                    return (true);
                }
                return (false);
            }
        }
        #endregion
        #region Create Trigger Set Commands
        public void CreateTriggerSet()
        {
            try
            {
                if (RootItem != null)
                {
                    // New sets are always requested under the root item, not under the selected
                    // node.
                    CreateTriggerSet(RootItem);
                }
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        private bool CanCreateTriggerSet
        {
            get
            {
                if (this.RootItem != null)
                {
                    return (true);
                }
                return (false);
            }
        }
        #endregion
        #region Show Trigger Set Properties Commands
        public void ShowTriggerSetProperties()
        {
            try
            {
                if (this.ActiveRecord != null)
                {
                    ShowProperties(this.ActiveRecord);
                }
            }
            catch (System.Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
        private bool CanShowTriggerSetProperties
        {
            get
            {
                if (this.ActiveRecord != null)
                {
                    return (true);
                }
                return (false);
            }
        }
        #endregion
        
        /// <summary>
        /// Highlights the target and allows a copy only when the target is a TriggerInfo, the data
        /// carries the named clip format, the package parses to one non-alias item with a tag other
        /// than kNULLTAG, and its type is in the list; otherwise Effects is not changed here.
        /// </summary>
        void IDropTarget.DragOver(DropInfo dropInfo)
        {
            // Hierarchy types accepted as a drop; Drop does not check this list, so only DragOver
            // filters by type.
            GUI32.HierTypeConstants[] typeValues = {
                                                       GUI32.HierTypeConstants.kHIERTYPE_BRANCH ,
                                                       GUI32.HierTypeConstants.kHIERTYPE_GROUP ,
                                                       GUI32.HierTypeConstants.kHIERTYPE_RAILCONTROLLER ,
                                                       GUI32.HierTypeConstants.kHIERTYPE_PBLOCK ,
                                                       GUI32.HierTypeConstants.kHIERTYPE_PUNIT ,
                                                       GUI32.HierTypeConstants.kHIERTYPE_UELMT ,
                                                       GUI32.HierTypeConstants.kHIERTYPE_CELMT ,
                                                       GUI32.HierTypeConstants.kHIERTYPE_SELMT ,
                                                       GUI32.HierTypeConstants.kHIERTYPE_UFMOD ,
                                                       GUI32.HierTypeConstants.kHIERTYPE_SFMOD };

            try
            {
                DataObject data = dropInfo.Data as DataObject;
                TriggerInfo triggerInfo = dropInfo.TargetItem as TriggerInfo;
                if (triggerInfo != null)
                {
                    if (data != null && data.GetDataPresent("CYLATRO XML Clip Format V1"))
                    {
                        string strXML = "";
                        if (GUI32.GetDataFromClipboard(data, ref strXML))
                        {
                            int tagTrigger = 0;
                            GUI32.HierTypeConstants typeID = GUI32.HierTypeConstants.kHIERTYPE_INVALID;
                            // InteretGUIXMLPackage catches every exception inside its own try, so
                            // control returns here and the flag is reset on the next line.
                            m_bSilentPackageErrors = true;
                            bool bParsed = InteretGUIXMLPackage(strXML, ref tagTrigger, ref typeID);
                            m_bSilentPackageErrors = false;
                            if (bParsed)
                            {
                                if (typeValues.Contains(typeID))
                                {
                                    dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
                                    dropInfo.Effects = System.Windows.DragDropEffects.Copy;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }

        }
        /// <summary>
        /// Repeats the DragOver checks apart from the type list, with errors shown, and hands the
        /// tag to AddTrigger with the target's parent cast to TriggerSet, which is null if the
        /// parent is of another type.
        /// </summary>
        void IDropTarget.Drop(DropInfo dropInfo)
        {
            try
            {

                System.Windows.DataObject data = dropInfo.Data as System.Windows.DataObject;
                TriggerInfo triggerInfo = dropInfo.TargetItem as TriggerInfo;
                if (triggerInfo != null)
                {
                    if (data != null && data.GetDataPresent("CYLATRO XML Clip Format V1"))
                    {
                        string strXML = "";
                        if (GUI32.GetDataFromClipboard(data, ref strXML))
                        {
                            int tagTrigger = 0;
                            GUI32.HierTypeConstants typeID = GUI32.HierTypeConstants.kHIERTYPE_INVALID;
                            if (InteretGUIXMLPackage(strXML, ref tagTrigger, ref typeID))
                            {
                                this.AddTrigger(triggerInfo.ParentEntity as TriggerSet, triggerInfo, tagTrigger);
                            }
                        }
                    }
                    // Runs after every drop onto a TriggerInfo, whether or not a trigger was
                    // added.
                    System.GC.Collect();
                }
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
            }
        }
        /// <summary>
        /// Reads a transfer package whose first _ComplexAttribFolder under PrimaryItems must hold
        /// one child without an Alias suffix; its DocTag and TypeID attributes give the tag and
        /// type. Example: DocTag 42 and TypeID 7 give tagTrigger 42, typeID the enum value 7, and
        /// true. A tag equal to kNULLTAG returns false and leaves typeID unchanged.
        /// </summary>
        protected bool InteretGUIXMLPackage(string strXML, ref int tagTrigger, ref GUI32.HierTypeConstants typeID)
        {
            bool bSuccessful = false;
            XmlNamespaceManager nsmRequest = null;
            XmlDocument xmlDoc = null;
            XmlNodeList nodeList = null;
            XmlNode rootNode = null;
            XmlNode childNode = null;

            // Reset first so that a package without a matching folder or child returns with a tag
            // of 0 rather than the caller's value.
            tagTrigger = 0;

            try
            {
                xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(new StringReader(XMLUtils.AddUTF16Encoding(strXML)));
                nsmRequest = new XmlNamespaceManager(xmlDoc.NameTable);
                nodeList = xmlDoc.SelectNodes("//JTLOLETransferPkg/_ComplexAttribFolder/PrimaryItems/_ComplexAttribFolder", nsmRequest);
                // With no matching folder nothing is thrown and the result is simply false.
                if (nodeList.Count >= 1)
                {
                    rootNode = nodeList[0];
                    if (rootNode != null)
                    {
                        // A package with several items is rejected by an exception, which the
                        // catch below turns into a message box and a false result. During DragOver
                        // the message is not shown.
                        if (rootNode.ChildNodes.Count > 1)
                        {
                            throw new System.Exception("You can only drag a single trigger onto the tree.");
                        }
                        // An empty folder gives a null child here, which also leads to false
                        // without a message.
                        childNode = rootNode.ChildNodes[0];
                        if (childNode != null)
                        {
                            if (childNode.Name.EndsWith("Alias"))
                            {
                                throw new System.Exception("You cannot drag an Alias item on to the tree.");
                            }
                            int imatchingTypeID = 0;
                            XMLUtils.GetAttributeValue(childNode, "DocTag", ref tagTrigger, 0);
                            XMLUtils.GetAttributeValue(childNode, "TypeID", ref imatchingTypeID, 0);
                            if (tagTrigger != GUI32.kNULLTAG)
                            {
                                typeID = (GUI32.HierTypeConstants)imatchingTypeID;
                                bSuccessful = true;
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.Message + err.StackTrace);
                if (!m_bSilentPackageErrors)
                {
                    MessageBox.Show(err.Message, ConditionalGridCtrl.ProductName);
                }
            }
            return bSuccessful;
        }
    }
}

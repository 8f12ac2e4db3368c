/*
 * Example host of the parallel block grid, doing what the native MFC view does: it sites the control
 * (InitializeExternalSiting), creates it in a view whose Edit menu is the control's command source
 * (the MFC command ids, Delete and Find among them), loads the blocks with SetData and prints what
 * every event of the control carries. It keeps the units' latest XML from the updates, and answers
 * "RequestUnitTransientXML" with the unit's transients from the system start on. Runs on Windows
 * only (WPF).
 *
 * Usage: ParallelBlockGridHost [blocks.xml [tagSelectedBlock]]
 *   defaults: samples/ParallelBlocks.xml, 101
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Microsoft.VisualC.MFC;
using ParallelBlockGrid;

namespace ParallelBlockGridHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string strXML = File.ReadAllText(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "ParallelBlocks.xml"));
            int tagSelectPB = args.Length > 1 ? int.Parse(args[1]) : 101;

            // The host application is SYVENOR (app family 2); the settings live under its registry key.
            ParallelBlockGridCtrl.InitializeExternalSiting(Path.GetFullPath("Sample.syv"), (int)ParallelBlockGridCtrl.AppFamilyIDCodes.eSyvenor, "SYVENOR");
            new Application().Run(new ParallelBlockGridView(strXML, tagSelectPB));
        }
    }

    /// <summary>
    /// The enabled state of a menu item, as the command UI of the MFC host.
    /// </summary>
    internal class MenuCommandUI : ICommandUI
    {
        private readonly MenuItem m_item;

        public MenuCommandUI(MenuItem item)
        {
            m_item = item;
        }

        public bool Enabled
        {
            get { return m_item.IsEnabled; }
            set { m_item.IsEnabled = value; }
        }
    }

    /// <summary>
    /// The view that sites the control; its Edit menu sends the MFC edit commands.
    /// </summary>
    internal class ParallelBlockGridView : Window, ICommandSource
    {
        private readonly Dictionary<uint, CommandHandler> m_handlers = new Dictionary<uint, CommandHandler>();
        private readonly Dictionary<uint, CommandUIHandler> m_uiHandlers = new Dictionary<uint, CommandUIHandler>();
        private readonly Dictionary<int, XmlElement> m_mapUnits = new Dictionary<int, XmlElement>();
        private readonly ParallelBlockGridCtrl m_ctrl = new ParallelBlockGridCtrl();
        private readonly MenuItem m_menuEdit = new MenuItem { Header = "_Edit" };
        private readonly XmlElement m_nodeBlocks;
        private int m_nLastTag = 1000;

        public ParallelBlockGridView(string strXML, int tagSelectPB)
        {
            XmlDocument docXML = new XmlDocument();
            docXML.LoadXml(strXML);
            m_nodeBlocks = docXML.DocumentElement;
            KeepUnits(m_nodeBlocks);

            Title = "Parallel Blocks";
            Width = 1000;
            Height = 600;
            AddMenuCommand("_Copy", ParallelBlockGridCtrl.ID_EDIT_COPY);
            AddMenuCommand("_Paste", ParallelBlockGridCtrl.ID_EDIT_PASTE);
            AddMenuCommand("_Delete", ParallelBlockGridCtrl.ID_EDIT_CLEAR);
            AddMenuCommand("_Undo", ParallelBlockGridCtrl.ID_EDIT_UNDO);
            AddMenuCommand("_Redo", ParallelBlockGridCtrl.ID_EDIT_REDO);
            AddMenuCommand("Select _All", ParallelBlockGridCtrl.ID_EDIT_SELECT_ALL);
            AddMenuCommand("_Find...", ParallelBlockGridCtrl.ID_EDIT_SEARCH);
            AddMenuCommand("Next Pane", ParallelBlockGridCtrl.ID_NEXT_PANE);
            // The native view refreshes the menu's enabled states before it opens.
            m_menuEdit.SubmenuOpened += (s, e) =>
            {
                foreach (MenuItem item in m_menuEdit.Items)
                {
                    if (m_uiHandlers.TryGetValue((uint)item.Tag, out CommandUIHandler uiHandler))
                        uiHandler((uint)item.Tag, new MenuCommandUI(item));
                }
            };
            Menu menu = new Menu();
            menu.Items.Add(m_menuEdit);
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(menu, Dock.Top);
            panel.Children.Add(menu);
            panel.Children.Add(m_ctrl);
            Content = panel;

            // As CWPFView::Create does: a control that is a command target gets the view's command source.
            (m_ctrl as ICommandTarget)?.Initialize(this);
            m_ctrl.GridUpdatedEvent += Ctrl_GridUpdatedEvent;
            m_ctrl.GridRequestEvent += Ctrl_GridRequestEvent;
            Loaded += (s, e) =>
            {
                m_ctrl.Win32Hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                ((IView)m_ctrl).OnInitialUpdate();
                m_ctrl.SetData(strXML, tagSelectPB, "");
                Console.WriteLine("Loaded; selected block {0}", m_ctrl.GetSelectedParallelBlock());
            };
        }

        private void AddMenuCommand(string strText, uint cmdID)
        {
            MenuItem item = new MenuItem { Header = strText, Tag = cmdID };
            item.Click += (s, e) => PostCommand(cmdID);
            m_menuEdit.Items.Add(item);
        }

        public void AddCommandHandler(uint cmdID, CommandHandler cmdHandler)
        {
            m_handlers[cmdID] = cmdHandler;
        }

        public void AddCommandUIHandler(uint cmdID, CommandUIHandler cmdUIHandler)
        {
            m_uiHandlers[cmdID] = cmdUIHandler;
        }

        public void PostCommand(uint command)
        {
            if (m_handlers.TryGetValue(command, out CommandHandler handler))
                Dispatcher.BeginInvoke(handler, command);
            else
                Console.WriteLine("Command {0} is not handled by the control", command);
        }

        /// <summary>
        /// The host's copy of each unit: the latest ParallelBlockUnit node with that ID.
        /// </summary>
        private void KeepUnits(XmlNode node)
        {
            foreach (XmlElement nodeUnit in node.SelectNodes("//ParallelBlockUnit"))
                m_mapUnits[int.Parse(nodeUnit.GetAttribute("ID"))] = nodeUnit;
        }

        private void Ctrl_GridUpdatedEvent(object sender, ParallelBlockGridCtrl.GridUpdatedEventArgs e)
        {
            // A new block gets the next free document tag, which the control takes back.
            if (ParallelBlockGridCtrl.GridUpdatedEventArgs.ActionType.eAdding == e.Action)
                e.Tag = ++m_nLastTag;
            Console.WriteLine("GridUpdated: {0} tag {1}\n{2}", e.Action, e.Tag, e.XML);
            if (ParallelBlockGridCtrl.GridUpdatedEventArgs.ActionType.eUpdating == e.Action)
            {
                XmlDocument docXML = new XmlDocument();
                docXML.LoadXml(e.XML);
                KeepUnits(docXML);
            }
        }

        private void Ctrl_GridRequestEvent(object sender, ParallelBlockGridCtrl.GridRequestEventArgs e)
        {
            Console.WriteLine("GridRequest: {0} tag {1} info '{2}'\n{3}", e.Request, e.Tag, e.Info, e.XML);
            // The unit's transients from the system start: its own rate first, then its changes.
            if (e.Request == "RequestUnitTransientXML" && m_mapUnits.TryGetValue(e.Tag, out XmlElement nodeUnit))
            {
                e.XML = string.Format("<Transients><Tr Y=\"{0}\" Mo=\"{1}\" D=\"{2}\" H=\"0\" St=\"2\" Val=\"{3}\" />",
                    m_nodeBlocks.GetAttribute("SystemStartYear"), m_nodeBlocks.GetAttribute("SystemStartMonth"), m_nodeBlocks.GetAttribute("SystemStartDay"), nodeUnit.GetAttribute("Rate"));
                foreach (XmlNode nodeTr in nodeUnit.SelectNodes("Tr"))
                    e.XML += nodeTr.OuterXml;
                e.XML += "</Transients>";
            }
            e.RetVal = true;
        }
    }
}

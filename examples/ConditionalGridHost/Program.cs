/*
 * Example host of the conditional elements grid, doing what the native MFC view does: it sites the
 * control (InitializeExternalSiting), creates it in a view whose Edit menu is the control's command
 * source (the MFC command ids), loads the elements with SetData and prints what every event of the
 * control carries. The trigger tree of a selected element comes from samples/TriggerData.xml; a
 * trigger set update is applied to it and the set sent back, as the host does. Runs on Windows only
 * (WPF).
 *
 * Usage: ConditionalGridHost [elements.xml [triggers.xml]]
 *   defaults: samples/ConditionalElements.xml, samples/TriggerData.xml
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using ConditionalGrid;
using Microsoft.VisualC.MFC;

namespace ConditionalGridHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string strSamples = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples");
            string strXML = File.ReadAllText(args.Length > 0 ? args[0] : Path.Combine(strSamples, "ConditionalElements.xml"));
            XmlDocument docTriggers = new XmlDocument();
            docTriggers.Load(args.Length > 1 ? args[1] : Path.Combine(strSamples, "TriggerData.xml"));

            // The host application is SYVENOR (app family 2); the settings live under its registry key.
            ConditionalGridCtrl.InitializeExternalSiting(Path.GetFullPath("Sample.syv"), (int)ConditionalGridCtrl.AppFamilyIDCodes.eSyvenor, "SYVENOR");
            new Application().Run(new ConditionalGridView(strXML, docTriggers));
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
    internal class ConditionalGridView : Window, ICommandSource
    {
        private readonly Dictionary<uint, CommandHandler> m_handlers = new Dictionary<uint, CommandHandler>();
        private readonly Dictionary<uint, CommandUIHandler> m_uiHandlers = new Dictionary<uint, CommandUIHandler>();
        private readonly ConditionalGridCtrl m_ctrl = new ConditionalGridCtrl();
        private readonly MenuItem m_menuEdit = new MenuItem { Header = "_Edit" };
        private readonly XmlDocument m_docTriggers;
        private int m_nLastTag = 1000;

        public ConditionalGridView(string strXML, XmlDocument docTriggers)
        {
            m_docTriggers = docTriggers;
            Title = "Conditional Elements";
            Width = 1000;
            Height = 700;
            AddMenuCommand("Cu_t", ConditionalGridCtrl.ID_EDIT_CUT);
            AddMenuCommand("_Copy", ConditionalGridCtrl.ID_EDIT_COPY);
            AddMenuCommand("_Paste", ConditionalGridCtrl.ID_EDIT_PASTE);
            AddMenuCommand("_Delete", ConditionalGridCtrl.ID_EDIT_CLEAR);
            AddMenuCommand("_Undo", ConditionalGridCtrl.ID_EDIT_UNDO);
            AddMenuCommand("_Redo", ConditionalGridCtrl.ID_EDIT_REDO);
            AddMenuCommand("Select _All", ConditionalGridCtrl.ID_EDIT_SELECT_ALL);
            AddMenuCommand("_Find...", ConditionalGridCtrl.ID_EDIT_SEARCH);
            AddMenuCommand("_Next Pane", ConditionalGridCtrl.ID_NEXT_PANE);
            AddMenuCommand("Pre_vious Pane", ConditionalGridCtrl.ID_PREV_PANE);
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
                m_ctrl.SetWin32Hwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle);
                ((IView)m_ctrl).OnInitialUpdate();
                m_ctrl.SetData(strXML, 101, "");
                Console.WriteLine("Loaded; selected conditional element {0}", m_ctrl.GetSelectedConditionalElement());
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

        private void Ctrl_GridUpdatedEvent(object sender, ConditionalGridCtrl.GridUpdatedEventArgs e)
        {
            // A new element gets the next free document tag, which the control takes back.
            if (ConditionalGridCtrl.GridUpdatedEventArgs.ActionType.eAdding == e.Action)
                e.Tag = ++m_nLastTag;
            Console.WriteLine("GridUpdated: {0} tag {1}\n{2}", e.Action, e.Tag, e.XML);
        }

        private void Ctrl_GridRequestEvent(object sender, ConditionalGridCtrl.GridRequestEventArgs e)
        {
            Console.WriteLine("GridRequest: {0} tag {1} info '{2}' params '{3}' '{4}' '{5}' '{6}'\n{7}", e.Request, e.Tag, e.Info, e.Param1, e.Param2, e.Param3, e.Param4, e.XML);
            switch (e.Request)
            {
                case "RequestTriggerInformation":
                    e.XML = m_docTriggers.DocumentElement.OuterXml;
                    e.RetVal = true;
                    break;
                case "UpdateTriggerSet":
                    // The edited logic is stored in the host's set, and the whole set goes back.
                    XmlDocument docUpdate = new XmlDocument();
                    docUpdate.LoadXml(e.XML);
                    XmlElement setHost = (XmlElement)m_docTriggers.DocumentElement.SelectNodes("TriggerSet")[int.Parse(e.Param1)];
                    foreach (XmlAttribute attr in docUpdate.DocumentElement.Attributes)
                        setHost.SetAttribute(attr.Name, attr.Value);
                    e.XML = setHost.OuterXml;
                    e.RetVal = true;
                    break;
                case "CreateMaintenanceProfileRequest":
                    e.Tag = ++m_nLastTag;
                    e.XML = string.Format("<Profile DocTag=\"{0}\">Profile {0}</Profile>", e.Tag);
                    e.RetVal = true;
                    break;
            }
        }
    }
}

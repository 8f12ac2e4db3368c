/*
 * Example host of the resource grid, doing what the native MFC view does: it sites the control
 * (InitializeExternalSiting), creates it in a view whose Edit menu is the control's command source
 * (the MFC command ids), hands it the project document with SetData and prints what every event of
 * the control carries. Runs on Windows only (WPF).
 *
 * Usage: ResourceGridHost [document.xml [rootTag [selectTag]]]
 *   defaults: SampleProject.xml (003's sample document), 11 (its Available Resources folder), 12 (the crew)
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualC.MFC;
using OBBEBEX.Shared;
using ResourceGrid;

namespace ResourceGridHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // The control composes the document model from DocumentModelPCL*.dll in the working
            // directory; the native host runs in its program folder, which holds the dll.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            string strXML = File.ReadAllText(args.Length > 0 ? args[0] : "SampleProject.xml");
            int tagRoot = args.Length > 1 ? int.Parse(args[1]) : 11;
            int tagSelect = args.Length > 2 ? int.Parse(args[2]) : 12;

            // The host application is SYVENOR (app family 2); the settings live under its registry key.
            ResourceGridCtrl.InitializeExternalSiting(Path.GetFullPath("Sample.syv"), (int)GUI32.AppFamilyIDCodes.eSyvenor, "SYVENOR");
            new Application().Run(new ResourceGridHostView(strXML, tagRoot, tagSelect));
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
    internal class ResourceGridHostView : Window, ICommandSource
    {
        private readonly Dictionary<uint, CommandHandler> m_handlers = new Dictionary<uint, CommandHandler>();
        private readonly Dictionary<uint, CommandUIHandler> m_uiHandlers = new Dictionary<uint, CommandUIHandler>();
        private readonly ResourceGridCtrl m_ctrl = new ResourceGridCtrl();
        private readonly MenuItem m_menuEdit = new MenuItem { Header = "_Edit" };
        private string m_strUserCustomizationsXML = "";

        public ResourceGridHostView(string strXML, int tagRoot, int tagSelect)
        {
            Title = "Resources";
            Width = 1000;
            Height = 400;
            AddMenuCommand("Cu_t", ResourceGridCtrl.ID_EDIT_CUT);
            AddMenuCommand("_Copy", ResourceGridCtrl.ID_EDIT_COPY);
            AddMenuCommand("_Paste", ResourceGridCtrl.ID_EDIT_PASTE);
            AddMenuCommand("_Delete", ResourceGridCtrl.ID_EDIT_CLEAR);
            AddMenuCommand("_Undo", ResourceGridCtrl.ID_EDIT_UNDO);
            AddMenuCommand("_Redo", ResourceGridCtrl.ID_EDIT_REDO);
            AddMenuCommand("_Find...", ResourceGridCtrl.ID_EDIT_SEARCH);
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
            m_ctrl.GridUpdatedEvent += (s, e) => Console.WriteLine("GridUpdated: {0} tag {1}\n{2}", e.Action, e.Tag, e.XML);
            m_ctrl.GridRequestEvent += Ctrl_GridRequestEvent;
            Activated += (s, e) => ((IView)m_ctrl).OnActivateView(true);
            Deactivated += (s, e) => ((IView)m_ctrl).OnActivateView(false);
            Loaded += (s, e) =>
            {
                m_ctrl.Win32Hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                ((IView)m_ctrl).OnInitialUpdate();
                m_ctrl.SetData(strXML, tagRoot, m_strUserCustomizationsXML);
                m_ctrl.SetSelectedResource(tagSelect);
                Console.WriteLine("Listed {0} resources under tag {1}; skills {2}; labels '{3}', '{4}'; active {5}",
                    m_ctrl.GridViewModel.Resources.Count, tagRoot, string.Join(", ", m_ctrl.GridViewModel.SkillsCollection),
                    m_ctrl.GridViewModel.MobTimeLowLabel, m_ctrl.GridViewModel.DayRatesLabel, m_ctrl.GridViewModel.ActiveRecord?.Description);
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

        private void Ctrl_GridRequestEvent(object sender, ResourceGridCtrl.GridRequestEventArgs e)
        {
            Console.WriteLine("GridRequest: {0} tag {1} info '{2}'\n{3}", e.Request, e.Tag, e.Info, e.XML);
            // The host keeps the grid layout and hands it back with the next SetData.
            if (e.Request == "UserCustomization")
                m_strUserCustomizationsXML = e.XML;
        }
    }
}

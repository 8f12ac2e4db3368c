/*
 * Example host of the scheduled activity grid, doing what the native MFC view does: it sites the
 * control (InitializeExternalSiting), creates it in a view whose Edit menu is the control's command
 * source (the MFC command ids), loads the activities with SetData and prints what every event of the
 * control carries. Requests for new reference codes, maintenance profiles and triggers are answered
 * with the next free document tag. Runs on Windows only (WPF).
 *
 * Usage: ScheduledGridHost [activities.xml [viewType [update.xml]]]
 *   defaults: samples/ScheduledActivities.xml, 0 (grid; 1 = Gantt chart), samples/StaggerAlignUpdate.xml
 *   (the host's re-evaluated schedule, applied after the load)
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualC.MFC;
using ScheduledGrid;

namespace ScheduledGridHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string strXML = File.ReadAllText(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "ScheduledActivities.xml"));
            int nViewType = args.Length > 1 ? int.Parse(args[1]) : (int)ScheduledGridCtrl.ViewType.eGrid;
            string strUpdateXML = File.ReadAllText(args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "StaggerAlignUpdate.xml"));

            // The host application is SYVENOR (app family 2); the settings live under its registry key.
            ScheduledGridCtrl.InitializeExternalSiting(Path.GetFullPath("Sample.syv"), (int)ScheduledGridCtrl.AppFamilyIDCodes.eSyvenor, "SYVENOR");
            new Application().Run(new ScheduledGridView(strXML, nViewType, strUpdateXML));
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
    internal class ScheduledGridView : Window, ICommandSource
    {
        private readonly Dictionary<uint, CommandHandler> m_handlers = new Dictionary<uint, CommandHandler>();
        private readonly Dictionary<uint, CommandUIHandler> m_uiHandlers = new Dictionary<uint, CommandUIHandler>();
        private readonly ScheduledGridCtrl m_ctrl = new ScheduledGridCtrl();
        private readonly MenuItem m_menuEdit = new MenuItem { Header = "_Edit" };
        private int m_nLastTag = 1000;

        public ScheduledGridView(string strXML, int nViewType, string strUpdateXML)
        {
            Title = "Scheduled Activities";
            Width = 1000;
            Height = 600;
            AddMenuCommand("Cu_t", ScheduledGridCtrl.ID_EDIT_CUT);
            AddMenuCommand("_Copy", ScheduledGridCtrl.ID_EDIT_COPY);
            AddMenuCommand("_Paste", ScheduledGridCtrl.ID_EDIT_PASTE);
            AddMenuCommand("_Delete", ScheduledGridCtrl.ID_EDIT_CLEAR);
            AddMenuCommand("_Undo", ScheduledGridCtrl.ID_EDIT_UNDO);
            AddMenuCommand("_Redo", ScheduledGridCtrl.ID_EDIT_REDO);
            AddMenuCommand("Select _All", ScheduledGridCtrl.ID_EDIT_SELECT_ALL);
            AddMenuCommand("_Find...", ScheduledGridCtrl.ID_EDIT_SEARCH);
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
            m_ctrl.SelectedActivityChanged += (s, e) => Console.WriteLine("SelectedActivityChanged: activity {0}, element {1}", e.Tag, e.ElementTag);
            Loaded += (s, e) =>
            {
                m_ctrl.Win32Hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                ((IView)m_ctrl).OnInitialUpdate();
                m_ctrl.SetData(nViewType, strXML, 102, "");
                Console.WriteLine("Loaded {0} activities; selected activity {1}, element {2}", m_ctrl.GridViewModel.Count, m_ctrl.GetSelectedActivity(), m_ctrl.GetSelectedElement());
                m_ctrl.SetStaggerAlignUpdate(strUpdateXML);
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

        private void Ctrl_GridUpdatedEvent(object sender, ScheduledGridCtrl.GridUpdatedEventArgs e)
        {
            // A new activity gets the next free document tag, which the control takes back.
            if (ScheduledGridCtrl.GridUpdatedEventArgs.ActionType.eAdding == e.Action)
                e.Tag = ++m_nLastTag;
            Console.WriteLine("GridUpdated: {0} tag {1} stagger/align check {2}\n{3}", e.Action, e.Tag, e.RequiresAlignStaggerEvaluation, e.XML);
        }

        private void Ctrl_GridRequestEvent(object sender, ScheduledGridCtrl.GridRequestEventArgs e)
        {
            Console.WriteLine("GridRequest: {0} tag {1} info '{2}' params '{3}' '{4}' '{5}' '{6}'\n{7}", e.Request, e.Tag, e.Info, e.Param1, e.Param2, e.Param3, e.Param4, e.XML);
            switch (e.Request)
            {
                case "CreateActivityReferenceCodeRequest":
                    e.Info = "C" + (++m_nLastTag);
                    e.XML = string.Format("<Code Desc=\"Created by the host\">{0}</Code>", e.Info);
                    break;
                case "CreateMaintenanceProfileRequest":
                    e.Tag = ++m_nLastTag;
                    e.XML = string.Format("<Profile DocTag=\"{0}\">Profile {0}</Profile>", e.Tag);
                    break;
                case "AddTriggerRequest":
                case "EditTriggerRequest":
                    e.XML = string.Format("<trigger tagItem=\"{0}\" type=\"2\" description=\"Subnet opening {0}\" />", ++m_nLastTag);
                    break;
            }
            e.RetVal = true;
        }
    }
}

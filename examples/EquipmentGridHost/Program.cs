/*
 * Example host of the equipment grid, doing what the native MFC view does: it sites the control
 * (InitializeExternalSiting), creates it in a view whose Edit menu is the control's command source
 * (the MFC command ids), loads the failure-mode packages with SetData (one call per package, as a
 * fault tree does per hazard), selects a failure mode and prints what every event of the control
 * carries. Requests for new failure mode codes, maintenance profiles, quick fixes and triggers are
 * answered with the next free document tag. Runs on Windows only (WPF).
 *
 * Usage: EquipmentGridHost [/sm] [package.xml ...]
 *   /sm       Sensitivity Manager mode: the loaded values are the base case, and edits that differ
 *             from it are marked (bold, with the base value as tooltip)
 *   defaults: samples/FailureModes.xml samples/FailureModesHazard2.xml
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualC.MFC;
using EquipmentGrid;

namespace EquipmentGridHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            EquipmentGridCtrl.SensitivityManagerMode = args.Contains("/sm");
            List<string> listFiles = args.Where(a => "/sm" != a).ToList();
            if (0 == listFiles.Count)
            {
                listFiles.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "FailureModes.xml"));
                listFiles.Add(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "FailureModesHazard2.xml"));
            }

            // The host application is SYVENOR (app family 2); the settings live under its registry key.
            EquipmentGridCtrl.InitializeExternalSiting(Path.GetFullPath("Sample.syv"), (int)EquipmentGridCtrl.AppFamilyIDCodes.eSyvenor, "SYVENOR");
            new Application().Run(new EquipmentGridView(listFiles.Select(File.ReadAllText).ToList()));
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
    internal class EquipmentGridView : Window, ICommandSource
    {
        private readonly Dictionary<uint, CommandHandler> m_handlers = new Dictionary<uint, CommandHandler>();
        private readonly Dictionary<uint, CommandUIHandler> m_uiHandlers = new Dictionary<uint, CommandUIHandler>();
        private readonly EquipmentGridCtrl m_ctrl = new EquipmentGridCtrl();
        private readonly MenuItem m_menuEdit = new MenuItem { Header = "_Edit" };
        private int m_nLastTag = 1000;

        public EquipmentGridView(List<string> listPackages)
        {
            Title = "Equipment Grid";
            Width = 1000;
            Height = 600;
            AddMenuCommand("Cu_t", EquipmentGridCtrl.ID_EDIT_CUT);
            AddMenuCommand("_Copy", EquipmentGridCtrl.ID_EDIT_COPY);
            AddMenuCommand("_Paste", EquipmentGridCtrl.ID_EDIT_PASTE);
            AddMenuCommand("_Delete", EquipmentGridCtrl.ID_EDIT_CLEAR);
            AddMenuCommand("_Undo", EquipmentGridCtrl.ID_EDIT_UNDO);
            AddMenuCommand("_Redo", EquipmentGridCtrl.ID_EDIT_REDO);
            AddMenuCommand("Select _All", EquipmentGridCtrl.ID_EDIT_SELECT_ALL);
            AddMenuCommand("_Find...", EquipmentGridCtrl.ID_EDIT_SEARCH);
            AddMenuCommand("_Next Pane", EquipmentGridCtrl.ID_NEXT_PANE);
            AddMenuCommand("Pre_vious Pane", EquipmentGridCtrl.ID_PREV_PANE);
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
                for (int nFile = 1; nFile <= listPackages.Count; nFile++)
                    m_ctrl.SetData(listPackages[nFile - 1], 0, "", nFile, listPackages.Count);
                m_ctrl.SetSelectedFailureMode(302);
                Console.WriteLine("Loaded {0} failure modes; selected failure mode {1}, equipment {2}",
                                  m_ctrl.GridViewModel.Count, m_ctrl.GetSelectedFailureMode(), m_ctrl.GetSelectedEquipmentItem());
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

        private void Ctrl_GridUpdatedEvent(object sender, EquipmentGridCtrl.GridUpdatedEventArgs e)
        {
            // A new failure mode gets the next free document tag, which the control takes back.
            if (EquipmentGridCtrl.GridUpdatedEventArgs.ActionType.eAdding == e.Action)
                e.Tag = ++m_nLastTag;
            Console.WriteLine("GridUpdated: {0} tag {1}\n{2}", e.Action, e.Tag, e.XML);
        }

        private void Ctrl_GridRequestEvent(object sender, EquipmentGridCtrl.GridRequestEventArgs e)
        {
            Console.WriteLine("GridRequest: {0} tag {1} info '{2}' params '{3}' '{4}' '{5}' '{6}'\n{7}", e.Request, e.Tag, e.Info, e.Param1, e.Param2, e.Param3, e.Param4, e.XML);
            switch (e.Request)
            {
                case "CreateFailureModeCodeRequest":
                    e.Info = "C" + (++m_nLastTag);
                    e.XML = string.Format("<Code Desc=\"Created by the host\">{0}</Code>", e.Info);
                    break;
                case "CreateMaintenanceProfileRequest":
                    e.Tag = ++m_nLastTag;
                    e.XML = string.Format("<Profile DocTag=\"{0}\">Profile {0}</Profile>", e.Tag);
                    break;
                case "CreateQuickFixRequest":
                    e.Tag = ++m_nLastTag;
                    e.XML = string.Format("<QuickFix DocTag=\"{0}\">Quick fix {0}</QuickFix>", e.Tag);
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

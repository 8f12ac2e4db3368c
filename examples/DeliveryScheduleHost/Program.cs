/*
 * Example host of the delivery schedule control, doing what the native MFC view does: it sites the
 * control in a view, hands it the view's Edit menu as its command source (the MFC command ids),
 * calls OnInitialUpdate, loads a delivery package with SetData and prints the XML of every event the
 * control raises. A created cargo acceptance policy gets the next free document tag.
 *
 * Usage: DeliveryScheduleHost [package.xml]   (default: samples/DeliveryPackage.xml beside the exe)
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.VisualC.MFC;

namespace DeliveryScheduleHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string strPackage = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "DeliveryPackage.xml");
            Application.EnableVisualStyles();
            Application.Run(new DeliveryScheduleView(File.ReadAllText(strPackage)));
        }
    }

    /// <summary>
    /// The enabled state of a menu item, as the command UI of the MFC host.
    /// </summary>
    internal class MenuCommandUI : ICommandUI
    {
        private readonly ToolStripItem m_item;

        public MenuCommandUI(ToolStripItem item)
        {
            m_item = item;
        }

        public bool Enabled
        {
            get { return m_item.Enabled; }
            set { m_item.Enabled = value; }
        }
    }

    /// <summary>
    /// The view that sites the control; its Edit menu sends the MFC edit commands.
    /// </summary>
    internal class DeliveryScheduleView : Form, ICommandSource
    {
        private readonly Dictionary<uint, CommandHandler> m_handlers = new Dictionary<uint, CommandHandler>();
        private readonly Dictionary<uint, CommandUIHandler> m_uiHandlers = new Dictionary<uint, CommandUIHandler>();
        private readonly DeliveryScheduleCtrl.DeliveryScheduleCtrl m_ctrl = new DeliveryScheduleCtrl.DeliveryScheduleCtrl();
        private readonly ToolStripMenuItem m_menuEdit = new ToolStripMenuItem("&Edit");
        private readonly string m_strPackage;
        private int m_nLastTag;

        public DeliveryScheduleView(string strPackage)
        {
            m_strPackage = strPackage;
            foreach (Match match in Regex.Matches(strPackage, "DocTag=\"(\\d+)\""))
            {
                m_nLastTag = Math.Max(m_nLastTag, int.Parse(match.Groups[1].Value));
            }

            Text = "Delivery Schedule";
            ClientSize = new System.Drawing.Size(1100, 400);
            AddCommand("&Undo", 57643u);
            AddCommand("&Redo", 57644u);
            AddCommand("Cu&t", 57635u);
            AddCommand("&Copy", 57634u);
            AddCommand("&Paste", 57637u);
            AddCommand("C&lear", 57632u);
            AddCommand("&Next Pane", 57680u);
            AddCommand("Pre&vious Pane", 57681u);
            m_menuEdit.DropDownOpening += (sender, e) => UpdateCommandUI();
            MenuStrip menu = new MenuStrip();
            menu.Items.Add(m_menuEdit);

            m_ctrl.Dock = DockStyle.Fill;
            Controls.Add(m_ctrl);
            Controls.Add(menu);
            MainMenuStrip = menu;

            ((ICommandTarget)m_ctrl).Initialize(this);
            m_ctrl.ScheduleUpdatedEvent += OnScheduleUpdated;
            m_ctrl.UpdateCargoAcceptancePolicyEvent += OnUpdateCargoAcceptancePolicy;
        }

        /// <summary>
        /// The control's Load has run by now, so it can take the data.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ((IView)m_ctrl).OnInitialUpdate();
            m_ctrl.SetData(m_strPackage);
        }

        private void AddCommand(string strText, uint nCmdID)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(strText);
            item.Tag = nCmdID;
            item.Click += (sender, e) => PostCommand(nCmdID);
            m_menuEdit.DropDownItems.Add(item);
        }

        private void UpdateCommandUI()
        {
            foreach (ToolStripItem item in m_menuEdit.DropDownItems)
            {
                CommandUIHandler handler;
                if (m_uiHandlers.TryGetValue((uint)item.Tag, out handler))
                {
                    handler((uint)item.Tag, new MenuCommandUI(item));
                }
                else
                {
                    item.Enabled = m_handlers.ContainsKey((uint)item.Tag);
                }
            }
        }

        public void AddCommandHandler(uint cmdID, CommandHandler cmdHandler)
        {
            m_handlers[cmdID] = cmdHandler;
        }

        public void AddCommandUIHandler(uint cmdID, CommandUIHandler cmdUIHandler)
        {
            m_uiHandlers[cmdID] = cmdUIHandler;
        }

        /// <summary>
        /// Runs the command's handler once the message that posted it is done, as a posted
        /// WM_COMMAND does.
        /// </summary>
        public void PostCommand(uint command)
        {
            CommandHandler handler;
            if (m_handlers.TryGetValue(command, out handler))
            {
                BeginInvoke(handler, command);
            }
        }

        private void OnScheduleUpdated(object sender, DeliveryScheduleCtrl.DeliveryScheduleCtrl.ScheduleUpdatedEventArgs e)
        {
            Console.WriteLine("ScheduleUpdatedEvent:");
            Console.WriteLine(e.XML);
        }

        private void OnUpdateCargoAcceptancePolicy(object sender, ref DeliveryScheduleCtrl.DeliveryScheduleCtrl.UpdateCargoAcceptancePolicyEventArgs e)
        {
            if (e.Action == DeliveryScheduleCtrl.DeliveryScheduleCtrl.UpdateCargoAcceptancePolicyEventArgs.ActionType.eCreating)
            {
                e.Tag = ++m_nLastTag;
            }
            Console.WriteLine("UpdateCargoAcceptancePolicyEvent " + e.Action + " (tag " + e.Tag + "):");
            Console.WriteLine(e.XML);
        }
    }
}

/*
 * Example host of the flow grid, doing what the native flow view does: it sites the control
 * (InitializeExternalSiting), creates it in a view whose Edit menu is the control's command source (the
 * MFC command ids), loads the package with SetData and prints what every event of the control carries.
 * As the native side does, it keeps the package: edits, additions and deletions are written into it,
 * inserts and node changes are made in it, and the changed table is handed back with
 * SingleTableUpdate="1". Runs on Windows only (WPF).
 *
 * Usage: FlowGridHost [package.xml]   (default: samples/FlowGridPackage.xml)
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using FlowGrid;
using FlowGrid.ViewModel;
using Microsoft.VisualC.MFC;

namespace FlowGridHost
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string strPath = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", "FlowGridPackage.xml");

            // The host application is SYVENOR (app family 2); the settings live under its registry key.
            FlowGridCtrl.InitializeExternalSiting(Path.GetFullPath("Sample.syv"), (int)OBBEBEX.Shared.GUI32.AppFamily.eSyvenor, "SYVENOR");
            new Application().Run(new FlowGridView(File.ReadAllText(strPath)));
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
    internal class FlowGridView : Window, ICommandSource
    {
        private readonly Dictionary<uint, CommandHandler> m_handlers = new Dictionary<uint, CommandHandler>();
        private readonly Dictionary<uint, CommandUIHandler> m_uiHandlers = new Dictionary<uint, CommandUIHandler>();
        private readonly Dictionary<int, string> m_dictCustomizations = new Dictionary<int, string>();
        private readonly FlowGridCtrl m_ctrl = new FlowGridCtrl();
        private readonly MenuItem m_menuEdit = new MenuItem { Header = "_Edit" };
        private readonly XmlDocument m_docPackage = new XmlDocument();

        public FlowGridView(string strXML)
        {
            m_docPackage.LoadXml(strXML);
            Title = "Flow Profiles";
            Width = 1000;
            Height = 600;
            AddMenuCommand("Cu_t", FlowGridCtrl.ID_EDIT_CUT);
            AddMenuCommand("_Copy", FlowGridCtrl.ID_EDIT_COPY);
            AddMenuCommand("_Paste", FlowGridCtrl.ID_EDIT_PASTE);
            AddMenuCommand("_Delete", FlowGridCtrl.ID_EDIT_CLEAR);
            AddMenuCommand("_Undo", FlowGridCtrl.ID_EDIT_UNDO);
            AddMenuCommand("_Redo", FlowGridCtrl.ID_EDIT_REDO);
            AddMenuCommand("Select _All", FlowGridCtrl.ID_EDIT_SELECT_ALL);
            // The native view refreshes the menu's enabled states before it opens.
            m_menuEdit.SubmenuOpened += (s, e) =>
            {
                foreach (MenuItem item in m_menuEdit.Items)
                {
                    if (m_uiHandlers.TryGetValue((uint)item.Tag, out CommandUIHandler uiHandler))
                        uiHandler((uint)item.Tag, new MenuCommandUI(item));
                }
            };
            // The native view asks for the selected table (CFlowGridView::GetCurrentTableID).
            MenuItem menuTable = new MenuItem { Header = "_Selected Table" };
            menuTable.Click += (s, e) => Console.WriteLine("Selected table: {0}", m_ctrl.GetSelectedTableID());
            Menu menu = new Menu();
            menu.Items.Add(m_menuEdit);
            menu.Items.Add(menuTable);
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(menu, Dock.Top);
            panel.Children.Add(menu);
            panel.Children.Add(m_ctrl);
            Content = panel;

            // As CWPFView::Create does: a control that is a command target gets the view's command source.
            (m_ctrl as ICommandTarget)?.Initialize(this);
            m_ctrl.GridUpdatedEvent += Ctrl_GridUpdatedEvent;
            m_ctrl.GridRequestEvent += Ctrl_GridRequestEvent;
            m_ctrl.Fire_SelectedProductTabChanged_Event = true;
            Loaded += (s, e) =>
            {
                m_ctrl.Win32Hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                ((IView)m_ctrl).OnInitialUpdate();
                m_ctrl.SetData(m_docPackage.OuterXml, m_dictCustomizations);
                Console.WriteLine("Loaded {0} tables: {1}; selected table {2}", m_ctrl.MainViewModel.Products.Count,
                    string.Join(", ", m_ctrl.MainViewModel.Products.Select(p => p.TableIdentifier + " " + p.ProductName)), m_ctrl.GetSelectedTableID());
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

        private static string DescribeRow(FlowRowVM row)
        {
            if (row == null)
                return "(no row)";
            return string.Format("{0:yyyy-MM-dd HH:mm} [{1}] {2}", row.RowDateTime, row.GUID,
                string.Join(", ", row.BranchVals.Select(v => string.Format("branch {0}={1}", v.BranchTag, v.Value))));
        }

        private void Ctrl_GridUpdatedEvent(object sender, FlowGridCtrl.GridUpdatedEventArgs e)
        {
            Console.WriteLine("GridUpdated: {0} table {1} property '{2}' validation suspended {3} calc suspended {4} bulk {5}\n  {6}{7}",
                e.Action, e.TableID, e.PropertyName, e.SuspendValidation, e.SuspendCalcNormalMaxCapTables, e.InBulkUpdateOperation,
                DescribeRow(e.Row), e.RowDateTimes == null ? "" : "\n  dates: " + string.Join(", ", e.RowDateTimes.Select(d => d.ToString("yyyy-MM-dd HH:mm"))));

            XmlElement table = GetTable(e.TableID);
            switch (e.Action)
            {
                case FlowGridCtrl.GridUpdatedEventArgs.ActionType.eAdding:
                case FlowGridCtrl.GridUpdatedEventArgs.ActionType.eUpdating:
                    WriteRow(table, e.Row.GUID, e.Row.RowDateTime, e.Row.BranchVals.Select(v => v.Value).ToList());
                    break;
                case FlowGridCtrl.GridUpdatedEventArgs.ActionType.eDeleting:
                    XmlNode nodeRow = table.SelectSingleNode("Rows/Row[@ID='" + e.Row.GUID + "']");
                    nodeRow?.ParentNode.RemoveChild(nodeRow);
                    break;
                case FlowGridCtrl.GridUpdatedEventArgs.ActionType.eInsertNew:
                    // A new row a day after the selected one, with its values (at the start of the table without one).
                    DateTime dtRow = e.Row != null ? e.Row.RowDateTime.AddDays(1) : new DateTime(m_ctrl.MainViewModel.SystemStartYear, 1, 1);
                    WriteRow(table, Guid.NewGuid().ToString(), dtRow, e.Row?.BranchVals.Select(v => v.Value).ToList() ?? new List<double?>());
                    ReloadTable(table);
                    break;
                case FlowGridCtrl.GridUpdatedEventArgs.ActionType.eInsertSeries:
                    foreach (DateTime dt in e.RowDateTimes)
                        WriteRow(table, Guid.NewGuid().ToString(), dt, new List<double?>());
                    ReloadTable(table);
                    break;
            }
        }

        private void Ctrl_GridRequestEvent(object sender, FlowGridCtrl.GridRequestEventArgs e)
        {
            Console.WriteLine("GridRequest: {0} tag {1} table '{2}' flag '{3}'\n  {4}", e.Request, e.Tag, e.Param1, e.Param2, e.XML);
            switch (e.Request)
            {
                case "UserCustomization":
                    m_dictCustomizations[int.Parse(e.Param1)] = e.XML;
                    break;
                case "SetNodeBoostRecoveryState":
                    SetColumnFlag(int.Parse(e.Param1), "NodeTag", e.Tag, "NodeBoostRecovery", e.Param2);
                    e.RetVal = true;
                    break;
                case "SetLockToNormalCapacity":
                    SetColumnFlag(int.Parse(e.Param1), "BranchTag", e.Tag, "IsLockedToNormalCap", e.Param2);
                    ReloadTable(GetTable(int.Parse(e.Param1)));
                    e.RetVal = true;
                    break;
                case "SetNoBottleneckRestriction":
                    // No restriction means the branch is no bottleneck.
                    SetColumnFlag(int.Parse(e.Param1), "BranchTag", e.Tag, "IsBottleneck", e.Param2 == "1" ? "0" : "1");
                    ReloadTable(GetTable(int.Parse(e.Param1)));
                    e.RetVal = true;
                    break;
            }
        }

        private XmlElement GetTable(int nTableID)
        {
            return (XmlElement)m_docPackage.SelectSingleNode("/FlowGridPackage/Tables/Table[@TableID='" + nTableID + "']");
        }

        private void SetColumnFlag(int nTableID, string strTagAttribute, int tag, string strFlag, string strValue)
        {
            foreach (XmlElement column in GetTable(nTableID).SelectNodes("Columns/Column[@" + strTagAttribute + "='" + tag + "']"))
                column.SetAttribute(strFlag, strValue);
        }

        /// <summary>
        /// Writes the row (found by its ID, else added) and keeps the table's rows in date order.
        /// </summary>
        private void WriteRow(XmlElement table, string strID, DateTime dt, List<double?> listValues)
        {
            XmlElement rows = (XmlElement)table.SelectSingleNode("Rows");
            XmlElement row = (XmlElement)rows.SelectSingleNode("Row[@ID='" + strID + "']") ?? (XmlElement)rows.AppendChild(m_docPackage.CreateElement("Row"));
            row.RemoveAll();
            row.SetAttribute("ID", strID);
            row.SetAttribute("Y", dt.Year.ToString());
            row.SetAttribute("Mo", dt.Month.ToString());
            row.SetAttribute("D", dt.Day.ToString());
            row.SetAttribute("H", dt.Hour.ToString());
            row.SetAttribute("Mi", dt.Minute.ToString());
            XmlElement vals = (XmlElement)row.AppendChild(m_docPackage.CreateElement("Vals"));
            int nColumns = table.SelectNodes("Columns/Column").Count;
            for (int idx = 0; idx < nColumns; idx++)
            {
                double? value = idx < listValues.Count ? listValues[idx] : null;
                XmlElement val = (XmlElement)vals.AppendChild(m_docPackage.CreateElement("Val"));
                val.SetAttribute("V", (value ?? 0.0).ToString(System.Globalization.CultureInfo.InvariantCulture));
                val.SetAttribute("St", value.HasValue ? "0" : "1");
            }

            List<XmlElement> listRows = rows.ChildNodes.OfType<XmlElement>().OrderBy(r => new DateTime(
                int.Parse(r.GetAttribute("Y")), int.Parse(r.GetAttribute("Mo")), int.Parse(r.GetAttribute("D")),
                int.Parse(r.GetAttribute("H")), int.Parse(r.GetAttribute("Mi")), 0)).ToList();
            for (int idx = 0; idx < listRows.Count; idx++)
            {
                listRows[idx].SetAttribute("Nu", (idx + 1).ToString());
                rows.AppendChild(listRows[idx]);
            }
        }

        /// <summary>
        /// Hands the one table back to the control, as the native side does after it has changed it.
        /// </summary>
        private void ReloadTable(XmlElement table)
        {
            XmlDocument docUpdate = new XmlDocument();
            XmlElement package = (XmlElement)docUpdate.ImportNode(m_docPackage.DocumentElement, false);
            docUpdate.AppendChild(package);
            package.SetAttribute("SingleTableUpdate", "1");
            package.AppendChild(docUpdate.CreateElement("Tables")).AppendChild(docUpdate.ImportNode(table, true));
            m_ctrl.SetData(docUpdate.OuterXml, m_dictCustomizations);
        }
    }
}

/*
 * Drives the delivery schedule control the way its native host does and checks what comes out of
 * it. Each test builds a Host, which docks the control in a form, registers itself as the command
 * source, runs OnInitialUpdate and loads a package through SetData. After that the tests type into
 * grid cells, click through the modal policy dialogs, run host commands and read the rows, their
 * validation errors and the schedule XML the control sends back. A few tests at the end use the
 * control's smaller helper types directly, without a Host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Infragistics.Win.UltraWinGrid;
using Microsoft.VisualC.MFC;
using Xunit;
using Ctrl = DeliveryScheduleCtrl.DeliveryScheduleCtrl;
using PolicyArgs = DeliveryScheduleCtrl.DeliveryScheduleCtrl.UpdateCargoAcceptancePolicyEventArgs;

namespace DeliveryScheduleCtrl.Tests
{
    /// <summary>
    /// Sites the control as the native view does (a form, the command source, OnInitialUpdate, then
    /// SetData) and records what the control reports.
    /// </summary>
    internal sealed class Host : ICommandSource, IDisposable
    {
        /// <summary>
        /// Schedules gets the XML of every ScheduleUpdatedEvent in order, and LastEntries reads the
        /// newest one. Policies keeps every policy event the control raises.
        /// </summary>
        public readonly Form Form = new Form();
        public readonly Ctrl Ctrl = new Ctrl();
        public readonly UltraGrid Grid;
        public readonly List<string> Schedules = new List<string>();
        public readonly List<PolicyArgs> Policies = new List<PolicyArgs>();
        /// <summary>
        /// The control's Initialize fills these, keyed by command id. Registering the same id again
        /// replaces the earlier handler.
        /// </summary>
        public readonly Dictionary<uint, CommandHandler> Handlers = new Dictionary<uint, CommandHandler>();
        public readonly Dictionary<uint, CommandUIHandler> UIHandlers = new Dictionary<uint, CommandUIHandler>();

        /// <summary>
        /// The order of steps matters. The events are hooked before SetData so that anything raised
        /// while the package loads would be recorded; SetDataShowsTheScheduleRows expects none. The
        /// form is shown before OnInitialUpdate.
        /// </summary>
        public Host(string strPackage = null)
        {
            Ctrl.Dock = DockStyle.Fill;
            Form.Controls.Add(Ctrl);
            ((ICommandTarget)Ctrl).Initialize(this);
            // ScheduleUpdatedEvent is raised when a row changes, so Schedules grows with each
            // edit.
            Ctrl.ScheduleUpdatedEvent += (sender, e) => Schedules.Add(e.XML);
            Ctrl.UpdateCargoAcceptancePolicyEvent += (object sender, ref PolicyArgs e) =>
            {
                Policies.Add(e);
                // Only creations get a tag from the host, here 777.
                // PolicyDialogsCreateAndEditPoliciesThroughTheHost then expects "777" as the row's
                // CargoAcceptancePolicyTag.
                if (e.Action == PolicyArgs.ActionType.eCreating)
                {
                    e.Tag = 777;
                }
            };
            Form.Show();
            ((IView)Ctrl).OnInitialUpdate();
            // A null package means the DeliveryPackage.xml file copied beside the test assembly.
            Ctrl.SetData(strPackage ?? Package);
            // The grid is looked up by the name m_grid among the control's children. The cast
            // throws if that child has another type.
            Grid = (UltraGrid)Ctrl.Controls["m_grid"];
        }

        public static string Package
        {
            // The file is read again on every get, so each caller gets a fresh string it can
            // change freely.
            get { return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DeliveryPackage.xml")); }
        }

        public DeliverySchedule Row(int i)
        {
            // The row's ListObject is the bound DeliverySchedule, so tests can read and set its
            // properties directly.
            return (DeliverySchedule)Grid.Rows[i].ListObject;
        }

        /// <summary>
        /// Types into a cell as a user does: activate, edit, change the text, leave. The row after
        /// the last is the template row.
        /// </summary>
        public void Type(int nRow, string strKey, string strText)
        {
            DataGridView view = Grid;
            // The current cell is set by column index through the DataGridView view. A row index
            // equal to the row count lands on the template row.
            view.CurrentCell = view[view.Columns[strKey].Index, nRow];
            Grid.PerformAction(UltraGridAction.EnterEditMode);
            ComboBox combo = Grid.EditingControl as ComboBox;
            // A drop-down list combo takes only its own items, so the entry is chosen by exact
            // text. FindStringExact gives -1 when nothing matches, which leaves no item selected.
            if (combo != null && combo.DropDownStyle == ComboBoxStyle.DropDownList)
            {
                combo.SelectedIndex = combo.FindStringExact(strText);
            }
            else
            {
                Grid.EditingControl.Text = strText;
            }
            // Leaving edit mode commits the value. The asserts after Type rely on this to read the
            // row's validation error and the newly sent schedule.
            Grid.PerformAction(UltraGridAction.ExitEditMode);
        }

        /// <summary>
        /// The entries of the last schedule XML sent to the host.
        /// </summary>
        public List<XmlElement> LastEntries()
        {
            XmlDocument doc = new XmlDocument();
            // Last throws when no schedule has been sent yet.
            doc.LoadXml(Schedules.Last());
            return doc.SelectNodes("/CTransportDeliverySchedule/DeliveryScheduleEntry").Cast<XmlElement>().ToList();
        }

        /// <summary>
        /// Runs an action on the next modal dialog of type T once it shows.
        /// </summary>
        public static void OnDialog<T>(Action<T> action) where T : Form
        {
            // A Forms timer ticks on the UI thread's message loop, which a modal dialog keeps
            // pumping. The callback can therefore find and drive the dialog while ShowDialog still
            // blocks the caller, so it must be set up before the action that opens the dialog.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                // Only a visible form counts, so a form of type T that exists but is not yet shown
                // is skipped until a later tick.
                T dlg = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (dlg != null)
                {
                    // The timer is disposed before the action runs, because the action may open
                    // nested dialogs that pump messages and would let the timer tick again.
                    timer.Dispose();
                    action(dlg);
                }
            };
            timer.Start();
        }

        public static T Find<T>(Form form, string strName) where T : Control
        {
            // Searches all nested children. Single throws unless exactly one control has the name.
            return (T)form.Controls.Find(strName, true).Single();
        }

        public void Command(uint nCmdID)
        {
            // Throws KeyNotFoundException for an id the control never registered.
            Handlers[nCmdID](nCmdID);
        }

        public void AddCommandHandler(uint cmdID, CommandHandler cmdHandler) { Handlers[cmdID] = cmdHandler; }
        public void AddCommandUIHandler(uint cmdID, CommandUIHandler cmdUIHandler) { UIHandlers[cmdID] = cmdUIHandler; }
        /// <summary>
        /// A posted command runs at once and synchronously, not after the current message.
        /// </summary>
        public void PostCommand(uint command) { Command(command); }

        public void Dispose()
        {
            // Closing then disposing tears down the control, so the next Host starts from a new
            // form.
            Form.Close();
            Form.Dispose();
        }
    }

    /// <summary>
    /// Handed to a UI handler, which sets Enabled to report whether its command can run.
    /// </summary>
    internal class CommandUI : ICommandUI
    {
        public bool Enabled { get; set; }
    }

    public class DeliveryScheduleCtrlTests
    {
        [Fact]
        public void SetDataShowsTheScheduleRows()
        {
            using (Host host = new Host())
            {
                // The package holds three schedule entries, so the grid shows three rows.
                Assert.Equal(3, host.Grid.Rows.Count);
                UltraGridRow row = host.Grid.Rows[0];
                Assert.Equal("Aberdeen Terminal", row.Cells["Supplier"].Text);
                Assert.Equal("Shuttle Tankers", row.Cells["Fleet"].Text);
                Assert.Equal("01 Mar 2012 08:00", row.Cells["EarliestArriveSupplier"].Text);
                Assert.Equal("Standard", row.Cells["CargoAcceptancePolicyString"].Text);
                Assert.Equal(new[] { "Supplier", "Customer", "Fleet", "LoadDock", "UnloadDock", "OutboundRoute" },
                    row.Cells.Take(6).Select(c => c.Column.Key));
                Assert.Equal("Accept Early", host.Row(1).CargoAcceptancePolicyProp.Description);
                // Loading the package sends no schedule XML to the host.
                Assert.Empty(host.Schedules);
            }
        }

        [Fact]
        public void EditingACellValidatesItAndSendsTheScheduleXml()
        {
            using (Host host = new Host())
            {
                // An invalid customer is still kept and sent. The entry carries the typed name
                // with CustomerTag "0" and is flagged through IDataErrorInfo.
                host.Type(1, "Customer", "Nobody");
                Assert.Equal("Invalid customer for supplier.", ((IDataErrorInfo)host.Row(1))["Customer"]);
                XmlElement entry = host.LastEntries()[1];
                Assert.Equal("Nobody", entry.GetAttribute("Customer"));
                Assert.Equal("0", entry.GetAttribute("CustomerTag"));
                Assert.Equal(3, host.LastEntries().Count);

                // A valid customer clears the error, and the entry now carries that customer's
                // tag, 303.
                host.Type(1, "Customer", "Teesside Storage");
                Assert.Equal("", ((IDataErrorInfo)host.Row(1))["Customer"]);
                Assert.Equal("303", host.LastEntries()[1].GetAttribute("CustomerTag"));
            }
        }

        [Fact]
        public void ANewRowTakesItsCellsFromTheLastRowOfItsSupplier()
        {
            using (Host host = new Host())
            {
                // Row 3 is the template row after the three loaded rows, so typing a supplier
                // there adds a fourth row.
                host.Type(3, "Supplier", "Aberdeen Terminal");

                DeliverySchedule added = host.Row(3);
                Assert.Equal("Dundee Depot", added.Customer);
                Assert.Equal("Road Tankers", added.Fleet);
                Assert.Equal("Gantry 1", added.LoadDock);
                Assert.Equal(new DateTime(2012, 3, 11, 9, 0, 0), added.EarliestArriveSupplier);
                Assert.Equal(new DateTime(2012, 3, 12, 21, 0, 0), added.LatestArriveCustomer);
                Assert.Equal("Standard", added.CargoAcceptancePolicyString);
                XmlElement entry = host.LastEntries()[3];
                Assert.Equal("Dundee Depot", entry.GetAttribute("Customer"));
                Assert.Equal("302", entry.GetAttribute("CustomerTag"));
                Assert.Equal("501", entry.GetAttribute("CargoAcceptancePolicyTag"));
            }
        }

        [Fact]
        public void ANewRowOfASupplierWithoutRowsTakesItsFirstCustomerAndFleet()
        {
            using (Host host = new Host())
            {
                UltraGridRow row = host.Grid.DisplayLayout.Bands[0].AddNew();
                // A row added straight to the band starts with EarliestArriveSupplier set to 1 Jan
                // 2012 01:01:01.
                Assert.Equal(new DateTime(2012, 1, 1, 1, 1, 1), host.Row(row.Index).EarliestArriveSupplier);

                host.Type(row.Index, "Supplier", "Sullom Voe Terminal");
                Assert.Equal("Kirkwall Depot", host.Row(row.Index).Customer);
                Assert.Equal("Island Tankers", host.Row(row.Index).Fleet);
                Assert.Equal("405", host.LastEntries()[3].GetAttribute("CandidateFleetTag"));
            }
        }

        [Fact]
        public void PolicyDialogsCreateAndEditPoliciesThroughTheHost()
        {
            using (Host host = new Host())
            {
                // The handler is registered before Type, because choosing "Create..." opens a
                // modal dialog and Type does not return until it closes.
                Host.OnDialog<DlgAcceptingCargoPolicy>(dlg =>
                {
                    Host.Find<TextBox>(dlg, "m_txtDescription").Text = "Night Only";
                    Host.Find<Button>(dlg, "m_btnOK").PerformClick();
                });
                host.Type(0, "CargoAcceptancePolicyString", "Create...");

                // Exactly one policy event is expected, the creation, and it carries the dialog's
                // description in its XML.
                PolicyArgs created = host.Policies.Single();
                Assert.Equal(PolicyArgs.ActionType.eCreating, created.Action);
                Assert.Contains("Description=\"Night Only\"", created.XML);
                Assert.Equal("Night Only", host.Row(0).CargoAcceptancePolicyString);
                Assert.Equal("777", host.LastEntries()[0].GetAttribute("CargoAcceptancePolicyTag"));

                Host.OnDialog<DlgAcceptingCargoPolicyList>(list =>
                {
                    // The inner handler is set up inside the list dialog's action, before Edit is
                    // clicked. That click blocks until the edit dialog closes, so its handler has
                    // to be waiting already.
                    Host.OnDialog<DlgAcceptingCargoPolicy>(dlg =>
                    {
                        Host.Find<TextBox>(dlg, "m_txtDescription").Text = "Standard Plus";
                        Host.Find<Button>(dlg, "m_btnOK").PerformClick();
                    });
                    ListBox policies = Host.Find<ListBox>(list, "m_lbPolicies");
                    policies.SelectedItem = policies.Items.Cast<CargoAcceptancePolicy>().Single(p => p.Description == "Standard");
                    Host.Find<Button>(list, "m_btnEdit").PerformClick();
                    Host.Find<Button>(list, "m_btnClose").PerformClick();
                });
                int nPolicyColumn = ((DataGridView)host.Grid).Columns["CargoAcceptancePolicyString"].Index;
                // OnCellDoubleClick is protected, so it is called by reflection to double-click
                // row 2's policy cell.
                typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(host.Grid, new object[] { new DataGridViewCellEventArgs(nPolicyColumn, 2) });

                PolicyArgs edited = host.Policies.Last();
                Assert.Equal(PolicyArgs.ActionType.eEditing, edited.Action);
                Assert.Contains("Description=\"Standard Plus\"", edited.XML);
                Assert.Equal("Standard Plus", host.Grid.Rows[2].Cells["CargoAcceptancePolicyString"].Text);
                // Editing a policy changes its description, but the row keeps the policy's tag,
                // 501.
                Assert.Equal("501", host.LastEntries()[2].GetAttribute("CargoAcceptancePolicyTag"));
            }
        }

        [Fact]
        public void HostEditCommandsAndTheContextMenuWorkOnTheGrid()
        {
            using (Host host = new Host())
            {
                // These are the command ids the control registers with the host during Initialize,
                // and the subset that also gets UI handlers.
                Assert.Equal(new uint[] { 57632, 57634, 57635, 57637, 57643, 57644, 57680, 57681 }, host.Handlers.Keys.OrderBy(k => k));
                Assert.Equal(new uint[] { 57634, 57635, 57637 }, host.UIHandlers.Keys.OrderBy(k => k));

                // The active Supplier cell and the selected Customer cell of row 0 should reach
                // the clipboard as one line: tab-separated, ending in CRLF.
                host.Grid.Rows[0].Cells["Supplier"].Activate();
                host.Grid.Rows[0].Cells["Customer"].Selected = true;
                CommandUI ui = new CommandUI();
                host.UIHandlers[57634](57634, ui);
                Assert.True(ui.Enabled);
                host.Command(57634);
                Assert.Equal("Aberdeen Terminal\tGrangemouth Refinery\r\n", Clipboard.GetText());

                // With row 1's Supplier active, command 57637 writes that clipboard line across
                // Supplier and Customer. Row 1 then takes Grangemouth Refinery as its customer,
                // and the change is sent to the host.
                host.Grid.Rows[1].Cells["Supplier"].Activate();
                host.Command(57637);
                Assert.Equal("Grangemouth Refinery", host.Row(1).Customer);
                Assert.Equal("Grangemouth Refinery", host.LastEntries()[1].GetAttribute("Customer"));
                // 57643 brings back row 1's earlier supplier and customer, and 57644 puts the
                // written values back.
                host.Command(57643);
                Assert.Equal("Flotta Terminal", host.Row(1).Supplier);
                Assert.Equal("Teesside Storage", host.Row(1).Customer);
                host.Command(57644);
                Assert.Equal("Aberdeen Terminal", host.Row(1).Supplier);

                // A block taller than the rows left gets new rows first.
                Clipboard.SetText("5\t1000\r\n6\t2000\r\n");
                // The block has two lines and starts at row 2, the last row. One row is appended
                // first, giving 4, and the second line's 2000 lands in row 3's ExpectedCargoSize.
                host.Grid.Rows[2].Cells["UnloadWindowInHours"].Activate();
                host.Command(57637);
                Assert.Equal(4, host.Grid.Rows.Count);
                Assert.Equal(2000f, host.Row(3).ExpectedCargoSize);
                Assert.Equal(4, host.LastEntries().Count);

                ((DataGridView)host.Grid).ClearSelection();
                ((DataGridView)host.Grid).Rows[3].Selected = true;
                ContextMenuStrip menu = host.Grid.ContextMenuStrip;
                // The menu is opened on the grid before its delete item is checked and clicked, as
                // a user would open it.
                menu.Show(host.Grid, new System.Drawing.Point(5, 5));
                ToolStripItem delete = menu.Items["m_miDeleteSelectedRows"];
                Assert.True(delete.Enabled);
                delete.PerformClick();
                menu.Close();
                // Deleting the selected fourth row leaves 3 rows, and a schedule with 3 entries is
                // sent.
                Assert.Equal(3, host.Grid.Rows.Count);
                Assert.Equal(3, host.LastEntries().Count);
            }
        }
        [Fact]
        public void DatesTheScheduleXmlCarriesLoadBackUnchanged()
        {
            string strSchedule;
            DateTime?[] expected;
            using (Host host = new Host())
            {
                // Setting a property on the bound row sends a new schedule, which is captured
                // together with row 2's four arrival times.
                host.Row(2).LatestArriveSupplier = new DateTime(2012, 3, 10, 23, 30, 0);
                strSchedule = host.Schedules.Last();
                expected = new[] { host.Row(2).EarliestArriveSupplier, host.Row(2).LatestArriveSupplier, host.Row(2).EarliestArriveCustomer, host.Row(2).LatestArriveCustomer };
            }
            XmlDocument package = new XmlDocument();
            package.LoadXml(Host.Package);
            XmlDocument schedule = new XmlDocument();
            schedule.LoadXml(strSchedule);
            // The package's schedule element is swapped for the one that was sent, so the second
            // Host loads the control's own output.
            XmlNode old = package.SelectSingleNode("//CTransportDeliverySchedule");
            old.ParentNode.ReplaceChild(package.ImportNode(schedule.DocumentElement, true), old);

            using (Host host = new Host(package.OuterXml))
            {
                DeliverySchedule row = host.Row(2);
                Assert.Equal(expected, new[] { row.EarliestArriveSupplier, row.LatestArriveSupplier, row.EarliestArriveCustomer, row.LatestArriveCustomer });
            }
        }

        [Fact]
        public void ArrivalTimesAreCheckedForLeapDaysOrderAndGaps()
        {
            using (Host host = new Host())
            {
                DeliverySchedule row = host.Row(0);
                IDataErrorInfo errors = row;
                Assert.Equal("", errors["EarliestArriveSupplier"]);

                // Earliest at Supplier is 1 Mar 2012 08:00. 08:59 is only 59 minutes later, so it
                // fails the one-hour gap.
                row.LatestArriveSupplier = new DateTime(2012, 3, 1, 8, 59, 0);
                Assert.Equal("The Latest Arrival Time at Supplier must be at least one hour after the Earliest Arrival Time at Supplier", errors["LatestArriveSupplier"]);
                // 07:00 comes before the earliest time, so the error is reported on
                // EarliestArriveSupplier instead.
                row.LatestArriveSupplier = new DateTime(2012, 3, 1, 7, 0, 0);
                Assert.Equal("The Earliest Arrival Time at Supplier must be before the Latest Arrival Time at Supplier", errors["EarliestArriveSupplier"]);
                // 09:00 is exactly one hour after, which passes.
                row.LatestArriveSupplier = new DateTime(2012, 3, 1, 9, 0, 0);
                Assert.Equal("", errors["LatestArriveSupplier"]);

                row.EarliestArriveCustomer = new DateTime(2012, 2, 29, 8, 0, 0);
                Assert.Equal("TARO does not handle leap years, so 29th February is not an acceptable date.", errors["EarliestArriveCustomer"]);
                // 28 Feb 08:00 is before the supplier's earliest time of 1 Mar 08:00, so both
                // properties report the same error.
                row.EarliestArriveCustomer = new DateTime(2012, 2, 28, 8, 0, 0);
                Assert.Equal("The Earliest Arrival Time at Customer cannot happen before the Earliest Arrival Time at Supplier", errors["EarliestArriveCustomer"]);
                Assert.Equal("The Earliest Arrival Time at Customer cannot happen before the Earliest Arrival Time at Supplier", errors["EarliestArriveSupplier"]);
            }
        }

        [Fact]
        public void PolicyPlaceholdersCompareEqualToTheirOwnKind()
        {
            foreach (CargoAcceptancePolicy.EntryType type in new[] { CargoAcceptancePolicy.EntryType.eNoneEntry, CargoAcceptancePolicy.EntryType.eCreateEntry })
            {
                // Each placeholder entry type must compare equal to itself.
                IComparable placeholder = new CargoAcceptancePolicy { EntryTypeProp = type };
                Assert.Equal(0, placeholder.CompareTo(placeholder));
            }
        }

        [Fact]
        public void TrackBarMarkersTakeValuesUnattachedAndAnEmptyBarHitsNothing()
        {
            // A marker takes and returns a value without belonging to any bar. HitTest on an empty
            // array returns null.
            MultiTrackBarMarker marker = new MultiTrackBarMarker();
            marker.Value = 5;
            Assert.Equal(5, marker.Value);
            Assert.Null(new MultiTrackBarMarkerArray().HitTest(new System.Drawing.Point(10, 10), false));
        }

        [Fact]
        public void AnExistingUserKeyOpenedWithoutCreateTakesWritesAndDeletes()
        {
            // The first instance is made only for its effect on the registry, so the key exists
            // when the second opens it with false as its last argument.
            new RegistryAccess(false, "Jalroro Technology Ltd", "DeliveryScheduleCtrl.Tests", true);
            RegistryAccess registry = new RegistryAccess(false, "Jalroro Technology Ltd", "DeliveryScheduleCtrl.Tests", false);
            registry.SetValue("Written", 1);
            Assert.Equal(1, registry.GetValue("Written", 0));
            Assert.True(registry.DeleteValue("Written"));
            // The test's subkey tree is removed afterwards. Passing false means nothing is thrown
            // if it is already gone.
            Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"software\Jalroro Technology Ltd\DeliveryScheduleCtrl.Tests", false);
        }

        [Fact]
        public void LinksResolveByTagThenByNameAndTheTagFollowsTheName()
        {
            // The package is altered to give row 1's supplier an unknown tag, 999, and its policy
            // an unknown tag, 998.
            string strPackage = Host.Package.Replace("SupplierTag=\"202\"", "SupplierTag=\"999\"")
                .Replace("CargoAcceptancePolicyTag=\"502\"", "CargoAcceptancePolicyTag=\"998\"");
            using (Host host = new Host(strPackage))
            {
                // The supplier is still found by its name, and the row's tag is reset to the found
                // supplier's 202.
                Assert.Equal(202, host.Row(1).SupplierTag);
                Assert.Equal("Teesside Storage", host.Row(1).CustomerProp.Description);
                // The policy with the unknown tag is left unresolved: its text is empty and the
                // row reports the policy as unknown.
                Assert.Equal("", host.Row(1).CargoAcceptancePolicyString);
                Assert.Equal("Unknown cargo acceptance policy.", ((IDataErrorInfo)host.Row(1))["CargoAcceptancePolicyString"]);
            }
        }
    }
}

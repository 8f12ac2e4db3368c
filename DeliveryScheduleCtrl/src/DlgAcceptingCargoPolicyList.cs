/*
 * Lists the cargo acceptance policies of a schedule (without the None and Create placeholders) and
 * creates, edits or deletes them through DlgAcceptingCargoPolicy. Each change goes to the host at
 * once through the control's UpdateCargoAcceptancePolicyEvent; a created policy takes the tag the
 * host hands back. A policy that rows still use cannot be deleted.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace DeliveryScheduleCtrl
{
    public class DlgAcceptingCargoPolicyList : Form
    {
        protected DeliveryScheduleCollection m_collection;

        private ListBox m_lbPolicies;
        private Button m_btnNew;
        private Button m_btnEdit;
        private Button m_btnDelete;
        private Button m_btnClose;

        public DlgAcceptingCargoPolicyList(DeliveryScheduleCollection collection, CargoAcceptancePolicy current)
        {
            InitializeComponent();

            m_collection = collection;
            // FillList also selects current; a null or placeholder policy is not listed, so in
            // that case nothing is selected.
            FillList(current);
        }

        /// <summary>
        /// Close carries DialogResult OK and is also the CancelButton, so Esc returns OK too; every
        /// change has already gone to the host by then.
        /// </summary>
        private void InitializeComponent()
        {
            m_lbPolicies = new ListBox();
            m_btnNew = new Button();
            m_btnEdit = new Button();
            m_btnDelete = new Button();
            m_btnClose = new Button();
            SuspendLayout();

            m_lbPolicies.Name = "m_lbPolicies";
            m_lbPolicies.SetBounds(12, 12, 260, 200);
            m_lbPolicies.SelectedIndexChanged += new EventHandler(m_lbPolicies_SelectedIndexChanged);
            m_lbPolicies.DoubleClick += new EventHandler(m_btnEdit_Click);

            m_btnNew.Name = "m_btnNew";
            m_btnNew.Text = "&New...";
            m_btnNew.SetBounds(284, 12, 75, 23);
            m_btnNew.Click += new EventHandler(m_btnNew_Click);
            m_btnEdit.Name = "m_btnEdit";
            m_btnEdit.Text = "&Edit...";
            m_btnEdit.SetBounds(284, 41, 75, 23);
            m_btnEdit.Click += new EventHandler(m_btnEdit_Click);
            m_btnDelete.Name = "m_btnDelete";
            m_btnDelete.Text = "&Delete";
            m_btnDelete.SetBounds(284, 70, 75, 23);
            m_btnDelete.Click += new EventHandler(m_btnDelete_Click);
            m_btnClose.Name = "m_btnClose";
            m_btnClose.Text = "Close";
            m_btnClose.DialogResult = DialogResult.OK;
            m_btnClose.SetBounds(284, 189, 75, 23);

            Controls.AddRange(new Control[] { m_lbPolicies, m_btnNew, m_btnEdit, m_btnDelete, m_btnClose });
            CancelButton = m_btnClose;
            ClientSize = new System.Drawing.Size(371, 224);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Cargo Acceptance Policies";
            ResumeLayout(false);
        }

        private CargoAcceptancePolicy SelectedPolicy
        {
            get { return m_lbPolicies.SelectedItem as CargoAcceptancePolicy; }
        }

        private void FillList(CargoAcceptancePolicy select)
        {
            m_lbPolicies.Items.Clear();
            foreach (CargoAcceptancePolicy policy in m_collection.CargoAcceptancePolicies)
            {
                // Only real policies are listed; entries of any other EntryType, such as the None
                // and Create placeholders, are skipped.
                if (policy.EntryTypeProp == CargoAcceptancePolicy.EntryType.eCargoAcceptancePolicy)
                {
                    m_lbPolicies.Items.Add(policy);
                }
            }
            m_lbPolicies.SelectedItem = select;
            // Called directly because selecting nothing after the clear leaves the index at -1 and
            // raises no SelectedIndexChanged, yet the buttons must still be updated.
            m_lbPolicies_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void m_lbPolicies_SelectedIndexChanged(object sender, EventArgs e)
        {
            CargoAcceptancePolicy policy = SelectedPolicy;
            m_btnEdit.Enabled = (policy != null);
            // Delete is enabled only when no row of the collection refers to this policy object.
            m_btnDelete.Enabled = (policy != null && !m_collection.Any(d => d.CargoAcceptancePolicyProp == policy));
        }

        /// <summary>
        /// Tells the host; without a control nothing is told and 0 comes back.
        /// </summary>
        private int Notify(CargoAcceptancePolicy policy, DeliveryScheduleCtrl.UpdateCargoAcceptancePolicyEventArgs.ActionType action)
        {
            return (DeliveryScheduleCtrl.Ctrl != null) ? DeliveryScheduleCtrl.Ctrl.OnUpdateCargoAcceptancePolicy(policy, action) : 0;
        }

        private void m_btnNew_Click(object sender, EventArgs e)
        {
            using (DlgAcceptingCargoPolicy dlg = new DlgAcceptingCargoPolicy(m_collection, null))
            {
                if (DialogResult.OK == dlg.ShowDialog(this))
                {
                    // The host's return value becomes the tag before the policy is added; with no
                    // control the tag is 0.
                    dlg.Policy.Tag = Notify(dlg.Policy, DeliveryScheduleCtrl.UpdateCargoAcceptancePolicyEventArgs.ActionType.eCreating);
                    m_collection.CargoAcceptancePolicies.Add(dlg.Policy);
                    FillList(dlg.Policy);
                }
            }
        }

        /// <summary>
        /// Double-clicking the list comes here too; with nothing selected it does nothing.
        /// </summary>
        private void m_btnEdit_Click(object sender, EventArgs e)
        {
            CargoAcceptancePolicy policy = SelectedPolicy;
            if (policy == null)
            {
                return;
            }
            using (DlgAcceptingCargoPolicy dlg = new DlgAcceptingCargoPolicy(m_collection, policy))
            {
                if (DialogResult.OK == dlg.ShowDialog(this))
                {
                    Notify(policy, DeliveryScheduleCtrl.UpdateCargoAcceptancePolicyEventArgs.ActionType.eEditing);
                    // The dialog changed the policy in place, so the list is rebuilt with it
                    // reselected to redraw its entry and recompute the buttons.
                    FillList(policy);
                }
            }
        }

        private void m_btnDelete_Click(object sender, EventArgs e)
        {
            CargoAcceptancePolicy policy = SelectedPolicy;
            // The in-use check is repeated at click time, so a policy that rows refer to is not
            // removed.
            if (policy == null || m_collection.Any(d => d.CargoAcceptancePolicyProp == policy))
            {
                return;
            }
            m_collection.CargoAcceptancePolicies.Remove(policy);
            // Unlike creation, the policy leaves the collection before the host is told.
            Notify(policy, DeliveryScheduleCtrl.UpdateCargoAcceptancePolicyEventArgs.ActionType.eDeleting);
            // Nothing is selected afterwards, so Edit and Delete become disabled.
            FillList(null);
        }
    }
}

/*
 * Creates or edits one cargo acceptance policy: its description, what happens to cargo that arrives
 * early, the three conditions (on the condition track bar), the empty restriction and the sending-out
 * rate. The policy passed in is changed only when the user accepts; with none passed in, a new policy
 * is made. Rows find their policy by description, so the description must be set and unique.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace DeliveryScheduleCtrl
{
    public class DlgAcceptingCargoPolicy : Form
    {
        /// <summary>
        /// Searched on OK for other policies that have the same description.
        /// </summary>
        protected DeliveryScheduleCollection m_collection;
        protected CargoAcceptancePolicy m_policy;
        /// <summary>
        /// The track bar holds whole numbers, so a condition is only taken from it once its marker
        /// has been moved.
        /// </summary>
        protected bool[] m_abConditionMoved = new bool[3];

        private TextBox m_txtDescription;
        private ComboBox m_cbEarlyArrivalType;
        private CargoPolicyConditionTrackBar m_trackConditions;
        private NumericUpDown m_numEmptyRestriction;
        private ComboBox m_cbSendingOutRateType;
        private NumericUpDown m_numSendingOutRate;
        private Button m_btnOK;
        private Button m_btnCancel;

        /// <summary>
        /// The policy created or edited; on OK it holds the values entered.
        /// </summary>
        public CargoAcceptancePolicy Policy
        {
            get { return m_policy; }
        }

        public DlgAcceptingCargoPolicy(DeliveryScheduleCollection collection, CargoAcceptancePolicy policy)
        {
            InitializeComponent();

            m_collection = collection;
            // With no policy given, a new one with its default values fills the controls; the
            // title still tests the argument, not m_policy.
            m_policy = policy ?? new CargoAcceptancePolicy();
            Text = (policy == null) ? "Create Cargo Acceptance Policy" : "Edit Cargo Acceptance Policy";

            m_txtDescription.Text = m_policy.Description;
            // The selected index is the enum's integer value, so the items added in
            // InitializeComponent must keep the enum's order.
            m_cbEarlyArrivalType.SelectedIndex = (int)m_policy.EarlyArrivalTypeProp;
            // The track bar's upper end is the largest condition rounded up, but at least 10:
            // conditions 3.2, 12.4 and 7 give 13, and conditions all below 10 give 10.
            int nMax = (int)Math.Ceiling(Math.Max(10.0f, Math.Max(m_policy.Condition1, Math.Max(m_policy.Condition2, m_policy.Condition3))));
            // Markers start at the truncated values, so 12.4 shows as 12; m_abConditionMoved keeps
            // an untouched marker from writing 12 back on OK.
            m_trackConditions.Initialize(0, nMax, (int)m_policy.Condition1, (int)m_policy.Condition2, (int)m_policy.Condition3, "d", false);
            // NumericUpDown throws when Value is set outside Minimum and Maximum, so a stored
            // value beyond the plus or minus 1000000000 range set in InitializeComponent stops the
            // dialog from being built.
            m_numEmptyRestriction.Value = (decimal)m_policy.EmptyRestriction;
            m_cbSendingOutRateType.SelectedIndex = (int)m_policy.SendingOutRateTypeProp;
            m_numSendingOutRate.Value = (decimal)m_policy.SendingOutRate;
        }

        private void InitializeComponent()
        {
            m_txtDescription = new TextBox();
            m_cbEarlyArrivalType = new ComboBox();
            m_trackConditions = new CargoPolicyConditionTrackBar();
            m_numEmptyRestriction = new NumericUpDown();
            m_cbSendingOutRateType = new ComboBox();
            m_numSendingOutRate = new NumericUpDown();
            m_btnOK = new Button();
            m_btnCancel = new Button();
            SuspendLayout();

            AddLabel("Description:", 12);
            m_txtDescription.Name = "m_txtDescription";
            m_txtDescription.SetBounds(160, 12, 250, 20);

            AddLabel("Early arrival:", 42);
            m_cbEarlyArrivalType.Name = "m_cbEarlyArrivalType";
            m_cbEarlyArrivalType.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cbEarlyArrivalType.Items.AddRange(new object[] { "Wait", "Accept" });
            m_cbEarlyArrivalType.SetBounds(160, 42, 250, 21);

            AddLabel("Conditions:", 72);
            m_trackConditions.Name = "m_trackConditions";
            m_trackConditions.SetBounds(160, 72, 250, 70);
            m_trackConditions.ValueChanged += new MultiTrackBar.MultiTrackBarValueChangedEventHandler(m_trackConditions_ValueChanged);

            AddLabel("Empty restriction:", 152);
            m_numEmptyRestriction.Name = "m_numEmptyRestriction";
            m_numEmptyRestriction.DecimalPlaces = 2;
            m_numEmptyRestriction.Minimum = -1000000000;
            m_numEmptyRestriction.Maximum = 1000000000;
            m_numEmptyRestriction.SetBounds(160, 152, 120, 20);

            AddLabel("Sending-out rate type:", 182);
            m_cbSendingOutRateType.Name = "m_cbSendingOutRateType";
            m_cbSendingOutRateType.DropDownStyle = ComboBoxStyle.DropDownList;
            m_cbSendingOutRateType.Items.AddRange(new object[] { "Of customer tank", "Manual definition" });
            m_cbSendingOutRateType.SetBounds(160, 182, 250, 21);

            AddLabel("Sending-out rate:", 212);
            m_numSendingOutRate.Name = "m_numSendingOutRate";
            m_numSendingOutRate.DecimalPlaces = 2;
            m_numSendingOutRate.Minimum = -1000000000;
            m_numSendingOutRate.Maximum = 1000000000;
            m_numSendingOutRate.SetBounds(160, 212, 120, 20);

            m_btnOK.Name = "m_btnOK";
            m_btnOK.Text = "OK";
            m_btnOK.SetBounds(254, 250, 75, 23);
            m_btnOK.Click += new EventHandler(m_btnOK_Click);
            m_btnCancel.Name = "m_btnCancel";
            m_btnCancel.Text = "Cancel";
            m_btnCancel.DialogResult = DialogResult.Cancel;
            m_btnCancel.SetBounds(335, 250, 75, 23);

            Controls.AddRange(new Control[] { m_txtDescription, m_cbEarlyArrivalType, m_trackConditions, m_numEmptyRestriction,
                m_cbSendingOutRateType, m_numSendingOutRate, m_btnOK, m_btnCancel });
            AcceptButton = m_btnOK;
            CancelButton = m_btnCancel;
            ClientSize = new System.Drawing.Size(422, 285);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }

        /// <summary>
        /// Labels sit 3 pixels below the top of their control so the text lines up with it.
        /// </summary>
        private void AddLabel(string strText, int nTop)
        {
            Label label = new Label();
            label.Text = strText;
            label.SetBounds(12, nTop + 3, 140, 17);
            Controls.Add(label);
        }

        private void m_trackConditions_ValueChanged(object sender, MultiTrackBarValueChangedEventArgs e)
        {
            // MarkerIndex is used directly as the index into the three flags, so it must be 0, 1
            // or 2.
            m_abConditionMoved[e.MarkerIndex] = true;
        }

        /// <summary>
        /// Keeps the dialog open while the description is empty or names another policy.
        /// </summary>
        private void m_btnOK_Click(object sender, EventArgs e)
        {
            string strDescription = m_txtDescription.Text.Trim();
            // The policy being edited is skipped, so it may keep its own description; the == test
            // is ordinal and case-sensitive, so "Fast" and "fast" count as different descriptions.
            if (strDescription.Length == 0 ||
                m_collection.CargoAcceptancePolicies.Any(p => p != m_policy && p.Description == strDescription))
            {
                MessageBox.Show(this, "Enter a description that no other cargo acceptance policy has.", DeliveryScheduleCtrl.ProductName);
                return;
            }

            m_policy.Description = strDescription;
            m_policy.EarlyArrivalTypeProp = (CargoAcceptancePolicy.EarlyArrivalType)m_cbEarlyArrivalType.SelectedIndex;
            // Only moved markers are written; the others keep their exact stored values.
            if (m_abConditionMoved[0]) m_policy.Condition1 = m_trackConditions.Condition1MappedValue;
            if (m_abConditionMoved[1]) m_policy.Condition2 = m_trackConditions.Condition2MappedValue;
            if (m_abConditionMoved[2]) m_policy.Condition3 = m_trackConditions.Condition3MappedValue;
            m_policy.EmptyRestriction = (float)m_numEmptyRestriction.Value;
            m_policy.SendingOutRateTypeProp = (CargoAcceptancePolicy.SendingOutRateType)m_cbSendingOutRateType.SelectedIndex;
            m_policy.SendingOutRate = (float)m_numSendingOutRate.Value;

            // Setting DialogResult closes the modal dialog and makes ShowDialog return OK.
            DialogResult = DialogResult.OK;
        }
    }
}

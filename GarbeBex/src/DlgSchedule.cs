/*
 * Builds a fixed-layout modal schedule editor in code. Setting ScheduleProp copies the schedule's
 * frequency, time, weekday and day of month into the controls, and the frequency combo's change
 * handler enables only the controls that frequency uses. OK writes the controls back into that
 * same Schedule object and closes with DialogResult.OK, while Cancel writes nothing, so
 * ScheduleProp must be set before OK is pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarbeBex
{
	/// <summary>
	/// Edits when the scheduled update check runs: the frequency, the time of day, the day of the week
	/// (weekly) and the day of the month (monthly). OK copies the choices into ScheduleProp.
	/// </summary>
	public class DlgSchedule : Form
		{
		protected Schedule m_schedule;
		protected ComboBox m_cbFrequency = new ComboBox();
		protected DateTimePicker m_dtpTime = new DateTimePicker();
		protected ComboBox m_cbDayOfWeek = new ComboBox();
		protected NumericUpDown m_nudDayOfMonth = new NumericUpDown();

		public Schedule ScheduleProp
			{
			get { return m_schedule; }
			set
				{
				m_schedule = value;
				// Selecting an item raises SelectedIndexChanged, which runs EnableControls for the
				// loaded frequency.
				m_cbFrequency.SelectedItem = m_schedule.Frequency;
				// The picker shows only HH:mm, so only the schedule's hour and minute are carried
				// over, and the seconds are zero.
				m_dtpTime.Value = new DateTime(2010, 1, 1, m_schedule.Time.Hour, m_schedule.Time.Minute, 0);
				m_cbDayOfWeek.SelectedItem = m_schedule.DayOfWeekProp;
				// NumericUpDown rejects values outside 1 to 28, so the stored day is clamped
				// first: 31 shows as 28 and 0 as 1.
				m_nudDayOfMonth.Value = Math.Max(1, Math.Min(28, m_schedule.DayOfMonth));
				}
			}

		public DlgSchedule()
			{
			Text = "Edit Schedule";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(300, 170);

			m_cbFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (MainForm.ScheduleType type in Enum.GetValues(typeof(MainForm.ScheduleType)))
				m_cbFrequency.Items.Add(type);
			m_cbFrequency.SelectedIndexChanged += (sender, e) => EnableControls();

			m_dtpTime.Format = DateTimePickerFormat.Custom;
			m_dtpTime.CustomFormat = "HH:mm";
			m_dtpTime.ShowUpDown = true;

			m_cbDayOfWeek.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
				m_cbDayOfWeek.Items.Add(day);

			// Days past the 28th do not fall in every month.
			m_nudDayOfMonth.Minimum = 1;
			m_nudDayOfMonth.Maximum = 28;

			AddRow("Frequency:", m_cbFrequency, 12);
			AddRow("Time:", m_dtpTime, 42);
			AddRow("Day of week:", m_cbDayOfWeek, 72);
			AddRow("Day of month:", m_nudDayOfMonth, 102);

			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.Location = new Point(132, 135);
			btnOK.Click += m_btnOK_Click;
			Controls.Add(btnOK);
			AcceptButton = btnOK;

			Button btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(213, 135);
			Controls.Add(btnCancel);
			CancelButton = btnCancel;
			}

		/// <summary>
		/// Lays out one labelled row. The label sits at x 12, 3 pixels lower so its text lines up
		/// with the control's; the control sits at x 110 and is 175 pixels wide. The constructor
		/// spaces the rows 30 pixels apart.
		/// </summary>
		protected void AddRow(string strLabel, Control control, int nTop)
			{
			Label label = new Label();
			label.Text = strLabel;
			label.Location = new Point(12, nTop + 3);
			label.Size = new Size(90, 20);
			control.Location = new Point(110, nTop);
			control.Width = 175;
			Controls.Add(label);
			Controls.Add(control);
			}

		protected void EnableControls()
			{
			object frequency = m_cbFrequency.SelectedItem;
			// The time applies to every frequency except never and start-up; the weekday applies
			// only to weekly and the day of month only to monthly. With no selection the time
			// stays enabled and the other two are disabled.
			m_dtpTime.Enabled = MainForm.ScheduleType.eNever.Equals(frequency) == false && MainForm.ScheduleType.eStartUp.Equals(frequency) == false;
			m_cbDayOfWeek.Enabled = MainForm.ScheduleType.eWeekly.Equals(frequency);
			m_nudDayOfMonth.Enabled = MainForm.ScheduleType.eMonthly.Equals(frequency);
			}

		private void m_btnOK_Click(object sender, EventArgs e)
			{
			m_schedule.Frequency = (MainForm.ScheduleType)m_cbFrequency.SelectedItem;
			m_schedule.Time = m_dtpTime.Value;
			m_schedule.DayOfWeekProp = (DayOfWeek)m_cbDayOfWeek.SelectedItem;
			m_schedule.DayOfMonth = (int)m_nudDayOfMonth.Value;
			// The OK button has no DialogResult of its own, so the values are written here first;
			// setting DialogResult then closes the dialog and makes ShowDialog return OK.
			DialogResult = DialogResult.OK;
			}
		}
}

/*
 * Builds a fixed-size modal About box in code. A label shows the updater's name and assembly
 * version and, when the main form exists, its last-check text and the schedule's last and next
 * times, above a single OK button.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace GarbeBex
{
	/// <summary>
	/// The About box of the tray menu: the updater's name and version, and when it last checked and
	/// will next check for updates.
	/// </summary>
	public class DlgAbout : Form
		{
		public DlgAbout()
			{
			Text = string.Format("About {0}", MainForm.UpdaterProductName);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(420, 150);

			Label lblInfo = new Label();
			lblInfo.Location = new Point(12, 12);
			lblInfo.Size = new Size(396, 96);
			lblInfo.Text = string.Format("{0}\nVersion {1}\n\n", MainForm.UpdaterProductName, Assembly.GetExecutingAssembly().GetName().Version);
			// Without the main form, or without its schedule, only the name and version lines
			// appear.
			if (null != MainForm.Form)
				{
				lblInfo.Text += MainForm.Form.LastCheckedTimeText + "\n";
				if (null != MainForm.Form.ScheduleProp)
					lblInfo.Text += MainForm.Form.ScheduleProp.LastScheduledUpdateTimeText + "\n" + MainForm.Form.ScheduleProp.NextScheduledUpdateTimeText;
				}
			Controls.Add(lblInfo);

			Button btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(333, 115);
			Controls.Add(btnOK);
			// OK serves as both accept and cancel button, so Enter and Esc both close the box.
			AcceptButton = btnOK;
			CancelButton = btnOK;
			}
		}
}

/*
 * Example host of the symbol picker, doing what the native host's icon selection panel does: it
 * sites an IconSelectionControl externally (as SYVENOR), points it at a symbol library folder and
 * prints what the OK event returns (the state and the symbol's CPresentationIcon XML), or that
 * Cancel was pressed. Given a symbol name, it picks that symbol from the first library and presses
 * OK itself, as a user would.
 *
 * Usage: ToolBoxHost [symbol name [symbols folder]]   (default folder: Symbols beside the exe,
 *        holding the sample library Equipment.zip with the symbols Pump, Valve and Tank)
 */
using System;
using System.IO;
using System.Windows.Forms;
using ToolBoxCtrl;

namespace ToolBoxHost
{
	internal static class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			string strSymbol = args.Length > 0 ? args[0] : "";
			string strFolder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Symbols");
			Application.Run(new IconSelectionPanel(strFolder, strSymbol));
		}
	}

	/// <summary>
	/// The panel that sites the control.
	/// </summary>
	internal class IconSelectionPanel : Form
	{
		private readonly IconSelectionControl m_ctrl = new IconSelectionControl();
		private readonly string m_strSymbol;

		public IconSelectionPanel(string strFolder, string strSymbol)
		{
			m_strSymbol = strSymbol;
			Text = "Select Symbol";
			ClientSize = new System.Drawing.Size(490, 360);
			m_ctrl.Dock = DockStyle.Fill;
			m_ctrl.InitalizeExternalSiting("", (int)ToolBox.AppFamilyIDCodes.eSyvenor, "SYVENOR");
			m_ctrl.SetSymbolsLibraryBaseDirectory(strFolder);
			m_ctrl.OKClickedEvent += OnOK;
			m_ctrl.CancelClickedEvent += OnCancel;
			Controls.Add(m_ctrl);
			if (!string.IsNullOrEmpty(m_strSymbol))
				Application.Idle += PickSymbol;
		}

		private void OnOK(object sender, IconSelectionControl.OKClickedEventArgs e)
		{
			Console.WriteLine("OK: " + e.State);
			Console.WriteLine(e.IconXML);
			BeginInvoke(new MethodInvoker(Close));
		}

		private void OnCancel(object sender, EventArgs e)
		{
			Console.WriteLine("Cancel");
			BeginInvoke(new MethodInvoker(Close));
		}

		/// <summary>
		/// Once the library is listed, selects the named symbol and presses OK.
		/// </summary>
		private void PickSymbol(object sender, EventArgs e)
		{
			ListView list = null;
			Button btnOK = null;
			foreach (Control c in m_ctrl.Controls)
			{
				if (c is ListView)
					list = (ListView)c;
				else if (c is Button && c.Text == "OK")
					btnOK = (Button)c;
			}
			if (list == null || list.Items.Count == 0)
				return;
			Application.Idle -= PickSymbol;
			foreach (ListViewItem item in list.Items)
			{
				if (item.Text == m_strSymbol)
				{
					item.Selected = true;
					btnOK.PerformClick();
					return;
				}
			}
			Console.WriteLine("No symbol named '" + m_strSymbol + "' in the library");
			Close();
		}
	}
}

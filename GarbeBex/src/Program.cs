using System;
using System.Windows.Forms;

namespace GarbeBex
{
	static class Program
		{
		/// <summary>
		/// Runs the updater in the tray; its command line is read by MainForm (/d, /numfilesupdated).
		/// </summary>
		[STAThread]
		static void Main(string[] args)
			{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm(args));
			}
		}
}

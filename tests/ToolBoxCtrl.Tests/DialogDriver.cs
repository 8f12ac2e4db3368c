using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ToolBoxCtrl.Tests
{
	/// <summary>
	/// Runs a form's message loop on the test thread as a user would: every tick answers the
	/// dialog on top (an unexpected one is noted and closed) or, with no dialog open, takes the next
	/// step until the step reports it is done. The actions are queued to the form rather than run
	/// in the tick, so that a dialog they open gets ticks of its own. A run that does not end in
	/// time fails.
	/// </summary>
	internal static class DialogDriver
	{
		public static void Run(Form form, Func<Form, bool> answerDialog, Func<bool> step)
		{
			List<string> listUnexpected = new List<string>();
			DateTime dtDeadline = DateTime.Now.AddSeconds(60);
			bool bTimedOut = false;
			bool bPending = false;
			MethodInvoker act = delegate
			{
				bPending = false;
				Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != form && f.Visible);
				if (DateTime.Now > dtDeadline)
				{
					bTimedOut = true;
					foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
						f.Close();
				}
				else if (dialog != null)
				{
					if (!answerDialog(dialog))
					{
						listUnexpected.Add(dialog.Text);
						dialog.Close();
					}
				}
				else if (step())
				{
					form.Close();
				}
			};
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += delegate
			{
				if (!bPending && form.IsHandleCreated && !form.IsDisposed)
				{
					bPending = true;
					form.BeginInvoke(act);
				}
			};
			timer.Start();
			Application.Run(form);
			timer.Dispose();
			if (bTimedOut || listUnexpected.Count > 0)
				throw new Exception("Timed out: " + bTimedOut + "; unexpected dialogs: " + string.Join(", ", listUnexpected));
		}

		/// <summary>
		/// Runs the action in a message loop, so that a message box it shows fails the test
		/// instead of waiting for a user.
		/// </summary>
		public static void Run(Action action)
		{
			Run(new Form(), dlg => false, () =>
			{
				action();
				return true;
			});
		}

		public static void Click(Control parent, string strText)
		{
			parent.Controls.OfType<Button>().First(b => b.Text == strText).PerformClick();
		}

		/// <summary>
		/// Types the path into a file dialog's file name box.
		/// </summary>
		public static void SetFileName(Form fileDialog, string strPath)
		{
			// Mono's file dialog opens on the desktop folder and refuses every name while that is missing
			System.IO.Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
			fileDialog.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && !c.Text.Contains("(*.")).Text = strPath;
		}
	}
}

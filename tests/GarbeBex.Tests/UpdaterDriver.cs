using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

[assembly: AssemblyFileVersion("9.1.2.3")]

namespace GarbeBex.Tests
{
    /// <summary>
    /// Runs the updater through its own Main in a process of its own: the updater closes itself when
    /// another process of the same name runs, as parallel test hosts do.
    /// Arguments: the form's menu items and buttons to click, comma-separated; registry values to set
    /// first, as "Subkey\Name=Value" under software\OBBEBEX\SYVENOR (a number is stored as a DWORD);
    /// "--"; the updater's own arguments. Once the clicks are done it prints the form's state as
    /// "Name=Value" lines and closes the updater.
    /// </summary>
    public static class UpdaterDriver
    {
        private static string[] s_astrClicks;

        public static void Main(string[] args)
        {
            int nSeparator = Array.IndexOf(args, "--");
            s_astrClicks = args[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string strSetting in args.Skip(1).Take(nSeparator - 1))
            {
                int nSlash = strSetting.IndexOf('\\'), nEquals = strSetting.IndexOf('=');
                int nValue;
                string strValue = strSetting.Substring(nEquals + 1);
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"software\OBBEBEX\SYVENOR\" + strSetting.Substring(0, nSlash)))
                    key.SetValue(strSetting.Substring(nSlash + 1, nEquals - nSlash - 1), int.TryParse(strValue, out nValue) ? (object)nValue : strValue);
            }

            Application.Idle += OnIdle;
            typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { args.Skip(nSeparator + 1).ToArray() });
        }

        private static T Field<T>(string strName)
        {
            return (T)typeof(MainForm).GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MainForm.Form);
        }

        private static void OnIdle(object sender, EventArgs e)
        {
            Application.Idle -= OnIdle;
            foreach (string strClick in s_astrClicks)
            {
                object item = typeof(MainForm).GetField(strClick, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MainForm.Form);
                if (item is ToolStripItem)
                    ((ToolStripItem)item).PerformClick();
                else
                    ((Button)item).PerformClick();
            }

            NotifyIcon notifyIcon = Field<NotifyIcon>("m_notifyIcon");
            Console.WriteLine("Visible=" + MainForm.Form.Visible);
            Console.WriteLine("Text=" + MainForm.Form.Text);
            Console.WriteLine("Title=" + Field<Label>("m_lblTitle").Text);
            Console.WriteLine("Install=" + Field<Button>("m_btnInstall").Visible);
            Console.WriteLine("Portal=" + Field<Button>("m_bDownloadFromCustomerPortal").Visible);
            Console.WriteLine("Balloon=" + notifyIcon.BalloonTipText);
            Console.WriteLine("Tip=" + notifyIcon.Text);
            Console.WriteLine("Toggle=" + Field<ToolStripMenuItem>("m_miEnableDisableToggle").Text);
            // Application.Exit leaves Mono's message loop running while the form was never shown; the
            // icon goes first, as Mono's finalizer of a shown balloon fails once the display is closed.
            notifyIcon.Dispose();
            Environment.Exit(0);
        }
    }
}

using System;
using System.Windows.Forms;

namespace GarneZa
{
    static class Program
    {
        /// <summary>
        /// Runs the hidden form that installs the update package named on the command line.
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

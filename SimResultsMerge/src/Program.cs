using System;
using System.Windows.Forms;

namespace SimResultsMerge
{
    static class Program
    {
        /// <summary>
        /// SimResultsMerge.exe "&lt;manifest&gt;" "&lt;dest.jrf&gt;" ["&lt;batch log&gt;"] merges the listed files;
        /// SimResultsMerge.exe REORDER "&lt;file.jrf&gt;" reorders one file in place; with fewer
        /// arguments the form stays open for interactive use.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm(args));
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace GarneZa
{
    public class Utils
    {
        /// <summary>
        /// The per-user application data folder of this program without its version part, created
        /// if missing; the result ends with a separator so a file name can be appended.
        /// </summary>
        public static string GetNonVersionedAppDataPath()
        {
            string strPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Application.CompanyName, Application.ProductName);
            Directory.CreateDirectory(strPath);
            return strPath + Path.DirectorySeparatorChar;
        }
    }

    public class UtilsFiles
    {
        /// <summary>
        /// Deletes the file if it is there; a missing file is not an error.
        /// </summary>
        public static void DeleteFile(string strPath)
        {
            if (File.Exists(strPath))
                File.Delete(strPath);
        }

        /// <summary>
        /// True if a process started from strPath is running. Processes are matched by name, then by
        /// the path of their main module where that is an .exe (under Mono it is the runtime).
        /// </summary>
        public static bool ProcessIsRunning(string strPath)
        {
            bool bRunning = false;
            foreach (Process process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(strPath)))
            {
                string strModulePath = "";
                try
                {
                    strModulePath = process.MainModule.FileName;
                }
                catch (Exception)
                {
                }

                if (!strModulePath.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ||
                    String.Equals(Path.GetFullPath(strModulePath), Path.GetFullPath(strPath), StringComparison.OrdinalIgnoreCase))
                    bRunning = true;
            }
            return bRunning;
        }
    }
}

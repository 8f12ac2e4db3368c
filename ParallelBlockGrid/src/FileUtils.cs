// Copy of ScheduledGrid/src/FileUtils.cs, bound to this control's hosting statics.
namespace ParallelBlockGrid
{
    using System;
    using System.IO;

    /// <summary>
    /// Used as a static helper; the folder logic below reads this control's ParallelBlockGridCtrl
    /// statics, not the scheduled grid's.
    /// </summary>
    public class FileUtils
    {
        /// <summary>
        /// Adds a trailing backslash when it is missing, so callers can append folder names
        /// directly.
        /// </summary>
        public static string GetPCUserDataDirectory()
        {
            string folder = "";
            folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (!folder.EndsWith(@"\"))
            {
                folder = folder + @"\";
            }

            return folder;
        }

        /// <summary>
        /// Gives
        /// &lt;LocalApplicationData&gt;\CompanyNameForRegistryPath\UserStorageFolderForHostingApp\.
        /// When bCreateFolder is set, each missing level is created parent first; otherwise the
        /// path may not exist yet.
        /// </summary>
        public static string GetApplicationCurrentUserDataDir(bool bCreateFolder)
        {
            string folder = "";

            // Actual user storage folder
            string strUserStoragePath = ParallelBlockGridCtrl.UserStorageFolderForHostingApp;
            // Checked before any folder is made, so an unknown host creates nothing.
            if (String.IsNullOrEmpty(strUserStoragePath))
            {
                throw new Exception("Unknown hosting application - unable to determine where to locate data.");
            }

            folder = GetPCUserDataDirectory();
            folder = folder + ParallelBlockGridCtrl.CompanyNameForRegistryPath + @"\";
            if (bCreateFolder && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            folder = folder + strUserStoragePath + @"\";
            if (bCreateFolder && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            return folder;
        }
    }
}

/*
 * Finds per-user data folders under the local application data directory, returning paths that end
 * in a backslash so callers can append names directly. GetApplicationCurrentUserDataDir builds on
 * GetPCUserDataDirectory by appending a company folder and then the hosting application's folder,
 * both taken from FlowGridCtrl, and can create each level.
 */
using System;
using System.IO;

namespace FlowGrid
{
    public class FileUtils
    {
        public static string GetPCUserDataDirectory()
        {
            string strPath = "";

            strPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            // Adds the trailing separator that the concatenations in
            // GetApplicationCurrentUserDataDir depend on.
            if (!strPath.EndsWith("\\"))
            {
                strPath += "\\";
            }

            return strPath;
        }

        public static string GetApplicationCurrentUserDataDir(bool bCreateFolder)
        {
            string strPath = "";
            string strHostingAppDataFolder = "";

            strHostingAppDataFolder = FlowGridCtrl.UserStorageFolderForHostingApp;
            // This check runs before any folder is created, so a missing hosting-app name throws
            // without touching the disk.
            if (string.IsNullOrEmpty(strHostingAppDataFolder))
            {
                throw new Exception("Unknown hosting application - unable to determine where to locate data.");
            }

            strPath = GetPCUserDataDirectory();
            strPath = strPath + FlowGridCtrl.CompanyNameForRegistryPath + "\\";
            // Each level is created separately. With bCreateFolder false, the path is returned
            // whether or not the folder exists.
            if (bCreateFolder)
            {
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }
            }

            strPath = strPath + strHostingAppDataFolder + "\\";
            if (bCreateFolder)
            {
                if (!Directory.Exists(strPath))
                {
                    Directory.CreateDirectory(strPath);
                }
            }

            return strPath;
        }
    }
}

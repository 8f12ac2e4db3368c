// Adapted from ScheduledGrid/src/FileUtils.cs: 002 has no hosting-application folder, so its data
// folder is the company and application names that its registry key uses.
namespace DeliveryScheduleCtrl
{
    using System;
    using System.IO;

    public class FileUtils
    {
        /// <summary>
        /// The per-user data folder of the control, ending with a separator so callers can append
        /// names directly. With bCreateFolder false, the path is returned even if it does not exist.
        /// </summary>
        public static string GetApplicationCurrentUserDataDir(bool bCreateFolder)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Jalroro Technology Ltd", "DeliveryScheduleCtrl");
            if (bCreateFolder && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            return folder + Path.DirectorySeparatorChar;
        }
    }
}

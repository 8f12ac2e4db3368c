// Copy of ScheduledGrid/src/RegistryAccess.cs (its key is fixed to ScheduledGrid), with the members this
// part calls; the key is software\<company>\<application>\ParallelBlockGrid.
namespace ParallelBlockGrid
{
    using System;

    using Microsoft.Win32;

    public class RegistryAccess
    {
        private RegistryKey m_rkAppSettings;

        /// <summary>
        /// Constructor that opens, or creates when asked to, the settings key
        /// </summary>
        public RegistryAccess(bool bAllUsers, String strCompanyName, String strApplicationName, bool bCreate)
        {
            // It goes under the machine hive for all users and under the current-user hive
            // otherwise.
            RegistryKey rkHive = bAllUsers ? Registry.LocalMachine : Registry.CurrentUser;
            string strKey = "software\\" + strCompanyName + "\\" + strApplicationName + "\\ParallelBlockGrid";

            // OpenSubKey opens the key read-only and returns null when it is missing, so SetValue
            // then does nothing.
            this.m_rkAppSettings = bCreate ? rkHive.CreateSubKey(strKey) : rkHive.OpenSubKey(strKey);
        }

        /// <summary>
        /// A missing key yields objDefault here, as does a missing value.
        /// </summary>
        public Object GetValue(String strValueName, Object objDefault)
        {
            if (this.m_rkAppSettings == null)
                return objDefault;
            else
                return this.m_rkAppSettings.GetValue(strValueName, objDefault);
        }

        /// <summary>
        /// A missing key is ignored silently, so a failed open shows up only as settings that never
        /// persist.
        /// </summary>
        public void SetValue(string strValueName, Object objValue)
        {
            if (this.m_rkAppSettings != null)
                this.m_rkAppSettings.SetValue(strValueName, objValue);
        }
    }
}

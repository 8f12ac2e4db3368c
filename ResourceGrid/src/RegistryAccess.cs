// Copied from ScheduledGrid/src/RegistryAccess.cs into this part's namespace, with the members this
// part calls; the key is software\<company>\<application>\ResourceGrid (the subkey name is inferred).
namespace ResourceGrid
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
            // The registry path is software\company\application\ResourceGrid. It goes under the
            // machine hive for all users and under the current-user hive otherwise.
            RegistryKey rkHive = bAllUsers ? Registry.LocalMachine : Registry.CurrentUser;
            string strKey = "software\\" + strCompanyName + "\\" + strApplicationName + "\\ResourceGrid";
            // OpenSubKey opens the key read-only and returns null when it is missing.
            this.m_rkAppSettings = bCreate ? rkHive.CreateSubKey(strKey) : rkHive.OpenSubKey(strKey);
        }

        /// <summary>
        /// A null key yields objDefault here, as does a missing value.
        /// </summary>
        public Object GetValue(String strValueName, Object objDefault)
        {
            if (m_rkAppSettings == null)
                return objDefault;
            else
                return m_rkAppSettings.GetValue(strValueName, objDefault);
        }

        /// <summary>
        /// A null key is ignored silently, so a failed open shows up only as settings that never
        /// persist.
        /// </summary>
        public void SetValue(string strValueName, Object objValue)
        {
            if (m_rkAppSettings != null)
                m_rkAppSettings.SetValue(strValueName, objValue);
        }
    }
}

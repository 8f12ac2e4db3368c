// The members of ScheduledGrid/src/RegistryAccess.cs that EquipmentGridCtrl calls, in this part's
// namespace and under the equipment grid's own subkey; the original hard-codes the ScheduledGrid subkey.
namespace EquipmentGrid
{
    using System;
    using Microsoft.Win32;

    public class RegistryAccess
    {
        private RegistryKey m_rkAppSettings;

        /// <summary>
        /// Opens, or creates when asked to, software\company\application\EquipmentGrid under the
        /// machine hive for all users and under the current-user hive otherwise.
        /// </summary>
        public RegistryAccess(bool bAllUsers, String strCompanyName, String strApplicationName, bool bCreate)
        {
            RegistryKey rkHive = bAllUsers ? Registry.LocalMachine : Registry.CurrentUser;
            string strKey = "software\\" + strCompanyName + "\\" + strApplicationName + "\\EquipmentGrid";
            // OpenSubKey returns null when the key is missing; every value then reads as its default.
            this.m_rkAppSettings = bCreate ? rkHive.CreateSubKey(strKey) : rkHive.OpenSubKey(strKey);
        }

        public Object GetValue(string strValueName)
        {
            return this.GetValue(strValueName, null);
        }

        public Object GetValue(String strValueName, Object objDefault)
        {
            if (this.m_rkAppSettings == null)
                return objDefault;
            return this.m_rkAppSettings.GetValue(strValueName, objDefault);
        }
    }
}

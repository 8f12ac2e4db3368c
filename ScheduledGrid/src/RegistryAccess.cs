/*
 * Wraps one registry key that holds the control's settings, kept in m_rkAppSettings, and offers
 * read, write, write-and-verify, existence and delete calls on it. Each convenience overload
 * forwards to a low-level overload that takes an explicit RegistryKey. The key comes either from
 * the four-argument constructor, which builds a path under the machine or user hive ending in
 * ScheduledGrid, or from OpenCreateKey after the parameterless constructor. With no key held,
 * reads return null or the default and writes do nothing or return false. Errors in OpenCreateKey
 * and in the validating, existence and delete calls are traced, shown in a message box and
 * returned as false.
 */
namespace ScheduledGrid
{
    using System;


    using Microsoft.Win32;
    using System.Windows.Forms;

    public class RegistryAccess
    {
        /// <summary>
        /// Value name for callers to pass to the get and set methods. Nothing in this class reads
        /// it.
        /// </summary>
        public const string kstrRegKeyDebugDumpXMLDataToDisk = "DebugDumpXMLDataToDisk";
        /// <summary>
        /// Null when no key is held. The forwarding methods pass it on as it is, and the low-level
        /// methods treat null as no key.
        /// </summary>
        private RegistryKey m_rkAppSettings;

        /// <summary>
        /// True once a constructor or OpenCreateKey has produced a key.
        /// </summary>
        public bool HaveValidKey
        {
            get
            {
                return m_rkAppSettings != null;
            }
        }

        /// <summary>
        /// Constructor that opens, or creates when asked to, the settings key
        /// </summary>
        /// <param name="bAllUsers"></param>
        /// <param name="strCompanyName"></param>
        /// <param name="strApplicationName"></param>
        /// <param name="bCreate"></param>
        public RegistryAccess(bool bAllUsers, String strCompanyName, String strApplicationName, bool bCreate)
        {
            // CreateSubKey opens the key if it already exists and creates any missing parent keys.
            // Under LocalMachine this needs write rights to that hive, and an exception here is
            // not caught.
            if (bCreate)
            {
                if (bAllUsers)
                {
                    this.m_rkAppSettings = Registry.LocalMachine.CreateSubKey("software\\" + strCompanyName + "\\" + strApplicationName + "\\ScheduledGrid");
                }
                else
                {
                    this.m_rkAppSettings = Registry.CurrentUser.CreateSubKey("software\\" + strCompanyName + "\\" + strApplicationName + "\\ScheduledGrid");
                }
            }
            else
            {
                // OpenSubKey returns null when the key is missing, so HaveValidKey then reports
                // false and SetValue does nothing. The user's own key opens writable; the machine
                // key opens read-only, as a writable open there fails without administrator rights.
                if (bAllUsers)
                {
                    this.m_rkAppSettings = Registry.LocalMachine.OpenSubKey("software\\" + strCompanyName + "\\" + strApplicationName + "\\ScheduledGrid");
                }
                else
                {
                    this.m_rkAppSettings = Registry.CurrentUser.OpenSubKey("software\\" + strCompanyName + "\\" + strApplicationName + "\\ScheduledGrid", true);
                }
            }
        }

        /// <summary>
        ///  Constructor that does not open any key
        /// </summary>
        public RegistryAccess()
        {
            // the caller has to call OpenCreateKey at a later date
        }

        #region Public Methods

        /// <summary>
        /// strKey is a full path under the current user hive, unlike the constructor, which builds
        /// the path itself. The new key is created before the old one is closed, so a failed create
        /// keeps the previous key and returns false.
        /// </summary>
        public bool OpenCreateKey(string strKey)
        {
            bool bRet = false;
            try
            {
                RegistryKey rkNew = Registry.CurrentUser.CreateSubKey(strKey);
                if (m_rkAppSettings != null)
                    m_rkAppSettings.Close();
                m_rkAppSettings = rkNew;
                bRet = m_rkAppSettings != null;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
            return bRet;
        }

        /// <summary>
        /// These three forward to the low-level overloads with the held key.
        /// </summary>
        public Object GetValue(string strValueName)
        {
            return this.GetValue(this.m_rkAppSettings, strValueName);
        }
        public Object GetValue(String strValueName, Object objDefault)
        {
            return this.GetValue(this.m_rkAppSettings, strValueName, objDefault);
        }
        public void SetValue(string strValueName, Object objValue)
        {
            this.SetValue(this.m_rkAppSettings, strValueName, objValue);
        }
        #region Low-Level Methods
        /// <summary>
        /// Returns null both for a null key and for a missing value, so a caller cannot tell these
        /// cases apart.
        /// </summary>
        public Object GetValue(RegistryKey key, string strValueName)
        {
            if (key == null)
                return null;
            else
                return key.GetValue(strValueName);
        }
        /// <summary>
        /// A null key yields objDefault here, as does a missing value.
        /// </summary>
        public Object GetValue(RegistryKey key, string strValueName, Object objDefault)
        {
            if (key == null)
                return objDefault;
            else
                return key.GetValue(strValueName, objDefault);
        }
        /// <summary>
        /// With a null key this does nothing and reports no failure. Use SetValueValidate when the
        /// write must be confirmed.
        /// </summary>
        public void SetValue(RegistryKey key, string strValueName, Object objValue)
        {
            if (key != null)
                key.SetValue(strValueName, objValue);
        }
        #endregion Low-Level Methods

        public bool SetValueValidate(string strValueName, string strValue)
        {
            return this.SetValueValidate(this.m_rkAppSettings, strValueName, strValue);
        }
        /// <summary>
        /// Writes the value, reads it back and returns true only if the stored string equals
        /// strValue under String.Compare, which is case-sensitive. A null key returns false without
        /// showing a message.
        /// </summary>
        public bool SetValueValidate(RegistryKey key, string strValueName, string strValue)
        {
            // Check the registry
            bool bRet = false;
            try
            {
                if (key != null)
                {
                    key.SetValue(strValueName, strValue);
                    // If the stored value is not a string, as yields null and the comparison
                    // fails.
                    string strKeyValue = key.GetValue(strValueName) as string;
                    bRet = String.Compare(strKeyValue, strValue) == 0;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
            return bRet;
        }

        public bool SetValueValidate(string strValueName, int nValue)
        {
            return this.SetValueValidate(this.m_rkAppSettings, strValueName, nValue);
        }
        /// <summary>
        /// Stores the int as a DWORD. The cast on read-back throws if the value is missing or has
        /// another type; the catch reports that and returns false.
        /// </summary>
        public bool SetValueValidate(RegistryKey key, string strValueName, int nValue)
        {
            // Check the registry
            bool bRet = false;
            try
            {
                if (key != null)
                {
                    key.SetValue(strValueName, nValue);
                    int keyValue = (int)key.GetValue(strValueName);
                    bRet = keyValue == nValue;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
            return bRet;
        }

        public bool ValueExists(string strValueName)
        {
            bool bRet = false;
            if (this.m_rkAppSettings != null)
            {
                bRet = this.ValueExists(this.m_rkAppSettings, strValueName);
            }
            return bRet;
        }
        /// <summary>
        /// A null key throws inside the try and is shown in a message box. The one-argument
        /// overload avoids this by checking for null first.
        /// </summary>
        public bool ValueExists(RegistryKey key, string strValueName)
        {
            bool bRet = false;
            try
            {
                bRet = key.GetValue(strValueName) != null;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
            return bRet;
        }

        public bool DeleteValue(string strValueName)
        {
            bool bRet = false;
            if (this.m_rkAppSettings != null)
            {
                bRet = this.DeleteValue(this.m_rkAppSettings, strValueName);
            }
            return bRet;
        }
        /// <summary>
        /// RegistryKey.DeleteValue throws when the value does not exist, so deleting a missing
        /// value shows a message and returns false. On success, the result confirms that the value
        /// is really gone.
        /// </summary>
        public bool DeleteValue(RegistryKey key, string strValueName)
        {
            // Check the registry
            bool bRet = false;
            try
            {
                if (key != null)
                {
                    key.DeleteValue(strValueName);
                    bRet = !ValueExists(key, strValueName);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ScheduledGridCtrl.ProductName);
            }
            return bRet;
        }
        #endregion Public Methods
    }
}

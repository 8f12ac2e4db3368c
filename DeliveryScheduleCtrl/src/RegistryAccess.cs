using System;
using System.Windows.Forms;
using System.Diagnostics;

using Microsoft.Win32;
using System.Security.Permissions;

namespace DeliveryScheduleCtrl
{
    /// <summary>
    /// Wraps one registry key. Every call quietly does nothing or returns null, false or the given default when that
    /// key could not be opened.
    /// </summary>
    public class RegistryAccess
    {
        // constants

        #region Access Keys constants
        public const string kstrRegKeyDebugDumpXMLDataToDisk = "DebugDumpXMLDataToDisk";
        #endregion

        // member variables
        private Microsoft.Win32.RegistryKey m_rkAppSettings;

        public bool HaveValidKey
        {
            get { return m_rkAppSettings != null; }
        }

        // constructors

        public RegistryAccess(bool bAllUsers, string strCompanyName, string strApplicationName, bool bCreate)
        {
            if (bCreate)
            {
                if (bAllUsers)
                {
                    // Writing under LocalMachine needs administrative rights, otherwise
                    // CreateSubKey throws from this constructor.
                    m_rkAppSettings = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"software\" + strCompanyName + @"\" + strApplicationName);
                }
                else
                {
                    m_rkAppSettings = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"software\" + strCompanyName + @"\" + strApplicationName);
                }
            }
            else
            {
                if (bAllUsers)
                {
                    // OpenSubKey opens the key read-only and returns null if it is missing. After
                    // that, HaveValidKey is false and SetValue on the key throws.
                    m_rkAppSettings = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"software\" + strCompanyName + @"\" + strApplicationName);
                }
                else
                {
                    m_rkAppSettings = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"software\" + strCompanyName + @"\" + strApplicationName, true);
                }
            }
        }

        /// <summary>
        /// No key is opened here. Call OpenCreateKey before any get or set.
        /// </summary>
        public RegistryAccess()
        {
        }

        /// <summary>
        /// Open or create a key under the current user.
        /// </summary>
        public bool OpenCreateKey(string strKey)
        {
            bool bRet = false;
            try
            {
                // Replaces any key already held, and opens it writable under the current user
                // only.
                RegistryKey rkNew = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(strKey);
                if (this.m_rkAppSettings != null) this.m_rkAppSettings.Close();
                this.m_rkAppSettings = rkNew;
                bRet = this.m_rkAppSettings != null;
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, DeliveryScheduleCtrl.ProductName);
            }
            return (bRet);
        }

        /// <summary>
        /// allow programmer access to GetValue
        /// </summary>
        public object GetValue(string strValueName)
        {
            return (this.GetValue(m_rkAppSettings, strValueName));
        }

        /// <summary>
        /// allow programmer access to GetValue
        /// </summary>
        public object GetValue(string strValueName, object objDefault)
        {
            return (this.GetValue(m_rkAppSettings, strValueName, objDefault));
        }

        /// <summary>
        /// allow programmer access to SetValue
        /// </summary>
        public void SetValue(string strValueName, object objValue)
        {
            SetValue(m_rkAppSettings, strValueName, objValue);
        }

        /// <summary>
        /// Get a string from the passed registry key.
        /// </summary>
        public object GetValue(RegistryKey key, string strValueName)
        {
            if (key == null) return (null);
            return (key.GetValue(strValueName));
        }

        /// <summary>
        /// Get a string from the passed registry key.
        /// </summary>
        public object GetValue(RegistryKey key, string strValueName, object objDefault)
        {
            // With no key, this returns objDefault.
            if (key == null) return (objDefault);
            return (key.GetValue(strValueName, objDefault));
        }

        /// <summary>
        /// Set a string to the passed value.
        /// </summary>
        public void SetValue(RegistryKey key, string strValueName, object objValue)
        {
            // A missing key is ignored silently, so callers cannot tell that nothing was written.
            if (key != null)
            {
                key.SetValue(strValueName, objValue);
            }
        }

        /// <summary>
        /// Set a string to the passed value, and validate that it was set successfully.
        /// </summary>
        public bool SetValueValidate(string strValueName, string strValue)
        {
            return (this.SetValueValidate(m_rkAppSettings, strValueName, strValue));
        }

        /// <summary>
        /// Set a string to the passed value, and validate that it was set successfully.
        /// </summary>
        public bool SetValueValidate(RegistryKey key, string strValueName, string strValue)
        {
            bool bRet = false;
            try
            {
                if (key != null)
                {
                    key.SetValue(strValueName, strValue);
                    // Reads the value back. A missing value or one that is not a string gives
                    // false.
                    bRet = (string.Compare(key.GetValue(strValueName) as string, strValue) == 0);
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, DeliveryScheduleCtrl.ProductName);
            }
            return (bRet);
        }

        /// <summary>
        /// Set a string to the passed value, and validate that it was set successfully.
        /// </summary>
        public bool SetValueValidate(string strValueName, int nValue)
        {
            return (this.SetValueValidate(m_rkAppSettings, strValueName, nValue));
        }

        /// <summary>
        /// Set a string to the passed value, and validate that it was set successfully.
        /// </summary>
        public bool SetValueValidate(RegistryKey key, string strValueName, int nValue)
        {
            bool bRet = false;
            try
            {
                if (key != null)
                {
                    key.SetValue(strValueName, nValue);
                    // Reading the value back throws if it is not an int. The catch then makes this
                    // return false.
                    bRet = ((int)key.GetValue(strValueName)) == nValue;
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, DeliveryScheduleCtrl.ProductName);
            }
            return (bRet);
        }

        /// <summary>
        /// Use this to validate if a value exists.
        /// </summary>
        public bool ValueExists(string strValueName)
        {
            bool bRet = false;
            // Returns false without touching the registry when no key is held.
            if (m_rkAppSettings != null)
            {
                bRet = ValueExists(m_rkAppSettings, strValueName);
            }
            return (bRet);
        }

        /// <summary>
        /// Use this to validate if a value exists.
        /// </summary>
        public bool ValueExists(RegistryKey key, string strValueName)
        {
            bool bRet = false;
            try
            {
                // GetValue returns null for a missing value, which gives false here.
                bRet = (key.GetValue(strValueName) != null);
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, DeliveryScheduleCtrl.ProductName);
            }
            return (bRet);
        }

        /// <summary>
        /// Delete a value from the registry.
        /// </summary>
        public bool DeleteValue(string strValueName)
        {
            bool bRet = false;
            if (m_rkAppSettings != null)
            {
                bRet = DeleteValue(m_rkAppSettings, strValueName);
            }
            return (bRet);
        }

        /// <summary>
        /// Delete a value from the registry.
        /// </summary>
        public bool DeleteValue(RegistryKey key, string strValueName)
        {
            bool bRet = false;
            try
            {
                if (key != null)
                {
                    // Throws if the value does not exist. The catch then shows the message and
                    // returns false.
                    key.DeleteValue(strValueName);
                    // The delete only counts as done if a read-back finds the value gone.
                    bRet = !ValueExists(key, strValueName);
                }
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.Message + exp.StackTrace);
                MessageBox.Show(exp.Message, DeliveryScheduleCtrl.ProductName);
            }
            return (bRet);
        }

    }
}

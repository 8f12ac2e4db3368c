/*
 * Wraps one Windows registry key, m_rkAppSettings, which holds FlowGrid settings under
 * software\company\application\FlowGrid in either the local-machine or the current-user hive, or a
 * key chosen later through OpenCreateKey. Most operations have one overload that takes an explicit
 * key and another that forwards m_rkAppSettings. With a null key, reads return null or the default
 * and writes do nothing. The Validate, Exists and Delete methods catch exceptions, trace them and
 * show a message box, then report false instead of throwing.
 */
using System;

using Microsoft.Win32;
using System.Windows;

namespace FlowGrid
{
    public class RegistryAccess
    {
        /// <summary>
        /// Names of values stored under the settings key.
        /// </summary>
        public const string kstrRegKeyDebugDumpXMLDataToDiskPath = "DumpXmlPath";
        public const string kstrRegKeyDevFeaturesEnabled = "DevFeaturesEnabled";

        /// <summary>
        /// Stays null until a constructor or OpenCreateKey succeeds. HaveValidKey reports this, and
        /// the methods that use the key test it for null.
        /// </summary>
        private RegistryKey m_rkAppSettings;

        public bool HaveValidKey
        {
            get
            {
                return (m_rkAppSettings != null);
            }
        }

        public RegistryAccess( bool bAllUsers, string strCompanyName, string strApplicationName, bool bCreate )
        {
            // With bCreate, the key is created if it is absent and opened writable. Without it,
            // OpenSubKey opens the key read-only and returns null if the key is missing, which
            // makes HaveValidKey false. Writes through a read-only key throw.
            if (bCreate)
            {
                if (bAllUsers)
                {
                    m_rkAppSettings = Registry.LocalMachine.CreateSubKey("software\\" + strCompanyName + "\\" + strApplicationName + "\\FlowGrid");
                }
                else
                {
                    m_rkAppSettings = Registry.CurrentUser.CreateSubKey("software\\" + strCompanyName + "\\" + strApplicationName + "\\FlowGrid");
                }
            }
            else
            {
                if (bAllUsers)
                {
                    m_rkAppSettings = Registry.LocalMachine.OpenSubKey("software\\" + strCompanyName + "\\" + strApplicationName + "\\FlowGrid");
                }
                else
                {
                    m_rkAppSettings = Registry.CurrentUser.OpenSubKey("software\\" + strCompanyName + "\\" + strApplicationName + "\\FlowGrid");
                }
            }
        }

        /// <summary>
        /// Leaves the key null until OpenCreateKey is called.
        /// </summary>
        public RegistryAccess()
        {
        }

        /// <summary>
        /// strKey is a full path relative to the current-user hive, not to the settings key. The
        /// new key is created before the old one is closed, so if creation throws, the previous key
        /// stays in place and false is returned.
        /// </summary>
        public bool OpenCreateKey(string strKey)
        {
            bool bWorked = false;
            try
            {
                RegistryKey rkNew = Registry.CurrentUser.CreateSubKey(strKey);
                if (m_rkAppSettings != null)
                {
                    m_rkAppSettings.Close();
                }
                m_rkAppSettings = rkNew;
                bWorked = (m_rkAppSettings != null);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
            return bWorked;
        }

        public object GetValue(string strValueName)
        {
            return GetValue(m_rkAppSettings, strValueName);
        }

        public object GetValue(string strValueName, object objDefault)
        {
            return GetValue(m_rkAppSettings, strValueName, objDefault);
        }

        public void SetValue(string strValueName, object objValue)
        {
            SetValue(m_rkAppSettings, strValueName, objValue);
        }

        /// <summary>
        /// Returns null both when the key is null and when the value is absent.
        /// </summary>
        public object GetValue(RegistryKey key, string strValueName)
        {
            if (key == null)
            {
                return null;
            }
            else
            {
                return key.GetValue(strValueName);
            }
        }

        /// <summary>
        /// A null key yields objDefault.
        /// </summary>
        public object GetValue(RegistryKey key, string strValueName, object objDefault)
        {
            if (key == null)
            {
                return objDefault;
            }
            else
            {
                return key.GetValue(strValueName, objDefault);
            }
        }

        /// <summary>
        /// A null key silently drops the write. Registry exceptions are not caught here, unlike in
        /// SetValueValidate.
        /// </summary>
        public void SetValue(RegistryKey key, string strValueName, object objValue)
        {
            if (key != null)
            {
                key.SetValue(strValueName, objValue);
            }
        }

        public bool SetValueValidate(string strValueName, string strValue)
        {
            return SetValueValidate(m_rkAppSettings, strValueName, strValue);
        }

        /// <summary>
        /// Writes the value and then reads it back. Success needs the read-back text to compare
        /// equal to strValue. A null key returns false without any message.
        /// </summary>
        public bool SetValueValidate(RegistryKey key, string strValueName, string strValue)
        {
            bool bWorked = false;
            try
            {
                if (key != null)
                {
                    key.SetValue(strValueName, strValue);
                    bWorked = (string.Compare(key.GetValue(strValueName) as string, strValue) == 0);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
            return bWorked;
        }

        public bool SetValueValidate(string strValueName, int nValue)
        {
            return SetValueValidate(m_rkAppSettings, strValueName, nValue);
        }

        /// <summary>
        /// Passing an int stores a registry DWORD. The read-back is unboxed to int and compared,
        /// and any cast failure lands in the catch and yields false.
        /// </summary>
        public bool SetValueValidate(RegistryKey key, string strValueName, int nValue)
        {
            bool bWorked = false;
            try
            {
                if (key != null)
                {
                    key.SetValue(strValueName, nValue);
                    Nullable<int> nGet = (int)key.GetValue(strValueName);
                    bWorked = (nGet == nValue);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
            return bWorked;
        }

        public bool ValueExists(string strValueName)
        {
            bool bExists = false;
            if (m_rkAppSettings != null)
            {
                bExists = ValueExists(m_rkAppSettings, strValueName);
            }
            return bExists;
        }

        /// <summary>
        /// A value counts as present when GetValue returns non-null. Errors are reported and
        /// treated as absent.
        /// </summary>
        public bool ValueExists(RegistryKey key, string strValueName)
        {
            bool bExists = false;
            try
            {
                bExists = (key.GetValue(strValueName) != null);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
            return bExists;
        }

        public bool DeleteValue(string strValueName)
        {
            bool bDeleted = false;
            if (m_rkAppSettings != null)
            {
                bDeleted = DeleteValue(m_rkAppSettings, strValueName);
            }
            return bDeleted;
        }

        /// <summary>
        /// RegistryKey.DeleteValue throws when the value does not exist, so deleting a missing
        /// value shows the error message and returns false. A successful delete is confirmed by
        /// checking that the value is gone.
        /// </summary>
        public bool DeleteValue(RegistryKey key, string strValueName)
        {
            bool bDeleted = false;
            try
            {
                if (key != null)
                {
                    key.DeleteValue(strValueName);
                    bDeleted = !ValueExists(key, strValueName);
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, FlowGridCtrl.ProductName);
            }
            return bDeleted;
        }
    }
}

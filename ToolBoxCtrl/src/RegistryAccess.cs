/*
 * Wraps one open registry key that holds an application's settings, and reads, writes, checks and
 * deletes named values in it. The key is chosen once, by the four-argument constructor or by
 * OpenCreateKey. Each instance method passes that key to a matching overload that takes the key
 * explicitly, so callers can also work on keys of their own. A null key turns reads into null and
 * writes into no-ops or false. The validating, existence and delete helpers catch registry errors,
 * trace them and show them in a message box titled with ToolBox.ProductName.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
    public class RegistryAccess
    {
        public const string kstrRegKeyItemViewType = "ItemViewType";
        public const string kstrRegKeyLastDatabasePath = "LastDatabasePath";
        public const string kstrRegKeySettingCompactMasterDatabase = "CompactMasterDatabase";
        public const string kstrRegKeyBitmapTransparencyOn = "BitmapTransparencyOn";
        public const string kstrRegKeyLastOpenCataloguePath = "LastOpenCataloguePath";
        public const string kstrAllowExportSymbolsToZipFile = "AllowExportSymbolsToZipFile";
        public const string kstrRegKeyLastBrowseUserLibraryFolder = "LastBrowseUserLibraryFolder";
        public const string kstrIconPanelDisplayIconNames = "IconPanelDisplayIconNames";
        public const string kstrIconPanelLastLibraryIndex = "IconPanelLastLibraryIndex";
        public const string kstrRegKeyDebugXMLDragPath = "DebugDragXMLPath";

        /// <summary>
        /// Null until a key is opened; HaveValidKey tests exactly this, and every instance overload
        /// hands it to the key-taking versions.
        /// </summary>
        private RegistryKey m_rkAppSettings = null;

        #region Properties

        public bool HaveValidKey
        {
            get
            {
                return m_rkAppSettings != null;
            }
        }
        #endregion

        #region Functions ...

        /// <summary>
        /// The key path is software\&lt;company&gt;\&lt;application&gt;\ToolBoxCtrl, under
        /// HKEY_LOCAL_MACHINE when bAllUsers is set and HKEY_CURRENT_USER otherwise; company "C"
        /// and application "App" give software\C\App\ToolBoxCtrl. With bCreate the key is created
        /// if missing and opened writable. Without it, OpenSubKey opens the key read-only and
        /// leaves the field null when the key does not exist. Registry errors here are not caught
        /// and reach the caller.
        /// </summary>
        public RegistryAccess(bool bAllUsers, string strCompanyName, string strApplicationName, bool bCreate)
        {
            if (bCreate)
            {
                if (bAllUsers)
                {
                    m_rkAppSettings = Registry.LocalMachine.CreateSubKey(@"software\" + strCompanyName + @"\" + strApplicationName + @"\ToolBoxCtrl");
                }
                else
                {
                    m_rkAppSettings = Registry.CurrentUser.CreateSubKey(@"software\" + strCompanyName + @"\" + strApplicationName + @"\ToolBoxCtrl");
                }
            }
            else
            {
                if (bAllUsers)
                {
                    m_rkAppSettings = Registry.LocalMachine.OpenSubKey(@"software\" + strCompanyName + @"\" + strApplicationName + @"\ToolBoxCtrl");
                }
                else
                {
                    m_rkAppSettings = Registry.CurrentUser.OpenSubKey(@"software\" + strCompanyName + @"\" + strApplicationName + @"\ToolBoxCtrl");
                }
            }
        }

        /// <summary>
        /// Leaves the key null; OpenCreateKey must be called before values can be read or written.
        /// </summary>
        public RegistryAccess()
        {
        }

        /// <summary>
        /// Creates or opens strKey under HKEY_CURRENT_USER, writable, replacing any key this
        /// instance held. It returns true when a key was obtained; on an error it shows the message
        /// and returns false.
        /// </summary>
        public bool OpenCreateKey(string strKey)
        {
            bool bOK = false;
            try
            {
                RegistryKey rkNew = Registry.CurrentUser.CreateSubKey(strKey);
                if (m_rkAppSettings != null)
                    m_rkAppSettings.Close();
                m_rkAppSettings = rkNew;
                bOK = m_rkAppSettings != null;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ToolBox.ProductName);
            }
            return bOK;
        }

        public object GetValue( string strValueName)
        {
            return (GetValue(m_rkAppSettings, strValueName));
        }

        public object GetValue(string strValueName, object objDefault)
        {
            return (GetValue(m_rkAppSettings, strValueName, objDefault));
        }


        public void SetValue(string strValueName, object objValue)
        {
            SetValue(m_rkAppSettings, strValueName, objValue);
        }

        public object GetValue(RegistryKey key, string strValueName)
        {
            if (key == null)
                return (null);
            return (key.GetValue(strValueName));
        }

        /// <summary>
        /// A null key gives objDefault here, as does a key that lacks the value.
        /// </summary>
        public object GetValue(RegistryKey key, string strValueName, object objDefault)
        {
            if (key == null)
            {
                return (objDefault);
            }
            return key.GetValue(strValueName, objDefault);
        }


        /// <summary>
        /// Writes are skipped without notice when there is no key. The registry kind follows the
        /// object's type, so an int becomes a DWORD and a string a plain string value.
        /// </summary>
        public void SetValue(RegistryKey key, string strValueName, object objValue)
        {
            if (key != null)
                key.SetValue(strValueName, objValue);
        }

        public bool SetValueValidate(string strValueName, string strValue)
        {
            return (SetValueValidate(m_rkAppSettings, strValueName, strValue));
        }

        /// <summary>
        /// Writes the string, then reads it back; the result is true only when the read-back value
        /// is a string equal to strValue under a case-sensitive string.Compare.
        /// </summary>
        public bool SetValueValidate(RegistryKey key, string strValueName, string strValue)
        {
            bool bOK = false;
            try
            {
                if (key != null)
                {
                    key.SetValue(strValueName, strValue);
                    bOK = string.Compare(key.GetValue(strValueName) as string, strValue) == 0;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ToolBox.ProductName);
            }
            return (bOK);
        }

        public bool SetValueValidate(string strValueName, int nValue)
        {
            return (SetValueValidate(m_rkAppSettings, strValueName, nValue));
        }

        /// <summary>
        /// Reads the value back and casts it to int; a value that comes back as another kind
        /// throws, and the catch turns that into false after reporting it.
        /// </summary>
        public bool SetValueValidate(RegistryKey key, string strValueName, int nValue)
        {
            bool bOK = false;
            try
            {
                if (key != null)
                {
                    key.SetValue(strValueName, nValue);
                    bOK = ((int)key.GetValue(strValueName)) == nValue;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ToolBox.ProductName);
            }
            return (bOK);
        }

        public bool ValueExists(string strValueName)
        {
            bool bExists = false;
            if (m_rkAppSettings != null)
            {
                bExists = ValueExists(m_rkAppSettings, strValueName);
            }
            return (bExists);
        }
   
        /// <summary>
        /// A value counts as existing when reading it returns non-null; any error is traced, shown
        /// and gives false.
        /// </summary>
        public bool ValueExists(RegistryKey key, string strValueName)
        {
            bool bExists = false;
            try
            {
                bExists = key.GetValue(strValueName) != null;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ToolBox.ProductName);
            }
            return (bExists);
        }

        public bool DeleteValue(string strValueName)
        {
            bool bOK = false;
            if (m_rkAppSettings != null)
            {
                bOK = DeleteValue(m_rkAppSettings, strValueName);
            }
            return (bOK);
        }

        /// <summary>
        /// The one-argument DeleteValue throws when the value is missing, so deleting an absent
        /// name is reported and returns false. Otherwise success is confirmed by checking that the
        /// value is gone. A key that the constructor opened read-only also ends in false.
        /// </summary>
        public bool DeleteValue(RegistryKey key, string strValueName)
        {
            bool bOK = false;
            try
            {
                if (key != null)
                {
                    key.DeleteValue(strValueName);
                    bOK = !ValueExists(key, strValueName);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, ToolBox.ProductName);
            }
            return (bOK);
        }
        #endregion
    }


}

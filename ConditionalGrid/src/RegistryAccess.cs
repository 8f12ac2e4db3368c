/*
 * Wraps a single registry key, held in m_rkAppSettings, and offers read, write, verified-write,
 * existence and delete helpers on it. Most operations come in two overloads: one uses the held key
 * and one takes any key, and the first forwards to the second. A null key, from a missing subkey
 * or the parameterless constructor, makes reads return null or the caller's default and makes
 * plain writes do nothing. The verified setters, ValueExists, DeleteValue and OpenCreateKey catch
 * exceptions, trace them with the stack, show the message in a box and return false instead of
 * throwing.
 */
using System.Windows;
namespace ConditionalGrid
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using Microsoft.Win32;

    public class RegistryAccess
    {
        public const string kstrRegKeyDebugDumpXMLDataToDisk = @"DebugDumpXMLDataToDisk";
        /// <summary>
        /// Key that every overload without a key argument works on; it stays null when OpenSubKey
        /// finds no subkey or when no key was ever opened.
        /// </summary>
        private RegistryKey m_rkAppSettings;

        /// <summary>
        /// Lets callers detect a missing settings key before reading, since reads on a null key
        /// quietly return null or the default.
        /// </summary>
        public bool HaveValidKey
        {
            get
            {
                return this.m_rkAppSettings != null;
            }
        }

        /// <summary>
        /// Opens or creates software\&lt;company&gt;\&lt;application&gt;\ConditionalGrid under
        /// LocalMachine or CurrentUser; with bCreate false the CurrentUser key opens writable and the
        /// LocalMachine key read-only, as a writable open there fails without administrator rights.
        /// </summary>
        public RegistryAccess(bool bAllUsers, string strCompanyName, string strApplicationName, bool bCreate)
        {
            if (bCreate == true)
            {
                if (bAllUsers == true)
                {
                    // With company C and application A the path is software\C\A\ConditionalGrid;
                    // CreateSubKey creates every missing level of that path.
                    this.m_rkAppSettings = Registry.LocalMachine.CreateSubKey(@"software\" + strCompanyName + "\\" + strApplicationName + "\\ConditionalGrid");
                }
                else
                {
                    this.m_rkAppSettings = Registry.CurrentUser.CreateSubKey(@"software\" + strCompanyName + "\\" + strApplicationName + "\\ConditionalGrid");
                }
            }
            else
            {
                if (bAllUsers == true)
                {
                    this.m_rkAppSettings = Registry.LocalMachine.OpenSubKey(@"software\" + strCompanyName + "\\" + strApplicationName + "\\ConditionalGrid");
                }
                else
                {
                    this.m_rkAppSettings = Registry.CurrentUser.OpenSubKey(@"software\" + strCompanyName + "\\" + strApplicationName + "\\ConditionalGrid", true);
                }
            }
        }

        /// <summary>
        /// Holds no key until OpenCreateKey succeeds; until then every GetValue call returns null
        /// or its default.
        /// </summary>
        public RegistryAccess()
        {
        }

        /// <summary>
        /// Opens or creates strKey under CurrentUser as a full path, not below the application key,
        /// and makes it the held key.
        /// </summary>
        public bool OpenCreateKey(string strKey)
        {
            bool functionReturnValue = false;
            try
            {
                RegistryKey rkNew = Registry.CurrentUser.CreateSubKey(strKey);
                if (this.m_rkAppSettings != null)
                {
                    // The old key is closed only after the new one is in hand, so an exception
                    // from CreateSubKey leaves the previous key held and still open.
                    this.m_rkAppSettings.Close();
                }
                this.m_rkAppSettings = rkNew;
                functionReturnValue = (this.m_rkAppSettings != null);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
            return functionReturnValue;
        }

        public object GetValue(string strValueName)
        {
            return this.GetValue(this.m_rkAppSettings, strValueName);
        }

        public object GetValue(string strValueName, object objDefault)
        {
            return this.GetValue(this.m_rkAppSettings, strValueName, objDefault);
        }

        public void SetValue(string strValueName, object objValue)
        {
            this.SetValue(this.m_rkAppSettings, strValueName, objValue);
        }

        /// <summary>
        /// A null key and an absent value both give null, so the result alone cannot tell them
        /// apart.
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
        /// When there is no key this returns objDefault.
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
        /// Does nothing without a key; unlike SetValueValidate it has no catch, so a failed write
        /// throws to the caller.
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
            return this.SetValueValidate(this.m_rkAppSettings, strValueName, strValue);
        }

        /// <summary>
        /// Writes, then reads the value back and compares it with string.Compare, which is
        /// case-sensitive; true only when the stored text matches, false when key is null.
        /// </summary>
        public bool SetValueValidate(RegistryKey key, string strValueName, string strValue)
        {
            bool functionReturnValue = false;
            try
            {
                if (key != null)
                {
                    key.SetValue(strValueName, strValue);
                    functionReturnValue = string.Compare(key.GetValue(strValueName) as string, strValue) == 0;
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
            return functionReturnValue;
        }

        public bool SetValueValidate(string strValueName, int nValue)
        {
            return this.SetValueValidate(this.m_rkAppSettings, strValueName, nValue);
        }

        /// <summary>
        /// Reads the value back and unboxes it to int; a stored value of another kind would fail
        /// the cast inside the try and end as false after the message.
        /// </summary>
        public bool SetValueValidate(RegistryKey key, string strValueName, int nValue)
        {
            bool functionReturnValue = false;
            try
            {
                if (key != null)
                {
                    key.SetValue(strValueName, nValue);
                    functionReturnValue = ((int)key.GetValue(strValueName) == nValue);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);

            }
            return functionReturnValue;
        }

        /// <summary>
        /// Returns false without any message when no key is held.
        /// </summary>
        public bool ValueExists(string strValueName)
        {
            bool functionReturnValue = false;
            if (this.m_rkAppSettings != null)
            {
                functionReturnValue = this.ValueExists(this.m_rkAppSettings, strValueName);
            }
            return functionReturnValue;
        }

        /// <summary>
        /// A present value counts as existing whatever its data; key is not tested for null here,
        /// so a null key fails inside the try and returns false after the message.
        /// </summary>
        public bool ValueExists(RegistryKey key, string strValueName)
        {
            bool functionReturnValue = false;
            try
            {
                functionReturnValue = (key.GetValue(strValueName) != null);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
            return functionReturnValue;
        }

        public bool DeleteValue(string strValueName)
        {
            bool functionReturnValue = false;
            if (this.m_rkAppSettings != null)
            {
                functionReturnValue = this.DeleteValue(this.m_rkAppSettings, strValueName);
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Deletes and then confirms through ValueExists; RegistryKey.DeleteValue(string) throws
        /// when the value is missing, so deleting an absent value shows a message and returns false
        /// rather than true.
        /// </summary>
        public bool DeleteValue(RegistryKey key, string strValueName)
        {
            bool functionReturnValue = false;
            try
            {
                if (key != null)
                {
                    key.DeleteValue(strValueName);
                    functionReturnValue = !this.ValueExists(key, strValueName);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, ConditionalGridCtrl.ProductName);
            }
            return functionReturnValue;
        }
    }
}

/*
 * Reads and writes one product's settings in the Windows registry, either through a key held by an
 * instance or through static helpers that take any RegistryKey. The constructor or OpenCreateKey
 * sets that key. The instance GetValue, SetValue, SetValueValidate, ValueExists and DeleteValue
 * methods pass it on to the static overloads of the same name, which treat a null key as nothing
 * to do. The product folder name comes from MainForm.TargetAppType through
 * GetApplicationToUpdateRegName, which GetMaintenanceExpiryForApp also uses to find expiry values
 * under a sibling Settings key. The validate, exists and delete helpers write failures to Trace
 * and show them in a message box rather than throwing.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Diagnostics;

namespace GarbeBex
{
    // Encapsulation of access to the registry for the products

    public class RegistryAccess
    {
        /// <summary>
        /// Name of a registry value, for callers to pass to GetValue and SetValue.
        /// </summary>
        public const string kstrRegKeyCheckForBetaUpdates = "CheckForBetaUpdates";

        /// <summary>
        /// This is the key every instance method works on. It is null when OpenSubKey found no key
        /// or the default constructor was used; then reads return null and writes do nothing until
        /// OpenCreateKey succeeds.
        /// </summary>
        private Microsoft.Win32.RegistryKey m_rkAppSettings = null;
        public bool HaveValidKey { get { return (null != m_rkAppSettings); } }

        //-------------------------------------------------
        public RegistryAccess(bool bAllUsers, string strCompanyName, bool bCreate, MainForm.AppTypes targetAppType)
        {
            // Do it like this so that any access to the default profile can be specified to "bAllUsers"
            string strApp = "";
            // The product folder comes from the static MainForm.TargetAppType, while the subkey
            // below comes from the targetAppType argument. The full path is
            // software\<company>\<product>\<subkey>; when both are eTaro4, the last two parts are
            // TARO (Refinery & Petro Chem)\UpdateCheckerT45.
            strApp = GetApplicationToUpdateRegName();

            string strKey = "";
            // Only eSyvenor8 and eTaro4 get their own subkey. Every other product, including eSyvenor9
            // and eTaro5, shares "UpdateChecker" under its own product name.
            switch (targetAppType)
            {
                case MainForm.AppTypes.eSyvenor8: 
                    strKey = "UpdateCheckerM85"; 
                    break;
                case MainForm.AppTypes.eTaro4: 
                    strKey = "UpdateCheckerT45"; 
                    break;
                default: 
                    strKey = "UpdateChecker"; 
                    break;
            }

            // CreateSubKey opens the key for writing and creates any missing part of the path.
            // OpenSubKey with one argument opens it read-only and gives null when it is absent, so
            // an instance built with bCreate false can read but not write.
            if (bCreate)
            {
                // bAllUsers picks HKEY_LOCAL_MACHINE over HKEY_CURRENT_USER. Nothing in this
                // constructor catches errors, so a refused create or open there throws to the
                // caller.
                if (bAllUsers)
                {
                    m_rkAppSettings = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(
                        "software\\" + strCompanyName + "\\" + strApp + "\\" + strKey);
                }
                else
                {
                    m_rkAppSettings = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(
                        "software\\" + strCompanyName + "\\" + strApp + "\\" + strKey);
                }
            }
            else
            {
                if (bAllUsers)
                {
                    m_rkAppSettings = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                        "software\\" + strCompanyName + "\\" + strApp + "\\" + strKey);
                }
                else
                {
                    m_rkAppSettings = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                        "software\\" + strCompanyName + "\\" + strApp + "\\" + strKey);
                }
            }
        }
        /// <summary>
        /// Leaves the key null: instance reads return null and writes do nothing until
        /// OpenCreateKey is called.
        /// </summary>
        public RegistryAccess()
        {
        }
        //-------------------------------------------------
        public static string GetApplicationToUpdateRegName()
        {
            // Any target type not matched below returns this empty string.
            string strApp = "";

            // Syvenor 8 and 9 share one product name, as do Taro 4 and 5. Only the subkey chosen in
            // the constructor separates their settings.
            if (MainForm.AppTypes.eSyvenor8 == MainForm.TargetAppType ||
                MainForm.AppTypes.eSyvenor9 == MainForm.TargetAppType)
            {
                strApp = "SYVENOR";
            }
            else if (MainForm.AppTypes.eSyvenorLite == MainForm.TargetAppType)
            {
                strApp = "SYVENOR Lite";
            }
            else if (MainForm.AppTypes.eTaro4 == MainForm.TargetAppType ||
                MainForm.AppTypes.eTaro5 == MainForm.TargetAppType)
            {
                strApp = "TARO (Refinery & Petro Chem)";
            }
            else if (MainForm.AppTypes.eTrail == MainForm.TargetAppType)
            {
                strApp = "TRAIL";
            }
            else if (MainForm.AppTypes.eSensitivityManager == MainForm.TargetAppType)
            {
                strApp = "SensitivityManager";
            }

            return strApp;
        }
        //-------------------------------------------------
        public bool OpenCreateKey(string strKey)
        {
            bool bOk = false;

            try
            {
                // strKey is a full path under HKEY_CURRENT_USER, not a subkey of the constructor's
                // path. It replaces any key the instance held, and the result is true only when
                // CreateSubKey returned a key.
                m_rkAppSettings = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(strKey);
                bOk = (null != m_rkAppSettings);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message);
            }

            return bOk;
        }
        //-------------------------------------------------
        public object GetValue(string strValueName)
        {
            return GetValue(m_rkAppSettings, strValueName);
        }
        //-------------------------------------------------
        public object GetValue(string strValueName, object objDefault)
        {
            return GetValue(m_rkAppSettings, strValueName, objDefault);
        }
        //-------------------------------------------------
        public void SetValue(string strValueName, object objValue)
        {
            SetValue(m_rkAppSettings, strValueName, objValue);
        }
        //-------------------------------------------------
        public static object GetValue(Microsoft.Win32.RegistryKey key, string strValueName)
        {
            // A missing key reads as a missing value: the result is null.
            if (null == key) { return null; }

            return key.GetValue(strValueName);
        }
        //-------------------------------------------------
        public static object GetValue(Microsoft.Win32.RegistryKey key, string strValueName, object objDefault)
        {
            // With a null key the result is null rather than objDefault; with a key, objDefault is
            // returned only when the value is absent.
            if (null == key) { return null; }

            return key.GetValue(strValueName, objDefault);
        }
        //-------------------------------------------------
        public static void SetValue(Microsoft.Win32.RegistryKey key, string strValueName, object objValue)
        {
            // This neither catches exceptions nor reports success, so writing to a read-only key
            // throws to the caller.
            if (null != key)
            {
                key.SetValue(strValueName, objValue);
            }
        }
        //-------------------------------------------------
        public bool SetValueValidate(string strValueName, string strValue)
        {
            return SetValueValidate(m_rkAppSettings, strValueName, strValue);
        }
        //-------------------------------------------------
        public static bool SetValueValidate(Microsoft.Win32.RegistryKey key, string strValueName, string strValue)
        {
            // Don't really need to check every time, but after installation we want to be sure 
            // that the write privilidges are in place before continuing.

            bool bValidates = false;
            string strValidate = null;

            try
            {
                if (null != key)
                {
                    // The value is written and then read back. The result is true only when the
                    // stored text matches strValue under a case-sensitive string.Compare. A
                    // read-only key or missing rights make SetValue throw into the catch, which
                    // gives false.
                    key.SetValue(strValueName, strValue);
                    strValidate = key.GetValue(strValueName) as string;
                    bValidates = (0 == string.Compare(strValidate, strValue));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message);
            }

            return bValidates;
        }
        //-------------------------------------------------
        public bool SetValueValidate(string strValueName, int nValue)
        {
            return SetValueValidate(m_rkAppSettings, strValueName, nValue);
        }
        //-------------------------------------------------
        public static bool SetValueValidate(Microsoft.Win32.RegistryKey key, string strValueName, int nValue)
        {
            // Don't really need to check every time, but after installation we want to be sure 
            // that the write privilidges are in place before continuing.

            bool bValidates = false;

            try
            {
                if (null != key)
                {
                    key.SetValue(strValueName, nValue);
                    // The read-back object is unboxed as int, which holds when the write above
                    // stored a DWORD. A value of another type makes the cast throw into the catch
                    // and gives false.
                    int? nValidate = (int)key.GetValue(strValueName);
                    bValidates = (nValidate == nValue);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message);
            }

            return bValidates;
        }
        //-------------------------------------------------
        public bool ValueExists(string strValueName)
        {
            bool bRetVal = false;

            if (null != m_rkAppSettings)
            {
                bRetVal = ValueExists(m_rkAppSettings, strValueName);
            }

            return bRetVal;
        }
        //-------------------------------------------------
        public static bool ValueExists(Microsoft.Win32.RegistryKey key, string strValueName)
        {
            bool bRetVal = false;

            try
            {
                // A value counts as present when GetValue returns non-null, so an absent name
                // gives false without an error.
                bRetVal = (null != key.GetValue(strValueName));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message);
            }

            return bRetVal;
        }
        //-------------------------------------------------
        public bool DeleteValue(string strValueName)
        {
            bool bRetVal = false;

            if (null != m_rkAppSettings)
            {
                bRetVal = DeleteValue(m_rkAppSettings, strValueName);
            }

            return bRetVal;
        }
        //-------------------------------------------------
        public static bool DeleteValue(Microsoft.Win32.RegistryKey key, string strValueName)
        {
            bool bRetVal = false;

            try
            {
                if (null != key)
                {
                    // RegistryKey.DeleteValue throws when the value does not exist, so deleting an
                    // absent value reaches the catch, shows a message box and returns false. After
                    // a delete, success is confirmed by checking that the value is gone.
                    key.DeleteValue(strValueName);
                    bRetVal = !ValueExists(key, strValueName);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message);
            }

            return bRetVal;
        }

        //-------------------------------------------------
        public static DateTime? GetMaintenanceExpiryForApp(string strCompanyName)
        {
            DateTime? dtTimeExpire = null;

            // Need to handle conversion from possibly only having an expiry year to do this properly, may switch back to string to avoid complications
            string strApp = "";
            Microsoft.Win32.RegistryKey regKey = null;

            strApp = GetApplicationToUpdateRegName();
            // Expiry values live in the Settings key beside the update-checker keys, always under
            // HKEY_CURRENT_USER and opened read-only. A missing key or missing year gives null.
            regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                        "software\\" + strCompanyName + "\\" + strApp + "\\Settings");
            if (null != regKey)
            {
                if (null != RegistryAccess.GetValue(regKey, "FlexLMExpiryYear"))
                {
                    // The casts need DWORD values. Month and day default to 1, so a stored year Y
                    // alone yields 1 January of Y. A wrong value type, or a bad combination such
                    // as month 13, throws to the caller because nothing here catches it.
                    int nExpiryYear = (int)RegistryAccess.GetValue(regKey, "FlexLMExpiryYear", 1980);
                    int nExpiryMonth = (int)RegistryAccess.GetValue(regKey, "FlexLMExpiryMonth", 1);
                    int nExpiryDay = (int)RegistryAccess.GetValue(regKey, "FlexLMExpiryDay", 1);

                    dtTimeExpire = new DateTime(nExpiryYear, nExpiryMonth, nExpiryDay);
                }
            }
            return dtTimeExpire;
        }
    }
}

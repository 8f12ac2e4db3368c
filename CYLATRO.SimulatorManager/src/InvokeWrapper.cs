/*
 * Wraps an object and reaches its public instance properties and methods, and its events, by name
 * through reflection instead of compile-time binding. Each member action stores its outcome in
 * m_bSuccess, read through Succeeded. On an exception it shows a message box while ShowMessage is
 * true, rather than rethrowing. Dispose releases the instance through Marshal.ReleaseComObject and
 * clears the stored type, after which IsValid is false and every action returns without doing
 * anything. The static Create overloads build a wrapper of a given type around an instance by
 * passing it as the single constructor argument.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using System.Runtime.InteropServices;
namespace CYLATRO.SimulatorManager
{
    public class InvokeWrapper : System.IDisposable
    {
        protected object m_objectInstance;
        protected System.Type m_objectType;
        public object ObjInstance { get { return m_objectInstance; } }
        public System.Type ObjType { get { return m_objectType; } }
        /// <summary>
        /// Validity rests only on the cached type, which is cleared on disposal.
        /// </summary>
        public bool IsValid { get { return null != m_objectType; } }
        /// <summary>
        /// Reports the last completed action only; a skipped action leaves the previous value in
        /// place.
        /// </summary>
        public bool Succeeded { get { return m_bSuccess;} }
        protected bool m_bSuccess = true;
        protected bool m_bShowMessage = true;
        public bool ShowMessage { set { m_bShowMessage = value;} get { return m_bShowMessage;} }
        /// <summary>
        /// A null instance throws here, because GetType is called on it.
        /// </summary>
        public InvokeWrapper(object instance)
        {
            m_objectInstance = instance;
            m_objectType = instance.GetType();
        }
#region Destructor & Dispose
        ~InvokeWrapper() { Dispose(true); }
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing)
        {
            // After the first disposal IsValid is false, so repeated calls, including the one from
            // the finalizer, skip the release.
            if (disposing && IsValid)
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objectInstance);
                m_objectInstance = null;
                m_objectType = null;
                // Suppressing finalization happens only inside this branch, so an already-cleared
                // wrapper is still finalized.
                GC.SuppressFinalize(this);
            }
        }
#endregion
#region Simple Member Action Functions
        public void SetProperty(String strName, object objValue)
        {
            if(IsValid)
            {
                try
                {
                    Binder binder = null;
                    // The value is passed as a one-element argument array, which SetProperty
                    // binding expects.
                    Object[] myObject = { objValue };
                    BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty;
                    ObjType.InvokeMember(strName, bindingFlags, binder, ObjInstance, myObject);
                    m_bSuccess = true;
                }
                catch (System.Exception ex)
                {
                    if(ShowMessage==true)
                    {
                        String strHead = "Invoke Error";
                        MessageBox.Show(ex.GetBaseException().Message, strHead, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    m_bSuccess = false;
                }
            }

        }
        public object GetProperty(String strName, object objDefault)
        {
            // The default is returned unchanged when the wrapper is invalid or the read throws.
            Object o = objDefault;
            if(IsValid)
            {
                try
                {
                    Binder binder = null;
                    Object[] myObject = null;
                    BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty;
                    o = ObjType.InvokeMember(strName, bindingFlags,
                        binder, ObjInstance, myObject);
                    m_bSuccess = true;
                }
                catch (System.Exception ex)
                {
                    if(ShowMessage==true)
                    {
                        String strHead = "Invoke Error";
                        MessageBox.Show(ex.GetBaseException().Message, strHead, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    m_bSuccess = false;
                }
            }
            return o;
        }
        public object CallMethod(String strName, params object[] objArgs)
        {
            // Null is returned only when the call was skipped or threw, because a successful null
            // result is replaced below.
            Object o = null;
            if(IsValid)
            {
                try
                {
                    Binder binder = null;
                    BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod;
                    o = ObjType.InvokeMember(strName, bindingFlags,
                        binder, ObjInstance, objArgs);
                    // A null result, as from a method with no return value, becomes true, so
                    // callers can test the result for null to detect failure.
                    if (o == null) o = true;
                        m_bSuccess = true;
                }
                catch (System.Exception ex)
                {
                    if(ShowMessage==true)
                    {
                        String strHead = "Invoke Error";
                        MessageBox.Show(ex.GetBaseException().Message, strHead, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    m_bSuccess = false;
                }
            }
            return o;
        }
        public bool AddEventHandler(String strName, Delegate delHandler)
        {
            if(IsValid)
            {
                try
                {
                    // Unlike the property and method calls, event lookup also includes non-public
                    // events.
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                    // GetEvent returns null for an unknown name, and the next line then throws, so
                    // the catch block reports it like any other failure.
                    EventInfo myev = ObjType.GetEvent(strName,flags);
                    myev.AddEventHandler(ObjInstance, delHandler);
                    m_bSuccess = true;
                }
                catch (System.Exception ex)
                {
                    if(ShowMessage==true)
                    {
                        String strHead = "AddEventHandler Error";
                        MessageBox.Show(ex.GetBaseException().Message, strHead, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    m_bSuccess = false;
                }
            }
            // Returns the stored flag, so on an invalid wrapper this echoes whatever the previous
            // action left.
            return m_bSuccess;
        }
        public bool RemoveEventHandler(String strName, Delegate delHandler)
        {
            if(IsValid)
            {
                try
                {
                    BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                    EventInfo myev = ObjType.GetEvent(strName,flags);
                    myev.RemoveEventHandler(ObjInstance, delHandler);
                    m_bSuccess = true;
                }
                catch (System.Exception ex)
                {
                    if(ShowMessage==true)
                    {
                        String strHead = "RemoveEventHandler Error";
                        MessageBox.Show(ex.GetBaseException().Message, strHead, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    m_bSuccess = false;
                }
            }
            return m_bSuccess;
        }

        /// <summary>
        /// The wrapper type must have a public constructor taking one object compatible with the
        /// instance; a null instance yields null without constructing anything.
        /// </summary>
        public static object Create(System.Type wrapperType, object instance)
        {
            if (instance != null)
            {
                object[] _args = {instance};
                return System.Activator.CreateInstance(wrapperType, _args);
            }
            return null;
        }
        /// <summary>
        /// The wrapped instance is created with instanceType's parameterless constructor, then
        /// handed to the overload above.
        /// </summary>
        public static object Create(System.Type wrapperType, System.Type instanceType)
        {
            return Create(wrapperType, System.Activator.CreateInstance(instanceType));
        }
#endregion
    }
}

using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;

internal partial class Module1
{
    /// <summary>
    /// Gets the WPF element held in a CWPFView's handle slot (offset 376); dnn stores it, dnm frees it.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe FrameworkElement crg(jo* o)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)o);
        return (FrameworkElement)handle.Target;
    }
}

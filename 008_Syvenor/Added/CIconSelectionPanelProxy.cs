using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 0649
#pragma warning disable 0169

/// <summary>
/// The native panel's proxy; only pointers to the struct are used.
/// </summary>
[NativeCppClass]
internal unsafe struct CIconSelectionPanelProxy
{
    /// <summary>
    /// The proxy the panel's delegate map hands out. The native owner must call detach before it is
    /// destroyed.
    /// </summary>
    public class delegate_proxy_type
    {
        private CIconSelectionPanelProxy* m_p_native_target;
        public delegate_proxy_type(CIconSelectionPanelProxy* pNativeTarget)
        {
            m_p_native_target = pNativeTarget;
        }
        public void detach()
        {
            m_p_native_target = null;
        }
    }
}
#pragma warning restore
#pragma warning restore

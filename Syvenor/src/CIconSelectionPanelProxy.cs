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
        public void OnCancelClicked(System.Object arg0, System.EventArgs arg1)
        {
            var pNativeTarget = m_p_native_target;
            if (pNativeTarget == null) throw new System.ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
#if ELMEDEX
            // 017's module handles the event in its own managed handler.
            Module1.CIconSelectionPanelProxy_HandleCancelClicked(pNativeTarget, arg0, arg1);
#else
            Module1.CIconSelectionPanelProxy_OnCancelClicked(pNativeTarget, arg0, arg1);
#endif
        }
    }
}
#pragma warning restore
#pragma warning restore

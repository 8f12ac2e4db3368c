using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 0649
#pragma warning disable 0169

/// <summary>
/// Size must match the native class layout (276 bytes, as allocated by the view's CreateObject).
/// Only pointers to the struct are used.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 276)]
[NativeCppClass]
internal unsafe struct CResultsViewerView
{
    /// <summary>
    /// Forwards the results viewer controller's events to the native view. The native owner must
    /// call detach before it is destroyed.
    /// </summary>
    public class delegate_proxy_type
    {
        private CResultsViewerView* m_p_native_target;
        public delegate_proxy_type(CResultsViewerView* pNativeTarget)
        {
            m_p_native_target = pNativeTarget;
        }
        public void detach()
        {
            m_p_native_target = null;
        }
        public void OnPaneHeaderTextUpdated(System.Object arg0, System.EventArgs arg1)
        {
            var pNativeTarget = m_p_native_target;
            if (pNativeTarget == null) throw new System.ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            Module1.CResultsViewerView_OnPaneHeaderTextUpdated(pNativeTarget, arg0, arg1);
        }
        public void OnResultsViewerRequest(System.Object arg0, System.EventArgs arg1)
        {
            var pNativeTarget = m_p_native_target;
            if (pNativeTarget == null) throw new System.ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            Module1.CResultsViewerView_OnResultsViewerRequest(pNativeTarget, arg0, arg1);
        }
    }
}
#pragma warning restore
#pragma warning restore

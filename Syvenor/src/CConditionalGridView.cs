using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 0649
#pragma warning disable 0169

/// <summary>
/// Size must match the native class layout (420 bytes, as allocated by the view's CreateObject). Only pointers to the struct are used.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 420)]
[NativeCppClass]
internal unsafe struct CConditionalGridView
{
    /// <summary>
    /// The proxy the view's delegate map hands out for its conditional grid. The native owner must call detach
    /// before it is destroyed.
    /// </summary>
    public class delegate_proxy_type
    {
        private CConditionalGridView* m_p_native_target;
        public delegate_proxy_type(CConditionalGridView* pNativeTarget)
        {
            m_p_native_target = pNativeTarget;
        }
        public void detach()
        {
            m_p_native_target = null;
        }
        public void OnGridUpdated(System.Object arg0, ConditionalGrid.ConditionalGridCtrl.GridUpdatedEventArgs arg1)
        {
            var pNativeTarget = m_p_native_target;
            if (pNativeTarget == null) throw new System.ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            Module1.CConditionalGridView_OnGridUpdated(pNativeTarget, arg0, arg1);
        }
        public void OnGridRequest(System.Object arg0, ConditionalGrid.ConditionalGridCtrl.GridRequestEventArgs arg1)
        {
            var pNativeTarget = m_p_native_target;
            if (pNativeTarget == null) throw new System.ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            Module1.CConditionalGridView_OnGridRequest(pNativeTarget, arg0, arg1);
        }
    }
}
#pragma warning restore
#pragma warning restore

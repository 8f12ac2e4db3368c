/*
 * Routes update and request events from the flow grid control into a native 512-byte view object
 * through a delegate_proxy_type that stores the view's address. Each handler forwards the sender
 * and event arguments, with that address, to the matching Module1 function. Once detach has set
 * the address to null, any further event raises ArgumentNullException.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 0649
#pragma warning disable 0169

/// <summary>
/// No fields are declared, so Size alone makes the struct 512 bytes for sizeof and pointer
/// arithmetic, and managed code gets no typed view of its contents.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 512)]
[NativeCppClass, UnsafeValueType]
internal unsafe struct CFlowGridView
{
    public class delegate_proxy_type
    {
        private CFlowGridView* m_p_native_target;
        public delegate_proxy_type(CFlowGridView* pNativeTarget)
        {
            m_p_native_target = pNativeTarget;
        }
        public void detach()
        {
            m_p_native_target = null;
        }
        public void OnGridUpdated(System.Object arg0, FlowGrid.FlowGridCtrl.GridUpdatedEventArgs arg1)
        {
            var pNativeTarget = m_p_native_target;
            if (pNativeTarget == null) throw new System.ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            Module1.CFlowGridView_OnGridUpdated(pNativeTarget, arg0, arg1);
        }
        public void OnGridRequest(System.Object arg0, FlowGrid.FlowGridCtrl.GridRequestEventArgs arg1)
        {
            var pNativeTarget = m_p_native_target;
            if (pNativeTarget == null) throw new System.ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            Module1.CFlowGridView_OnGridRequest(pNativeTarget, arg0, arg1);
        }
    }
}
#pragma warning restore
#pragma warning restore

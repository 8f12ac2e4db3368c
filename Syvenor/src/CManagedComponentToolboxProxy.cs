using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 0649
#pragma warning disable 0169

/// <summary>
/// Size must match the native class layout, because a field is read at a fixed byte offset below.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 128)]
[NativeCppClass]
internal unsafe struct CManagedComponentToolboxProxy
{
    /// <summary>
    /// Forwards focus events to native code. The native owner must call detach before it is
    /// destroyed.
    /// </summary>
    public class delegate_proxy_type
    {
        private CManagedComponentToolboxProxy* m_p_native_target;
        public delegate_proxy_type(CManagedComponentToolboxProxy* pNativeTarget)
        {
            m_p_native_target = pNativeTarget;
        }
        public void detach()
        {
            m_p_native_target = null;
        }
        public void OnGotFocus(System.Object arg0, System.EventArgs arg1)
        {
            var pNativeTarget = m_p_native_target;
            if (pNativeTarget == null) throw new System.ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
#if ELMEDEX
            // 017's module reads offset 8 in its own managed handler.
            Module1.CManagedComponentToolboxProxy_HandleGotFocus(pNativeTarget, arg0, arg1);
#else
            // Reads the 32-bit integer at byte offset 8 of the native object. This depends on the
            // native layout and breaks if fields before it move.
            var nf = *(System.Int32*)((System.IntPtr)pNativeTarget + 8);
            Module1.eet(nf);
#endif
        }
    }
}
#pragma warning restore
#pragma warning restore

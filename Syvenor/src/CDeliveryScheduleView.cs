/*
 * Lets events from the managed delivery-schedule control reach a native view object of 268 bytes.
 * The native view creates a delegate_proxy_type that holds its own address, and the proxy's
 * handlers are hooked to the control's events. Each handler passes that address and the event
 * arguments to a Module1 function. Once detach has cleared the address, every handler throws
 * instead of using it.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#pragma warning disable 0649
#pragma warning disable 0169

[StructLayout(LayoutKind.Sequential, Size = 268)]
[NativeCppClass]
internal unsafe struct CDeliveryScheduleView
{
    public class delegate_proxy_type
    {
        private CDeliveryScheduleView* m_p_native_target;
        public delegate_proxy_type(CDeliveryScheduleView* pNativeTarget)
        {
            m_p_native_target = pNativeTarget;
        }
        public void detach()
        {
            m_p_native_target = null;
        }
        public void OnScheduleUpdated(System.Object arg0, DeliveryScheduleCtrl.DeliveryScheduleCtrl.ScheduleUpdatedEventArgs arg1)
        {
            var pNativeTarget = m_p_native_target;
            if (pNativeTarget == null) throw new System.ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            Module1.CDeliveryScheduleView_OnScheduleUpdated(pNativeTarget, arg0, arg1);
        }
        /// <summary>
        /// arg1 is passed by ref all the way into native code, so an assignment made there replaces
        /// the event arguments seen by the code that raised the event.
        /// </summary>
        public void OnUpdateCargoAcceptancePolicy(System.Object arg0, ref DeliveryScheduleCtrl.DeliveryScheduleCtrl.UpdateCargoAcceptancePolicyEventArgs arg1)
        {
            var pNativeTarget = m_p_native_target;
            if (pNativeTarget == null) throw new System.ArgumentNullException("Delegate call failed: Native sink was not attached or has already detached from the managed proxy (m_p_native_target == NULL). Hint: see if native sink was destructed or not constructed properly");
            Module1.CDeliveryScheduleView_OnUpdateCargoAcceptancePolicy(pNativeTarget, arg0, ref arg1);
        }
    }
}
#pragma warning restore
#pragma warning restore

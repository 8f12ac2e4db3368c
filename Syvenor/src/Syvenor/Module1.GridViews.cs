using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using Microsoft.VisualC.MFC;

    internal partial class Module1
    {
        internal static unsafe CObject* CResourceGridView_CreateObject()
        {
            // When @new yields null, the constructor is skipped, constructed still becomes true so
            // nothing is unwound, and the method returns null.
            CResourceGridView* pMemory = (CResourceGridView*)@new(416u);
            bool constructed = false;
            CResourceGridView* pResult = null;
            try
            {
                if (pMemory != null)
                {
                    pResult = CResourceGridView_Construct(pMemory);
                }
                constructed = true;
            }
            finally
            {
                // constructed stays false only when CResourceGridView_Construct threw. The unwind
                // call then destroys and frees the raw block before the exception goes on.
                if (!constructed)
                {
                    ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&bzm), (void*)pMemory);
                }
            }
            return (CObject*)pResult;
        }

        /// <summary>
        /// Shares GetViewRuntimeClass with the conditional, equipment and flow grid views, so all
        /// four report the same runtime class pointer.
        /// </summary>
        internal static unsafe CRuntimeClass* CResourceGridView_GetThisClass()
        {
            return GetViewRuntimeClass();
        }

        /// <summary>
        /// pThis is not used; the map comes from CResourceGridView_GetThisMessageMap whatever the
        /// instance.
        /// </summary>
        internal static unsafe AFX_MSGMAP* CResourceGridView_GetMessageMap(CResourceGridView* pThis)
        {
            return CResourceGridView_GetThisMessageMap();
        }

        /// <summary>
        /// Constant control-type number 19, independent of pThis; the other grid views in this file
        /// return 17, 9 and 13.
        /// </summary>
        internal static unsafe uint CResourceGridView_GetCtrlType(CResourceGridView* pThis)
        {
            return 19u;
        }

        /// <summary>
        /// Lazily creates the managed proxy for the native view. On the first call the stored
        /// Target is null, so pNativeTarget is wrapped in a new delegate_proxy_type and stored;
        /// later calls return that same proxy even if a different pNativeTarget is passed.
        /// </summary>
        internal static unsafe CResourceGridView.delegate_proxy_type CResourceGridView_get_MarshalToManaged(msclr.delegate_map.@internal.ju* pThis, CResourceGridView* pNativeTarget)
        {
            // The handle word sits 4 bytes into the map and must already hold a live GCHandle from
            // CResourceGridView_proxy_map_t_init_m_pNativeProxy, because every accessor below
            // turns it straight back into a GCHandle.
            msclr.delegate_map.@internal.ju* pHandle = (msclr.delegate_map.@internal.ju*)((nint)pThis + 4);
            if (CResourceGridView_proxy_map_t_get_m_pNativeProxy((ResourceGridDelegateRoot*)pHandle) == null)
            {
                CResourceGridView_proxy_map_t_set_m_pNativeProxy((ResourceGridDelegateRoot*)pHandle, new CResourceGridView.delegate_proxy_type(pNativeTarget));
            }
            // Read again after the store, so the caller receives the object the handle now holds.
            return CResourceGridView_proxy_map_t_get_m_pNativeProxy((ResourceGridDelegateRoot*)pHandle);
        }

        /// <summary>
        /// Allocates a normal GCHandle with no target and keeps its 32-bit value in the first word
        /// of pHandle; the set and get accessors read this word, so this must run before them.
        /// </summary>
        [DebuggerStepThrough]
        [SecuritySafeCritical]
        internal static unsafe ResourceGridDelegateRoot* CResourceGridView_proxy_map_t_init_m_pNativeProxy(ResourceGridDelegateRoot* pHandle)
        {
            IntPtr handle = (IntPtr)GCHandle.Alloc(null);
            *(int*)pHandle = handle.ToInt32();
            return pHandle;
        }

        /// <summary>Release tracking reference used for CORE delegate map.</summary>
        [SecurityCritical]
        [DebuggerStepThrough]
        internal static unsafe void CResourceGridView_proxy_map_t_reset_m_pNativeProxy(ResourceGridDelegateRoot* pHandle)
        {
            // Rebuilds the handle from the stored word, frees it and writes 0. Any get or set
            // afterwards would convert 0 back into a GCHandle, so this must be the last call on
            // the field.
            GCHandle handle = (GCHandle)new IntPtr(*(int*)pHandle);
            handle.Free();
            *(int*)pHandle = 0;
        }

        /// <summary>Store a CSP in the delegate map so that it does not get garbage collected.</summary>
        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe ResourceGridDelegateRoot* CResourceGridView_proxy_map_t_set_m_pNativeProxy(ResourceGridDelegateRoot* pHandle, CResourceGridView.delegate_proxy_type target)
        {
            // Only the Target changes; the handle value in the word stays the same, so the proxy
            // stays reachable for as long as the handle lives.
            GCHandle handle = (GCHandle)new IntPtr(*(int*)pHandle);
            handle.Target = target;
            return pHandle;
        }

        [SecuritySafeCritical]
        internal static unsafe CResourceGridView.delegate_proxy_type CResourceGridView_proxy_map_t_get_m_pNativeProxy(ResourceGridDelegateRoot* pHandle)
        {
            // Returns null until a proxy has been stored; CResourceGridView_get_MarshalToManaged
            // uses that null to decide when to create one.
            GCHandle handle = (GCHandle)new IntPtr(*(int*)pHandle);
            return (CResourceGridView.delegate_proxy_type)handle.Target;
        }

        [SecuritySafeCritical]
        internal static unsafe CResourceGridView.delegate_proxy_type CResourceGridView_proxy_map_t_get_m_pNativeProxy_1(ResourceGridDelegateRoot* pHandle)
        {
            // Reads the same Target as CResourceGridView_proxy_map_t_get_m_pNativeProxy; the two
            // accessors differ only in name.
            GCHandle handle = (GCHandle)new IntPtr(*(int*)pHandle);
            return (CResourceGridView.delegate_proxy_type)handle.Target;
        }

        internal static unsafe uint ctt(CDescriptiveDataAttribute* pThis)
        {
            // Returns dzl's result for the same attribute pointer unchanged.
            return dzl(pThis);
        }

        internal static unsafe int ctu(CDescriptiveDataNode* pThis, char* lpszDescription, CDescriptiveDataAttribute* attrib)
        {
            // Passes the array that starts 8 bytes into the node, together with the description
            // and the attribute, to dul and returns its int result.
            return dul((CDescriptiveDataAttributeArray*)((nint)pThis + 8), lpszDescription, attrib);
        }

        internal static unsafe int cua(CTriggerInfo* pThis, uint tag)
        {
            // The tag array lives 12 bytes into the CTriggerInfo; eak's bool is turned into 1 or 0
            // for native callers.
            return eak((CTagArray*)((nint)pThis + 12), tag) ? 1 : 0;
        }

        internal static unsafe void cub(CTriggerInfo* pThis, uint tag)
        {
            // Works on the same tag array at offset 12 as cua, passing the tag on to eal.
            eal((CTagArray*)((nint)pThis + 12), tag);
        }

        /// <summary>
        /// Factory for CConditionalGridView; its runtime class and message map come from the
        /// accessors that follow.
        /// </summary>
        internal static unsafe CObject* CConditionalGridView_CreateObject()
        {
            // Same guarded construction as the resource grid view, with a 420 byte block. The
            // memory is freed if CConditionalGridView_Construct throws.
            CConditionalGridView* pMemory = (CConditionalGridView*)@new(420u);
            bool constructed = false;
            CConditionalGridView* pResult = null;
            try
            {
                if (pMemory != null)
                {
                    pResult = CConditionalGridView_Construct(pMemory);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&bzm), (void*)pMemory);
                }
            }
            return (CObject*)pResult;
        }

        internal static unsafe CRuntimeClass* CConditionalGridView_GetThisClass()
        {
            // Same GetViewRuntimeClass pointer as the other grid views.
            return GetViewRuntimeClass();
        }

        internal static unsafe AFX_MSGMAP* CConditionalGridView_GetMessageMap(CConditionalGridView* pThis)
        {
            // pThis is ignored; the map is per class, not per instance.
            return CConditionalGridView_GetThisMessageMap();
        }

        /// <summary>
        /// Runs CDistributionDisplay_Destruct first, then frees the memory only when bit 0 of flags
        /// is set. Example: flags 1 destroys and deletes the block; flags 0 destroys and leaves the
        /// block in place. The same pThis pointer is returned in both cases.
        /// </summary>
        internal static unsafe void* CDistributionDisplay_DeletingDestructor(CDistributionDisplay* pThis, uint flags)
        {
            CDistributionDisplay_Destruct(pThis);
            if ((flags & 1u) != 0u)
            {
                delete((void*)pThis);
            }
            return (void*)pThis;
        }

        internal static unsafe void CTriggerSetArray_RemoveAll(CTriggerSetArray* pThis)
        {
            // Empties the array through CObArray_RemoveAll, with the CTriggerSetArray pointer
            // passed as a CObArray.
            CObArray_RemoveAll((CObArray*)pThis);
        }

        internal static unsafe void cvf(jx* pThis)
        {
            // pThis is passed on as a CObArray to CObArray_RemoveAll.
            CObArray_RemoveAll((CObArray*)pThis);
        }

        internal static unsafe uint CConditionalGridView_GetCtrlType(CConditionalGridView* pThis)
        {
            // Constant 17 for this view, independent of pThis.
            return 17u;
        }

        /// <summary>
        /// Same lazy proxy creation as the resource grid view: the handle word is 4 bytes into the
        /// map, and the proxy is built once from pNativeTarget and reused after that.
        /// </summary>
        internal static unsafe CConditionalGridView.delegate_proxy_type CConditionalGridView_get_MarshalToManaged(msclr.delegate_map.@internal.jy* pThis, CConditionalGridView* pNativeTarget)
        {
            msclr.delegate_map.@internal.jy* pHandle = (msclr.delegate_map.@internal.jy*)((nint)pThis + 4);
            if (CConditionalGridView_proxy_map_t_get_m_pNativeProxy((CConditionalGridView_proxy_map_t_type*)pHandle) == null)
            {
                CConditionalGridView_proxy_map_t_set_m_pNativeProxy((CConditionalGridView_proxy_map_t_type*)pHandle, new CConditionalGridView.delegate_proxy_type(pNativeTarget));
            }
            return CConditionalGridView_proxy_map_t_get_m_pNativeProxy((CConditionalGridView_proxy_map_t_type*)pHandle);
        }

        /// <summary>
        /// Must run before the set and get accessors: it places a GCHandle with a null target in
        /// the first word.
        /// </summary>
        [SecuritySafeCritical]
        [DebuggerStepThrough]
        internal static unsafe CConditionalGridView_proxy_map_t_type* CConditionalGridView_proxy_map_t_init_m_pNativeProxy(CConditionalGridView_proxy_map_t_type* pHandle)
        {
            IntPtr handle = (IntPtr)GCHandle.Alloc(null);
            *(int*)pHandle = handle.ToInt32();
            return pHandle;
        }

        /// <summary>Release tracking reference used for CORE delegate map.</summary>
        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void CConditionalGridView_proxy_map_t_reset_m_pNativeProxy(CConditionalGridView_proxy_map_t_type* pHandle)
        {
            // Frees the handle and zeroes the word; no accessor may run on this field afterwards.
            GCHandle handle = (GCHandle)new IntPtr(*(int*)pHandle);
            handle.Free();
            *(int*)pHandle = 0;
        }

        /// <summary>Store a CSP in the delegate map so that it does not get garbage collected.</summary>
        [SecurityCritical]
        [DebuggerStepThrough]
        internal static unsafe CConditionalGridView_proxy_map_t_type* CConditionalGridView_proxy_map_t_set_m_pNativeProxy(CConditionalGridView_proxy_map_t_type* pHandle, CConditionalGridView.delegate_proxy_type target)
        {
            // Stores the proxy as the handle's Target, keeping it alive while the handle exists.
            GCHandle handle = (GCHandle)new IntPtr(*(int*)pHandle);
            handle.Target = target;
            return pHandle;
        }

        [SecuritySafeCritical]
        internal static unsafe CConditionalGridView.delegate_proxy_type CConditionalGridView_proxy_map_t_get_m_pNativeProxy(CConditionalGridView_proxy_map_t_type* pHandle)
        {
            // null until CConditionalGridView_get_MarshalToManaged stores a proxy.
            GCHandle handle = (GCHandle)new IntPtr(*(int*)pHandle);
            return (CConditionalGridView.delegate_proxy_type)handle.Target;
        }

        [SecuritySafeCritical]
        internal static unsafe CConditionalGridView.delegate_proxy_type CConditionalGridView_proxy_map_t_get_m_pNativeProxy_1(CConditionalGridView_proxy_map_t_type* pHandle)
        {
            // Identical read of the same Target.
            GCHandle handle = (GCHandle)new IntPtr(*(int*)pHandle);
            return (CConditionalGridView.delegate_proxy_type)handle.Target;
        }

        internal static unsafe void CWinFormsView_WeOnDraw(CWinFormsView* pThis, CDC* pDC)
        {
        }

        /// <summary>Get the hosted Windows Forms control.</summary>
        internal static unsafe Control CWinFormsControlSite_get_WinformsControl(CWinFormsControlSite* pThis)
        {
            // The site wrapper sits 240 bytes into the control site, and its first word holds the
            // GCHandle of the events helper.
            CWinFormsControlSite* pSite = (CWinFormsControlSite*)((nint)pThis + 240);
            // The helper is read through the _1 accessor; the null-conditional gives a null
            // control when the helper is missing.
            Control pResult = CWinFormsView_CControlSiteWrapper_get_m_eventHandler_1((ik*)pSite)?.m_pControl;
            // Both the helper and its m_pControl must be non-null, otherwise the failure goes to
            // AfxThrowInvalidArgException. The helper is read a second time here through the other
            // accessor, which returns the same Target.
            if (CWinFormsView_CControlSiteWrapper_get_m_eventHandler((ik*)pSite) == null || pResult == null)
            {
                AfxThrowInvalidArgException();
            }
            return pResult;
        }

        internal static unsafe void cwd(hs* pThis)
        {
            // Passes pThis on as a CWnd* to drt.
            drt((CWnd*)pThis);
        }

        /// <summary>
        /// Factory for CDeliveryScheduleView; its constructor is
        /// CDeliveryScheduleView_CDeliveryScheduleView rather than a _Construct routine.
        /// </summary>
        internal static unsafe CObject* CDeliveryScheduleView_CreateObject()
        {
            // Same guarded construction with a 268 byte block. The memory is freed if
            // CDeliveryScheduleView_CDeliveryScheduleView throws, and null allocation gives a null
            // result.
            CDeliveryScheduleView* pMemory = (CDeliveryScheduleView*)@new(268u);
            bool constructed = false;
            CDeliveryScheduleView* pResult = null;
            try
            {
                if (pMemory != null)
                {
                    pResult = CDeliveryScheduleView_CDeliveryScheduleView(pMemory);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&bzm), (void*)pMemory);
                }
            }
            return (CObject*)pResult;
        }

        internal static unsafe CRuntimeClass* CDeliveryScheduleView_GetThisClass()
        {
            // Unlike the grid views, the runtime class comes from ebc instead of
            // GetViewRuntimeClass.
            return ebc();
        }

        internal static unsafe void CDeliveryScheduleView_DoDataExchange(CDeliveryScheduleView* pThis, CDataExchange* pDX)
        {
        }

        /// <summary>
        /// Hooks the hosted Windows Forms grid into this native view. It runs the base initial
        /// update, finds the control through the site pointer at offset 236, stores it in the
        /// tracked grid field at offset 256, and then subscribes two control events to the view's
        /// proxy.
        /// </summary>
        internal static unsafe void CDeliveryScheduleView_OnInitialUpdate(CDeliveryScheduleView* pThis)
        {
            CWinFormsView_OnInitialUpdate((CWinFormsView*)pThis);
            // Read only after the base update has returned. A null site leaves pDSGrid null, and
            // the grid field is then set to null.
            CWinFormsControlSite* pContext = (CWinFormsControlSite*)*(int*)((nint)pThis + 236);
            Control pDSGrid = null;
            if (pContext != null)
            {
                pDSGrid = CWinFormsControlSite_get_WinformsControl(pContext);
            }
            CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* pGrid = (CDeliveryScheduleView_CAutoDeliveryScheduleCtrl*)((nint)pThis + 256);
            // The cast goes through object: a null control stores null, while a control of any
            // other type makes the cast throw InvalidCastException before anything is stored.
            CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_set_Control(pGrid, (DeliveryScheduleCtrl.DeliveryScheduleCtrl)(object)pDSGrid);
            // Handlers are attached only when a grid was found. Each call to
            // CDeliveryScheduleView_OnInitialUpdate adds another pair of subscriptions.
            if (null != (object)CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_get_Control(pGrid))
            {
                // The delegate map sits 260 bytes into the view. Both handlers below get the same
                // proxy from it, because CDeliveryScheduleView_get_MarshalToManaged creates the
                // proxy only once.
                msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type* pNativeTarget = (msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type*)((nint)pThis + 260);
                // The control is fetched again through the _1 accessor for each subscription, and
                // each handler is bound to a method of the proxy.
                CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_get_Control_1(pGrid).ScheduleUpdatedEvent += new DeliveryScheduleCtrl.DeliveryScheduleCtrl.ScheduleUpdatedEventHandler(CDeliveryScheduleView_get_MarshalToManaged(pNativeTarget, pThis).OnScheduleUpdated);
                CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_get_Control_1(pGrid).UpdateCargoAcceptancePolicyEvent += new DeliveryScheduleCtrl.DeliveryScheduleCtrl.UpdateCargoAcceptancePolicyEventHandler(CDeliveryScheduleView_get_MarshalToManaged(pNativeTarget, pThis).OnUpdateCargoAcceptancePolicy);
            }
        }

        internal static unsafe int CDeliveryScheduleView_PreTranslateMessage(CDeliveryScheduleView* pThis, tagMSG* pMsg)
        {
            // Forwards to CWinFormsView_PreTranslateMessage and returns its value unchanged; this
            // view adds no message filtering of its own.
            return CWinFormsView_PreTranslateMessage((CWinFormsView*)pThis, pMsg);
        }

        internal static unsafe void CDeliveryScheduleView_OnUpdate(CDeliveryScheduleView* pThis, CView* pSender, int lHint, CObject* pHint)
        {
        }

        /// <summary>Get the events helper given the view field's address</summary>
        [SecuritySafeCritical]
        internal static unsafe CWinFormsEventsHelper CWinFormsView_CControlSiteWrapper_get_m_eventHandler(ik* o)
        {
            // Reads the events helper stored as the Target of the GCHandle in the first word at o;
            // returns null when no helper is set.
            GCHandle t = (GCHandle)new IntPtr(*(int*)o);
            return (CWinFormsEventsHelper)t.Target;
        }

        [SecuritySafeCritical]
        internal static unsafe CWinFormsEventsHelper CWinFormsView_CControlSiteWrapper_get_m_eventHandler_1(ik* o)
        {
            // Same read as the accessor above.
            GCHandle t = (GCHandle)new IntPtr(*(int*)o);
            return (CWinFormsEventsHelper)t.Target;
        }

        [SecurityCritical]
        [DebuggerStepThrough]
        internal static unsafe void TypeRoot_Destruct(il* o)
        {
            // Frees the handle held in the first word and zeroes it; nothing may read the field
            // afterwards.
            GCHandle t = (GCHandle)new IntPtr(*(int*)o);
            t.Free();
            *(int*)o = 0;
        }

        [DebuggerStepThrough]
        [SecuritySafeCritical]
        internal static unsafe ht* ObjectRoot_Construct(ht* o)
        {
            // Same construct step as the proxy maps: a GCHandle with a null target, with its value
            // kept in the first word.
            IntPtr p = (IntPtr)GCHandle.Alloc(null);
            *(int*)o = p.ToInt32();
            return o;
        }

        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void ObjectRoot_Destruct(ht* o)
        {
            // Frees and zeroes the word in the same way as TypeRoot_Destruct.
            GCHandle t = (GCHandle)new IntPtr(*(int*)o);
            t.Free();
            *(int*)o = 0;
        }

        /// <summary>Create a tracked reference to DeliveryScheduleCtrl grid</summary>
        [DebuggerStepThrough]
        [SecuritySafeCritical]
        internal static unsafe CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_init(CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* o)
        {
            // CDeliveryScheduleView_OnInitialUpdate reads this field at offset 256 of the view and
            // assigns the control to it, so the empty handle created here must exist before that
            // call.
            IntPtr p = (IntPtr)GCHandle.Alloc(null);
            *(int*)o = p.ToInt32();
            return o;
        }

        /// <summary>Release the tracking referene to DeliveryScheduleCtrl grid</summary>
        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_reset(CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* o)
        {
            // Once the handle is freed, the grid control is no longer rooted by this field.
            GCHandle t = (GCHandle)new IntPtr(*(int*)o);
            t.Free();
            *(int*)o = 0;
        }

        /// <summary>Store the pointer to DeliveryScheduleCtrl grid in a GCroot member field.</summary>
        [SecurityCritical]
        [DebuggerStepThrough]
        internal static unsafe CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_set_Control(CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* o, DeliveryScheduleCtrl.DeliveryScheduleCtrl t)
        {
            // Assigns the grid as the handle's Target, which may be null; OnInitialUpdate relies
            // on a later get to see whether a control was found.
            GCHandle al = (GCHandle)new IntPtr(*(int*)o);
            al.Target = t;
            return o;
        }

        /// <summary>Get the DeliveryScheduleCtrl grid given the view's field address</summary>
        [SecuritySafeCritical]
        internal static unsafe DeliveryScheduleCtrl.DeliveryScheduleCtrl CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_get_Control(CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* o)
        {
            // null when no control has been stored yet or when a null one was stored.
            GCHandle t = (GCHandle)new IntPtr(*(int*)o);
            return (DeliveryScheduleCtrl.DeliveryScheduleCtrl)t.Target;
        }

        [SecuritySafeCritical]
        internal static unsafe DeliveryScheduleCtrl.DeliveryScheduleCtrl CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_get_Control_1(CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* o)
        {
            // Same Target read as the accessor above.
            GCHandle t = (GCHandle)new IntPtr(*(int*)o);
            return (DeliveryScheduleCtrl.DeliveryScheduleCtrl)t.Target;
        }

        /// <summary>
        /// Lazy proxy for the delivery schedule view, created once at offset 4 of the map and then
        /// reused for both event subscriptions in OnInitialUpdate.
        /// </summary>
        internal static unsafe CDeliveryScheduleView.delegate_proxy_type CDeliveryScheduleView_get_MarshalToManaged(msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type* o, CDeliveryScheduleView* pNativeTarget)
        {
            msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type* p = (msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type*)((nint)o + 4);
            if (CDeliveryScheduleView_proxy_map_t_get_m_pNativeProxy((CDeliveryScheduleView_proxy_map_t_type*)p) == null)
            {
                CDeliveryScheduleView_proxy_map_t_set_m_pNativeProxy((CDeliveryScheduleView_proxy_map_t_type*)p, new CDeliveryScheduleView.delegate_proxy_type(pNativeTarget));
            }
            return CDeliveryScheduleView_proxy_map_t_get_m_pNativeProxy((CDeliveryScheduleView_proxy_map_t_type*)p);
        }

        [SecuritySafeCritical]
        [DebuggerStepThrough]
        internal static unsafe CDeliveryScheduleView_proxy_map_t_type* CDeliveryScheduleView_proxy_map_t_init_m_pNativeProxy(CDeliveryScheduleView_proxy_map_t_type* o)
        {
            // The handle starts with a null target, so the first get in
            // CDeliveryScheduleView_get_MarshalToManaged returns null and triggers creation.
            IntPtr p = (IntPtr)GCHandle.Alloc(null);
            *(int*)o = p.ToInt32();
            return o;
        }

        /// <summary>Release tracking reference used for CORE delegate map.</summary>
        [SecurityCritical]
        [DebuggerStepThrough]
        internal static unsafe void CDeliveryScheduleView_proxy_map_t_reset_m_pNativeProxy(CDeliveryScheduleView_proxy_map_t_type* o)
        {
            // Frees the handle and zeroes the word; this ends the proxy's rooting.
            GCHandle t = (GCHandle)new IntPtr(*(int*)o);
            t.Free();
            *(int*)o = 0;
        }

        /// <summary>Store a CSP in the delegate map so that it does not get garbage collected.</summary>
        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe CDeliveryScheduleView_proxy_map_t_type* CDeliveryScheduleView_proxy_map_t_set_m_pNativeProxy(CDeliveryScheduleView_proxy_map_t_type* o, CDeliveryScheduleView.delegate_proxy_type t)
        {
            // Only the Target changes; the handle value stays in the word.
            GCHandle al = (GCHandle)new IntPtr(*(int*)o);
            al.Target = t;
            return o;
        }

        [SecuritySafeCritical]
        internal static unsafe CDeliveryScheduleView.delegate_proxy_type CDeliveryScheduleView_proxy_map_t_get_m_pNativeProxy(CDeliveryScheduleView_proxy_map_t_type* o)
        {
            // null until a proxy has been stored.
            GCHandle t = (GCHandle)new IntPtr(*(int*)o);
            return (CDeliveryScheduleView.delegate_proxy_type)t.Target;
        }

        [SecuritySafeCritical]
        internal static unsafe CDeliveryScheduleView.delegate_proxy_type CDeliveryScheduleView_proxy_map_t_get_m_pNativeProxy_1(CDeliveryScheduleView_proxy_map_t_type* o)
        {
            // Same Target read as the accessor above.
            GCHandle pTarget = (GCHandle)new IntPtr(*(int*)o);
            return (CDeliveryScheduleView.delegate_proxy_type)pTarget.Target;
        }

        /// <summary>
        /// Factory for CEquipmentGridView, using a block of the same size as the resource grid
        /// view's.
        /// </summary>
        internal static unsafe CObject* CEquipmentGridView_CreateObject()
        {
            // Same guarded construction with a 416 byte block. The memory is freed if
            // CEquipmentGridView_CEquipmentGridView throws.
            CEquipmentGridView* pMemory = (CEquipmentGridView*)@new(416u);
            bool constructed = false;
            CEquipmentGridView* pResult = null;
            try
            {
                if (pMemory != null)
                {
                    pResult = CEquipmentGridView_CEquipmentGridView(pMemory);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&bzm), (void*)pMemory);
                }
            }
            return (CObject*)pResult;
        }

        internal static unsafe CRuntimeClass* CEquipmentGridView_GetThisClass()
        {
            // Same GetViewRuntimeClass pointer as the other grid views.
            return GetViewRuntimeClass();
        }

        internal static unsafe AFX_MSGMAP* CEquipmentGridView_GetMessageMap(CEquipmentGridView* pThis)
        {
            // pThis is ignored; the map comes from the class-level accessor.
            return CEquipmentGridView_GetThisMessageMap();
        }

        internal static unsafe void CArrayOfHierListViewOptions_RemoveAll(kf* pThis)
        {
            // pThis is passed on as a CObArray to CObArray_RemoveAll.
            CObArray_RemoveAll((CObArray*)pThis);
        }

        internal static unsafe uint CEquipmentGridView_GetCtrlType(CEquipmentGridView* pThis)
        {
            // Constant 9, independent of pThis.
            return 9u;
        }

        /// <summary>
        /// Same lazy proxy pattern: the proxy is created at offset 4 of the map on the first call
        /// and returned unchanged on later calls.
        /// </summary>
        internal static unsafe CEquipmentGridView.delegate_proxy_type CEquipmentGridView_get_MarshalToManaged(msclr.delegate_map.@internal.CEquipmentGridView_delegate_map_t_type* pThis, CEquipmentGridView* pNativeTarget)
        {
            msclr.delegate_map.@internal.CEquipmentGridView_delegate_map_t_type* pHandle = (msclr.delegate_map.@internal.CEquipmentGridView_delegate_map_t_type*)((nint)pThis + 4);
            if (CEquipmentGridView_proxy_map_t_get_m_pNativeProxy((CEquipmentGridView_proxy_map_t_type*)pHandle) == null)
            {
                CEquipmentGridView_proxy_map_t_set_m_pNativeProxy((CEquipmentGridView_proxy_map_t_type*)pHandle, new CEquipmentGridView.delegate_proxy_type(pNativeTarget));
            }
            return CEquipmentGridView_proxy_map_t_get_m_pNativeProxy((CEquipmentGridView_proxy_map_t_type*)pHandle);
        }

        [DebuggerStepThrough]
        [SecuritySafeCritical]
        internal static unsafe CEquipmentGridView_proxy_map_t_type* CEquipmentGridView_proxy_map_t_init_m_pNativeProxy(CEquipmentGridView_proxy_map_t_type* pHandle)
        {
            // Construct step for the proxy handle; it must precede the set and get accessors.
            IntPtr handle = (IntPtr)GCHandle.Alloc(null);
            *(int*)pHandle = handle.ToInt32();
            return pHandle;
        }

        /// <summary>Release tracking reference used for CORE delegate map.</summary>
        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void CEquipmentGridView_proxy_map_t_reset_m_pNativeProxy(CEquipmentGridView_proxy_map_t_type* pHandle)
        {
            // Frees and zeroes the word; this must be the last call on the field.
            GCHandle handle = (GCHandle)new IntPtr(*(int*)pHandle);
            handle.Free();
            *(int*)pHandle = 0;
        }

        /// <summary>Store a CSP in the delegate map so that it does not get garbage collected.</summary>
        [SecurityCritical]
        [DebuggerStepThrough]
        internal static unsafe CEquipmentGridView_proxy_map_t_type* CEquipmentGridView_proxy_map_t_set_m_pNativeProxy(CEquipmentGridView_proxy_map_t_type* pHandle, CEquipmentGridView.delegate_proxy_type t)
        {
            // Stores the proxy as Target so it stays reachable while the handle lives.
            GCHandle handle = (GCHandle)new IntPtr(*(int*)pHandle);
            handle.Target = t;
            return pHandle;
        }

        [SecuritySafeCritical]
        internal static unsafe CEquipmentGridView.delegate_proxy_type CEquipmentGridView_proxy_map_t_get_m_pNativeProxy(CEquipmentGridView_proxy_map_t_type* o)
        {
            // Returns null until CEquipmentGridView_get_MarshalToManaged has stored a proxy.
            GCHandle t = (GCHandle)new IntPtr(*(int*)o);
            return (CEquipmentGridView.delegate_proxy_type)t.Target;
        }

        [SecuritySafeCritical]
        internal static unsafe CEquipmentGridView.delegate_proxy_type CEquipmentGridView_proxy_map_t_get_m_pNativeProxy_1(CEquipmentGridView_proxy_map_t_type* o)
        {
            // Same Target read as the accessor above.
            GCHandle t = (GCHandle)new IntPtr(*(int*)o);
            return (CEquipmentGridView.delegate_proxy_type)t.Target;
        }

        /// <summary>Serialize an array of CCondElement</summary>
        internal static unsafe void CAGCondElementTagMap_Serialize(CArchive* ar, CCondElement** pElements, int nCount)
        {
            // A non-zero count with a null array is rejected before any transfer; nCount 0 with a
            // null array is allowed and moves nothing.
            if (nCount != 0 && pElements == null)
            {
                AfxThrowInvalidArgException();
            }
            uint nCountTmp = (uint)nCount;
            CCondElement** ppElements = pElements;
            // Bit 0 of the archive's int at offset 24 selects the direction: when it is clear the
            // pointer values are written, and when it is set they are read back into the array.
            if ((*(int*)((nint)ar + 24) & 1) == 0)
            {
                while (nCountTmp > 0u)
                {
                    // Chunks are capped at 536870911 elements, so a chunk's byte count is at most
                    // 2147483644, which fits both the uint length and the int cast used to advance
                    // the pointer. Example: 10 elements move in a single 40-byte chunk.
                    uint nThisTime = nCountTmp >= 536870911u ? 536870911u : nCountTmp;
                    // Only the 4-byte pointer values are written, not the objects they point to.
                    CArchive_WriteHuge(ar, (void*)ppElements, nThisTime * 4u);
                    nCountTmp -= nThisTime;
                    // Advances by the bytes just written, so the next chunk starts at the first
                    // element not yet sent.
                    ppElements = (CCondElement**)((int)(nThisTime * 4u) + (nint)ppElements);
                }
            }
            else
            {
                while (nCountTmp > 0u)
                {
                    uint nThisTime = nCountTmp >= 536870911u ? 536870911u : nCountTmp;
                    uint nBytesThisTime = nThisTime * 4u;
                    // Each chunk must return exactly nBytesThisTime bytes. A short read calls
                    // AfxThrowArchiveException with 3 and 0 and stops the loop, leaving the
                    // remaining elements unread.
                    if (CArchive_ReadHuge(ar, (void*)ppElements, nBytesThisTime) != nBytesThisTime)
                    {
                        AfxThrowArchiveException(3, 0);
                        return;
                    }
                    nCountTmp -= nThisTime;
                    ppElements = (CCondElement**)((int)(nThisTime * 4u) + (nint)ppElements);
                }
            }
        }

        /// <summary>Serialize an array of CTagMaps.</summary>
        internal static unsafe void CAGTagMapTagMap_Serialize(CArchive* ar, CTagMap** pElements, int nCount)
        {
            // Same checks and chunked transfer as CAGCondElementTagMap_Serialize, here for an
            // array of CTagMap pointers.
            if (nCount != 0 && pElements == null)
            {
                AfxThrowInvalidArgException();
            }
            uint nCountTmp = (uint)nCount;
            CTagMap** ppElements = pElements;
            // The same bit 0 at offset 24 of the archive decides between writing and reading.
            if ((*(int*)((nint)ar + 24) & 1) == 0)
            {
                while (nCountTmp > 0u)
                {
                    // Same 536870911-element cap, so nThisTime * 4 never exceeds 2147483644 bytes.
                    uint nThisTime = nCountTmp >= 536870911u ? 536870911u : nCountTmp;
                    CArchive_WriteHuge(ar, (void*)ppElements, nThisTime * 4u);
                    nCountTmp -= nThisTime;
                    ppElements = (CTagMap**)((int)(nThisTime * 4u) + (nint)ppElements);
                }
            }
            else
            {
                while (nCountTmp > 0u)
                {
                    uint nThisTime = nCountTmp >= 536870911u ? 536870911u : nCountTmp;
                    uint nBytesThisTime = nThisTime * 4u;
                    // A read that returns fewer bytes than requested ends the transfer through
                    // AfxThrowArchiveException.
                    if (CArchive_ReadHuge(ar, (void*)ppElements, nBytesThisTime) != nBytesThisTime)
                    {
                        AfxThrowArchiveException(3, 0);
                        return;
                    }
                    nCountTmp -= nThisTime;
                    ppElements = (CTagMap**)((int)(nThisTime * 4u) + (nint)ppElements);
                }
            }
        }

        /// <summary>Serialize an array of CPlannedRenewalItem</summary>
        internal static unsafe void CAGPlannedRenewalItemTagMap_Serialize(CArchive* ar, CPlannedRenewalItem** pElements, int nCount)
        {
            // Same checks and chunked transfer again, for an array of CPlannedRenewalItem
            // pointers.
            if (nCount != 0 && pElements == null)
            {
                AfxThrowInvalidArgException();
            }
            uint nCountTmp = (uint)nCount;
            CPlannedRenewalItem** ppElements = pElements;
            if ((*(int*)((nint)ar + 24) & 1) == 0)
            {
                while (nCountTmp > 0u)
                {
                    // Example: 536870912 elements take two chunks, one of 536870911 elements and
                    // one of a single element.
                    uint nThisTime = nCountTmp >= 536870911u ? 536870911u : nCountTmp;
                    CArchive_WriteHuge(ar, (void*)ppElements, nThisTime * 4u);
                    nCountTmp -= nThisTime;
                    ppElements = (CPlannedRenewalItem**)((int)(nThisTime * 4u) + (nint)ppElements);
                }
            }
            else
            {
                while (nCountTmp > 0u)
                {
                    uint nThisTime = nCountTmp >= 536870911u ? 536870911u : nCountTmp;
                    uint nBytesThisTime = nThisTime * 4u;
                    // The chunk must be read in full, or the archive exception is raised and the
                    // loop stops.
                    if (CArchive_ReadHuge(ar, (void*)ppElements, nBytesThisTime) != nBytesThisTime)
                    {
                        AfxThrowArchiveException(3, 0);
                        return;
                    }
                    nCountTmp -= nThisTime;
                    ppElements = (CPlannedRenewalItem**)((int)(nThisTime * 4u) + (nint)ppElements);
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool COleDateTime_operator_eq(ATL.COleDateTime* pThis, ATL.COleDateTime* date)
        {
            // The status int at offset 8 is compared first; values with different statuses are
            // never equal, whatever doubles they hold.
            int nStatus = *(int*)((nint)pThis + 8);
            if (nStatus != *(int*)((nint)date + 8))
            {
                return false;
            }
            if (0 == nStatus)
            {
                double dateTime1 = *(double*)pThis;
                double dateTime2 = *(double*)date;
                // With status 0, the doubles at offset 0 must lie strictly within
                // 5.787037037037037e-06 of each other. Example: 1.0 and 1.000005 compare equal,
                // while 1.0 and 1.00001 do not.
                return dateTime1 + 5.787037037037037e-06 > dateTime2 && dateTime1 - 5.787037037037037e-06 < dateTime2;
            }
            // For any other shared status, the values are equal only when both have status 2; two
            // values that share status 1 compare unequal.
            return 2 == nStatus;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool CTransientTime_operator_ne(CTransientTime* pThis, CTransientTime* t)
        {
            // The result is simply the negation of CTransientTime_operator_eq for the same pair.
            return !CTransientTime_operator_eq(pThis, t);
        }

        /// <summary>Create CFlowGridView object.</summary>
        internal static unsafe CObject* CFlowGridView_CreateObject()
        {
            // Same guarded construction with a 512 byte block. The memory is freed if
            // CFlowGridView_Construct throws.
            CFlowGridView* pMemory = (CFlowGridView*)@new(512u);
            bool constructed = false;
            CFlowGridView* pResult = null;
            try
            {
                if (pMemory != null)
                {
                    pResult = CFlowGridView_Construct(pMemory);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&bzm), (void*)pMemory);
                }
            }
            return (CObject*)pResult;
        }

        internal static unsafe CRuntimeClass* CFlowGridView_GetThisClass()
        {
            return GetViewRuntimeClass();
        }

        internal static unsafe AFX_MSGMAP* CFlowGridView_GetMessageMap(CFlowGridView* pThis)
        {
            return CFlowGridView_GetThisMessageMap();
        }

        internal static unsafe int CFlowGridView_OnManageModels(CFlowGridView* pThis, uint wParam, int lParam)
        {
            // The message parameters are ignored; CFlowGridView_OnManageSolver is always called
            // with -1, and the handler reports 0.
            CFlowGridView_OnManageSolver(pThis, -1);
            return 0;
        }

        internal static unsafe void ShowNetworkInfo(CFlowGridView* pThis)
        {
            // Shows the network info with the flag argument fixed at false.
            CFlowGridView_DisplayNetworkInfo(pThis, false);
        }

        internal static unsafe uint CFlowGridView_GetCtrlType(CFlowGridView* pThis)
        {
            // Constant 13, independent of pThis.
            return 13u;
        }

        /// <summary>
        /// Same lazy proxy logic under other names: _op_implicit reads the Target, _Assign stores a
        /// new proxy for pNativeTarget while that Target is null, and the stored proxy is returned.
        /// </summary>
        internal static unsafe CFlowGridView.delegate_proxy_type OnSelectedTableChangedEventHandler(msclr.delegate_map.@internal.OnSelectedTableChangedEventHandler_delegate_type* pThis, CFlowGridView* pNativeTarget)
        {
            msclr.delegate_map.@internal.OnSelectedTableChangedEventHandler_delegate_type* pHandle = (msclr.delegate_map.@internal.OnSelectedTableChangedEventHandler_delegate_type*)((nint)pThis + 4);
            if (OnSelectedTableChangedEventHandler_op_implicit((SelectedTableChangedProxyRoot*)pHandle) == null)
            {
                OnSelectedTableChangedEventHandler_Assign((SelectedTableChangedProxyRoot*)pHandle, new CFlowGridView.delegate_proxy_type(pNativeTarget));
            }
            return OnSelectedTableChangedEventHandler_op_implicit((SelectedTableChangedProxyRoot*)pHandle);
        }

        [SecuritySafeCritical]
        [DebuggerStepThrough]
        internal static unsafe SelectedTableChangedProxyRoot* OnSelectedTableChangedEventHandler_Constructor(SelectedTableChangedProxyRoot* pHandle)
        {
            // Construct step; it must precede _Assign and _op_implicit.
            IntPtr handle = (IntPtr)GCHandle.Alloc(null);
            *(int*)pHandle = handle.ToInt32();
            return pHandle;
        }

        /// <summary>Release tracking reference used for CORE delegate map.</summary>
        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe void OnSelectedTableChangedEventHandler_Destructor(SelectedTableChangedProxyRoot* pHandle)
        {
            // Frees the handle and zeroes the word; this must be the last call on the field.
            GCHandle handle = (GCHandle)new IntPtr(*(int*)pHandle);
            handle.Free();
            *(int*)pHandle = 0;
        }

        /// <summary>Store a CSP in the delegate map so that it does not get garbage collected.</summary>
        [DebuggerStepThrough]
        [SecurityCritical]
        internal static unsafe SelectedTableChangedProxyRoot* OnSelectedTableChangedEventHandler_Assign(SelectedTableChangedProxyRoot* pHandle, CFlowGridView.delegate_proxy_type t)
        {
            // Stores the proxy as Target so the handle keeps it alive.
            GCHandle handle = (GCHandle)new IntPtr(*(int*)pHandle);
            handle.Target = t;
            return pHandle;
        }

        [SecuritySafeCritical]
        internal static unsafe CFlowGridView.delegate_proxy_type OnSelectedTableChangedEventHandler_op_implicit(SelectedTableChangedProxyRoot* pHandle)
        {
            // Returns null until _Assign has stored a proxy.
            GCHandle t = (GCHandle)new IntPtr(*(int*)pHandle);
            return (CFlowGridView.delegate_proxy_type)t.Target;
        }

        [SecuritySafeCritical]
        internal static unsafe CFlowGridView.delegate_proxy_type op_MemberSelection(SelectedTableChangedProxyRoot* pHandle)
        {
            // Reads the same Target as OnSelectedTableChangedEventHandler_op_implicit.
            GCHandle t = (GCHandle)new IntPtr(*(int*)pHandle);
            return (CFlowGridView.delegate_proxy_type)t.Target;
        }

        internal static unsafe void CStringKeyMap_FreeAssoc(cp* pThis, cp.CAssoc* pAssoc)
        {
            // Returns an association to the map's free list. The key string is destroyed, the
            // node's link at offset 8 takes the current head from offset 16, the node becomes the
            // new head, and the count at offset 12 drops by one; for example, a count of 1 becomes
            // 0 and triggers the full reset.
            CString_Destruct((ATL.aw*)pAssoc);
            *(int*)((nint)pAssoc + 8) = *(int*)((nint)pThis + 16);
            *(int*)((nint)pThis + 16) = (int)pAssoc;
            *(int*)((nint)pThis + 12) = *(int*)((nint)pThis + 12) - 1;
            // When the last entry is released, CStringKeyMap_RemoveAll is called on the whole map.
            if (*(int*)((nint)pThis + 12) == 0)
            {
                CStringKeyMap_RemoveAll(pThis);
            }
        }

        /// <summary>Finds the tree and physical views for the new view type.</summary>
        internal static unsafe int CModelViewManager_GetResultsViewer(CModelViewManager* pThis, CView** pTree, CView** pView, int nViewType)
        {
            *(int*)pTree = *(int*)((nint)pThis + 20);
            // The tree always comes from offset 20, and the view slot depends on nViewType.
            // Example: 8 and 9 share offset 44, 1 uses offset 48 only for a master project, and 1
            // in any other project, 2, 3, 5 or any unlisted type falls back to offset 24.
            if (0 == nViewType)
            {
                *(int*)pView = *(int*)((nint)pThis + 8);
            }
            else if (4 == nViewType)
            {
                *(int*)pView = *(int*)((nint)pThis + 12);
            }
            else if (6 == nViewType)
            {
                *(int*)pView = *(int*)((nint)pThis + 36);
            }
            else if (7 == nViewType)
            {
                *(int*)pView = *(int*)((nint)pThis + 40);
            }
            else if (8 == nViewType || 9 == nViewType)
            {
                *(int*)pView = *(int*)((nint)pThis + 44);
            }
            else if (10 == nViewType)
            {
                *(int*)pView = *(int*)((nint)pThis + 56);
            }
            else if (11 == nViewType)
            {
                *(int*)pView = *(int*)((nint)pThis + 60);
            }
            else if (1 == nViewType && CProjTaroApp_IsMasterProject(GetTheApp()) != 0)
            {
                *(int*)pView = *(int*)((nint)pThis + 48);
            }
            else
            {
                *(int*)pView = *(int*)((nint)pThis + 24);
            }
            // Returns 1 only when both the tree and the chosen view are non-zero; the out pointers
            // are written even when 0 is returned.
            return (*(int*)pTree != 0 && *(int*)pView != 0) ? 1 : 0;
        }

        internal static unsafe int CModelViewManager_GetNetworkOverview(CModelViewManager* pThis, CView** pTree, CView** pView, int nViewType)
        {
            *(int*)pTree = *(int*)((nint)pThis + 16);
            // Here the tree comes from offset 16, not 20. Type 12 takes offset 64, and type 5
            // takes offset 32 only if that slot is set; every other case uses offset 8, the same
            // slot GetResultsViewer gives type 0. Example: type 5 with slot 32 empty yields the
            // offset-8 view.
            if (12 == nViewType)
            {
                *(int*)pView = *(int*)((nint)pThis + 64);
            }
            else if (5 == nViewType && 0 != *(int*)((nint)pThis + 32))
            {
                *(int*)pView = *(int*)((nint)pThis + 32);
            }
            else
            {
                *(int*)pView = *(int*)((nint)pThis + 8);
            }
            // Same result rule: 1 only when both out values are non-zero.
            return (*(int*)pTree != 0 && *(int*)pView != 0) ? 1 : 0;
        }

        internal static unsafe int CModelViewManager_GetResourceTreeView(CModelViewManager* pThis, CView** pTree, CView** pView)
        {
            *(int*)pTree = *(int*)((nint)pThis + 20);
            // The view comes from offset 28, with the same tree at offset 20 that GetResultsViewer
            // uses.
            int nSelectionView = *(int*)((nint)pThis + 28);
            *(int*)pView = nSelectionView;
            return (*(int*)pTree != 0 && nSelectionView != 0) ? 1 : 0;
        }

        internal static unsafe void CModelViewManager_Update_Global(CModelViewManager* pThis)
        {
            // Offset 36 is the slot GetResultsViewer returns for view type 6; nothing is refreshed
            // while it is empty.
            uint pGridView = (uint)(*(int*)((nint)pThis + 36));
            if (0u != pGridView)
            {
                RefreshView(pGridView);
            }
        }

        internal static unsafe void CModelViewManager_SelectInFMTreeView(CModelViewManager* pThis, CHierObject* pRoot, uint tagSelectFM)
        {
            // Offset 40 is the slot GetResultsViewer returns for type 7; both it and pRoot must be
            // non-null before the selection is passed on.
            uint pGridView = (uint)(*(int*)((nint)pThis + 40));
            if (0u != pGridView && pRoot != null)
            {
                FMTreeView_OnSelectedObject(pGridView, pRoot, tagSelectFM);
            }
        }

        internal static unsafe void CModelViewManager_OnActivateFMView(CModelViewManager* pThis, int bActivate)
        {
            // Same offset-40 slot as CModelViewManager_SelectInFMTreeView; only its presence is
            // checked.
            uint pGridView = (uint)(*(int*)((nint)pThis + 40));
            if (0u != pGridView)
            {
                FMTreeView_OnActivateFrame(pGridView, bActivate);
            }
        }

        internal static unsafe void CModelViewManager_SelectInSATreeView(CModelViewManager* pThis, CModelViewManager.ModelViewType viewType, CHierObject* pRoot, uint tagSelectSA)
        {
            CScheduledGridView.ViewType viewType2 = (CScheduledGridView.ViewType)0;
            // Model view type 9 maps to scheduled-grid view type 1, and every other type,
            // including 8, maps to 0.
            if ((CModelViewManager.ModelViewType)9 == viewType)
            {
                viewType2 = (CScheduledGridView.ViewType)1;
            }
            // Offset 44 is the slot GetResultsViewer returns for types 8 and 9; the selection is
            // passed on only when both it and pRoot are set.
            uint schGridView = (uint)(*(int*)((nint)pThis + 44));
            if (0u != schGridView && pRoot != null)
            {
                CScheduledGridView_OnSelectedObject(schGridView, viewType2, pRoot, tagSelectSA);
            }
        }
    }

internal partial class Module1
{
    /// <summary>
    /// Reads the managed proxy that a native proxy-map slot refers to. The slot's first four bytes
    /// hold a GCHandle value stored as an int. Casting it back to GCHandle and reading Target
    /// recovers the object, so the slot must first have been set up by an init routine that called
    /// GCHandle.Alloc. A slot zeroed by a reset routine cannot be turned back into a handle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CConditionalGridView.delegate_proxy_type CConditionalGridView_proxy_map_t_get_m_pNativeProxy(CConditionalGridView_proxy_map_t_type* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        return (CConditionalGridView.delegate_proxy_type)(handle.Target);
    }

    /// <summary>
    /// Same read as the getter above: it rebuilds the GCHandle from the int in the slot's first
    /// field and casts its Target to the proxy type, which is null when no proxy has been stored
    /// yet.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CConditionalGridView.delegate_proxy_type CConditionalGridView_proxy_map_t_get_m_pNativeProxy_1(CConditionalGridView_proxy_map_t_type* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        return (CConditionalGridView.delegate_proxy_type)(handle.Target);
    }

    /// <summary>
    /// Appends by inserting at index equal to the current count. The count lives at offset 8 and
    /// the element buffer pointer at offset 4, as CObArray_GetAt shows. Example: with 3 elements,
    /// nIndex is 3, InsertAt places the new element in slot 3, and 3 is returned, which is the new
    /// element's index.
    /// </summary>
    internal static unsafe int CObArray_Add(CObArray* __this, CObject* newElement)
    {
        int nIndex;
        nIndex = *(int*)((int)__this + 8);
        CObArray_InsertAt(__this, nIndex, newElement);
        return nIndex;
    }

    /// <summary>
    /// Registers the DLL object's reset routine through _atexit_m, so cleanup runs at exit rather
    /// than at the point of registration.
    /// </summary>
    internal static unsafe void atexit_helper_CConditionalGridCtrlDLL()
    {
        _atexit_m((delegate*<void>)(&CConditionalGridCtrlDLL_CConditionalGridCtrlDLL_reset));
    }

    /// <summary>
    /// The native-initialized flag is set only after InitializeNative returns. If initialization
    /// throws, the flag stays false.
    /// </summary>
    internal static unsafe void initialize_native_CConditionalGridCtrlDLL()
    {
        InitializeNative();
        s_isNativeInitialized = true;
    }

    /// <summary>
    /// Loads the document pointer stored at offset 116 of the view. The stored value is returned,
    /// not the address of the field.
    /// </summary>
    internal static unsafe CDocument* CView_GetDocument(CView* __this)
    {
        return (CDocument*)((int)(*(int*)((int)__this + 116)));
    }

    /// <summary>
    /// Vtables are set up before the default domain is initialized, and the flag is raised last. A
    /// failure in either step therefore leaves s_isDefaultDomainInitialized false.
    /// </summary>
    internal static unsafe void initialize_managed_DeliveryScheduleCtrlDLL()
    {
        InitializeVtables();
        InitializeDefaultAppDomain();
        s_isDefaultDomainInitialized = true;
    }

    /// <summary>
    /// Despite the name, this works on a CCargoAcceptancePolicyCollection whose CObArray is
    /// embedded at offset 196. Its count therefore sits at 196 + 8. Inserting at that count appends
    /// the entry at the end. Unlike the Add helpers, the new index is not returned.
    /// </summary>
    internal static unsafe void CUpdateAuditInfoEventArgs_set_CargoAcceptancePolicyList(CCargoAcceptancePolicyCollection* __this, CCargoAcceptancePolicy* pEntry)
    {
        // The count is read before InsertAt runs, so the insertion index is the old size. Example:
        // with 4 policies the entry lands in slot 4.
        CObArray_InsertAt((CObArray*)((int)__this + 196), *(int*)((int)__this + 196 + 8), (CObject*)pEntry);
    }

    /// <summary>
    /// Returns the root pointer stored in the document at offset 2936, which is null if none was
    /// stored.
    /// </summary>
    internal static unsafe CRefineryTransportRoot* CRefineryProjDoc_GetRoot(CRefineryProjDoc* __this)
    {
        return (CRefineryTransportRoot*)((int)(*(int*)((int)__this + 2936)));
    }

    /// <summary>
    /// The body is empty, so this draw hook returns without touching the device context.
    /// </summary>
    internal static unsafe void CWinFormsView_WeOnDraw(Microsoft.VisualC.MFC.CWinFormsView* __this, CDC* A_0)
    {
    }

    /// <summary>
    /// Fetches the hosted WinForms control through the wrapper embedded at offset 240 of the site.
    /// Its first field is a GCHandle to a CWinFormsEventsHelper, read here twice. The ?. lets a
    /// missing helper yield a null Control instead of a NullReferenceException. Both a missing
    /// helper and a missing m_pControl reach AfxThrowInvalidArgException.
    /// </summary>
    internal static unsafe System.Windows.Forms.Control CWinFormsControlSite_get_WinformsControl(Microsoft.VisualC.MFC.CWinFormsControlSite* __this)
    {
        System.Windows.Forms.Control Control;
        Microsoft.VisualC.MFC.CWinFormsControlSite* pControlSite;
        pControlSite = (Microsoft.VisualC.MFC.CWinFormsControlSite*)((int)__this + 240);
        Control = CWinFormsView_CControlSiteWrapper_get_m_eventHandler_1((CWinFormsView_CControlSiteWrapper*)pControlSite)?.m_pControl;
        // Both conditions are checked so that a null helper and a helper with no control take the
        // same path to the invalid-argument exception.
        if (CWinFormsView_CControlSiteWrapper_get_m_eventHandler((CWinFormsView_CControlSiteWrapper*)pControlSite) == null || Control == null)
        {
            AfxThrowInvalidArgException();
        }
        return Control;
    }

    /// <summary>
    /// Hooks ambient properties on the window part of the wrapper during initial update. The
    /// wrapper pointer is used directly as a CWnd.
    /// </summary>
    internal static unsafe void CWinFormsView_WrapperOfControlSite_OnInitialUpdate(Microsoft.VisualC.MFC.CWinFormsView_WrapperOfControlSite* __this)
    {
        CWnd_HookAmbientProperties((CWnd*)__this);
    }

    /// <summary>
    /// The site pointer sits at offset 236 of the view. A view with no site yields null without
    /// throwing. When a site exists, CWinFormsControlSite_get_WinformsControl is used, and it can
    /// throw if the site's helper or control is missing.
    /// </summary>
    internal static unsafe System.Windows.Forms.Control CWinFormsView_get_WinformsControl(Microsoft.VisualC.MFC.CWinFormsView* __this)
    {
        Microsoft.VisualC.MFC.CWinFormsControlSite* pSite;
        System.Windows.Forms.Control Control;
        pSite = (Microsoft.VisualC.MFC.CWinFormsControlSite*)(*(int*)((int)__this + 236));
        Control = null;
        if (pSite != null)
        {
            Control = CWinFormsControlSite_get_WinformsControl(pSite);
        }
        return Control;
    }

    /// <summary>
    /// Factory for the view's runtime class. It allocates 268 bytes and runs the constructor in
    /// place. If the constructor throws, the finally block sees the flag still false and releases
    /// the raw memory with CObject_DeletingDestructor. If the allocation returned null, no
    /// constructor runs and null is returned.
    /// </summary>
    internal static unsafe CObject* CDeliveryScheduleView_CreateObject()
    {
        CDeliveryScheduleView* pObject;
        pObject = (CDeliveryScheduleView*)(operator_new_void(268u));
        bool _tryflag_temp_var = false;
        CDeliveryScheduleView* pCreated;
        try
        {
            if (pObject != null)
            {
                pCreated = (CDeliveryScheduleView*)(CDeliveryScheduleView_CDeliveryScheduleView(pObject));
            }
            else
            {
                pCreated = null;
            }
            // The flag becomes true only after construction finishes. This is what tells the
            // finally block whether to unwind the allocation.
            _tryflag_temp_var = true;
        }
        finally
        {
            if (!_tryflag_temp_var)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&CObject_DeletingDestructor), (void*)pObject);
            }
        }
        return (CObject*)pCreated;
    }

    /// <summary>
    /// Returns the static runtime-class record, the same for every instance.
    /// </summary>
    internal static unsafe CRuntimeClass* CDeliveryScheduleView_GetThisClass()
    {
        return GET_RUNTIME_CLASS_CDeliveryScheduleView();
    }

    /// <summary>
    /// The body is empty, so no controls are exchanged with pDX in either direction.
    /// </summary>
    internal static unsafe void CDeliveryScheduleView_DoDataExchange(CDeliveryScheduleView* __this, CDataExchange* pDX)
    {
    }

    /// <summary>
    /// Returns the window handle from CWnd_get_m_hWnd, converted to an unsigned 32-bit value.
    /// </summary>
    internal static unsafe uint CDeliveryScheduleView_GetSafeHwnd(CDeliveryScheduleView* __this)
    {
        return (uint)(CWnd_get_m_hWnd((CWnd*)__this));
    }

    /// <summary>
    /// Runs the base CWinFormsView update first, so the control site exists before it is read. It
    /// then takes the hosted control from the site at offset 236 and stores it in the auto-handle
    /// at offset 256. If the control is present, it subscribes two events to the view's managed
    /// proxy.
    /// </summary>
    internal static unsafe void CDeliveryScheduleView_OnInitialUpdate(CDeliveryScheduleView* __this)
    {
        CWinFormsView_OnInitialUpdate((Microsoft.VisualC.MFC.CWinFormsView*)__this);
        System.Windows.Forms.Control Ctl;
        Microsoft.VisualC.MFC.CWinFormsControlSite* _local1;
        CDeliveryScheduleView* _local0;
        CDeliveryScheduleView* _local2;
        Ctl = null;
        if ((_local1 = (Microsoft.VisualC.MFC.CWinFormsControlSite*)(*(int*)((int)__this + 236))) != null)
        {
            Ctl = CWinFormsControlSite_get_WinformsControl(_local1);
        }
        _local0 = (CDeliveryScheduleView*)((int)__this + 256);
        // The cast through object is a checked cast. A null control passes as null, but a hosted
        // control of another type throws InvalidCastException here.
        CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_set_Control((CDeliveryScheduleView_CAutoDeliveryScheduleCtrl*)_local0, (DeliveryScheduleCtrl.DeliveryScheduleCtrl)(object)Ctl);
        // Event wiring is skipped when no control was hosted, which leaves the handle's Target
        // null.
        if (null != (object)CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_get_Control((CDeliveryScheduleView_CAutoDeliveryScheduleCtrl*)_local0))
        {
            // The delegate map lives at offset 260. get_MarshalToManaged creates the proxy on
            // first use and returns the same proxy afterwards, so both handlers below bind to one
            // proxy object.
            _local2 = (CDeliveryScheduleView*)((int)__this + 260);
            CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_get_Control_1((CDeliveryScheduleView_CAutoDeliveryScheduleCtrl*)_local0).ScheduleUpdatedEvent += new DeliveryScheduleCtrl.DeliveryScheduleCtrl.ScheduleUpdatedEventHandler(CDeliveryScheduleView_get_MarshalToManaged((msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type*)_local2, __this).OnScheduleUpdated);
            CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_get_Control_1((CDeliveryScheduleView_CAutoDeliveryScheduleCtrl*)_local0).UpdateCargoAcceptancePolicyEvent += new DeliveryScheduleCtrl.DeliveryScheduleCtrl.UpdateCargoAcceptancePolicyEventHandler(CDeliveryScheduleView_get_MarshalToManaged((msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type*)_local2, __this).OnUpdateCargoAcceptancePolicy);
        }
    }

    /// <summary>
    /// Forwards message pre-translation to the CWinFormsView base and returns its result unchanged.
    /// </summary>
    internal static unsafe int CDeliveryScheduleView_PreTranslateMessage(CDeliveryScheduleView* __this, tagMSG* pMsg)
    {
        return (CWinFormsView_PreTranslateMessage((Microsoft.VisualC.MFC.CWinFormsView*)__this, pMsg));
    }

    /// <summary>
    /// The body is empty, so document update notifications do not refresh this view.
    /// </summary>
    internal static unsafe void CDeliveryScheduleView_OnUpdate(CDeliveryScheduleView* __this, CView* pSender, int lHint, CObject* pHint)
    {
    }

    /// <summary>
    /// Appends to the underlying CObArray by inserting at the current count (offset 8) and returns
    /// that index. Example: an empty array returns 0 and then holds one element.
    /// </summary>
    internal static unsafe int CCargoAcceptancePolicyArray_Add(CCargoAcceptancePolicyArray* __this, CCargoAcceptancePolicy* newElement)
    {
        int nIndex;
        nIndex = *(int*)((int)__this + 8);
        CObArray_InsertAt((CObArray*)__this, nIndex, (CObject*)newElement);
        return nIndex;
    }

    /// <summary>
    /// Recovers the CWinFormsEventsHelper from the GCHandle value stored as an int in the wrapper's
    /// first field. The result is null if the handle's target was never set.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Microsoft.VisualC.MFC.CWinFormsEventsHelper CWinFormsView_CControlSiteWrapper_get_m_eventHandler(CWinFormsView_CControlSiteWrapper* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        return (Microsoft.VisualC.MFC.CWinFormsEventsHelper)(handle.Target);
    }

    /// <summary>
    /// Same read as the getter above. The site's control getter calls both versions on the same
    /// wrapper.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe Microsoft.VisualC.MFC.CWinFormsEventsHelper CWinFormsView_CControlSiteWrapper_get_m_eventHandler_1(CWinFormsView_CControlSiteWrapper* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        return (Microsoft.VisualC.MFC.CWinFormsEventsHelper)(handle.Target);
    }

    /// <summary>
    /// Allocates a normal GCHandle for the Type and stores its value in the first field. This keeps
    /// the Type reachable until CWinFormsView_TypeHandle_reset frees the handle. Calling init twice
    /// without a reset overwrites the stored value, and the first handle is then never freed.
    /// </summary>
    internal static unsafe CWinFormsView_TypeHandle* CWinFormsView_TypeHandle_init(CWinFormsView_TypeHandle* __this, System.Type t)
    {
        System.IntPtr _gchandle_temp_var = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(t);
        *((int*)__this) = (int)_gchandle_temp_var.ToPointer();
        return __this;
    }

    /// <summary>
    /// Frees the handle whose value is stored in the first field, then zeroes the field. The zero
    /// marks the slot as released, so it must be re-initialized before any further get or set.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void CWinFormsView_TypeHandle_reset(CWinFormsView_TypeHandle* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        handle.Free();
        *((int*)__this) = 0;
    }

    /// <summary>
    /// Allocates a GCHandle with a null target and stores its value. A later set can then assign
    /// the control by changing Target, without allocating again.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe CWinFormsView_ControlHandle* CWinFormsView_ControlHandle_init(CWinFormsView_ControlHandle* __this)
    {
        System.IntPtr _gchandle_temp_var = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *((int*)__this) = (int)_gchandle_temp_var.ToPointer();
        return __this;
    }

    /// <summary>
    /// Releases the control handle and clears the stored value. The same slot must not be freed
    /// twice, because the zeroed value is no longer a valid handle.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void CWinFormsView_ControlHandle_reset(CWinFormsView_ControlHandle* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        handle.Free();
        *((int*)__this) = 0;
    }

    /// <summary>
    /// Prepares the auto-handle for the view's DeliveryScheduleCtrl with a null target.
    /// OnInitialUpdate assumes this ran before it calls the set routine on the slot at offset 256.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_init(CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* __this)
    {
        System.IntPtr _gchandle_temp_var = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *((int*)__this) = (int)_gchandle_temp_var.ToPointer();
        return __this;
    }

    /// <summary>
    /// Frees the GCHandle behind the auto-handle and zeroes the field. Any event subscriptions made
    /// on the control are not removed here.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_reset(CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        handle.Free();
        *((int*)__this) = 0;
    }

    /// <summary>
    /// Replaces the Target of the existing handle, so no new handle is allocated. Passing null
    /// clears the reference while keeping the handle allocated.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_set_Control(CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* __this, DeliveryScheduleCtrl.DeliveryScheduleCtrl t)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        handle.Target = t;
        return __this;
    }

    /// <summary>
    /// Returns the control currently referenced by the auto-handle, or null if none was stored.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe DeliveryScheduleCtrl.DeliveryScheduleCtrl CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_get_Control(CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        return (DeliveryScheduleCtrl.DeliveryScheduleCtrl)(handle.Target);
    }

    /// <summary>
    /// Same lookup as the getter above. OnInitialUpdate uses this version to reach the control when
    /// it subscribes events.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe DeliveryScheduleCtrl.DeliveryScheduleCtrl CDeliveryScheduleView_CAutoDeliveryScheduleCtrl_get_Control_1(CDeliveryScheduleView_CAutoDeliveryScheduleCtrl* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        return (DeliveryScheduleCtrl.DeliveryScheduleCtrl)(handle.Target);
    }

    /// <summary>
    /// Lazily creates the managed proxy for a native view. The proxy-map slot sits 4 bytes into the
    /// delegate map. On the first call the slot's target is null, so a new proxy wrapping
    /// pNativeTarget is stored. Later calls return the stored proxy and ignore pNativeTarget. The
    /// proxy is not rebuilt if a different view is passed in.
    /// </summary>
    internal static unsafe CDeliveryScheduleView.delegate_proxy_type CDeliveryScheduleView_get_MarshalToManaged(msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type* __this, CDeliveryScheduleView* pNativeTarget)
    {
        msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type* ptr;
        ptr = (msclr.delegate_map.@internal.CDeliveryScheduleView_delegate_map_t_type*)((int)__this + 4);
        if (CDeliveryScheduleView_proxy_map_t_get_m_pNativeProxy((CDeliveryScheduleView_proxy_map_t_type*)ptr) == null)
        {
            CDeliveryScheduleView_proxy_map_t_set_m_pNativeProxy((CDeliveryScheduleView_proxy_map_t_type*)ptr, (CDeliveryScheduleView.delegate_proxy_type)(new CDeliveryScheduleView.delegate_proxy_type(pNativeTarget)));
        }
        // The slot is read again after the store, so the first call and later calls return the
        // object held by the handle.
        return CDeliveryScheduleView_proxy_map_t_get_m_pNativeProxy((CDeliveryScheduleView_proxy_map_t_type*)ptr);
    }

    /// <summary>
    /// Allocates an empty GCHandle (null target) for the proxy slot. get_MarshalToManaged relies on
    /// this null target to decide when to create the proxy.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe CDeliveryScheduleView_proxy_map_t_type* CDeliveryScheduleView_proxy_map_t_init_m_pNativeProxy(CDeliveryScheduleView_proxy_map_t_type* __this)
    {
        System.IntPtr _gchandle_temp_var = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *((int*)__this) = (int)_gchandle_temp_var.ToPointer();
        return __this;
    }

    /// <summary>
    /// Frees the proxy handle and zeroes the slot. After this the proxy is no longer kept alive by
    /// the slot.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void CDeliveryScheduleView_proxy_map_t_reset_m_pNativeProxy(CDeliveryScheduleView_proxy_map_t_type* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        handle.Free();
        *((int*)__this) = 0;
    }

    /// <summary>
    /// Points the existing proxy handle at a new proxy object by assigning Target. The handle value
    /// in the slot itself does not change.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe CDeliveryScheduleView_proxy_map_t_type* CDeliveryScheduleView_proxy_map_t_set_m_pNativeProxy(CDeliveryScheduleView_proxy_map_t_type* __this, CDeliveryScheduleView.delegate_proxy_type t)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        handle.Target = t;
        return __this;
    }

    /// <summary>
    /// Returns the proxy stored in the slot, or null before the first get_MarshalToManaged call.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CDeliveryScheduleView.delegate_proxy_type CDeliveryScheduleView_proxy_map_t_get_m_pNativeProxy(CDeliveryScheduleView_proxy_map_t_type* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        return (CDeliveryScheduleView.delegate_proxy_type)(handle.Target);
    }

    /// <summary>
    /// Same read as the getter above, returning the proxy held by the slot's handle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CDeliveryScheduleView.delegate_proxy_type CDeliveryScheduleView_proxy_map_t_get_m_pNativeProxy_1(CDeliveryScheduleView_proxy_map_t_type* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        return (CDeliveryScheduleView.delegate_proxy_type)(handle.Target);
    }

    /// <summary>
    /// For the wrapper the site pointer is at offset 108 instead of the view's 236. A null site
    /// yields null, and a present site delegates to the site's control getter, which can throw.
    /// </summary>
    internal static unsafe System.Windows.Forms.Control CWinFormsView_WrapperOfControlSite_get_WinformsControl(Microsoft.VisualC.MFC.CWinFormsView_WrapperOfControlSite* __this)
    {
        Microsoft.VisualC.MFC.CWinFormsControlSite* pSite;
        System.Windows.Forms.Control Control;
        pSite = (Microsoft.VisualC.MFC.CWinFormsControlSite*)(*(int*)((int)__this + 108));
        Control = null;
        if (pSite != null)
        {
            Control = CWinFormsControlSite_get_WinformsControl(pSite);
        }
        return Control;
    }

    /// <summary>
    /// Returns the address of the slot at nIndex, not the element itself. The slot address is base
    /// pointer (offset 4) plus nIndex * 4. Example: with base 0x1000 and count 5, index 2 gives
    /// 0x1008, while index 5 or -1 goes to AfxThrowInvalidArgException.
    /// </summary>
    internal static unsafe CObject** CObArray_GetAt(CObArray* __this, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((int)__this + 8))
        {
            return (CObject**)((int)nIndex * 4 + *(int*)((int)__this + 4));
        }
        AfxThrowInvalidArgException();
        // This null return is reached only if the exception call returns to its caller.
        return (CObject**)0;
    }

    /// <summary>
    /// Uses the same check and address formula as GetAt: valid indexes run from 0 up to count minus
    /// 1. The returned slot address can be written to replace the element.
    /// </summary>
    internal static unsafe CObject** CObArray_ElementAt(CObArray* __this, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((int)__this + 8))
        {
            return (CObject**)((int)nIndex * 4 + *(int*)((int)__this + 4));
        }
        AfxThrowInvalidArgException();
        return (CObject**)0;
    }

    /// <summary>
    /// Registers the grid DLL's reset routine for exit-time cleanup through _atexit_m.
    /// </summary>
    internal static unsafe void atexit_helper_EquipmentGridCtrlDLL()
    {
        _atexit_m((delegate*<void>)(&EquipmentGridCtrlDLL_EquipmentGridCtrlDLL_reset));
    }

    /// <summary>
    /// Native setup runs first. The flag records success only after InitializeNative returns
    /// without throwing.
    /// </summary>
    internal static unsafe void initialize_native_EquipmentGridCtrlDLL()
    {
        InitializeNative();
        s_isNativeInitialized = true;
    }

    /// <summary>
    /// Writes the type tag 5 into the leading short and the double at offset 8, then returns the
    /// same variant to allow chaining. Any value previously held by the variant is overwritten in
    /// place rather than released.
    /// </summary>
    internal static unsafe COleVariant* COleVariant_SetDouble(COleVariant* __this, double dblSrc)
    {
        *((short*)__this) = 5;
        *(double*)((int)__this + 8) = dblSrc;
        return __this;
    }

    /// <summary>
    /// Runs the same sequence as the other DLL initializers: vtables, then the default domain, then
    /// the flag.
    /// </summary>
    internal static unsafe void initialize_managed_EquipmentGridCtrlDLL()
    {
        InitializeVtables();
        InitializeDefaultAppDomain();
        s_isDefaultDomainInitialized = true;
    }

    /// <summary>
    /// Reads the framework element root embedded at offset 376 and casts it to the grid control
    /// type. The cast through object throws InvalidCastException if the root holds a different
    /// type.
    /// </summary>
    internal static unsafe EquipmentGrid.EquipmentGridCtrl CEquipmentGridView_GetControl(CEquipmentGridView* __this)
    {
        return (EquipmentGrid.EquipmentGridCtrl)(object)(GetFrameworkElementRoot((FrameworkElementRoot*)((int)__this + 376)));
    }

    /// <summary>
    /// Scheduled events go to the tag array at offset 308, kept apart from actual events at 328.
    /// Adding the same tag twice stores it twice, because no duplicate check happens here.
    /// </summary>
    internal static unsafe void CPlannedRenewalItem_AddScheduledEvent(CPlannedRenewalItem* __this, uint tagEvent)
    {
        CTagArray_Add((CTagArray*)((int)__this + 308), tagEvent);
    }

    /// <summary>
    /// Appends to the actual-events array at offset 328. The scheduled-events array is left
    /// unchanged.
    /// </summary>
    internal static unsafe void CPlannedRenewalItem_AddActualEvent(CPlannedRenewalItem* __this, uint tagEvent)
    {
        CTagArray_Add((CTagArray*)((int)__this + 328), tagEvent);
    }

    /// <summary>
    /// Returns the address of the string embedded at offset 320, so callers read or modify the
    /// element's own copy.
    /// </summary>
    internal static unsafe ATL.Cstr* CElement_GetBaseID(CElement* __this)
    {
        return (ATL.Cstr*)((int)__this + 320);
    }

    /// <summary>
    /// Assigns through the string's operator=, copying tagStr's contents into the embedded string.
    /// The pointer itself is not stored.
    /// </summary>
    internal static unsafe void CElement_SetBaseID(CElement* __this, ATL.Cstr* tagStr)
    {
        Cstr_operator_eq(CElement_GetBaseID(__this), tagStr);
    }

    /// <summary>
    /// Returns the address of the embedded string at offset 324, right after the base ID string.
    /// </summary>
    internal static unsafe ATL.Cstr* CElement_GetProjID(CElement* __this)
    {
        return (ATL.Cstr*)((int)__this + 324);
    }

    /// <summary>
    /// Loads the root pointer stored at offset 2500 of the document.
    /// </summary>
    internal static unsafe CRailQuickFixRoot* CTrailProjDoc_GetRoot(CTrailProjDoc* __this)
    {
        return (CRailQuickFixRoot*)((int)(*(int*)((int)__this + 2500)));
    }

    /// <summary>
    /// Loads the categories pointer stored at offset 2520 of the document, which is null if it was
    /// never assigned.
    /// </summary>
    internal static unsafe CTrainOperatorCategories* CTrailProjDoc_GetTrainOperatorCategories(CTrailProjDoc* __this)
    {
        return (CTrainOperatorCategories*)((int)(*(int*)((int)__this + 2520)));
    }

    /// <summary>
    /// The amount is the double stored at the very start of the object.
    /// </summary>
    internal static unsafe double CDistributionDisplay_GetAmount(CDistributionDisplay* __this)
    {
        return (double)*(double*)__this;
    }

    /// <summary>
    /// The trigger tag array lives at offset 8 inside the normally-closed data. Within a
    /// CSubNetwork that data starts at offset 640, so the array is at 648 overall.
    /// </summary>
    internal static unsafe void CSubNetworkNormallyClosedData_AddTriggerEvent(CSubNetworkNormallyClosedData* __this, uint tagTrigger)
    {
        CTagArray_Add((CTagArray*)((int)__this + 8), tagTrigger);
    }

    /// <summary>
    /// Passes the trigger tag to CArray_RemoveAt on the same array that AddTriggerEvent appends to.
    /// </summary>
    internal static unsafe void CSubNetworkNormallyClosedData_RemoveTriggerEvent(CSubNetworkNormallyClosedData* __this, uint tagTrigger)
    {
        CArray_RemoveAt((CTagArrayBase*)((int)__this + 8), tagTrigger);
    }

    /// <summary>
    /// Returns the address of the data embedded at offset 640, not a separately allocated object.
    /// It stays valid only as long as the subnetwork itself.
    /// </summary>
    internal static unsafe CSubNetworkNormallyClosedData* CSubNetwork_NormallyClosedData(CSubNetwork* __this)
    {
        return (CSubNetworkNormallyClosedData*)((int)__this + 640);
    }

    /// <summary>
    /// The trigger type is kept as a plain int at offset 208. GetType reads the same field back and
    /// casts it to the enum.
    /// </summary>
    internal static unsafe void CTriggerTargetDlg_SetType(CTriggerTargetDlg* __this, CTriggerTargetDlg.TriggerType type)
    {
        *(int*)((int)__this + 208) = (int)type;
    }

    /// <summary>
    /// Loads the trigger object pointer stored at offset 216.
    /// </summary>
    internal static unsafe CHierObject* CTriggerTargetDlg_GetTrigger(CTriggerTargetDlg* __this)
    {
        return (CHierObject*)((int)(*(int*)((int)__this + 216)));
    }

    /// <summary>
    /// Reads the int written by SetType. An int that matches no defined enum member is still
    /// returned as that raw value.
    /// </summary>
    internal static unsafe CTriggerTargetDlg.TriggerType CTriggerTargetDlg_GetType(CTriggerTargetDlg* __this)
    {
        return (CTriggerTargetDlg.TriggerType)((CTriggerTargetDlg.TriggerType)(*(int*)((int)__this + 208)));
    }

    /// <summary>
    /// Allocates 416 bytes and constructs the grid view in place. If the constructor throws, the
    /// flag stays false and the finally block releases the memory through
    /// CObject_DeletingDestructor before the exception continues. A null allocation returns null.
    /// </summary>
    internal static unsafe CObject* CEquipmentGridView_CreateObject()
    {
        CEquipmentGridView* pObject;
        pObject = (CEquipmentGridView*)(operator_new_void(416u));
        bool _tryflag_temp_var = false;
        CEquipmentGridView* pCreated;
        try
        {
            if (pObject != null)
            {
                pCreated = (CEquipmentGridView*)(CEquipmentGridView_CEquipmentGridView(pObject));
            }
            else
            {
                pCreated = null;
            }
            _tryflag_temp_var = true;
        }
        finally
        {
            if (!_tryflag_temp_var)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&CObject_DeletingDestructor), (void*)pObject);
            }
        }
        return (CObject*)pCreated;
    }

    /// <summary>
    /// Returns the shared runtime-class record for the grid view.
    /// </summary>
    internal static unsafe CRuntimeClass* CEquipmentGridView_GetThisClass()
    {
        return GET_RUNTIME_CLASS_CEquipmentGridView();
    }

    /// <summary>
    /// Returns the class's static message map. The instance pointer is not used, so every instance
    /// shares the same map.
    /// </summary>
    internal static unsafe AFX_MSGMAP* CEquipmentGridView_GetMessageMap(CEquipmentGridView* __this)
    {
        return CEquipmentGridView_GetThisMessageMap();
    }

    /// <summary>
    /// Treats the array as a CObArray and clears it through CObArray_RemoveAll.
    /// </summary>
    internal static unsafe void CArrayOfHierListViewOptions_RemoveAll(CArrayOfHierListViewOptions* __this)
    {
        CObArray_RemoveAll((CObArray*)__this);
    }

    /// <summary>
    /// The control type is fixed at 9, whatever the view's state.
    /// </summary>
    internal static unsafe uint CEquipmentGridView_GetCtrlType(CEquipmentGridView* __this)
    {
        return 9u;
    }

    /// <summary>
    /// Works the same way as the delivery-schedule version: the slot 4 bytes into the delegate map
    /// gets a new proxy only while its target is null. Every later call returns that first proxy,
    /// whatever pNativeTarget is passed.
    /// </summary>
    internal static unsafe CEquipmentGridView.delegate_proxy_type CEquipmentGridView_get_MarshalToManaged(msclr.delegate_map.@internal.CEquipmentGridView_delegate_map_t_type* __this, CEquipmentGridView* pNativeTarget)
    {
        msclr.delegate_map.@internal.CEquipmentGridView_delegate_map_t_type* ptr;
        ptr = (msclr.delegate_map.@internal.CEquipmentGridView_delegate_map_t_type*)((int)__this + 4);
        if (CEquipmentGridView_proxy_map_t_get_m_pNativeProxy((CEquipmentGridView_proxy_map_t_type*)ptr) == null)
        {
            CEquipmentGridView_proxy_map_t_set_m_pNativeProxy((CEquipmentGridView_proxy_map_t_type*)ptr, (CEquipmentGridView.delegate_proxy_type)(new CEquipmentGridView.delegate_proxy_type(pNativeTarget)));
        }
        return CEquipmentGridView_proxy_map_t_get_m_pNativeProxy((CEquipmentGridView_proxy_map_t_type*)ptr);
    }

    /// <summary>
    /// Appends by inserting at the current count read from offset 8, and returns the index the node
    /// received.
    /// </summary>
    internal static unsafe int CArrayOfHierListViewOptions_Add(CArrayOfHierListViewOptions* __this, CDescriptiveDataNode* newElement)
    {
        int nIndex;
        nIndex = *(int*)((int)__this + 8);
        CObArray_InsertAt((CObArray*)__this, nIndex, (CObject*)newElement);
        return nIndex;
    }

    /// <summary>
    /// Bounds-checks nIndex against the count at offset 8. It returns the address of the 4-byte
    /// slot at base (offset 4) plus nIndex * 4. Example: index 0 on an empty array throws, because
    /// count 0 admits no index.
    /// </summary>
    internal static unsafe CDescriptiveDataNode** CArrayOfHierListViewOptions_ElementAt(CArrayOfHierListViewOptions* __this, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((int)__this + 8))
        {
            return (CDescriptiveDataNode**)((int)nIndex * 4 + *(int*)((int)__this + 4));
        }
        AfxThrowInvalidArgException();
        return (CDescriptiveDataNode**)0;
    }

    /// <summary>
    /// Creates the grid view's proxy slot as a GCHandle with a null target, which the lazy creation
    /// in get_MarshalToManaged expects.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecuritySafeCritical]
    internal static unsafe CEquipmentGridView_proxy_map_t_type* CEquipmentGridView_proxy_map_t_init_m_pNativeProxy(CEquipmentGridView_proxy_map_t_type* __this)
    {
        System.IntPtr _gchandle_temp_var = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *((int*)__this) = (int)_gchandle_temp_var.ToPointer();
        return __this;
    }

    /// <summary>
    /// Frees the grid proxy handle and zeroes the slot, ending the slot's hold on the proxy.
    /// </summary>
    [System.Security.SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void CEquipmentGridView_proxy_map_t_reset_m_pNativeProxy(CEquipmentGridView_proxy_map_t_type* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        handle.Free();
        *((int*)__this) = 0;
    }

    /// <summary>
    /// Assigns the proxy through the handle's Target, reusing the handle already stored in the
    /// slot.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe CEquipmentGridView_proxy_map_t_type* CEquipmentGridView_proxy_map_t_set_m_pNativeProxy(CEquipmentGridView_proxy_map_t_type* __this, CEquipmentGridView.delegate_proxy_type t)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        handle.Target = t;
        return __this;
    }

    /// <summary>
    /// Returns the stored grid proxy, or null while none has been created.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CEquipmentGridView.delegate_proxy_type CEquipmentGridView_proxy_map_t_get_m_pNativeProxy(CEquipmentGridView_proxy_map_t_type* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        return (CEquipmentGridView.delegate_proxy_type)(handle.Target);
    }

    /// <summary>
    /// Same read as the getter above, returning the proxy held by the slot's handle.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    internal static unsafe CEquipmentGridView.delegate_proxy_type CEquipmentGridView_proxy_map_t_get_m_pNativeProxy_1(CEquipmentGridView_proxy_map_t_type* __this)
    {
        System.IntPtr _gchandle_temp_var;
        _gchandle_temp_var = new System.IntPtr(*(int*)__this);

        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)_gchandle_temp_var;
        return (CEquipmentGridView.delegate_proxy_type)(handle.Target);
    }

    /// <summary>
    /// Returns the raw 32-bit value at offset 12 of the site object.
    /// </summary>
    internal static unsafe int CWinFormsView_CControlSite_Site_GetExtendedControl(CWinFormsView_CControlSite_Site* __this)
    {
        return *(int*)((int)__this + 12);
    }

    /// <summary>
    /// PrivateLookup returns the address of the value slot for key, and the new value's pointer is
    /// written into that slot. Example: setting the same key twice leaves only the second value.
    /// </summary>
    internal static unsafe void CCondElementTagMap_SetAt(CCondElementTagMap* __this, CCondElement** key, CTagMap** newValue)
    {
        *(int*)(CCondElementTagMap_PrivateLookup(__this, key)) = *(int*)newValue;
    }

    /// <summary>
    /// Returns null for an empty map. Otherwise it returns all bits set (~0, that is -1), the value
    /// MFC maps use to mean iteration has not started yet. The count is read from offset 12, so a
    /// map with 1 or 1000 entries gives the same -1 start.
    /// </summary>
    internal static unsafe __POSITION* CCondElementTagMap_GetStartPosition(CCondElementTagMap* __this)
    {
        int _temp_var_6;
        _temp_var_6 = 0;
        if (((int)(*(int*)((int)__this + 12))) != 0)
        {
            _temp_var_6 = ~_temp_var_6;
        }
        return (__POSITION*)_temp_var_6;
    }

    /// <summary>
    /// Writes the value pointer into the slot found for the key, replacing any earlier value for
    /// that key.
    /// </summary>
    internal static unsafe void CPlannedRenewalItemTagMap_SetAt(CPlannedRenewalItemTagMap* __this, CPlannedRenewalItem** key, CTagMap** newValue)
    {
        *(int*)(CPlannedRenewalItemTagMap_PrivateLookup(__this, key)) = *(int*)newValue;
    }

    /// <summary>
    /// Uses the count at offset 12: a count of 0 gives null, and any other count gives the -1 start
    /// marker.
    /// </summary>
    internal static unsafe __POSITION* CPlannedRenewalItemTagMap_GetStartPosition(CPlannedRenewalItemTagMap* __this)
    {
        int _temp_var_7;
        _temp_var_7 = 0;
        if (((int)(*(int*)((int)__this + 12))) != 0)
        {
            _temp_var_7 = ~_temp_var_7;
        }
        return (__POSITION*)_temp_var_7;
    }

    /// <summary>
    /// Stores newValue's pointer in the slot that lookup returns for the subnetwork key.
    /// </summary>
    internal static unsafe void CSubNetworkTagMap_SetAt(CSubNetworkTagMap* __this, CSubNetwork** key, CTagMap** newValue)
    {
        *(int*)(CSubNetworkTagMap_PrivateLookup(__this, key)) = *(int*)newValue;
    }

    /// <summary>
    /// Returns the -1 marker when the count at offset 12 is nonzero and null when the map is empty.
    /// </summary>
    internal static unsafe __POSITION* CSubNetworkTagMap_GetStartPosition(CSubNetworkTagMap* __this)
    {
        int _temp_var_8;
        _temp_var_8 = 0;
        if (((int)(*(int*)((int)__this + 12))) != 0)
        {
            _temp_var_8 = ~_temp_var_8;
        }
        return (__POSITION*)_temp_var_8;
    }

    /// <summary>
    /// Writes or reads nCount raw 4-byte pointer values, not the objects they point to. Bit 0 of
    /// the field at offset 24 selects the direction: clear means write, set means read. A null
    /// array is rejected only when nCount is nonzero. A negative nCount becomes a large unsigned
    /// count, so callers must pass zero or more.
    /// </summary>
    internal static unsafe void CAGCondElementTagMap_Serialize(CArchive* ar, CCondElement** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        uint nCurOffset;
        uint nCurWriteOffset;
        uint nCurReadOffset;
        CCondElement** pReadData;
        if (((int)(*(int*)((int)ar + 24)) & 1) == 0)
        {
            nCurOffset = (uint)nCount;
            CCondElement** pData;
            pData = pElements;
            if ((uint)nCount > 0u)
            {
                do
                {
                    // Each chunk holds at most 536870911 elements, whose byte size of 2147483644
                    // still fits in the uint length. Example: 600000000 elements go out as
                    // 536870911 and then 63129089.
                    if (nCurOffset >= 536870911u)
                    {
                        nCurWriteOffset = 536870911u;
                    }
                    else
                    {
                        nCurWriteOffset = nCurOffset;
                    }
                    CArchive_WriteHuge(ar, (void*)pData, nCurWriteOffset * 4u);
                    nCurOffset = nCurOffset - nCurWriteOffset;
                    // Advances by the bytes just written, so the next chunk continues right after
                    // the previous one.
                    pData = (CCondElement**)((int)(nCurWriteOffset * 4u) + (int)pData);
                }
                while (nCurOffset > 0u);
            }
        }
        else
        {
            nCurOffset = (uint)nCount;
            pReadData = pElements;
            if ((uint)nCount > 0u)
            {
                do
                {
                    if (nCurOffset >= 536870911u)
                    {
                        nCurReadOffset = 536870911u;
                    }
                    else
                    {
                        nCurReadOffset = nCurOffset;
                    }
                    uint nAmtToRead;
                    nAmtToRead = nCurReadOffset * 4u;
                    // A short read means the archive ended early. It raises an archive exception
                    // with code 3, and the break stops the loop if that call returns.
                    if (CArchive_ReadHuge(ar, (void*)pReadData, nAmtToRead) != nAmtToRead)
                    {
                        AfxThrowArchiveException(3, null);
                        break;
                    }
                    nCurOffset = nCurOffset - nCurReadOffset;
                    pReadData = (CCondElement**)((int)(nCurReadOffset * 4u) + (int)pReadData);
                }
                while (nCurOffset > 0u);
            }
        }
    }

    /// <summary>
    /// Serializes an array of tag-map pointers with the same chunking and direction rules as the
    /// condition-element version. Only pointer values are stored, 4 bytes each. Example: nCount 3
    /// means one 12-byte write or read.
    /// </summary>
    internal static unsafe void CAGTagMapTagMap_Serialize(CArchive* ar, CTagMap** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        uint nCurOffset;
        uint nCurWriteOffset;
        uint nCurReadOffset;
        CTagMap** pReadData;
        if (((int)(*(int*)((int)ar + 24)) & 1) == 0)
        {
            nCurOffset = (uint)nCount;
            CTagMap** pData;
            pData = pElements;
            if ((uint)nCount > 0u)
            {
                do
                {
                    // Caps the chunk so that nCurWriteOffset * 4 cannot overflow a uint.
                    if (nCurOffset >= 536870911u)
                    {
                        nCurWriteOffset = 536870911u;
                    }
                    else
                    {
                        nCurWriteOffset = nCurOffset;
                    }
                    CArchive_WriteHuge(ar, (void*)pData, nCurWriteOffset * 4u);
                    nCurOffset = nCurOffset - nCurWriteOffset;
                    pData = (CTagMap**)((int)(nCurWriteOffset * 4u) + (int)pData);
                }
                while (nCurOffset > 0u);
            }
        }
        else
        {
            nCurOffset = (uint)nCount;
            pReadData = pElements;
            if ((uint)nCount > 0u)
            {
                do
                {
                    if (nCurOffset >= 536870911u)
                    {
                        nCurReadOffset = 536870911u;
                    }
                    else
                    {
                        nCurReadOffset = nCurOffset;
                    }
                    uint nAmtToRead;
                    nAmtToRead = nCurReadOffset * 4u;
                    // The read must return exactly the requested byte count. Anything less
                    // triggers the archive exception.
                    if (CArchive_ReadHuge(ar, (void*)pReadData, nAmtToRead) != nAmtToRead)
                    {
                        AfxThrowArchiveException(3, null);
                        break;
                    }
                    nCurOffset = nCurOffset - nCurReadOffset;
                    pReadData = (CTagMap**)((int)(nCurReadOffset * 4u) + (int)pReadData);
                }
                while (nCurOffset > 0u);
            }
        }
    }

    /// <summary>
    /// Serializes planned-renewal item pointers with the same rules: bit 0 of offset 24 picks the
    /// direction, chunks are capped at 536870911 elements, and a short read raises an exception.
    /// Zero elements with a null array is accepted and does nothing.
    /// </summary>
    internal static unsafe void CAGPlannedRenewalItemTagMap_Serialize(CArchive* ar, CPlannedRenewalItem** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        uint nCurOffset;
        uint nCurWriteOffset;
        uint nCurReadOffset;
        CPlannedRenewalItem** pReadData;
        if (((int)(*(int*)((int)ar + 24)) & 1) == 0)
        {
            nCurOffset = (uint)nCount;
            CPlannedRenewalItem** pData;
            pData = pElements;
            if ((uint)nCount > 0u)
            {
                do
                {
                    if (nCurOffset >= 536870911u)
                    {
                        nCurWriteOffset = 536870911u;
                    }
                    else
                    {
                        nCurWriteOffset = nCurOffset;
                    }
                    CArchive_WriteHuge(ar, (void*)pData, nCurWriteOffset * 4u);
                    nCurOffset = nCurOffset - nCurWriteOffset;
                    pData = (CPlannedRenewalItem**)((int)(nCurWriteOffset * 4u) + (int)pData);
                }
                while (nCurOffset > 0u);
            }
        }
        else
        {
            nCurOffset = (uint)nCount;
            pReadData = pElements;
            if ((uint)nCount > 0u)
            {
                do
                {
                    // Applies the same chunk cap on reading, so each ReadHuge request stays within
                    // the uint range.
                    if (nCurOffset >= 536870911u)
                    {
                        nCurReadOffset = 536870911u;
                    }
                    else
                    {
                        nCurReadOffset = nCurOffset;
                    }
                    uint nAmtToRead;
                    nAmtToRead = nCurReadOffset * 4u;
                    if (CArchive_ReadHuge(ar, (void*)pReadData, nAmtToRead) != nAmtToRead)
                    {
                        AfxThrowArchiveException(3, null);
                        break;
                    }
                    nCurOffset = nCurOffset - nCurReadOffset;
                    pReadData = (CPlannedRenewalItem**)((int)(nCurReadOffset * 4u) + (int)pReadData);
                }
                while (nCurOffset > 0u);
            }
        }
    }

    /// <summary>
    /// Discards any existing bucket array at offset 4 and clears that field. If bAllocNow is
    /// nonzero, it allocates and zero-fills hashSize four-byte buckets. The size is stored at
    /// offset 8 whether or not anything was allocated.
    /// </summary>
    internal static unsafe void CCondElementTagMap_InitHashTable(CCondElementTagMap* __this, uint hashSize, int bAllocNow)
    {
        void* pHash;
        uint nHashTableSize;
        nHashTableSize = (uint)(*(int*)((int)__this + 4));
        if (nHashTableSize != 0u)
        {
            new_operator_delete_void(nHashTableSize);
            *(int*)((int)__this + 4) = 0;
        }
        if (bAllocNow != 0)
        {
            uint _temp_var_10;
            // A hashSize above 1073741823 would wrap when multiplied by 4, so the request becomes
            // uint.MaxValue instead. Example: hashSize 17 asks for 68 bytes.
            if (hashSize <= 1073741823u)
            {
                _temp_var_10 = hashSize * 4u;
            }
            else
            {
                _temp_var_10 = uint.MaxValue;
            }
            pHash = new_operator_void_void(_temp_var_10);
            *(int*)((int)__this + 4) = (int)pHash;
            // The pointer is stored before the null check, so a failed allocation leaves the field
            // null when the invalid-argument exception is raised.
            if (pHash == null)
            {
                AfxThrowInvalidArgException();
            }
            // Zero-filling gives every bucket an empty chain.
            memset(pHash, 0, hashSize * 4u);
        }
        *(int*)((int)__this + 8) = (int)hashSize;
    }

    /// <summary>
    /// Same steps for the planned-renewal map: free the old buckets, clear the field, optionally
    /// allocate hashSize * 4 bytes with an overflow guard, zero them, and record the size.
    /// </summary>
    internal static unsafe void CPlannedRenewalItemTagMap_InitHashTable(CPlannedRenewalItemTagMap* __this, uint hashSize, int bAllocNow)
    {
        void* pHash;
        uint nHashTableSize;
        nHashTableSize = (uint)(*(int*)((int)__this + 4));
        if (nHashTableSize != 0u)
        {
            new_operator_delete_void(nHashTableSize);
            *(int*)((int)__this + 4) = 0;
        }
        if (bAllocNow != 0)
        {
            uint _temp_var_10;
            if (hashSize <= 1073741823u)
            {
                // Example: hashSize 1073741823 gives 4294967292 bytes, the largest size that needs
                // no clamp.
                _temp_var_10 = hashSize * 4u;
            }
            else
            {
                _temp_var_10 = uint.MaxValue;
            }
            pHash = new_operator_void_void(_temp_var_10);
            *(int*)((int)__this + 4) = (int)pHash;
            if (pHash == null)
            {
                AfxThrowInvalidArgException();
            }
            memset(pHash, 0, hashSize * 4u);
        }
        *(int*)((int)__this + 8) = (int)hashSize;
    }

    /// <summary>
    /// Same table rebuild for the subnetwork map. When bAllocNow is zero, only the size at offset 8
    /// changes and the bucket field stays null.
    /// </summary>
    internal static unsafe void CSubNetworkTagMap_InitHashTable(CSubNetworkTagMap* __this, uint hashSize, int bAllocNow)
    {
        void* pHash;
        uint nHashTableSize;
        nHashTableSize = (uint)(*(int*)((int)__this + 4));
        if (nHashTableSize != 0u)
        {
            new_operator_delete_void(nHashTableSize);
            *(int*)((int)__this + 4) = 0;
        }
        if (bAllocNow != 0)
        {
            uint _temp_var_10;
            if (hashSize <= 1073741823u)
            {
                // Multiplies only when the product cannot wrap. Larger sizes request uint.MaxValue
                // instead.
                _temp_var_10 = hashSize * 4u;
            }
            else
            {
                _temp_var_10 = uint.MaxValue;
            }
            pHash = new_operator_void_void(_temp_var_10);
            *(int*)((int)__this + 4) = (int)pHash;
            if (pHash == null)
            {
                AfxThrowInvalidArgException();
            }
            memset(pHash, 0, hashSize * 4u);
        }
        *(int*)((int)__this + 8) = (int)hashSize;
    }

    /// <summary>
    /// Copies the key pointer into the association's first field and returns the association. The
    /// element is not copied, only its address.
    /// </summary>
    internal static unsafe CCondElementTagMap.CAssoc* CAGCondElementTagMap_CreateAssoc(CCondElementTagMap.CAssoc* __this, CCondElement** key)
    {
        *((int*)__this) = *((int*)key);
        return __this;
    }

    /// <summary>
    /// Stores the key's pointer value in the first field of the new association.
    /// </summary>
    internal static unsafe CPlannedRenewalItemTagMap.CAssoc* CAGPlannedRenewalItemTagMap_CreateAssoc(CPlannedRenewalItemTagMap.CAssoc* __this, CPlannedRenewalItem** key)
    {
        *((int*)__this) = *((int*)key);
        return __this;
    }

    /// <summary>
    /// Sets the association's key field to the subnetwork pointer taken from key.
    /// </summary>
    internal static unsafe CSubNetworkTagMap.CAssoc* CAGSubNetworkTagMap_CreateAssoc(CSubNetworkTagMap.CAssoc* __this, CSubNetwork** key)
    {
        *((int*)__this) = *((int*)key);
        return __this;
    }

    /// <summary>
    /// Copies the key pointer into the pair's first field, so the pair refers to the same element
    /// as the caller's key.
    /// </summary>
    internal static unsafe CCondElementTagMap.CPair* CAGCondElementTagMap_CreatePair(CCondElementTagMap.CPair* __this, CCondElement** keyval)
    {
        *((int*)__this) = *((int*)keyval);
        return __this;
    }

    /// <summary>
    /// Stores the planned-renewal item pointer as the pair's key.
    /// </summary>
    internal static unsafe CPlannedRenewalItemTagMap.CPair* CAGPlannedRenewalItemTagMap_CreatePair(CPlannedRenewalItemTagMap.CPair* __this, CPlannedRenewalItem** keyval)
    {
        *((int*)__this) = *((int*)keyval);
        return __this;
    }

    /// <summary>
    /// Stores the subnetwork pointer as the pair's key and returns the pair.
    /// </summary>
    internal static unsafe CSubNetworkTagMap.CPair* CAGSubNetworkTagMap_CreatePair(CSubNetworkTagMap.CPair* __this, CSubNetwork** keyval)
    {
        *((int*)__this) = *((int*)keyval);
        return __this;
    }

    /// <summary>
    /// Both pointers must be non-null, otherwise the invalid-argument exception is raised. Equality
    /// is by stored address, not by content: 1 means both refer to the same element object, 0 means
    /// they differ.
    /// </summary>
    internal static unsafe int CAGCondElementTagMap_CompareElements(CCondElement** pElement1, CCondElement** pElement2)
    {
        if (pElement1 == null || pElement2 == null)
        {
            AfxThrowInvalidArgException();
        }
        return *((int*)pElement1) == *((int*)pElement2) ? 1 : 0;
    }

    /// <summary>
    /// Compares the two pointer values read through the arguments. Two distinct items with equal
    /// content still return 0.
    /// </summary>
    internal static unsafe int CAGPlannedRenewalItemTagMap_CompareElements(CPlannedRenewalItem** pElement1, CPlannedRenewalItem** pElement2)
    {
        if (pElement1 == null || pElement2 == null)
        {
            AfxThrowInvalidArgException();
        }
        return *((int*)pElement1) == *((int*)pElement2) ? 1 : 0;
    }

    /// <summary>
    /// Rejects null arguments, then returns 1 only when both slots hold the same subnetwork
    /// address.
    /// </summary>
    internal static unsafe int CAGSubNetworkTagMap_CompareElements(CSubNetwork** pElement1, CSubNetwork** pElement2)
    {
        if (pElement1 == null || pElement2 == null)
        {
            AfxThrowInvalidArgException();
        }
        return *((int*)pElement1) == *((int*)pElement2) ? 1 : 0;
    }

    /// <summary>
    /// Shrinks the array to zero elements. A grow-by of -1 leaves the array's current growth
    /// setting unchanged.
    /// </summary>
    internal static unsafe void CStringArray_Clear(CStringArray* __this)
    {
        CStringArray_SetSize(__this, 0, -1);
    }

    /// <summary>
    /// Inserts at the current count from offset 8, which appends, and returns that index. Example:
    /// count 2 gives index 2.
    /// </summary>
    internal static unsafe int CStringArray_Add(CStringArray* __this, char* newElement)
    {
        int nIndex;
        nIndex = *(int*)((int)__this + 8);
        CStringArray_InsertAt(__this, nIndex, newElement);
        return nIndex;
    }

    /// <summary>
    /// Registers the parallel-block DLL's reset routine to run at exit through _atexit_m.
    /// </summary>
    internal static unsafe void atexit_helper_ParallelBlockGridCtrlDLL()
    {
        _atexit_m((delegate*<void>)(&ParallelBlockGridCtrlDLL_ParallelBlockGridCtrlDLL_reset));
    }

    /// <summary>
    /// Marks native setup as done only after InitializeNative returns normally.
    /// </summary>
    internal static unsafe void initialize_native_ParallelBlockGridCtrlDLL()
    {
        InitializeNative();
        s_isNativeInitialized = true;
    }

    internal static unsafe void CWnd_ShowWindow(CWnd* __this, int bShow, uint nStatus)
    {
        CWnd_get_m_hWnd(__this);
    }

    /// <summary>
    /// Two dates are equal when their status fields (offset 8) match and either both are status 0
    /// with times within the tolerance, or both are status 2. Any other matching status returns
    /// false. Example: times 10.0 and 10.000001 with status 0 are equal.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool COleDateTime_operator_eq(ATL.COleDateTime* __this, ATL.COleDateTime* date)
    {
        int status;
        status = *(int*)((int)__this + 8);
        if (status == *(int*)((int)date + 8))
        {
            if (status == 0)
            {
                double timeThis;
                double timeOther;
                timeThis = (double)*(double*)__this;
                timeOther = (double)*(double*)date;
                // Both bounds are strict, so a difference of exactly 5.787037037037037E-06 counts
                // as unequal.
                if (timeThis + 5.787037037037037E-06 > timeOther && timeThis - 5.787037037037037E-06 < timeOther)
                {
                    return true;
                }
                return false;
            }
            return status == 2;
        }
        return false;
    }

    /// <summary>
    /// Defined as the exact negation of operator_eq, so it uses the same tolerance and status
    /// rules.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool COleDateTime_operator_ne(ATL.COleDateTime* __this, ATL.COleDateTime* date)
    {
        return !COleDateTime_operator_eq(__this, date);
    }

    /// <summary>
    /// The date value is the double at offset 0, the same field that operator_eq compares.
    /// </summary>
    internal static unsafe double COleDateTime_m_dt_get(ATL.COleDateTime* __this)
    {
        return (double)*(double*)__this;
    }

    /// <summary>
    /// Blocks until the critical section embedded at offset 8 is acquired and then returns 1. The
    /// section stays held until a matching leave, which this routine does not perform.
    /// </summary>
    internal static unsafe int CCriticalSection_Lock(CCriticalSection* __this)
    {
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)((int)__this + 8));
        return 1;
    }

    /// <summary>
    /// Same order as the DLL initializers: vtables, default domain, then the flag, which stays
    /// false if an earlier step throws.
    /// </summary>
    internal static unsafe void initialize_managed_ElmeDex()
    {
        InitializeVtables();
        InitializeDefaultAppDomain();
        s_isDefaultDomainInitialized = true;
    }

    /// <summary>
    /// Returns the address of the log embedded at offset 372 of the application object. Nothing is
    /// loaded from that field.
    /// </summary>
    internal static unsafe CDiagnosticLog* CTaroApp_GetLog(CTaroApp* __this)
    {
        return (CDiagnosticLog*)((int)__this + 372);
    }

    /// <summary>
    /// Compares the 16 bytes starting at offset 4 of each object. The first four bytes are not part
    /// of the comparison.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CEmbeddedGUID_operator_eq(CEmbeddedGUID* __this, CEmbeddedGUID* srcGUID)
    {
        bool _temp_var_17;
        _temp_var_17 = memcmp((void*)((int)__this + 4), (void*)((int)srcGUID + 4), 16u) == 0;
        return _temp_var_17;
    }

    /// <summary>
    /// Negates operator_eq, so two objects that differ only in their first four bytes still compare
    /// equal.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CEmbeddedGUID_operator_ne(CEmbeddedGUID* __this, CEmbeddedGUID* srcGUID)
    {
        return !CEmbeddedGUID_operator_eq(__this, srcGUID);
    }

    /// <summary>
    /// Returns the 32-bit value at offset 16, reinterpreted as unsigned.
    /// </summary>
    internal static unsafe uint CCapacityValue_GetData(CCapacityValue* __this)
    {
        return (uint)(*(int*)((int)__this + 16));
    }

    /// <summary>
    /// Returns the int stored at offset 20.
    /// </summary>
    internal static unsafe int CFactorDatesArgs_GetNoOfRails(CFactorDatesArgs* __this)
    {
        return (int)(*(int*)((int)__this + 20));
    }

    /// <summary>
    /// The body is empty, so the tag is ignored and nothing is recorded.
    /// </summary>
    internal static unsafe void CCoreView__ContainsValveEvent(CCoreView* __this, uint tagSelection)
    {
    }

    /// <summary>
    /// Negates CTransientTime_operator_eq, so any change to equality there changes this too.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool CTransientTime_operator_ne(CTransientTime* __this, CTransientTime* t)
    {
        return !CTransientTime_operator_eq(__this, t);
    }

    /// <summary>
    /// Returns the masked bit itself, 4 or 0, not 1 or 0, so callers must test for nonzero.
    /// Example: flags 12 give 4.
    /// </summary>
    internal static unsafe int CTagDesc_IsATime(CTagDesc* __this)
    {
        return (int)(*(int*)((int)__this + 12)) & 4;
    }

    /// <summary>
    /// Returns 8 or 0 from the flags at offset 12. Example: flags 12 give 8, and flags 4 give 0.
    /// </summary>
    internal static unsafe int CTagDesc_IsATransientTime(CTagDesc* __this)
    {
        return (int)(*(int*)((int)__this + 12)) & 8;
    }
}

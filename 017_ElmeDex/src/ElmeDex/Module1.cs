using System;

    internal partial class Module1
    {
        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe alf* SetNodeProductionRateDiaryRoot(alf* root, global::CYLATRO.ResultsViewer.ResultsNodeProductionRateDiary t)
        {
            // The root slot holds a GCHandle stored as a 32-bit int. It is turned back into a
            // handle so the slot can point at a new object without allocating or freeing a handle.
            // The slot must already hold a live handle from CreateNodeProductionRateDiaryRoot.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            // Changing Target keeps the same handle value, so native code holding the root sees
            // the new object without being updated. Setting null leaves the handle allocated, and
            // the Get call then returns null.
            gCHandle.Target = t;
            return root;
        }

        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsNodeProductionRateDiary GetNodeProductionRateDiaryRoot(alf* root)
        {
            // Reads the object through the handle stored in the root. A zero slot, as left by the
            // Free method, is not a valid handle, and GCHandle refuses to convert it.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsNodeProductionRateDiary)gCHandle.Target;
        }

        /// <summary>
        /// Assignment replaces the held object through the Reset method. The old object is disposed
        /// first unless it is the same instance as _right.
        /// </summary>
        internal static unsafe global::msclr.ako* AssignVariableRateDemandProfilesHandle(global::msclr.ako* handle, global::CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles _right)
        {
            // Reset, not Set, is used so the object being replaced is disposed rather than left
            // for the collector.
            ResetVariableRateDemandProfilesHandle(handle, _right);
            return handle;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsVariableRateDemandProfilesHandleValid(global::msclr.ako* handle)
        {
            // The handle counts as valid when the rooted object is non-null. The handle pointer is
            // read as a root because both point at the same slot. A freed root with a zero slot is
            // not reported as invalid; the read fails instead.
            return (object)GetVariableRateDemandProfilesRoot((alg*)handle) != null;
        }

        /// <summary>
        /// Allocates a normal GCHandle, which keeps t alive and reachable from native memory until
        /// it is freed. Each Create must be matched by exactly one Free, or the object stays rooted
        /// for the life of the process.
        /// </summary>
        internal static unsafe alg* CreateVariableRateDemandProfilesRoot(alg* root, global::CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles t)
        {
            // Alloc is called on a null t too, so the root exists even when empty. Later Set calls
            // can then fill it without a new allocation.
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            // The root is returned so the call can be chained or used as an initializer.
            return root;
        }

        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe void FreeVariableRateDemandProfilesRoot(alg* root)
        {
            // Rebuilds the handle from the slot so it can be released. Freeing the same slot
            // twice, or a slot never created, is not allowed.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            // Freeing releases the root, so the object can be collected once nothing else
            // references it. The object is not disposed here; use the Reset method first if it
            // should be.
            gCHandle.Free();
            *(int*)root = 0;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe alg* SetVariableRateDemandProfilesRoot(alg* root, global::CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles t)
        {
            // Same contract as the other Set methods: the slot must hold a live handle, and only
            // its target changes.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles GetVariableRateDemandProfilesRoot(alg* root)
        {
            // The cast to the concrete log type assumes only Set or Create for this type ever
            // wrote this handle's target.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles)gCHandle.Target;
        }

        internal static unsafe global::msclr.akp* AssignMaterialBalanceLogHandle(global::msclr.akp* handle, global::CYLATRO.ResultsViewer.ResultsMaterialBalanceLog _right)
        {
            // Reset disposes the old log before storing _right, unless they are the same instance.
            ResetMaterialBalanceLogHandle(handle, _right);
            return handle;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsMaterialBalanceLogHandleValid(global::msclr.akp* handle)
        {
            // Non-null target means valid; a zero slot cannot be read this way.
            return (object)GetMaterialBalanceLogRoot((alh*)handle) != null;
        }

        internal static unsafe alh* CreateMaterialBalanceLogRoot(alh* root, global::CYLATRO.ResultsViewer.ResultsMaterialBalanceLog t)
        {
            // Each Create needs exactly one matching Free. The root exists even when t is null.
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeMaterialBalanceLogRoot(alh* root)
        {
            // Releases the handle and then zeroes the slot, so a stale value cannot be turned back
            // into a handle by mistake.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe alh* SetMaterialBalanceLogRoot(alh* root, global::CYLATRO.ResultsViewer.ResultsMaterialBalanceLog t)
        {
            // Only the target changes. The handle stored in the slot stays the same, so native
            // holders of the root keep working.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsMaterialBalanceLog GetMaterialBalanceLogRoot(alh* root)
        {
            // Throws if the slot was zeroed by Free.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsMaterialBalanceLog)gCHandle.Target;
        }

        internal static unsafe global::msclr.akq* AssignSubnetAvailabilityLogHandle(global::msclr.akq* handle, global::CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog _right)
        {
            // The old log is disposed before the new one is stored. Assigning the same instance
            // again does nothing.
            ResetSubnetAvailabilityLogHandle(handle, _right);
            return handle;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsSubnetAvailabilityLogHandleValid(global::msclr.akq* handle)
        {
            // Validity means a non-null target in a live handle.
            return (object)GetSubnetAvailabilityLogRoot((ali*)handle) != null;
        }

        internal static unsafe ali* CreateSubnetAvailabilityLogRoot(ali* root, global::CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog t)
        {
            // A normal GCHandle keeps the log alive until FreeSubnetAvailabilityLogRoot.
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeSubnetAvailabilityLogRoot(ali* root)
        {
            // Must pair with one Create; the slot is zeroed afterwards.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe ali* SetSubnetAvailabilityLogRoot(ali* root, global::CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog t)
        {
            // Replaces the target in place and leaves the handle value unchanged.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog GetSubnetAvailabilityLogRoot(ali* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog)gCHandle.Target;
        }

        internal static unsafe global::msclr.akr* AssignNormallyClosedNodeLogHandle(global::msclr.akr* handle, global::CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog _right)
        {
            // Disposes the previous log unless it is _right itself, then stores _right.
            ResetNormallyClosedNodeLogHandle(handle, _right);
            return handle;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsNormallyClosedNodeLogHandleValid(global::msclr.akr* handle)
        {
            // Validity means the stored target is not null.
            return (object)GetNormallyClosedNodeLogRoot((alj*)handle) != null;
        }

        internal static unsafe alj* CreateNormallyClosedNodeLogRoot(alj* root, global::CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog t)
        {
            // Must be matched by FreeNormallyClosedNodeLogRoot, or the log stays rooted.
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeNormallyClosedNodeLogRoot(alj* root)
        {
            // One Free per Create; the slot reads 0 afterwards.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe alj* SetNormallyClosedNodeLogRoot(alj* root, global::CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog GetNormallyClosedNodeLogRoot(alj* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog)gCHandle.Target;
        }

        internal static unsafe global::msclr.aks* AssignRateManagementOperationsLogHandle(global::msclr.aks* handle, global::CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog _right)
        {
            // Disposes the previous log unless it is _right itself, then stores _right.
            ResetRateManagementOperationsLogHandle(handle, _right);
            return handle;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsRateManagementOperationsLogHandleValid(global::msclr.aks* handle)
        {
            // Validity means the stored target is not null.
            return (object)GetRateManagementOperationsLogRoot((alk*)handle) != null;
        }

        internal static unsafe alk* CreateRateManagementOperationsLogRoot(alk* root, global::CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog t)
        {
            // Must be matched by FreeRateManagementOperationsLogRoot.
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeRateManagementOperationsLogRoot(alk* root)
        {
            // One Free per Create; the slot reads 0 afterwards.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe alk* SetRateManagementOperationsLogRoot(alk* root, global::CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog GetRateManagementOperationsLogRoot(alk* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog)gCHandle.Target;
        }

        internal static unsafe global::msclr.akt* AssignBlendingManagementOperationsLogHandle(global::msclr.akt* handle, global::CYLATRO.ResultsViewer.ResultsBlendingManagementOperationsLog _right)
        {
            // Disposes the previous log unless it is _right itself, then stores _right.
            ResetBlendingManagementOperationsLogHandle(handle, _right);
            return handle;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsBlendingManagementOperationsLogHandleValid(global::msclr.akt* handle)
        {
            return (object)GetBlendingManagementOperationsLogRoot((all*)handle) != null;
        }

        internal static unsafe all* CreateBlendingManagementOperationsLogRoot(all* root, global::CYLATRO.ResultsViewer.ResultsBlendingManagementOperationsLog t)
        {
            // Must be matched by FreeBlendingManagementOperationsLogRoot.
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeBlendingManagementOperationsLogRoot(all* root)
        {
            // One Free per Create; the slot reads 0 afterwards.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe all* SetBlendingManagementOperationsLogRoot(all* root, global::CYLATRO.ResultsViewer.ResultsBlendingManagementOperationsLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsBlendingManagementOperationsLog GetBlendingManagementOperationsLogRoot(all* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsBlendingManagementOperationsLog)gCHandle.Target;
        }

        internal static unsafe global::msclr.aku* AssignFlaringLogHandle(global::msclr.aku* handle, global::CYLATRO.ResultsViewer.ResultsFlaringLog _right)
        {
            // Disposes the previous log unless it is _right itself, then stores _right.
            ResetFlaringLogHandle(handle, _right);
            return handle;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsFlaringLogHandleValid(global::msclr.aku* handle)
        {
            return (object)GetFlaringLogRoot((alm*)handle) != null;
        }

        internal static unsafe alm* CreateFlaringLogRoot(alm* root, global::CYLATRO.ResultsViewer.ResultsFlaringLog t)
        {
            // Must be matched by FreeFlaringLogRoot.
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeFlaringLogRoot(alm* root)
        {
            // One Free per Create; the slot reads 0 afterwards.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe alm* SetFlaringLogRoot(alm* root, global::CYLATRO.ResultsViewer.ResultsFlaringLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsFlaringLog GetFlaringLogRoot(alm* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsFlaringLog)gCHandle.Target;
        }

        internal static unsafe global::msclr.akv* AssignBlendConcentrationsHandle(global::msclr.akv* handle, global::CYLATRO.ResultsViewer.ResultsBlendConcentrations _right)
        {
            // Disposes the previous object unless it is _right itself, then stores _right.
            ResetBlendConcentrationsHandle(handle, _right);
            return handle;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsBlendConcentrationsHandleValid(global::msclr.akv* handle)
        {
            return (object)GetBlendConcentrationsRoot((aln*)handle) != null;
        }

        internal static unsafe aln* CreateBlendConcentrationsRoot(aln* root, global::CYLATRO.ResultsViewer.ResultsBlendConcentrations t)
        {
            // Must be matched by FreeBlendConcentrationsRoot.
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeBlendConcentrationsRoot(aln* root)
        {
            // One Free per Create; the slot reads 0 afterwards.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe aln* SetBlendConcentrationsRoot(aln* root, global::CYLATRO.ResultsViewer.ResultsBlendConcentrations t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsBlendConcentrations GetBlendConcentrationsRoot(aln* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsBlendConcentrations)gCHandle.Target;
        }

        internal static unsafe global::msclr.akw* AssignBufferLevelManagementOperationsLogHandle(global::msclr.akw* handle, global::CYLATRO.ResultsViewer.ResultsBufferLevelManagementOperationsLog _right)
        {
            // Disposes the previous log unless it is _right itself, then stores _right.
            ResetBufferLevelManagementOperationsLogHandle(handle, _right);
            return handle;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsBufferLevelManagementOperationsLogHandleValid(global::msclr.akw* handle)
        {
            return (object)GetBufferLevelManagementOperationsLogRoot((alo*)handle) != null;
        }

        internal static unsafe alo* CreateBufferLevelManagementOperationsLogRoot(alo* root, global::CYLATRO.ResultsViewer.ResultsBufferLevelManagementOperationsLog t)
        {
            // Must be matched by FreeBufferLevelManagementOperationsLogRoot.
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeBufferLevelManagementOperationsLogRoot(alo* root)
        {
            // One Free per Create; the slot reads 0 afterwards.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe alo* SetBufferLevelManagementOperationsLogRoot(alo* root, global::CYLATRO.ResultsViewer.ResultsBufferLevelManagementOperationsLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsBufferLevelManagementOperationsLog GetBufferLevelManagementOperationsLogRoot(alo* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsBufferLevelManagementOperationsLog)gCHandle.Target;
        }

        internal static unsafe global::msclr.akx* AssignBulkTransportLogisticsStatusLogHandle(global::msclr.akx* handle, global::CYLATRO.ResultsViewer.ResultsBulkTransportLogisticsStatusLog _right)
        {
            // Disposes the previous log unless it is _right itself, then stores _right.
            ResetBulkTransportLogisticsStatusLogHandle(handle, _right);
            return handle;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsBulkTransportLogisticsStatusLogHandleValid(global::msclr.akx* handle)
        {
            return (object)GetBulkTransportLogisticsStatusLogRoot((alp*)handle) != null;
        }

        internal static unsafe alp* CreateBulkTransportLogisticsStatusLogRoot(alp* root, global::CYLATRO.ResultsViewer.ResultsBulkTransportLogisticsStatusLog t)
        {
            // Must be matched by FreeBulkTransportLogisticsStatusLogRoot.
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeBulkTransportLogisticsStatusLogRoot(alp* root)
        {
            // One Free per Create; the slot reads 0 afterwards.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe alp* SetBulkTransportLogisticsStatusLogRoot(alp* root, global::CYLATRO.ResultsViewer.ResultsBulkTransportLogisticsStatusLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsBulkTransportLogisticsStatusLog GetBulkTransportLogisticsStatusLogRoot(alp* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsBulkTransportLogisticsStatusLog)gCHandle.Target;
        }

        internal static unsafe global::msclr.aky* AssignDocFlowDataHandle(global::msclr.aky* handle, global::CYLATRO.ResultsViewer.DocFlowData _right)
        {
            // Disposes the previous data unless it is _right itself, then stores _right.
            ResetDocFlowDataHandle(handle, _right);
            return handle;
        }

        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsDocFlowDataHandleValid(global::msclr.aky* handle)
        {
            return (object)GetDocFlowDataRoot((alq*)handle) != null;
        }

        internal static unsafe alq* CreateDocFlowDataRoot(alq* root, global::CYLATRO.ResultsViewer.DocFlowData t)
        {
            // Must be matched by FreeDocFlowDataRoot.
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe void FreeDocFlowDataRoot(alq* root)
        {
            // One Free per Create; the slot reads 0 afterwards.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.DocFlowData GetDocFlowDataRoot(alq* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.DocFlowData)gCHandle.Target;
        }

        internal static unsafe void ResetControllerHandle(global::msclr.akk* handle, global::CYLATRO.ResultsViewer.Controller _new_ptr)
        {
            // The identity check comes first. Without it, assigning the object already held would
            // dispose it and then store the disposed instance.
            if ((object)GetControllerRoot((alc*)handle) != (object)_new_ptr)
            {
                if ((object)GetControllerRoot((alc*)handle) != null)
                {
                    // The old object is disposed before the new one is stored, so two live objects
                    // never share the slot.
                    global::System.IDisposable disposable = GetControllerRoot((alc*)handle);
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                // The new object is stored only after the old one has been disposed. A null
                // _new_ptr clears the slot and keeps the handle.
                SetControllerRoot((alc*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetDocSpreadsheetReferencesHandle(global::msclr.akl* handle, global::CYLATRO.ResultsViewer.DocSpreadsheetReferences _new_ptr)
        {
            // Reference comparison, not Equals, decides whether a replacement happens.
            if ((object)GetDocSpreadsheetReferencesRoot((ald*)handle) != (object)_new_ptr)
            {
                if ((object)GetDocSpreadsheetReferencesRoot((ald*)handle) != null)
                {
                    // The "as" cast leaves types that do not implement IDisposable undisposed;
                    // they are just replaced.
                    global::System.IDisposable disposable = (object)GetDocSpreadsheetReferencesRoot((ald*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                // Stored last, so the slot never points at a disposed object after the call.
                SetDocSpreadsheetReferencesRoot((ald*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetBufferStatisticsHandle(global::msclr.akm* handle, global::CYLATRO.ResultsViewer.ResultsBufferStatistics _new_ptr)
        {
            // Reference comparison, not Equals, decides whether a replacement happens.
            // Re-assigning the same object is a no-op.
            if ((object)GetBufferStatisticsRoot((ale*)handle) != (object)_new_ptr)
            {
                if ((object)GetBufferStatisticsRoot((ale*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetBufferStatisticsRoot((ale*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                // Stored last, after the old object has been disposed.
                SetBufferStatisticsRoot((ale*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetNodeProductionRateDiaryHandle(global::msclr.akn* handle, global::CYLATRO.ResultsViewer.ResultsNodeProductionRateDiary _new_ptr)
        {
            // Identity check first, so re-assigning the held diary does not dispose it.
            if ((object)GetNodeProductionRateDiaryRoot((alf*)handle) != (object)_new_ptr)
            {
                if ((object)GetNodeProductionRateDiaryRoot((alf*)handle) != null)
                {
                    // The getter is read again for each step. Nothing may change the slot between
                    // the check and the dispose.
                    global::System.IDisposable disposable = (object)GetNodeProductionRateDiaryRoot((alf*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                // Stored after the dispose; null is allowed and empties the root.
                SetNodeProductionRateDiaryRoot((alf*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetVariableRateDemandProfilesHandle(global::msclr.ako* handle, global::CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles _new_ptr)
        {
            // Identity check first, so the held object is never disposed and then kept.
            if ((object)GetVariableRateDemandProfilesRoot((alg*)handle) != (object)_new_ptr)
            {
                if ((object)GetVariableRateDemandProfilesRoot((alg*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetVariableRateDemandProfilesRoot((alg*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                // Stored after the old object has been disposed.
                SetVariableRateDemandProfilesRoot((alg*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetMaterialBalanceLogHandle(global::msclr.akp* handle, global::CYLATRO.ResultsViewer.ResultsMaterialBalanceLog _new_ptr)
        {
            // Identity check first, so the held object is never disposed and then kept.
            if ((object)GetMaterialBalanceLogRoot((alh*)handle) != (object)_new_ptr)
            {
                if ((object)GetMaterialBalanceLogRoot((alh*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetMaterialBalanceLogRoot((alh*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetMaterialBalanceLogRoot((alh*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetSubnetAvailabilityLogHandle(global::msclr.akq* handle, global::CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog _new_ptr)
        {
            // Identity check first, so the held object is never disposed and then kept.
            if ((object)GetSubnetAvailabilityLogRoot((ali*)handle) != (object)_new_ptr)
            {
                if ((object)GetSubnetAvailabilityLogRoot((ali*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetSubnetAvailabilityLogRoot((ali*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetSubnetAvailabilityLogRoot((ali*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetNormallyClosedNodeLogHandle(global::msclr.akr* handle, global::CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog _new_ptr)
        {
            // Identity check first, so the held object is never disposed and then kept.
            if ((object)GetNormallyClosedNodeLogRoot((alj*)handle) != (object)_new_ptr)
            {
                if ((object)GetNormallyClosedNodeLogRoot((alj*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetNormallyClosedNodeLogRoot((alj*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetNormallyClosedNodeLogRoot((alj*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetRateManagementOperationsLogHandle(global::msclr.aks* handle, global::CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog _new_ptr)
        {
            // Identity check first, so the held object is never disposed and then kept.
            if ((object)GetRateManagementOperationsLogRoot((alk*)handle) != (object)_new_ptr)
            {
                if ((object)GetRateManagementOperationsLogRoot((alk*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetRateManagementOperationsLogRoot((alk*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetRateManagementOperationsLogRoot((alk*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetBlendingManagementOperationsLogHandle(global::msclr.akt* handle, global::CYLATRO.ResultsViewer.ResultsBlendingManagementOperationsLog _new_ptr)
        {
            // Identity check first, so the held object is never disposed and then kept.
            if ((object)GetBlendingManagementOperationsLogRoot((all*)handle) != (object)_new_ptr)
            {
                if ((object)GetBlendingManagementOperationsLogRoot((all*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetBlendingManagementOperationsLogRoot((all*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetBlendingManagementOperationsLogRoot((all*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetFlaringLogHandle(global::msclr.aku* handle, global::CYLATRO.ResultsViewer.ResultsFlaringLog _new_ptr)
        {
            // Identity check first, so the held object is never disposed and then kept.
            if ((object)GetFlaringLogRoot((alm*)handle) != (object)_new_ptr)
            {
                if ((object)GetFlaringLogRoot((alm*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetFlaringLogRoot((alm*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetFlaringLogRoot((alm*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetBlendConcentrationsHandle(global::msclr.akv* handle, global::CYLATRO.ResultsViewer.ResultsBlendConcentrations _new_ptr)
        {
            // Identity check first, so the held object is never disposed and then kept.
            if ((object)GetBlendConcentrationsRoot((aln*)handle) != (object)_new_ptr)
            {
                if ((object)GetBlendConcentrationsRoot((aln*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetBlendConcentrationsRoot((aln*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetBlendConcentrationsRoot((aln*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetBufferLevelManagementOperationsLogHandle(global::msclr.akw* handle, global::CYLATRO.ResultsViewer.ResultsBufferLevelManagementOperationsLog _new_ptr)
        {
            // Identity check first, so the held object is never disposed and then kept.
            if ((object)GetBufferLevelManagementOperationsLogRoot((alo*)handle) != (object)_new_ptr)
            {
                if ((object)GetBufferLevelManagementOperationsLogRoot((alo*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetBufferLevelManagementOperationsLogRoot((alo*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetBufferLevelManagementOperationsLogRoot((alo*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetBulkTransportLogisticsStatusLogHandle(global::msclr.akx* handle, global::CYLATRO.ResultsViewer.ResultsBulkTransportLogisticsStatusLog _new_ptr)
        {
            // Identity check first, so the held object is never disposed and then kept.
            if ((object)GetBulkTransportLogisticsStatusLogRoot((alp*)handle) != (object)_new_ptr)
            {
                if ((object)GetBulkTransportLogisticsStatusLogRoot((alp*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetBulkTransportLogisticsStatusLogRoot((alp*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetBulkTransportLogisticsStatusLogRoot((alp*)handle, _new_ptr);
            }
        }

        internal static unsafe void ResetDocFlowDataHandle(global::msclr.aky* handle, global::CYLATRO.ResultsViewer.DocFlowData _new_ptr)
        {
            // Identity check first, so the held object is never disposed and then kept.
            if ((object)GetDocFlowDataRoot((alq*)handle) != (object)_new_ptr)
            {
                if ((object)GetDocFlowDataRoot((alq*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetDocFlowDataRoot((alq*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetDocFlowDataRoot((alq*)handle, _new_ptr);
            }
        }

        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe alq* SetDocFlowDataRoot(alq* root, global::CYLATRO.ResultsViewer.DocFlowData t)
        {
            // Same contract as the other Set methods: the slot must hold a live handle, and only
            // its target changes.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        internal static unsafe int GetArraySize(ri* array)
        {
            // The element count is the int at byte offset 8 of the native array object. The data
            // pointer sits at offset 4.
            return *(int*)((byte*)array + 8);
        }

        internal static unsafe uint* GetArrayElementAt(ri* array, int nIndex)
        {
            // Valid indexes run from 0 to size - 1. A negative index or one equal to the size is
            // rejected, so an empty array accepts no index.
            if (nIndex >= 0 && nIndex < *(int*)((byte*)array + 8))
            {
                // Elements are 4 bytes wide. For example, data at 0x1000 and index 3 give the
                // address 0x100C. The result points into the array's buffer, so it is valid only
                // until that buffer is reallocated or freed.
                return (uint*)(nIndex * 4 + *(int*)((byte*)array + 4));
            }

            // MFC raises an invalid-argument exception here and does not return normally.
            AfxThrowInvalidArgException();
            // Present only so every path returns a value.
            return null;
        }

        internal static unsafe int GetTransportStateUpperBound(hw* array)
        {
            // The upper bound is the count minus 1. A count of 5 gives 4, and an empty array gives
            // -1, so loops written as "i <= bound" run zero times.
            return *(int*)((byte*)array + 8) - 1;
        }

        internal static unsafe TRANSPORTSTATEENTRYtag* GetTransportStateData(hw* array)
        {
            // Returns the raw buffer pointer at offset 4, with no bounds check. It may be null
            // when the array holds nothing.
            return (TRANSPORTSTATEENTRYtag*)*(int*)((byte*)array + 4);
        }

        internal static unsafe void* DeleteStringValuePair(tagStringValuePair* pair, uint flags)
        {
            // The pair's contents are released before the memory that holds them.
            isd((global::ATL.cf*)pair);
            // Bit 0 of flags decides whether the pair's own memory is freed as well. Without it,
            // only the contents are released, as for an object that lives inside other storage.
            if ((flags & 1u) != 0u)
            {
                delete((void*)pair);
            }

            // The pointer is returned even after it has been deleted. When bit 0 was set, the
            // caller must not dereference it.
            return (void*)pair;
        }
    }

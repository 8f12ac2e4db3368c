/*
 * Links native structures to managed ResultsViewer objects by storing GCHandle values in native
 * memory, and adds a few helpers that read raw native array layouts. For each managed type, Create
 * allocates a GCHandle and writes its value as a 32-bit int into the first four bytes of a root.
 * Get and Set rebuild the GCHandle from that int to read or replace its Target, and Free releases
 * it and zeroes the slot. Reset swaps in a new object and disposes the old one first; Assign and
 * IsValid wrap Reset and Get for the msclr Auto handle types, which are cast straight to roots. A
 * root therefore needs Create before any Get, Set, Reset or Assign, and Free comes last.
 */
using System;

    internal partial class Module1
    {
        /// <summary>
        /// Replaces the object held by an existing NodeProductionRateDiary handle. The int in root
        /// stays the same, so every other holder of that int sees the new object. The previous
        /// object is neither disposed nor released here; ResetNodeProductionRateDiaryHandle does
        /// the disposing before it calls this.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe NodeProductionRateDiaryRoot* SetNodeProductionRateDiaryRoot(NodeProductionRateDiaryRoot* root, global::CYLATRO.ResultsViewer.ResultsNodeProductionRateDiary t)
        {
            // Rebuilds the GCHandle from the int stored at root. The slot must hold a live value
            // written by a Create call that has not yet been freed.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            // Assigning Target drops this handle's hold on the old object, which the collector may
            // then reclaim if nothing else references it.
            gCHandle.Target = t;
            // Returns root so the caller can keep using the same slot in one expression.
            return root;
        }

        /// <summary>
        /// Reads back the managed diary object that the handle in root refers to. It yields null
        /// after Set or Reset has stored null.
        /// </summary>
        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsNodeProductionRateDiary GetNodeProductionRateDiaryRoot(NodeProductionRateDiaryRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            // The cast holds because Create and Set accept only this type. An object of another
            // type put into the handle by other code would raise InvalidCastException here.
            return (global::CYLATRO.ResultsViewer.ResultsNodeProductionRateDiary)gCHandle.Target;
        }

        /// <summary>
        /// Assignment entry for the msclr VariableRateDemandProfiles handle, with all the work done
        /// in Reset. For example, assigning the instance already held changes nothing, while
        /// assigning null disposes the old instance (if disposable) and leaves the handle empty.
        /// </summary>
        internal static unsafe global::msclr.AutoResultsVariableRateDemandProfiles* AssignVariableRateDemandProfilesHandle(global::msclr.AutoResultsVariableRateDemandProfiles* handle, global::CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles _right)
        {
            ResetVariableRateDemandProfilesHandle(handle, _right);
            // Hands back the same handle pointer, as an assignment operator result would.
            return handle;
        }

        /// <summary>
        /// MarshalAs U1 sends the bool as a single byte, so native callers see 0 or 1.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsVariableRateDemandProfilesHandleValid(global::msclr.AutoResultsVariableRateDemandProfiles* handle)
        {
            // The Auto handle pointer is reinterpreted as a root, so the handle's first four bytes
            // must be the GCHandle int. True means only that the target is non-null; it says
            // nothing about whether the GCHandle itself is still allocated.
            return (object)GetVariableRateDemandProfilesRoot((VariableRateDemandProfilesRoot*)handle) != null;
        }

        /// <summary>
        /// Allocates a normal GCHandle for t, which keeps t reachable by the collector until the
        /// matching Free runs, even when no managed reference remains.
        /// </summary>
        internal static unsafe VariableRateDemandProfilesRoot* CreateVariableRateDemandProfilesRoot(VariableRateDemandProfilesRoot* root, global::CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles t)
        {
            // The cast to object picks GCHandle.Alloc(object); a null t still gets a handle, with
            // a null Target. The handle value is then stored as a 32-bit int, the same width the
            // Get, Set and Free methods read back.
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            // Returning root lets the caller use the freshly filled slot in the same expression.
            return root;
        }

        /// <summary>
        /// Releases the handle that CreateVariableRateDemandProfilesRoot allocated, so the root
        /// stops keeping the object alive. The object is not disposed here, unlike in Reset.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe void FreeVariableRateDemandProfilesRoot(VariableRateDemandProfilesRoot* root)
        {
            // Rebuilds the handle from the stored int, which must still be the value that Create
            // wrote.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            // Free invalidates the handle value everywhere it was copied. The slot is then set to
            // 0 so the root no longer carries the released value.
            gCHandle.Free();
            *(int*)root = 0;
        }

        /// <summary>
        /// Swaps the VariableRateDemandProfiles object behind an allocated handle without disposing
        /// the old one. Reset performs the dispose before calling this; any direct caller takes
        /// over that duty.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe VariableRateDemandProfilesRoot* SetVariableRateDemandProfilesRoot(VariableRateDemandProfilesRoot* root, global::CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles t)
        {
            // Same reconstruction from the 32-bit slot as in Get and Free.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            // After this, Get returns t, and IsVariableRateDemandProfilesHandleValid returns false
            // when t is null.
            gCHandle.Target = t;
            return root;
        }

        /// <summary>
        /// Returns the VariableRateDemandProfiles object held by the root. Reset and IsValid both
        /// rely on this to compare and test the current target.
        /// </summary>
        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles GetVariableRateDemandProfilesRoot(VariableRateDemandProfilesRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            // Target is typed object, so it is cast back to the concrete results type that Create
            // and Set stored.
            return (global::CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles)gCHandle.Target;
        }

        /// <summary>
        /// Assign for the MaterialBalanceLog handle: it defers to ResetMaterialBalanceLogHandle and
        /// returns the handle unchanged.
        /// </summary>
        internal static unsafe global::msclr.AutoResultsMaterialBalanceLog* AssignMaterialBalanceLogHandle(global::msclr.AutoResultsMaterialBalanceLog* handle, global::CYLATRO.ResultsViewer.ResultsMaterialBalanceLog _right)
        {
            ResetMaterialBalanceLogHandle(handle, _right);
            return handle;
        }

        /// <summary>
        /// Reports whether the MaterialBalanceLog handle currently refers to an object, reading it
        /// through the root view of the same memory.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsMaterialBalanceLogHandleValid(global::msclr.AutoResultsMaterialBalanceLog* handle)
        {
            return (object)GetMaterialBalanceLogRoot((MaterialBalanceLogRoot*)handle) != null;
        }

        /// <summary>
        /// Pins nothing and copies nothing: it creates a GCHandle that keeps the MaterialBalanceLog
        /// instance reachable and records the handle in the root's first four bytes.
        /// </summary>
        internal static unsafe MaterialBalanceLogRoot* CreateMaterialBalanceLogRoot(MaterialBalanceLogRoot* root, global::CYLATRO.ResultsViewer.ResultsMaterialBalanceLog t)
        {
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        /// <summary>
        /// Frees the MaterialBalanceLog handle and clears the slot. Calling any root accessor on
        /// this slot afterwards requires a new Create first.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeMaterialBalanceLogRoot(MaterialBalanceLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            // The object may still live on if other references exist; only this handle's hold ends
            // here.
            gCHandle.Free();
            *(int*)root = 0;
        }

        /// <summary>
        /// Retargets the MaterialBalanceLog handle in place; the handle value in root is kept, so
        /// the native side needs no update.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe MaterialBalanceLogRoot* SetMaterialBalanceLogRoot(MaterialBalanceLogRoot* root, global::CYLATRO.ResultsViewer.ResultsMaterialBalanceLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        /// <summary>
        /// Returns the MaterialBalanceLog object, or null if the handle's target was cleared.
        /// </summary>
        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsMaterialBalanceLog GetMaterialBalanceLogRoot(MaterialBalanceLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsMaterialBalanceLog)gCHandle.Target;
        }

        /// <summary>
        /// Assign for the SubnetAvailabilityLog handle, routed through Reset so that the outgoing
        /// object is disposed when it differs from _right.
        /// </summary>
        internal static unsafe global::msclr.AutoResultsSubnetAvailabilityLog* AssignSubnetAvailabilityLogHandle(global::msclr.AutoResultsSubnetAvailabilityLog* handle, global::CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog _right)
        {
            ResetSubnetAvailabilityLogHandle(handle, _right);
            return handle;
        }

        /// <summary>
        /// True while the SubnetAvailabilityLog handle has a non-null target.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsSubnetAvailabilityLogHandleValid(global::msclr.AutoResultsSubnetAvailabilityLog* handle)
        {
            return (object)GetSubnetAvailabilityLogRoot((SubnetAvailabilityLogRoot*)handle) != null;
        }

        /// <summary>
        /// Creates the SubnetAvailabilityLog root. Each call allocates a separate handle, so
        /// calling it twice on one slot overwrites the first value without freeing it.
        /// </summary>
        internal static unsafe SubnetAvailabilityLogRoot* CreateSubnetAvailabilityLogRoot(SubnetAvailabilityLogRoot* root, global::CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog t)
        {
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        /// <summary>
        /// Ends the SubnetAvailabilityLog root's hold on its object and zeroes the stored int.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeSubnetAvailabilityLogRoot(SubnetAvailabilityLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        /// <summary>
        /// Replaces the SubnetAvailabilityLog target in place, with no dispose.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe SubnetAvailabilityLogRoot* SetSubnetAvailabilityLogRoot(SubnetAvailabilityLogRoot* root, global::CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        /// <summary>
        /// Reads the SubnetAvailabilityLog object from the handle stored in root.
        /// </summary>
        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog GetSubnetAvailabilityLogRoot(SubnetAvailabilityLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog)gCHandle.Target;
        }

        /// <summary>
        /// Assign for the NormallyClosedNodeLog handle; the identity check in Reset makes
        /// self-assignment a no-op rather than a dispose.
        /// </summary>
        internal static unsafe global::msclr.AutoResultsNormallyClosedNodeLog* AssignNormallyClosedNodeLogHandle(global::msclr.AutoResultsNormallyClosedNodeLog* handle, global::CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog _right)
        {
            ResetNormallyClosedNodeLogHandle(handle, _right);
            return handle;
        }

        /// <summary>
        /// Non-null target test for the NormallyClosedNodeLog handle.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsNormallyClosedNodeLogHandleValid(global::msclr.AutoResultsNormallyClosedNodeLog* handle)
        {
            return (object)GetNormallyClosedNodeLogRoot((NormallyClosedNodeLogRoot*)handle) != null;
        }

        /// <summary>
        /// Allocates the handle for a NormallyClosedNodeLog root; this must precede Set, Get, Reset
        /// and Assign on the same slot.
        /// </summary>
        internal static unsafe NormallyClosedNodeLogRoot* CreateNormallyClosedNodeLogRoot(NormallyClosedNodeLogRoot* root, global::CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog t)
        {
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        /// <summary>
        /// Releases the NormallyClosedNodeLog handle; the object itself is not disposed.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeNormallyClosedNodeLogRoot(NormallyClosedNodeLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        /// <summary>
        /// Points the NormallyClosedNodeLog handle at t, keeping the stored int.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe NormallyClosedNodeLogRoot* SetNormallyClosedNodeLogRoot(NormallyClosedNodeLogRoot* root, global::CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        /// <summary>
        /// Fetches the NormallyClosedNodeLog object behind root.
        /// </summary>
        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog GetNormallyClosedNodeLogRoot(NormallyClosedNodeLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog)gCHandle.Target;
        }

        /// <summary>
        /// Assign for the RateManagementOperationsLog handle. For example, replacing instance A
        /// with B disposes A if it implements IDisposable, then stores B.
        /// </summary>
        internal static unsafe global::msclr.AutoResultsRateManagementOperationsLog* AssignRateManagementOperationsLogHandle(global::msclr.AutoResultsRateManagementOperationsLog* handle, global::CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog _right)
        {
            ResetRateManagementOperationsLogHandle(handle, _right);
            return handle;
        }

        /// <summary>
        /// Returns 1 to native code when the RateManagementOperationsLog handle holds an object,
        /// and 0 when its target is null.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsRateManagementOperationsLogHandleValid(global::msclr.AutoResultsRateManagementOperationsLog* handle)
        {
            return (object)GetRateManagementOperationsLogRoot((RateManagementOperationsLogRoot*)handle) != null;
        }

        /// <summary>
        /// Creates the GCHandle for a RateManagementOperationsLog and records it in root.
        /// </summary>
        internal static unsafe RateManagementOperationsLogRoot* CreateRateManagementOperationsLogRoot(RateManagementOperationsLogRoot* root, global::CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog t)
        {
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        /// <summary>
        /// Frees the RateManagementOperationsLog handle and writes 0 back to the slot.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeRateManagementOperationsLogRoot(RateManagementOperationsLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        /// <summary>
        /// Changes which RateManagementOperationsLog the handle refers to.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe RateManagementOperationsLogRoot* SetRateManagementOperationsLogRoot(RateManagementOperationsLogRoot* root, global::CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        /// <summary>
        /// Returns the current RateManagementOperationsLog target.
        /// </summary>
        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog GetRateManagementOperationsLogRoot(RateManagementOperationsLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog)gCHandle.Target;
        }

        /// <summary>
        /// Assign for the BlendingManagementOperationsLog handle, delegating to Reset.
        /// </summary>
        internal static unsafe global::msclr.AutoResultsBlendingManagementOperationsLog* AssignBlendingManagementOperationsLogHandle(global::msclr.AutoResultsBlendingManagementOperationsLog* handle, global::CYLATRO.ResultsViewer.ResultsBlendingManagementOperationsLog _right)
        {
            ResetBlendingManagementOperationsLogHandle(handle, _right);
            return handle;
        }

        /// <summary>
        /// Non-null check on the BlendingManagementOperationsLog target.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsBlendingManagementOperationsLogHandleValid(global::msclr.AutoResultsBlendingManagementOperationsLog* handle)
        {
            return (object)GetBlendingManagementOperationsLogRoot((BlendingManagementOperationsLogRoot*)handle) != null;
        }

        /// <summary>
        /// Allocates the BlendingManagementOperationsLog handle and stores its int in root.
        /// </summary>
        internal static unsafe BlendingManagementOperationsLogRoot* CreateBlendingManagementOperationsLogRoot(BlendingManagementOperationsLogRoot* root, global::CYLATRO.ResultsViewer.ResultsBlendingManagementOperationsLog t)
        {
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        /// <summary>
        /// Frees the BlendingManagementOperationsLog handle; later reads need a fresh Create.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeBlendingManagementOperationsLogRoot(BlendingManagementOperationsLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        /// <summary>
        /// Retargets the BlendingManagementOperationsLog handle without disposing the prior object.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe BlendingManagementOperationsLogRoot* SetBlendingManagementOperationsLogRoot(BlendingManagementOperationsLogRoot* root, global::CYLATRO.ResultsViewer.ResultsBlendingManagementOperationsLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        /// <summary>
        /// Reads the BlendingManagementOperationsLog object from root.
        /// </summary>
        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsBlendingManagementOperationsLog GetBlendingManagementOperationsLogRoot(BlendingManagementOperationsLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsBlendingManagementOperationsLog)gCHandle.Target;
        }

        /// <summary>
        /// Assign for the FlaringLog handle. Assigning null disposes any disposable current log and
        /// leaves IsFlaringLogHandleValid false.
        /// </summary>
        internal static unsafe global::msclr.AutoResultsFlaringLog* AssignFlaringLogHandle(global::msclr.AutoResultsFlaringLog* handle, global::CYLATRO.ResultsViewer.ResultsFlaringLog _right)
        {
            ResetFlaringLogHandle(handle, _right);
            return handle;
        }

        /// <summary>
        /// Reports whether the FlaringLog handle refers to an object.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsFlaringLogHandleValid(global::msclr.AutoResultsFlaringLog* handle)
        {
            return (object)GetFlaringLogRoot((FlaringLogRoot*)handle) != null;
        }

        /// <summary>
        /// Creates the FlaringLog root handle.
        /// </summary>
        internal static unsafe FlaringLogRoot* CreateFlaringLogRoot(FlaringLogRoot* root, global::CYLATRO.ResultsViewer.ResultsFlaringLog t)
        {
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        /// <summary>
        /// Frees the FlaringLog handle and zeroes the slot.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeFlaringLogRoot(FlaringLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        /// <summary>
        /// Retargets the FlaringLog handle.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe FlaringLogRoot* SetFlaringLogRoot(FlaringLogRoot* root, global::CYLATRO.ResultsViewer.ResultsFlaringLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        /// <summary>
        /// Returns the FlaringLog object behind root.
        /// </summary>
        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsFlaringLog GetFlaringLogRoot(FlaringLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsFlaringLog)gCHandle.Target;
        }

        /// <summary>
        /// Assign for the BlendConcentrations handle through Reset.
        /// </summary>
        internal static unsafe global::msclr.AutoResultsBlendConcentrations* AssignBlendConcentrationsHandle(global::msclr.AutoResultsBlendConcentrations* handle, global::CYLATRO.ResultsViewer.ResultsBlendConcentrations _right)
        {
            ResetBlendConcentrationsHandle(handle, _right);
            return handle;
        }

        /// <summary>
        /// Non-null target test for BlendConcentrations.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsBlendConcentrationsHandleValid(global::msclr.AutoResultsBlendConcentrations* handle)
        {
            return (object)GetBlendConcentrationsRoot((BlendConcentrationsRoot*)handle) != null;
        }

        /// <summary>
        /// Allocates the BlendConcentrations handle and stores it as an int.
        /// </summary>
        internal static unsafe BlendConcentrationsRoot* CreateBlendConcentrationsRoot(BlendConcentrationsRoot* root, global::CYLATRO.ResultsViewer.ResultsBlendConcentrations t)
        {
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        /// <summary>
        /// Frees the BlendConcentrations handle.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeBlendConcentrationsRoot(BlendConcentrationsRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        /// <summary>
        /// Changes the BlendConcentrations target in place.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe BlendConcentrationsRoot* SetBlendConcentrationsRoot(BlendConcentrationsRoot* root, global::CYLATRO.ResultsViewer.ResultsBlendConcentrations t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        /// <summary>
        /// Returns the BlendConcentrations object held by root.
        /// </summary>
        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsBlendConcentrations GetBlendConcentrationsRoot(BlendConcentrationsRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsBlendConcentrations)gCHandle.Target;
        }

        /// <summary>
        /// Assign for the BufferLevelManagementOperationsLog handle through Reset.
        /// </summary>
        internal static unsafe global::msclr.AutoResultsBufferLevelManagementOperationsLog* AssignBufferLevelManagementOperationsLogHandle(global::msclr.AutoResultsBufferLevelManagementOperationsLog* handle, global::CYLATRO.ResultsViewer.ResultsBufferLevelManagementOperationsLog _right)
        {
            ResetBufferLevelManagementOperationsLogHandle(handle, _right);
            return handle;
        }

        /// <summary>
        /// Non-null target test for BufferLevelManagementOperationsLog.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsBufferLevelManagementOperationsLogHandleValid(global::msclr.AutoResultsBufferLevelManagementOperationsLog* handle)
        {
            return (object)GetBufferLevelManagementOperationsLogRoot((BufferLevelManagementOperationsLogRoot*)handle) != null;
        }

        /// <summary>
        /// Allocates the BufferLevelManagementOperationsLog handle.
        /// </summary>
        internal static unsafe BufferLevelManagementOperationsLogRoot* CreateBufferLevelManagementOperationsLogRoot(BufferLevelManagementOperationsLogRoot* root, global::CYLATRO.ResultsViewer.ResultsBufferLevelManagementOperationsLog t)
        {
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        /// <summary>
        /// Frees the BufferLevelManagementOperationsLog handle and clears its slot.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeBufferLevelManagementOperationsLogRoot(BufferLevelManagementOperationsLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        /// <summary>
        /// Retargets the BufferLevelManagementOperationsLog handle.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe BufferLevelManagementOperationsLogRoot* SetBufferLevelManagementOperationsLogRoot(BufferLevelManagementOperationsLogRoot* root, global::CYLATRO.ResultsViewer.ResultsBufferLevelManagementOperationsLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        /// <summary>
        /// Reads the BufferLevelManagementOperationsLog object.
        /// </summary>
        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsBufferLevelManagementOperationsLog GetBufferLevelManagementOperationsLogRoot(BufferLevelManagementOperationsLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsBufferLevelManagementOperationsLog)gCHandle.Target;
        }

        /// <summary>
        /// Assign for the BulkTransportLogisticsStatusLog handle through Reset.
        /// </summary>
        internal static unsafe global::msclr.AutoResultsBulkTransportLogisticsStatusLog* AssignBulkTransportLogisticsStatusLogHandle(global::msclr.AutoResultsBulkTransportLogisticsStatusLog* handle, global::CYLATRO.ResultsViewer.ResultsBulkTransportLogisticsStatusLog _right)
        {
            ResetBulkTransportLogisticsStatusLogHandle(handle, _right);
            return handle;
        }

        /// <summary>
        /// Non-null target test for BulkTransportLogisticsStatusLog.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsBulkTransportLogisticsStatusLogHandleValid(global::msclr.AutoResultsBulkTransportLogisticsStatusLog* handle)
        {
            return (object)GetBulkTransportLogisticsStatusLogRoot((BulkTransportLogisticsStatusLogRoot*)handle) != null;
        }

        /// <summary>
        /// Allocates the BulkTransportLogisticsStatusLog handle.
        /// </summary>
        internal static unsafe BulkTransportLogisticsStatusLogRoot* CreateBulkTransportLogisticsStatusLogRoot(BulkTransportLogisticsStatusLogRoot* root, global::CYLATRO.ResultsViewer.ResultsBulkTransportLogisticsStatusLog t)
        {
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        /// <summary>
        /// Frees the BulkTransportLogisticsStatusLog handle and zeroes the slot.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe void FreeBulkTransportLogisticsStatusLogRoot(BulkTransportLogisticsStatusLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        /// <summary>
        /// Retargets the BulkTransportLogisticsStatusLog handle.
        /// </summary>
        [global::System.Security.SecurityCritical()]
        [global::System.Diagnostics.DebuggerStepThrough()]
        internal static unsafe BulkTransportLogisticsStatusLogRoot* SetBulkTransportLogisticsStatusLogRoot(BulkTransportLogisticsStatusLogRoot* root, global::CYLATRO.ResultsViewer.ResultsBulkTransportLogisticsStatusLog t)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        /// <summary>
        /// Returns the BulkTransportLogisticsStatusLog object.
        /// </summary>
        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.ResultsBulkTransportLogisticsStatusLog GetBulkTransportLogisticsStatusLogRoot(BulkTransportLogisticsStatusLogRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.ResultsBulkTransportLogisticsStatusLog)gCHandle.Target;
        }

        /// <summary>
        /// Assign for the DocFlowData handle. Reset disposes the old DocFlowData only when it
        /// implements IDisposable and differs from _right.
        /// </summary>
        internal static unsafe global::msclr.AutoDocFlowData* AssignDocFlowDataHandle(global::msclr.AutoDocFlowData* handle, global::CYLATRO.ResultsViewer.DocFlowData _right)
        {
            ResetDocFlowDataHandle(handle, _right);
            return handle;
        }

        /// <summary>
        /// Non-null target test for the DocFlowData handle.
        /// </summary>
        [return: global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)]
        internal static unsafe bool IsDocFlowDataHandleValid(global::msclr.AutoDocFlowData* handle)
        {
            return (object)GetDocFlowDataRoot((DocFlowDataRoot*)handle) != null;
        }

        /// <summary>
        /// Allocates the DocFlowData handle; SetDocFlowDataRoot further down reuses the handle
        /// created here.
        /// </summary>
        internal static unsafe DocFlowDataRoot* CreateDocFlowDataRoot(DocFlowDataRoot* root, global::CYLATRO.ResultsViewer.DocFlowData t)
        {
            global::System.IntPtr handle = (global::System.IntPtr)global::System.Runtime.InteropServices.GCHandle.Alloc((object)t);
            *(int*)root = (int)handle.ToPointer();
            return root;
        }

        /// <summary>
        /// Frees the DocFlowData handle and sets the slot to 0.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe void FreeDocFlowDataRoot(DocFlowDataRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Free();
            *(int*)root = 0;
        }

        /// <summary>
        /// Reads the DocFlowData object; ResetDocFlowDataHandle calls this up to three times per
        /// reset.
        /// </summary>
        [global::System.Security.SecuritySafeCritical()]
        internal static unsafe global::CYLATRO.ResultsViewer.DocFlowData GetDocFlowDataRoot(DocFlowDataRoot* root)
        {
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            return (global::CYLATRO.ResultsViewer.DocFlowData)gCHandle.Target;
        }

        /// <summary>
        /// Replaces the Controller behind an Auto handle, disposing the current one first. Nothing
        /// happens when the same instance is passed again, so a controller is never disposed while
        /// it stays installed.
        /// </summary>
        internal static unsafe void ResetControllerHandle(global::msclr.AutoController* handle, global::CYLATRO.ResultsViewer.Controller _new_ptr)
        {
            // Reference comparison through object, so a type's overloaded equality cannot make two
            // distinct controllers count as the same.
            if ((object)GetControllerRoot((ControllerRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetControllerRoot((ControllerRoot*)handle) != null)
                {
                    // Controller converts to IDisposable without an as-cast, so that type
                    // implements the interface and Dispose runs on every replaced non-null
                    // controller.
                    global::System.IDisposable disposable = GetControllerRoot((ControllerRoot*)handle);
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                // Set runs after Dispose, so for a moment the handle still refers to the disposed
                // controller. Code reacting to Dispose must not expect the new one yet.
                SetControllerRoot((ControllerRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Swaps the DocSpreadsheetReferences object, disposing the old one only if it implements
        /// IDisposable.
        /// </summary>
        internal static unsafe void ResetDocSpreadsheetReferencesHandle(global::msclr.AutoDocSpreadsheetReferences* handle, global::CYLATRO.ResultsViewer.DocSpreadsheetReferences _new_ptr)
        {
            if ((object)GetDocSpreadsheetReferencesRoot((DocSpreadsheetReferencesRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetDocSpreadsheetReferencesRoot((DocSpreadsheetReferencesRoot*)handle) != null)
                {
                    // The as-cast yields null for a type without IDisposable, which skips the
                    // dispose instead of throwing.
                    global::System.IDisposable disposable = (object)GetDocSpreadsheetReferencesRoot((DocSpreadsheetReferencesRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                // Stores the new object, null included, in the existing handle.
                SetDocSpreadsheetReferencesRoot((DocSpreadsheetReferencesRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Swap-and-dispose for the BufferStatistics handle, with the same identity check: passing
        /// the current instance is a no-op.
        /// </summary>
        internal static unsafe void ResetBufferStatisticsHandle(global::msclr.AutoResultsBufferStatistics* handle, global::CYLATRO.ResultsViewer.ResultsBufferStatistics _new_ptr)
        {
            if ((object)GetBufferStatisticsRoot((BufferStatisticsRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetBufferStatisticsRoot((BufferStatisticsRoot*)handle) != null)
                {
                    // Disposes only when the current BufferStatistics object implements
                    // IDisposable.
                    global::System.IDisposable disposable = (object)GetBufferStatisticsRoot((BufferStatisticsRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                // Reuses the handle already in the slot, so the slot must have been created before
                // this reset.
                SetBufferStatisticsRoot((BufferStatisticsRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Swap-and-dispose for the NodeProductionRateDiary handle, which
        /// AssignNodeProductionRateDiaryHandle-style callers reach through
        /// SetNodeProductionRateDiaryRoot above.
        /// </summary>
        internal static unsafe void ResetNodeProductionRateDiaryHandle(global::msclr.AutoResultsNodeProductionRateDiary* handle, global::CYLATRO.ResultsViewer.ResultsNodeProductionRateDiary _new_ptr)
        {
            if ((object)GetNodeProductionRateDiaryRoot((NodeProductionRateDiaryRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetNodeProductionRateDiaryRoot((NodeProductionRateDiaryRoot*)handle) != null)
                {
                    // The target is fetched again rather than cached, so each read rebuilds the
                    // GCHandle from the slot.
                    global::System.IDisposable disposable = (object)GetNodeProductionRateDiaryRoot((NodeProductionRateDiaryRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetNodeProductionRateDiaryRoot((NodeProductionRateDiaryRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Reset behind AssignVariableRateDemandProfilesHandle. Trace: handle holds A, _right is B;
        /// A differs from B and is non-null, so A is disposed if possible, then B is stored.
        /// </summary>
        internal static unsafe void ResetVariableRateDemandProfilesHandle(global::msclr.AutoResultsVariableRateDemandProfiles* handle, global::CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles _new_ptr)
        {
            if ((object)GetVariableRateDemandProfilesRoot((VariableRateDemandProfilesRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetVariableRateDemandProfilesRoot((VariableRateDemandProfilesRoot*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetVariableRateDemandProfilesRoot((VariableRateDemandProfilesRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetVariableRateDemandProfilesRoot((VariableRateDemandProfilesRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Reset behind AssignMaterialBalanceLogHandle; the old log is disposed before the new one
        /// is stored.
        /// </summary>
        internal static unsafe void ResetMaterialBalanceLogHandle(global::msclr.AutoResultsMaterialBalanceLog* handle, global::CYLATRO.ResultsViewer.ResultsMaterialBalanceLog _new_ptr)
        {
            if ((object)GetMaterialBalanceLogRoot((MaterialBalanceLogRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetMaterialBalanceLogRoot((MaterialBalanceLogRoot*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetMaterialBalanceLogRoot((MaterialBalanceLogRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetMaterialBalanceLogRoot((MaterialBalanceLogRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Reset behind AssignSubnetAvailabilityLogHandle, with disposal of the outgoing object
        /// when it is disposable.
        /// </summary>
        internal static unsafe void ResetSubnetAvailabilityLogHandle(global::msclr.AutoResultsSubnetAvailabilityLog* handle, global::CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog _new_ptr)
        {
            if ((object)GetSubnetAvailabilityLogRoot((SubnetAvailabilityLogRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetSubnetAvailabilityLogRoot((SubnetAvailabilityLogRoot*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetSubnetAvailabilityLogRoot((SubnetAvailabilityLogRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetSubnetAvailabilityLogRoot((SubnetAvailabilityLogRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Reset behind AssignNormallyClosedNodeLogHandle; passing null clears the target after
        /// disposing the current one.
        /// </summary>
        internal static unsafe void ResetNormallyClosedNodeLogHandle(global::msclr.AutoResultsNormallyClosedNodeLog* handle, global::CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog _new_ptr)
        {
            if ((object)GetNormallyClosedNodeLogRoot((NormallyClosedNodeLogRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetNormallyClosedNodeLogRoot((NormallyClosedNodeLogRoot*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetNormallyClosedNodeLogRoot((NormallyClosedNodeLogRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetNormallyClosedNodeLogRoot((NormallyClosedNodeLogRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Reset behind AssignRateManagementOperationsLogHandle.
        /// </summary>
        internal static unsafe void ResetRateManagementOperationsLogHandle(global::msclr.AutoResultsRateManagementOperationsLog* handle, global::CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog _new_ptr)
        {
            if ((object)GetRateManagementOperationsLogRoot((RateManagementOperationsLogRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetRateManagementOperationsLogRoot((RateManagementOperationsLogRoot*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetRateManagementOperationsLogRoot((RateManagementOperationsLogRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetRateManagementOperationsLogRoot((RateManagementOperationsLogRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Reset behind AssignBlendingManagementOperationsLogHandle.
        /// </summary>
        internal static unsafe void ResetBlendingManagementOperationsLogHandle(global::msclr.AutoResultsBlendingManagementOperationsLog* handle, global::CYLATRO.ResultsViewer.ResultsBlendingManagementOperationsLog _new_ptr)
        {
            if ((object)GetBlendingManagementOperationsLogRoot((BlendingManagementOperationsLogRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetBlendingManagementOperationsLogRoot((BlendingManagementOperationsLogRoot*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetBlendingManagementOperationsLogRoot((BlendingManagementOperationsLogRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetBlendingManagementOperationsLogRoot((BlendingManagementOperationsLogRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Reset behind AssignFlaringLogHandle; a handle already empty with _right null does
        /// nothing, since null equals null.
        /// </summary>
        internal static unsafe void ResetFlaringLogHandle(global::msclr.AutoResultsFlaringLog* handle, global::CYLATRO.ResultsViewer.ResultsFlaringLog _new_ptr)
        {
            if ((object)GetFlaringLogRoot((FlaringLogRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetFlaringLogRoot((FlaringLogRoot*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetFlaringLogRoot((FlaringLogRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetFlaringLogRoot((FlaringLogRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Reset behind AssignBlendConcentrationsHandle.
        /// </summary>
        internal static unsafe void ResetBlendConcentrationsHandle(global::msclr.AutoResultsBlendConcentrations* handle, global::CYLATRO.ResultsViewer.ResultsBlendConcentrations _new_ptr)
        {
            if ((object)GetBlendConcentrationsRoot((BlendConcentrationsRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetBlendConcentrationsRoot((BlendConcentrationsRoot*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetBlendConcentrationsRoot((BlendConcentrationsRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetBlendConcentrationsRoot((BlendConcentrationsRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Reset behind AssignBufferLevelManagementOperationsLogHandle.
        /// </summary>
        internal static unsafe void ResetBufferLevelManagementOperationsLogHandle(global::msclr.AutoResultsBufferLevelManagementOperationsLog* handle, global::CYLATRO.ResultsViewer.ResultsBufferLevelManagementOperationsLog _new_ptr)
        {
            if ((object)GetBufferLevelManagementOperationsLogRoot((BufferLevelManagementOperationsLogRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetBufferLevelManagementOperationsLogRoot((BufferLevelManagementOperationsLogRoot*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetBufferLevelManagementOperationsLogRoot((BufferLevelManagementOperationsLogRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetBufferLevelManagementOperationsLogRoot((BufferLevelManagementOperationsLogRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Reset behind AssignBulkTransportLogisticsStatusLogHandle.
        /// </summary>
        internal static unsafe void ResetBulkTransportLogisticsStatusLogHandle(global::msclr.AutoResultsBulkTransportLogisticsStatusLog* handle, global::CYLATRO.ResultsViewer.ResultsBulkTransportLogisticsStatusLog _new_ptr)
        {
            if ((object)GetBulkTransportLogisticsStatusLogRoot((BulkTransportLogisticsStatusLogRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetBulkTransportLogisticsStatusLogRoot((BulkTransportLogisticsStatusLogRoot*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetBulkTransportLogisticsStatusLogRoot((BulkTransportLogisticsStatusLogRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetBulkTransportLogisticsStatusLogRoot((BulkTransportLogisticsStatusLogRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Reset behind AssignDocFlowDataHandle; it relies on SetDocFlowDataRoot just below.
        /// </summary>
        internal static unsafe void ResetDocFlowDataHandle(global::msclr.AutoDocFlowData* handle, global::CYLATRO.ResultsViewer.DocFlowData _new_ptr)
        {
            if ((object)GetDocFlowDataRoot((DocFlowDataRoot*)handle) != (object)_new_ptr)
            {
                if ((object)GetDocFlowDataRoot((DocFlowDataRoot*)handle) != null)
                {
                    global::System.IDisposable disposable = (object)GetDocFlowDataRoot((DocFlowDataRoot*)handle) as global::System.IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }

                SetDocFlowDataRoot((DocFlowDataRoot*)handle, _new_ptr);
            }
        }

        /// <summary>
        /// Replaces the DocFlowData target while leaving the stored handle int untouched;
        /// ResetDocFlowDataHandle calls this after disposing the prior object.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThrough()]
        [global::System.Security.SecurityCritical()]
        internal static unsafe DocFlowDataRoot* SetDocFlowDataRoot(DocFlowDataRoot* root, global::CYLATRO.ResultsViewer.DocFlowData t)
        {
            // The slot must hold the value CreateDocFlowDataRoot wrote, not one already freed.
            global::System.Runtime.InteropServices.GCHandle gCHandle = (global::System.Runtime.InteropServices.GCHandle)new global::System.IntPtr(*(int*)root);
            gCHandle.Target = t;
            return root;
        }

        /// <summary>
        /// Returns the element count stored as an int at byte offset 8 of the array structure, the
        /// same field that GetArrayElementAt checks indexes against.
        /// </summary>
        internal static unsafe int GetArraySize(ri* array)
        {
            return *(int*)((byte*)array + 8);
        }

        /// <summary>
        /// Returns the address of element nIndex, checking 0 &lt;= nIndex &lt; count first.
        /// Elements are 4-byte uints, and the data pointer is read from byte offset 4.
        /// </summary>
        internal static unsafe uint* GetArrayElementAt(ri* array, int nIndex)
        {
            // Negative and too-large indexes both fail this test. With a count of 3, indexes 0 to
            // 2 pass, while 3 and -1 go to the exception path.
            if (nIndex >= 0 && nIndex < *(int*)((byte*)array + 8))
            {
                // Address equals data pointer plus index times 4. For example, a data pointer of
                // 1000 and index 2 give 1008.
                return (uint*)(nIndex * 4 + *(int*)((byte*)array + 4));
            }

            // Out-of-range indexes are reported through AfxThrowInvalidArgException; the null
            // return that follows only gives this path a value.
            AfxThrowInvalidArgException();
            return null;
        }

        /// <summary>
        /// Returns the highest valid index, one less than the count at byte offset 8. A count of 5
        /// gives 4, and an empty array gives -1, so a loop up to this bound runs zero times.
        /// </summary>
        internal static unsafe int GetTransportStateUpperBound(hw* array)
        {
            return *(int*)((byte*)array + 8) - 1;
        }

        /// <summary>
        /// Returns the data pointer read from byte offset 4, cast to the entry type. No bounds are
        /// checked, so callers should stay within GetTransportStateUpperBound.
        /// </summary>
        internal static unsafe TRANSPORTSTATEENTRYtag* GetTransportStateData(hw* array)
        {
            return (TRANSPORTSTATEENTRYtag*)*(int*)((byte*)array + 4);
        }

        /// <summary>
        /// Runs isd on the pair and then, when bit 0 of flags is set, releases the pair's memory
        /// too. For example, flags 1 or 3 clean up and delete, while flags 0 or 2 clean up only.
        /// </summary>
        internal static unsafe void* DeleteStringValuePair(tagStringValuePair* pair, uint flags)
        {
            isd((global::ATL.cf*)pair);
            if ((flags & 1u) != 0u)
            {
                // With bit 0 set the pair's memory is freed, so the returned pointer must not be
                // dereferenced afterwards.
                delete((void*)pair);
            }

            // The same pointer is returned in both cases.
            return (void*)pair;
        }
    }

/*
 * Links native structures to managed objects through GCHandles kept in their first pointer-sized
 * field, and adds helpers that read or write native objects at fixed byte offsets. The Free, Set
 * and Get triples turn that field back into a GCHandle so they can release it, retarget it or read
 * its target. The AutoGcRootReset overloads use Get and Set to swap the held object, disposing the
 * old one first. A handle has to be in the slot before Get or Set runs (DelegateProxyInit puts one
 * there for the delegate proxy), and Free comes last because it zeroes the slot. The remaining
 * helpers serialize a fixed-size element array through an archive, walk and resize native lists
 * and arrays, subtract dates and create a grid view object.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using CYLATRO.ResultsViewer;


unsafe internal partial class Module1
{
    #region ResultsBlendingManagementOperationsLog

    /// <summary>
    /// Releases the GCHandle stored in the first pointer-sized field of o, then writes zero there.
    /// Converting a zero IntPtr to a GCHandle throws, so a later Get or Set on this slot fails. The
    /// managed object becomes collectable once nothing else refers to it.
    /// </summary>
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static void ResultsBlendingManagementOperationsLogFree(_ResultsBlendingManagementOperationsLog* o)
    {
        // The slot is read as a raw pointer and wrapped in an IntPtr. The cast to GCHandle only
        // reinterprets that value, so the slot must hold a handle that was allocated and not yet
        // freed.
        IntPtr gchPtr = new IntPtr((*(_ResultsBlendingManagementOperationsLog**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Free();
        *(_ResultsBlendingManagementOperationsLog**)(void**)o = (_ResultsBlendingManagementOperationsLog*)0;
    }

    /// <summary>
    /// Points the existing handle at managedObject without allocating a new handle. The value in
    /// the slot stays the same, so native code that holds o sees the new target. Returns o
    /// unchanged. Passing null clears the target but leaves the handle allocated.
    /// </summary>
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static _ResultsBlendingManagementOperationsLog* ResultsBlendingManagementOperationsLogSet(_ResultsBlendingManagementOperationsLog* o, ResultsBlendingManagementOperationsLog managedObject)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBlendingManagementOperationsLog**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Target = managedObject;
        return o;
    }

    /// <summary>
    /// Reads the handle's current target and casts it to the log type. A null target gives null,
    /// and a target of another type throws InvalidCastException at the cast.
    /// </summary>
    [SecuritySafeCritical()]
    internal static ResultsBlendingManagementOperationsLog ResultsBlendingManagementOperationsLogGet(_ResultsBlendingManagementOperationsLog* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBlendingManagementOperationsLog**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        Object managedTarget = gch.Target;
        return ((ResultsBlendingManagementOperationsLog)(managedTarget));
    }
    #endregion


    #region ResultsFlaringLog

    /// <summary>
    /// Releases the flaring log slot's handle and zeroes the slot, in the same way as the blending
    /// log slot above.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static void ResultsFlaringLogFree(_ResultsFlaringLog* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsFlaringLog**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Free();
        *(_ResultsFlaringLog**)(void**)o = (_ResultsFlaringLog*)0;
    }

    /// <summary>
    /// Retargets the flaring log handle in place; the handle value stored in the slot does not
    /// change.
    /// </summary>
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static _ResultsFlaringLog* ResultsFlaringLogSet(_ResultsFlaringLog* o, ResultsFlaringLog managedObject)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsFlaringLog**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Target = managedObject;
        return o;
    }

    /// <summary>
    /// Returns the flaring log that the slot's handle holds, or null when the handle has no target.
    /// </summary>
    [SecuritySafeCritical()]
    internal static ResultsFlaringLog ResultsFlaringLogGet(_ResultsFlaringLog* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsFlaringLog**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        Object managedTarget = gch.Target;
        return ((ResultsFlaringLog)(managedTarget));
    }
    #endregion


    #region ResultsBlendConcentrations

    /// <summary>
    /// Frees the blend concentrations handle and clears the slot, so the slot must not be read
    /// afterwards.
    /// </summary>
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static void ResultsBlendConcentrationsFree(_ResultsBlendConcentrations* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBlendConcentrations**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Free();
        *(_ResultsBlendConcentrations**)(void**)o = (_ResultsBlendConcentrations*)0;
    }

    /// <summary>
    /// Retargets the blend concentrations handle without allocating; returns the same slot pointer.
    /// </summary>
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static _ResultsBlendConcentrations* ResultsBlendConcentrationsSet(_ResultsBlendConcentrations* o, ResultsBlendConcentrations managedObject)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBlendConcentrations**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Target = managedObject;
        return o;
    }

    /// <summary>
    /// Casts the blend concentrations handle's target back to its managed type; an empty handle
    /// gives null.
    /// </summary>
    [SecuritySafeCritical()]
    internal static ResultsBlendConcentrations ResultsBlendConcentrationsGet(_ResultsBlendConcentrations* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBlendConcentrations**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        Object managedTarget = gch.Target;
        return ((ResultsBlendConcentrations)(managedTarget));
    }
    #endregion


    #region ResultsBufferLevelManagementOperationsLog

    /// <summary>
    /// Frees the buffer level log handle and writes zero into the slot.
    /// </summary>
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static void ResultsBufferLevelManagementOperationsLogFree(_ResultsBufferLevelManagementOperationsLog* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBufferLevelManagementOperationsLog**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Free();
        *(_ResultsBufferLevelManagementOperationsLog**)(void**)o = (_ResultsBufferLevelManagementOperationsLog*)0;
    }

    /// <summary>
    /// Points the buffer level log handle at the new object; the slot keeps its handle value.
    /// </summary>
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static _ResultsBufferLevelManagementOperationsLog* ResultsBufferLevelManagementOperationsLogSet(_ResultsBufferLevelManagementOperationsLog* o, ResultsBufferLevelManagementOperationsLog managedObject)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBufferLevelManagementOperationsLog**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Target = managedObject;
        return o;
    }

    /// <summary>
    /// Reads the buffer level log back through the slot's handle; null when nothing is assigned.
    /// </summary>
    [SecuritySafeCritical()]
    internal static ResultsBufferLevelManagementOperationsLog ResultsBufferLevelManagementOperationsLogGet(_ResultsBufferLevelManagementOperationsLog* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBufferLevelManagementOperationsLog**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        Object managedTarget = gch.Target;
        return ((ResultsBufferLevelManagementOperationsLog)(managedTarget));
    }
    #endregion


    #region ResultsBulkTransportLogisticsStatusLog

    /// <summary>
    /// Frees the bulk transport status log handle and zeroes its slot.
    /// </summary>
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static void ResultsBulkTransportLogisticsStatusLogFree(_ResultsBulkTransportLogisticsStatusLog* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBulkTransportLogisticsStatusLog**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Free();
        *(_ResultsBulkTransportLogisticsStatusLog**)(void**)o = (_ResultsBulkTransportLogisticsStatusLog*)0;
    }

    /// <summary>
    /// Retargets the bulk transport status log handle in place and returns o.
    /// </summary>
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static _ResultsBulkTransportLogisticsStatusLog* ResultsBulkTransportLogisticsStatusLogSet(_ResultsBulkTransportLogisticsStatusLog* o, ResultsBulkTransportLogisticsStatusLog managedObject)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBulkTransportLogisticsStatusLog**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Target = managedObject;
        return o;
    }

    /// <summary>
    /// Returns the bulk transport status log held by the handle, or null when there is none.
    /// </summary>
    [SecuritySafeCritical()]
    internal static ResultsBulkTransportLogisticsStatusLog ResultsBulkTransportLogisticsStatusLogGet(_ResultsBulkTransportLogisticsStatusLog* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBulkTransportLogisticsStatusLog**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        Object managedTarget = gch.Target;
        return ((ResultsBulkTransportLogisticsStatusLog)(managedTarget));
    }
    #endregion


    #region DocFlowData

    /// <summary>
    /// Frees the DocFlowData handle and zeroes the slot. DocFlowDataSet, the matching setter, is
    /// declared further down.
    /// </summary>
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static void DocFlowDataFree(_DocFlowData* o)
    {
        IntPtr gchPtr = new IntPtr((*(_DocFlowData**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Free();
        *(_DocFlowData**)(void**)o = (_DocFlowData*)0;
    }

    /// <summary>
    /// Casts the DocFlowData handle's target to DocFlowData; an empty handle gives null.
    /// </summary>
    [SecuritySafeCritical()]
    internal static DocFlowData DocFlowDataGet(_DocFlowData* o)
    {
        IntPtr gchPtr = new IntPtr((*(_DocFlowData**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        Object managedTarget = gch.Target;
        return ((DocFlowData)(managedTarget));
    }

    /// <summary>
    /// Swaps the controller held through dst for _new_ptr. The objects are compared by reference,
    /// so resetting to the object already held does nothing and does not dispose it. Otherwise any
    /// old object is disposed, and then the new one is stored; passing null disposes the current
    /// object and stores null. Example: holding A, Reset(B) disposes A and stores B; a second
    /// Reset(B) changes nothing.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoController* dst, Controller _new_ptr)
    {
        // Casting to object forces a reference comparison, so any == overload on the managed type
        // plays no part.
        if ((object)ControllerRoot_Get((ControllerRoot*)dst) != (object)_new_ptr)
        {
            if ((object)ControllerRoot_Get((ControllerRoot*)dst) != null)
            {
                IDisposable disp = ControllerRoot_Get((ControllerRoot*)dst);
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            // The new object is stored only after Dispose returns. If Dispose throws, the old
            // object remains in place.
            ControllerRoot_Assign((ControllerRoot*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Follows the controller overload's rule for the spreadsheet references root: a
    /// reference-equal argument is a no-op, otherwise the previous object is disposed and then
    /// replaced.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoDocSpreadsheetReferences* dst, DocSpreadsheetReferences _new_ptr)
    {
        if ((object)DocSpreadsheetReferencesRoot_Get((DocSpreadsheetReferencesRoot*)dst) != (object)_new_ptr)
        {
            if ((object)DocSpreadsheetReferencesRoot_Get((DocSpreadsheetReferencesRoot*)dst) != null)
            {
                // The as cast gives null for an object that does not implement IDisposable, so
                // such an object is replaced without being disposed.
                IDisposable disp = (object)DocSpreadsheetReferencesRoot_Get((DocSpreadsheetReferencesRoot*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            DocSpreadsheetReferencesRoot_Assign((DocSpreadsheetReferencesRoot*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Reset for the buffer statistics root: dispose the old object if it differs and is
    /// disposable, then assign the new one.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsBufferStatistics* dst, ResultsBufferStatistics _new_ptr)
    {
        if ((object)BufferStatisticsRoot_Get((BufferStatisticsRoot*)dst) != (object)_new_ptr)
        {
            if ((object)BufferStatisticsRoot_Get((BufferStatisticsRoot*)dst) != null)
            {
                IDisposable disp = (object)BufferStatisticsRoot_Get((BufferStatisticsRoot*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            BufferStatisticsRoot_Assign((BufferStatisticsRoot*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Reset for the production rate diary root, with the same compare, dispose and assign order.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsNodeProductionRateDiary* dst, ResultsNodeProductionRateDiary _new_ptr)
    {
        if ((object)NodeProductionRateDiaryRoot_Get((NodeProductionRateDiaryRoot*)dst) != (object)_new_ptr)
        {
            if ((object)NodeProductionRateDiaryRoot_Get((NodeProductionRateDiaryRoot*)dst) != null)
            {
                IDisposable disp = (object)NodeProductionRateDiaryRoot_Get((NodeProductionRateDiaryRoot*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            NodeProductionRateDiaryRoot_Assign((NodeProductionRateDiaryRoot*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Reset for the demand profiles root; a reference-equal argument leaves the slot and the
    /// object untouched.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsVariableRateDemandProfiles* dst, ResultsVariableRateDemandProfiles _new_ptr)
    {
        if ((object)VariableRateDemandProfilesRoot_Get((VariableRateDemandProfilesRoot*)dst) != (object)_new_ptr)
        {
            if ((object)VariableRateDemandProfilesRoot_Get((VariableRateDemandProfilesRoot*)dst) != null)
            {
                IDisposable disp = (object)VariableRateDemandProfilesRoot_Get((VariableRateDemandProfilesRoot*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            VariableRateDemandProfilesRoot_Assign((VariableRateDemandProfilesRoot*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Reset for the material balance log root; the old object is disposed before the new one is
    /// assigned.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsMaterialBalanceLog* dst, ResultsMaterialBalanceLog _new_ptr)
    {
        if ((object)MaterialBalanceLogRoot_Get((MaterialBalanceLogRoot*)dst) != (object)_new_ptr)
        {
            if ((object)MaterialBalanceLogRoot_Get((MaterialBalanceLogRoot*)dst) != null)
            {
                IDisposable disp = (object)MaterialBalanceLogRoot_Get((MaterialBalanceLogRoot*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            MaterialBalanceLogRoot_Assign((MaterialBalanceLogRoot*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Reset for the subnet availability log root, with the same ordering.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsSubnetAvailabilityLog* dst, ResultsSubnetAvailabilityLog _new_ptr)
    {
        if ((object)SubnetAvailabilityLogRoot_Get((SubnetAvailabilityLogRoot*)dst) != (object)_new_ptr)
        {
            if ((object)SubnetAvailabilityLogRoot_Get((SubnetAvailabilityLogRoot*)dst) != null)
            {
                IDisposable disp = (object)SubnetAvailabilityLogRoot_Get((SubnetAvailabilityLogRoot*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            SubnetAvailabilityLogRoot_Assign((SubnetAvailabilityLogRoot*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Reset for the normally closed node log root, with the same ordering.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsNormallyClosedNodeLog* dst, ResultsNormallyClosedNodeLog _new_ptr)
    {
        if ((object)NormallyClosedNodeLogRoot_Get((NormallyClosedNodeLogRoot*)dst) != (object)_new_ptr)
        {
            if ((object)NormallyClosedNodeLogRoot_Get((NormallyClosedNodeLogRoot*)dst) != null)
            {
                IDisposable disp = (object)NormallyClosedNodeLogRoot_Get((NormallyClosedNodeLogRoot*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            NormallyClosedNodeLogRoot_Assign((NormallyClosedNodeLogRoot*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Reset for the rate management log root, with the same ordering.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsRateManagementOperationsLog* dst, ResultsRateManagementOperationsLog _new_ptr)
    {
        if ((object)RateManagementOperationsLogRoot_Get((RateManagementOperationsLogRoot*)dst) != (object)_new_ptr)
        {
            if ((object)RateManagementOperationsLogRoot_Get((RateManagementOperationsLogRoot*)dst) != null)
            {
                IDisposable disp = (object)RateManagementOperationsLogRoot_Get((RateManagementOperationsLogRoot*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            RateManagementOperationsLogRoot_Assign((RateManagementOperationsLogRoot*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// dst is reinterpreted as the GCHandle slot used by the Get and Set methods above, so the
    /// wrapper's first field must be that handle.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsBlendingManagementOperationsLog* dst, ResultsBlendingManagementOperationsLog _new_ptr)
    {
        if ((object)ResultsBlendingManagementOperationsLogGet((_ResultsBlendingManagementOperationsLog*)dst) != (object)_new_ptr)
        {
            if ((object)ResultsBlendingManagementOperationsLogGet((_ResultsBlendingManagementOperationsLog*)dst) != null)
            {
                IDisposable disp = (object)ResultsBlendingManagementOperationsLogGet((_ResultsBlendingManagementOperationsLog*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            // Set retargets the existing handle instead of allocating one, so dst must already
            // hold a live handle.
            ResultsBlendingManagementOperationsLogSet((_ResultsBlendingManagementOperationsLog*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Flaring log reset: a reference-equal argument is a no-op, otherwise the old log is disposed
    /// and the handle is retargeted.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsFlaringLog* dst, ResultsFlaringLog _new_ptr)
    {
        if ((object)ResultsFlaringLogGet((_ResultsFlaringLog*)dst) != (object)_new_ptr)
        {
            if ((object)ResultsFlaringLogGet((_ResultsFlaringLog*)dst) != null)
            {
                IDisposable disp = (object)ResultsFlaringLogGet((_ResultsFlaringLog*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            ResultsFlaringLogSet((_ResultsFlaringLog*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Blend concentrations reset through the handle Get and Set methods, with dispose before
    /// retarget.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsBlendConcentrations* dst, ResultsBlendConcentrations _new_ptr)
    {
        if ((object)ResultsBlendConcentrationsGet((_ResultsBlendConcentrations*)dst) != (object)_new_ptr)
        {
            if ((object)ResultsBlendConcentrationsGet((_ResultsBlendConcentrations*)dst) != null)
            {
                IDisposable disp = (object)ResultsBlendConcentrationsGet((_ResultsBlendConcentrations*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            ResultsBlendConcentrationsSet((_ResultsBlendConcentrations*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Buffer level log reset through its handle accessors, with the same no-op rule for the same
    /// object.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsBufferLevelManagementOperationsLog* dst, ResultsBufferLevelManagementOperationsLog _new_ptr)
    {
        if ((object)ResultsBufferLevelManagementOperationsLogGet((_ResultsBufferLevelManagementOperationsLog*)dst) != (object)_new_ptr)
        {
            if ((object)ResultsBufferLevelManagementOperationsLogGet((_ResultsBufferLevelManagementOperationsLog*)dst) != null)
            {
                IDisposable disp = (object)ResultsBufferLevelManagementOperationsLogGet((_ResultsBufferLevelManagementOperationsLog*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            ResultsBufferLevelManagementOperationsLogSet((_ResultsBufferLevelManagementOperationsLog*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Bulk transport status log reset through its handle accessors.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsBulkTransportLogisticsStatusLog* dst, ResultsBulkTransportLogisticsStatusLog _new_ptr)
    {
        if ((object)ResultsBulkTransportLogisticsStatusLogGet((_ResultsBulkTransportLogisticsStatusLog*)dst) != (object)_new_ptr)
        {
            if ((object)ResultsBulkTransportLogisticsStatusLogGet((_ResultsBulkTransportLogisticsStatusLog*)dst) != null)
            {
                IDisposable disp = (object)ResultsBulkTransportLogisticsStatusLogGet((_ResultsBulkTransportLogisticsStatusLog*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            ResultsBulkTransportLogisticsStatusLogSet((_ResultsBulkTransportLogisticsStatusLog*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// DocFlowData reset. It calls DocFlowDataSet, which follows below, to retarget the handle.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoDocFlowData* dst, DocFlowData _new_ptr)
    {
        if ((object)DocFlowDataGet((_DocFlowData*)dst) != (object)_new_ptr)
        {
            if ((object)DocFlowDataGet((_DocFlowData*)dst) != null)
            {
                IDisposable disp = (object)DocFlowDataGet((_DocFlowData*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            DocFlowDataSet((_DocFlowData*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Retargets the DocFlowData handle in place and returns o. AutoGcRootReset above uses it to
    /// store the replacement object.
    /// </summary>
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static _DocFlowData* DocFlowDataSet(_DocFlowData* o, DocFlowData managedObject)
    {
        IntPtr gchPtr = new IntPtr((*(_DocFlowData**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Target = managedObject;
        return o;
    }
    #endregion


    #region UtilizationResultIdentifier archive

    /// <summary>
    /// Writes or reads the array's element count and then its elements through a single archive.
    /// Bit 0 of the int at offset 24 of the archive selects the direction. When the bit is clear,
    /// the count at offset 8 of the array is written. When it is set, a count is read and the array
    /// is resized to it with SetSize(..., -1). Example: storing a 3-element array writes count 3,
    /// then 48 bytes.
    /// </summary>
    internal static void UtilizationResultIdentifierArraySerialize(_UtilizationResultIdentifierArray* o, CArchive* ar)
    {
        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            ArchiveWriteCount(ar, (uint)(*(int*)((byte*)o + 8)));
        }
        else
        {
            uint nOldSize = ArchiveReadCount(ar);
            // On loading, the array is resized before any element is read, so the buffer can hold
            // exactly nOldSize entries.
            UtilizationResultIdentifierArraySetSize(o, (int)nOldSize, -1);
        }
        // The element pointer at offset 4 is read after the resize, so on loading it points to the
        // buffer produced by SetSize.
        SerializeElements(ar, *(tagUtilizationResultIdentifier**)((byte*)o + 4), *(int*)((byte*)o + 8));
    }

    /// <summary>
    /// Copies nCount 16-byte elements between memory and the archive in chunks of at most 134217727
    /// elements. That is 2147483632 bytes per chunk, which fits in a uint. Example: 300000000
    /// elements go in chunks of 134217727, 134217727 and 31564546.
    /// </summary>
    internal static void SerializeElements(CArchive* ar, tagUtilizationResultIdentifier* pElements, int nCount)
    {
        const int ArchiveEndOfFile = 3;

        // A zero count with a null pointer is accepted and transfers nothing; a non-zero count
        // with a null pointer throws.
        if (((nCount != 0) && (pElements == null)))
        {
            AfxThrowInvalidArgException();
        }
        // Uses the same direction bit as the caller: clear writes, set reads.
        if (((*(int*)((byte*)ar + 24) & 1) == 0))
        {
            uint nByteCnt = ((uint)(nCount));
            tagUtilizationResultIdentifier* p = pElements;
            while ((nByteCnt > 0))
            {
                // The chunk is capped before multiplying by 16, so nActBytes cannot overflow a
                // uint.
                uint nCurByteCnt = (nByteCnt >= 134217727u) ? 134217727u : nByteCnt;
                uint nActBytes = nCurByteCnt * 16u;
                ArchiveWrite(ar, ((void*)(p)), nActBytes);
                nByteCnt = (nByteCnt - nCurByteCnt);
                // Advances by bytes, matching the byte count just transferred.
                p = (tagUtilizationResultIdentifier*)((byte*)p + nActBytes);
            }
        }
        else
        {
            uint nByteCnt = ((uint)(nCount));
            tagUtilizationResultIdentifier* p = pElements;
            while ((nByteCnt > 0))
            {
                uint nCurByteCnt = (nByteCnt >= 134217727u) ? 134217727u : nByteCnt;
                uint nActBytes = nCurByteCnt * 16u;
                // A short read means the archive held fewer than nActBytes remaining bytes. It is
                // raised as an archive exception with the ArchiveEndOfFile code, and elements
                // already read stay in the buffer.
                if (ArchiveRead(ar, ((void*)(p)), nActBytes) != nActBytes)
                {
                    AfxThrowArchiveException(ArchiveEndOfFile, null);
                    return;
                }
                nByteCnt = (nByteCnt - nCurByteCnt);
                p = (tagUtilizationResultIdentifier*)((byte*)p + nActBytes);
            }
        }
    }
    #endregion


    #region ResultsBufferEfficiency

    /// <summary>
    /// Frees the buffer efficiency handle and zeroes its slot.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static void ResultsBufferEfficiencyFree(_ResultsBufferEfficiency* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBufferEfficiency**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Free();
        *(_ResultsBufferEfficiency**)(void**)o = (_ResultsBufferEfficiency*)0;
    }

    /// <summary>
    /// Retargets the buffer efficiency handle without changing the slot's value.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static _ResultsBufferEfficiency* ResultsBufferEfficiencySet(_ResultsBufferEfficiency* o, ResultsBufferEfficiency managedObject)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBufferEfficiency**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Target = managedObject;
        return o;
    }

    /// <summary>
    /// Returns the buffer efficiency object from its handle, or null when the handle has no target.
    /// </summary>
    [SecuritySafeCritical()]
    internal static ResultsBufferEfficiency ResultsBufferEfficiencyGet(_ResultsBufferEfficiency* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBufferEfficiency**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        Object managedTarget = gch.Target;
        return ((ResultsBufferEfficiency)(managedTarget));
    }
    #endregion


    #region ResultsPlantPerformanceSummary

    /// <summary>
    /// Frees the plant performance summary handle and zeroes its slot.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static void ResultsPlantPerformanceSummaryFree(_ResultsPlantPerformanceSummary* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsPlantPerformanceSummary**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Free();
        *(_ResultsPlantPerformanceSummary**)(void**)o = (_ResultsPlantPerformanceSummary*)0;
    }

    /// <summary>
    /// Retargets the plant performance summary handle in place and returns o.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static _ResultsPlantPerformanceSummary* ResultsPlantPerformanceSummarySet(_ResultsPlantPerformanceSummary* o, ResultsPlantPerformanceSummary managedObject)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsPlantPerformanceSummary**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Target = managedObject;
        return o;
    }

    /// <summary>
    /// Reads the plant performance summary back through its handle; an empty handle gives null.
    /// </summary>
    [SecuritySafeCritical()]
    internal static ResultsPlantPerformanceSummary ResultsPlantPerformanceSummaryGet(_ResultsPlantPerformanceSummary* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsPlantPerformanceSummary**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        Object managedTarget = gch.Target;
        return ((ResultsPlantPerformanceSummary)(managedTarget));
    }
    #endregion


    #region ResultsDistributionMaterialBalanceTable

    /// <summary>
    /// Frees the material balance table handle and zeroes its slot.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static void ResultsDistributionMaterialBalanceTableFree(_ResultsDistributionMaterialBalanceTable* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsDistributionMaterialBalanceTable**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Free();
        *(_ResultsDistributionMaterialBalanceTable**)(void**)o = (_ResultsDistributionMaterialBalanceTable*)0;
    }

    /// <summary>
    /// Retargets the material balance table handle in place.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static _ResultsDistributionMaterialBalanceTable* ResultsDistributionMaterialBalanceTableSet(_ResultsDistributionMaterialBalanceTable* o, ResultsDistributionMaterialBalanceTable managedObject)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsDistributionMaterialBalanceTable**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Target = managedObject;
        return o;
    }

    /// <summary>
    /// Returns the material balance table held by the handle, or null.
    /// </summary>
    [SecuritySafeCritical()]
    internal static ResultsDistributionMaterialBalanceTable ResultsDistributionMaterialBalanceTableGet(_ResultsDistributionMaterialBalanceTable* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsDistributionMaterialBalanceTable**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        Object managedTarget = gch.Target;
        return ((ResultsDistributionMaterialBalanceTable)(managedTarget));
    }
    #endregion


    #region ResultsBulkTransportUtilizationStatistics

    /// <summary>
    /// Frees the utilization statistics handle and zeroes its slot.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static void ResultsBulkTransportUtilizationStatisticsFree(_ResultsBulkTransportUtilizationStatistics* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBulkTransportUtilizationStatistics**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Free();
        *(_ResultsBulkTransportUtilizationStatistics**)(void**)o = (_ResultsBulkTransportUtilizationStatistics*)0;
    }

    /// <summary>
    /// Retargets the utilization statistics handle in place and returns o.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static _ResultsBulkTransportUtilizationStatistics* ResultsBulkTransportUtilizationStatisticsSet(_ResultsBulkTransportUtilizationStatistics* o, ResultsBulkTransportUtilizationStatistics managedObject)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBulkTransportUtilizationStatistics**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Target = managedObject;
        return o;
    }

    /// <summary>
    /// Returns the utilization statistics held by the handle, or null.
    /// </summary>
    [SecuritySafeCritical()]
    internal static ResultsBulkTransportUtilizationStatistics ResultsBulkTransportUtilizationStatisticsGet(_ResultsBulkTransportUtilizationStatistics* o)
    {
        IntPtr gchPtr = new IntPtr((*(_ResultsBulkTransportUtilizationStatistics**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        Object managedTarget = gch.Target;
        return ((ResultsBulkTransportUtilizationStatistics)(managedTarget));
    }

    /// <summary>
    /// Buffer efficiency reset: no-op for the same object, otherwise dispose the old object if it
    /// is disposable, then retarget.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsBufferEfficiency* dst, ResultsBufferEfficiency _new_ptr)
    {
        if ((object)ResultsBufferEfficiencyGet((_ResultsBufferEfficiency*)dst) != (object)_new_ptr)
        {
            if ((object)ResultsBufferEfficiencyGet((_ResultsBufferEfficiency*)dst) != null)
            {
                IDisposable disp = (object)ResultsBufferEfficiencyGet((_ResultsBufferEfficiency*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            ResultsBufferEfficiencySet((_ResultsBufferEfficiency*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Plant performance summary reset, using the same compare, dispose and retarget order.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsPlantPerformanceSummary* dst, ResultsPlantPerformanceSummary _new_ptr)
    {
        if ((object)ResultsPlantPerformanceSummaryGet((_ResultsPlantPerformanceSummary*)dst) != (object)_new_ptr)
        {
            if ((object)ResultsPlantPerformanceSummaryGet((_ResultsPlantPerformanceSummary*)dst) != null)
            {
                IDisposable disp = (object)ResultsPlantPerformanceSummaryGet((_ResultsPlantPerformanceSummary*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            ResultsPlantPerformanceSummarySet((_ResultsPlantPerformanceSummary*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Material balance table reset, using the same order.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsDistributionMaterialBalanceTable* dst, ResultsDistributionMaterialBalanceTable _new_ptr)
    {
        if ((object)ResultsDistributionMaterialBalanceTableGet((_ResultsDistributionMaterialBalanceTable*)dst) != (object)_new_ptr)
        {
            if ((object)ResultsDistributionMaterialBalanceTableGet((_ResultsDistributionMaterialBalanceTable*)dst) != null)
            {
                IDisposable disp = (object)ResultsDistributionMaterialBalanceTableGet((_ResultsDistributionMaterialBalanceTable*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            ResultsDistributionMaterialBalanceTableSet((_ResultsDistributionMaterialBalanceTable*)dst, _new_ptr);
        }
    }

    /// <summary>
    /// Utilization statistics reset, using the same order.
    /// </summary>
    internal static void AutoGcRootReset(msclr.AutoResultsBulkTransportUtilizationStatistics* dst, ResultsBulkTransportUtilizationStatistics _new_ptr)
    {
        if ((object)ResultsBulkTransportUtilizationStatisticsGet((_ResultsBulkTransportUtilizationStatistics*)dst) != (object)_new_ptr)
        {
            if ((object)ResultsBulkTransportUtilizationStatisticsGet((_ResultsBulkTransportUtilizationStatistics*)dst) != null)
            {
                IDisposable disp = (object)ResultsBulkTransportUtilizationStatisticsGet((_ResultsBulkTransportUtilizationStatistics*)dst) as IDisposable;
                if (disp != null)
                {
                    disp.Dispose();
                }
            }
            ResultsBulkTransportUtilizationStatisticsSet((_ResultsBulkTransportUtilizationStatistics*)dst, _new_ptr);
        }
    }
    #endregion


    #region CStringList

    /// <summary>
    /// Returns a pointer to the string in the node that *rPosition refers to, and moves *rPosition
    /// to the next node. The node's first pointer field is taken as the link, and the string lies 8
    /// bytes into the node. When the last node's link is null, the position becomes null and the
    /// caller's loop stops; calling again then throws.
    /// </summary>
    internal static ATL.CStringW* CStringList_GetNext(CStringList* o, __POSITION** rPosition)
    {
        CStringList.CNode* pNode = *(CStringList.CNode**)rPosition;
        if ((pNode == null))
        {
            AfxThrowInvalidArgException();
        }
        *rPosition = *(__POSITION**)pNode;
        // The position has already advanced when the current element is returned, so the caller
        // holds the next position along with the current string.
        return (ATL.CStringW*)((byte*)pNode + 8);
    }
    #endregion


    #region COleDateTime

    /// <summary>
    /// Subtracts date from lhs and writes the difference and a status into pSpan, which it returns.
    /// Each date's double is first put on a continuous scale. Values above the small negative
    /// threshold are used unchanged, and lower values become 2*ceil(t) - t. Example: lhs 2.5 stays
    /// 2.5, date -1.25 becomes -0.75, and the span is 3.25.
    /// </summary>
    internal static ATL.COleDateTimeSpan* COleDateTime_operator_sub(ATL.COleDateTime* lhs, ATL.COleDateTimeSpan* pSpan, ATL.COleDateTime* date)
    {
        const int SpanStatusValid = 0;
        const int SpanStatusInvalid = 1;

        double t1 = *(double*)lhs;
        double t2;
        if ((t1 > -5.787037037037037e-06))
        {
            t2 = t1;
        }
        else
        {
            double temp2 = Math.Ceiling(t1);
            // Mirrors the fraction around the ceiling. For t = -3.5, ceil is -3 and the result is
            // -3 - (-0.5) = -2.5.
            t2 = (temp2 - (t1 - temp2));
        }
        double others = *(double*)date;
        double t3;
        if ((others > -5.787037037037037e-06))
        {
            t3 = others;
        }
        else
        {
            double temp3 = Math.Ceiling(others);
            t3 = (temp3 - (others - temp3));
        }
        // The difference is stored as the span's first double, and its status int sits 8 bytes
        // after it.
        double t5 = (t2 - t3);
        *(double*)pSpan = t5;
        *(int*)((byte*)pSpan + 8) = SpanStatusValid;
        // The status starts as valid and becomes invalid only when the difference lies outside
        // ±3615897; exactly 3615897 stays valid.
        if (((t5 < -3615897.0) || (t5 > 3615897.0)))
        {
            *(int*)((byte*)pSpan + 8) = SpanStatusInvalid;
        }
        return pSpan;
    }
    #endregion


    #region COleDataObject

    /// <summary>
    /// The destructor only forwards to COleDataObjectRelease.
    /// </summary>
    internal static void COleDataObject_Destruct(COleDataObject* o)
    {
        COleDataObjectRelease(o);
    }
    #endregion


    #region TransferPackage

    /// <summary>
    /// Replaces itemList's contents with one of two lists embedded in the package. pl0 selects the
    /// list at offset 280, and any other level selects the list at offset 308.
    /// </summary>
    internal static void COLETransferPackage_GetItemList(COLETransferPackage* o, COLETransferPackage.PackageLevel listChoice, CSerObjList* itemList)
    {
        ObListRemoveAll((CObList*)itemList);
        CSerObjList* pSource;
        if ((COLETransferPackage.PackageLevel.pl0 == listChoice))
        {
            pSource = (CSerObjList*)((byte*)o + 280);
        }
        else
        {
            pSource = (CSerObjList*)((byte*)o + 308);
        }
        // RemoveAll ran first, so after this call itemList holds only what comes from pSource and
        // nothing from earlier calls.
        ObListAddTail((CObList*)itemList, (CObList*)pSource);
    }
    #endregion


    #region CWPFView

    internal static void CWPFView_OnDraw(CWPFView* o, CDC* pDC)
    {
    }
    #endregion


    #region CRBDDoc

    /// <summary>
    /// Rounds the double at offset 1424 up and casts the result to int. For example, 2.1 gives 3,
    /// 3.0 stays 3, and -2.7 gives -2 because Ceiling moves towards positive infinity.
    /// </summary>
    internal static int CRBDDocGetRoundedUpValue(CRBDDoc* o)
    {
        return (int)Math.Ceiling(*(double*)((byte*)o + 1424));
    }
    #endregion


    #region ParallelBlockGridView CView members

    /// <summary>
    /// Allocates 416 bytes, runs the view constructor on them and returns the view as a CObject
    /// pointer. A null allocation gives null without running the constructor. If the constructor
    /// throws, the finally block passes pMemory and CParallelBlockGridViewDelete to the unwind
    /// helper, and the exception continues to the caller.
    /// </summary>
    internal static CObject* CParallelBlockGridView_CreateObject()
    {
        CParallelBlockGridView* pMemory = (CParallelBlockGridView*)@new(416u);
        bool constructed = false;
        CParallelBlockGridView* pView;
        try
        {
            if (pMemory != null)
            {
                pView = CParallelBlockGridViewConstruct(pMemory);
            }
            else
            {
                pView = null;
            }
            // This flag is set only after construction returns. Reaching finally with it still
            // false therefore means the constructor threw.
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&CParallelBlockGridViewDelete), (void*)pMemory);
            }
        }
        return ((CObject*)(pView));
    }

    /// <summary>
    /// Returns the class-wide runtime class record; no instance is involved.
    /// </summary>
    internal static CRuntimeClass* CParallelBlockGridViewGetRuntimeClass()
    {
        return CParallelBlockGridViewGetThisClass();
    }

    /// <summary>
    /// o is ignored; every instance gets the same map from CParallelBlockGridViewGetThisMessageMap.
    /// </summary>
    internal static AFX_MSGMAP* CParallelBlockGridView_GetMessageMap(CParallelBlockGridView* o)
    {
        return CParallelBlockGridViewGetThisMessageMap();
    }
    #endregion


    #region CObList

    /// <summary>
    /// These three destructors treat their argument as a CObList and forward to ObListDestruct, so
    /// each list type is laid out starting with a CObList.
    /// </summary>
    internal static void SerObjListDestruct(CSerObjList* o)
    {
        ObListDestruct((CObList*)o);
    }

    internal static void ListBaseDestruct(__List_base* o)
    {
        ObListDestruct((CObList*)o);
    }

    internal static void ListDestruct(_List* o)
    {
        ObListDestruct((CObList*)o);
    }

    /// <summary>
    /// Returns 18 for every view, whatever o is.
    /// </summary>
    internal static uint CParallelBlockGridView_GetCtrlType(CParallelBlockGridView* o)
    {
        return 18u;
    }

    /// <summary>
    /// Appends a single element through ObListAddTail and passes on the position it returns.
    /// </summary>
    internal static __POSITION* AddTail(__List_base* thisptr, CObject* newElement)
    {
        return ObListAddTail((CObList*)thisptr, newElement);
    }
    #endregion


    #region FrameworkElement

    /// <summary>
    /// Reads the slot's handle and casts its target to FrameworkElement. A null target gives null,
    /// and a non-element target throws.
    /// </summary>
    [SecuritySafeCritical()]
    internal static System.Windows.FrameworkElement _ManagedFrameworkElementGetPtr(_FrameworkElement* p)
    {
        IntPtr gchPtr = new IntPtr((*(_FrameworkElement**)(void**)p));
        GCHandle gch = (GCHandle)gchPtr;
        return ((System.Windows.FrameworkElement)(gch.Target));
    }

    /// <summary>
    /// Gives the same result as _ManagedFrameworkElementGetPtr for the same slot.
    /// </summary>
    [SecuritySafeCritical()]
    internal static System.Windows.FrameworkElement _ManagedFrameworkElementGetObject(_FrameworkElement* p)
    {
        IntPtr gchPtr = new IntPtr((*(_FrameworkElement**)(void**)p));
        GCHandle gch = (GCHandle)gchPtr;
        return ((System.Windows.FrameworkElement)(gch.Target));
    }
    #endregion


    #region ParallelBlockGridView delegate proxy

    /// <summary>
    /// Returns the delegate proxy kept in the handle at offset 4 of the factory, creating it on
    /// first use for pNativeTarget. A proxy is created only while the handle's target is null.
    /// Later calls therefore return the first proxy even if pNativeTarget differs.
    /// DelegateProxyInit must have set up the handle.
    /// </summary>
    internal static CParallelBlockGridView.delegate_proxy_type GetDelegateProxy(msclr.delegate_map.@internal.ParallelBlockGridViewProxyFactory* o, CParallelBlockGridView* pNativeTarget)
    {
        _DelegateProxyHandle* proxyHandle = (_DelegateProxyHandle*)((byte*)o + 4);
        // A freshly initialized handle has no target, which is what this null test detects.
        if ((DelegateProxyGet(proxyHandle) == null))
        {
            DelegateProxySet(proxyHandle, new CParallelBlockGridView.delegate_proxy_type(pNativeTarget));
        }
        return DelegateProxyGet(proxyHandle);
    }

    [SecuritySafeCritical()]
    [DebuggerStepThrough()]
    internal static _DelegateProxyHandle* DelegateProxyInit(_DelegateProxyHandle* o)
    {
        // Allocates a handle with no target and stores its value in o. Get returns null on this
        // slot until Set assigns a proxy.
        IntPtr handle = (IntPtr)GCHandle.Alloc(null);
        *(void**)o = handle.ToPointer();
        return o;
    }

    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static void DelegateProxyFree(_DelegateProxyHandle* o)
    {
        // Releases the proxy handle and zeroes the slot; the factory must not use it afterwards.
        IntPtr gchPtr = new IntPtr((*(_DelegateProxyHandle**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Free();
        *(_DelegateProxyHandle**)(void**)o = (_DelegateProxyHandle*)0;
    }

    /// <summary>
    /// Retargets the proxy handle in place and returns o. GetDelegateProxy relies on this to fill
    /// an empty handle.
    /// </summary>
    [DebuggerStepThrough()]
    [SecurityCritical()]
    internal static _DelegateProxyHandle* DelegateProxySet(_DelegateProxyHandle* o, CParallelBlockGridView.delegate_proxy_type managedObject)
    {
        IntPtr gchPtr = new IntPtr((*(_DelegateProxyHandle**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        gch.Target = managedObject;
        return o;
    }

    /// <summary>
    /// Casts the proxy handle's target to the proxy type; null before the first Set.
    /// </summary>
    [SecuritySafeCritical()]
    internal static CParallelBlockGridView.delegate_proxy_type DelegateProxyGet(_DelegateProxyHandle* o)
    {
        IntPtr gchPtr = new IntPtr((*(_DelegateProxyHandle**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        return ((CParallelBlockGridView.delegate_proxy_type)(gch.Target));
    }

    /// <summary>
    /// Gives the same result as DelegateProxyGet for the same slot.
    /// </summary>
    [SecuritySafeCritical()]
    internal static CParallelBlockGridView.delegate_proxy_type DelegateProxyGetObject(_DelegateProxyHandle* o)
    {
        IntPtr gchPtr = new IntPtr((*(_DelegateProxyHandle**)(void**)o));
        GCHandle gch = (GCHandle)gchPtr;
        return ((CParallelBlockGridView.delegate_proxy_type)(gch.Target));
    }
    #endregion


    #region CDescriptiveDataNode collections

    /// <summary>
    /// Appends newElement and returns its index. The current size at offset 8 becomes the index,
    /// the array grows by one, and the element is assigned into the 68-byte entry at that index,
    /// counted from the data pointer at offset 4. Example: size 3 becomes 4, the element goes at
    /// byte 204, and 3 is returned.
    /// </summary>
    internal static int DescriptiveDataNodeArrayAdd(_DescriptiveDataNodeArray* thisptr, CDescriptiveDataNode* newElement)
    {
        int nIndex = *(int*)((byte*)thisptr + 8);
        if ((nIndex < 0))
        {
            AfxThrowInvalidArgException();
        }
        DescriptiveDataNodeArraySetSize(thisptr, (nIndex + 1), -1);
        // The data pointer is read after SetSize, so the assignment lands in the resized buffer.
        DescriptiveDataNodeAssign((CDescriptiveDataNode*)(*(byte**)((byte*)thisptr + 4) + nIndex * 68), newElement);
        return nIndex;
    }

    /// <summary>
    /// Empties the list by resetting its bookkeeping. The count at offset 12 and the pointers at
    /// offsets 16, 8 and 4 are zeroed, then the block chain at offset 20 is freed and its pointer
    /// cleared.
    /// </summary>
    internal static void DataNodeListRemoveAll(_DataNodeList* thisptr)
    {
        void* node = *(void**)((byte*)thisptr + 4);
        while ((node != null))
        {
            node = *(void**)node;
        }
        *(int*)((byte*)thisptr + 12) = 0;
        *(void**)((byte*)thisptr + 16) = null;
        *(void**)((byte*)thisptr + 8) = null;
        *(void**)((byte*)thisptr + 4) = null;
        // The chain pointer is handed to PlexFreeDataChain before being zeroed; zeroing it first
        // would lose the chain.
        PlexFreeDataChain(*(CPlex**)((byte*)thisptr + 20));
        *(void**)((byte*)thisptr + 20) = null;
    }

    /// <summary>
    /// Stores newElement at nIndex and grows the array to nIndex + 1 when nIndex is past the end.
    /// Example: with size 2, index 5 resizes to 6 and writes at byte 340. An index below the size
    /// just overwrites that entry, and a negative index throws.
    /// </summary>
    internal static void DescriptiveDataNodeArraySetAtGrow(_DescriptiveDataNodeArray* thisptr, int nIndex, CDescriptiveDataNode* newElement)
    {
        if ((nIndex < 0))
        {
            AfxThrowInvalidArgException();
        }
        int nArraySize = *(int*)((byte*)thisptr + 8);
        if ((nIndex >= nArraySize))
        {
            DescriptiveDataNodeArraySetSize(thisptr, (nIndex + 1), -1);
        }
        DescriptiveDataNodeAssign((CDescriptiveDataNode*)(*(byte**)((byte*)thisptr + 4) + nIndex * 68), newElement);
    }
    #endregion


    #region CString

    /// <summary>
    /// Compares a CString with the character string that pElement2 points to. Returns 1 when
    /// CStringCompare gives 0 and 0 otherwise, so it reports equality, not order. A null pointer in
    /// either argument throws before any comparison.
    /// </summary>
    internal static int CompareElements(ATL.CStringW* pElement1, char** pElement2)
    {
        if (pElement1 == null || pElement2 == null)
        {
            AfxThrowInvalidArgException();
        }
        char* psz = *pElement2;
        return (CStringCompare(pElement1, psz) == 0) ? 1 : 0;
    }
    #endregion


    #region CDocumentXML

    /// <summary>
    /// Copies tagRoots into the tag array embedded at offset 4 of the document, through
    /// TagArrayCopy.
    /// </summary>
    internal static void CDocumentXMLSetTagRoots(CDocumentXML* o, CTagArray* tagRoots)
    {
        TagArrayCopy((_TagArrayBase*)((byte*)o + 4), (_TagArrayBase*)tagRoots);
    }
    #endregion
}

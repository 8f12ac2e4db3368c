/*
 * Low-level helpers that reach into native object layouts by byte offset. They move arrays through
 * a CArchive in chunks, give bounds-checked element access, resize pointer-plus-count arrays, set
 * up a hash table, compare records by a float key, read small fields, and wrap managed results
 * objects in GCHandles so native memory can hold them. The arrays share one layout: the data
 * pointer is at offset 4 and the element count at offset 8, and the resize code adds capacity at
 * 12 and grow step at 16. The handle wrappers follow one life cycle: Construct or Create allocates
 * a handle and stores it in the first 4 bytes of the slot, Get, Set, Attach, Assign and Release
 * read or change its target, and Free returns the handle to the runtime and zeroes the slot.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using CYLATRO.ResultsViewer;
using msclr;

internal partial class Module1
{
	/// <summary>
	/// Moves nCount 4-byte pointer slots between the archive and pElements in chunks. Bit 0 of the
	/// int at offset 24 of ar decides the routine: ita when the bit is clear, isz when it is set.
	/// Only the isz path checks how many bytes were handled.
	/// </summary>
	internal static unsafe void SerializeElements(CArchive* ar, CSubNetwork** pElements, int nCount)
	{
		// A null array is accepted only when there is nothing to move; with nCount 0 both loops
		// are skipped and neither ita nor isz is called.
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		if ((*(int*)((nint)ar + 24) & 1) == 0)
		{
			uint remaining = (uint)nCount;
			CSubNetwork** cursor = pElements;
			if ((uint)nCount > 0u)
			{
				do
				{
					// Chunks are capped at 536,870,911 elements, so the byte count chunk << 2 is
					// at most 2,147,483,644 and cannot wrap a uint. With nCount 600,000,000 the
					// loop runs twice: first 536,870,911 elements, then 63,129,089.
					uint chunk = ((remaining < 536870911u) ? remaining : 536870911u);
					ita(ar, cursor, chunk << 2);
					remaining -= chunk;
					// Advances by the whole chunk of 4-byte slots, the pointer width this layout
					// assumes throughout, so the next call continues right after the bytes just
					// handled.
					cursor = (CSubNetwork**)((nint)cursor + (nint)(chunk * 4));
				}
				while (remaining > 0u);
			}
			return;
		}
		uint left = (uint)nCount;
		CSubNetwork** position = pElements;
		if ((uint)nCount > 0u)
		{
			do
			{
				// Same chunk cap as the other branch, so count * 4u cannot overflow.
				uint count = ((left < 536870911u) ? left : 536870911u);
				uint byteCount = count * 4u;
				uint bytesRead = isz(ar, position, byteCount);
				// If isz returns fewer bytes than requested, the transfer stops with an archive
				// exception and the remaining chunks are not attempted.
				if (bytesRead != byteCount)
				{
					AfxThrowArchiveException(3, 0);
					return;
				}
				left -= count;
				position = (CSubNetwork**)((nint)position + (nint)(count * 4));
			}
			while (left > 0u);
		}
	}

	/// <summary>
	/// Returns the address of entry nIndex, with 8-byte entries, in an array whose data pointer is
	/// the int at offset 4 and whose count is the int at offset 8. Index 3 gives data + 24.
	/// </summary>
	internal static unsafe tagStringValuePair* StringValuePairArray_ElementAt(hv* self, int nIndex)
	{
		// The valid range is 0 to count - 1. A negative index, an index at or past the count, and
		// any index on an empty array all go to AfxThrowInvalidArgException.
		if (nIndex >= 0 && nIndex < *(int*)((nint)self + 8))
		{
			return (tagStringValuePair*)(nIndex * 8 + *(int*)((nint)self + 4));
		}
		AfxThrowInvalidArgException();
		return null;
	}

	/// <summary>
	/// Same bounds check as StringValuePairArray_ElementAt, with 52-byte entries.
	/// </summary>
	internal static unsafe TRANSPORTSTATEENTRYtag* TransportStateEntryArray_ElementAt(hw* self, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *(int*)((nint)self + 8))
		{
			// Entry nIndex starts nIndex * 52 bytes in, so index 2 is at data + 104.
			return (TRANSPORTSTATEENTRYtag*)(nIndex * 52 + *(int*)((nint)self + 4));
		}
		AfxThrowInvalidArgException();
		return null;
	}

	/// <summary>
	/// Resizes an array of 20-byte ProductFlow entries (data at offset 4, size at 8, capacity at
	/// 12, grow step at 16). New entries are zero-filled bytes rather than constructed objects, and
	/// existing entries move by raw memory copy.
	/// </summary>
	internal static unsafe void ProductFlowArray_SetSize(hx* self, int nNewSize, int nGrowBy)
	{
		if (nNewSize < 0)
		{
			AfxThrowInvalidArgException();
		}
		// A negative nGrowBy, such as -1, leaves the stored grow step unchanged. Zero or more
		// replaces it before any sizing code below reads it.
		if (nGrowBy >= 0)
		{
			*(int*)((nint)self + 16) = nGrowBy;
		}
		// A new size of zero releases the buffer and resets both size and capacity, so the next
		// non-zero call takes the fresh-allocation path.
		if (nNewSize == 0)
		{
			uint oldData = (uint)(*(int*)((nint)self + 4));
			if (oldData != 0)
			{
				OperatorDeleteArray(oldData);
				*(int*)((nint)self + 4) = 0;
			}
			*(int*)((nint)self + 12) = 0;
			*(int*)((nint)self + 8) = 0;
			return;
		}
		uint data = (uint)(*(int*)((nint)self + 4));
		// The first allocation reserves the larger of the request and the grow step. nNewSize 10
		// with grow step 32 gives capacity 32, 640 zeroed bytes, and size 10.
		if (data == 0)
		{
			int growBy = *(int*)((nint)self + 16);
			int capacity = ((nNewSize > growBy) ? nNewSize : growBy);
			uint byteCount = (uint)(capacity * 20);
			void* buffer = OperatorNewArray(byteCount);
			*(int*)((nint)self + 4) = (int)buffer;
			memset(buffer, 0, byteCount);
			*(int*)((nint)self + 8) = nNewSize;
			*(int*)((nint)self + 12) = capacity;
			return;
		}
		int maxSize = *(int*)((nint)self + 12);
		// Within capacity no memory moves. Growing from size 6 to 9 zeroes entries 6 through 8,
		// which is 60 bytes. Shrinking only lowers the size and leaves the dropped entries' bytes
		// in place.
		if (nNewSize <= maxSize)
		{
			int size = *(int*)((nint)self + 8);
			if (nNewSize > size)
			{
				memset((void*)(size * 20 + (int)data), 0, (uint)((nNewSize - size) * 20));
			}
			*(int*)((nint)self + 8) = nNewSize;
			return;
		}
		int growStep = *(int*)((nint)self + 16);
		// A grow step of 0 means one eighth of the current size, clamped to 4 through 1024. Size
		// 100 gives 12, size 16 gives 4, and size 20,000 gives 1024.
		if (growStep == 0)
		{
			int eighth = *(int*)((nint)self + 8) / 8;
			growStep = ((eighth < 4) ? 4 : ((eighth > 1024) ? 1024 : eighth));
		}
		int grownSize = growStep + maxSize;
		// The new capacity is the larger of the request and capacity plus step. With size and
		// capacity 100, step 12 and nNewSize 101, capacity becomes 112: 2,240 bytes are allocated,
		// 2,000 are copied, and only the 20 bytes of entry 100 are zeroed. Entries 101 to 111 get
		// zeroed later by the in-capacity path if the size grows into them.
		int newMax = ((nNewSize >= grownSize) ? nNewSize : grownSize);
		// Throws when the computed capacity would be smaller than the current one.
		if (newMax < maxSize)
		{
			AfxThrowInvalidArgException();
		}
		uint newByteCount = (uint)(newMax * 20);
		ProductFlow* newData = (ProductFlow*)OperatorNewArray(newByteCount);
		// The copy covers only the current size, not the whole old capacity. AfxCrtErrorCheck
		// turns a failing memcpy_s result into an exception before the old buffer is freed.
		AfxCrtErrorCheck(memcpy_s(newData, newByteCount, (void*)(*(int*)((nint)self + 4)), (uint)(*(int*)((nint)self + 8) * 20)));
		int oldSize = *(int*)((nint)self + 8);
		memset((void*)((nint)newData + (nint)(oldSize * 20)), 0, (uint)((nNewSize - oldSize) * 20));
		// The old buffer is released only after its contents are copied, and the three fields are
		// rewritten after that, so on return the object refers only to the new buffer.
		OperatorDeleteArray((uint)(*(int*)((nint)self + 4)));
		*(int*)((nint)self + 4) = (int)newData;
		*(int*)((nint)self + 8) = nNewSize;
		*(int*)((nint)self + 12) = newMax;
	}

	/// <summary>
	/// Same bounds check as StringValuePairArray_ElementAt, with 8-byte entries.
	/// </summary>
	internal static unsafe CDFTablDictEntry* DFTablDictEntryArray_ElementAt(np* self, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *(int*)((nint)self + 8))
		{
			return (CDFTablDictEntry*)(nIndex * 8 + *(int*)((nint)self + 4));
		}
		AfxThrowInvalidArgException();
		return null;
	}

	internal static unsafe sbyte** frv(sbyte** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies the 4-byte value at value into the slot at _Ptr when _Ptr is non-null. A null _Ptr
	/// skips the store and still counts as success.
	/// </summary>
	internal static unsafe void frw(std.nw* _Al, sbyte** _Ptr, sbyte** value)
	{
		sbyte** target = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)value;
			}
			constructed = true;
		}
		finally
		{
			// The flag is set only after the store, so delete(target, _Ptr) runs only if the store
			// throws. On the normal path nothing is released.
			if (!constructed)
			{
				delete(target, _Ptr);
			}
		}
	}

	internal static unsafe void frx(std.nw* _Al, sbyte** _Ptr)
	{
	}

	/// <summary>
	/// Discards any existing bucket table at offset 4, then, if bAllocNow is non-zero, allocates a
	/// zeroed table of hashSize 4-byte buckets. The bucket count at offset 8 is recorded in both
	/// cases.
	/// </summary>
	internal static unsafe void UIntMap_InitHashTable(tc* self, uint hashSize, int bAllocNow)
	{
		uint oldTable = (uint)(*(int*)((nint)self + 4));
		// Freeing first means a repeat call does not keep the old table. The slot is zeroed so
		// that, when bAllocNow is 0, the map holds 0 rather than a freed pointer.
		if (oldTable != 0)
		{
			OperatorDeleteArray(oldTable);
			*(int*)((nint)self + 4) = 0;
		}
		if (bAllocNow != 0)
		{
			// A hashSize up to 1,073,741,823 requests hashSize * 4 bytes, so 17 buckets take 68
			// bytes. Any larger count would wrap, so the request becomes uint.MaxValue instead.
			uint byteCount = ((hashSize <= 1073741823) ? (hashSize << 2) : uint.MaxValue);
			void* ptr = OperatorNewArray(byteCount);
			*(int*)((nint)self + 4) = (int)ptr;
			// The slot is written before the null test, so if allocation fails it already holds 0
			// when the exception is thrown.
			if (ptr == null)
			{
				AfxThrowInvalidArgException();
			}
			memset(ptr, 0, hashSize << 2);
		}
		*(int*)((nint)self + 8) = (int)hashSize;
	}

	/// <summary>
	/// Same steps as frw: the 4-byte value goes into a non-null slot, and delete(target, _Ptr) is
	/// reached only when the store throws.
	/// </summary>
	internal static unsafe void fsb(std.nw* allocator, sbyte** _Ptr, sbyte** value)
	{
		sbyte** target = _Ptr;
		bool constructed = false;
		try
		{
			if (_Ptr != null)
			{
				*(int*)_Ptr = *(int*)value;
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				delete(target, _Ptr);
			}
		}
	}

	internal static unsafe void fsc(std.nw* allocator, sbyte** _Ptr)
	{
	}

	/// <summary>
	/// Writes key into the first 4 bytes of the association and returns the same pointer, so the
	/// call can be chained.
	/// </summary>
	internal static unsafe tc.CAssoc* fsd(tc.CAssoc* self, uint key)
	{
		*(int*)self = (int)key;
		return self;
	}

	/// <summary>
	/// Same as fsd for a pair: keyval goes to the first 4 bytes.
	/// </summary>
	internal static unsafe tc.CPair* fse(tc.CPair* self, uint keyval)
	{
		*(int*)self = (int)keyval;
		return self;
	}

	/// <summary>
	/// Reads the count at offset 8, the same offset the element accessors above check indexes
	/// against.
	/// </summary>
	internal static unsafe int CDWordArray_GetSize(CDWordArray* self)
	{
		return *(int*)((nint)self + 8);
	}

	internal static unsafe void ftr()
	{
		_atexit_m(&fts);
	}

	/// <summary>
	/// cgf is set only after eqd returns, so an exception from eqd leaves it false.
	/// </summary>
	internal static unsafe void ftt()
	{
		eqd();
		cgf = true;
	}

	/// <summary>
	/// bub becomes true only after etw and then etx have both returned.
	/// </summary>
	internal static unsafe void ftu()
	{
		etw();
		etx();
		bub = true;
	}

	/// <summary>
	/// Returns the pointer-sized int at offset 52 of the manager as a CCoreView pointer.
	/// </summary>
	internal static unsafe CCoreView* ftv(CModelViewManager* self)
	{
		return (CCoreView*)(*(int*)((nint)self + 52));
	}

	/// <summary>
	/// Has the shape of an event handler, but the sender and event arguments are not read. self is
	/// moved back 236 bytes before being passed to iza, so it must point 236 bytes into the
	/// enclosing object.
	/// </summary>
	internal static unsafe void ftw(global::Microsoft.VisualC.MFC.CWinFormsControlSite* self, object A_0, global::System.EventArgs A_1)
	{
		iza((global::Microsoft.VisualC.MFC.CWinFormsControlSite*)((nint)self - 236));
	}

	/// <summary>
	/// Same 236-byte adjustment as ftw, but the shifted address goes to iyz as a COleControlSite
	/// pointer.
	/// </summary>
	internal static unsafe void ftx(global::Microsoft.VisualC.MFC.CWinFormsControlSite* self, object A_0, global::System.EventArgs A_1)
	{
		iyz((COleControlSite*)((nint)self - 236));
	}

	/// <summary>
	/// The view keeps its Controller handle slot 264 bytes in, and the object is read through
	/// GetControllerRoot. A view whose slot has been freed therefore cannot be queried this way.
	/// </summary>
	internal static unsafe global::CYLATRO.ResultsViewer.Controller CResultsViewerView_GetController(CResultsViewerView* self)
	{
		return GetControllerRoot((ControllerRoot*)((nint)self + 264));
	}

	/// <summary>
	/// Reads the int at offset 800 of the transport.
	/// </summary>
	internal static unsafe int ftz(CRefineryTransport* self)
	{
		return *(int*)((nint)self + 800);
	}

	/// <summary>
	/// Initialises self through isc and returns the same pointer. tagStringValuePair_Destruct is
	/// the matching teardown through isd.
	/// </summary>
	internal static unsafe tagStringValuePair* tagStringValuePair_Construct(tagStringValuePair* self)
	{
		isc((ATL.cf*)self);
		return self;
	}

	internal static unsafe void tagStringValuePair_Destruct(tagStringValuePair* self)
	{
		isd((ATL.cf*)self);
	}

	/// <summary>
	/// Three-way comparison of the float at offset 24 of each record, in the int(void*, void*)
	/// shape of a C sort callback. Comparing 1.5 with 2.0 gives -1, and equal values give 0. If
	/// either value is NaN, both tests fail and the result is -1 whatever the argument order.
	/// </summary>
	internal static unsafe int CompareBySortValue(void* arg1, void* arg2)
	{
		float first = *(float*)((nint)arg1 + 24);
		float second = *(float*)((nint)arg2 + 24);
		if ((double)first == (double)second)
		{
			return 0;
		}
		if ((double)first > (double)second)
		{
			return 1;
		}
		return -1;
	}

	internal static unsafe AutoController* ConstructControllerHandle(AutoController* self, Controller _ptr)
	{
		// Allocates a normal GCHandle for _ptr, which keeps the Controller reachable until the
		// handle is freed, and stores the handle value as a 32-bit int in the first slot of self.
		// The Get, Set and Free routines below read that same slot.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoController* AttachControllerHandle(AutoController* self, Controller _right)
	{
		// Attach passes _right to ResetControllerHandle and returns self. AssignControllerHandle
		// further down does the same.
		ResetControllerHandle(self, _right);
		return self;
	}

	internal static unsafe Controller GetControllerHandle(AutoController* self)
	{
		// Both getters return the target of the stored handle and change neither the handle nor
		// the slot.
		return GetControllerRoot((ControllerRoot*)self);
	}

	internal static unsafe Controller GetControllerHandle_1(AutoController* self)
	{
		return GetControllerRoot((ControllerRoot*)self);
	}

	internal static unsafe Controller ReleaseControllerHandle(AutoController* self)
	{
		// Reads the current target, then sets the handle's target to null without freeing the
		// handle. The caller gets the object, the slot keeps an allocated but empty handle, and
		// IsControllerHandleValid reports false afterwards.
		Controller result = GetControllerRoot((ControllerRoot*)self);
		SetControllerRoot((ControllerRoot*)self, null);
		return result;
	}

	internal static unsafe AutoDocSpreadsheetReferences* ConstructDocSpreadsheetReferencesHandle(AutoDocSpreadsheetReferences* self, DocSpreadsheetReferences _ptr)
	{
		// The DocSpreadsheetReferences wrappers repeat the Controller set: Construct allocates and
		// stores a handle, Attach goes through the matching Reset routine, both getters read the
		// target, and Release nulls the target but keeps the handle.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoDocSpreadsheetReferences* AttachDocSpreadsheetReferencesHandle(AutoDocSpreadsheetReferences* self, DocSpreadsheetReferences _right)
	{
		ResetDocSpreadsheetReferencesHandle(self, _right);
		return self;
	}

	internal static unsafe DocSpreadsheetReferences GetDocSpreadsheetReferencesHandle(AutoDocSpreadsheetReferences* self)
	{
		return GetDocSpreadsheetReferencesRoot((DocSpreadsheetReferencesRoot*)self);
	}

	internal static unsafe DocSpreadsheetReferences GetDocSpreadsheetReferencesHandle_1(AutoDocSpreadsheetReferences* self)
	{
		return GetDocSpreadsheetReferencesRoot((DocSpreadsheetReferencesRoot*)self);
	}

	internal static unsafe DocSpreadsheetReferences ReleaseDocSpreadsheetReferencesHandle(AutoDocSpreadsheetReferences* self)
	{
		// The object is read before the target is cleared; reversing the two calls would return
		// null.
		DocSpreadsheetReferences result = GetDocSpreadsheetReferencesRoot((DocSpreadsheetReferencesRoot*)self);
		SetDocSpreadsheetReferencesRoot((DocSpreadsheetReferencesRoot*)self, null);
		return result;
	}

	internal static unsafe AutoResultsBufferStatistics* ConstructBufferStatisticsHandle(AutoResultsBufferStatistics* self, ResultsBufferStatistics _ptr)
	{
		// Same construct, attach, get and release set for ResultsBufferStatistics, stored in the
		// same first 4 bytes of the wrapper.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoResultsBufferStatistics* AttachBufferStatisticsHandle(AutoResultsBufferStatistics* self, ResultsBufferStatistics _right)
	{
		ResetBufferStatisticsHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBufferStatistics GetBufferStatisticsHandle(AutoResultsBufferStatistics* self)
	{
		return GetBufferStatisticsRoot((BufferStatisticsRoot*)self);
	}

	internal static unsafe ResultsBufferStatistics GetBufferStatisticsHandle_1(AutoResultsBufferStatistics* self)
	{
		return GetBufferStatisticsRoot((BufferStatisticsRoot*)self);
	}

	internal static unsafe ResultsBufferStatistics ReleaseBufferStatisticsHandle(AutoResultsBufferStatistics* self)
	{
		ResultsBufferStatistics result = GetBufferStatisticsRoot((BufferStatisticsRoot*)self);
		SetBufferStatisticsRoot((BufferStatisticsRoot*)self, null);
		return result;
	}

	internal static unsafe AutoResultsNodeProductionRateDiary* ConstructNodeProductionRateDiaryHandle(AutoResultsNodeProductionRateDiary* self, ResultsNodeProductionRateDiary _ptr)
	{
		// Same handle set for ResultsNodeProductionRateDiary; the handle allocated here stays
		// allocated through Release.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoResultsNodeProductionRateDiary* AttachNodeProductionRateDiaryHandle(AutoResultsNodeProductionRateDiary* self, ResultsNodeProductionRateDiary _right)
	{
		ResetNodeProductionRateDiaryHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsNodeProductionRateDiary GetNodeProductionRateDiaryHandle(AutoResultsNodeProductionRateDiary* self)
	{
		return GetNodeProductionRateDiaryRoot((NodeProductionRateDiaryRoot*)self);
	}

	internal static unsafe ResultsNodeProductionRateDiary GetNodeProductionRateDiaryHandle_1(AutoResultsNodeProductionRateDiary* self)
	{
		return GetNodeProductionRateDiaryRoot((NodeProductionRateDiaryRoot*)self);
	}

	internal static unsafe ResultsNodeProductionRateDiary ReleaseNodeProductionRateDiaryHandle(AutoResultsNodeProductionRateDiary* self)
	{
		ResultsNodeProductionRateDiary result = GetNodeProductionRateDiaryRoot((NodeProductionRateDiaryRoot*)self);
		SetNodeProductionRateDiaryRoot((NodeProductionRateDiaryRoot*)self, null);
		return result;
	}

	internal static unsafe AutoResultsVariableRateDemandProfiles* ConstructVariableRateDemandProfilesHandle(AutoResultsVariableRateDemandProfiles* self, ResultsVariableRateDemandProfiles _ptr)
	{
		// Same handle set for ResultsVariableRateDemandProfiles.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoResultsVariableRateDemandProfiles* AttachVariableRateDemandProfilesHandle(AutoResultsVariableRateDemandProfiles* self, ResultsVariableRateDemandProfiles _right)
	{
		ResetVariableRateDemandProfilesHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsVariableRateDemandProfiles GetVariableRateDemandProfilesHandle(AutoResultsVariableRateDemandProfiles* self)
	{
		return GetVariableRateDemandProfilesRoot((VariableRateDemandProfilesRoot*)self);
	}

	internal static unsafe ResultsVariableRateDemandProfiles GetVariableRateDemandProfilesHandle_1(AutoResultsVariableRateDemandProfiles* self)
	{
		return GetVariableRateDemandProfilesRoot((VariableRateDemandProfilesRoot*)self);
	}

	internal static unsafe ResultsVariableRateDemandProfiles ReleaseVariableRateDemandProfilesHandle(AutoResultsVariableRateDemandProfiles* self)
	{
		ResultsVariableRateDemandProfiles result = GetVariableRateDemandProfilesRoot((VariableRateDemandProfilesRoot*)self);
		SetVariableRateDemandProfilesRoot((VariableRateDemandProfilesRoot*)self, null);
		return result;
	}

	internal static unsafe AutoResultsMaterialBalanceLog* ConstructMaterialBalanceLogHandle(AutoResultsMaterialBalanceLog* self, ResultsMaterialBalanceLog _ptr)
	{
		// Same handle set for ResultsMaterialBalanceLog.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoResultsMaterialBalanceLog* AttachMaterialBalanceLogHandle(AutoResultsMaterialBalanceLog* self, ResultsMaterialBalanceLog _right)
	{
		ResetMaterialBalanceLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsMaterialBalanceLog GetMaterialBalanceLogHandle(AutoResultsMaterialBalanceLog* self)
	{
		return GetMaterialBalanceLogRoot((MaterialBalanceLogRoot*)self);
	}

	internal static unsafe ResultsMaterialBalanceLog GetMaterialBalanceLogHandle_1(AutoResultsMaterialBalanceLog* self)
	{
		return GetMaterialBalanceLogRoot((MaterialBalanceLogRoot*)self);
	}

	internal static unsafe ResultsMaterialBalanceLog ReleaseMaterialBalanceLogHandle(AutoResultsMaterialBalanceLog* self)
	{
		ResultsMaterialBalanceLog result = GetMaterialBalanceLogRoot((MaterialBalanceLogRoot*)self);
		SetMaterialBalanceLogRoot((MaterialBalanceLogRoot*)self, null);
		return result;
	}

	internal static unsafe AutoResultsSubnetAvailabilityLog* ConstructSubnetAvailabilityLogHandle(AutoResultsSubnetAvailabilityLog* self, ResultsSubnetAvailabilityLog _ptr)
	{
		// Same handle set for ResultsSubnetAvailabilityLog.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoResultsSubnetAvailabilityLog* AttachSubnetAvailabilityLogHandle(AutoResultsSubnetAvailabilityLog* self, ResultsSubnetAvailabilityLog _right)
	{
		ResetSubnetAvailabilityLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsSubnetAvailabilityLog GetSubnetAvailabilityLogHandle(AutoResultsSubnetAvailabilityLog* self)
	{
		return GetSubnetAvailabilityLogRoot((SubnetAvailabilityLogRoot*)self);
	}

	internal static unsafe ResultsSubnetAvailabilityLog GetSubnetAvailabilityLogHandle_1(AutoResultsSubnetAvailabilityLog* self)
	{
		return GetSubnetAvailabilityLogRoot((SubnetAvailabilityLogRoot*)self);
	}

	internal static unsafe ResultsSubnetAvailabilityLog ReleaseSubnetAvailabilityLogHandle(AutoResultsSubnetAvailabilityLog* self)
	{
		ResultsSubnetAvailabilityLog result = GetSubnetAvailabilityLogRoot((SubnetAvailabilityLogRoot*)self);
		SetSubnetAvailabilityLogRoot((SubnetAvailabilityLogRoot*)self, null);
		return result;
	}

	internal static unsafe AutoResultsNormallyClosedNodeLog* ConstructNormallyClosedNodeLogHandle(AutoResultsNormallyClosedNodeLog* self, ResultsNormallyClosedNodeLog _ptr)
	{
		// Same handle set for ResultsNormallyClosedNodeLog.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoResultsNormallyClosedNodeLog* AttachNormallyClosedNodeLogHandle(AutoResultsNormallyClosedNodeLog* self, ResultsNormallyClosedNodeLog _right)
	{
		ResetNormallyClosedNodeLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsNormallyClosedNodeLog GetNormallyClosedNodeLogHandle(AutoResultsNormallyClosedNodeLog* self)
	{
		return GetNormallyClosedNodeLogRoot((NormallyClosedNodeLogRoot*)self);
	}

	internal static unsafe ResultsNormallyClosedNodeLog GetNormallyClosedNodeLogHandle_1(AutoResultsNormallyClosedNodeLog* self)
	{
		return GetNormallyClosedNodeLogRoot((NormallyClosedNodeLogRoot*)self);
	}

	internal static unsafe ResultsNormallyClosedNodeLog ReleaseNormallyClosedNodeLogHandle(AutoResultsNormallyClosedNodeLog* self)
	{
		ResultsNormallyClosedNodeLog result = GetNormallyClosedNodeLogRoot((NormallyClosedNodeLogRoot*)self);
		SetNormallyClosedNodeLogRoot((NormallyClosedNodeLogRoot*)self, null);
		return result;
	}

	internal static unsafe AutoResultsRateManagementOperationsLog* ConstructRateManagementOperationsLogHandle(AutoResultsRateManagementOperationsLog* self, ResultsRateManagementOperationsLog _ptr)
	{
		// Same handle set for ResultsRateManagementOperationsLog.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoResultsRateManagementOperationsLog* AttachRateManagementOperationsLogHandle(AutoResultsRateManagementOperationsLog* self, ResultsRateManagementOperationsLog _right)
	{
		ResetRateManagementOperationsLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsRateManagementOperationsLog GetRateManagementOperationsLogHandle(AutoResultsRateManagementOperationsLog* self)
	{
		return GetRateManagementOperationsLogRoot((RateManagementOperationsLogRoot*)self);
	}

	internal static unsafe ResultsRateManagementOperationsLog GetRateManagementOperationsLogHandle_1(AutoResultsRateManagementOperationsLog* self)
	{
		return GetRateManagementOperationsLogRoot((RateManagementOperationsLogRoot*)self);
	}

	internal static unsafe ResultsRateManagementOperationsLog ReleaseRateManagementOperationsLogHandle(AutoResultsRateManagementOperationsLog* self)
	{
		ResultsRateManagementOperationsLog result = GetRateManagementOperationsLogRoot((RateManagementOperationsLogRoot*)self);
		SetRateManagementOperationsLogRoot((RateManagementOperationsLogRoot*)self, null);
		return result;
	}

	internal static unsafe AutoResultsBlendingManagementOperationsLog* ConstructBlendingManagementOperationsLogHandle(AutoResultsBlendingManagementOperationsLog* self, ResultsBlendingManagementOperationsLog _ptr)
	{
		// Same handle set for ResultsBlendingManagementOperationsLog.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoResultsBlendingManagementOperationsLog* AttachBlendingManagementOperationsLogHandle(AutoResultsBlendingManagementOperationsLog* self, ResultsBlendingManagementOperationsLog _right)
	{
		ResetBlendingManagementOperationsLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBlendingManagementOperationsLog GetBlendingManagementOperationsLogHandle(AutoResultsBlendingManagementOperationsLog* self)
	{
		return GetBlendingManagementOperationsLogRoot((BlendingManagementOperationsLogRoot*)self);
	}

	internal static unsafe ResultsBlendingManagementOperationsLog GetBlendingManagementOperationsLogHandle_1(AutoResultsBlendingManagementOperationsLog* self)
	{
		return GetBlendingManagementOperationsLogRoot((BlendingManagementOperationsLogRoot*)self);
	}

	internal static unsafe ResultsBlendingManagementOperationsLog ReleaseBlendingManagementOperationsLogHandle(AutoResultsBlendingManagementOperationsLog* self)
	{
		ResultsBlendingManagementOperationsLog result = GetBlendingManagementOperationsLogRoot((BlendingManagementOperationsLogRoot*)self);
		SetBlendingManagementOperationsLogRoot((BlendingManagementOperationsLogRoot*)self, null);
		return result;
	}

	internal static unsafe AutoResultsFlaringLog* ConstructFlaringLogHandle(AutoResultsFlaringLog* self, ResultsFlaringLog _ptr)
	{
		// Same handle set for ResultsFlaringLog.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoResultsFlaringLog* AttachFlaringLogHandle(AutoResultsFlaringLog* self, ResultsFlaringLog _right)
	{
		ResetFlaringLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsFlaringLog GetFlaringLogHandle(AutoResultsFlaringLog* self)
	{
		return GetFlaringLogRoot((FlaringLogRoot*)self);
	}

	internal static unsafe ResultsFlaringLog GetFlaringLogHandle_1(AutoResultsFlaringLog* self)
	{
		return GetFlaringLogRoot((FlaringLogRoot*)self);
	}

	internal static unsafe ResultsFlaringLog ReleaseFlaringLogHandle(AutoResultsFlaringLog* self)
	{
		ResultsFlaringLog result = GetFlaringLogRoot((FlaringLogRoot*)self);
		SetFlaringLogRoot((FlaringLogRoot*)self, null);
		return result;
	}

	internal static unsafe AutoResultsBlendConcentrations* ConstructBlendConcentrationsHandle(AutoResultsBlendConcentrations* self, ResultsBlendConcentrations _ptr)
	{
		// Same handle set for ResultsBlendConcentrations.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoResultsBlendConcentrations* AttachBlendConcentrationsHandle(AutoResultsBlendConcentrations* self, ResultsBlendConcentrations _right)
	{
		ResetBlendConcentrationsHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBlendConcentrations GetBlendConcentrationsHandle(AutoResultsBlendConcentrations* self)
	{
		return GetBlendConcentrationsRoot((BlendConcentrationsRoot*)self);
	}

	internal static unsafe ResultsBlendConcentrations GetBlendConcentrationsHandle_1(AutoResultsBlendConcentrations* self)
	{
		return GetBlendConcentrationsRoot((BlendConcentrationsRoot*)self);
	}

	internal static unsafe ResultsBlendConcentrations ReleaseBlendConcentrationsHandle(AutoResultsBlendConcentrations* self)
	{
		ResultsBlendConcentrations result = GetBlendConcentrationsRoot((BlendConcentrationsRoot*)self);
		SetBlendConcentrationsRoot((BlendConcentrationsRoot*)self, null);
		return result;
	}

	internal static unsafe AutoResultsBufferLevelManagementOperationsLog* ConstructBufferLevelManagementOperationsLogHandle(AutoResultsBufferLevelManagementOperationsLog* self, ResultsBufferLevelManagementOperationsLog _ptr)
	{
		// Same handle set for ResultsBufferLevelManagementOperationsLog.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoResultsBufferLevelManagementOperationsLog* AttachBufferLevelManagementOperationsLogHandle(AutoResultsBufferLevelManagementOperationsLog* self, ResultsBufferLevelManagementOperationsLog _right)
	{
		ResetBufferLevelManagementOperationsLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBufferLevelManagementOperationsLog GetBufferLevelManagementOperationsLogHandle(AutoResultsBufferLevelManagementOperationsLog* self)
	{
		return GetBufferLevelManagementOperationsLogRoot((BufferLevelManagementOperationsLogRoot*)self);
	}

	internal static unsafe ResultsBufferLevelManagementOperationsLog GetBufferLevelManagementOperationsLogHandle_1(AutoResultsBufferLevelManagementOperationsLog* self)
	{
		return GetBufferLevelManagementOperationsLogRoot((BufferLevelManagementOperationsLogRoot*)self);
	}

	internal static unsafe ResultsBufferLevelManagementOperationsLog ReleaseBufferLevelManagementOperationsLogHandle(AutoResultsBufferLevelManagementOperationsLog* self)
	{
		ResultsBufferLevelManagementOperationsLog result = GetBufferLevelManagementOperationsLogRoot((BufferLevelManagementOperationsLogRoot*)self);
		SetBufferLevelManagementOperationsLogRoot((BufferLevelManagementOperationsLogRoot*)self, null);
		return result;
	}

	internal static unsafe AutoResultsBulkTransportLogisticsStatusLog* ConstructBulkTransportLogisticsStatusLogHandle(AutoResultsBulkTransportLogisticsStatusLog* self, ResultsBulkTransportLogisticsStatusLog _ptr)
	{
		// Same handle set for ResultsBulkTransportLogisticsStatusLog.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoResultsBulkTransportLogisticsStatusLog* AttachBulkTransportLogisticsStatusLogHandle(AutoResultsBulkTransportLogisticsStatusLog* self, ResultsBulkTransportLogisticsStatusLog _right)
	{
		ResetBulkTransportLogisticsStatusLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBulkTransportLogisticsStatusLog GetBulkTransportLogisticsStatusLogHandle(AutoResultsBulkTransportLogisticsStatusLog* self)
	{
		return GetBulkTransportLogisticsStatusLogRoot((BulkTransportLogisticsStatusLogRoot*)self);
	}

	internal static unsafe ResultsBulkTransportLogisticsStatusLog GetBulkTransportLogisticsStatusLogHandle_1(AutoResultsBulkTransportLogisticsStatusLog* self)
	{
		return GetBulkTransportLogisticsStatusLogRoot((BulkTransportLogisticsStatusLogRoot*)self);
	}

	internal static unsafe ResultsBulkTransportLogisticsStatusLog ReleaseBulkTransportLogisticsStatusLogHandle(AutoResultsBulkTransportLogisticsStatusLog* self)
	{
		ResultsBulkTransportLogisticsStatusLog result = GetBulkTransportLogisticsStatusLogRoot((BulkTransportLogisticsStatusLogRoot*)self);
		SetBulkTransportLogisticsStatusLogRoot((BulkTransportLogisticsStatusLogRoot*)self, null);
		return result;
	}

	internal static unsafe AutoDocFlowData* ConstructDocFlowDataHandle(AutoDocFlowData* self, DocFlowData _ptr)
	{
		// Same construct step for DocFlowData; the attach and the two getters below follow the
		// same pattern.
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe AutoDocFlowData* AttachDocFlowDataHandle(AutoDocFlowData* self, DocFlowData _right)
	{
		ResetDocFlowDataHandle(self, _right);
		return self;
	}

	internal static unsafe DocFlowData GetDocFlowDataHandle(AutoDocFlowData* self)
	{
		return GetDocFlowDataRoot((DocFlowDataRoot*)self);
	}

	internal static unsafe DocFlowData GetDocFlowDataHandle_1(AutoDocFlowData* self)
	{
		return GetDocFlowDataRoot((DocFlowDataRoot*)self);
	}

	internal static unsafe ATL.IAtlStringMgr* fyy()
	{
		// Returns the string manager from AfxGetStringManager unchanged.
		return AfxGetStringManager();
	}

	internal static unsafe AutoController* AssignControllerHandle(AutoController* self, Controller _right)
	{
		// Assign behaves like Attach: it hands _right to ResetControllerHandle and returns self,
		// so assignments can be chained.
		ResetControllerHandle(self, _right);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsControllerHandleValid(AutoController* self)
	{
		// True when the stored handle has a non-null target. After ReleaseControllerHandle, or
		// SetControllerRoot with null, this is false. It cannot report on a slot zeroed by
		// FreeControllerRoot, because reading that slot throws.
		return GetControllerRoot((ControllerRoot*)self) != null;
	}

	/// <summary>
	/// Each GCHandle.Alloc here must be matched by FreeControllerRoot, or the Controller is never collected.
	/// </summary>
	internal static unsafe ControllerRoot* CreateControllerRoot(ControllerRoot* self, Controller t)
	{
		// The handle value goes into the first 4 bytes of self as a 32-bit int, the same slot
		// every Get, Set and Free routine for this type reads.
		IntPtr value = (nint)GCHandle.Alloc(t);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeControllerRoot(ControllerRoot* self)
	{
		// Free must run once per handle. Because the slot is zeroed afterwards, a second Free or
		// any Get on the same slot meets a zero value and fails, rather than acting on a released
		// handle.
		IntPtr intPtr = new IntPtr(*(int*)self);
		((GCHandle)intPtr).Free();
		*(int*)self = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ControllerRoot* SetControllerRoot(ControllerRoot* self, Controller t)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)intPtr;
		// Setting Target on this struct copy updates the runtime's entry for the handle itself.
		// The slot value stays the same, and later Get calls return t.
		handle.Target = t;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe Controller GetControllerRoot(ControllerRoot* self)
	{
		// Throws if the slot was zeroed by FreeControllerRoot, because a zero IntPtr is not a valid handle.
		IntPtr intPtr = new IntPtr(*(int*)self);
		return (Controller)((GCHandle)intPtr).Target;
	}

	internal static unsafe AutoDocSpreadsheetReferences* AssignDocSpreadsheetReferencesHandle(AutoDocSpreadsheetReferences* self, DocSpreadsheetReferences _right)
	{
		ResetDocSpreadsheetReferencesHandle(self, _right);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsDocSpreadsheetReferencesHandleValid(AutoDocSpreadsheetReferences* self)
	{
		// Same test as IsControllerHandleValid, for the DocSpreadsheetReferences slot.
		return GetDocSpreadsheetReferencesRoot((DocSpreadsheetReferencesRoot*)self) != null;
	}

	internal static unsafe DocSpreadsheetReferencesRoot* CreateDocSpreadsheetReferencesRoot(DocSpreadsheetReferencesRoot* self, DocSpreadsheetReferences t)
	{
		// Matches CreateControllerRoot, including the need for a later
		// FreeDocSpreadsheetReferencesRoot to let the object be collected.
		IntPtr value = (nint)GCHandle.Alloc(t);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeDocSpreadsheetReferencesRoot(DocSpreadsheetReferencesRoot* self)
	{
		// Frees the handle and zeroes the slot so that no later call acts on a released handle.
		IntPtr intPtr = new IntPtr(*(int*)self);
		((GCHandle)intPtr).Free();
		*(int*)self = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe DocSpreadsheetReferencesRoot* SetDocSpreadsheetReferencesRoot(DocSpreadsheetReferencesRoot* self, DocSpreadsheetReferences t)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)intPtr;
		// Swaps the target in place; the handle value in the slot is unchanged.
		handle.Target = t;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe DocSpreadsheetReferences GetDocSpreadsheetReferencesRoot(DocSpreadsheetReferencesRoot* self)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		return (DocSpreadsheetReferences)((GCHandle)intPtr).Target;
	}

	internal static unsafe AutoResultsBufferStatistics* AssignBufferStatisticsHandle(AutoResultsBufferStatistics* self, ResultsBufferStatistics _right)
	{
		// Delegates to ResetBufferStatisticsHandle and returns self, like the Attach routine for
		// the same type.
		ResetBufferStatisticsHandle(self, _right);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsBufferStatisticsHandleValid(AutoResultsBufferStatistics* self)
	{
		// Reports false once the target has been cleared through ReleaseBufferStatisticsHandle.
		return GetBufferStatisticsRoot((BufferStatisticsRoot*)self) != null;
	}

	internal static unsafe BufferStatisticsRoot* CreateBufferStatisticsRoot(BufferStatisticsRoot* self, ResultsBufferStatistics t)
	{
		// Each handle created here needs one matching FreeBufferStatisticsRoot to be released.
		IntPtr value = (nint)GCHandle.Alloc(t);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeBufferStatisticsRoot(BufferStatisticsRoot* self)
	{
		// Frees the handle and zeroes the slot, as FreeControllerRoot does.
		IntPtr intPtr = new IntPtr(*(int*)self);
		((GCHandle)intPtr).Free();
		*(int*)self = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe BufferStatisticsRoot* SetBufferStatisticsRoot(BufferStatisticsRoot* self, ResultsBufferStatistics t)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)intPtr;
		// Changes the handle's target in place, as SetControllerRoot does.
		handle.Target = t;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe ResultsBufferStatistics GetBufferStatisticsRoot(BufferStatisticsRoot* self)
	{
		// Reading a slot that FreeBufferStatisticsRoot has zeroed fails, as it does for the
		// Controller slot.
		IntPtr intPtr = new IntPtr(*(int*)self);
		return (ResultsBufferStatistics)((GCHandle)intPtr).Target;
	}

	internal static unsafe AutoResultsNodeProductionRateDiary* AssignNodeProductionRateDiaryHandle(AutoResultsNodeProductionRateDiary* self, ResultsNodeProductionRateDiary _right)
	{
		// Same delegation to ResetNodeProductionRateDiaryHandle as the Attach routine for this
		// type.
		ResetNodeProductionRateDiaryHandle(self, _right);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNodeProductionRateDiaryHandleValid(AutoResultsNodeProductionRateDiary* self)
	{
		// False after ReleaseNodeProductionRateDiaryHandle has nulled the target.
		return GetNodeProductionRateDiaryRoot((NodeProductionRateDiaryRoot*)self) != null;
	}

	internal static unsafe NodeProductionRateDiaryRoot* CreateNodeProductionRateDiaryRoot(NodeProductionRateDiaryRoot* self, ResultsNodeProductionRateDiary t)
	{
		// Each handle created here needs one matching FreeNodeProductionRateDiaryRoot to be
		// released.
		IntPtr value = (nint)GCHandle.Alloc(t);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	/// <summary>
	/// Unlike ReleaseNodeProductionRateDiaryHandle, which only nulls the target, this returns the
	/// handle itself to the runtime.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeNodeProductionRateDiaryRoot(NodeProductionRateDiaryRoot* self)
	{
		// Frees the handle and zeroes the slot, as FreeControllerRoot does.
		IntPtr intPtr = new IntPtr(*(int*)self);
		((GCHandle)intPtr).Free();
		*(int*)self = 0;
	}
}

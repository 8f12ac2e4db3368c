using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using CYLATRO.ResultsViewer;
using msclr;

internal partial class Module1
{
	/// <summary>
	/// Moves nCount element pointers between the archive and pElements, chunked so that no byte
	/// count overflows. A null array is rejected only when nCount is non-zero.
	/// </summary>
	internal static unsafe void SerializeElements(CArchive* ar, CSubNetwork** pElements, int nCount)
	{
		if (nCount != 0 && pElements == null)
		{
			AfxThrowInvalidArgException();
		}
		// Bit 0 of the archive flags word picks the direction: clear sends the elements through
		// ita, set fills them from isz and requires a full read.
		if ((*(int*)((nint)ar + 24) & 1) == 0)
		{
			uint remaining = (uint)nCount;
			CSubNetwork** cursor = pElements;
			if ((uint)nCount > 0u)
			{
				do
				{
					// Chunks are capped at 536870911 (0x1FFFFFFF) elements so that chunk * 4 still
					// fits in a uint. For example, 600000000 elements go as 536870911 and then
					// 63129089.
					uint chunk = ((remaining < 536870911u) ? remaining : 536870911u);
					ita(ar, cursor, chunk << 2);
					remaining -= chunk;
					// The cursor moves in bytes, 4 per element, matching the byte count passed for
					// this chunk.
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
				// Same cap as the other branch: count * 4 must not wrap around 2^32.
				uint count = ((left < 536870911u) ? left : 536870911u);
				uint byteCount = count * 4u;
				uint bytesRead = isz(ar, position, byteCount);
				// A short read means the archive ended before all elements arrived. It throws
				// instead of leaving pointer slots half filled.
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
	/// Bounds-checked element access: 8-byte entries, data pointer at +4, count at +8. An
	/// out-of-range index throws, so the null return is never reached normally.
	/// </summary>
	internal static unsafe tagStringValuePair* StringValuePairArray_ElementAt(hv* self, int nIndex)
	{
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
			return (TRANSPORTSTATEENTRYtag*)(nIndex * 52 + *(int*)((nint)self + 4));
		}
		AfxThrowInvalidArgException();
		return null;
	}

	/// <summary>
	/// Resizes an array of 20-byte ProductFlow records. The data pointer is at +4, the size at +8,
	/// the capacity at +12 and the grow step at +16. New slots are always zeroed.
	/// </summary>
	internal static unsafe void ProductFlowArray_SetSize(hx* self, int nNewSize, int nGrowBy)
	{
		if (nNewSize < 0)
		{
			AfxThrowInvalidArgException();
		}
		// A negative nGrowBy keeps the current grow step.
		if (nGrowBy >= 0)
		{
			*(int*)((nint)self + 16) = nGrowBy;
		}
		// Size zero frees the buffer outright rather than keeping the capacity.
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
		if (data == 0)
		{
			int growBy = *(int*)((nint)self + 16);
			// The first allocation takes at least the grow step. For example, nNewSize 3 with
			// growBy 10 reserves 10 records (200 bytes) and sets the size to 3.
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
		// Shrinking, or growing within capacity, never reallocates. Only the newly exposed tail is
		// zeroed.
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
		if (growStep == 0)
		{
			// With no explicit grow step, it grows by size / 8, clamped to 4..1024. Size 16 gives
			// 4, size 100 gives 12, and size 20000 gives 1024.
			int eighth = *(int*)((nint)self + 8) / 8;
			growStep = ((eighth < 4) ? 4 : ((eighth > 1024) ? 1024 : eighth));
		}
		int grownSize = growStep + maxSize;
		int newMax = ((nNewSize >= grownSize) ? nNewSize : grownSize);
		// Catches int overflow of growStep + maxSize wrapping below the old capacity.
		if (newMax < maxSize)
		{
			AfxThrowInvalidArgException();
		}
		uint newByteCount = (uint)(newMax * 20);
		ProductFlow* newData = (ProductFlow*)OperatorNewArray(newByteCount);
		// Copies the old records before the old buffer is freed below, so no data is lost.
		AfxCrtErrorCheck(memcpy_s(newData, newByteCount, (void*)(*(int*)((nint)self + 4)), (uint)(*(int*)((nint)self + 8) * 20)));
		int oldSize = *(int*)((nint)self + 8);
		memset((void*)((nint)newData + (nint)(oldSize * 20)), 0, (uint)((nNewSize - oldSize) * 20));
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
	/// Constructs a pointer slot by copying *value into *_Ptr. A null _Ptr is skipped.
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
			// The flag is set only after the copy, so the finally block releases the slot only if
			// the copy threw.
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

	internal static unsafe void frx(std.nw* _Al, sbyte** _Ptr)
	{
	}

	/// <summary>
	/// Rebuilds the hash bucket table. Any old table is always freed first, so existing buckets are
	/// dropped even when bAllocNow is zero.
	/// </summary>
	internal static unsafe void UIntMap_InitHashTable(tc* self, uint hashSize, int bAllocNow)
	{
		uint oldTable = (uint)(*(int*)((nint)self + 4));
		if (oldTable != 0)
		{
			OperatorDeleteArray(oldTable);
			*(int*)((nint)self + 4) = 0;
		}
		if (bAllocNow != 0)
		{
			// A byte count that would overflow saturates to uint.MaxValue, so the allocation fails
			// rather than returning a short table.
			uint byteCount = ((hashSize <= 1073741823) ? (hashSize << 2) : uint.MaxValue);
			void* ptr = OperatorNewArray(byteCount);
			*(int*)((nint)self + 4) = (int)ptr;
			// A failed allocation throws here, before memset can write through a null pointer.
			if (ptr == null)
			{
				AfxThrowInvalidArgException();
			}
			memset(ptr, 0, hashSize << 2);
		}
		*(int*)((nint)self + 8) = (int)hashSize;
	}

	/// <summary>
	/// Same construct-with-cleanup pattern as frw.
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

	internal static unsafe tc.CAssoc* fsd(tc.CAssoc* self, uint key)
	{
		*(int*)self = (int)key;
		return self;
	}

	internal static unsafe tc.CPair* fse(tc.CPair* self, uint keyval)
	{
		*(int*)self = (int)keyval;
		return self;
	}

	internal static unsafe int CDWordArray_GetSize(CDWordArray* self)
	{
		return *(int*)((nint)self + 8);
	}

	internal static unsafe void ftr()
	{
		// Registers fts to run at managed process exit.
		_atexit_m(&fts);
	}

	internal static unsafe void ftt()
	{
		// The flag is set only after eqd returns, so a throw leaves it false.
		eqd();
		cgf = true;
	}

	internal static unsafe void ftu()
	{
		// The flag is set only after both calls succeed.
		etw();
		etx();
		bub = true;
	}

	internal static unsafe CCoreView* ftv(CModelViewManager* self)
	{
		return (CCoreView*)(*(int*)((nint)self + 52));
	}

	internal static unsafe void ftw(global::Microsoft.VisualC.MFC.CWinFormsControlSite* self, object A_0, global::System.EventArgs A_1)
	{
		// The adjustment of 236 steps from the embedded event sink back to the start of the
		// enclosing site object.
		iza((global::Microsoft.VisualC.MFC.CWinFormsControlSite*)((nint)self - 236));
	}

	internal static unsafe void ftx(global::Microsoft.VisualC.MFC.CWinFormsControlSite* self, object A_0, global::System.EventArgs A_1)
	{
		// The same 236-byte adjustment as ftw, this time to the COleControlSite base.
		iyz((COleControlSite*)((nint)self - 236));
	}

	internal static unsafe global::CYLATRO.ResultsViewer.Controller CResultsViewerView_GetController(CResultsViewerView* self)
	{
		// The Controller handle slot is embedded at +264 in the view.
		return GetControllerRoot((alc*)((nint)self + 264));
	}

	internal static unsafe int ftz(CRefineryTransport* self)
	{
		return *(int*)((nint)self + 800);
	}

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
	/// Orders records by the float at offset +24, returning the -1/0/1 contract of a qsort-style
	/// comparer.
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

	/// <summary>
	/// Allocates a normal GCHandle so the Controller stays alive while native code holds only the
	/// handle. The handle value is stored as a 32-bit int.
	/// </summary>
	internal static unsafe akk* ConstructControllerHandle(akk* self, Controller _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akk* AttachControllerHandle(akk* self, Controller _right)
	{
		ResetControllerHandle(self, _right);
		return self;
	}

	internal static unsafe Controller GetControllerHandle(akk* self)
	{
		return GetControllerRoot((alc*)self);
	}

	internal static unsafe Controller GetControllerHandle_1(akk* self)
	{
		return GetControllerRoot((alc*)self);
	}

	internal static unsafe Controller ReleaseControllerHandle(akk* self)
	{
		// Detaching returns the object and clears the handle's target. The handle itself stays
		// allocated.
		Controller result = GetControllerRoot((alc*)self);
		SetControllerRoot((alc*)self, null);
		return result;
	}

	internal static unsafe akl* ConstructDocSpreadsheetReferencesHandle(akl* self, DocSpreadsheetReferences _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akl* AttachDocSpreadsheetReferencesHandle(akl* self, DocSpreadsheetReferences _right)
	{
		ResetDocSpreadsheetReferencesHandle(self, _right);
		return self;
	}

	internal static unsafe DocSpreadsheetReferences GetDocSpreadsheetReferencesHandle(akl* self)
	{
		return GetDocSpreadsheetReferencesRoot((ald*)self);
	}

	internal static unsafe DocSpreadsheetReferences GetDocSpreadsheetReferencesHandle_1(akl* self)
	{
		return GetDocSpreadsheetReferencesRoot((ald*)self);
	}

	internal static unsafe DocSpreadsheetReferences ReleaseDocSpreadsheetReferencesHandle(akl* self)
	{
		DocSpreadsheetReferences result = GetDocSpreadsheetReferencesRoot((ald*)self);
		SetDocSpreadsheetReferencesRoot((ald*)self, null);
		return result;
	}

	internal static unsafe akm* ConstructBufferStatisticsHandle(akm* self, ResultsBufferStatistics _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akm* AttachBufferStatisticsHandle(akm* self, ResultsBufferStatistics _right)
	{
		ResetBufferStatisticsHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBufferStatistics GetBufferStatisticsHandle(akm* self)
	{
		return GetBufferStatisticsRoot((ale*)self);
	}

	internal static unsafe ResultsBufferStatistics GetBufferStatisticsHandle_1(akm* self)
	{
		return GetBufferStatisticsRoot((ale*)self);
	}

	internal static unsafe ResultsBufferStatistics ReleaseBufferStatisticsHandle(akm* self)
	{
		ResultsBufferStatistics result = GetBufferStatisticsRoot((ale*)self);
		SetBufferStatisticsRoot((ale*)self, null);
		return result;
	}

	internal static unsafe akn* ConstructNodeProductionRateDiaryHandle(akn* self, ResultsNodeProductionRateDiary _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akn* AttachNodeProductionRateDiaryHandle(akn* self, ResultsNodeProductionRateDiary _right)
	{
		ResetNodeProductionRateDiaryHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsNodeProductionRateDiary GetNodeProductionRateDiaryHandle(akn* self)
	{
		return GetNodeProductionRateDiaryRoot((alf*)self);
	}

	internal static unsafe ResultsNodeProductionRateDiary GetNodeProductionRateDiaryHandle_1(akn* self)
	{
		return GetNodeProductionRateDiaryRoot((alf*)self);
	}

	internal static unsafe ResultsNodeProductionRateDiary ReleaseNodeProductionRateDiaryHandle(akn* self)
	{
		ResultsNodeProductionRateDiary result = GetNodeProductionRateDiaryRoot((alf*)self);
		SetNodeProductionRateDiaryRoot((alf*)self, null);
		return result;
	}

	internal static unsafe ako* ConstructVariableRateDemandProfilesHandle(ako* self, ResultsVariableRateDemandProfiles _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe ako* AttachVariableRateDemandProfilesHandle(ako* self, ResultsVariableRateDemandProfiles _right)
	{
		ResetVariableRateDemandProfilesHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsVariableRateDemandProfiles GetVariableRateDemandProfilesHandle(ako* self)
	{
		return GetVariableRateDemandProfilesRoot((alg*)self);
	}

	internal static unsafe ResultsVariableRateDemandProfiles GetVariableRateDemandProfilesHandle_1(ako* self)
	{
		return GetVariableRateDemandProfilesRoot((alg*)self);
	}

	internal static unsafe ResultsVariableRateDemandProfiles ReleaseVariableRateDemandProfilesHandle(ako* self)
	{
		ResultsVariableRateDemandProfiles result = GetVariableRateDemandProfilesRoot((alg*)self);
		SetVariableRateDemandProfilesRoot((alg*)self, null);
		return result;
	}

	internal static unsafe akp* ConstructMaterialBalanceLogHandle(akp* self, ResultsMaterialBalanceLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akp* AttachMaterialBalanceLogHandle(akp* self, ResultsMaterialBalanceLog _right)
	{
		ResetMaterialBalanceLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsMaterialBalanceLog GetMaterialBalanceLogHandle(akp* self)
	{
		return GetMaterialBalanceLogRoot((alh*)self);
	}

	internal static unsafe ResultsMaterialBalanceLog GetMaterialBalanceLogHandle_1(akp* self)
	{
		return GetMaterialBalanceLogRoot((alh*)self);
	}

	internal static unsafe ResultsMaterialBalanceLog ReleaseMaterialBalanceLogHandle(akp* self)
	{
		ResultsMaterialBalanceLog result = GetMaterialBalanceLogRoot((alh*)self);
		SetMaterialBalanceLogRoot((alh*)self, null);
		return result;
	}

	internal static unsafe akq* ConstructSubnetAvailabilityLogHandle(akq* self, ResultsSubnetAvailabilityLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akq* AttachSubnetAvailabilityLogHandle(akq* self, ResultsSubnetAvailabilityLog _right)
	{
		ResetSubnetAvailabilityLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsSubnetAvailabilityLog GetSubnetAvailabilityLogHandle(akq* self)
	{
		return GetSubnetAvailabilityLogRoot((ali*)self);
	}

	internal static unsafe ResultsSubnetAvailabilityLog GetSubnetAvailabilityLogHandle_1(akq* self)
	{
		return GetSubnetAvailabilityLogRoot((ali*)self);
	}

	internal static unsafe ResultsSubnetAvailabilityLog ReleaseSubnetAvailabilityLogHandle(akq* self)
	{
		ResultsSubnetAvailabilityLog result = GetSubnetAvailabilityLogRoot((ali*)self);
		SetSubnetAvailabilityLogRoot((ali*)self, null);
		return result;
	}

	internal static unsafe akr* ConstructNormallyClosedNodeLogHandle(akr* self, ResultsNormallyClosedNodeLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akr* AttachNormallyClosedNodeLogHandle(akr* self, ResultsNormallyClosedNodeLog _right)
	{
		ResetNormallyClosedNodeLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsNormallyClosedNodeLog GetNormallyClosedNodeLogHandle(akr* self)
	{
		return GetNormallyClosedNodeLogRoot((alj*)self);
	}

	internal static unsafe ResultsNormallyClosedNodeLog GetNormallyClosedNodeLogHandle_1(akr* self)
	{
		return GetNormallyClosedNodeLogRoot((alj*)self);
	}

	internal static unsafe ResultsNormallyClosedNodeLog ReleaseNormallyClosedNodeLogHandle(akr* self)
	{
		ResultsNormallyClosedNodeLog result = GetNormallyClosedNodeLogRoot((alj*)self);
		SetNormallyClosedNodeLogRoot((alj*)self, null);
		return result;
	}

	internal static unsafe aks* ConstructRateManagementOperationsLogHandle(aks* self, ResultsRateManagementOperationsLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe aks* AttachRateManagementOperationsLogHandle(aks* self, ResultsRateManagementOperationsLog _right)
	{
		ResetRateManagementOperationsLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsRateManagementOperationsLog GetRateManagementOperationsLogHandle(aks* self)
	{
		return GetRateManagementOperationsLogRoot((alk*)self);
	}

	internal static unsafe ResultsRateManagementOperationsLog GetRateManagementOperationsLogHandle_1(aks* self)
	{
		return GetRateManagementOperationsLogRoot((alk*)self);
	}

	internal static unsafe ResultsRateManagementOperationsLog ReleaseRateManagementOperationsLogHandle(aks* self)
	{
		ResultsRateManagementOperationsLog result = GetRateManagementOperationsLogRoot((alk*)self);
		SetRateManagementOperationsLogRoot((alk*)self, null);
		return result;
	}

	internal static unsafe akt* ConstructBlendingManagementOperationsLogHandle(akt* self, ResultsBlendingManagementOperationsLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akt* AttachBlendingManagementOperationsLogHandle(akt* self, ResultsBlendingManagementOperationsLog _right)
	{
		ResetBlendingManagementOperationsLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBlendingManagementOperationsLog GetBlendingManagementOperationsLogHandle(akt* self)
	{
		return GetBlendingManagementOperationsLogRoot((all*)self);
	}

	internal static unsafe ResultsBlendingManagementOperationsLog GetBlendingManagementOperationsLogHandle_1(akt* self)
	{
		return GetBlendingManagementOperationsLogRoot((all*)self);
	}

	internal static unsafe ResultsBlendingManagementOperationsLog ReleaseBlendingManagementOperationsLogHandle(akt* self)
	{
		ResultsBlendingManagementOperationsLog result = GetBlendingManagementOperationsLogRoot((all*)self);
		SetBlendingManagementOperationsLogRoot((all*)self, null);
		return result;
	}

	internal static unsafe aku* ConstructFlaringLogHandle(aku* self, ResultsFlaringLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe aku* AttachFlaringLogHandle(aku* self, ResultsFlaringLog _right)
	{
		ResetFlaringLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsFlaringLog GetFlaringLogHandle(aku* self)
	{
		return GetFlaringLogRoot((alm*)self);
	}

	internal static unsafe ResultsFlaringLog GetFlaringLogHandle_1(aku* self)
	{
		return GetFlaringLogRoot((alm*)self);
	}

	internal static unsafe ResultsFlaringLog ReleaseFlaringLogHandle(aku* self)
	{
		ResultsFlaringLog result = GetFlaringLogRoot((alm*)self);
		SetFlaringLogRoot((alm*)self, null);
		return result;
	}

	internal static unsafe akv* ConstructBlendConcentrationsHandle(akv* self, ResultsBlendConcentrations _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akv* AttachBlendConcentrationsHandle(akv* self, ResultsBlendConcentrations _right)
	{
		ResetBlendConcentrationsHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBlendConcentrations GetBlendConcentrationsHandle(akv* self)
	{
		return GetBlendConcentrationsRoot((aln*)self);
	}

	internal static unsafe ResultsBlendConcentrations GetBlendConcentrationsHandle_1(akv* self)
	{
		return GetBlendConcentrationsRoot((aln*)self);
	}

	internal static unsafe ResultsBlendConcentrations ReleaseBlendConcentrationsHandle(akv* self)
	{
		ResultsBlendConcentrations result = GetBlendConcentrationsRoot((aln*)self);
		SetBlendConcentrationsRoot((aln*)self, null);
		return result;
	}

	internal static unsafe akw* ConstructBufferLevelManagementOperationsLogHandle(akw* self, ResultsBufferLevelManagementOperationsLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akw* AttachBufferLevelManagementOperationsLogHandle(akw* self, ResultsBufferLevelManagementOperationsLog _right)
	{
		ResetBufferLevelManagementOperationsLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBufferLevelManagementOperationsLog GetBufferLevelManagementOperationsLogHandle(akw* self)
	{
		return GetBufferLevelManagementOperationsLogRoot((alo*)self);
	}

	internal static unsafe ResultsBufferLevelManagementOperationsLog GetBufferLevelManagementOperationsLogHandle_1(akw* self)
	{
		return GetBufferLevelManagementOperationsLogRoot((alo*)self);
	}

	internal static unsafe ResultsBufferLevelManagementOperationsLog ReleaseBufferLevelManagementOperationsLogHandle(akw* self)
	{
		ResultsBufferLevelManagementOperationsLog result = GetBufferLevelManagementOperationsLogRoot((alo*)self);
		SetBufferLevelManagementOperationsLogRoot((alo*)self, null);
		return result;
	}

	internal static unsafe akx* ConstructBulkTransportLogisticsStatusLogHandle(akx* self, ResultsBulkTransportLogisticsStatusLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akx* AttachBulkTransportLogisticsStatusLogHandle(akx* self, ResultsBulkTransportLogisticsStatusLog _right)
	{
		ResetBulkTransportLogisticsStatusLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBulkTransportLogisticsStatusLog GetBulkTransportLogisticsStatusLogHandle(akx* self)
	{
		return GetBulkTransportLogisticsStatusLogRoot((alp*)self);
	}

	internal static unsafe ResultsBulkTransportLogisticsStatusLog GetBulkTransportLogisticsStatusLogHandle_1(akx* self)
	{
		return GetBulkTransportLogisticsStatusLogRoot((alp*)self);
	}

	internal static unsafe ResultsBulkTransportLogisticsStatusLog ReleaseBulkTransportLogisticsStatusLogHandle(akx* self)
	{
		ResultsBulkTransportLogisticsStatusLog result = GetBulkTransportLogisticsStatusLogRoot((alp*)self);
		SetBulkTransportLogisticsStatusLogRoot((alp*)self, null);
		return result;
	}

	internal static unsafe aky* ConstructDocFlowDataHandle(aky* self, DocFlowData _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe aky* AttachDocFlowDataHandle(aky* self, DocFlowData _right)
	{
		ResetDocFlowDataHandle(self, _right);
		return self;
	}

	internal static unsafe DocFlowData GetDocFlowDataHandle(aky* self)
	{
		return GetDocFlowDataRoot((alq*)self);
	}

	internal static unsafe DocFlowData GetDocFlowDataHandle_1(aky* self)
	{
		return GetDocFlowDataRoot((alq*)self);
	}

	internal static unsafe ATL.IAtlStringMgr* fyy()
	{
		return AfxGetStringManager();
	}

	internal static unsafe akk* AssignControllerHandle(akk* self, Controller _right)
	{
		ResetControllerHandle(self, _right);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsControllerHandleValid(akk* self)
	{
		// True only while the handle holds a non-null target. The slot must still hold a live
		// handle.
		return GetControllerRoot((alc*)self) != null;
	}

	/// <summary>
	/// Each GCHandle.Alloc here must be matched by FreeControllerRoot, or the Controller is never collected.
	/// </summary>
	internal static unsafe alc* CreateControllerRoot(alc* self, Controller t)
	{
		IntPtr value = (nint)GCHandle.Alloc(t);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeControllerRoot(alc* self)
	{
		// After Free, the slot is zeroed so later reads find 0 instead of a dead handle.
		IntPtr intPtr = new IntPtr(*(int*)self);
		((GCHandle)intPtr).Free();
		*(int*)self = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe alc* SetControllerRoot(alc* self, Controller t)
	{
		// Retargets the existing handle in place. No new handle is allocated and the old one is
		// not freed.
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe Controller GetControllerRoot(alc* self)
	{
		// Throws if the slot was zeroed by FreeControllerRoot, because a zero IntPtr is not a valid handle.
		IntPtr intPtr = new IntPtr(*(int*)self);
		return (Controller)((GCHandle)intPtr).Target;
	}

	internal static unsafe akl* AssignDocSpreadsheetReferencesHandle(akl* self, DocSpreadsheetReferences _right)
	{
		ResetDocSpreadsheetReferencesHandle(self, _right);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsDocSpreadsheetReferencesHandleValid(akl* self)
	{
		return GetDocSpreadsheetReferencesRoot((ald*)self) != null;
	}

	internal static unsafe ald* CreateDocSpreadsheetReferencesRoot(ald* self, DocSpreadsheetReferences t)
	{
		IntPtr value = (nint)GCHandle.Alloc(t);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeDocSpreadsheetReferencesRoot(ald* self)
	{
		// Frees the handle and zeroes the slot. A second call would hit a zero handle.
		IntPtr intPtr = new IntPtr(*(int*)self);
		((GCHandle)intPtr).Free();
		*(int*)self = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ald* SetDocSpreadsheetReferencesRoot(ald* self, DocSpreadsheetReferences t)
	{
		// Retargets the existing handle in place without allocating a new one.
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe DocSpreadsheetReferences GetDocSpreadsheetReferencesRoot(ald* self)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		return (DocSpreadsheetReferences)((GCHandle)intPtr).Target;
	}

	internal static unsafe akm* AssignBufferStatisticsHandle(akm* self, ResultsBufferStatistics _right)
	{
		ResetBufferStatisticsHandle(self, _right);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsBufferStatisticsHandleValid(akm* self)
	{
		return GetBufferStatisticsRoot((ale*)self) != null;
	}

	internal static unsafe ale* CreateBufferStatisticsRoot(ale* self, ResultsBufferStatistics t)
	{
		IntPtr value = (nint)GCHandle.Alloc(t);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeBufferStatisticsRoot(ale* self)
	{
		// Frees the handle and zeroes the slot, as FreeControllerRoot does.
		IntPtr intPtr = new IntPtr(*(int*)self);
		((GCHandle)intPtr).Free();
		*(int*)self = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe ale* SetBufferStatisticsRoot(ale* self, ResultsBufferStatistics t)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe ResultsBufferStatistics GetBufferStatisticsRoot(ale* self)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		return (ResultsBufferStatistics)((GCHandle)intPtr).Target;
	}

	internal static unsafe akn* AssignNodeProductionRateDiaryHandle(akn* self, ResultsNodeProductionRateDiary _right)
	{
		ResetNodeProductionRateDiaryHandle(self, _right);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool IsNodeProductionRateDiaryHandleValid(akn* self)
	{
		return GetNodeProductionRateDiaryRoot((alf*)self) != null;
	}

	internal static unsafe alf* CreateNodeProductionRateDiaryRoot(alf* self, ResultsNodeProductionRateDiary t)
	{
		IntPtr value = (nint)GCHandle.Alloc(t);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void FreeNodeProductionRateDiaryRoot(alf* self)
	{
		// Frees the handle and zeroes the slot, as FreeControllerRoot does.
		IntPtr intPtr = new IntPtr(*(int*)self);
		((GCHandle)intPtr).Free();
		*(int*)self = 0;
	}
}

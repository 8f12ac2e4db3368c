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
	internal static unsafe void frp(CArchive* ar, CSubNetwork** pElements, int nCount)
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
	internal static unsafe tagStringValuePair* frq(hv* self, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *(int*)((nint)self + 8))
		{
			return (tagStringValuePair*)(nIndex * 8 + *(int*)((nint)self + 4));
		}
		AfxThrowInvalidArgException();
		return null;
	}

	/// <summary>
	/// Same bounds check as frq, with 52-byte entries.
	/// </summary>
	internal static unsafe TRANSPORTSTATEENTRYtag* frr(hw* self, int nIndex)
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
	internal static unsafe void frs(hx* self, int nNewSize, int nGrowBy)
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
	/// Same bounds check as frq, with 8-byte entries.
	/// </summary>
	internal static unsafe CDFTablDictEntry* fru(np* self, int nIndex)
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

	internal static unsafe int ftl(CDWordArray* self)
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

	internal static unsafe global::CYLATRO.ResultsViewer.Controller fty(CResultsViewerView* self)
	{
		// The Controller handle slot is embedded at +264 in the view.
		return fze((alc*)((nint)self + 264));
	}

	internal static unsafe int ftz(CRefineryTransport* self)
	{
		return *(int*)((nint)self + 800);
	}

	internal static unsafe tagStringValuePair* fvd(tagStringValuePair* self)
	{
		isc((ATL.cf*)self);
		return self;
	}

	internal static unsafe void fve(tagStringValuePair* self)
	{
		isd((ATL.cf*)self);
	}

	/// <summary>
	/// Orders records by the float at offset +24, returning the -1/0/1 contract of a qsort-style
	/// comparer.
	/// </summary>
	internal static unsafe int fvk(void* arg1, void* arg2)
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
	internal static unsafe akk* fvn(akk* self, Controller _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akk* fvo(akk* self, Controller _right)
	{
		ResetControllerHandle(self, _right);
		return self;
	}

	internal static unsafe Controller fvp(akk* self)
	{
		return fze((alc*)self);
	}

	internal static unsafe Controller fvq(akk* self)
	{
		return fze((alc*)self);
	}

	internal static unsafe Controller fvr(akk* self)
	{
		// Detaching returns the object and clears the handle's target. The handle itself stays
		// allocated.
		Controller result = fze((alc*)self);
		fzd((alc*)self, null);
		return result;
	}

	internal static unsafe akl* fvt(akl* self, DocSpreadsheetReferences _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akl* fvu(akl* self, DocSpreadsheetReferences _right)
	{
		ResetDocSpreadsheetReferencesHandle(self, _right);
		return self;
	}

	internal static unsafe DocSpreadsheetReferences fvv(akl* self)
	{
		return fzk((ald*)self);
	}

	internal static unsafe DocSpreadsheetReferences fvw(akl* self)
	{
		return fzk((ald*)self);
	}

	internal static unsafe DocSpreadsheetReferences fvx(akl* self)
	{
		DocSpreadsheetReferences result = fzk((ald*)self);
		fzj((ald*)self, null);
		return result;
	}

	internal static unsafe akm* fvz(akm* self, ResultsBufferStatistics _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akm* fwa(akm* self, ResultsBufferStatistics _right)
	{
		ResetBufferStatisticsHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBufferStatistics fwb(akm* self)
	{
		return fzq((ale*)self);
	}

	internal static unsafe ResultsBufferStatistics fwc(akm* self)
	{
		return fzq((ale*)self);
	}

	internal static unsafe ResultsBufferStatistics fwd(akm* self)
	{
		ResultsBufferStatistics result = fzq((ale*)self);
		fzp((ale*)self, null);
		return result;
	}

	internal static unsafe akn* fwf(akn* self, ResultsNodeProductionRateDiary _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akn* fwg(akn* self, ResultsNodeProductionRateDiary _right)
	{
		ResetNodeProductionRateDiaryHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsNodeProductionRateDiary fwh(akn* self)
	{
		return GetNodeProductionRateDiaryRoot((alf*)self);
	}

	internal static unsafe ResultsNodeProductionRateDiary fwi(akn* self)
	{
		return GetNodeProductionRateDiaryRoot((alf*)self);
	}

	internal static unsafe ResultsNodeProductionRateDiary fwj(akn* self)
	{
		ResultsNodeProductionRateDiary result = GetNodeProductionRateDiaryRoot((alf*)self);
		SetNodeProductionRateDiaryRoot((alf*)self, null);
		return result;
	}

	internal static unsafe ako* fwl(ako* self, ResultsVariableRateDemandProfiles _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe ako* fwm(ako* self, ResultsVariableRateDemandProfiles _right)
	{
		ResetVariableRateDemandProfilesHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsVariableRateDemandProfiles fwn(ako* self)
	{
		return GetVariableRateDemandProfilesRoot((alg*)self);
	}

	internal static unsafe ResultsVariableRateDemandProfiles fwo(ako* self)
	{
		return GetVariableRateDemandProfilesRoot((alg*)self);
	}

	internal static unsafe ResultsVariableRateDemandProfiles fwp(ako* self)
	{
		ResultsVariableRateDemandProfiles result = GetVariableRateDemandProfilesRoot((alg*)self);
		SetVariableRateDemandProfilesRoot((alg*)self, null);
		return result;
	}

	internal static unsafe akp* fwr(akp* self, ResultsMaterialBalanceLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akp* fws(akp* self, ResultsMaterialBalanceLog _right)
	{
		ResetMaterialBalanceLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsMaterialBalanceLog fwt(akp* self)
	{
		return GetMaterialBalanceLogRoot((alh*)self);
	}

	internal static unsafe ResultsMaterialBalanceLog fwu(akp* self)
	{
		return GetMaterialBalanceLogRoot((alh*)self);
	}

	internal static unsafe ResultsMaterialBalanceLog fwv(akp* self)
	{
		ResultsMaterialBalanceLog result = GetMaterialBalanceLogRoot((alh*)self);
		SetMaterialBalanceLogRoot((alh*)self, null);
		return result;
	}

	internal static unsafe akq* fwx(akq* self, ResultsSubnetAvailabilityLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akq* fwy(akq* self, ResultsSubnetAvailabilityLog _right)
	{
		ResetSubnetAvailabilityLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsSubnetAvailabilityLog fwz(akq* self)
	{
		return GetSubnetAvailabilityLogRoot((ali*)self);
	}

	internal static unsafe ResultsSubnetAvailabilityLog fxa(akq* self)
	{
		return GetSubnetAvailabilityLogRoot((ali*)self);
	}

	internal static unsafe ResultsSubnetAvailabilityLog fxb(akq* self)
	{
		ResultsSubnetAvailabilityLog result = GetSubnetAvailabilityLogRoot((ali*)self);
		SetSubnetAvailabilityLogRoot((ali*)self, null);
		return result;
	}

	internal static unsafe akr* fxd(akr* self, ResultsNormallyClosedNodeLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akr* fxe(akr* self, ResultsNormallyClosedNodeLog _right)
	{
		ResetNormallyClosedNodeLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsNormallyClosedNodeLog fxf(akr* self)
	{
		return GetNormallyClosedNodeLogRoot((alj*)self);
	}

	internal static unsafe ResultsNormallyClosedNodeLog fxg(akr* self)
	{
		return GetNormallyClosedNodeLogRoot((alj*)self);
	}

	internal static unsafe ResultsNormallyClosedNodeLog fxh(akr* self)
	{
		ResultsNormallyClosedNodeLog result = GetNormallyClosedNodeLogRoot((alj*)self);
		SetNormallyClosedNodeLogRoot((alj*)self, null);
		return result;
	}

	internal static unsafe aks* fxj(aks* self, ResultsRateManagementOperationsLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe aks* fxk(aks* self, ResultsRateManagementOperationsLog _right)
	{
		ResetRateManagementOperationsLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsRateManagementOperationsLog fxl(aks* self)
	{
		return GetRateManagementOperationsLogRoot((alk*)self);
	}

	internal static unsafe ResultsRateManagementOperationsLog fxm(aks* self)
	{
		return GetRateManagementOperationsLogRoot((alk*)self);
	}

	internal static unsafe ResultsRateManagementOperationsLog fxn(aks* self)
	{
		ResultsRateManagementOperationsLog result = GetRateManagementOperationsLogRoot((alk*)self);
		SetRateManagementOperationsLogRoot((alk*)self, null);
		return result;
	}

	internal static unsafe akt* fxp(akt* self, ResultsBlendingManagementOperationsLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akt* fxq(akt* self, ResultsBlendingManagementOperationsLog _right)
	{
		ResetBlendingManagementOperationsLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBlendingManagementOperationsLog fxr(akt* self)
	{
		return GetBlendingManagementOperationsLogRoot((all*)self);
	}

	internal static unsafe ResultsBlendingManagementOperationsLog fxs(akt* self)
	{
		return GetBlendingManagementOperationsLogRoot((all*)self);
	}

	internal static unsafe ResultsBlendingManagementOperationsLog fxt(akt* self)
	{
		ResultsBlendingManagementOperationsLog result = GetBlendingManagementOperationsLogRoot((all*)self);
		SetBlendingManagementOperationsLogRoot((all*)self, null);
		return result;
	}

	internal static unsafe aku* fxv(aku* self, ResultsFlaringLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe aku* fxw(aku* self, ResultsFlaringLog _right)
	{
		ResetFlaringLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsFlaringLog fxx(aku* self)
	{
		return GetFlaringLogRoot((alm*)self);
	}

	internal static unsafe ResultsFlaringLog fxy(aku* self)
	{
		return GetFlaringLogRoot((alm*)self);
	}

	internal static unsafe ResultsFlaringLog fxz(aku* self)
	{
		ResultsFlaringLog result = GetFlaringLogRoot((alm*)self);
		SetFlaringLogRoot((alm*)self, null);
		return result;
	}

	internal static unsafe akv* fyb(akv* self, ResultsBlendConcentrations _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akv* fyc(akv* self, ResultsBlendConcentrations _right)
	{
		ResetBlendConcentrationsHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBlendConcentrations fyd(akv* self)
	{
		return GetBlendConcentrationsRoot((aln*)self);
	}

	internal static unsafe ResultsBlendConcentrations fye(akv* self)
	{
		return GetBlendConcentrationsRoot((aln*)self);
	}

	internal static unsafe ResultsBlendConcentrations fyf(akv* self)
	{
		ResultsBlendConcentrations result = GetBlendConcentrationsRoot((aln*)self);
		SetBlendConcentrationsRoot((aln*)self, null);
		return result;
	}

	internal static unsafe akw* fyh(akw* self, ResultsBufferLevelManagementOperationsLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akw* fyi(akw* self, ResultsBufferLevelManagementOperationsLog _right)
	{
		ResetBufferLevelManagementOperationsLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBufferLevelManagementOperationsLog fyj(akw* self)
	{
		return GetBufferLevelManagementOperationsLogRoot((alo*)self);
	}

	internal static unsafe ResultsBufferLevelManagementOperationsLog fyk(akw* self)
	{
		return GetBufferLevelManagementOperationsLogRoot((alo*)self);
	}

	internal static unsafe ResultsBufferLevelManagementOperationsLog fyl(akw* self)
	{
		ResultsBufferLevelManagementOperationsLog result = GetBufferLevelManagementOperationsLogRoot((alo*)self);
		SetBufferLevelManagementOperationsLogRoot((alo*)self, null);
		return result;
	}

	internal static unsafe akx* fyn(akx* self, ResultsBulkTransportLogisticsStatusLog _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe akx* fyo(akx* self, ResultsBulkTransportLogisticsStatusLog _right)
	{
		ResetBulkTransportLogisticsStatusLogHandle(self, _right);
		return self;
	}

	internal static unsafe ResultsBulkTransportLogisticsStatusLog fyp(akx* self)
	{
		return GetBulkTransportLogisticsStatusLogRoot((alp*)self);
	}

	internal static unsafe ResultsBulkTransportLogisticsStatusLog fyq(akx* self)
	{
		return GetBulkTransportLogisticsStatusLogRoot((alp*)self);
	}

	internal static unsafe ResultsBulkTransportLogisticsStatusLog fyr(akx* self)
	{
		ResultsBulkTransportLogisticsStatusLog result = GetBulkTransportLogisticsStatusLogRoot((alp*)self);
		SetBulkTransportLogisticsStatusLogRoot((alp*)self, null);
		return result;
	}

	internal static unsafe aky* fyt(aky* self, DocFlowData _ptr)
	{
		IntPtr value = (nint)GCHandle.Alloc(_ptr);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	internal static unsafe aky* fyu(aky* self, DocFlowData _right)
	{
		ResetDocFlowDataHandle(self, _right);
		return self;
	}

	internal static unsafe DocFlowData fyv(aky* self)
	{
		return GetDocFlowDataRoot((alq*)self);
	}

	internal static unsafe DocFlowData fyw(aky* self)
	{
		return GetDocFlowDataRoot((alq*)self);
	}

	internal static unsafe ATL.IAtlStringMgr* fyy()
	{
		return AfxGetStringManager();
	}

	internal static unsafe akk* fyz(akk* self, Controller _right)
	{
		ResetControllerHandle(self, _right);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool fza(akk* self)
	{
		// True only while the handle holds a non-null target. The slot must still hold a live
		// handle.
		return fze((alc*)self) != null;
	}

	/// <summary>
	/// Each GCHandle.Alloc here must be matched by fzc, or the Controller is never collected.
	/// </summary>
	internal static unsafe alc* fzb(alc* self, Controller t)
	{
		IntPtr value = (nint)GCHandle.Alloc(t);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void fzc(alc* self)
	{
		// After Free, the slot is zeroed so later reads find 0 instead of a dead handle.
		IntPtr intPtr = new IntPtr(*(int*)self);
		((GCHandle)intPtr).Free();
		*(int*)self = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe alc* fzd(alc* self, Controller t)
	{
		// Retargets the existing handle in place. No new handle is allocated and the old one is
		// not freed.
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe Controller fze(alc* self)
	{
		// Throws if the slot was zeroed by fzc, because a zero IntPtr is not a valid handle.
		IntPtr intPtr = new IntPtr(*(int*)self);
		return (Controller)((GCHandle)intPtr).Target;
	}

	internal static unsafe akl* fzf(akl* self, DocSpreadsheetReferences _right)
	{
		ResetDocSpreadsheetReferencesHandle(self, _right);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool fzg(akl* self)
	{
		return fzk((ald*)self) != null;
	}

	internal static unsafe ald* fzh(ald* self, DocSpreadsheetReferences t)
	{
		IntPtr value = (nint)GCHandle.Alloc(t);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void fzi(ald* self)
	{
		// Frees the handle and zeroes the slot. A second call would hit a zero handle.
		IntPtr intPtr = new IntPtr(*(int*)self);
		((GCHandle)intPtr).Free();
		*(int*)self = 0;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe ald* fzj(ald* self, DocSpreadsheetReferences t)
	{
		// Retargets the existing handle in place without allocating a new one.
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe DocSpreadsheetReferences fzk(ald* self)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		return (DocSpreadsheetReferences)((GCHandle)intPtr).Target;
	}

	internal static unsafe akm* fzl(akm* self, ResultsBufferStatistics _right)
	{
		ResetBufferStatisticsHandle(self, _right);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool fzm(akm* self)
	{
		return fzq((ale*)self) != null;
	}

	internal static unsafe ale* fzn(ale* self, ResultsBufferStatistics t)
	{
		IntPtr value = (nint)GCHandle.Alloc(t);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void fzo(ale* self)
	{
		// Frees the handle and zeroes the slot, as fzc does.
		IntPtr intPtr = new IntPtr(*(int*)self);
		((GCHandle)intPtr).Free();
		*(int*)self = 0;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe ale* fzp(ale* self, ResultsBufferStatistics t)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		GCHandle handle = (GCHandle)intPtr;
		handle.Target = t;
		return self;
	}

	[SecuritySafeCritical]
	internal static unsafe ResultsBufferStatistics fzq(ale* self)
	{
		IntPtr intPtr = new IntPtr(*(int*)self);
		return (ResultsBufferStatistics)((GCHandle)intPtr).Target;
	}

	internal static unsafe akn* fzr(akn* self, ResultsNodeProductionRateDiary _right)
	{
		ResetNodeProductionRateDiaryHandle(self, _right);
		return self;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool fzs(akn* self)
	{
		return GetNodeProductionRateDiaryRoot((alf*)self) != null;
	}

	internal static unsafe alf* fzt(alf* self, ResultsNodeProductionRateDiary t)
	{
		IntPtr value = (nint)GCHandle.Alloc(t);
		*(int*)self = (int)value.ToPointer();
		return self;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal static unsafe void fzu(alf* self)
	{
		// Frees the handle and zeroes the slot, as fzc does.
		IntPtr intPtr = new IntPtr(*(int*)self);
		((GCHandle)intPtr).Free();
		*(int*)self = 0;
	}
}

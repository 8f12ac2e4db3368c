/*
 * Bridges native framework objects and managed code by reading and writing fields at fixed byte
 * offsets through raw pointers, and by keeping managed objects alive in GCHandles stored as 32-bit
 * ints inside native memory. The Reset*Handle methods swap the managed object behind such a handle
 * and dispose the previous one. The date-span helpers treat a span as a double at offset 0 plus an
 * int status word at offset 8. The pointer-array resize and hash-table setup manage native buffers
 * through OperatorNewArray and OperatorDeleteArray. Each of the three grid views has the same set
 * of helpers: CreateObject allocates and constructs the view, GetControl casts the element stored
 * at offset 376, and a proxy map lazily creates a delegate proxy inside a GCHandle.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using CYLATRO.ResultsViewer;
using ParallelBlockGrid;
using ResourceGrid;
using ConditionalGrid;
using ATL;
using msclr.delegate_map.@internal;
internal partial class Module1
{
	/// <summary>
	/// The first four bytes of the root hold a GCHandle as an int. It is turned back into a
	/// GCHandle and its Target is cast to the results type, so a Target of another type throws
	/// InvalidCastException.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static ResultsBulkTransportUtilizationStatistics GetTransportUtilizationRoot(TransportUtilizationRoot* pThis)
	{
		IntPtr intPtr = new IntPtr((int)(*(int*)pThis));
		GCHandle gCHandle = (GCHandle)intPtr;
		return (ResultsBulkTransportUtilizationStatistics)gCHandle.Target;
	}
	/// <summary>
	/// Compares by reference, so passing the object already held does nothing and does not dispose
	/// it. Otherwise the old object is disposed if it implements IDisposable, then the new one is
	/// stored. Passing null disposes the old object and leaves the root empty.
	/// </summary>
	internal unsafe static void ResetBufferEfficiencyHandle(msclr.BufferEfficiencyAutoRoot* pThis, ResultsBufferEfficiency _new_ptr)
	{
		if ((object)GetBufferEfficiencyRoot((BufferEfficiencyRoot*)pThis) != (object)_new_ptr)
		{
			if (GetBufferEfficiencyRoot((BufferEfficiencyRoot*)pThis) != null)
			{
				IDisposable disposable = GetBufferEfficiencyRoot((BufferEfficiencyRoot*)pThis) as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			SetBufferEfficiencyRoot((BufferEfficiencyRoot*)pThis, _new_ptr);
		}
	}
	/// <summary>
	/// Uses the same rule as the buffer-efficiency reset: the old object is disposed only when it
	/// differs from _new_ptr, and disposal happens before the replacement is stored.
	/// </summary>
	internal unsafe static void ResetPlantPerformanceSummaryHandle(msclr.PlantPerformanceSummaryAutoRoot* pThis, ResultsPlantPerformanceSummary _new_ptr)
	{
		if ((object)GetPlantPerformanceSummaryRoot((PlantPerformanceSummaryRoot*)pThis) != (object)_new_ptr)
		{
			if (GetPlantPerformanceSummaryRoot((PlantPerformanceSummaryRoot*)pThis) != null)
			{
				IDisposable disposable = GetPlantPerformanceSummaryRoot((PlantPerformanceSummaryRoot*)pThis) as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			SetPlantPerformanceSummaryRoot((PlantPerformanceSummaryRoot*)pThis, _new_ptr);
		}
	}
	/// <summary>
	/// Uses the same dispose-then-store rule as the other Reset*Handle methods, applied to the
	/// material balance table.
	/// </summary>
	internal unsafe static void ResetMaterialBalanceTableHandle(msclr.MaterialBalanceTableAutoRoot* pThis, ResultsDistributionMaterialBalanceTable _new_ptr)
	{
		if ((object)GetMaterialBalanceTableRoot((MaterialBalanceTableRoot*)pThis) != (object)_new_ptr)
		{
			if (GetMaterialBalanceTableRoot((MaterialBalanceTableRoot*)pThis) != null)
			{
				IDisposable disposable = GetMaterialBalanceTableRoot((MaterialBalanceTableRoot*)pThis) as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			SetMaterialBalanceTableRoot((MaterialBalanceTableRoot*)pThis, _new_ptr);
		}
	}
	/// <summary>
	/// Uses the same dispose-then-store rule as the other Reset*Handle methods. It reads the
	/// current object through GetTransportUtilizationRoot.
	/// </summary>
	internal unsafe static void ResetTransportUtilizationHandle(msclr.TransportUtilizationAutoRoot* pThis, ResultsBulkTransportUtilizationStatistics _new_ptr)
	{
		if ((object)GetTransportUtilizationRoot((TransportUtilizationRoot*)pThis) != (object)_new_ptr)
		{
			if (GetTransportUtilizationRoot((TransportUtilizationRoot*)pThis) != null)
			{
				IDisposable disposable = GetTransportUtilizationRoot((TransportUtilizationRoot*)pThis) as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			SetTransportUtilizationRoot((TransportUtilizationRoot*)pThis, _new_ptr);
		}
	}
	/// <summary>
	/// Stores the 64-bit time as the object's first eight bytes and returns pThis so the call can
	/// be chained.
	/// </summary>
	internal unsafe static CTime* CTime_Construct(CTime* pThis, long time)
	{
		*(long*)pThis = time;
		return pThis;
	}
	internal unsafe static int CObArray_GetSize(CObArray* pThis)
	{
		// The element count is the int at offset 8.
		return *(int*)((byte*)pThis + 8);
	}
	internal unsafe static int CObList_GetCount(CObList* pThis)
	{
		// The node count is the int at offset 12. It is a separate field from the head pointer at
		// offset 4.
		return *(int*)((byte*)pThis + 12);
	}
	internal unsafe static __POSITION* CObList_GetHeadPosition(CObList* pThis)
	{
		return (__POSITION*)(*(int*)((byte*)pThis + 4));
	}
	/// <summary>
	/// A position is a node address, and the stored element sits 8 bytes into the node. A null
	/// position throws before any dereference.
	/// </summary>
	internal unsafe static CObject** CObList_GetAt(CObList* pThis, __POSITION* position)
	{
		if (position == null)
		{
			AfxThrowInvalidArgException();
		}
		return (CObject**)((byte*)position + 8);
	}
	internal unsafe static __POSITION* CStringList_GetHeadPosition(CStringList* pThis)
	{
		return (__POSITION*)(*(int*)((byte*)pThis + 4));
	}
	/// <summary>
	/// Reads the node from *rPosition and throws if it is null. It then advances *rPosition to the
	/// node's first field, which is the next link, and returns the string 8 bytes into the node.
	/// For example, starting at head node A, one call returns A's string and leaves *rPosition at
	/// A's successor.
	/// </summary>
	internal unsafe static CString* CStringList_GetNext(CStringList* pThis, __POSITION** rPosition)
	{
		CStringList.CNode* ptr = (CStringList.CNode*)(*(int*)rPosition);
		if (ptr == null)
		{
			AfxThrowInvalidArgException();
		}
		*(int*)rPosition = *(int*)ptr;
		return (CString*)((byte*)ptr + 8);
	}
	internal unsafe static void gnt()
	{
		// Registers gnu through the managed _atexit_m so that it runs at shutdown.
		_atexit_m(&gnu);
	}
	internal unsafe static void gnv()
	{
		eqd();
		// The flag is set only after eqd returns, so if eqd throws, cgf stays false.
		cgf = true;
	}
	internal unsafe static int CDC_GetDeviceCaps(CDC* pThis, int nIndex)
	{
		// Passes the device-context handle at offset 8 of the CDC to GetDeviceCaps.
		return GetDeviceCaps(*(int*)((byte*)pThis + 8), nIndex);
	}
	internal unsafe static CDC* CWnd_GetDC(CWnd* pThis)
	{
		// The window handle sits at offset 32 of the CWnd. The raw DC returned by GetDC goes
		// through jas before it is returned.
		return jas(GetDC((void*)(*(int*)((byte*)pThis + 32))));
	}
	internal unsafe static int CWnd_ReleaseDC(CWnd* pThis, CDC* pDC)
	{
		// Releases the DC using the handle at offset 4 of the CDC, which is a different field from
		// the one at offset 8 used by CDC_GetDeviceCaps.
		return ReleaseDC((void*)(*(int*)((byte*)pThis + 32)), *(int*)((byte*)pDC + 4));
	}
	internal unsafe static CString* goa(CDocument* pThis)
	{
		// Returns the address of the string embedded at offset 36, not a copy of it.
		return (CString*)((byte*)pThis + 36);
	}
	/// <summary>
	/// Status starts at 0 and is set to 1 only when the span lies outside ±3615897. For example,
	/// 4000000 gives status 1, while exactly 3615897 keeps status 0.
	/// </summary>
	internal unsafe static COleDateTimeSpan* COleDateTimeSpan_Construct(COleDateTimeSpan* pThis, double dblSpanSrc)
	{
		*(double*)pThis = dblSpanSrc;
		*(int*)((byte*)pThis + 8) = 0;
		if (dblSpanSrc < -3615897 || dblSpanSrc > 3615897)
		{
			*(int*)((byte*)pThis + 8) = 1;
		}
		return pThis;
	}
	/// <summary>
	/// The offset times 86400 equals 0.5 seconds. It is added away from zero before the value is
	/// truncated, which rounds to the nearest whole second. For example, 0.00001 days is 0.864 s,
	/// plus 0.5 gives 1.364, which truncates to 1. For -0.00001 the result is -1. The status word
	/// is not consulted.
	/// </summary>
	internal unsafe static double COleDateTimeSpan_GetTotalSeconds(COleDateTimeSpan* pThis)
	{
		double roundingOffset;
		if (*(double*)pThis < 0.0)
		{
			roundingOffset = -5.787037037037037E-06;
		}
		else
		{
			roundingOffset = 5.787037037037037E-06;
		}
		return (double)(long)((*(double*)pThis + roundingOffset) * 86400.0);
	}
	/// <summary>
	/// This can only set status to 1. It never clears a status that is already 1.
	/// </summary>
	internal unsafe static void COleDateTimeSpan_CheckRange(COleDateTimeSpan* pThis)
	{
		double span = *(double*)pThis;
		if (span < -3615897 || span > 3615897)
		{
			*(int*)((byte*)pThis + 8) = 1;
		}
	}
	internal unsafe static COleDateTime.DateTimeStatus COleDateTime_GetStatus(COleDateTime* pThis)
	{
		return (COleDateTime.DateTimeStatus)(*(int*)((byte*)pThis + 8));
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool COleDateTime_GetAsSystemTime(COleDateTime* pThis, _SYSTEMTIME* sysTime)
	{
		// Short-circuits, so VariantTimeToSystemTime is not called and sysTime stays untouched
		// when the status is nonzero. Returns true only when that call returns 1.
		return *(int*)((byte*)pThis + 8) == 0 && VariantTimeToSystemTime(*(double*)pThis, sysTime) == 1;
	}
	internal unsafe static int COleDateTime_AssignSystemTime(COleDateTime* pThis, _SYSTEMTIME* systimeSrc)
	{
		// Hands the conversion to gma, which writes into the double at offset 0, and returns gma's
		// result as is.
		return gma(systimeSrc, (double*)pThis);
	}
	internal unsafe static COleDateTimeSpan* COleDateTime_operator_sub(COleDateTime* pThis, COleDateTimeSpan* pSpan, COleDateTime* date)
	{
		double value = *(double*)pThis;
		// Both operands pass through the same mapping as DoubleFromDate, so values whose time part
		// counts forward from a negative day subtract linearly. For example, -1.25 has a ceiling
		// of -1 and maps to -1 - (-0.25) = -0.75, so 0.5 minus -1.25 gives a span of 1.25.
		double left = (value <= -5.787037037037037E-06) ? (ceil(value) - (value - ceil(value))) : value;
		double dateValue = *(double*)date;
		double right = (dateValue <= -5.787037037037037E-06) ? (ceil(dateValue) - (dateValue - ceil(dateValue))) : dateValue;
		double span = left - right;
		*(double*)pSpan = span;
		*(int*)((byte*)pSpan + 8) = 0;
		// Uses the same status rule as COleDateTimeSpan_Construct: the status is reset to 0, then
		// set to 1 beyond ±3615897.
		if (span < -3615897 || span > 3615897)
		{
			*(int*)((byte*)pSpan + 8) = 1;
		}
		return pSpan;
	}
	/// <summary>
	/// Values above minus half a second are returned unchanged. More negative values are reflected
	/// about their ceiling. For example, -2.75 becomes -2 - (-0.75) = -2.75 + 1.5 = -1.25.
	/// </summary>
	internal static double DoubleFromDate(double date)
	{
		if (date > -5.787037037037037E-06)
		{
			return date;
		}
		return ceil(date) - (date - ceil(date));
	}
	internal unsafe static void COleDataObject_Destruct(COleDataObject* pThis)
	{
		jay(pThis);
	}
	internal unsafe static void goq()
	{
		etw();
		etx();
		// The flag is set only after both etw and etx have returned without throwing.
		bub = true;
	}
	internal unsafe static int gor(CTaroApp* pThis)
	{
		// Reads the int at offset 520.
		return *(int*)((byte*)pThis + 520);
	}
	internal unsafe static void gos(CXMLDescriptiveDataTranslator* pThis, int bState)
	{
		*(int*)((byte*)pThis + 4) = bState;
	}
	internal unsafe static void COLETransferPackage_GetItemList(COLETransferPackage* pThis, COLETransferPackage.PackageLevel listChoice, CSerObjList* itemList)
	{
		// jav runs on the destination list before the chosen source list is appended.
		jav((CObList*)itemList);
		CSerObjList* source;
		// PackageLevel_1 selects the list at offset 280. Any other level selects the list at
		// offset 308.
		if (listChoice == COLETransferPackage.PackageLevel.PackageLevel_1)
		{
			source = (CSerObjList*)((byte*)pThis + 280);
		}
		else
		{
			source = (CSerObjList*)((byte*)pThis + 308);
		}
		ObListAddTail((CObList*)itemList, (CObList*)source);
	}
	internal unsafe static void COLETransferPackage_SetWantSecondaries(COLETransferPackage* pThis, int bWantSecondaries)
	{
		*(int*)((byte*)pThis + 336) = bWantSecondaries;
	}
	/// <summary>
	/// Picks the same list as GetItemList but returns a pointer into the package itself, so changes
	/// made through it affect the package.
	/// </summary>
	internal unsafe static CSerObjList* gox(COLETransferPackage* pThis, COLETransferPackage.PackageLevel listChoice)
	{
		if (listChoice == COLETransferPackage.PackageLevel.PackageLevel_1)
		{
			return (CSerObjList*)((byte*)pThis + 280);
		}
		return (CSerObjList*)((byte*)pThis + 308);
	}
	internal unsafe static void goz(COLEScrollView* pThis)
	{
	}
	internal unsafe static CCoreDoc* CCoreView_GetDocument(CCoreView* pThis)
	{
		// The document pointer is stored as an int at offset 116.
		return (CCoreDoc*)(*(int*)((byte*)pThis + 116));
	}
	/// <summary>
	/// Returns the object pointer stored at offset 340. logicalPt plays no part in the result.
	/// </summary>
	internal unsafe static CHierObject* gpc(CCoreView* pThis, CPoint logicalPt)
	{
		return (CHierObject*)(*(int*)((byte*)pThis + 340));
	}
	/// <summary>
	/// Clears *pInsertBefore first, so the caller always receives null there, then returns the same
	/// pointer as the two-argument overload.
	/// </summary>
	internal unsafe static CHierObject* gpc(CCoreView* pThis, CPoint logicalPt, CHierObject** pInsertBefore)
	{
		*pInsertBefore = null;
		return (CHierObject*)(*(int*)((byte*)pThis + 340));
	}
	internal unsafe static void gpd(CCoreView* pThis, CHierObject* pTarget, uint dropEffect)
	{
	}
	/// <summary>
	/// Returns the constant 1.
	/// </summary>
	internal unsafe static int gpe(CCoreView* pThis)
	{
		return 1;
	}
	internal unsafe static void CWPFView_OnDraw(CWPFView* pThis, CDC* pDC)
	{
	}
	/// <summary>
	/// The view embeds a GCHandle root at offset 376, which GetFrameworkElementRoot resolves to the
	/// hosted element.
	/// </summary>
	internal unsafe static FrameworkElement CWPFView_GetControl(CWPFView* pThis)
	{
		return GetFrameworkElementRoot((FrameworkElementRoot*)((byte*)pThis + 376));
	}
	/// <summary>
	/// The cast throws InvalidCastException if the element at offset 376 is not a
	/// ParallelBlockGridCtrl.
	/// </summary>
	internal unsafe static ParallelBlockGridCtrl CParallelBlockGridView_GetControl(CParallelBlockGridView* pThis)
	{
		return (ParallelBlockGridCtrl)GetFrameworkElementRoot((FrameworkElementRoot*)((byte*)pThis + 376));
	}
	/// <summary>
	/// These four readers return the masked bit of the int at offset 12, not a normalized 1 or 0.
	/// For example, gpk returns 32768 when its bit is set, so callers must test for nonzero.
	/// </summary>
	internal unsafe static int gpi(CTagDesc* pThis)
	{
		return *(int*)((byte*)pThis + 12) & 1;
	}
	internal unsafe static int gpj(CTagDesc* pThis)
	{
		return *(int*)((byte*)pThis + 12) & 2;
	}
	internal unsafe static int gpk(CTagDesc* pThis)
	{
		return *(int*)((byte*)pThis + 12) & 32768;
	}
	internal unsafe static int gpl(CTagDesc* pThis)
	{
		return *(int*)((byte*)pThis + 12) & 65536;
	}
	/// <summary>
	/// All four parts come from the date embedded at offset 28 of the transient.
	/// </summary>
	internal unsafe static void gpm(CTransient* pThis, int* nYear, int* nMonth, int* nDay, int* nHour)
	{
		*nYear = goh((COleDateTime*)((byte*)pThis + 28));
		*nMonth = goi((COleDateTime*)((byte*)pThis + 28));
		*nDay = goj((COleDateTime*)((byte*)pThis + 28));
		*nHour = gok((COleDateTime*)((byte*)pThis + 28));
	}
	/// <summary>
	/// Copies the status int at offset 4 and the double value at offset 8.
	/// </summary>
	internal unsafe static void gpn(CTransient* pThis, CTransient.TranStatusValue* nStatus, double* nValue)
	{
		*(int*)nStatus = *(int*)((byte*)pThis + 4);
		*nValue = *(double*)((byte*)pThis + 8);
	}
	internal unsafe static int gpo(CCapacityTable* pThis)
	{
		return *(int*)((byte*)pThis + 96);
	}
	internal unsafe static int gpp(CRBDDoc* pThis)
	{
		// Rounds the double at offset 1424 up before the int cast. For example, 2.1 gives 3 and
		// 3.0 stays 3.
		return (int)Math.Ceiling(*(double*)((byte*)pThis + 1424));
	}
	internal unsafe static int gpq(CPBUnit* pThis)
	{
		return *(int*)((byte*)pThis + 352);
	}
	/// <summary>
	/// The mode is the int at offset 328. It sits between the ints at 352 and 356 read by the
	/// neighbouring readers.
	/// </summary>
	internal unsafe static CPBUnit.UnitMode gpr(CPBUnit* pThis)
	{
		return (CPBUnit.UnitMode)(*(int*)((byte*)pThis + 328));
	}
	internal unsafe static int gps(CPBUnit* pThis)
	{
		return *(int*)((byte*)pThis + 356);
	}
	/// <summary>
	/// The two phases are the ints at offsets 176 and 180.
	/// </summary>
	internal unsafe static FlowStreamPhysicalPhase gpt(CTaroUpstreamData* pThis)
	{
		return (FlowStreamPhysicalPhase)(*(int*)((byte*)pThis + 176));
	}
	internal unsafe static FlowStreamPhysicalPhase gpu(CTaroUpstreamData* pThis)
	{
		return (FlowStreamPhysicalPhase)(*(int*)((byte*)pThis + 180));
	}
	internal unsafe static CObject* CParallelBlockGridView_CreateObject()
	{
		CParallelBlockGridView* ptr = (CParallelBlockGridView*)@new(416u);
		bool constructed = false;
		CParallelBlockGridView* result;
		try
		{
			bool allocated = ptr != null;
			if (allocated)
			{
				result = CParallelBlockGridView_Construct(ptr);
				constructed = true;
				return (CObject*)result;
			}
			result = null;
			constructed = true;
		}
		catch
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor(&eov, ptr);
			}
			throw;
		}
		return (CObject*)result;
	}
	internal unsafe static CRuntimeClass* CParallelBlockGridView_GetThisClass()
	{
		return iog();
	}
	internal unsafe static AFX_MSGMAP* CParallelBlockGridView_GetMessageMap(CParallelBlockGridView* pThis)
	{
		return CParallelBlockGridView_GetThisMessageMap();
	}
	internal unsafe static void gqm(CSerObjList* pThis)
	{
		ObListDestruct((CObList*)pThis);
	}
	internal unsafe static void gqo(CIntArray* pThis)
	{
		ObListDestruct((CObList*)pThis);
	}
	internal unsafe static void gqp(CIntElemArray* pThis)
	{
		ObListDestruct((CObList*)pThis);
	}
	/// <summary>
	/// A fixed control-type code. The resource and conditional views return 19 and 17.
	/// </summary>
	internal unsafe static uint CParallelBlockGridView_GetCtrlType(CParallelBlockGridView* pThis)
	{
		return 18u;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fiz(CString* str1, char* psz2)
	{
		// True exactly when isg returns 0 for the pair.
		return isg(str1, psz2) == 0;
	}
	/// <summary>
	/// Appends one element and returns its new position. The overload below appends every element
	/// of another list.
	/// </summary>
	internal unsafe static __POSITION* grd(CIntArray* pThis, CObject* newElement)
	{
		return ObListAddTail((CObList*)pThis, newElement);
	}
	internal unsafe static void grd(CIntArray* pThis, CIntArray* pNewList)
	{
		ObListAddTail((CObList*)pThis, (CObList*)pNewList);
	}
	/// <summary>
	/// Works the same as CObList_GetAt: the element is 8 bytes into the node, and a null position
	/// throws.
	/// </summary>
	internal unsafe static CObject** gre(CIntElemArray* pThis, __POSITION* position)
	{
		if (position == null)
		{
			AfxThrowInvalidArgException();
		}
		return (CObject**)((byte*)position + 8);
	}
	/// <summary>
	/// Turns the int in the first four bytes back into a GCHandle and casts its Target.
	/// GetFrameworkElementRoot_1 does the same.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static FrameworkElement GetFrameworkElementRoot(FrameworkElementRoot* pThis)
	{
		IntPtr intPtr = new IntPtr((int)(*(int*)pThis));
		GCHandle gCHandle = (GCHandle)intPtr;
		return (FrameworkElement)gCHandle.Target;
	}
	[SecuritySafeCritical]
	internal unsafe static FrameworkElement GetFrameworkElementRoot_1(FrameworkElementRoot* pThis)
	{
		IntPtr intPtr = new IntPtr((int)(*(int*)pThis));
		GCHandle gCHandle = (GCHandle)intPtr;
		return (FrameworkElement)gCHandle.Target;
	}
	/// <summary>
	/// The handle root lies 4 bytes into the map. The proxy is created for pNativeTarget only on
	/// the first call. Later calls return the cached proxy even if they pass a different target.
	/// The root must have been set up by init beforehand.
	/// </summary>
	internal unsafe static CParallelBlockGridView.delegate_proxy_type CParallelBlockGridView_get_MarshalToManaged(ParallelBlockGridDelegateMap* pThis, CParallelBlockGridView* pNativeTarget)
	{
		ParallelBlockGridDelegateMap* ptr = (ParallelBlockGridDelegateMap*)((byte*)pThis + 4);
		bool missing = CParallelBlockGridView_proxy_map_t_get_m_pNativeProxy((ParallelBlockGridDelegateRoot*)ptr) == null;
		if (missing)
		{
			CParallelBlockGridView_proxy_map_t_set_m_pNativeProxy((ParallelBlockGridDelegateRoot*)ptr, new CParallelBlockGridView.delegate_proxy_type(pNativeTarget));
		}
		return CParallelBlockGridView_proxy_map_t_get_m_pNativeProxy((ParallelBlockGridDelegateRoot*)ptr);
	}
	/// <summary>
	/// Allocates a handle with a null target and stores its int form. This must run before set or
	/// get, which only reuse the existing handle.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static ParallelBlockGridDelegateRoot* CParallelBlockGridView_proxy_map_t_init_m_pNativeProxy(ParallelBlockGridDelegateRoot* pThis)
	{
		*(int*)pThis = ((IntPtr)GCHandle.Alloc(null)).ToInt32();
		return pThis;
	}
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void CParallelBlockGridView_proxy_map_t_reset_m_pNativeProxy(ParallelBlockGridDelegateRoot* pThis)
	{
		IntPtr ptr = new IntPtr(*(int*)pThis);
		GCHandle gCHandle = (GCHandle)ptr;
		gCHandle.Free();
		*(int*)pThis = 0;
	}
	/// <summary>
	/// Replaces the target of the existing handle instead of allocating a new one. The handle keeps
	/// the proxy reachable.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ParallelBlockGridDelegateRoot* CParallelBlockGridView_proxy_map_t_set_m_pNativeProxy(ParallelBlockGridDelegateRoot* pThis, CParallelBlockGridView.delegate_proxy_type t)
	{
		IntPtr intPtr = new IntPtr((int)(*(int*)pThis));
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return pThis;
	}
	/// <summary>
	/// Returns null while no target has been set, which is the condition MarshalToManaged checks.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static CParallelBlockGridView.delegate_proxy_type CParallelBlockGridView_proxy_map_t_get_m_pNativeProxy(ParallelBlockGridDelegateRoot* pThis)
	{
		IntPtr intPtr = new IntPtr((int)(*(int*)pThis));
		GCHandle gCHandle = (GCHandle)intPtr;
		return (CParallelBlockGridView.delegate_proxy_type)gCHandle.Target;
	}
	[SecuritySafeCritical]
	internal unsafe static CParallelBlockGridView.delegate_proxy_type CParallelBlockGridView_proxy_map_t_get_m_pNativeProxy_1(ParallelBlockGridDelegateRoot* pThis)
	{
		IntPtr intPtr = new IntPtr((int)(*(int*)pThis));
		GCHandle gCHandle = (GCHandle)intPtr;
		return (CParallelBlockGridView.delegate_proxy_type)gCHandle.Target;
	}
	internal unsafe static int grv(CPtrArray* pThis)
	{
		return *(int*)((byte*)pThis + 8);
	}
	/// <summary>
	/// Checks 0 &lt;= nIndex &lt; size, with size at offset 8. The address is the data pointer at
	/// offset 4 plus nIndex*4, so index 2 gives data+8. Any other index throws, and the null return
	/// is reached only after the throw.
	/// </summary>
	internal unsafe static int* grx(CPtrArray* pThis, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *(int*)((byte*)pThis + 8))
		{
			return (int*)(nIndex * 4 + *(int*)((byte*)pThis + 4));
		}
		AfxThrowInvalidArgException();
		return null;
	}
	/// <summary>
	/// Bit 0 of the int at offset 24 of the archive selects the path. When the bit is clear, the
	/// count is passed to ite. When it is set, the count comes from itd and the array is resized to
	/// it, keeping growBy, before ggx runs over the data and size.
	/// </summary>
	internal unsafe static void grz(CPtrArray* pThis, CArchive* ar)
	{
		if ((*(int*)((byte*)ar + 24) & 1) == 0)
		{
			ite(ar, (uint)(*(int*)((byte*)pThis + 8)));
		}
		else
		{
			uint nNewSize = itd(ar);
			gss(pThis, (int)nNewSize, -1);
		}
		ggx(ar, *(int*)((byte*)pThis + 4), *(int*)((byte*)pThis + 8));
	}
	internal unsafe static void gsc(CMapStringToPtr* pThis, char* key, int newValue)
	{
		*(int*)gsv(pThis, key) = newValue;
	}
	/// <summary>
	/// Places the element at index = current size, letting gtb grow the array, and returns that
	/// index. For example, with size 3 the element lands at 3 and 3 is returned.
	/// </summary>
	internal unsafe static int gsi(CDescriptiveDataNodeArray* pThis, CDescriptiveDataNode* newElement)
	{
		int index = *(int*)((byte*)pThis + 8);
		gtb(pThis, index, newElement);
		return index;
	}
	/// <summary>
	/// Field layout: data pointer at offset 4, size at 8, capacity at 12, growBy at 16. Slots are 4
	/// bytes each.
	/// </summary>
	internal unsafe static void gss(CPtrArray* pThis, int nNewSize, int nGrowBy)
	{
		if (nNewSize < 0)
		{
			AfxThrowInvalidArgException();
		}
		// A negative nGrowBy, such as the -1 passed by the serializer, leaves the stored growth
		// step unchanged.
		if (nGrowBy >= 0)
		{
			*(int*)((byte*)pThis + 16) = nGrowBy;
		}
		// Size 0 frees the buffer and zeroes both size and capacity.
		if (nNewSize == 0)
		{
			uint data = (uint)(*(int*)((byte*)pThis + 4));
			if (data != 0u)
			{
				OperatorDeleteArray(data);
				*(int*)((byte*)pThis + 4) = 0;
			}
			*(int*)((byte*)pThis + 12) = 0;
			*(int*)((byte*)pThis + 8) = 0;
			return;
		}
		uint oldData = (uint)(*(int*)((byte*)pThis + 4));
		// First allocation: capacity is the larger of nNewSize and growBy, and every slot is
		// zeroed. For example, growBy 10 and nNewSize 3 give capacity 10 and size 3.
		if (oldData == 0u)
		{
			int growBy = *(int*)((byte*)pThis + 16);
			int newMax = (nNewSize <= growBy) ? growBy : nNewSize;
			void* ptr = OperatorNewArray((uint)(newMax * 4));
			*(int*)((byte*)pThis + 4) = (int)ptr;
			memset(ptr, 0, (uint)(newMax * 4));
			*(int*)((byte*)pThis + 8) = nNewSize;
			*(int*)((byte*)pThis + 12) = newMax;
		}
		else
		{
			int maxSize = *(int*)((byte*)pThis + 12);
			// When the new size fits the capacity, only the slots between the old and new size are
			// zeroed. Shrinking leaves the tail and the capacity unchanged.
			if (nNewSize <= maxSize)
			{
				int size = *(int*)((byte*)pThis + 8);
				if (nNewSize > size)
				{
					memset((void*)(size * 4 + oldData), 0, (uint)(nNewSize - size << 2));
				}
				*(int*)((byte*)pThis + 8) = nNewSize;
				return;
			}
			nGrowBy = *(int*)((byte*)pThis + 16);
			// A growBy of 0 means the step is size/8 clamped to the range 4 to 1024. For example,
			// size 100 gives 12, size 20 gives 4, and size 10000 gives 1024.
			if (nGrowBy == 0)
			{
				int eighth = *(int*)((byte*)pThis + 8) / 8;
				int clamped = (eighth < 4) ? 4 : ((eighth > 1024) ? 1024 : eighth);
				nGrowBy = clamped;
			}
			// The new capacity is at least capacity plus step. For example, capacity 16, step 4
			// and nNewSize 17 give 20.
			int grownMax = nGrowBy + maxSize;
			int newMax = (nNewSize >= grownMax) ? nNewSize : grownMax;
			// newMax can only fall below maxSize if the addition wrapped around. In that case the
			// resize throws.
			if (newMax < maxSize)
			{
				AfxThrowInvalidArgException();
			}
			// Copies the old elements, zeroes the new slots, then frees the old buffer only after
			// the copy has been made.
			int* ptr2 = (int*)OperatorNewArray((uint)(newMax * 4));
			void* currentData = (void*)(*(int*)((byte*)pThis + 4));
			AfxCrtErrorCheck(memcpy_s(ptr2, (uint)(newMax * 4), currentData, (uint)(*(int*)((byte*)pThis + 8) << 2)));
			int oldSize = *(int*)((byte*)pThis + 8);
			memset((byte*)ptr2 + oldSize * 4, 0, (uint)(nNewSize - oldSize << 2));
			OperatorDeleteArray(*(int*)((byte*)pThis + 4));
			*(int*)((byte*)pThis + 4) = (int)ptr2;
			*(int*)((byte*)pThis + 8) = nNewSize;
			*(int*)((byte*)pThis + 12) = newMax;
		}
	}
	internal unsafe static int* gst(CPtrArray* pThis, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *(int*)((byte*)pThis + 8))
		{
			return (int*)(nIndex * 4 + *(int*)((byte*)pThis + 4));
		}
		AfxThrowInvalidArgException();
		return null;
	}
	/// <summary>
	/// Zeroes the fields at offsets 4, 8, 12 and 16, then releases the block chain at offset 20
	/// through PlexFreeDataChain and clears that field.
	/// </summary>
	internal unsafe static void DataNodeListRemoveAll(CMapWordToPtr* pThis)
	{
		CMapWordToPtr.CNode* node = (CMapWordToPtr.CNode*)(*(int*)((byte*)pThis + 4));
		while (node != null)
		{
			node = (CMapWordToPtr.CNode*)(*(int*)node);
		}
		*(int*)((byte*)pThis + 12) = 0;
		*(int*)((byte*)pThis + 16) = 0;
		*(int*)((byte*)pThis + 8) = 0;
		*(int*)((byte*)pThis + 4) = 0;
		PlexFreeDataChain(*(int*)((byte*)pThis + 20));
		*(int*)((byte*)pThis + 20) = 0;
	}
	/// <summary>
	/// A negative index throws. An index at or past the size grows the array to nIndex+1. Elements
	/// are 68 bytes apart, so index 2 is at data+136.
	/// </summary>
	internal unsafe static void gtb(CDescriptiveDataNodeArray* pThis, int nIndex, CDescriptiveDataNode* newElement)
	{
		if (nIndex < 0)
		{
			AfxThrowInvalidArgException();
		}
		if (nIndex >= *(int*)((byte*)pThis + 8))
		{
			gta(pThis, nIndex + 1, -1);
		}
		jan(nIndex * 68 + *(int*)((byte*)pThis + 4), newElement);
	}
	internal unsafe static void gtc(CMapStringToPtr.CAssoc* pThis)
	{
		isd((CString*)pThis);
	}
	internal unsafe static void gtd(CMapStringToPtr.CPair* pThis)
	{
		isd((CString*)pThis);
	}
	/// <summary>
	/// Frees any existing bucket table first. hashSize is stored even when bAllocNow is 0.
	/// </summary>
	internal unsafe static void CMapStringToPtr_InitHashTable(CMapStringToPtr* pThis, uint hashSize, int bAllocNow)
	{
		void* memblock = null;
		uint oldTable = (uint)(*(int*)((byte*)pThis + 4));
		if (oldTable != 0u)
		{
			OperatorDeleteArray(oldTable);
			*(int*)((byte*)pThis + 4) = 0;
		}
		if (bAllocNow != 0)
		{
			// Sizes above 1073741823 would wrap when multiplied by 4 (1073741824*4 becomes 0), so
			// uint.MaxValue is requested instead and the allocation fails.
			uint cb = (hashSize <= 1073741823u) ? (hashSize << 2) : uint.MaxValue;
			memblock = OperatorNewArray(cb);
			*(int*)((byte*)pThis + 4) = (int)memblock;
			if (memblock == null)
			{
				AfxThrowInvalidArgException();
			}
			memset(memblock, 0, hashSize << 2);
		}
		*(int*)((byte*)pThis + 8) = (int)hashSize;
	}
	/// <summary>
	/// Both pointers are checked before use. pElement2 is dereferenced once to get the string, and
	/// the method returns 1 when isg gives 0.
	/// </summary>
	internal unsafe static int gtg(CString* pElement1, char** pElement2)
	{
		if (pElement1 == null || pElement2 == null)
		{
			AfxThrowInvalidArgException();
		}
		char* str = (char*)(*(int*)pElement2);
		return (isg(pElement1, str) == 0) ? 1 : 0;
	}
	internal unsafe static CMapStringToPtr.CAssoc* gth(CMapStringToPtr.CAssoc* pThis, char* key)
	{
		// isc runs on the key string at the start of the entry, and pThis is returned for
		// chaining.
		isc((CString*)pThis, key);
		return pThis;
	}
	internal unsafe static CMapStringToPtr.CPair* gti(CMapStringToPtr.CPair* pThis, char* keyval)
	{
		isc((CString*)pThis, keyval);
		return pThis;
	}
	internal unsafe static void guu()
	{
		// Same registration pattern as gnt, here for guv.
		_atexit_m(&guv);
	}
	internal unsafe static void guw()
	{
		eqd();
		cgf = true;
	}
	internal unsafe static void gux()
	{
		etw();
		etx();
		bub = true;
	}
	/// <summary>
	/// Resolves the element at offset 376 and casts it to ResourceGridCtrl.
	/// </summary>
	internal unsafe static ResourceGridCtrl CResourceGridView_GetControl(CResourceGridView* pThis)
	{
		return (ResourceGridCtrl)GetFrameworkElementRoot((FrameworkElementRoot*)((byte*)pThis + 376));
	}
	internal unsafe static void guz(CDocumentXML* pThis, CTagArray* tagRoots)
	{
		// Passes the tag array embedded at offset 4, together with tagRoots, to fnh.
		fnh((CTagArrayBase*)((byte*)pThis + 4), (CTagArrayBase*)tagRoots);
	}
	/// <summary>
	/// Same allocate-construct-unwind pattern as the parallel block view, also with 416 bytes.
	/// </summary>
	internal unsafe static CObject* CResourceGridView_CreateObject()
	{
		CResourceGridView* ptr = (CResourceGridView*)@new(416u);
		bool constructed = false;
		CResourceGridView* result;
		try
		{
			bool allocated = ptr != null;
			if (allocated)
			{
				result = CResourceGridView_Construct(ptr);
				constructed = true;
				return (CObject*)result;
			}
			result = null;
			constructed = true;
		}
		catch
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor(&eov, ptr);
			}
			throw;
		}
		return (CObject*)result;
	}
	internal unsafe static CRuntimeClass* CResourceGridView_GetThisClass()
	{
		return iog();
	}
	internal unsafe static AFX_MSGMAP* CResourceGridView_GetMessageMap(CResourceGridView* pThis)
	{
		return CResourceGridView_GetThisMessageMap();
	}
	internal unsafe static uint CResourceGridView_GetCtrlType(CResourceGridView* pThis)
	{
		return 19u;
	}
	/// <summary>
	/// Same lazy proxy creation as the parallel block view: the first target wins, and init must
	/// have run.
	/// </summary>
	internal unsafe static CResourceGridView.delegate_proxy_type CResourceGridView_get_MarshalToManaged(ResourceGridDelegateMap* pThis, CResourceGridView* pNativeTarget)
	{
		ResourceGridDelegateMap* ptr = (ResourceGridDelegateMap*)((byte*)pThis + 4);
		bool missing = CResourceGridView_proxy_map_t_get_m_pNativeProxy((ResourceGridDelegateRoot*)ptr) == null;
		if (missing)
		{
			CResourceGridView_proxy_map_t_set_m_pNativeProxy((ResourceGridDelegateRoot*)ptr, new CResourceGridView.delegate_proxy_type(pNativeTarget));
		}
		return CResourceGridView_proxy_map_t_get_m_pNativeProxy((ResourceGridDelegateRoot*)ptr);
	}
	/// <summary>
	/// Must run before set or get, which reuse this handle.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static ResourceGridDelegateRoot* CResourceGridView_proxy_map_t_init_m_pNativeProxy(ResourceGridDelegateRoot* pThis)
	{
		*(int*)pThis = ((IntPtr)GCHandle.Alloc(null)).ToInt32();
		return pThis;
	}
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void CResourceGridView_proxy_map_t_reset_m_pNativeProxy(ResourceGridDelegateRoot* pThis)
	{
		IntPtr ptr = new IntPtr(*(int*)pThis);
		GCHandle gCHandle = (GCHandle)ptr;
		gCHandle.Free();
		*(int*)pThis = 0;
	}
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static ResourceGridDelegateRoot* CResourceGridView_proxy_map_t_set_m_pNativeProxy(ResourceGridDelegateRoot* pThis, CResourceGridView.delegate_proxy_type t)
	{
		IntPtr intPtr = new IntPtr((int)(*(int*)pThis));
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return pThis;
	}
	[SecuritySafeCritical]
	internal unsafe static CResourceGridView.delegate_proxy_type CResourceGridView_proxy_map_t_get_m_pNativeProxy(ResourceGridDelegateRoot* pThis)
	{
		IntPtr intPtr = new IntPtr((int)(*(int*)pThis));
		GCHandle gCHandle = (GCHandle)intPtr;
		return (CResourceGridView.delegate_proxy_type)gCHandle.Target;
	}
	[SecuritySafeCritical]
	internal unsafe static CResourceGridView.delegate_proxy_type CResourceGridView_proxy_map_t_get_m_pNativeProxy_1(ResourceGridDelegateRoot* pThis)
	{
		IntPtr intPtr = new IntPtr((int)(*(int*)pThis));
		GCHandle gCHandle = (GCHandle)intPtr;
		return (CResourceGridView.delegate_proxy_type)gCHandle.Target;
	}
	/// <summary>
	/// memmove_s reports an error instead of copying when _N exceeds _S1max, and AfxCrtErrorCheck
	/// turns that error into an exception.
	/// </summary>
	internal unsafe static void gwp(void* _S1, uint _S1max, void* _S2, uint _N)
	{
		AfxCrtErrorCheck(memmove_s(_S1, _S1max, _S2, _N));
	}
	internal unsafe static void gya()
	{
		_atexit_m(&gyb);
	}
	internal unsafe static void gyc()
	{
		eqd();
		cgf = true;
	}
	internal unsafe static void gyd()
	{
		etw();
		etx();
		bub = true;
	}
	internal unsafe static uint gye(CDescriptiveDataAttribute* pThis)
	{
		return jbs(pThis);
	}
	internal unsafe static int gyf(CDescriptiveDataNode* pThis, char* lpszDescription, CDescriptiveDataAttribute* attrib)
	{
		// Forwards to the attribute array embedded at offset 8 of the node.
		return iwm((CDescriptiveDataAttributeArray*)((byte*)pThis + 8), lpszDescription, attrib);
	}
	internal unsafe static DistributionKind gyh(CDistributionTable* pThis)
	{
		// The kind is the int at offset 300.
		return (DistributionKind)(*(int*)((byte*)pThis + 300));
	}
	internal unsafe static ConditionalGridCtrl CConditionalGridView_GetControl(CConditionalGridView* pThis)
	{
		return (ConditionalGridCtrl)GetFrameworkElementRoot((FrameworkElementRoot*)((byte*)pThis + 376));
	}
	/// <summary>
	/// Returns the address of the collection embedded at offset 1720, not a copy.
	/// </summary>
	internal unsafe static CSortedStringCollection* gyj(CRBDDoc* pThis)
	{
		return (CSortedStringCollection*)((byte*)pThis + 1720);
	}
	/// <summary>
	/// Each trigger keeps its tags in the array at offset 12. jcr's result is turned into 1 or 0.
	/// </summary>
	internal unsafe static int gyp(CTriggerInfo* pThis, uint tag)
	{
		return jcr((CTagArray*)((byte*)pThis + 12), tag) ? 1 : 0;
	}
	internal unsafe static void gyq(CTriggerInfo* pThis, uint tag)
	{
		fng((CTagArrayBase*)((byte*)pThis + 12), tag);
	}
	internal unsafe static void gyr(CTriggerInfo* pThis, int nIndex, uint tag)
	{
		// Passes nIndex and tag to hba with a count of 1.
		hba((CTagArrayBase*)((byte*)pThis + 12), nIndex, tag, 1);
	}
	internal unsafe static void gys(CTriggerInfo* pThis, uint tag)
	{
		jcs((CTagArray*)((byte*)pThis + 12), tag);
	}
	/// <summary>
	/// Triggers are 36 bytes apart starting at offset 8, with no bounds check. For example, i = 2
	/// is at offset 80.
	/// </summary>
	internal unsafe static CTriggerInfo* gyt(CTriggerSet* pThis, int i)
	{
		return (CTriggerInfo*)((byte*)pThis + i * 36 + 8);
	}
	internal unsafe static int gyu(CCondElement* pThis)
	{
		return *(int*)((byte*)pThis + 384);
	}
	internal unsafe static CString* gyw(CCondElement* pThis)
	{
		return (CString*)((byte*)pThis + 396);
	}
	/// <summary>
	/// Stores both pointers as ints at offsets 208 and 212.
	/// </summary>
	internal unsafe static void gyx(CTriggerPropertyPageSolo* pThis, CRBDDoc* pSourceDocument, CTriggerSet* pSource)
	{
		*(int*)((byte*)pThis + 208) = (int)pSourceDocument;
		*(int*)((byte*)pThis + 212) = (int)pSource;
	}
	/// <summary>
	/// Same allocate-construct-unwind pattern, but this view takes 420 bytes.
	/// </summary>
	internal unsafe static CObject* CConditionalGridView_CreateObject()
	{
		CConditionalGridView* ptr = (CConditionalGridView*)@new(420u);
		bool constructed = false;
		CConditionalGridView* result;
		try
		{
			bool allocated = ptr != null;
			if (allocated)
			{
				result = CConditionalGridView_Construct(ptr);
				constructed = true;
				return (CObject*)result;
			}
			result = null;
			constructed = true;
		}
		catch
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor(&eov, ptr);
			}
			throw;
		}
		return (CObject*)result;
	}
	internal unsafe static CRuntimeClass* CConditionalGridView_GetThisClass()
	{
		return iog();
	}
	internal unsafe static AFX_MSGMAP* CConditionalGridView_GetMessageMap(CConditionalGridView* pThis)
	{
		return CConditionalGridView_GetThisMessageMap();
	}
	/// <summary>
	/// jcm always runs. The memory is freed only when bit 0 of flags is set, and pThis is returned
	/// in both cases.
	/// </summary>
	internal unsafe static void* gzr(CDistributionDisplay* pThis, uint flags)
	{
		jcm(pThis);
		if ((flags & 1u) != 0u)
		{
			delete(pThis);
		}
		return pThis;
	}
	internal unsafe static void hab(CTriggerSetArray* pThis)
	{
		ObArrayDestruct((CObArray*)pThis);
	}
	internal unsafe static void hae(CXMLTagArray* pThis)
	{
		ObArrayDestruct((CObArray*)pThis);
	}
	internal unsafe static uint CConditionalGridView_GetCtrlType(CConditionalGridView* pThis)
	{
		return 17u;
	}
	/// <summary>
	/// The get calls cast the slot to CConditionalGridView_proxy_map_t_type and the set call casts
	/// it to ConditionalGridDelegateRoot, but both read the same address 4 bytes into the map.
	/// </summary>
	internal unsafe static CConditionalGridView.delegate_proxy_type CConditionalGridView_get_MarshalToManaged(ConditionalGridDelegateMap* pThis, CConditionalGridView* pNativeTarget)
	{
		ConditionalGridDelegateMap* ptr = (ConditionalGridDelegateMap*)((byte*)pThis + 4);
		bool missing = CConditionalGridView_proxy_map_t_get_m_pNativeProxy((CConditionalGridView_proxy_map_t_type*)ptr) == null;
		if (missing)
		{
			CConditionalGridView_proxy_map_t_set_m_pNativeProxy((ConditionalGridDelegateRoot*)ptr, new CConditionalGridView.delegate_proxy_type(pNativeTarget));
		}
		return CConditionalGridView_proxy_map_t_get_m_pNativeProxy((CConditionalGridView_proxy_map_t_type*)ptr);
	}
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static ConditionalGridDelegateRoot* CConditionalGridView_proxy_map_t_init_m_pNativeProxy(ConditionalGridDelegateRoot* pThis)
	{
		*(int*)pThis = ((IntPtr)GCHandle.Alloc(null)).ToInt32();
		return pThis;
	}
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void CConditionalGridView_proxy_map_t_reset_m_pNativeProxy(ConditionalGridDelegateRoot* pThis)
	{
		IntPtr ptr = new IntPtr(*(int*)pThis);
		GCHandle gCHandle = (GCHandle)ptr;
		gCHandle.Free();
		*(int*)pThis = 0;
	}
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ConditionalGridDelegateRoot* CConditionalGridView_proxy_map_t_set_m_pNativeProxy(ConditionalGridDelegateRoot* pThis, CConditionalGridView.delegate_proxy_type t)
	{
		IntPtr intPtr = new IntPtr((int)(*(int*)pThis));
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return pThis;
	}
}

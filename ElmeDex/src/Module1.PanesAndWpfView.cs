/*
 * Supplies raw-memory helpers that the native main window and its managed panels call. The helpers
 * work on the host's own structures through fixed byte offsets: growable arrays of 12-byte date
 * values, 16-byte status records, strings and icon pointers; the style and state words of docking
 * panes; and message handling for the toolbox bar and the WPF view. Managed objects are kept in
 * GCHandle-backed slots, each a single int field. A slot is allocated (the allocators store the
 * handle, sometimes with a null target), then retargeted or read, and finally freed, after which
 * the field is 0. The WPF view creator uses three such slots: a Type, the FrameworkElement built
 * from it, and a command source. Small flag readers report the value recorded in
 * __native_dllmain_reason.
 */
using System;
using System.Diagnostics;
using System.Security;
using System.Runtime.InteropServices;
using Microsoft.VisualC.MFC;
using System.Windows.Controls;

partial class Module1
{
    /// <summary>
    /// Returns a pointer to element index of an array with 16-byte elements. The data pointer is at
    /// offset 4 and the element count at offset 8, so index 2 with data at 0x1000 gives 0x1020. A
    /// negative index or one equal to or above the count goes to AfxThrowInvalidArgException
    /// instead, and the trailing null is reached only if that call returns.
    /// </summary>
    internal static unsafe CStaggerAndAlignPolicy.CStatus* CStatusArray_ElementAt(CStatusArray* ptr, int index)
    {
        if (index >= 0 && index < *(int*)((nint)ptr + 8))
            return (CStaggerAndAlignPolicy.CStatus*)(index * 16 + *(int*)((nint)ptr + 4));
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Resizes a date array laid out as data pointer at 4, size at 8, capacity at 12 and grow step
    /// at 16, each slot 12 bytes. There are three paths: no buffer yet, the new size fits the
    /// current capacity, or a larger buffer is needed. Every slot that becomes newly visible has
    /// its 8-byte value set to 0.0 and the int after it set to 0.
    /// </summary>
    internal static unsafe void ide(COleDateTimeArray* ptr, int newsize, int growby)
    {
        // A negative size is rejected before any field changes. A negative growby keeps the stored
        // grow step, so callers pass -1 to resize without changing it.
        if (newsize < 0)
            AfxThrowInvalidArgException();
        if (growby >= 0)
            *(int*)((nint)ptr + 16) = growby;
        // Size 0 hands any existing buffer to OperatorDeleteArray and clears the pointer, size and capacity, so
        // the next non-zero resize goes through the first-buffer path.
        if (newsize == 0)
        {
            if (*(int*)((nint)ptr + 4) != 0)
            {
                OperatorDeleteArray((void*)*(int*)((nint)ptr + 4));
                *(int*)((nint)ptr + 4) = 0;
            }
            *(int*)((nint)ptr + 12) = 0;
            *(int*)((nint)ptr + 8) = 0;
        }
        else
        {
            var newData = (ATL.COleDateTime*)(*(int*)((nint)ptr + 4));
            // First buffer: the capacity is the larger of the grow step and the requested size.
            // With step 10 and size 3 it holds 10 slots; with step 10 and size 25 it holds 25.
            if (*(int*)((nint)ptr + 4) == 0)
            {
                int growBy = *(int*)((nint)ptr + 16);
                int nAllocSize;
                if (newsize <= growBy)
                    nAllocSize = growBy;
                else
                    nAllocSize = newsize;
                uint allocBytes = (uint)(nAllocSize * 12);
                newData = (ATL.COleDateTime*)OperatorNewArray(allocBytes);
                *(int*)((nint)ptr + 4) = (int)newData;
                // The whole block is zeroed first, so the slots past the new size but inside the
                // capacity are zero as well.
                memset(newData, 0, allocBytes);
                if (newsize > 0)
                {
                    int offset = 0;
                    int count = newsize;
                    do
                    {
                        var element = (ATL.COleDateTime*)(offset + *(int*)((nint)ptr + 4));
                        if (element != null)
                        {
                            *(double*)element = 0d;
                            *(int*)((nint)element + 8) = 0;
                        }
                        offset += 12;
                        count--;
                    }
                    while (count > 0);
                }
                *(int*)((nint)ptr + 8) = newsize;
                *(int*)((nint)ptr + 12) = nAllocSize;
            }
            else if (newsize <= *(int*)((nint)ptr + 12))
            {
                int nOldSize = *(int*)((nint)ptr + 8);
                if (newsize > nOldSize)
                {
                    memset((void*)((nint)newData + 12 * nOldSize), 0, (uint)(12 * (newsize - nOldSize)));
                    // This bound reads the size field, which is still the old size, so the loop
                    // runs exactly newsize - oldsize times. The field is updated only after the
                    // loop.
                    for (int i = 0; i < newsize - *(int*)((nint)ptr + 8); ++i)
                    {
                        var element = (ATL.COleDateTime*)(12 * (*(int*)((nint)ptr + 8) + i) + *(int*)((nint)ptr + 4));
                        if (element != null)
                        {
                            *(double*)element = 0d;
                            *(int*)((nint)element + 8) = 0;
                        }
                    }
                }
                *(int*)((nint)ptr + 8) = newsize;
            }
            else
            {
                int nMaxSize = *(int*)((nint)ptr + 12);
                int nGrowBy = *(int*)((nint)ptr + 16);
                // With no grow step set, it is derived from the current size: size/8, clamped to
                // 4..1024. Size 40 gives 5, size 10 gives 1 and so 4, size 10000 gives 1250 and so
                // 1024.
                if (nGrowBy == 0)
                {
                    int nGrowGuess = *(int*)((nint)ptr + 8) / 8;
                    if (nGrowGuess >= 4)
                    {
                        if (nGrowGuess <= 1024)
                            nGrowBy = nGrowGuess;
                        else
                            nGrowBy = 1024;
                    }
                    else
                    {
                        nGrowBy = 4;
                    }
                }
                // The new capacity is the larger of old capacity plus step and the requested size.
                // For capacity 40, step 5 and request 41 the result is 45; for request 100 it is
                // 100.
                int nGrow = nGrowBy + nMaxSize;
                int nNewMax;
                if (newsize >= nGrow)
                    nNewMax = newsize;
                else
                    nNewMax = nGrow;
                // Guards that the computed capacity is not below the current one before anything
                // is allocated.
                if (nNewMax < nMaxSize)
                    AfxThrowInvalidArgException();
                uint newBytes = (uint)(nNewMax * 12);
                var newData2 = (ATL.COleDateTime*)OperatorNewArray(newBytes);
                uint oldBytes = (uint)(*(int*)((nint)ptr + 8) * 12);
                // Only the live elements, old size times 12 bytes, are copied. A non-zero result
                // from memcpy_s is passed to AfxCrtErrorCheck.
                AfxCrtErrorCheck(memcpy_s(newData2, newBytes, (void*)*(int*)((nint)ptr + 4), oldBytes));
                int nOldSize = *(int*)((nint)ptr + 8);
                // The tail between the old and new size in the new block is zeroed and then
                // initialised. Slots past the new size up to the new capacity are left as the
                // block came from OperatorNewArray.
                memset((void*)((nint)newData2 + nOldSize * 12), 0, (uint)((newsize - nOldSize) * 12));

                for (int i = 0; i < newsize - *(int*)((nint)ptr + 8); ++i)
                {
                    var element = (ATL.COleDateTime*)((*(int*)((nint)ptr + 8) + i) * 12 + (nint)newData2);
                    if (element != null)
                    {
                        *(double*)element = 0d;
                        *(int*)((nint)element + 8) = 0;
                    }
                }

                // The old buffer goes to OperatorDeleteArray only after its contents have been copied. The
                // pointer, size and capacity are then switched to the new block together.
                OperatorDeleteArray((void*)*(int*)((nint)ptr + 4));
                *(int*)((nint)ptr + 4) = (int)newData2;
                *(int*)((nint)ptr + 8) = newsize;
                *(int*)((nint)ptr + 12) = nNewMax;
            }
        }
    }

    /// <summary>
    /// Bounds-checked element pointer for the 12-byte date array. With data at 0x2000, index 3
    /// gives 0x2024. An index outside 0..size-1 goes to AfxThrowInvalidArgException.
    /// </summary>
    internal static unsafe ATL.COleDateTime* COleDateTimeArray_ElementAt(COleDateTimeArray* ptr, int index)
    {
        if (index >= 0 && index < *(int*)((nint)ptr + 8))
            return (ATL.COleDateTime*)(index * 12 + *(int*)((nint)ptr + 4));
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Moves nCount 12-byte date values between the array and the archive. The direction is chosen
    /// by bit 0 of the archive int at offset 24. A non-zero count with a null element pointer is
    /// rejected, while a zero count with null passes and does nothing.
    /// </summary>
    internal static unsafe void SerializeElements(CArchive* ar, ATL.COleDateTime* pElements, int nCount)
    {
        uint nChunk;

        if (nCount != 0 && pElements == null)
            AfxThrowInvalidArgException();
        // Bit clear: the elements are passed to ita chunk by chunk, and the pointer advances by
        // chunk*12 bytes after each call.
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            for (uint nRemaining = (uint)nCount; nRemaining > 0; nRemaining -= nChunk, pElements = (ATL.COleDateTime*)((int)(nChunk * 12) + (nint)pElements))
            {
                // A chunk holds at most 178956970 elements, and 178956970 * 12 = 2147483640, which
                // keeps every byte count and pointer step below 2^31. A count of 5 is moved in one
                // call of 60 bytes.
                if (nRemaining >= 178956970)
                    nChunk = 178956970;
                else
                    nChunk = nRemaining;
                ita(ar, (void*)pElements, nChunk * 12);
            }
        }
        else
        {
            // Bit set: each chunk is requested from isz. A short return, fewer bytes than
            // nChunk*12, raises an archive exception with code 3 and stops the loop.
            for (uint nRemaining = (uint)nCount; nRemaining > 0; nRemaining -= nChunk, pElements = (ATL.COleDateTime*)((int)(nChunk * 12) + (nint)pElements))
            {
                if (nRemaining >= 178956970)
                    nChunk = 178956970;
                else
                    nChunk = nRemaining;
                uint nBytes = nChunk * 12;
                if (isz(ar, (void*)pElements, nBytes) != nBytes)
                {
                    AfxThrowArchiveException(3, 0);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Sets both halves of the size to zero and returns the same pointer, so the call can be
    /// chained.
    /// </summary>
    internal static unsafe CSize* CSize_Construct(CSize* ptr)
    {
        *(int*)((nint)ptr + 0) = 0;
        *(int*)((nint)ptr + 4) = 0;
        return ptr;
    }

    /// <summary>
    /// Stores cx at offset 0 and cy at offset 4, then returns the same pointer.
    /// </summary>
    internal static unsafe CSize* CSize_Construct(CSize* ptr, int initCX, int initCY)
    {
        *(int*)((nint)ptr + 0) = initCX;
        *(int*)((nint)ptr + 4) = initCY;
        return ptr;
    }

    /// <summary>
    /// Zeroes both coordinates of the point in place.
    /// </summary>
    internal static unsafe CPoint* CPoint_Construct(CPoint* ptr)
    {
        *(int*)((nint)ptr + 0) = 0;
        *(int*)((nint)ptr + 4) = 0;
        return ptr;
    }

    /// <summary>
    /// Copies the four edges of srcRect into this rectangle through CopyRect and returns it.
    /// </summary>
    internal static unsafe CRect* CRect_Construct(CRect* ptr, tagRECT* srcRect)
    {
        CopyRect((tagRECT*)ptr, srcRect);
        return ptr;
    }

    /// <summary>
    /// Width is right minus left and height is bottom minus top, written into the caller's size.
    /// Rect (10,20,110,70) gives 100 x 50, and reversed edges give negative values.
    /// </summary>
    internal static unsafe CSize* CRect_Size(CRect* ptr, CSize* size)
    {
        *(int*)((nint)size + 0) = *(int*)((nint)ptr + 8) - *(int*)((nint)ptr + 0);
        *(int*)((nint)size + 4) = *(int*)((nint)ptr + 12) - *(int*)((nint)ptr + 4);
        return size;
    }

    /// <summary>
    /// Reinterprets the rectangle as a point. Left and top are its first two ints, so the point is
    /// the top-left corner and writing through it changes the rectangle.
    /// </summary>
    internal static unsafe CPoint* CRect_TopLeft(CRect* ptr)
    {
        return (CPoint*)ptr;
    }

    internal static unsafe void CRect_SetRectEmpty(CRect* ptr)
    {
        SetRectEmpty((tagRECT*)ptr);
    }

    /// <summary>
    /// Registers iex to run at exit through _atexit_m.
    /// </summary>
    internal static unsafe void iew()
    {
        _atexit_m((delegate*<void>)&iex);
    }

    /// <summary>
    /// Calls eqd and then sets cgf to true. The flag is set only after eqd returns normally.
    /// </summary>
    internal static unsafe void iey()
    {
        eqd();
        cgf = true;
    }

    /// <summary>
    /// Sends message 0x7F with bBigIcon as wParam to the window handle stored at offset 32 and
    /// returns the result as an icon handle.
    /// </summary>
    internal static unsafe HICON__* CWnd_GetIcon(CWnd* wnd, int bBigIcon)
    {
        return (HICON__*)SendMessageW(*(int*)((nint)wnd + 32), 0x7Fu, (uint)bBigIcon, 0);
    }

    /// <summary>
    /// Reads the pane word at offset 140; CBasePane_EnableDocking writes the same field.
    /// </summary>
    internal static unsafe uint CBasePane_GetEnabledAlignment(CBasePane* pane)
    {
        return (uint)*(int*)((nint)pane + 140);
    }

    internal static unsafe CDockSite* CBasePane_GetParentDockSite(CBasePane* pane)
    {
        return (CDockSite*)*(int*)((nint)pane + 172);
    }

    /// <summary>
    /// Reads the int at offset 120. It has no setter among these helpers.
    /// </summary>
    internal static unsafe int ife(CBasePane* pane)
    {
        return *(int*)((nint)pane + 120);
    }

    /// <summary>
    /// Reads the int at offset 124, which ifg writes.
    /// </summary>
    internal static unsafe int iff(CBasePane* pane)
    {
        return *(int*)((nint)pane + 124);
    }

    internal static unsafe void ifg(CBasePane* ptr, int bState)
    {
        *(int*)((nint)ptr + 124) = bState;
    }

    internal static unsafe HICON__* CBasePane_GetIcon(CBasePane* ptr, int bBigIcon)
    {
        return (HICON__*)SendMessageW(*(int*)((nint)ptr + 32), 127u, (uint)bBigIcon, 0);
    }

    /// <summary>
    /// Returns the style word at offset 144. CBasePane_SetPaneStyle replaces it whole, and CBasePane_SetPaneAlignment changes only its top
    /// nibble.
    /// </summary>
    internal static unsafe uint CBasePane_GetPaneStyle(CBasePane* pane)
    {
        return (uint)*(int*)((nint)pane + 144);
    }

    /// <summary>
    /// Returns the word at offset 148, which CBasePane_SetControlBarStyle writes and CBasePane_CanBeClosed/CBasePane_CanBeResized test.
    /// </summary>
    internal static unsafe uint CBasePane_GetControlBarStyle(CBasePane* pane)
    {
        return (uint)*(int*)((nint)pane + 148);
    }

    /// <summary>
    /// Returns the masked bit itself, 8 or 0, not 1 or 0, so callers must test for non-zero.
    /// </summary>
    internal static unsafe int CBasePane_CanBeClosed(CBasePane* pane)
    {
        return *(int*)((nint)pane + 148) & 8;
    }

    /// <summary>
    /// Returns 4 or 0 from bit 2 of the same word at offset 148.
    /// </summary>
    internal static unsafe int CBasePane_CanBeResized(CBasePane* pane)
    {
        return *(int*)((nint)pane + 148) & 4;
    }

    internal static unsafe int ifm(CBasePane* pane)
    {
        return 1;
    }

    /// <summary>
    /// Clears bits 0xF000 of the style word and ORs in dwAlignment. Style 0x5123 with alignment
    /// 0x2000 becomes 0x2123. Bits of dwAlignment outside 0xF000 are ORed in as they are.
    /// </summary>
    internal static unsafe void CBasePane_SetPaneAlignment(CBasePane* ptr, uint dwAlignment)
    {
        *(int*)((nint)ptr + 144) = *(int*)((nint)ptr + 144) & ~0xF000 | (int)dwAlignment;
    }

    internal static unsafe void CBasePane_SetPaneStyle(CBasePane* ptr, uint dwNewStyle)
    {
        *(int*)((nint)ptr + 144) = (int)dwNewStyle;
    }

    internal static unsafe void CBasePane_SetControlBarStyle(CBasePane* ptr, uint dwNewStyle)
    {
        *(int*)((nint)ptr + 148) = (int)dwNewStyle;
    }

    internal static unsafe void CBasePane_EnableDocking(CBasePane* ptr, uint dwAlignment)
    {
        *(int*)((nint)ptr + 140) = (int)dwAlignment;
    }

    internal static unsafe void ifr(CBasePane* pane)
    {

    }

    internal static unsafe void ifs(CBasePane* pane, CPaneDivider* divider)
    {

    }

    /// <summary>
    /// Always reports a 0 x 0 size, whatever length and orientation are passed.
    /// </summary>
    internal static unsafe CSize* ift(CBasePane* pane, CSize* size, int nLength, int bVert)
    {
        *(int*)((nint)size + 0) = 0;
        *(int*)((nint)size + 4) = 0;
        return size;
    }

    internal static unsafe void ifu(CBasePane* pane)
    {

    }

    internal static unsafe void ifv(CBasePane* pane, CPaneFrameWnd* pMiniFrame)
    {

    }

    internal static unsafe int ifw(CBasePane* pane)
    {
        return 1;
    }

    internal static unsafe void ifx(CBasePane* pane, int value)
    {

    }

    /// <summary>
    /// Reads the CPane int at offset 356.
    /// </summary>
    internal static unsafe int ifz(CPane* ptr)
    {
        return *(int*)((nint)ptr + 356);
    }

    internal static unsafe int igc(CPane* pane)
    {
        return -1;
    }

    /// <summary>
    /// Returns the inverse of the flag at offset 360, the field CPane_SetExclusiveRowMode writes and CPane_GetExclusiveRowMode reads: 0 when
    /// the flag is non-zero, 1 when it is zero.
    /// </summary>
    internal static unsafe int igd(CPane* pane)
    {
        return *(int*)((nint)pane + 360) != 0 ? 0 : 1;
    }

    internal static unsafe int ige(CPane* pane)
    {
        return 1;
    }

    internal static unsafe void CPane_SetExclusiveRowMode(CPane* ptr, int bExclusive)
    {
        *(int*)((nint)ptr + 360) = bExclusive;
    }

    internal static unsafe int CPane_GetExclusiveRowMode(CPane* ptr)
    {
        return *(int*)((nint)ptr + 360);
    }

    /// <summary>
    /// Always reports a 0 x 0 size regardless of bVertDock.
    /// </summary>
    internal static unsafe CSize* CPane_CalcSize(CPane* pane, CSize* size, int bVertDock)
    {
        *(int*)((nint)size + 0) = 0;
        *(int*)((nint)size + 4) = 0;
        return size;
    }

    internal static unsafe int igi(CPane* pane, CMenu* menu)
    {
        return 1;
    }

    internal static unsafe int igj(CPane* pane, int nMenuResult)
    {
        return 1;
    }

    internal static unsafe void igk(CPane* pane, int* value)
    {

    }

    internal static unsafe void igl(CPane* pane, int value)
    {

    }

    /// <summary>
    /// Calls etw and etx in that order and then sets bub to true.
    /// </summary>
    internal static unsafe void ign()
    {
        etw();
        etx();
        bub = true;
    }

    /// <summary>
    /// Empties both tab-area rectangles through SetRectEmpty, leaving no tab area at the top or
    /// bottom.
    /// </summary>
    internal static unsafe void CDockablePane_GetTabArea(CDockablePane* pane, CRect* rectTabAreaTop, CRect* rectTabAreaBottom)
    {
        SetRectEmpty((tagRECT*)rectTabAreaTop);
        SetRectEmpty((tagRECT*)rectTabAreaBottom);
    }

    internal static unsafe int igp(CDockablePane* pane)
    {
        return 1;
    }

    internal static unsafe int igq(CDockablePane* pane)
    {
        return 1;
    }

    internal static unsafe int igs(CDockablePane* pane)
    {
        return 1;
    }

    /// <summary>
    /// Reads the dockable pane int at offset 740.
    /// </summary>
    internal static unsafe int igt(CDockablePane* pane)
    {
        return *(int*)((nint)pane + 740);
    }

    internal static unsafe int igu(CDockablePane* pane)
    {
        return 1;
    }

    /// <summary>
    /// Reads the dockable pane int at offset 716.
    /// </summary>
    internal static unsafe int igv(CDockablePane* pane)
    {
        return *(int*)((nint)pane + 716);
    }

    internal static unsafe int igw(CDockablePane* pane)
    {
        return 0;
    }

    /// <summary>
    /// Ignores the pane and returns the int that elk points to, so every pane gets the same value.
    /// </summary>
    internal static unsafe int igz(CDockablePane* pane)
    {
        return *elk;
    }

    /// <summary>
    /// Reads the dockable pane word at offset 788.
    /// </summary>
    internal static unsafe uint iha(CDockablePane* ptr)
    {
        return (uint)*(int*)((nint)ptr + 788);
    }

    internal static unsafe void ihb(CDockablePane* pane)
    {

    }

    internal static unsafe void ihc(CDockablePane* pane, uint value)
    {

    }

    /// <summary>
    /// Points the GCHandle stored at offset 4 at p and records hk at offset 0. The slot must have
    /// been set up by CControlCreationInfoEx_Construct first, because converting a 0 field back to a GCHandle throws
    /// InvalidOperationException.
    /// </summary>
    internal static unsafe void CControlCreationInfoEx_Init(CControlCreationInfoEx* info, object p, CControlCreationInfo.HandleKind hk)
    {
        var gch = (GCHandle)(IntPtr)(*(int*)((nint)info + 4));
        gch.Target = p;
        *(int*)((nint)info + 0) = (int)hk;
    }

    /// <summary>
    /// Runs jhc on the base part, then stores a fresh GCHandle with a null target at offset 4. CControlCreationInfoEx_Init
    /// later retargets it and CControlCreationInfoEx_Destruct releases it.
    /// </summary>
    internal static unsafe CControlCreationInfoEx* CControlCreationInfoEx_Construct(CControlCreationInfoEx* info)
    {
        jhc((CControlCreationInfo*)info);
        *(int*)((nint)info + 4) = (int)(IntPtr)GCHandle.Alloc(null);
        return info;
    }

    /// <summary>
    /// Frees the handle at offset 4 and zeroes the field. The object must not be passed to CControlCreationInfoEx_Init or
    /// CControlCreationInfoEx_Destruct again afterwards.
    /// </summary>
    internal static unsafe void CControlCreationInfoEx_Destruct(CControlCreationInfoEx* info)
    {
        var gch = (GCHandle)(IntPtr)(*(int*)((nint)info + 4));
        gch.Free();
        *(int*)((nint)info + 4) = 0;
    }

    internal static unsafe void ihh(ToolBoxControlHost* host)
    {
        itv((CWnd*)host);
    }

    /// <summary>
    /// Forwards the event to jha with the window pointer held at offset 8 of the proxy. sender and
    /// e are not used.
    /// </summary>
    internal static unsafe void CManagedComponentToolboxProxy_HandleGotFocus(CManagedComponentToolboxProxy* proxy, object sender, EventArgs e)
    {
        jha((CWnd*)*(int*)((nint)proxy + 8));
    }

    internal static unsafe CObject* CToolBoxDialogBar_CreateObject()
    {
        var bar = (CToolBoxDialogBar*)@new(872u);
        CToolBoxDialogBar* result;
        bool constructed = false;
        try
        {
            if (bar != null)
                result = CToolBoxDialogBar_Construct(bar);
            else
                result = null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)&eov, bar);
        }
        return (CObject*)result;
    }

    internal static unsafe CRuntimeClass* CToolBoxDialogBar_GetThisClass()
    {
        return jhh();
    }

    internal static unsafe void CToolBoxDialogBar_DoDataExchange(CToolBoxDialogBar* bar, CDataExchange* pDX)
    {

    }

    internal static unsafe AFX_MSGMAP* CToolBoxDialogBar_GetMessageMap(CToolBoxDialogBar* bar)
    {
        return CToolBoxDialogBar_GetThisMessageMap();
    }

    /// <summary>
    /// Checks the message field (offset 4) for 256 and wParam (offset 8) for 46. That combination
    /// returns 1 without reaching CDockablePane_PreTranslateMessage; every other message is decided by CDockablePane_PreTranslateMessage.
    /// </summary>
    internal static unsafe int CToolBoxDialogBar_PreTranslateMessage(CToolBoxDialogBar* bar, tagMSG* pMsg)
    {
        int result;

        if (256 == *(int*)((nint)pMsg + 4) && 46 == *(int*)((nint)pMsg + 8))
            result = 1;
        else
            result = CDockablePane_PreTranslateMessage((CDockablePane*)bar, pMsg);
        return result;
    }

    internal static unsafe void iic(CToolBoxDialogBar* bar)
    {
        jha((CWnd*)bar);
    }

    /// <summary>
    /// Lazily creates the proxy delegate in the handle slot at map+4. The first call builds it
    /// around pNativeTarget, and later calls return the stored delegate and ignore the new target.
    /// The slot must already hold a handle from CManagedComponentToolboxProxy_proxy_map_t_init_m_pNativeProxy.
    /// </summary>
    internal static unsafe CManagedComponentToolboxProxy.delegate_proxy_type CManagedComponentToolboxProxy_get_MarshalToManaged(msclr.delegate_map.@internal.ToolboxProxyDelegateMap* map, CManagedComponentToolboxProxy* pNativeTarget)
    {
        var handle = (ToolboxProxyDelegateHandle*)((nint)map + 4);
        if (CManagedComponentToolboxProxy_proxy_map_t_get_m_pNativeProxy(handle) == null)
            CManagedComponentToolboxProxy_proxy_map_t_set_m_pNativeProxy(handle, new CManagedComponentToolboxProxy.delegate_proxy_type(pNativeTarget));
        return CManagedComponentToolboxProxy_proxy_map_t_get_m_pNativeProxy(handle);
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe ToolboxProxyDelegateHandle* CManagedComponentToolboxProxy_proxy_map_t_init_m_pNativeProxy(ToolboxProxyDelegateHandle* handle)
    {
        IntPtr gch = (IntPtr)GCHandle.Alloc(null);
        *(int*)((nint)handle + 0) = (int)gch.ToPointer();
        return handle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void CManagedComponentToolboxProxy_proxy_map_t_reset_m_pNativeProxy(ToolboxProxyDelegateHandle* handle)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        gch.Free();
        *(int*)((nint)handle + 0) = 0;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ToolboxProxyDelegateHandle* CManagedComponentToolboxProxy_proxy_map_t_set_m_pNativeProxy(ToolboxProxyDelegateHandle* handle, CManagedComponentToolboxProxy.delegate_proxy_type t)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        gch.Target = t;
        return handle;
    }

    /// <summary>
    /// Reads the delegate held by the slot, which is null until CManagedComponentToolboxProxy_proxy_map_t_set_m_pNativeProxy has set one; CManagedComponentToolboxProxy_proxy_map_t_get_m_pNativeProxy_1 reads it the
    /// same way.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe CManagedComponentToolboxProxy.delegate_proxy_type CManagedComponentToolboxProxy_proxy_map_t_get_m_pNativeProxy(ToolboxProxyDelegateHandle* handle)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        return (CManagedComponentToolboxProxy.delegate_proxy_type)gch.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe CManagedComponentToolboxProxy.delegate_proxy_type CManagedComponentToolboxProxy_proxy_map_t_get_m_pNativeProxy_1(ToolboxProxyDelegateHandle* handle)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        return (CManagedComponentToolboxProxy.delegate_proxy_type)gch.Target;
    }

    /// <summary>
    /// Reads the WinForms site at offset 108. With no site the result is null. Otherwise the
    /// control from hdc is cast to ToolBox, and the cast throws InvalidCastException if it is
    /// another control type. ToolBoxControlHost_GetToolBox_1 behaves identically.
    /// </summary>
    internal static unsafe ToolBoxCtrl.ToolBox ToolBoxControlHost_GetToolBox(ToolBoxControlHost* host)
    {
        var site = (CWinFormsControlSite*)*(int*)((nint)host + 108);
        System.Windows.Forms.Control control = null;
        if (site != null)
            control = CWinFormsControlSite_get_WinformsControl(site);
        return (ToolBoxCtrl.ToolBox)control;
    }

    internal static unsafe ToolBoxCtrl.ToolBox ToolBoxControlHost_GetToolBox_1(ToolBoxControlHost* host)
    {
        var site = (CWinFormsControlSite*)*(int*)((nint)host + 108);
        System.Windows.Forms.Control control = null;
        if (site != null)
            control = CWinFormsControlSite_get_WinformsControl(site);
        return (ToolBoxCtrl.ToolBox)control;
    }

    /// <summary>
    /// Returns a pointer to string index in an array of 4-byte entries, with the same 0..size-1
    /// check and exception as the other array accessors.
    /// </summary>
    internal static unsafe ATL.CString* ikf(CStringArray* ptr, int iIndex)
    {
        if (iIndex >= 0 && iIndex < *(int*)((nint)ptr + 8))
            return (ATL.CString*)(iIndex * 4 + *(int*)((nint)ptr + 4));
        AfxThrowInvalidArgException();
        return null;
    }

    internal static unsafe void ikk()
    {
        _atexit_m((delegate*<void>)&ikl);
    }

    internal static unsafe void ikm()
    {
        eqd();
        cgf = true;
    }

    /// <summary>
    /// Resizes by calling itu on the window. The new type and size are not used.
    /// </summary>
    internal static unsafe void ikn(CWnd* wnd, uint nType, int cx, int cy)
    {
        itu(wnd);
    }

    /// <summary>
    /// Passes the window handle at offset 32 with dwTime and dwFlags to AnimateWindow and returns
    /// its result.
    /// </summary>
    internal static unsafe int CWnd_AnimateWindow(CWnd* wnd, uint dwTime, uint dwFlags)
    {
        return AnimateWindow(*(int*)((nint)wnd + 32), dwTime, dwFlags);
    }

    internal static unsafe void ikp()
    {
        etw();
        etx();
        bub = true;
    }

    internal static unsafe void ikr(IconSelectionControlHost* host)
    {
        itv((CWnd*)host);
    }

    /// <summary>
    /// Forwards the event as the int at offset 12 of the proxy to ilm. sender and eventArgs are not
    /// used.
    /// </summary>
    internal static unsafe void CIconSelectionPanelProxy_HandleCancelClicked(CIconSelectionPanelProxy* proxy, object sender, EventArgs eventArgs)
    {
        ilm(*(int*)((nint)proxy + 12));
    }

    internal static unsafe CRuntimeClass* CToolBoxIconSelectionPanel_GetThisClass()
    {
        return ivf();
    }

    internal static unsafe void CToolBoxIconSelectionPanel_DoDataExchange(CToolBoxIconSelectionPanel* panel, CDataExchange* pDX)
    {

    }

    internal static unsafe AFX_MSGMAP* CToolBoxIconSelectionPanel_GetMessageMap(CToolBoxIconSelectionPanel* panel)
    {
        return CToolBoxIconSelectionPanel_GetThisMessageMap();
    }

    internal static unsafe void ilj(CToolBoxIconSelectionPanel* panel)
    {

    }

    /// <summary>
    /// Same lazy pattern as CManagedComponentToolboxProxy_get_MarshalToManaged for the icon panel. The slot at map+4, allocated by CIconSelectionPanelProxy_proxy_map_t_init_m_pNativeProxy, is filled
    /// once with a delegate for pNativeTarget, and that same delegate is returned from then on.
    /// </summary>
    internal static unsafe CIconSelectionPanelProxy.delegate_proxy_type CIconSelectionPanelProxy_get_MarshalToManaged(msclr.delegate_map.@internal.IconPanelProxyDelegateMap* map, CIconSelectionPanelProxy* pNativeTarget)
    {
        var handle = (IconPanelProxyDelegateHandle*)((nint)map + 4);
        if (CIconSelectionPanelProxy_proxy_map_t_get_m_pNativeProxy(handle) == null)
            CIconSelectionPanelProxy_proxy_map_t_set_m_pNativeProxy(handle, new CIconSelectionPanelProxy.delegate_proxy_type(pNativeTarget));
        return CIconSelectionPanelProxy_proxy_map_t_get_m_pNativeProxy(handle);
    }

    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe IconPanelProxyDelegateHandle* CIconSelectionPanelProxy_proxy_map_t_init_m_pNativeProxy(IconPanelProxyDelegateHandle* handle)
    {
        IntPtr gch = (IntPtr)GCHandle.Alloc(null);
        *(int*)((nint)handle + 0) = (int)gch.ToPointer();
        return handle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void CIconSelectionPanelProxy_proxy_map_t_reset_m_pNativeProxy(IconPanelProxyDelegateHandle* handle)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        gch.Free();
        *(int*)((nint)handle + 0) = 0;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe IconPanelProxyDelegateHandle* CIconSelectionPanelProxy_proxy_map_t_set_m_pNativeProxy(IconPanelProxyDelegateHandle* handle, CIconSelectionPanelProxy.delegate_proxy_type t)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        gch.Target = t;
        return handle;
    }

    [SecuritySafeCritical]
    internal static unsafe CIconSelectionPanelProxy.delegate_proxy_type CIconSelectionPanelProxy_proxy_map_t_get_m_pNativeProxy(IconPanelProxyDelegateHandle* handle)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        return (CIconSelectionPanelProxy.delegate_proxy_type)gch.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe CIconSelectionPanelProxy.delegate_proxy_type CIconSelectionPanelProxy_proxy_map_t_get_m_pNativeProxy_1(IconPanelProxyDelegateHandle* handle)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        return (CIconSelectionPanelProxy.delegate_proxy_type)gch.Target;
    }

    /// <summary>
    /// Returns the element count stored at offset 8 of the icon array; CPresentationIconArray_ElementAt checks indexes against
    /// the same field.
    /// </summary>
    internal static unsafe int CPresentationIconArray_GetSize(CPresentationIconArray_Idl* ptr)
    {
        return *(int*)((nint)ptr + 8);
    }

    /// <summary>
    /// Returns the address of the icon pointer at iIndex, with 4-byte entries after the data
    /// pointer at offset 4. Out-of-range indexes throw.
    /// </summary>
    internal static unsafe CPresentationIcon** CPresentationIconArray_ElementAt(CPresentationIconArray_Idl* ptr, int iIndex)
    {
        if (iIndex >= 0 && iIndex < *(int*)((nint)ptr + 8))
            return (CPresentationIcon**)(iIndex * 4 + *(int*)((nint)ptr + 4));
        AfxThrowInvalidArgException();
        return null;
    }

    /// <summary>
    /// Same site lookup at offset 108 as ToolBoxControlHost_GetToolBox, cast to IconSelectionControl. It yields null without
    /// a site and throws InvalidCastException for another control type.
    /// </summary>
    internal static unsafe ToolBoxCtrl.IconSelectionControl IconSelectionControlHost_GetControl(IconSelectionControlHost* host)
    {
        var site = (CWinFormsControlSite*)*(int*)((nint)host + 108);
        System.Windows.Forms.Control control = null;
        if (site != null)
            control = CWinFormsControlSite_get_WinformsControl(site);
        return (ToolBoxCtrl.IconSelectionControl)control;
    }

    internal static unsafe ToolBoxCtrl.IconSelectionControl IconSelectionControlHost_GetControl_1(IconSelectionControlHost* host)
    {
        var site = (CWinFormsControlSite*)*(int*)((nint)host + 108);
        System.Windows.Forms.Control control = null;
        if (site != null)
            control = CWinFormsControlSite_get_WinformsControl(site);
        return (ToolBoxCtrl.IconSelectionControl)control;
    }

    internal static unsafe void iny()
    {
        _atexit_m((delegate*<void>)&inz);
    }

    internal static unsafe void ioa()
    {
        eqd();
        cgf = true;
    }

    /// <summary>
    /// Sets the int at offset 28 of the command UI object to 1.
    /// </summary>
    internal static unsafe void CCmdUI_ContinueRouting(CCmdUI* cmdUI)
    {
        *(int*)((nint)cmdUI + 28) = 1;
    }

    internal static unsafe void ioc()
    {
        etw();
        etx();
        bub = true;
    }

    internal static unsafe uint iod(CCoreView* ptr)
    {
        return 0;
    }

    /// <summary>
    /// Reserves 396 bytes and constructs the view through CWPFView_Construct with a null argument. On an exception
    /// during construction the block is handed to ___CxxCallUnwindDelDtor with eov. A null block
    /// yields null.
    /// </summary>
    internal static unsafe CObject* CWPFView_CreateObject()
    {
        var view = (CWPFView*)@new(396u);
        CWPFView* result;
        bool constructed = false;
        try
        {
            if (view != null)
                result = CWPFView_Construct(view, null);
            else
                result = null;
            constructed = true;
        }
        finally
        {
            if (!constructed)
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)&eov, view);
        }
        return (CObject*)result;
    }

    internal static unsafe CRuntimeClass* CWPFView_GetThisClass()
    {
        return jhy();
    }

    internal static unsafe AFX_MSGMAP* CWPFView_GetMessageMap(CWPFView* view)
    {
        return CWPFView_GetThisMessageMap();
    }

    /// <summary>
    /// Creates the window through CWnd_Create, then builds the WPF element from the Type held at offset 380
    /// and stores it in the handle at offset 376. The element is built even when CWnd_Create reports
    /// failure. The cast throws InvalidCastException if the type is not a FrameworkElement, and
    /// Activator.CreateInstance throws if no Type was set.
    /// </summary>
    internal static unsafe int CWPFView_Create(CWPFView* view, char* lpszClassName, char* lpszWindowName, uint dwStyle, tagRECT* rect, CWnd* pParentWnd, uint nID, CCreateContext* pContext)
    {
        var created = CWnd_Create((CWnd*)view, lpszClassName, lpszWindowName, dwStyle, rect, pParentWnd, nID, pContext);
        SetSafeGcHandle((CSafeGcHandle*)((nint)view + 376), (System.Windows.FrameworkElement)Activator.CreateInstance(GetTypeHandle((TypeHandle*)((nint)view + 380))));
        int result;
        // Only an element that implements ICommandTarget receives a new CWPFCommandSource. The
        // source is stored at offset 384 before Initialize is called, and that slot must already
        // be allocated.
        var target = (object)GetFrameworkElementRoot((FrameworkElementRoot*)((nint)view + 376)) as ICommandTarget;
        if (target != null)
        {
            var commandSource = new CWPFCommandSource();
            SetGcHandle((CGcHandle*)((nint)view + 384), commandSource);
            target.Initialize((ICommandSource)commandSource);
        }
        // Succeeds only when CWnd_Create returned non-zero and the element slot holds an object. Failure
        // from either side gives 0.
        if (created != 0 && (object)GetFrameworkElementRoot((FrameworkElementRoot*)((nint)view + 376)) != null)
            result = 1;
        else
            result = 0;
        return result;
    }

    internal static unsafe int CWPFView_PreTranslateMessage(CWPFView* view, tagMSG* pMsg)
    {
        // When the message is 256 with wParam 13, the same message number and key, with the
        // original lParam, is also sent to the window handle at offset 392. The message is still
        // passed on to jhw afterwards, so this does not consume it.
        if (*(int*)((nint)pMsg + 4) == 256 && *(int*)((nint)pMsg + 8) == 13)
        {
            SendMessageW(*(int*)((nint)view + 392), 0x100u, 13u, *(int*)((nint)pMsg + 12));
        }
        return jhw((CWnd*)view, pMsg);
    }

    /// <summary>
    /// Always reports 1 and paints nothing.
    /// </summary>
    internal static unsafe int CWPFView_OnEraseBkgnd(CWPFView* view, CDC* pDC)
    {
        return 1;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe TypeHandle* SetTypeHandle(TypeHandle* handle, Type t)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        gch.Target = t;
        return handle;
    }

    [SecuritySafeCritical]
    internal static unsafe Type GetTypeHandle(TypeHandle* handle)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        return (Type)gch.Target;
    }

    /// <summary>
    /// Allocates a handle whose initial target is t and stores it in the slot. SetGcHandle can later
    /// replace the target, and GetGcHandle reads it back.
    /// </summary>
    internal static unsafe CGcHandle* CreateGcHandle(CGcHandle* handle, object t)
    {
        IntPtr gch = (IntPtr)GCHandle.Alloc(t);
        *(int*)((nint)handle + 0) = (int)gch.ToPointer();
        return handle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe CGcHandle* SetGcHandle(CGcHandle* handle, object t)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        gch.Target = t;
        return handle;
    }

    [SecuritySafeCritical]
    internal static unsafe object GetGcHandle(CGcHandle* handle)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        return gch.Target;
    }

    /// <summary>
    /// Allocates the element slot with t as its first target. CWPFView_Create relies on this having happened
    /// before it calls SetSafeGcHandle on offset 376.
    /// </summary>
    internal static unsafe CSafeGcHandle* CreateSafeGcHandle(CSafeGcHandle* handle, System.Windows.FrameworkElement t)
    {
        IntPtr gch = (IntPtr)GCHandle.Alloc(t);
        *(int*)((nint)handle + 0) = (int)gch.ToPointer();
        return handle;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeSafeGcHandle(CSafeGcHandle* handle)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        gch.Free();
        *(int*)((nint)handle + 0) = 0;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe CSafeGcHandle* SetSafeGcHandle(CSafeGcHandle* handle, System.Windows.FrameworkElement t)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        gch.Target = t;
        return handle;
    }

    /// <summary>
    /// Allocates the HwndSource slot with t as its target. SetHwndSourceHandle retargets it, GetHwndSourceHandle and GetHwndSourceHandle_1 read it,
    /// and FreeHwndSourceHandle frees it and writes 0.
    /// </summary>
    internal static unsafe HwndSourceHandle* CreateHwndSourceHandle(HwndSourceHandle* handle, System.Windows.Interop.HwndSource t)
    {
        IntPtr gch = (IntPtr)GCHandle.Alloc(t);
        *(int*)((nint)handle + 0) = (int)gch.ToPointer();
        return handle;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeHwndSourceHandle(HwndSourceHandle* handle)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        gch.Free();
        *(int*)((nint)handle + 0) = 0;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe HwndSourceHandle* SetHwndSourceHandle(HwndSourceHandle* handle, System.Windows.Interop.HwndSource t)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        gch.Target = t;
        return handle;
    }

    [SecuritySafeCritical]
    internal static unsafe System.Windows.Interop.HwndSource GetHwndSourceHandle(HwndSourceHandle* handle)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        return (System.Windows.Interop.HwndSource)gch.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe System.Windows.Interop.HwndSource GetHwndSourceHandle_1(HwndSourceHandle* handle)
    {
        var value = new IntPtr(*(int*)handle);
        var gch = (GCHandle)value;
        return (System.Windows.Interop.HwndSource)gch.Target;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInDllMain()
    {
        return __native_dllmain_reason != 0xFFFFFFFF;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInProcessAttach()
    {
        return __native_dllmain_reason == 1;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInProcessDetach()
    {
        return __native_dllmain_reason == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSafeForManagedCode()
    {
        return __native_dllmain_reason == 0xFFFFFFFF || (__native_dllmain_reason != 1 && __native_dllmain_reason != 0);
    }
}

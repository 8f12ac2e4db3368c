/*
 * Static helpers on the partial class Module1 that work on native objects through raw pointers at
 * fixed byte offsets. They cover array element access and archive serialization in 4-byte element
 * chunks, thin wrappers that send window messages to a control's handle, replay state changes, and
 * dialog handlers that bind child controls, recolour them and enable lists per tab. The window
 * wrappers and panel handlers read a child's handle 32 bytes past the child's own offset. Two
 * statics are shared: the brush aoy, created once by the control panel's colour handler, and afi,
 * cleared by CAnimatedReplay_Pause. The last group keeps managed results objects alive behind
 * GCHandles stored in native roots, so each root must be constructed before it is assigned or
 * read, and must not be used after it is destroyed.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

// ReSharper disable InconsistentNaming

internal unsafe partial class Module1
{
    #region Memory and runtime support

    internal static unsafe void @delete(void* pointer, void* place)
    {
    }

    /// <summary>
    /// Compares the two 16-byte GUIDs one byte at a time and returns 1 if they match and 0
    /// otherwise, stopping at the first differing byte.
    /// </summary>
    internal static unsafe int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
    {
        byte* first = (byte*)rguid1;
        byte* second = (byte*)rguid2;

        for (int i = 0; i < 16; i++)
        {
            if (first[i] != second[i]) return 0;
        }

        return 1;
    }

    /// <summary>
    /// Maps an HRESULT to an MFC exception: only E_OUTOFMEMORY goes to the memory exception, and
    /// any other code, such as E_FAIL, is wrapped in an OLE exception that carries hr.
    /// </summary>
    internal static void AtlThrowImpl(int hr)
    {
        // E_OUTOFMEMORY
        if (hr == unchecked((int)0x8007000E))
        {
            AfxThrowMemoryException();
        }

        AfxThrowOleException(hr);
    }

    internal static unsafe void CObject_Destruct(CObject* obj)
    {
    }

    internal static unsafe void CObject_Delete(void* p)
    {
        @delete(p);
    }

    internal static unsafe void* CObject_New(uint nSize)
    {
        return @new(nSize);
    }

    internal static unsafe void RegisterExitHandler()
    {
        // Registers bzr through _atexit_m by passing it as an unmanaged function pointer.
        _atexit_m((delegate*<void>)(&bzr));
    }

    internal static unsafe CWinApp* AfxGetApp()
    {
        // Returns the application pointer stored 4 bytes into the module state.
        return *(CWinApp**)((byte*)AfxGetModuleState() + 4);
    }

    #endregion


    #region Arrays

    /// <summary>
    /// The int at offset 8 is read before dsy runs, so the returned index is the count as it was
    /// before the call: an array holding 3 elements returns 3.
    /// </summary>
    internal static unsafe int CDWordArray_Add(CDWordArray* array, uint newElement)
    {
        int index = *(int*)((byte*)array + 8);
        dsy(array, index, newElement);
        return index;
    }

    /// <summary>
    /// Returns the address of a slot, not its contents: the data pointer at offset 4 plus nIndex
    /// times 4. The int at offset 8 bounds the index, so with a count of 2 the indexes 0 and 1 pass
    /// while 2 or -1 reach the throw.
    /// </summary>
    internal static unsafe ATL.aw* CStringArray_ElementAt(CStringArray* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((byte*)array + 8))
        {
            return (ATL.aw*)(*(byte**)((byte*)array + 4) + nIndex * 4);
        }

        AfxThrowInvalidArgException();
        // This null is reached only if the throw call returns.
        return null;
    }

    /// <summary>
    /// Like CDWordArray_Add, the returned index is the count read before dst is called.
    /// </summary>
    internal static unsafe int CStringArray_Add(CStringArray* array, ATL.aw* newElement)
    {
        int index = *(int*)((byte*)array + 8);
        dst(array, index, newElement);
        return index;
    }

    internal static unsafe void DWordArray_Copy(co* array, co* src)
    {
        // Copying an array onto itself returns at once and leaves the contents alone.
        if (array == src) return;

        chs(array, *(int*)((byte*)src + 8), -1);

        int count = *(int*)((byte*)src + 8);
        uint* source = *(uint**)((byte*)src + 4);
        // The target data pointer is read after chs has run, so it reflects the buffer the array
        // holds once that call returns.
        uint* target = *(uint**)((byte*)array + 4);

        // A zero count skips the null checks, so two empty arrays with null buffers copy without
        // error.
        if (count != 0)
        {
            if (target == null || source == null)
            {
                AfxThrowInvalidArgException();
            }

            // Copies count 4-byte values in order; with count 3, source values 7, 8 and 9 land in
            // target slots 0 to 2.
            for (; count != 0; count--)
            {
                *target++ = *source++;
            }
        }
    }

    /// <summary>
    /// Bit 0 of the int at offset 24 of the archive picks the direction: clear means store, so the
    /// element count is written first; set means load, so the count is read first and handed to
    /// chu.
    /// </summary>
    internal static unsafe void ScratchpadArray_Serialize(cv* array, CArchive* ar)
    {
        // Storing when the archive's load flag is clear
        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            drb(ar, *(uint*)((byte*)array + 8));
        }
        else
        {
            uint count = dra(ar);
            chu(array, (int)count, -1);
        }

        // The element pointer and count are read after the branch, so on load they reflect the
        // state left by chu.
        SerializeScratchpadElements(ar, *(CAnimationScratchpad***)((byte*)array + 4), *(int*)((byte*)array + 8));
    }

    /// <summary>
    /// Writes or reads the pointer array as raw bytes, 4 per element, in chunks. A null array is
    /// allowed only when nCount is 0.
    /// </summary>
    internal static unsafe void SerializeScratchpadElements(CArchive* ar, CAnimationScratchpad** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }

        // The largest chunk keeps the byte count within uint: 0x1FFFFFFF times 4 is 0x7FFFFFFC.
        // For nCount 0x20000000 the loop moves 0x1FFFFFFF elements and then 1.
        const uint MaxChunk = 0x1FFFFFFF;
        uint remaining = (uint)nCount;
        byte* cursor = (byte*)pElements;

        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            while (remaining > 0u)
            {
                uint chunk = remaining >= MaxChunk ? MaxChunk : remaining;
                CArchive_WriteHuge(ar, cursor, chunk * 4u);
                remaining -= chunk;
                cursor += chunk * 4u;
            }
        }
        else
        {
            while (remaining > 0u)
            {
                uint chunk = remaining >= MaxChunk ? MaxChunk : remaining;
                uint bytes = chunk * 4u;

                // A read that returns fewer bytes than requested ends the load with an archive
                // exception, so a partly filled array is never accepted silently.
                if (CArchive_ReadHuge(ar, cursor, bytes) != bytes)
                {
                    // CArchiveException::endOfFile
                    AfxThrowArchiveException(3, null);
                    return;
                }

                remaining -= chunk;
                cursor += bytes;
            }
        }
    }

    /// <summary>
    /// Same chunked transfer as SerializeScratchpadElements, applied to an array of subnetwork
    /// pointers; the direction again comes from bit 0 of the archive's int at offset 24.
    /// </summary>
    internal static unsafe void SerializeSubNetworkElements(CArchive* ar, CSubNetwork** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }

        // At most 0x1FFFFFFF elements per call, so chunk times 4 never exceeds 0x7FFFFFFC bytes.
        const uint MaxChunk = 0x1FFFFFFF;
        uint remaining = (uint)nCount;
        byte* cursor = (byte*)pElements;

        if ((*(int*)((byte*)ar + 24) & 1) == 0)
        {
            while (remaining > 0u)
            {
                uint chunk = remaining >= MaxChunk ? MaxChunk : remaining;
                CArchive_WriteHuge(ar, cursor, chunk * 4u);
                remaining -= chunk;
                cursor += chunk * 4u;
            }
        }
        else
        {
            while (remaining > 0u)
            {
                uint chunk = remaining >= MaxChunk ? MaxChunk : remaining;
                uint bytes = chunk * 4u;

                // A short read raises the end-of-file archive exception before remaining or cursor
                // move on.
                if (CArchive_ReadHuge(ar, cursor, bytes) != bytes)
                {
                    // CArchiveException::endOfFile
                    AfxThrowArchiveException(3, null);
                    return;
                }

                remaining -= chunk;
                cursor += bytes;
            }
        }
    }

    internal static unsafe void tagStringValuePair_Destruct(tagStringValuePair* pair)
    {
        // The pair's string sits at its start, so destroying the pair means destroying that
        // string.
        CString_Destruct((ATL.aw*)pair);
    }

    /// <summary>
    /// A qsort-style comparer on the float at offset 24 of each item, returning -1, 0 or 1: 1.5
    /// against 2.0 gives -1. If either value is NaN, both tests fail and the result is -1.
    /// </summary>
    internal static unsafe int CompareBySortValue(void* arg1, void* arg2)
    {
        float first = *(float*)((byte*)arg1 + 24);
        float second = *(float*)((byte*)arg2 + 24);

        if (first == second) return 0;
        if (first > second) return 1;
        return -1;
    }

    #endregion


    #region Windows and controls

    internal static unsafe void CWnd_GetWindowRect(CWnd* wnd, tagRECT* lpRect)
    {
        // The window handle is the pointer stored 32 bytes into the CWnd; the rectangle is filled
        // by the Win32 call.
        GetWindowRect(*(HWND__**)((byte*)wnd + 32), lpRect);
    }

    internal static unsafe void CWnd_GetClientRect(CWnd* wnd, tagRECT* lpRect)
    {
        GetClientRect(*(HWND__**)((byte*)wnd + 32), lpRect);
    }

    /// <summary>
    /// Ignores nSide and lpRect and leaves the sizing to the default window procedure.
    /// </summary>
    internal static unsafe void CWnd_OnSizing(CWnd* wnd, uint nSide, tagRECT* lpRect)
    {
        CWnd_Default(wnd);
    }

    /// <summary>
    /// The item data travels as the lParam, cast from uint to int, and the SendMessage result is
    /// returned unchanged, so LB_ERR (-1) signals failure.
    /// </summary>
    internal static unsafe int CListBox_SetItemData(CListBox* listBox, int nIndex, uint dwItemData)
    {
        // LB_SETITEMDATA
        return SendMessageW(*(HWND__**)((byte*)listBox + 32), 410u, (uint)nIndex, (int)dwItemData);
    }

    internal static unsafe void CCheckListBox_Destruct(CCheckListBox* listBox)
    {
        CListBox_Destruct((CListBox*)listBox);
    }

    internal static unsafe CWaitCursor* CWaitCursor_Construct(CWaitCursor* cursor)
    {
        // Constructing the object starts the application's wait cursor; the cursor object itself
        // is returned untouched.
        CWinApp_BeginWaitCursor(AfxGetApp());
        return cursor;
    }

    internal static unsafe void COleVariant_Destruct(COleVariant* variant)
    {
        // Releases whatever the variant holds through VariantClear.
        VariantClear((tagVARIANT*)variant);
    }

    /// <summary>
    /// The type tag in the first short is set to VT_EMPTY before assigning, so the assignment
    /// starts from a defined type rather than from uninitialised memory.
    /// </summary>
    internal static unsafe COleVariant* COleVariant_Construct(COleVariant* variant, char* lpszSrc)
    {
        // VT_EMPTY
        *(short*)variant = 0;
        COleVariant_Assign(variant, lpszSrc);
        return variant;
    }

    internal static unsafe COleVariant* COleVariant_Construct(COleVariant* variant, ATL.aw* strSrc)
    {
        // VT_EMPTY
        *(short*)variant = 0;
        COleVariant_Assign(variant, strSrc);
        return variant;
    }

    internal static unsafe void CWndAnchorCollection_Destruct(CWndAnchorCollection* anchors)
    {
        cgy((cs*)anchors);
    }

    internal static unsafe CCoreDoc* CTaggedObject_GetDocument(CTaggedObject* obj)
    {
        // The owning document is the pointer stored at offset 136 of the tagged object.
        return *(CCoreDoc**)((byte*)obj + 136);
    }

    internal static unsafe void CFlowStreamState_Destruct(CFlowStreamState* state)
    {
    }

    #endregion


    #region Animated replay

    internal static unsafe void CAnimationReplayStopwatch_Destruct(CAnimationReplayStopwatch* stopwatch)
    {
    }

    /// <summary>
    /// Calls ccw and then recomputes the current speed at offset 160 from the base speed at offset
    /// 144, ten times larger when the flag byte at offset 164 is set: a base of 2.0 becomes 20.0.
    /// </summary>
    internal static unsafe void CAnimatedReplay_Pause(CAnimatedReplay* replay)
    {
        ccw(replay);

        float baseSpeed = *(float*)((byte*)replay + 144);
        *(float*)((byte*)replay + 160) = baseSpeed;

        if (*((byte*)replay + 164) != 0)
        {
            *(float*)((byte*)replay + 160) = baseSpeed * 10f;
        }

        uint timerId = *(uint*)((byte*)replay + 104);

        // A zero id means no timer is running. Otherwise the timer is killed with a null window
        // handle, and both the stored id and the static afi are cleared so a later pause does not
        // kill it again.
        if (timerId != 0u)
        {
            KillTimer(null, timerId);
            *(int*)((byte*)replay + 104) = 0;
            afi = 0;
        }
    }

    /// <summary>
    /// Sets the byte at offset 141, clears the flag at offset 164 and resets the speed at offset
    /// 160 to the base at offset 144, so any tenfold factor applied in Pause is dropped before cdd
    /// runs with true.
    /// </summary>
    internal static unsafe void CAnimatedReplay_PlayForward(CAnimatedReplay* replay)
    {
        cde(replay);
        *((byte*)replay + 141) = 1;
        cek(*(int*)((byte*)replay + 168), default(STATECHANGE));
        *((byte*)replay + 164) = 0;
        *(float*)((byte*)replay + 160) = *(float*)((byte*)replay + 144);
        cdd(replay, true);
    }

    /// <summary>
    /// Identical to CAnimatedReplay_PlayForward except that cdd receives false.
    /// </summary>
    internal static unsafe void CAnimatedReplay_PlayBackward(CAnimatedReplay* replay)
    {
        cde(replay);
        *((byte*)replay + 141) = 1;
        cek(*(int*)((byte*)replay + 168), default(STATECHANGE));
        *((byte*)replay + 164) = 0;
        *(float*)((byte*)replay + 160) = *(float*)((byte*)replay + 144);
        cdd(replay, false);
    }

    /// <summary>
    /// Stores the current tick count in milliseconds at offset 8, but only while the flag byte at
    /// offset 165 is set; otherwise the earlier mark is kept.
    /// </summary>
    internal static unsafe void CAnimatedReplay_MarkTime(CAnimatedReplay* replay)
    {
        if (*((byte*)replay + 165) != 0)
        {
            *(int*)((byte*)replay + 8) = (int)GetTickCount();
        }
    }

    internal static unsafe void CHelpEnabledDlg_Destruct(CHelpEnabledDlg* dlg)
    {
        CAnchorDlg_Destruct((CAnchorDlg*)dlg);
    }

    #endregion


    #region Animation control panel

    internal static unsafe CRuntimeClass* CAnimationControlPanel_II_GetBaseClass()
    {
        return CHelpEnabledDlg_GetThisClass();
    }

    /// <summary>
    /// Runs the base exchange first and then binds sixteen dialog control IDs to CWnd members
    /// embedded in the panel at the given byte offsets.
    /// </summary>
    internal static unsafe void CAnimationControlPanel_II_DoDataExchange(CAnimationControlPanel_II* panel, CDataExchange* pDX)
    {
        CHelpEnabledDlg_DoDataExchange((CHelpEnabledDlg*)panel, pDX);
        DDX_Control(pDX, 3092, (CWnd*)((byte*)panel + 1928));
        DDX_Control(pDX, 3098, (CWnd*)((byte*)panel + 2044));
        DDX_Control(pDX, 3102, (CWnd*)((byte*)panel + 2160));
        DDX_Control(pDX, 3087, (CWnd*)((byte*)panel + 192));
        DDX_Control(pDX, 3089, (CWnd*)((byte*)panel + 340));
        DDX_Control(pDX, 3088, (CWnd*)((byte*)panel + 488));
        DDX_Control(pDX, 3095, (CWnd*)((byte*)panel + 636));
        DDX_Control(pDX, 3091, (CWnd*)((byte*)panel + 784));
        DDX_Control(pDX, 3090, (CWnd*)((byte*)panel + 932));
        DDX_Control(pDX, 3094, (CWnd*)((byte*)panel + 1080));
        DDX_Control(pDX, 1014, (CWnd*)((byte*)panel + 1228));
        DDX_Control(pDX, 3104, (CWnd*)((byte*)panel + 1344));
        DDX_Control(pDX, 3105, (CWnd*)((byte*)panel + 1576));
        DDX_Control(pDX, 3106, (CWnd*)((byte*)panel + 1692));
        DDX_Control(pDX, 3064, (CWnd*)((byte*)panel + 1808));
        DDX_Control(pDX, 3109, (CWnd*)((byte*)panel + 1460));
    }

    internal static unsafe AFX_MSGMAP* CAnimationControlPanel_II_GetMessageMap(CAnimationControlPanel_II* panel)
    {
        return CAnimationControlPanel_II_GetThisMessageMap();
    }

    /// <summary>
    /// Reporting every point as caption area lets the user drag the panel from anywhere on its
    /// surface.
    /// </summary>
    internal static unsafe int CAnimationControlPanel_II_OnNcHitTest(CAnimationControlPanel_II* panel, CPoint point)
    {
        // HTCAPTION
        return 2;
    }

    /// <summary>
    /// Empty, so the default dialog handling that would end the dialog on OK never runs.
    /// </summary>
    internal static unsafe void CAnimationControlPanel_II_OnOK(CAnimationControlPanel_II* panel)
    {
    }

    /// <summary>
    /// Empty, so the default dialog handling that would end the dialog on Cancel never runs.
    /// </summary>
    internal static unsafe void CAnimationControlPanel_II_OnCancel(CAnimationControlPanel_II* panel)
    {
    }

    /// <summary>
    /// Lets the anchor dialog move its children, then calls cez, then invalidates the whole client
    /// area with erasing, so the background is redrawn at the new size.
    /// </summary>
    internal static unsafe void CAnimationControlPanel_II_OnSize(CAnimationControlPanel_II* panel, uint nType, int cx, int cy)
    {
        CAnchorDlg_OnSize((CAnchorDlg*)panel, nType, cx, cy);
        cez(panel);

        InvalidateRect(*(HWND__**)((byte*)panel + 32), null, 1);
    }

    internal static unsafe HBRUSH__* CAnimationControlPanel_II_OnCtlColor(CAnimationControlPanel_II* panel, CDC* pDC, CWnd* pWnd, uint nCtlColor)
    {
        // The brush is created on first use from abj and kept in the static aoy, so every later
        // call, from any panel, returns the same brush.
        if (aoy == null) aoy = CreateSolidBrush(abj);

        // CTLCOLOR_STATIC
        if (nCtlColor == 6u)
        {
            // Static controls get duc called with 1 on their device context and are painted with
            // the shared brush.
            duc(pDC, 1);

            return aoy;
        }

        // CTLCOLOR_BTN, for controls whose ID is not a multiple of 16
        if (nCtlColor == 3u && (CWnd_GetStyle(pWnd) & 15u) != 0u)
        {
            duc(pDC, 1);

            return aoy;
        }

        // Use the base handler, so the dialog's other children keep their own colours
        return CWnd_OnCtlColor((CWnd*)panel, pDC, pWnd, nCtlColor);
    }

    internal static unsafe int CAnimationControlPanel_II_PreTranslateMessage(CAnimationControlPanel_II* panel, tagMSG* pMsg)
    {
        // The tooltip handle at offset 2312 may be null, in which case no relaying happens.
        HWND__* toolTips = *(HWND__**)((byte*)panel + 2312);

        if (toolTips != null)
        {
            // TTM_RELAYEVENT
            SendMessageW(toolTips, 1031u, 0u, (int)pMsg);
        }

        return CDialog_PreTranslateMessage((CDialog*)panel, pMsg);
    }

    internal static unsafe CRuntimeClass* CAnimationControlPanel_II_GetThisClass()
    {
        return dvo();
    }

    #endregion


    #region Themed close button

    internal static unsafe AFX_MSGMAP* CThemedCloseButton_GetMessageMap(CThemedCloseButton* button)
    {
        return CThemedCloseButton_GetThisMessageMap();
    }

    internal static unsafe int CThemedCloseButton_OnMouseHover(CThemedCloseButton* button, uint wParam, int lParam)
    {
        *(int*)((byte*)button + 116) = 1;
        InvalidateRect(*(HWND__**)((byte*)button + 32), null, 1);
        return 0;
    }

    #endregion


    #region Animation summary panel

    internal static unsafe CRuntimeClass* CAnimationSummaryPanel_GetBaseClass()
    {
        return CHelpEnabledDlg_GetThisClass();
    }

    internal static unsafe AFX_MSGMAP* CAnimationSummaryPanel_GetMessageMap(CAnimationSummaryPanel* panel)
    {
        return CAnimationSummaryPanel_GetThisMessageMap();
    }

    /// <summary>
    /// Passes the int at offset 180 to ceo.
    /// </summary>
    internal static unsafe void CAnimationSummaryPanel_OnUpdate(CAnimationSummaryPanel* panel)
    {
        ceo(*(int*)((byte*)panel + 180));
    }

    // Change which subpanel is displayed
    internal static unsafe void CAnimationSummaryPanel_SelectDataSetPanel(CAnimationSummaryPanel* panel, int nPanel)
    {
        // The scenarios list is available on the first subpanel only
        int bEnableScenarios = 0 == nPanel ? 1 : 0;

        // The other lists are available on the second subpanel only
        int bEnableOthers = 1 == nPanel ? 1 : 0;

        // Enable or disable the scenarios list
        CWnd_EnableWindow((CWnd*)((byte*)panel + 568), bEnableScenarios);

        // Enable or disable the other lists
        CWnd_EnableWindow((CWnd*)((byte*)panel + 204), bEnableOthers);
        CWnd_EnableWindow((CWnd*)((byte*)panel + 328), bEnableOthers);
        CWnd_EnableWindow((CWnd*)((byte*)panel + 684), bEnableOthers);
        CWnd_EnableWindow((CWnd*)((byte*)panel + 800), bEnableOthers);
        CWnd_EnableWindow((CWnd*)((byte*)panel + 916), bEnableOthers);
        CWnd_EnableWindow((CWnd*)((byte*)panel + 1032), bEnableOthers);
        CWnd_EnableWindow((CWnd*)((byte*)panel + 1264), bEnableOthers);
        CWnd_EnableWindow((CWnd*)((byte*)panel + 1380), bEnableOthers);
        CWnd_EnableWindow((CWnd*)((byte*)panel + 1148), bEnableOthers);

        // cga runs only when the first subpanel is selected. Any other value, including -1 when no
        // tab is selected, disables every list.
        if (0 != bEnableScenarios) cga(panel);
    }

    internal static unsafe void CAnimationSummaryPanel_DoDataExchange(CAnimationSummaryPanel* panel, CDataExchange* pDX)
    {
        // Binds eleven controls. The CWnd at offset 568 is the scenarios list, and the one at
        // offset 1500 is the tab control whose handle, at 1500 + 32 = 1532, is read by the tab
        // handler.
        CHelpEnabledDlg_DoDataExchange((CHelpEnabledDlg*)panel, pDX);
        DDX_Control(pDX, 3126, (CWnd*)((byte*)panel + 204));
        DDX_Control(pDX, 3127, (CWnd*)((byte*)panel + 328));
        DDX_Control(pDX, 1863, (CWnd*)((byte*)panel + 568));
        DDX_Control(pDX, 3130, (CWnd*)((byte*)panel + 684));
        DDX_Control(pDX, 3131, (CWnd*)((byte*)panel + 800));
        DDX_Control(pDX, 3132, (CWnd*)((byte*)panel + 916));
        DDX_Control(pDX, 3133, (CWnd*)((byte*)panel + 1032));
        DDX_Control(pDX, 3135, (CWnd*)((byte*)panel + 1264));
        DDX_Control(pDX, 3134, (CWnd*)((byte*)panel + 1380));
        DDX_Control(pDX, 1125, (CWnd*)((byte*)panel + 1148));
        DDX_Control(pDX, 3141, (CWnd*)((byte*)panel + 1500));
    }

    internal static unsafe void CAnimationSummaryPanel_OnSelChangeSubNetwork(CAnimationSummaryPanel* panel)
    {
        // The handle at offset 600 belongs to the list at offset 568 (568 + 32), the scenarios
        // list enabled only on the first subpanel.
        HWND__* listBox = *(HWND__**)((byte*)panel + 600);

        // LB_GETCURSEL
        int index = SendMessageW(listBox, 392u, 0u, 0);

        // With no selection LB_GETCURSEL returns -1 and nothing is changed.
        if (-1 != index)
        {
            // LB_GETITEMDATA
            CSubNetwork* subNetwork = (CSubNetwork*)SendMessageW(listBox, 409u, (uint)index, 0);
            cgb(panel, subNetwork);
        }
    }

    internal static unsafe void CAnimationSummaryPanel_OnCheckAllPrimary(CAnimationSummaryPanel* panel)
    {
        // The list is the CWnd at offset 204, and its window handle sits at 204 + 32 = 236.
        CCheckListBox* listBox = (CCheckListBox*)((byte*)panel + 204);

        // LB_GETCOUNT
        for (int index = 0; index < SendMessageW(*(HWND__**)((byte*)panel + 236), 395u, 0u, 0); index++)
        {
            CCheckListBox_SetCheck(listBox, index, 1);
        }
    }

    internal static unsafe void CAnimationSummaryPanel_OnUncheckAllPrimary(CAnimationSummaryPanel* panel)
    {
        // Same loop as OnCheckAllPrimary, clearing each check instead of setting it.
        CCheckListBox* listBox = (CCheckListBox*)((byte*)panel + 204);

        // LB_GETCOUNT
        for (int index = 0; index < SendMessageW(*(HWND__**)((byte*)panel + 236), 395u, 0u, 0); index++)
        {
            CCheckListBox_SetCheck(listBox, index, 0);
        }
    }

    internal static unsafe void CAnimationSummaryPanel_OnCheckAllSecondary(CAnimationSummaryPanel* panel)
    {
        // The second list lives at offset 328, so its handle is at 328 + 32 = 360.
        CCheckListBox* listBox = (CCheckListBox*)((byte*)panel + 328);

        // LB_GETCOUNT
        for (int index = 0; index < SendMessageW(*(HWND__**)((byte*)panel + 360), 395u, 0u, 0); index++)
        {
            CCheckListBox_SetCheck(listBox, index, 1);
        }
    }

    internal static unsafe void CAnimationSummaryPanel_OnUncheckAllSecondary(CAnimationSummaryPanel* panel)
    {
        // Clears every check in the list at offset 328, querying the item count on each pass.
        CCheckListBox* listBox = (CCheckListBox*)((byte*)panel + 328);

        // LB_GETCOUNT
        for (int index = 0; index < SendMessageW(*(HWND__**)((byte*)panel + 360), 395u, 0u, 0); index++)
        {
            CCheckListBox_SetCheck(listBox, index, 0);
        }
    }

    internal static unsafe void CAnimationSummaryPanel_OnClickedOption(CAnimationSummaryPanel* panel)
    {
        // BM_GETCHECK
        int isChecked = SendMessageW(*(HWND__**)((byte*)panel + 1180), 240u, 0u, 0) == 0 ? 0 : 1;
        *((byte*)panel + 1497) = (byte)isChecked;
    }

    internal static unsafe void CAnimationSummaryPanel_OnSize(CAnimationSummaryPanel* panel, uint nType, int cx, int cy)
    {
        // After the base resize, dui is called with 0 on the anchor collection at offset 184. The
        // final invalidation does not erase, unlike the control panel's resize.
        CAnchorDlg_OnSize((CAnchorDlg*)panel, nType, cx, cy);
        dui((CWndAnchorCollection*)((byte*)panel + 184), 0);

        InvalidateRect(*(HWND__**)((byte*)panel + 32), null, 0);
    }

    internal static unsafe void CAnimationSummaryPanel_OnSelChangeTab(CAnimationSummaryPanel* panel, tagNMHDR* pNMHDR, int* pResult)
    {
        // TCM_GETCURSEL
        int nPanel = SendMessageW(*(HWND__**)((byte*)panel + 1532), 4875u, 0u, 0);
        CAnimationSummaryPanel_SelectDataSetPanel(panel, nPanel);
        *pResult = 0;
    }

    internal static unsafe CRuntimeClass* CAnimationSummaryPanel_GetThisClass()
    {
        return dtd();
    }

    #endregion


    #region Simulation clock dialog

    internal static unsafe void CSetSimClockDialog_DoDataExchange(CSetSimClockDialog* dlg, CDataExchange* pDX)
    {
        // Exchanges the float at offset 152 with the edit control whose ID is 1023.
        DDX_Text(pDX, 1023, (float*)((byte*)dlg + 152));
    }

    #endregion


    #region Managed results handles

    /// <summary>
    /// Allocates a normal GCHandle to the controller and stores it in the root's first
    /// pointer-sized slot, keeping the managed object alive until the root is destroyed.
    /// </summary>
    internal static unsafe ControllerRoot* ControllerRoot_Construct(ControllerRoot* root, CYLATRO.ResultsViewer.Controller target)
    {
        *(IntPtr*)root = (IntPtr)GCHandle.Alloc(target);
        return root;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void ControllerRoot_Destruct(ControllerRoot* root)
    {
        // Converting a zero slot back to a GCHandle throws, so destroying a root twice, or one
        // never constructed, fails here.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Free();
        *(IntPtr*)root = IntPtr.Zero;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ControllerRoot* ControllerRoot_Assign(ControllerRoot* root, CYLATRO.ResultsViewer.Controller target)
    {
        // Retargets the existing handle rather than allocating a new one, so the root must already
        // hold a live handle.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Target = target;
        return root;
    }

    [SecuritySafeCritical]
    internal static unsafe CYLATRO.ResultsViewer.Controller ControllerRoot_Get(ControllerRoot* root)
    {
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        // Returns the handle's current target cast to the controller type; it is null only if null
        // was stored.
        return (CYLATRO.ResultsViewer.Controller)handle.Target;
    }

    /// <summary>
    /// Stores a normal GCHandle to the spreadsheet references object in the root's first slot.
    /// </summary>
    internal static unsafe DocSpreadsheetReferencesRoot* DocSpreadsheetReferencesRoot_Construct(DocSpreadsheetReferencesRoot* root, CYLATRO.ResultsViewer.DocSpreadsheetReferences target)
    {
        *(IntPtr*)root = (IntPtr)GCHandle.Alloc(target);
        return root;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void DocSpreadsheetReferencesRoot_Destruct(DocSpreadsheetReferencesRoot* root)
    {
        // Frees the handle and clears the slot; a second call throws on the zero value.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Free();
        *(IntPtr*)root = IntPtr.Zero;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe DocSpreadsheetReferencesRoot* DocSpreadsheetReferencesRoot_Assign(DocSpreadsheetReferencesRoot* root, CYLATRO.ResultsViewer.DocSpreadsheetReferences target)
    {
        // Swaps the object behind the existing handle without freeing or reallocating it.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Target = target;
        return root;
    }

    [SecuritySafeCritical]
    internal static unsafe CYLATRO.ResultsViewer.DocSpreadsheetReferences DocSpreadsheetReferencesRoot_Get(DocSpreadsheetReferencesRoot* root)
    {
        // Reads back the object kept alive by the root's handle.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        return (CYLATRO.ResultsViewer.DocSpreadsheetReferences)handle.Target;
    }

    /// <summary>
    /// Allocates the handle that keeps the buffer statistics object alive while native code holds
    /// the root.
    /// </summary>
    internal static unsafe BufferStatisticsRoot* BufferStatisticsRoot_Construct(BufferStatisticsRoot* root, CYLATRO.ResultsViewer.ResultsBufferStatistics target)
    {
        *(IntPtr*)root = (IntPtr)GCHandle.Alloc(target);
        return root;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void BufferStatisticsRoot_Destruct(BufferStatisticsRoot* root)
    {
        // Frees the handle and zeroes the slot, after which Get and Assign on this root throw.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Free();
        *(IntPtr*)root = IntPtr.Zero;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe BufferStatisticsRoot* BufferStatisticsRoot_Assign(BufferStatisticsRoot* root, CYLATRO.ResultsViewer.ResultsBufferStatistics target)
    {
        // Assigning requires the handle created by BufferStatisticsRoot_Construct to still be
        // live.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Target = target;
        return root;
    }

    [SecuritySafeCritical]
    internal static unsafe CYLATRO.ResultsViewer.ResultsBufferStatistics BufferStatisticsRoot_Get(BufferStatisticsRoot* root)
    {
        // Returns the current target of the stored handle as buffer statistics.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        return (CYLATRO.ResultsViewer.ResultsBufferStatistics)handle.Target;
    }

    /// <summary>
    /// Pins nothing; the normal GCHandle only keeps the diary reachable, so the object may still
    /// move in memory.
    /// </summary>
    internal static unsafe NodeProductionRateDiaryRoot* NodeProductionRateDiaryRoot_Construct(NodeProductionRateDiaryRoot* root, CYLATRO.ResultsViewer.ResultsNodeProductionRateDiary target)
    {
        *(IntPtr*)root = (IntPtr)GCHandle.Alloc(target);
        return root;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void NodeProductionRateDiaryRoot_Destruct(NodeProductionRateDiaryRoot* root)
    {
        // Releasing the handle lets the diary be collected once nothing else refers to it.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Free();
        *(IntPtr*)root = IntPtr.Zero;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe NodeProductionRateDiaryRoot* NodeProductionRateDiaryRoot_Assign(NodeProductionRateDiaryRoot* root, CYLATRO.ResultsViewer.ResultsNodeProductionRateDiary target)
    {
        // Changes the diary the root refers to while keeping the same handle value in the slot.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Target = target;
        return root;
    }

    [SecuritySafeCritical]
    internal static unsafe CYLATRO.ResultsViewer.ResultsNodeProductionRateDiary NodeProductionRateDiaryRoot_Get(NodeProductionRateDiaryRoot* root)
    {
        // Converts the stored pointer back to its handle and returns the diary it refers to.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        return (CYLATRO.ResultsViewer.ResultsNodeProductionRateDiary)handle.Target;
    }

    /// <summary>
    /// Stores a newly allocated handle to the demand profiles object in the root.
    /// </summary>
    internal static unsafe VariableRateDemandProfilesRoot* VariableRateDemandProfilesRoot_Construct(VariableRateDemandProfilesRoot* root, CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles target)
    {
        *(IntPtr*)root = (IntPtr)GCHandle.Alloc(target);
        return root;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void VariableRateDemandProfilesRoot_Destruct(VariableRateDemandProfilesRoot* root)
    {
        // Frees the handle and zeroes the slot; the root must not be read afterwards.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Free();
        *(IntPtr*)root = IntPtr.Zero;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe VariableRateDemandProfilesRoot* VariableRateDemandProfilesRoot_Assign(VariableRateDemandProfilesRoot* root, CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles target)
    {
        // Reuses the handle in the slot, so no new allocation occurs and the slot value stays the
        // same.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Target = target;
        return root;
    }

    [SecuritySafeCritical]
    internal static unsafe CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles VariableRateDemandProfilesRoot_Get(VariableRateDemandProfilesRoot* root)
    {
        // Returns the demand profiles object currently referenced by the root.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        return (CYLATRO.ResultsViewer.ResultsVariableRateDemandProfiles)handle.Target;
    }

    /// <summary>
    /// Stores a newly allocated handle to the material balance log in the root.
    /// </summary>
    internal static unsafe MaterialBalanceLogRoot* MaterialBalanceLogRoot_Construct(MaterialBalanceLogRoot* root, CYLATRO.ResultsViewer.ResultsMaterialBalanceLog target)
    {
        *(IntPtr*)root = (IntPtr)GCHandle.Alloc(target);
        return root;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void MaterialBalanceLogRoot_Destruct(MaterialBalanceLogRoot* root)
    {
        // Frees the handle; the zeroed slot makes later use of the root throw instead of touching
        // a stale handle.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Free();
        *(IntPtr*)root = IntPtr.Zero;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe MaterialBalanceLogRoot* MaterialBalanceLogRoot_Assign(MaterialBalanceLogRoot* root, CYLATRO.ResultsViewer.ResultsMaterialBalanceLog target)
    {
        // Points the live handle at the new log object.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Target = target;
        return root;
    }

    [SecuritySafeCritical]
    internal static unsafe CYLATRO.ResultsViewer.ResultsMaterialBalanceLog MaterialBalanceLogRoot_Get(MaterialBalanceLogRoot* root)
    {
        // Returns the material balance log held by the root.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        return (CYLATRO.ResultsViewer.ResultsMaterialBalanceLog)handle.Target;
    }

    /// <summary>
    /// Stores a newly allocated handle to the subnet availability log in the root.
    /// </summary>
    internal static unsafe SubnetAvailabilityLogRoot* SubnetAvailabilityLogRoot_Construct(SubnetAvailabilityLogRoot* root, CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog target)
    {
        *(IntPtr*)root = (IntPtr)GCHandle.Alloc(target);
        return root;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void SubnetAvailabilityLogRoot_Destruct(SubnetAvailabilityLogRoot* root)
    {
        // Frees the handle and clears the slot.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Free();
        *(IntPtr*)root = IntPtr.Zero;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe SubnetAvailabilityLogRoot* SubnetAvailabilityLogRoot_Assign(SubnetAvailabilityLogRoot* root, CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog target)
    {
        // Retargets the stored handle; the root must have been constructed and not yet destroyed.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Target = target;
        return root;
    }

    [SecuritySafeCritical]
    internal static unsafe CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog SubnetAvailabilityLogRoot_Get(SubnetAvailabilityLogRoot* root)
    {
        // Returns the subnet availability log referenced by the root.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        return (CYLATRO.ResultsViewer.ResultsSubnetAvailabilityLog)handle.Target;
    }

    /// <summary>
    /// Stores a newly allocated handle to the normally closed node log in the root.
    /// </summary>
    internal static unsafe NormallyClosedNodeLogRoot* NormallyClosedNodeLogRoot_Construct(NormallyClosedNodeLogRoot* root, CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog target)
    {
        *(IntPtr*)root = (IntPtr)GCHandle.Alloc(target);
        return root;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void NormallyClosedNodeLogRoot_Destruct(NormallyClosedNodeLogRoot* root)
    {
        // Frees the handle and clears the slot so the root cannot reach the freed handle.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Free();
        *(IntPtr*)root = IntPtr.Zero;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe NormallyClosedNodeLogRoot* NormallyClosedNodeLogRoot_Assign(NormallyClosedNodeLogRoot* root, CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog target)
    {
        // Changes the target of the existing handle in place.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Target = target;
        return root;
    }

    [SecuritySafeCritical]
    internal static unsafe CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog NormallyClosedNodeLogRoot_Get(NormallyClosedNodeLogRoot* root)
    {
        // Returns the normally closed node log referenced by the root.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        return (CYLATRO.ResultsViewer.ResultsNormallyClosedNodeLog)handle.Target;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void RateManagementOperationsLogRoot_Destruct(RateManagementOperationsLogRoot* root)
    {
        // Frees the handle held by the operations log root and zeroes its slot, so a repeated call
        // throws on the zero value.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Free();
        *(IntPtr*)root = IntPtr.Zero;
    }

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe RateManagementOperationsLogRoot* RateManagementOperationsLogRoot_Assign(RateManagementOperationsLogRoot* root, CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog target)
    {
        // Requires a live handle already stored in the slot, which is retargeted to the given log.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        handle.Target = target;
        return root;
    }

    [SecuritySafeCritical]
    internal static unsafe CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog RateManagementOperationsLogRoot_Get(RateManagementOperationsLogRoot* root)
    {
        // Returns the operations log the root's handle refers to.
        GCHandle handle = (GCHandle)(*(IntPtr*)root);
        return (CYLATRO.ResultsViewer.ResultsRateManagementOperationsLog)handle.Target;
    }

    #endregion
}

// Stand-in for the native functions of the host program that both 008's and 017's managed code
// call: MFC, the CRT, Win32 and the program's own C++ code (the 3-letter names are the decompiler's).
// They are declared as imports of the absent native module, with the signatures their call sites
// give; there are no bodies, so each call fails (DllNotFoundException) where the program is missing.
// This file is part of <Module> (class Module1) and is compiled into Syvenor and ElmeDex.
using System.Runtime.InteropServices;

#pragma warning disable 0649

internal unsafe partial class Module1
{
    [DllImport(NativeModule)] internal static extern void* @new(uint p1);
    [DllImport(NativeModule)] internal static extern void AfxThrowInvalidArgException();
    [DllImport("user32.dll")] internal static extern int AnimateWindow(int p1, uint p2, uint p3);
    [DllImport("gdi32.dll")] internal static extern HBRUSH__* CreateSolidBrush(uint p1);
    [DllImport(NativeModule)] internal static extern void DDX_Control(CDataExchange* p1, int p2, CWnd* p3);
    [DllImport(NativeModule)] internal static extern void DDX_Text(CDataExchange* p1, int p2, float* p3);
    [DllImport(NativeModule)] internal static extern CWinApp* GetTheApp();
    [DllImport("kernel32.dll")] internal static extern int GetTickCount();
    [DllImport("user32.dll")] internal static extern void InvalidateRect(HWND__* p1, void* p2, int p3);
    [DllImport("user32.dll")] internal static extern void SetRectEmpty(tagRECT* p1);
    [DllImport(NativeModule)] internal static extern void ___CxxCallUnwindDelDtor(delegate*<void*, void> p1, void* p2);
    [DllImport(NativeModule)] internal static extern void _atexit_m(delegate*<void> p1);
}

/*
 * The user32/kernel32 calls the grid controls make: the host window's rectangle (to centre their
 * dialogs over it), the user's default locale, and a dialog frame without minimize/maximize boxes.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace OBBEBEX.Shared
{
    public static class Win32
    {
        private const int GWL_STYLE = -16;
        private const int WS_MAXIMIZEBOX = 0x10000;
        private const int WS_MINIMIZEBOX = 0x20000;

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowRect(HandleRef hWnd, out RECT lpRect);

        [DllImport("kernel32.dll")]
        public static extern int GetUserDefaultLCID();

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Removes the minimize and maximize boxes from the window's frame. The window must have its
        /// handle already (call it from SourceInitialized or later).
        /// </summary>
        public static void HideMinimizeAndMaximizeButtons(Window window)
        {
            IntPtr hWnd = new WindowInteropHelper(window).Handle;
            if (hWnd != IntPtr.Zero)
            {
                int nStyle = GetWindowLong(hWnd, GWL_STYLE);
                SetWindowLong(hWnd, GWL_STYLE, nStyle & ~WS_MAXIMIZEBOX & ~WS_MINIMIZEBOX);
            }
        }
    }
}

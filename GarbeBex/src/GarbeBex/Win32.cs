/*
 * Holds user32 message constants, P/Invoke signatures and the MSG layout, so callers can post or
 * send window messages and pump the queue themselves with PeekMessage, TranslateMessage and
 * DispatchMessage.
 */
using System;
using System.Runtime.InteropServices;

namespace GarbeBex
{
	class Win32
	{
		/// <summary>
		/// Posted as the wParam of a WM_SYSCOMMAND message, this asks the window to close like the
		/// Close item of its system menu.
		/// </summary>
		public const int SC_CLOSE = 0xF060;
		public const int CLOSE = SC_CLOSE;
		public const int WM_SYSCOMMAND = (int)SystemMessages.WM_SYSCOMMAND;
		/// <summary>
		/// Sent to a button, this message shows or hides the elevation shield icon on it.
		/// </summary>
		public const uint BCM_SETSHIELD = 0x0000160C;

		[DllImport("user32")]
		public static extern int PostMessage( IntPtr hWnd, uint wMsg, int wParam, int lParam );

		[DllImport("user32")]
		public static extern uint SendMessage( IntPtr hWnd, uint msg, uint wParam, uint lParam );

		/// <summary>
		/// SetLastError lets a failed call's error code be read afterwards through
		/// Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport("user32.dll", SetLastError=true)] 
		public static extern bool PeekMessage( ref MSG lpMsg, int hwnd, int wMsgFilterMin, int wMsgFilterMax, PeekMessageOption wRemoveMsg );  

		[DllImport("user32.dll", SetLastError=true)] 
		public static extern bool IsDialogMessage( int hwnd, ref MSG lpMsg );  

		[DllImport("user32.dll", SetLastError=true)] 
		public static extern bool TranslateMessage( ref MSG lpMsg ); 

		[DllImport("user32.dll", SetLastError=true)] 
		public static extern int DispatchMessage( ref MSG lpMsg );  

		public struct MSG
		{
			public int    hwnd;
			public int    message;
			public int    wParam;
			public int    lParam;
			public int    time;
			public POINTAPI pt;
		}

		public struct POINTAPI
		{
			public int x;
			public int y;
		}

		public enum PeekMessageOption
		{
			/// <summary>
			/// PM_REMOVE takes the peeked message off the queue, while PM_NOREMOVE leaves it there.
			/// </summary>
			PM_NOREMOVE = 0,
			PM_REMOVE = 1
		}

		public enum SystemMessages
		{
			WM_QUIT = 0x0012,
			WM_SYSCOMMAND = 0x0112,
			WM_USER = 0x0400,
			WM_NCLBUTTONDBLCLK = 0x00A3
		}

		/// <summary>
		/// This program's own window messages, from WM_APP (0x8000), the range kept for an
		/// application's private messages (Mono's WinForms uses WM_USER + 1 to + 5 itself).
		/// </summary>
		public enum CustomWindowsMessages
		{
			WM_UPDATE_CHECK = 0x8000 + 1,
			WM_TRAY_TOGGLE = 0x8000 + 2
		}
	}
}

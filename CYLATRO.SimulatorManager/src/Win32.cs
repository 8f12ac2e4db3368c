/*
 * Declares native Windows entry points from user32, kernel32, ole32 and oleaut32, along with the
 * structures, enums and constants they take. It also wraps three COM running-object calls so that
 * a failing HRESULT becomes a .NET exception. MSG and POINTAPI are the buffers that PeekMessage,
 * IsDialogMessage, TranslateMessage and DispatchMessage fill and read while a caller pumps
 * messages by hand. RegisterActiveObject hands back a registration handle through its ref
 * parameter, and the caller keeps that handle to pass to RevokeActiveObject later.
 * CoDisconnectObject can be called on the same object to cut off its remaining outside
 * connections.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CYLATRO.SimulatorManager
{
	/// <summary>
	/// Summary description for Win32.
	/// </summary>
	public class Win32
	{
		// Added to obtain CPU Core count
		// Access via Locale: "System.Environment.ProcessorCount".

		public struct POINTAPI	{
			public int x;
			public int y;
		}

		public struct MSG
		{
			public int	hwnd;
			public int message;
			public int wParam;
			public int lParam;
			public int time;
			public POINTAPI pt;
		}

		public enum SystemMessages : int
		{
			WM_NCLBUTTONDBLCLK = 0x00A3,
			WM_QUIT = 0x0012,
			WM_SYSCOMMAND = 0x0112,
			WM_USER = 0x0400
		}
		public enum PeekMessageOption : int
		{
			PM_NOREMOVE = 0x0000,
			PM_REMOVE = 0x0001
		}

		public enum MenuFlags : int
		{
			MF_INSERT = 0x00000000,
			MF_CHANGE = 0x00000080,
			MF_BYCOMMAND = 0x00000000,        // to prevent conflict with byposition
			MF_BYPOSITION = 0x00000400,
			MF_SEPARATOR = 0x00000800,
		}

		// for register active object
		public const long ACTIVEOBJECT_STRONG = 0;
		public const long ACTIVEOBJECT_WEAK = 1;

		// Added to conform to peek message runincontext
		public const int EM_LINESCROLL = 182;
		/// <summary>
		/// These SC_ values are the wParam that a WM_SYSCOMMAND message carries for each window
		/// command, which lets a message loop or system-menu code compare against them.
		/// </summary>
		public const int SC_CLOSE = 61536;
		public const int SC_MINIMIZE = 61472;
		public const int SC_MAXIMIZE = 61488;
		public const int SC_RESTORE = 61728;

		[DllImport("ole32.dll")]
		public static extern int CLSIDFromString(
			byte[] lpszCLSID, 
			out Guid pclsid);

		[DllImport("oleaut32.dll")]
		public static extern int RegisterActiveObject(
			[MarshalAs(UnmanagedType.IUnknown)] 
			object punk, 
			ref Guid rclsid, 
			uint dwFlags, 
			out uint pdwRegister);

		[DllImport("oleaut32.dll")]
		public static extern int RevokeActiveObject(
			uint pdwRegister, 
			out uint pvReserved);

		[DllImport("ole32.dll")]
		public static extern int CoDisconnectObject(
			[MarshalAs(UnmanagedType.IUnknown)] 
			object punk, 
			uint vReserved);

		[DllImport("user32")]			
		public static extern int PostMessage(IntPtr hWnd, int wMsg, 
			int wParam, int lParam); 

		/// <summary>
		/// SendMessage blocks until the target window has processed the message and returns its
		/// result, while PostMessage only queues the message and returns at once.
		/// </summary>
		[DllImport("user32", CharSet=CharSet.Auto)]			
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, 
			int wParam, int lParam); 

		/// <summary>
		/// With PM_REMOVE the message is taken off the queue, and with PM_NOREMOVE it is left in
		/// place; either way the call does not block and returns false when nothing matches.
		/// </summary>
		[DllImport("user32.dll", SetLastError=true)]			
		public static extern bool PeekMessage(ref MSG lpMsg, 
			int hwnd, int wMsgFilterMin, int wMsgFilterMax, 
			PeekMessageOption wRemoveMsg); 

		[DllImport("user32.dll", SetLastError=true)]			
		public static extern bool IsDialogMessage(int hwnd, 
			ref MSG lpMsg);
			
		[DllImport("user32.dll", SetLastError=true)]			
		public static extern bool TranslateMessage(ref MSG lpMsg); 

		[DllImport("user32.dll", SetLastError=true)]			
		public static extern int DispatchMessage(ref MSG lpMsg);

		[DllImport("user32.dll")]             
		public static extern IntPtr GetSystemMenu(IntPtr hwnd, int bRevert); 

		[DllImport("user32.dll")] 
		public static extern bool AppendMenu(IntPtr hMenu, MenuFlags uFlags, 
			uint uIDNewItem, string lpNewItem); 

		[DllImport("user32.dll")] 
		public static extern bool RemoveMenu(IntPtr hMenu, uint nPos, 
			MenuFlags uFlags);

		[DllImport("User32.dll", SetLastError=true)]
		public static extern IntPtr SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// A nonzero return means success, and the three byte counts are then written into the ref
        /// arguments.
        /// </summary>
        [DllImport ("kernel32")] 
           public static extern int GetDiskFreeSpaceEx (string lpDirectoryName,
               ref long lpFreeBytesAvailable, 
               ref long lpTotalNumberOfBytes, 
               ref long lpTotalNumberOfFreeBytes) ;

		/// <summary>
		/// The name is marshalled as an ANSI string, and a zero handle means failure. Because
		/// SetLastError is true, Marshal.GetLastWin32Error gives the reason, and every successful
		/// load must be balanced by FreeLibrary.
		/// </summary>
		[DllImport ("kernel32", SetLastError=true)]
			public static extern IntPtr LoadLibrary(
				[MarshalAs(UnmanagedType.LPStr)]string lpLibFileName);
		[DllImport ("kernel32", SetLastError=true)]
			public static extern bool FreeLibrary(IntPtr hLibModule);
		[DllImport ("kernel32", SetLastError=true)]
			public static extern IntPtr GetProcAddress(IntPtr hModule, 
				string lpProcName);

		/// <summary>
		/// This library is resolved only when GetNumProcessors is first called, so its absence
		/// surfaces then as a DllNotFoundException rather than at startup.
		/// </summary>
		[DllImport("CPUCores.dll")]
			public static extern Int32 GetNumProcessors();

        public static void RegisterActiveObject(string strProgID, object objRegister, ref uint nRegisterHandle)
        {
            UnicodeEncoding uniEncoding = new UnicodeEncoding();
            Guid guid = new Guid();

            // CLSIDFromString reads a null-terminated wide string, so the text is encoded as
            // UTF-16 bytes with an explicit trailing "\0". If parsing fails, an exception is
            // thrown before any registration is attempted.
            Marshal.ThrowExceptionForHR(CLSIDFromString(uniEncoding.GetBytes (strProgID + "\0"), out guid));
            // The flags value 0 is ACTIVEOBJECT_STRONG, and nRegisterHandle receives the token
            // that RevokeActiveObject needs later.
            Marshal.ThrowExceptionForHR(RegisterActiveObject(objRegister, ref guid, 0, out nRegisterHandle));
        }

        public static void RevokeActiveObject(uint nRegisterHandle)
        {
            uint nReserved = 0;

            // The reserved output is required by the signature, but its value is ignored.
            Marshal.ThrowExceptionForHR(RevokeActiveObject(nRegisterHandle, out nReserved));
        }

        public static void CoDisconnectObject(object objRegister)
        {
            uint nVReserved = 0;

            // The reserved argument is passed as 0, and a failing HRESULT becomes an exception.
            Marshal.ThrowExceptionForHR(CoDisconnectObject(objRegister, nVReserved));
        }
    }
};

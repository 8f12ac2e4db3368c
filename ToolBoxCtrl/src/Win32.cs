/*
 * The user32/gdi32 calls the toolbox makes: posting its deferred-load message, WM_PRINT, the
 * clipboard format and enhanced-metafile calls, and a cursor built from a bitmap. Where user32
 * is missing (Mono), PostMessage hands the message to the control's WndProc through its own
 * queue, SendMessage(WM_PRINT) paints the control with DrawToBitmap and RegisterClipboardFormat
 * registers the name with DataFormats; the metafile clipboard calls have no such fallback.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ToolBoxCtrl
{
	public class Win32
	{
		public enum WinMsgs
		{
			WM_USER = 0x0400
		}

		private const int WM_PRINT = 0x0317;

		[StructLayout(LayoutKind.Sequential)]
		private struct ICONINFO
		{
			public bool fIcon;
			public int xHotspot;
			public int yHotspot;
			public IntPtr hbmMask;
			public IntPtr hbmColor;
		}

		[DllImport("user32.dll", EntryPoint = "PostMessageW")]
		private static extern bool PostMessageNative(IntPtr hWnd, int nMsg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", EntryPoint = "SendMessageW")]
		private static extern IntPtr SendMessageNative(IntPtr hWnd, int nMsg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", EntryPoint = "RegisterClipboardFormatW", CharSet = CharSet.Unicode)]
		private static extern uint RegisterClipboardFormatNative(string strFormat);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern bool OpenClipboard(IntPtr hWndNewOwner);

		[DllImport("user32.dll")]
		public static extern bool IsClipboardFormatAvailable(uint nFormat);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr GetClipboardData(uint nFormat);

		[DllImport("user32.dll")]
		public static extern bool CloseClipboard();

		[DllImport("gdi32.dll")]
		public static extern IntPtr CopyEnhMetaFile(IntPtr hemfSrc, IntPtr lpszFile);

		[DllImport("user32.dll")]
		private static extern bool GetIconInfo(IntPtr hIcon, ref ICONINFO iconInfo);

		[DllImport("user32.dll")]
		private static extern IntPtr CreateIconIndirect(ref ICONINFO iconInfo);

		private static readonly MethodInfo s_miWndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// Queues the message for the window. Without user32 the message is queued with
		/// BeginInvoke and then passed to the control's WndProc, as the posted message would be.
		/// </summary>
		public static bool PostMessage(IntPtr hWnd, int nMsg, int wParam, int lParam)
		{
			try
			{
				return PostMessageNative(hWnd, nMsg, (IntPtr)wParam, (IntPtr)lParam);
			}
			catch (DllNotFoundException) { }
			catch (EntryPointNotFoundException) { }

			Control ctl = Control.FromHandle(hWnd);
			if (ctl == null)
				return false;
			Message msg = Message.Create(hWnd, nMsg, (IntPtr)wParam, (IntPtr)lParam);
			ctl.BeginInvoke(new MethodInvoker(delegate
			{
				if (!ctl.IsDisposed)
					s_miWndProc.Invoke(ctl, new object[] { msg });
			}));
			return true;
		}

		/// <summary>
		/// Without user32 only WM_PRINT is served: the control is drawn with DrawToBitmap onto the
		/// device context passed in wParam.
		/// </summary>
		public static IntPtr SendMessage(IntPtr hWnd, int nMsg, int wParam, int lParam)
		{
			try
			{
				return SendMessageNative(hWnd, nMsg, (IntPtr)wParam, (IntPtr)lParam);
			}
			catch (DllNotFoundException) { }
			catch (EntryPointNotFoundException) { }

			Control ctl = Control.FromHandle(hWnd);
			if (ctl != null && nMsg == WM_PRINT)
			{
				using (Bitmap bmp = new Bitmap(Math.Max(ctl.Width, 1), Math.Max(ctl.Height, 1)))
				using (Graphics g = Graphics.FromHdc((IntPtr)wParam))
				{
					ctl.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
					g.DrawImage(bmp, 0, 0);
				}
			}
			return IntPtr.Zero;
		}

		public static uint RegisterClipboardFormat(string strFormat)
		{
			try
			{
				return RegisterClipboardFormatNative(strFormat);
			}
			catch (DllNotFoundException) { }
			catch (EntryPointNotFoundException) { }
			return (uint)DataFormats.GetFormat(strFormat).Id;
		}

		/// <summary>
		/// Makes a cursor showing the bitmap with its hot spot at (nHotX, nHotY). Without user32
		/// the cursor is made from the bitmap's icon handle, hot spot left as the platform sets it.
		/// </summary>
		public static Cursor CreateCursor(Bitmap bmp, int nHotX, int nHotY)
		{
			IntPtr hIcon = bmp.GetHicon();
			try
			{
				ICONINFO info = new ICONINFO();
				GetIconInfo(hIcon, ref info);
				info.fIcon = false;
				info.xHotspot = nHotX;
				info.yHotspot = nHotY;
				return new Cursor(CreateIconIndirect(ref info));
			}
			catch (DllNotFoundException) { }
			catch (EntryPointNotFoundException) { }
			return new Cursor(hIcon);
		}
	}
}

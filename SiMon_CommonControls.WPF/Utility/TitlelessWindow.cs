/*
 * Part of the common WPF control library, written from what its callers use. Windows drawn without
 * the system title bar cover the whole monitor, task bar included, when maximised. HookProc is a
 * window message hook (added with HwndSource.AddHook once the window handle exists) that answers
 * WM_GETMINMAXINFO with the work area of the monitor the window is on, so a maximised window fills
 * the work area only.
 */
using System.Runtime.InteropServices;

namespace SiMon_CommonControls.WPF.Utility;

public static class TitlelessWindow
{
	private const int WM_GETMINMAXINFO = 0x0024;
	private const int MONITOR_DEFAULTTONEAREST = 0x00000002;

	public static IntPtr HookProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
	{
		if (msg == WM_GETMINMAXINFO)
		{
			// The default answer stays in place where the monitor cannot be found.
			handled = SetMaximisedSizeToWorkArea(hwnd, lParam);
		}

		return IntPtr.Zero;
	}

	/// <summary>
	/// Work area and monitor rectangles are in screen coordinates; the maximised position is
	/// relative to the monitor, e.g. a task bar of 40 pixels on the left of a monitor starting at
	/// x = 0 gives a maximised position of x = 40.
	/// </summary>
	private static bool SetMaximisedSizeToWorkArea(IntPtr hwnd, IntPtr lParam)
	{
		IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
		if (monitor == IntPtr.Zero) return false;

		var monitorInfo = new MONITORINFO { cbSize = Marshal.SizeOf<MONITORINFO>() };
		if (!GetMonitorInfo(monitor, ref monitorInfo)) return false;

		RECT workArea = monitorInfo.rcWork;
		RECT monitorArea = monitorInfo.rcMonitor;

		var minMaxInfo = Marshal.PtrToStructure<MINMAXINFO>(lParam);
		minMaxInfo.ptMaxPosition.X = Math.Abs(workArea.Left - monitorArea.Left);
		minMaxInfo.ptMaxPosition.Y = Math.Abs(workArea.Top - monitorArea.Top);
		minMaxInfo.ptMaxSize.X = Math.Abs(workArea.Right - workArea.Left);
		minMaxInfo.ptMaxSize.Y = Math.Abs(workArea.Bottom - workArea.Top);
		Marshal.StructureToPtr(minMaxInfo, lParam, true);
		return true;
	}

	#region Native

	[StructLayout(LayoutKind.Sequential)]
	private struct POINT
	{
		public int X;
		public int Y;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct MINMAXINFO
	{
		public POINT ptReserved;
		public POINT ptMaxSize;
		public POINT ptMaxPosition;
		public POINT ptMinTrackSize;
		public POINT ptMaxTrackSize;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct RECT
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct MONITORINFO
	{
		public int cbSize;
		public RECT rcMonitor;
		public RECT rcWork;
		public int dwFlags;
	}

	[DllImport("user32.dll")]
	private static extern IntPtr MonitorFromWindow(IntPtr hwnd, int dwFlags);

	[DllImport("user32.dll", CharSet = CharSet.Auto)]
	[return: MarshalAs(UnmanagedType.Bool)]
	private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);

	#endregion
}

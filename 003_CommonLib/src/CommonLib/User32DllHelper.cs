using System;
using System.Runtime.InteropServices;

namespace CommonLib
{
	/// <summary>
	/// These are dll imports copied from old .net framework
	/// Microsoft altered their signatures and have to make workarounds if we target .netcore3.0.
	/// </summary>
	public static class User32DllHelper
	{
		/// <summary>
		/// Negative offsets passed as nIndex; GWL_EXSTYLE selects the extended window style.
		/// </summary>
		public enum GWLParameter : int
		{
			//  we change extended style
			GWL_EXSTYLE = -20,

			GWL_HINSTANCE = -6,
			GWL_HWNDPARENT = -8,
			GWL_ID = -12,
			GWL_STYLE = -16,
			GWL_USERDATA = -21,
			GWL_WNDPROC = -4
		}


		[DllImport("user32.dll", EntryPoint="SetWindowLong")]
		public static extern int SetWindowLong32(HandleRef hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		public static extern int SetWindowLong32(IntPtr windowHandle, GWLParameter nIndex, int dwNewLong);

		/// <summary>
		/// SetWindowLongPtr is exported only by 64-bit user32, so these overloads work only in a
		/// 64-bit process.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
		public static extern IntPtr SetWindowLongPtr64(IntPtr windowHandle, GWLParameter nIndex, IntPtr dwNewLong);

		[DllImport("user32.dll", EntryPoint="SetWindowLongPtr")]
		public static extern IntPtr SetWindowLongPtr64(HandleRef hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
		public static extern int SetForegroundWindow(IntPtr hwnd);

		[DllImport("user32.dll", EntryPoint = "SetFocus")]
		public static extern IntPtr SetFocus(IntPtr hWnd);

		/// <summary>
		/// Saves old wnd-proc and returns it. Has to be used for unhooking
		/// After closing application do hot forget to restore old wndProc
		/// The value and the old one are pointer wide, so a 64-bit wnd-proc is kept whole.
		/// </summary>
		public static IntPtr SetWindowLong(IntPtr windowHandle, GWLParameter nIndex, IntPtr dwNewLong)
		{
			// IntPtr.Size is the pointer size of the running process, not of the machine: it is 8
			// in a 64-bit process.
			if (IntPtr.Size == 8)   /*64bit mashine*/
				return SetWindowLongPtr64(windowHandle, nIndex, dwNewLong);
			return new IntPtr(SetWindowLong32(windowHandle, nIndex, dwNewLong.ToInt32()));
		}
	}
}

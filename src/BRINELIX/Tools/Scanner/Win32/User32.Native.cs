/*
 * Declares user32.dll SendMessage and DrawText; the User32 helper overload sends to a Control
 * through its Handle.
 */
using System;
using System.Runtime.InteropServices;

namespace BRINELIX.Tools.Scanner.Win32
{
	/// <summary>
	/// The user32.dll functions (Windows build).
	/// </summary>
	public static partial class User32
	{
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		/// <summary>
		/// A count of -1 makes DrawText measure the text itself; rect is passed by reference
		/// because DrawText can change it.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int DrawText(IntPtr hdc, string text, int count, ref Gdi32.RECT rect, uint format);
	}
}

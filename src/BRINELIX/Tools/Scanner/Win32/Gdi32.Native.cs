/*
 * Declares the gdi32.dll calls that set a device context's text colour, background colour and
 * background mode, and that select and delete GDI objects.
 */
using System;
using System.Runtime.InteropServices;

namespace BRINELIX.Tools.Scanner.Win32
{
	/// <summary>
	/// The gdi32.dll functions (Windows build).
	/// </summary>
	public static partial class Gdi32
	{
		[DllImport("gdi32.dll")]
		public static extern int SetBkMode(IntPtr hdc, int mode);

		/// <summary>
		/// The color is a Win32 COLORREF (0x00BBGGRR), not a .NET ARGB value.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern int SetTextColor(IntPtr hdc, int color);

		[DllImport("gdi32.dll")]
		public static extern int SetBkColor(IntPtr hdc, int color);

		/// <summary>
		/// Returns the object it replaced; select that one back before deleting your own.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr SelectObject(IntPtr hdc, IntPtr gdiObject);

		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr gdiObject);
	}
}

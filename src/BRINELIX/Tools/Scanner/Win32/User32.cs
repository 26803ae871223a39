using System;
using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner.Win32
{
	/// <summary>
	/// Window messages and text drawing (user32.dll). This part holds the helpers; the functions
	/// are declared in User32.Native.cs.
	/// </summary>
	public static partial class User32
	{
		/// <summary>
		/// Sends a message to a control's window and returns the result.
		/// </summary>
		public static IntPtr SendMessage(Control control, int msg, int wParam, int lParam)
		{
			return SendMessage(control.Handle, msg, new IntPtr(wParam), new IntPtr(lParam));
		}
	}
}

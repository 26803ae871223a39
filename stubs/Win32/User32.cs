// STAND-IN FOR WINDOWS (not project code): the user32.dll functions of
// src/BRINELIX/Tools/Scanner/Win32/User32.Native.cs, with the same signatures:
// combo box messages are answered from the Windows Forms control, DrawText draws through
// System.Drawing with the state the Gdi32 stand-in keeps.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BRINELIX.Tools.Scanner.Win32
{
	/// <summary>
	/// Stand-in for Windows: window messages to combo boxes and text drawing.
	/// </summary>
	public static partial class User32
	{
		public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			ComboBox comboBox = Control.FromHandle(hWnd) as ComboBox;
			if (comboBox == null)
				return IntPtr.Zero;
			switch (msg)
			{
				case CB.GETDROPPEDWIDTH:
					return new IntPtr(comboBox.DropDownWidth);
				case CB.SETDROPPEDWIDTH:
					// The list is never narrower than the combo box itself.
					comboBox.DropDownWidth = Math.Max(wParam.ToInt32(), comboBox.Width);
					return new IntPtr(comboBox.DropDownWidth);
			}
			return IntPtr.Zero;
		}

		public static int DrawText(IntPtr hdc, string text, int count, ref Gdi32.RECT rect, uint format)
		{
			Gdi32.DCState state = Gdi32.State(hdc);
			Font font = SystemFonts.DefaultFont;
			try
			{
				if (state.Font != IntPtr.Zero)
					font = Font.FromHfont(state.Font);
			}
			catch (Exception)
			{
			}
			Rectangle bounds = Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
			using (Graphics g = Graphics.FromHdc(hdc))
			{
				Color back = state.BkMode == Gdi32.OPAQUE ? ColorTranslator.FromWin32(state.BkColor) : Color.Transparent;
				TextRenderer.DrawText(g, count < 0 ? text : text.Substring(0, Math.Min(count, text.Length)), font, bounds,
					ColorTranslator.FromWin32(state.TextColor), back, (TextFormatFlags)format);
			}
			return font.Height;
		}
	}
}

// STAND-IN FOR WINDOWS (not project code): the gdi32.dll functions of
// src/BRINELIX/Tools/Scanner/Win32/Gdi32.Native.cs, with the same signatures:
// they keep the text drawing state of each device context for the User32 stand-in's DrawText.
using System;
using System.Collections.Generic;

namespace BRINELIX.Tools.Scanner.Win32
{
	/// <summary>
	/// Stand-in for Windows: text colours, background mode and font per device context.
	/// </summary>
	public static partial class Gdi32
	{
		/// <summary>
		/// The drawing state of one device context.
		/// </summary>
		internal class DCState
		{
			public int BkMode = OPAQUE;
			public int TextColor;
			public int BkColor = 0xFFFFFF;
			public IntPtr Font;
		}

		private static readonly Dictionary<IntPtr, DCState> _states = new Dictionary<IntPtr, DCState>();

		internal static DCState State(IntPtr hdc)
		{
			lock (_states)
			{
				DCState state;
				if (!_states.TryGetValue(hdc, out state))
					_states[hdc] = state = new DCState();
				return state;
			}
		}

		public static int SetBkMode(IntPtr hdc, int mode)
		{
			DCState state = State(hdc);
			int previous = state.BkMode;
			state.BkMode = mode;
			return previous;
		}

		public static int SetTextColor(IntPtr hdc, int color)
		{
			DCState state = State(hdc);
			int previous = state.TextColor;
			state.TextColor = color;
			return previous;
		}

		public static int SetBkColor(IntPtr hdc, int color)
		{
			DCState state = State(hdc);
			int previous = state.BkColor;
			state.BkColor = color;
			return previous;
		}

		public static IntPtr SelectObject(IntPtr hdc, IntPtr gdiObject)
		{
			DCState state = State(hdc);
			IntPtr previous = state.Font;
			state.Font = gdiObject;
			return previous;
		}

		public static bool DeleteObject(IntPtr gdiObject)
		{
			return gdiObject != IntPtr.Zero;
		}
	}
}

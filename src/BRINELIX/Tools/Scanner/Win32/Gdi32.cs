using System.Drawing;
using System.Runtime.InteropServices;

namespace BRINELIX.Tools.Scanner.Win32
{
	/// <summary>
	/// GDI (gdi32.dll) text drawing state of a device context. This part holds the constants and
	/// the RECT structure; the functions are declared in Gdi32.Native.cs.
	/// </summary>
	public static partial class Gdi32
	{
		// SetBkMode modes
		public const int TRANSPARENT = 1;
		public const int OPAQUE = 2;

		/// <summary>
		/// A Win32 rectangle given by its edges.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;

			/// <summary>
			/// The top edge; setting it moves the rectangle and keeps its height.
			/// </summary>
			public int Y
			{
				get { return Top; }
				set
				{
					Bottom += value - Top;
					Top = value;
				}
			}

			public static explicit operator RECT(Rectangle rc)
			{
				RECT rect = new RECT();
				rect.Left = rc.Left;
				rect.Top = rc.Top;
				rect.Right = rc.Right;
				rect.Bottom = rc.Bottom;
				return rect;
			}
		}
	}
}

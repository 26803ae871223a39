/*
 * Flags for User32.DrawText, combined with bitwise OR to choose horizontal and vertical alignment,
 * clipping, ellipsis and reading order.
 */
namespace BRINELIX.Tools.Scanner.Win32
{
	/// <summary>
	/// DrawText format flags (DT_*).
	/// </summary>
	public static class DrawTextFormatFlags
	{
		/// <summary>
		/// Top and Left are zero, so they are the defaults and adding them to a mask changes
		/// nothing.
		/// </summary>
		public const uint Top = 0x00000000;
		public const uint Left = 0x00000000;
		public const uint Center = 0x00000001;
		public const uint Right = 0x00000002;
		public const uint VCenter = 0x00000004;
		public const uint Bottom = 0x00000008;
		public const uint NoClip = 0x00000100;
		public const uint PathEllipsis = 0x00004000;
		public const uint EndEllipsis = 0x00008000;
		public const uint RtlReading = 0x00020000;
		public const uint WordEllipsis = 0x00040000;
	}
}

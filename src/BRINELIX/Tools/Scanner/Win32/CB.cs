namespace BRINELIX.Tools.Scanner.Win32
{
	/// <summary>
	/// Combo box messages (CB_*).
	/// </summary>
	public static class CB
	{
		public const int GETDROPPEDWIDTH = 0x015F;
		public const int SETDROPPEDWIDTH = 0x0160;
	}
}

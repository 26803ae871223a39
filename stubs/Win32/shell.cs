// STAND-IN FOR WINDOWS (not project code): the shell32.dll function of
// src/DALTALIX/Native/Win32/shell.Native.cs, with the same signature, answered
// from the local user's folders.
using System;
using System.Text;

namespace DALTALIX.Native.Win32
{
	/// <summary>
	/// Stand-in for Windows: the special folders of the user running the program.
	/// </summary>
	public static partial class shell
	{
		private const int E_INVALIDARG = unchecked((int)0x80070057);

		public static int SHGetFolderPath(IntPtr hwndOwner, int folder, IntPtr token, uint flags, StringBuilder path)
		{
			if (folder != (int)ESpecialFolder.CSIDL_DESKTOPDIRECTORY)
				return E_INVALIDARG;
			path.Length = 0;
			path.Append(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
			return 0;
		}
	}
}

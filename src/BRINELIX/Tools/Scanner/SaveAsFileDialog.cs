/*
 * Shows the Windows common Save As dialog through GetSaveFileName and adds a label and a drop-down
 * list under the file type row. ShowDialog copies the public properties into an OPENFILENAME
 * block, installs HookProc as the hook and blocks until the dialog closes; on success it copies
 * the chosen path back into FileName. HookProc centers the dialog on the screen that ShowDialog
 * recorded and creates the extra controls on WM_INITDIALOG, keeping their handles in fields for
 * later messages. It toggles the drop-down when the file type changes, stores its selection in
 * Data on CDN_FILEOK and destroys the added controls on WM_DESTROY.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BRINELIX.Tools.Scanner.Properties;

namespace BRINELIX.Tools.Scanner
{
	public class SaveAsFileDialog
	{
		#region Win32
		// http://msdn.microsoft.com/en-us/library/ms646839(VS.85).aspx
		[DllImport("Comdlg32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		private static extern bool GetSaveFileName(ref OPENFILENAME lpofn);

		[DllImport("Comdlg32.dll")]
		private static extern int CommDlgExtendedError();

		[DllImport("user32.dll")]
		private static extern bool SetWindowPos(int hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy,
			uint uFlags);

		[DllImport("user32.dll")]
		private static extern bool GetWindowRect(int hWnd, ref RECT lpRect);

		[DllImport("user32.dll")]
		private static extern int GetParent(int hWnd);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern bool SetWindowText(int hWnd, string lpString);

		[DllImport("user32.dll")]
		private static extern int SendMessage(int hWnd, int Msg, int wParam, int lParam);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern int SendMessage(int hWnd, int Msg, int wParam, string lParam);

		[DllImport("user32.dll")]
		private static extern bool DestroyWindow(int hwnd);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		static extern int GetDlgItem(int hDlg, int nIDDlgItem);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern int CreateWindowEx(
			int dwExStyle, string lpClassName, string lpWindowName, uint dwStyle, int x, int y,
			int nWidth, int nHeight, int hWndParent, int hMenu, int hInstance, int lpParam);

		[DllImport("user32.dll")]
		private static extern bool ScreenToClient(int hWnd, ref POINT lpPoint);

		[DllImport("user32.dll")]
		private static extern bool EnableWindow(int hWnd, bool bEnable);

		enum FileFormat
		{
			/// <summary>
			/// Values equal zero-based positions in the dialog's file type list, so BRINELIX is 0
			/// and SUF is 1; CDN_TYPECHANGE compares these against the type combo's selected index.
			/// </summary>
			BRINELIX, SUF
		}
		#endregion

		#region Win32 structs
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct OPENFILENAME
		{
			public int lStructSize;
			public IntPtr hwndOwner;
			public int hInstance;
			[MarshalAs(UnmanagedType.LPWStr)] public string lpstrFilter;
			[MarshalAs(UnmanagedType.LPWStr)] public string lpstrCustomFilter;
			public int nMaxCustFilter;
			public int nFilterIndex;
			[MarshalAs(UnmanagedType.LPWStr)] public string lpstrFile;
			public int nMaxFile;
			[MarshalAs(UnmanagedType.LPWStr)] public string lpstrFileTitle;
			public int nMaxFileTitle;
			[MarshalAs(UnmanagedType.LPWStr)] public string lpstrInitialDir;
			[MarshalAs(UnmanagedType.LPWStr)] public string lpstrTitle;
			public int Flags;
			public short nFileOffset;
			public short nFileExtension;
			[MarshalAs(UnmanagedType.LPWStr)] public string lpstrDefExt;
			public int lCustData;
			public OFNHookProcDelegate lpfnHook;
			[MarshalAs(UnmanagedType.LPWStr)] public string lpTemplateName;
			public int pvReserved;
			public int dwReserved;
			public int FlagsEx;
		}

		private struct RECT
		{
			public int Left;
			public int Top;
			public int Right;
			public int Bottom;
		}

		private struct POINT
		{
			public int X;
			public int Y;
		}
		/// <summary>
		/// Header read from the WM_NOTIFY lParam; only Code is used, to pick the CDN notification.
		/// </summary>
		private struct NMHDR {
			public int HwndFrom;
			public int IdFrom;
			public int Code;
		}
		#endregion

		#region Win32 constants
		// open file name flags
		private const int OFN_OVERWRITEPROMPT = 0x00000002;
		private const int OFN_HIDEREADONLY = 0x00000004;
		private const int OFN_NOCHANGEDIR = 0x00000008;
		private const int OFN_SHOWHELP = 0x00000010;
		private const int OFN_ENABLEHOOK = 0x00000020;
		private const int OFN_NOVALIDATE = 0x00000100;
		private const int OFN_PATHMUSTEXIST = 0x00000800;
		private const int OFN_FILEMUSTEXIST = 0x00001000;
		private const int OFN_CREATEPROMPT = 0x00002000;
		private const int OFN_NOTESTFILECREATE = 0x00010000;
		private const int OFN_EXPLORER = 0x00080000;

		private const int SWP_NOSIZE = 0x0001;
		private const int SWP_NOMOVE = 0x0002;
		private const int SWP_NOZORDER = 0x0004;
		private const int WM_INITDIALOG = 0x0110;
		private const int WM_DESTROY = 0x0002;
		private const int WM_SETFONT = 0x0030;
		private const int WM_GETFONT = 0x0031;
		private const int WM_ENABLE = 0x000A;
		private const uint WS_VISIBLE = 0x10000000;
		private const uint WS_CHILD = 0x40000000;
		private const uint WS_TABSTOP = 0x00010000;

		private const int CBS_DROPDOWNLIST = 0x0003;
		private const int CBS_HASSTRINGS = 0x0200;

		private const int CB_ADDSTRING = 0x0143;
		private const int CB_SETCURSEL = 0x014E;
		private const int CB_GETCURSEL = 0x0147;

		private const int WM_NOTIFY = 0x004E;
		private const int CDN_FIRST = -0x259; // -601 FROM HERE...
		private const int CDN_LAST = -0x2BB; // -699 ...TO HERE
		private const int CDN_INITDONE = -0x259; // -601
		private const int CDN_SELCHANGE = -0x25A; // -602
		private const int CDN_FOLDERCHANGE = -0x25B; // -603
		private const int CDN_SHAREVIOLATION = -0x25C; // -604
		private const int CDN_HELP = -0x25D; // -605
		private const int CDN_FILEOK = -0x25E; // -606
		private const int CDN_TYPECHANGE = -0x25F; // -607
		private const int CDN_INCLUDEITEM = -0x260; // -608

		/// <summary>
		/// Dialog item ids of the "Save as type" label and combo, looked up with GetDlgItem on the
		/// dialog's parent window.
		/// </summary>
		private const int LTEXT_CTRL_ID = 1089;
		private const int COMBOBOX_CTRL_ID = 1136;
		#endregion

		/// <summary>
		/// Handles filled during WM_INITDIALOG and read by later hook messages; zero means the
		/// control was not created.
		/// </summary>
		private int _hWndLabel;
		private int _hWndCmbData;
		private int _hWndCmbFileType;

		/// <summary>
		/// Stays null unless a form was active when ShowDialog ran, in which case the hook falls
		/// back to the primary screen.
		/// </summary>
		private Screen _activeScreen;

		public bool CheckPathExists { get; set; }
		public bool CreatePrompt { get; set; }
		public string DefaultExt { get; set; }
		/// <summary>
		/// Written only by HookProc on CDN_FILEOK, so a cancelled dialog leaves the earlier value
		/// in place.
		/// </summary>
		public SaveData Data { get; private set; }
		public string FileName { get; set; }
		public string Filter { get; set; }
		public int FilterIndex { get; set; }
		public string InitialDirectory { get; set; }
		public bool OverwritePrompt { get; set; }
		public bool RestoreDirectory { get; set; }
		public bool ShowHelp { get; set; }
		public string Title { get; set; }
		public bool ValidateNames { get; set; }

		public DialogResult ShowDialog()
		{
			return ShowDialog(null);
		}

		public DialogResult ShowDialog(IWin32Window owner)
		{
			var ofn = new OPENFILENAME();

			// The API checks lStructSize, so it is taken from the marshaled size of the struct.
			ofn.lStructSize = Marshal.SizeOf(ofn);

			ofn.lpstrDefExt = DefaultExt;

			// The 1024 trailing spaces give the dialog room to write the chosen path; nMaxFile
			// reports the full length, e.g. "scan.dat" gives 1032.
			ofn.lpstrFile = FileName + new String(' ', 1024);
			ofn.nMaxFile = ofn.lpstrFile.Length;

			if (!String.IsNullOrEmpty(FileName))
			{
				ofn.lpstrFileTitle = System.IO.Path.GetFileName(FileName);
				ofn.nMaxFileTitle = ofn.lpstrFileTitle.Length;
			}

			// Converts the pipe-separated filter into the NUL-separated pairs the API expects,
			// e.g. "Data|*.dat" becomes "Data\0*.dat\0", with marshaling adding the final
			// terminator.
			ofn.lpstrFilter = Filter.Replace('|', '\0') + '\0';
			ofn.nFilterIndex = FilterIndex;

			ofn.lpstrInitialDir = InitialDirectory;
			ofn.lpstrInitialDir = DALTALIX.Native.Win32.shell.GetFolderPath(DALTALIX.Native.Win32.shell.ESpecialFolder.CSIDL_DESKTOPDIRECTORY);

			ofn.hwndOwner = owner != null ? owner.Handle : IntPtr.Zero;
			ofn.lpstrTitle = Title;

			// An active form replaces the owner chosen above, and its screen is recorded so the
			// hook can center on it.
			Form activeForm = Form.ActiveForm;
			if (activeForm != null)
			{
				ofn.hwndOwner = Form.ActiveForm.Handle;
				_activeScreen = Screen.FromControl(Form.ActiveForm);
			}

			// Hook and explorer style are set every time because HookProc depends on WM_NOTIFY
			// with CDN codes; ValidateNames works inversely, adding OFN_NOVALIDATE when it is
			// false.
			ofn.Flags = OFN_ENABLEHOOK | OFN_NOTESTFILECREATE | OFN_EXPLORER;
			if (CheckPathExists)
				ofn.Flags |= OFN_PATHMUSTEXIST;
			if (CreatePrompt)
				ofn.Flags |= OFN_CREATEPROMPT;
			if (OverwritePrompt)
				ofn.Flags |= OFN_OVERWRITEPROMPT;
			if (RestoreDirectory)
				ofn.Flags |= OFN_NOCHANGEDIR;
			if (ShowHelp)
				ofn.Flags |= OFN_SHOWHELP;
			if (!ValidateNames)
				ofn.Flags |= OFN_NOVALIDATE;


			// all hail microsoft horrible apis, again
			ofn.lpfnHook = new OFNHookProcDelegate(HookProc);

			// call the dialog
			if (!GetSaveFileName(ref ofn))
			{
				// An extended error of zero means the user cancelled or closed the dialog; any
				// other code is thrown with the resource message prefixed.
				var result = CommDlgExtendedError();
				if (result == 0) // Cancel
					return DialogResult.Cancel;
				throw new ApplicationException(string.Format("{0}{1}", Resources.ERR_COMMON_DLG, result));
			}

			// Reads the path back from the returned buffer, replacing the FileName that was passed
			// in.
			FileName = ofn.lpstrFile;

			return DialogResult.OK;
		}

		/// <summary>
		/// Matches the signature the dialog uses to call the hook for each message it forwards.
		/// </summary>
		private delegate int OFNHookProcDelegate(int hdlg, int msg, int wParam, int lParam);

		private int HookProc(int hdlg, int msg, int wParam, int lParam)
		{
			switch (msg)
			{
				case WM_INITDIALOG:
					{
						// center on the active screen, or the primary one when no form was active
						Rectangle activeScreenBounds = Screen.PrimaryScreen.Bounds;
						if (_activeScreen != null)
							activeScreenBounds = _activeScreen.Bounds;

						var rect = new RECT();
						// With an explorer-style hook, hdlg is a child dialog, so the visible
						// window to move and resize is its parent.
						int parent = GetParent(hdlg);
						GetWindowRect(parent, ref rect);

						// Example: a screen spanning 0 to 1920 and a dialog 600 wide gives (1920 +
						// 0 - 600) / 2 = 660.
						int centerX = (activeScreenBounds.Right + activeScreenBounds.Left - (rect.Right - rect.Left)) / 2;
						int centerY = (activeScreenBounds.Bottom + activeScreenBounds.Top - (rect.Bottom - rect.Top)) / 2;

						// The extra 32 pixels of height make room for the added row under the file
						// type controls.
						SetWindowPos(parent, 0, centerX, centerY, rect.Right - rect.Left, rect.Bottom - rect.Top + 32, SWP_NOZORDER);

						// get location of combo File Type ("Save as type") to know where to insert our controls
						int hwndLabelFileType = GetDlgItem(parent, LTEXT_CTRL_ID);

						rect = new RECT();
						GetWindowRect(hwndLabelFileType, ref rect);
						// The new label takes the same width and height as the existing file type
						// label.
						int width = rect.Right - rect.Left;
						int height = rect.Bottom - rect.Top;

						var point = new POINT();
						point.X = rect.Left;
						point.Y = rect.Bottom + 8; // Exact pos of "Save as type" in XP was rect.Bottom + 12, so we can
						// subtract 4 of margin (we'll re-add one of them later for dropdown list)

						// screen to parent client coordinates
						ScreenToClient(parent, ref point);

						// create label
						_hWndLabel = CreateWindowEx(0, "STATIC", "lblSaveWhat",
							WS_TABSTOP | WS_CHILD | WS_VISIBLE,
							point.X, point.Y, width, height, parent, 0, 0, 0);
						// Replaces the window name passed to CreateWindowEx with the localized
						// label text.
						SetWindowText(_hWndLabel, Resources.SAVE_WHAT_LABEL);

						// set font
						int hFont = SendMessage(hwndLabelFileType, WM_GETFONT, 0, 0);
						// Copies the dialog label's font so the added label matches the native
						// controls.
						SendMessage(_hWndLabel, WM_SETFONT, hFont, 0);

						// Kept in a field because CDN_TYPECHANGE reads this combo's selected
						// index.
						_hWndCmbFileType = GetDlgItem(parent, COMBOBOX_CTRL_ID);
						rect = new RECT();
						GetWindowRect(_hWndCmbFileType, ref rect);
						width = rect.Right - rect.Left;
						height = rect.Bottom - rect.Top;

						point = new POINT();
						point.X = rect.Left;
						point.Y = rect.Bottom + 8; // see previous note
						ScreenToClient(parent, ref point);

						// Created directly below the file type combo with the same width, as a
						// drop-down list that holds strings.
						_hWndCmbData = CreateWindowEx(0, "COMBOBOX", "cmbSaveWhat",
							WS_TABSTOP | WS_CHILD | WS_VISIBLE | CBS_DROPDOWNLIST | CBS_HASSTRINGS,
							point.X, point.Y, width, height, parent, 0, 0, 0);

						// match combo font with container's font: (we should be using the "nicer" version of this windows API
						// for font declaration, but since we base this code on "ancient" api509.cs...)
						SendMessage(_hWndCmbData, WM_SETFONT, hFont, 0);

						// add combo data
						SendMessage(_hWndCmbData, CB_ADDSTRING, 0, Resources.SAVE_ALL);
						// Insertion order fixes the indices CDN_FILEOK casts to SaveData: 0
						// SAVE_ALL, 1 LABEL_USB, 2 LABEL_RSD, 3 SAVE_SELECTION.
						SendMessage(_hWndCmbData, CB_ADDSTRING, 0, Resources.LABEL_USB);
						SendMessage(_hWndCmbData, CB_ADDSTRING, 0, Resources.LABEL_RSD);
						SendMessage(_hWndCmbData, CB_ADDSTRING, 0, Resources.SAVE_SELECTION);

						// Selecting index 0 up front means the combo has a selection when
						// CDN_FILEOK reads it.
						SendMessage(_hWndCmbData, CB_SETCURSEL, 0, 0);
					}
					break;

				case WM_DESTROY:
					// Only controls this hook created are destroyed; zero handles are skipped.
					if (_hWndLabel != 0) DestroyWindow(_hWndLabel);
					if (_hWndCmbData != 0) DestroyWindow(_hWndCmbData);
					break;

				case WM_NOTIFY:
					// Notifications are ignored until WM_INITDIALOG has created the data combo.
					if (_hWndCmbData != 0)
					{
						// cast pointer to NMHDR struct
						var nmhdr = (NMHDR)Marshal.PtrToStructure(new IntPtr(lParam), typeof(NMHDR));
						switch (nmhdr.Code)
						{
							case CDN_SELCHANGE:
								break;
							case CDN_TYPECHANGE:
								// file format has changed --> disable the second combobox when "SUF" is selected
								var format = (FileFormat)SendMessage(_hWndCmbFileType, CB_GETCURSEL, 0, 0);
								// For example, picking the second entry in the type list gives
								// index 1, which is SUF and disables the data combo; any other
								// index enables it.
								if (format == FileFormat.SUF)
									EnableWindow(_hWndCmbData, false);
								else
									EnableWindow(_hWndCmbData, true);
								break;
							case CDN_FILEOK:
								// retrieve the current saveData
								Data = (SaveData)SendMessage(_hWndCmbData, CB_GETCURSEL, 0, 0);
								break;
						}
					}
					break;
			}

			// Returns 0 for every message.
			return 0;
		}
	}
}

/*
 * P/Invoke declarations, constants and structures for list view extended styles, finding and
 * activating windows, freeing icons and reading shell file information.
 */
using System;
using System.Runtime.InteropServices;

namespace FindInFiles.Shell
{
	/// <summary>
	/// Windows API calls used by MainForm (user32.dll and shell32.dll)
	/// </summary>
	public static class API
	{
		// ListView extended styles
		public const int LVM_SETEXTENDEDLISTVIEWSTYLE = 0x1036;
		/// <summary>
		/// Sent through SendMessage; the set message takes the bits to change as the wParam mask
		/// and their new values as lParam.
		/// </summary>
		public const int LVM_GETEXTENDEDLISTVIEWSTYLE = 0x1037;
		public const int LVS_EX_DOUBLEBUFFER = 0x00010000;

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		/// <summary>
		/// An icon handle returned in SHFILEINFO.hIcon when ICON is requested must be freed with
		/// this.
		/// </summary>
		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool DestroyIcon(IntPtr hIcon);

		// Shell file information
		[Flags]
		public enum SHGFI : uint
		{
			ICON = 0x000000100,
			SYSICONINDEX = 0x000004000,
			SMALLICON = 0x000000001,
			/// <summary>
			/// With PIDL, the first SHGetFileInfo argument is an item ID list, such as
			/// SHParseDisplayName returns, rather than a path string.
			/// </summary>
			PIDL = 0x000000008,
			/// <summary>
			/// Makes SHGetFileInfo use the attributes passed, such as NORMAL, instead of reading
			/// the file.
			/// </summary>
			USEFILEATTRIBUTES = 0x000000010
		}

		[Flags]
		public enum FILE_ATTRIBUTE : uint
		{
			NORMAL = 0x00000080
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		}

		/// <summary>
		/// Passed as SHGetFileInfo's cbFileInfo, the size of the marshalled struct.
		/// </summary>
		public static readonly uint cbFileInfo = (uint)Marshal.SizeOf(typeof(SHFILEINFO));

		[DllImport("shell32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SHGetFileInfo(IntPtr pidl, FILE_ATTRIBUTE dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, SHGFI uFlags);

		[DllImport("shell32.dll")]
		public static extern int SHParseDisplayName([MarshalAs(UnmanagedType.LPWStr)] string pszName, IntPtr pbc, out IntPtr ppidl, uint sfgaoIn, out uint psfgaoOut);
	}
}

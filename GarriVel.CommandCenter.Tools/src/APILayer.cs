/*
 * Declares Win32 entry points for posting a window message, finding a top-level window by class or
 * title, and reading the OS version into a class laid out in field order.
 */
using System;
using System.Runtime.InteropServices;

namespace GarriVel.CommandCenter.Tools
{
	class APILayer
	{
		/// <summary>
		/// Define the OSVERSIONINFO structure for use by the GetVersionEx API
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class OSVERSIONINFO
		{
			/// <summary>
			/// GetVersionEx needs this field to hold the structure's size in bytes before the call,
			/// yet it starts at zero.
			/// </summary>
			public uint dwOSVersionInfoSize = 0;

			public uint dwMajorVersion = 0;
			public uint dwMinorVersion = 0;
			public uint dwBuildNumber = 0;
			public uint dwPlatformId = 0;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			public String szCSDVersion = null;
		}

		/// <summary>
		/// SetLastError lets callers read the Win32 error through Marshal.GetLastWin32Error after a
		/// false result.
		/// </summary>
		[DllImport("User32.DLL", SetLastError = true)]
		public static extern bool PostMessage(IntPtr hWnd, UInt32 Msg, Int32 wParam, Int32 lParam);

		[DllImport("user32.dll", SetLastError = true)]
		public static extern IntPtr FindWindow(String lpClassName, String lpWindowName);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool GetVersionEx([In, Out] OSVERSIONINFO osvi);
	}
}

/*
 * Exposes process-wide settings: the product name from resources, the startup folder taken from
 * PathProvider when the type initializes, and a cached check of the native processor architecture.
 */
using System;
using System.Runtime.InteropServices;

using GarriVel.CommandCenter.Tools;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public static class ApplicationSettings
	{
		[DllImport("kernel32.dll")]
		static extern void GetNativeSystemInfo(SYSTEM_INFO systemInfo);
		
		/// <summary>
		/// Passed as a class, so the marshaller hands GetNativeSystemInfo a pointer to fill; the
		/// field order must match the native layout.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
        class SYSTEM_INFO
        {
            public ushort ProcessorArchitecture;
            public ushort Reserved;
            public UInt32 PageSize;
            public IntPtr MinimumApplicationAddress;
            public IntPtr MaximumApplicationAddress;
            public UIntPtr ActiveProcessorMask;
            public UInt32 NumberOfProcessors;
            public UInt32 ProcessorType;
            public UInt32 AllocationGranularity;
            public ushort ProcessorLevel;
            public ushort ProcessorRevision;        
        }

		/// <summary>
		/// Captured once at type initialization, so later registry changes are not seen through
		/// StartupPath.
		/// </summary>
		static readonly string startupPath = Tools.PathProvider.CommandCenterPath;
		public static string ProductName
		{
            get { return Properties.Resources.ProductName; }
		}

		public static string StartupPath
		{
			get { return startupPath; }
		}

		static bool? is64BitsOS;
		public static bool Is64BitsOS
		{
			get
			{
				if (!is64BitsOS.HasValue)
				{
					var sysInfo = new SYSTEM_INFO();

					GetNativeSystemInfo(sysInfo);

					// GetNativeSystemInfo reports the machine's architecture even to a 32-bit
					// process; only code 9 yields true, and the answer is cached for later reads.
					is64BitsOS = (sysInfo.ProcessorArchitecture) == 9;
				}

				return is64BitsOS.Value;
			}
		}
	}
}

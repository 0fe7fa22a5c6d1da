using System;
using GarriVel.Tools.Classes;
using Microsoft.Win32;

namespace GarriVel.Tools
{
	public enum Platform
	{
		Unknown,
		Pro,
		ProMED,
		Pad,
		PadMED,
		Mobile,
		ORGM,
		Amigo,
		Diabolus
	}

	public enum OS
	{
		Win_None,
		Win_XP,
		Win_Vista,
		Win_7,
		Win_8,
		Win_10
	}

	/// <summary>
	/// What the suite knows of the machine: its platform (HKLM Software\Cyberel\System "Platform",
	/// the name of a Platform member, written at install time), its Windows version and its model.
	/// </summary>
	public static class SystemInfo
	{
		static Platform? platform;
		static string pcModel;

		public static Platform Platform
		{
			get { return (platform ?? (platform = ReadPlatform())).Value; }
		}

		static Platform ReadPlatform()
		{
			try
			{
				var value = ObjectFactory.NewRegistryService(false, Registry.LocalMachine, "Software", @"Cyberel\System").GetRegistryValue("Platform") as string;
				Platform result;

				if (!string.IsNullOrEmpty(value) && Enum.TryParse(value, true, out result))
				{
					return result;
				}
			}
			catch
			{
				// An unreadable key leaves the platform unknown.
			}

			return Platform.Unknown;
		}

		public static OS OS
		{
			get
			{
				OperatingSystem os = Environment.OSVersion;

				if (os.Platform != PlatformID.Win32NT || os.Version.Major < 5)
				{
					return OS.Win_None;
				}

				if (os.Version.Major == 5) return OS.Win_XP;
				if (os.Version.Major >= 10) return OS.Win_10;
				if (os.Version.Minor == 0) return OS.Win_Vista;
				if (os.Version.Minor == 1) return OS.Win_7;

				return OS.Win_8;
			}
		}

		/// <summary>
		/// The computer's model from WMI, else from the registry; empty when neither has it.
		/// </summary>
		public static string PCModel
		{
			get
			{
				if (string.IsNullOrEmpty(pcModel))
				{
					pcModel = ObjectFactory.NewWMIModelReader().Read();

					if (string.IsNullOrEmpty(pcModel))
					{
						pcModel = ObjectFactory.NewRegistryModelReader().Read() ?? string.Empty;
					}
				}

				return pcModel;
			}
		}
	}
}

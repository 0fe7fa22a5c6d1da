/*
 * Works out the application folder once: the S1_KEY value under the local-machine application key,
 * defaulting to the entry assembly's location, reduced to its directory.
 */
using System;
using System.IO;
using System.Reflection;

using GarriVel.Tools.Classes;
using Microsoft.Win32;

namespace GarriVel.CommandCenter.Tools
{
	public class PathProvider
	{
		static string commandCenterPath;
		public static string CommandCenterPath
		{
			// Any non-null result, including an empty string, is cached and never computed again.
			get { return commandCenterPath ?? (commandCenterPath = InitCommandCenterPath()); }
		}

		static string InitCommandCenterPath()
		{
			try
			{
				string defaultStartupUpPath = Assembly.GetEntryAssembly() == null
									  ? String.Empty
									  : Assembly.GetEntryAssembly().Location;

				object output = ReadPathFromRegistry(defaultStartupUpPath);

				// E.g. "C:\App\cc.exe" gives "C:\App"; a non-string registry value fails the cast
				// and yields an empty string.
				return Path.GetDirectoryName((string) output);
			}
			catch
			{
				// intentionally left empty;
			}

			return String.Empty;
		}

		static object ReadPathFromRegistry(object defaultValue)
		{
			try
			{
				var service =
					ObjectFactory.NewRegistryService(false, Registry.LocalMachine, "Software", @"Cyberel\Command Center");

				return service.GetRegistryValue("S1_KEY", defaultValue);
			}
			catch
			{
				// Intentionally left empty
			}

			return defaultValue;
		}
	}
}

/*
 * Returns the chassis color from a local-machine registry value, falling back to the board reader,
 * which here returns an empty string.
 */
using Microsoft.Win32;
using System;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class ChassisColorReaderClass : ChassisColorReader
	{
		public string ReadChassisColor()
		{
			string color = ReadChassisColorFromRegistry();

			if (String.IsNullOrEmpty(color))
			{
				return ReadChassisColorFromBoard();
			}

			return color;
		}

		public string ReadChassisColorFromBoard()
		{
			return String.Empty;
		}

		public virtual string ReadChassisColorFromRegistry()
		{
			try
			{
				RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\Cyberel\System", false);

				if (key == null)
				{
					return String.Empty;
				}

				// A missing value returns null, which ReadChassisColor treats like empty; a
				// non-string value throws on the cast and the catch turns it into empty.
				return (string)key.GetValue("ChassisColor");
			}
			catch
			{
				return String.Empty;
			}
		}
	}
}

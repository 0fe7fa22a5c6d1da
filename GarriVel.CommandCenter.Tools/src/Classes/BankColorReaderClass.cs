/*
 * Returns a bank's stored color; creates the bank-colors key if it is absent and seeds a missing
 * bank with the default, so later reads and the writer find it.
 */
using Microsoft.Win32;

using System;
using System.Linq;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class BankColorReaderClass : BankColorsRegistryLocationClass, BankColorReader
	{
		public string Read(string bank, string defaultColor)
		{
			string color = defaultColor;
			
			string location = string.Format(@"{0}\{1}", KeyName, SubkeyName);

			RegistryKey key = Root.CreateSubKey(location);

			if (key != null)
			{
				string[] names = key.GetValueNames();

				if (names.Contains(bank))
				{
					color = key.GetValue(bank) as string;
				}
				else
				{
					var dataWriter = new BankColorDataWriterClass();
					dataWriter.Write(bank, defaultColor);
				}
			}

			// A stored empty or non-string value also yields the default, e.g. "" gives
			// defaultColor.
			return string.IsNullOrEmpty(color) ? defaultColor : color;
		}
	}
}

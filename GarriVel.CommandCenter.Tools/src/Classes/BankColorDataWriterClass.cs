/*
 * Stores a bank's color string as a named value under the bank-colors key in the current user's
 * hive; if the key cannot be opened for writing, nothing is stored.
 */
using Microsoft.Win32;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class BankColorDataWriterClass : BankColorsRegistryLocationClass, BankColorDataWriter
	{
		public void Write(string bank, string color)
		{
			string location = string.Format(@"{0}\{1}", KeyName, SubkeyName);

			RegistryKey key = Root.OpenSubKey(location, true);

			if (key != null)
			{
				key.SetValue(bank, color);
			}
		}
	}
}

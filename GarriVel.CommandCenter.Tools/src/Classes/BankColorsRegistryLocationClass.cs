/*
 * Supplies the current-user root and key path; each BankColors instance appends "\BankColors" once
 * in its constructor, giving SOFTWARE\<keypad subkey>\BankColors.
 */
using Microsoft.Win32;


namespace GarriVel.CommandCenter.Tools.Classes
{
	public abstract class KeypadRegistryLocationClass
	{
		protected RegistryKey Root = Registry.CurrentUser;

		protected string KeyName = "SOFTWARE";
		protected string SubkeyName = @"Cyberel\Cyberel Keypad";
	}

	public abstract class BankColorsRegistryLocationClass : KeypadRegistryLocationClass
	{
		protected BankColorsRegistryLocationClass()
		{
			SubkeyName += @"\BankColors";
		}
	}
}

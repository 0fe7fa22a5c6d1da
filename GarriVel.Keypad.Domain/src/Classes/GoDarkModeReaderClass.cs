using Microsoft.Win32;
namespace GarriVel.Keypad.Domain.Classes
{
    public static class GoDarkModeReaderClass
    {
		public static bool IsGoDarkActive()
		{
			try
			{
				// Missing key or value falls back to 0, which reads as not active.
				object subkeyValue = readValueFromRegistry(Registry.CurrentUser, "SOFTWARE", "Cyberel\\Cyberel GalraLix", "GoDark", 0);
				// Only the low byte counts; 17 there means dark mode is on. Any failure, such as a
				// non-int value, reports false.
				return ((int)subkeyValue & 0xFF) == 17;
			}
			catch
			{
			}
			return false;
		}

		private static object readValueFromRegistry(RegistryKey root, string keyName, string subkeyName, string valueName, object defaultValue)
		{
			try
			{
				string rk = string.Format("{0}\\{1}", keyName, subkeyName);
				RegistryKey key = root.OpenSubKey(rk, false);
				if (key != null)
				{
					object valueObtained = key.GetValue(valueName);
					return 
					(
						valueObtained != null ? 
							valueObtained :
							defaultValue
					);
				}
			}
			catch
			{
			}
			return defaultValue;
		}
    }
}

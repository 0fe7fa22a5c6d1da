using Microsoft.Win32;

namespace GarriVel.Tools.Classes
{
	/// <summary>
	/// Works on the key root\rootPath\customPath, e.g. HKLM "Software" + @"Cyberel\Command Center".
	/// Reads open the key with write access only when the service is writable; writes create it.
	/// </summary>
	public class RegistryServiceClass : RegistryService
	{
		readonly bool writable;
		readonly RegistryKey root;

		public string Path { get; private set; }

		public RegistryServiceClass(bool writable, RegistryKey root, string rootPath, string customPath)
		{
			this.writable = writable;
			this.root = root;
			Path = string.IsNullOrEmpty(customPath) ? rootPath : rootPath + @"\" + customPath;
		}

		public object GetRegistryValue(string name)
		{
			return GetRegistryValue(name, null);
		}

		public object GetRegistryValue(string name, object defaultValue)
		{
			using (RegistryKey key = root.OpenSubKey(Path, writable))
			{
				return key == null ? defaultValue : key.GetValue(name, defaultValue);
			}
		}

		public void SetRegistryValue(string name, object value)
		{
			using (RegistryKey key = root.CreateSubKey(Path))
			{
				key.SetValue(name, value);
			}
		}

		public string[] GetSubKeyNames()
		{
			using (RegistryKey key = root.OpenSubKey(Path, writable))
			{
				return key == null ? null : key.GetSubKeyNames();
			}
		}

		public void CreateSubKey(string name)
		{
			root.CreateSubKey(Path + @"\" + name).Close();
		}
	}
}

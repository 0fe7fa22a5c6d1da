namespace GarriVel.Tools
{
	/// <summary>
	/// Values and subkeys of one registry key, given by a root hive and a path.
	/// </summary>
	public interface RegistryService
	{
		/// <summary>Null when the key or the value is missing.</summary>
		object GetRegistryValue(string name);

		/// <summary>The default when the key or the value is missing.</summary>
		object GetRegistryValue(string name, object defaultValue);

		/// <summary>Creates the key when it is missing.</summary>
		void SetRegistryValue(string name, object value);

		/// <summary>Null when the key is missing.</summary>
		string[] GetSubKeyNames();

		void CreateSubKey(string name);
	}
}

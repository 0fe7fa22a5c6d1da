using System.Management;

namespace GarriVel.Tools
{
	public interface WmiAPI
	{
		ManagementObjectCollection GetInstances(string query, string root);
	}

	public interface ModelReader
	{
		string Read();
	}

	public interface ManufacturerReader
	{
		string Read();
	}

	public interface PCSystemTypeReader
	{
		/// <summary>Win32_ComputerSystem.PCSystemType: 1 desktop, 2 mobile, 0 unknown.</summary>
		ushort PCSystemType { get; }
	}
}

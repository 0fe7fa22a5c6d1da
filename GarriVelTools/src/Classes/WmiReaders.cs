using System;
using System.Management;
using Microsoft.Win32;

namespace GarriVel.Tools.Classes
{
	public class WmiAPIClass : WmiAPI
	{
		public ManagementObjectCollection GetInstances(string query, string root)
		{
			using (var searcher = new ManagementObjectSearcher(new ManagementScope(root), new ObjectQuery(query)))
			{
				return searcher.Get();
			}
		}
	}

	/// <summary>
	/// Reads one property of the first Win32_ComputerSystem instance; null when WMI fails.
	/// </summary>
	public class ComputerSystemReaderClass
	{
		public WmiAPI WmiAPI { get; set; }

		public object ReadProperty(string property)
		{
			try
			{
				foreach (ManagementBaseObject system in WmiAPI.GetInstances("SELECT " + property + " FROM Win32_ComputerSystem", @"root\cimv2"))
				{
					return system[property];
				}
			}
			catch
			{
				// intentionally left empty: no WMI, no value
			}

			return null;
		}
	}

	public class WMIModelReaderClass : ComputerSystemReaderClass, ModelReader
	{
		public string Read()
		{
			var model = ReadProperty("Model") as string;
			return model == null ? null : model.Trim();
		}
	}

	public class ManufacturerReaderClass : ComputerSystemReaderClass, ManufacturerReader
	{
		public string Read()
		{
			var manufacturer = ReadProperty("Manufacturer") as string;
			return manufacturer == null ? null : manufacturer.Trim();
		}
	}

	public class PCSystemTypeReaderClass : ComputerSystemReaderClass, PCSystemTypeReader
	{
		public ushort PCSystemType
		{
			get
			{
				object type = ReadProperty("PCSystemType");
				return type == null ? (ushort) 0 : Convert.ToUInt16(type);
			}
		}
	}

	/// <summary>
	/// The model the installer keeps in HKLM Software\Cyberel\System "Model"; null when absent.
	/// </summary>
	public class RegistryModelReaderClass : ModelReader
	{
		public RegistryService RegistryService { get; set; }

		public string Read()
		{
			try
			{
				var model = RegistryService.GetRegistryValue("Model") as string;
				return model == null ? null : model.Trim();
			}
			catch
			{
				return null;
			}
		}
	}
}

using Microsoft.Win32;

namespace GarriVel.Tools.Classes
{
	public static class ObjectFactory
	{
		public static RegistryService NewRegistryService(bool writable, RegistryKey root, string rootPath, string customPath)
		{
			return new RegistryServiceClass(writable, root, rootPath, customPath);
		}

		public static WmiAPI NewWmiAPI()
		{
			return new WmiAPIClass();
		}

		public static ModelReader NewWMIModelReader()
		{
			return new WMIModelReaderClass { WmiAPI = NewWmiAPI() };
		}

		public static ModelReader NewRegistryModelReader()
		{
			return new RegistryModelReaderClass
			       {
				       RegistryService = NewRegistryService(false, Registry.LocalMachine, "Software", @"Cyberel\System")
			       };
		}

		public static ManufacturerReader NewManufacturerReader()
		{
			return new ManufacturerReaderClass { WmiAPI = NewWmiAPI() };
		}

		public static PCSystemTypeReader NewPCSystemTypeReader()
		{
			return new PCSystemTypeReaderClass { WmiAPI = NewWmiAPI() };
		}

		public static AppResources NewAppResources()
		{
			return new AppResourcesClass();
		}
	}
}

/*
 * Reads and writes the DefaultModule value under the application's key in the current user's hive.
 * Reading turns a missing value or any exception into an empty string; writing uses a service
 * opened with true and lets exceptions reach the caller.
 */
using Microsoft.Win32;

namespace GarriVel.CommandCenter.Tools
{
	public class CommandCenterDefaultModuleHelper : ICommandCenterDefaultModuleReader, ICommandCenterDefaultModuleWriter
	{
		const string RootPath = "Software";
		const string CustomPath = @"Cyberel\Command Center";
		private readonly RegistryKey _currentUser = Registry.CurrentUser;

		const string DefaultModule = "DefaultModule";

		public string GetDefaultModule()
		{
			try
			{
				var service = GarriVel.Tools.Classes.ObjectFactory.NewRegistryService(false, Registry.CurrentUser, RootPath, CustomPath);
				var value = service.GetRegistryValue(DefaultModule);
				return value != null ? value.ToString() : string.Empty;
			}
			catch
			{
			}
			return string.Empty;
		}

		public void SetDefaultModule(string module)
		{
			var service = new GarriVel.Tools.Classes.RegistryServiceClass(true, _currentUser, RootPath, CustomPath);
			service.SetRegistryValue(DefaultModule, module);
		}
	}
}

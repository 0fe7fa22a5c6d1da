/*
 * Reads the Help_Page value from a local-machine key and returns its string form, or an empty
 * string when the value is missing or reading throws.
 */
using Microsoft.Win32;

namespace GarriVel.CommandCenter.Tools
{
	public class CommandCenterSupportPageHelper : ICommandCenterSupportPageReader
	{
		const string RootPath = "Software";
		const string CustomPath = @"Microsoft\Internet Explorer\UnattendBackup\ActiveSetup\Help_Page";

		const string DefaultModule = "Help_Page";

        public string GetSupportPage()
        {
	        try
	        {
		        var service = GarriVel.Tools.Classes.ObjectFactory.NewRegistryService(false, Registry.LocalMachine, RootPath, CustomPath);		        
		        var value = service.GetRegistryValue(DefaultModule);

		        // ToString means a non-string value comes back in its text form.
		        return value != null ? value.ToString() : string.Empty;
	        }
	        catch
	        {
	        }

	        return string.Empty;
		}
    }
}

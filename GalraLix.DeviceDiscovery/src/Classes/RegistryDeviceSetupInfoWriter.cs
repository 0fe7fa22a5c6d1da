/*
 * Records a product ID as a registry subkey, which the registry reader later lists as installed;
 * any exception from the write is swallowed.
 */
using GarriVel.Tools;

namespace GarriVel.GalraLix.DeviceDiscovery.Classes
{
    public class RegistryDeviceSetupInfoWriter : DeviceSetupInfoWriter
    {
        public RegistryService RegistryAPI { get; set; }

        public void Write(string productId)
        {
			try
			{
				RegistryAPI.CreateSubKey(productId);
			}
			catch { }
        }
    }
}

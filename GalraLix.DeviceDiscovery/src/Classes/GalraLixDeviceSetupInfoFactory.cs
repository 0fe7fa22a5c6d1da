/*
 * Creates a setup info that carries only a product ID; both flags stay false until the caller sets
 * them.
 */
namespace GarriVel.GalraLix.DeviceDiscovery.Classes
{
    public class GalraLixDeviceSetupInfoFactory
    {
        public static GalraLixDeviceSetupInfo NewGalraLixDeviceSetupInfo(string pID)
        {
            return new GalraLixDeviceSetupInfoClass {ProductId = pID};
        }
    }
}

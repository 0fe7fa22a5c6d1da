/*
 * Holds two named vendor ID strings as constants.
 */
namespace GarriVel.GalraLix.DeviceDiscovery.Classes
{
    public class VendorId
    {
        public const string Cyberel = "187C";
        public const string Torritix = "0955";
    }
}

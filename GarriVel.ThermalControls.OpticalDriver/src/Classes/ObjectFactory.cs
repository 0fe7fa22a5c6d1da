/*
 * Supplies new FilterDriveService instances, each starting with no driver and no communication
 * service.
 */
namespace GarriVel.ThermalControls.OpticalDriver.Classes
{
    public class ObjectFactory
    {
        public static FilterDriveService NewFilterDriverService() => new();
    }
}

using System.Threading;
using GarriVel.ThermalControls.OpticalDriver.Classes;

namespace DoorController
{
    /// <summary>
    /// DoorController.exe, started by the required-applications launcher and the Thermal Controls
    /// plug-in: runs the filter-drive service, which opens the chassis door when the optical
    /// drive asks to eject, for as long as the chassis has an automatic door.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            FilterDriveService service = ObjectFactory.NewFilterDriverService();
            if (!service.CanBeLaunched()) return;

            service.Start();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}

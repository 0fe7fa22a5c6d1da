using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.PID0x522.Classes
{
    /// <summary>
    /// The 0x522 lighting device: GalraLix.Communication.PID0x518's controllers over the board's API, with this assembly's
    /// firmware upgrader.
    /// </summary>
    public class GalraLixCapableDeviceRepository
    {
        private static GalraLixCapableDevice instance;

        public static GalraLixCapableDevice Instance
        {
            get
            {
                if (instance == null)
                {
                    LightsAPI api = PID0x518.Classes.ObjectFactory.NewBoardAPI(DeviceSettings.ProductId);
                    var device = PID0x518.Classes.ObjectFactory.NewBoardDevice(api, DeviceSettings.ProductId, DeviceType.Mainboard);
                    device.FirmwareUpgrader = new FirmwareUpgraderClass { API = api };
                    instance = device;
                }
                return instance;
            }
        }
    }
}

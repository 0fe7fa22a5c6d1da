using GarriVel.GalraLix.Communication.PID0x518.Classes;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.PID0x514.Classes
{
    public class GalraLixCapableDeviceRepository
    {
        private static GalraLixCapableDevice instance;

        public static GalraLixCapableDevice Instance
        {
            get
            {
                return instance ?? (instance = ObjectFactory.NewBoardDevice(ObjectFactory.NewBoardAPI(0x514), 0x514, DeviceType.Mainboard));
            }
        }
    }
}

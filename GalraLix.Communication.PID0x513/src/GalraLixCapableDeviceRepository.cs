using GarriVel.GalraLix.Communication.PID0x518.Classes;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.PID0x513.Classes
{
    public class GalraLixCapableDeviceRepository
    {
        private static GalraLixCapableDevice instance;

        public static GalraLixCapableDevice Instance
        {
            get
            {
                return instance ?? (instance = ObjectFactory.NewBoardDevice(ObjectFactory.NewBoardAPI(0x513), 0x513, DeviceType.Mainboard));
            }
        }
    }
}

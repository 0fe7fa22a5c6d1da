/*
 * Holds one device for product 0518, built by ObjectFactory on first access and returned unchanged
 * on every later access.
 */
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.PID0x518.Classes
{
    public class GalraLixCapableDeviceRepository
    {
        private static GalraLixCapableDevice instance;

        public static GalraLixCapableDevice Instance
        {
            get
            {
                return instance ?? (instance = new ObjectFactory().NewGalraLixCapableDevice());
            }
        }
    }
}

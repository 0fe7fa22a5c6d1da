/*
 * Maps a device's setup info to the repository object for its product family, choosing it only by
 * the setup info's ProductId string and returning that family class's Instance property.
 * GalraLixDeviceDiscoveryService calls GetDeviceFor once for each merged setup info. It then
 * copies the presence and install flags onto whatever comes back, and it drops a null result.
 */
using GarriVel.GalraLix.Communication;

namespace GarriVel.GalraLix.DeviceDiscovery.Classes
{
    public class DeviceRepositoryClass : DeviceRepository
    {
        public GalraLixCapableDevice GetDeviceFor(GalraLixDeviceSetupInfo deviceSetupInfo)
        {
            // Paired IDs fall through to one family, e.g. a ProductId of "8513" reaches the same
            // PID0x513 repository Instance as "0513".
            switch (deviceSetupInfo.ProductId)
            {
                case DeviceId.ID_0511:
                    return GarriVel.GalraLix.Communication.PID0x511.Classes.GalraLixCapableDeviceRepository.Instance;
                case DeviceId.ID_0512:
                case DeviceId.ID_8512:
                    return GarriVel.GalraLix.Communication.PID0x512.Classes.GalraLixCapableDeviceRepository.Instance;
                case DeviceId.ID_0513:
                case DeviceId.ID_8513:
                    return GarriVel.GalraLix.Communication.PID0x513.Classes.GalraLixCapableDeviceRepository.Instance;
                case DeviceId.ID_0514:
                case DeviceId.ID_8514:
					return GarriVel.GalraLix.Communication.PID0x514.Classes.GalraLixCapableDeviceRepository.Instance;
                case DeviceId.ID_0515:
					return GarriVel.GalraLix.Communication.PID0x515.Classes.GalraLixCapableDeviceRepository.Instance;
                case DeviceId.ID_0516:
                    return GarriVel.GalraLix.Communication.PID0x516.Classes.GalraLixCapableDeviceRepository.Instance;
                case DeviceId.ID_0518:
                case DeviceId.ID_8518:
                    return GarriVel.GalraLix.Communication.PID0x518.Classes.GalraLixCapableDeviceRepository.Instance;
                case DeviceId.ID_0520:
                case DeviceId.ID_8520:
                    return GarriVel.GalraLix.Communication.PID0x520.Classes.GalraLixCapableDeviceRepository.Instance;
                case DeviceId.ID_0521:
                case DeviceId.ID_8521:
                    return GarriVel.GalraLix.Communication.PID0x521.Classes.GalraLixCapableDeviceRepository.Instance;
                case DeviceId.ID_0522:
                case DeviceId.ID_8522:
                    return GarriVel.GalraLix.Communication.PID0x522.Classes.GalraLixCapableDeviceRepository.Instance;
				case DeviceId.XPS:
                    return GarriVel.GalraLix.Communication.XPS.Classes.GalraLixCapableDeviceRepository.Instance;
                // Any unmatched ID returns null, and so does a null ProductId, because a C# string
                // switch sends null to default; DiscoverDeviceFor passes null on and
                // DiscoverDevicesFor skips it.
                default:
                    return null;
            }
        }
    }
}

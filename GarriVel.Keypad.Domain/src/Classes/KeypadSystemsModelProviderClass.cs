using GarriVel.GalraLix.Communication;
using GarriVel.GalraLix.Communication.PID0x518.Classes;
namespace GarriVel.Keypad.Domain.Classes
{
    public static class KeypadSystemsModelProviderClass
    {
        /// <summary>
        /// Reads the model from the shared device instance on every access.
        /// </summary>
        public static string Model
        {
			get
			{
				GalraLixCapableDevice keypad = GalraLixCapableDeviceRepository.Instance;
				string model = keypad.Model;
				return model;
			}
        }
    }
}

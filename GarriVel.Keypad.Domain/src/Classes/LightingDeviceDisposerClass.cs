using System;
using GarriVel.GalraLix.Communication;
using GarriVel.GalraLix.Communication.PID0x518.Classes;
namespace GarriVel.Keypad.Domain.Classes
{
    public static class LightingDeviceDisposerClass
    {
        /// <summary>
        /// Disposes the shared device instance, so later users of the repository get a disposed
        /// object.
        /// </summary>
        public static void Dispose()
        {
			GalraLixCapableDevice keypad = GalraLixCapableDeviceRepository.Instance;
			((IDisposable)keypad).Dispose();
        }
    }
}

/*
 * Holds one process-wide device. A new ObjectFactory builds it on the first read of Instance, and
 * later reads return that same object.
 */
using GarriVel.ThermalControls.Communication.PID0x519.Classes;

namespace GarriVel.ThermalControls.Communication.PID0x519.Classes
{
    public class ThermalControlsCapableDeviceRepository
    {
        /// <summary>
        /// Static, so every caller shares the same device and, through it, the same API object.
        /// </summary>
        private static ThermalControlsCapableDevice instance;

        public static ThermalControlsCapableDevice Instance
        {
            get
            {
                if (instance == null)
                {
                    ObjectFactory objectFactory = new ObjectFactory();
                    instance = objectFactory.NewThermalControlsCapableDevice();
                }

                return instance;
            }
            
        }
    }
}

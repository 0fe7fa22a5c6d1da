using System;

namespace GarriVel.GalraLix.Communication.PID0x522.Classes
{
    /// <summary>
    /// Class to contain the Product and Bootloader ID on this device.
    /// </summary>
    public class DeviceSettings
    {
        /// <summary>
        /// The product ID
        /// </summary>
        public const UInt16 ProductId = 0x522;

        /// <summary>
        /// The bootloader product ID
        /// </summary>
        public const UInt16 BootLoaderId = 34082;
    }
}

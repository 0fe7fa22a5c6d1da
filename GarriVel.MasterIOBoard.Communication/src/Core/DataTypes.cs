namespace GarriVel.MasterIOBoard.Communication.Core
{
    /// <summary>
    /// The protocol's command bytes (byte 1 of an output report) and their sub-commands. Get
    /// Status is 0x06 and USB reboot 0x0C (written as numbers in GarriVel.MasterIOBoard.Communication.PID0x513).
    /// </summary>
    public static class DataTypes
    {
        public enum Action : byte
        {
            OSStart = 0x01,
            OSBootTime = 0x02,
            OSReset = 0x03,
            WriteStart = 0x04,
            WriteEnd = 0x05,
            DataGetInfo = 0x0A,
            CaptainAction = 0x0B,
            DoorAction = 0x0D,
            DataSensorValueRequested = 0x10,
            DataRPMSValueRequested = 0x11,
            FanModeCommande = 0x12,
            FanFixedSpeedCommande = 0x13,
            DataConfigHandling = 0x14,
        }

        public enum ModifierCaptain : byte
        {
            VentsMove = 1,
            VentsProgrammedPosition = 2,
        }

        /// <summary>
        /// Fan zones of a fan-mode command.
        /// </summary>
        public enum FanID : byte
        {
            BothZones = 0x7F,
        }
    }
}

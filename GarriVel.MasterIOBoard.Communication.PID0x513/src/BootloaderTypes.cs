namespace GarriVel.MasterIOBoard.Communication.PID0x513
{
    /// <summary>
    /// Commands (byte 1 of output report 2) that send the board from its application into the
    /// bootloader.
    /// </summary>
    public enum OutputCommand : byte
    {
        BootMode = 0x08,
        ForceBootMode = 0x09,
    }

    /// <summary>
    /// Results of the bootloader's final check: the CRC passed, or it failed.
    /// </summary>
    public enum BootloaderError : byte
    {
        GeneralError = 0x01,
        NoError = 0xC0,
    }
}

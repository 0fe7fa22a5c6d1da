/*
 * Names the three kinds of device change: none, connected and disconnected.
 */
namespace GarriVel.MasterIOBoard.Communication.PID0x513
{
    public enum DeviceAction
    {
        None,
        Connected,
        Disconnected
    }
}

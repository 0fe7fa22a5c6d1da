using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication
{
    /// <summary>A lighting device on one of the boards, as its driver (per PID) presents it.</summary>
    public interface GalraLixCapableDevice
    {
        string ProductId { get; }
        string Model { get; }
        string Description { get; }
        DeviceType DeviceType { get; }
        bool IsPresent { get; set; }
        bool IsInstalled { get; set; }
    }
}

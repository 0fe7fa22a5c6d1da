/*
 * Enumerates the kinds of thermal settings. Each value is pinned explicitly, so reordering the
 * members keeps their numbers unchanged.
 */
namespace GarriVel.ThermalControls.Domain.Classes
{
    public enum SettingType
    {
        VentingFixedPosition = 0,
        PowerOnBehavior = 1,
        UseFanSpeed = 2,
        ThermalControlFanSetting = 3,
        FanControlMode = 4,
        FlareOnEvents = 5,
        PollingIntervalSetting = 6
    }
}

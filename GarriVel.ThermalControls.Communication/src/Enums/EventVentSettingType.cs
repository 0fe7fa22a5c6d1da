/*
 * Event kinds with fixed values, so default(EventVentSettingType) is NewEmail, value 0.
 */
namespace GarriVel.ThermalControls.Communication.Enums
{
    public enum EventVentSettingType
    {
        NewEmail = 0,
        AppLaunch = 1,
    }
}

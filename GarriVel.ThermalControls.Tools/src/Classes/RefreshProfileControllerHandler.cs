/*
 * Declares a parameterless delegate for profile refresh notifications.
 */
namespace GarriVel.ThermalControls.Tools.Classes
{
    public delegate void RefreshProfileControllerHandler();
}

namespace GarriVel.ThermalControls.Communication.Enums
{
    /// <summary>
    /// Kind of a stored venting setting; the profile file keeps it as a number.
    /// </summary>
    public enum VentSettingType
    {
        FIXEDPOSITION = 0,
        USEFANSPEED = 1,
        POWERONBEHAVIOR = 2,
        EVENTS = 3,
    }
}

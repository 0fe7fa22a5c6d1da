namespace GarriVel.ThermalControls
{
    /// <summary>
    /// Whether a monitored element is a temperature sensor or a fan.
    /// </summary>
    public enum ThermalType
    {
        Sensor,
        Fan,
    }
}

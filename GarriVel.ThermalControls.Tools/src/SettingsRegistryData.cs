/*
 * Plain settings holder; the gadget layout is kept as text, not as the GadgetsLayout enum.
 */
namespace GarriVel.ThermalControls.Tools
{
    public class SettingsRegistryData
    {
        public int PollingInterval { get; set; }
        public bool TemperatureInCelsius { get; set; }
        public bool ManualStartup { get; set; }
        public string GadgetsLayout { get; set; }
    }
}

/*
 * Holds one event that can flare the vents: its kind, display name, application name and a
 * selection flag.
 */
using GarriVel.ThermalControls.Communication.Enums;

namespace GarriVel.ThermalControls.Communication.Classes
{
    public class EventDataClass
    {
        public EventVentSettingType EventType { get; set; }
        public string DisplayName { get; set; }
        public string AppName { get; set; }
        public bool Selected { get; set; }
    }
}

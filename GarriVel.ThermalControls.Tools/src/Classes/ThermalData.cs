using System.Windows;

namespace GarriVel.ThermalControls.Tools.Classes
{
    /// <summary>
    /// A sensor or fan, by its SensorID or FanID name.
    /// </summary>
    public class ThermalData
    {
        public ThermalData(string id, ThermalType type)
        {
            Id = id;
            ThermalType = type;
        }

        public string Id { get; private set; }
        public ThermalType ThermalType { get; private set; }
    }

    /// <summary>
    /// A desktop gadget of a sensor or fan: where it stands and whether it shows a pump.
    /// </summary>
    public class GadgetData : ThermalData
    {
        public GadgetData(string id, ThermalType type) : base(id, type) { }

        public Point Location { get; set; }
        public bool IsPump { get; set; }
    }
}

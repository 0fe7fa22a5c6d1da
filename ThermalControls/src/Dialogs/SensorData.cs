/*
 * Holds a display name together with a sensor identifier as a plain pair of settable properties.
 */
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.App.Dialogs
{
    public class SensorData
    {
        public string Name { get; set; }

        public SensorID SensorID { get; set; }
    }
}

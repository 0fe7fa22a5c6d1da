/*
 * Holds the latest ThermalElement reading for one monitored fan or sensor; ThermalMonitorClass
 * replaces it in place on each valid poll.
 */
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class ThermalMonitoringData
    {
        public ThermalElement ThermalElement { get; set; }
        public int ReferenceCounter;
        public ThermalMonitoringData(ThermalElement value)
        {
            ThermalElement = value;
        }

    }
}

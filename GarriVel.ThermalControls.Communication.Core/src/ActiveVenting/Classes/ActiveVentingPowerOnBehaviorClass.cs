/*
 * Concrete power-on venting setting holding a single flag for whether vents and fans flare up at
 * power-on.
 */
using GarriVel.ThermalControls.Communication.ActiveVenting;
using GarriVel.ThermalControls.Communication.Classes;

namespace GarriVel.ThermalControls.Communication.Core.ActiveVenting.Classes
{
    public class ActiveVentingPowerOnBehaviorClass : ActiveVentingPowerOnBehavior
    {
        public bool ShouldFlareUpVentsAndFans { get; set; }
    }
}

/*
 * Concrete fixed-position venting setting; a new instance starts with fixing turned on and the
 * position set to 2.
 */
using GarriVel.ThermalControls.Communication.ActiveVenting;

namespace GarriVel.ThermalControls.Communication.Core.ActiveVenting.Classes
{
    public class ActiveVentingFixedPositionClass : ActiveVentingFixedPosition
    {
        public ActiveVentingFixedPositionClass()
        {
            ShouldBeFixed = true;
            Position = 2;
        }

        public bool ShouldBeFixed { get; set; }

        public int Position { get; set; }
    }
}

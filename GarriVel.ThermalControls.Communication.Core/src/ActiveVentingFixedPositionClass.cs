/*
 * Holds a fixed-position venting setting that starts enabled at position 2 until a caller assigns
 * other values.
 */
using GarriVel.ThermalControls.Communication.ActiveVenting;

namespace GarriVel.ThermalControls.Communication.Core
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

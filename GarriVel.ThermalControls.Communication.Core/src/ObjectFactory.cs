/*
 * Creates active-venting setting objects. Callers receive only the interface types, and each call
 * builds a fresh instance.
 */
using GarriVel.ThermalControls.Communication.Core.ActiveVenting.Classes;
using GarriVel.ThermalControls.Communication.ActiveVenting;

namespace GarriVel.ThermalControls.Communication.Core
{
    public class ObjectFactory
    {
        /// <summary>
        /// The result comes preset as fixed at position 2.
        /// </summary>
        public static ActiveVentingFixedPosition NewActiveVentingFixedPosition()
        {
            return new ActiveVentingFixedPositionClass();
        }

        public static ActiveVentingPowerOnBehavior NewActiveVentingPowerOnBehavior()
        {
            return new ActiveVentingPowerOnBehaviorClass();
        }

        public static ActiveVentingUseFanSpeed NewActiveVentingUseFanSpeed()
        {
            return new ActiveVentingUseFanSpeedClass();
        }

        public static ActiveVentingFlareOnEvents NewActiveVentingFlareOnEvents()
        {
            return new ActiveVentingFlareOnEventsClass();
        }
    }
}

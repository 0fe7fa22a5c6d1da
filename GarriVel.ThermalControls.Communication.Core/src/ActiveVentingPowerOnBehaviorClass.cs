/*
 * Carries a single power-on flag that starts false, because the empty constructor assigns nothing.
 */
using GarriVel.ThermalControls.Communication.ActiveVenting;

namespace GarriVel.ThermalControls.Communication.Core
{
	public class ActiveVentingPowerOnBehaviorClass : ActiveVentingPowerOnBehavior
	{
        public bool ShouldFlareUpVentsAndFans{get;set;}
		public ActiveVentingPowerOnBehaviorClass()
		{
		}
	}
}

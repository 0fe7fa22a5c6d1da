/*
 * Holds fan-speed monitoring settings where the trigger point can be set as a percentage or
 * directly as an RPM value.
 */
using GarriVel.ThermalControls.Communication.ActiveVenting;
using GarriVel.ThermalControls.Tools;

namespace GarriVel.ThermalControls.Communication.Core
{
	public class ActiveVentingUseFanSpeedClass : ActiveVentingUseFanSpeed
	{
		#region Private Properties
		private int percentageTriggerPoint;
		private ushort rpmTriggerPoint;
		#endregion

		#region Public Properties
		public bool ShouldMonitorFanSpeed { get; set; }
		public string Fan { get; set; }
		public ushort MinimumRPM { get; set; }
		public ushort MaximumRPM { get; set; }

		public int PercentageTriggerPoint
		{
			get
			{
				return percentageTriggerPoint;
			}
			set
			{
				percentageTriggerPoint = value;
				// This recomputes the RPM trigger from the current MinimumRPM and MaximumRPM, so
				// set those bounds first; changing them later does not update it.
				rpmTriggerPoint = FanSpeedConvert.PercentageToRPM(MinimumRPM, MaximumRPM, value);
			}
		}

		public ushort RPMTriggerPoint
		{
			get
			{
				return rpmTriggerPoint;
			}
			set
			{
				// Setting the RPM directly leaves the stored percentage unchanged, so the two
				// values can disagree.
				rpmTriggerPoint = value;
			}
		}
		#endregion
	}
}

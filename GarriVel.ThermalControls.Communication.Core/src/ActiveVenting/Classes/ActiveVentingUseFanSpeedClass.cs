using GarriVel.ThermalControls.Communication.ActiveVenting;
using GarriVel.ThermalControls.Communication.Core.Classes;
using GarriVel.ThermalControls.Communication.Enums;

namespace GarriVel.ThermalControls.Communication.Core.ActiveVenting.Classes
{
    /// <summary>
    /// Vent setting that triggers on fan speed. It keeps the percentage trigger and the RPM trigger
    /// in step with each other.
    /// </summary>
    public class ActiveVentingUseFanSpeedClass : ActiveVentingUseFanSpeed
    {
        private int percentageTriggerPoint = 0;
        private ushort rpmTriggerPoint = 0;

        /// <summary>
        /// Should active venting monitor fan speeds?
        /// </summary>
        public bool ShouldMonitorFanSpeed { get; set; }

        /// <summary>
        /// Which fan will be monitored?
        /// </summary>
        public string Fan { get; set; }

        /// <summary>
        /// Maps to Idle fan speed.
        /// </summary>
        public ushort MinimumRPM { get; set; }
        /// <summary>
        /// Maps to Max Load fan speed.
        /// </summary>
        public ushort MaximumRPM { get; set; }

        /// <summary>
        /// Setting this also recomputes the RPM trigger from the current MinimumRPM and MaximumRPM.
        /// Set those first: changing them later does not update either trigger.
        /// </summary>
        public int PercentageTriggerPoint
        {
            get
            {
                return percentageTriggerPoint;
            }
            set
            {
                percentageTriggerPoint = value;
                this.rpmTriggerPoint = FanSpeedConvert.PercentageToRPM(MinimumRPM, MaximumRPM, value);
            }
        }
        /// <summary>
        /// Setting this also recomputes the percentage trigger. The result is an integer from 0 to
        /// 100.
        /// </summary>
        public ushort RPMTriggerPoint
        {
            get
            {
                return rpmTriggerPoint;
            }
            set
            {
                this.rpmTriggerPoint = value;
                this.percentageTriggerPoint = FanSpeedConvert.RPMToPercentage(MinimumRPM, MaximumRPM, value);
            }
        }

    }
}

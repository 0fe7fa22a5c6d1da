/*
 * A pending change to fan-speed monitoring: Execute writes the flag, fan and trigger percentage to
 * ProfileService, and IsRedundant is true only when all three already match.
 */
using GarriVel.ThermalControls.Domain.Profiles;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class ActiveVentingUseFanSpeedCommand : EquatableCommand, Command
    {
        #region Command

        public SettingType CommandName { get { return SettingType.UseFanSpeed; } }

        public bool ShouldMonitorFanSpeed { get; set; }

        public string Fan { get; set; }

        public int PercentageTriggerPoint { get; set; }

        public ProfileService ProfileService { get; set; }

        public void Execute()
        {
            ProfileService.SetActiveVentingUseFanSpeed(ShouldMonitorFanSpeed, Fan, PercentageTriggerPoint);
        }

        public bool IsRedundant
        {
            get
            {
                // Fan uses string ==, an ordinal case-sensitive comparison, so "Fan1" and "fan1"
                // count as different and the command is not redundant.
                return ShouldMonitorFanSpeed == ProfileService.ActiveVentingUseFanSpeed.ShouldMonitorFanSpeed &&
                    Fan == ProfileService.ActiveVentingUseFanSpeed.Fan &&
                    PercentageTriggerPoint == ProfileService.ActiveVentingUseFanSpeed.PercentageTriggerPoint;
            }
        }

        public virtual bool Equals(EquatableCommand other)
        {
            if (other == null || GetType() != other.GetType()) { return false; }

            if (ReferenceEquals(this, other)) return true;

            // Compares only the constant CommandName, so all instances of this type are equal.
            return CommandName == (other as ActiveVentingUseFanSpeedCommand).CommandName;
        }
        #endregion
    }
}

/*
 * A pending change to one fan's settings: Execute hands the FanData to ProfileService, and
 * IsRedundant asks that FanData whether it equals the profile's stored entry for the same fan ID.
 */
using GarriVel.ThermalControls.ModelResources;
using GarriVel.ThermalControls.Domain.Profiles;

namespace GarriVel.ThermalControls.Domain.Classes
{
    internal class ThermalControlFanSettingCommand : EquatableCommand, Command
    {
        #region Command

        public SettingType CommandName { get { return SettingType.ThermalControlFanSetting; } }

        public FanData Fan { get; set; }
        public ProfileService ProfileService { get; set; }
        public void Execute()
        {
            ProfileService.SetThermalControlFanSetting(Fan);
        }

        public bool IsRedundant
        {
            get { return Fan.EqualFanSetting(ProfileService.GetFan(Fan.FanID.ToString())); }
        }

        public bool Equals(EquatableCommand other)
        {
            if (other == null || GetType() != other.GetType()) { return false; }

            if (ReferenceEquals(this, other)) return true;

            // Equality is per fan ID rather than per type, so commands for different fans coexist
            // while a second one for the same fan matches the first.
            return Fan.FanID == (other as ThermalControlFanSettingCommand).Fan.FanID;
        }
        #endregion
    }
}

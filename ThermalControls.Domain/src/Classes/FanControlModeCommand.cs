/*
 * A pending change of fan control mode: Execute passes FanControlMode to ProfileService, and
 * IsRedundant is true when the profile already uses that mode.
 */
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Domain.Profiles;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class FanControlModeCommand : EquatableCommand, Command
    {
        #region Command

        public SettingType CommandName { get { return SettingType.FanControlMode; } }

        public FanMode FanControlMode { get; set; }

        public ProfileService ProfileService { get; set; }

        public void Execute()
        {
            ProfileService.SetFanControlMode(FanControlMode);
        }

        public bool IsRedundant
        {
            get { return FanControlMode == ProfileService.FanControlMode; }
        }

        public virtual bool Equals(EquatableCommand other)
        {
            if (other == null || GetType() != other.GetType()) { return false; }
            if (ReferenceEquals(this, other)) return true;
            // Equality ignores the mode and rests on the constant CommandName, so any two
            // instances of this type compare equal.
            return CommandName == (other as FanControlModeCommand).CommandName;
        }
        #endregion
    }
}

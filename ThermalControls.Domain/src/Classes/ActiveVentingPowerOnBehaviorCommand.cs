/*
 * A pending change to the power-on behavior: Execute passes ShouldFlareUpVentsAndFans to
 * ProfileService, and IsRedundant is true when the profile already has the same flag.
 */
using GarriVel.ThermalControls.Domain.Profiles;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class ActiveVentingPowerOnBehaviorCommand : EquatableCommand, Command
    {
        #region Command

        public SettingType CommandName { get { return SettingType.PowerOnBehavior; } }

        public bool ShouldFlareUpVentsAndFans { get; set; }

        public ProfileService ProfileService { get; set; }

        public void Execute()
        {
            ProfileService.SetActiveVentingPowerOnBehavior(ShouldFlareUpVentsAndFans);
        }

        public bool IsRedundant
        {
            get
            {
                return ShouldFlareUpVentsAndFans == ProfileService.ActiveVentingPowerOnBehavior.ShouldFlareUpVentsAndFans;
            }
        }

        public virtual bool Equals(EquatableCommand other)
        {
            if (other == null || GetType() != other.GetType()) { return false; }

            if (ReferenceEquals(this, other)) return true;

            // Equality rests on the constant CommandName, so all instances of this type compare
            // equal regardless of the flag they carry.
            return CommandName == (other as ActiveVentingPowerOnBehaviorCommand).CommandName;
        }
        #endregion
    }
}

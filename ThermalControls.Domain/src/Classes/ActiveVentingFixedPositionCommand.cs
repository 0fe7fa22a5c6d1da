/*
 * A pending change that fixes or frees the active vent position: Execute writes ShouldBeFixed and
 * Position to ProfileService, and IsRedundant is true when the profile already holds both values.
 */
using GarriVel.ThermalControls.Domain.Profiles;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class ActiveVentingFixedPositionCommand : EquatableCommand, Command
    {
        #region Command

        public SettingType CommandName { get { return SettingType.VentingFixedPosition; } }

        public bool ShouldBeFixed { get; set; }

        public int Position { get; set; }

        public ProfileService ProfileService { get; set; }

        public void Execute()
        {
            ProfileService.SetActiveVentingFixedPosition(ShouldBeFixed, Position);
        }

        public bool IsRedundant
        {
            get
            {
                return ShouldBeFixed == ProfileService.ActiveVentingFixedPosition.ShouldBeFixed &&
                    Position == ProfileService.ActiveVentingFixedPosition.Position;
            }
        }
        public virtual bool Equals(EquatableCommand other)
        {
            if (other == null || GetType() != other.GetType()) { return false; }

            if (ReferenceEquals(this, other)) return true;

            // CommandName is a constant for this type, so any two instances compare equal whatever
            // their flag and position; only the runtime type tells commands apart here.
            return CommandName == (other as ActiveVentingFixedPositionCommand).CommandName;
        }
        #endregion
    }
}

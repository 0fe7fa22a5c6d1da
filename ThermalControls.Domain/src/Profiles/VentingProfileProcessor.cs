namespace GarriVel.ThermalControls.Domain.Profiles
{
    /// <summary>
    /// Vent profile processor interface
    /// </summary>
    public interface VentingProfileProcessor
    {
        /// <summary>
        /// Executes the venting.
        /// </summary>
        /// <param name="profile">The profile.</param>
        void ExecuteVenting(Profile profile);
    }
}

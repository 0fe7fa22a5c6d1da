namespace GarriVel.ThermalControls.Domain.Profiles
{
    /// <summary>
    /// Thermal Processor interface
    /// </summary>
    public interface ThermalProfileProcessor
    {
        /// <summary>
        /// Inits this instance.
        /// </summary>
        void Init();

        /// <summary>
        /// Releases the mutex for the processtor.
        /// </summary>
        void Release();
        /// <summary>
        /// Executes the thermals.
        /// </summary>
        /// <param name="profile">The profile.</param>
        void ExecuteThermals(Profile profile);
    }
}

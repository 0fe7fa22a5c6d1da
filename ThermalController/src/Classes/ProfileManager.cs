namespace GarriVel.ThermalControls.Controller.Classes
{
    using System.Collections.Generic;
    using GarriVel.MasterIOBoard.Communication;
    using GarriVel.ThermalControls.Domain.Profiles;
	using GarriVel.ThermalControls.ModelResources;

    /// <summary>
    /// Profile container interface
    /// </summary>
    public interface ProfileManager
    {
        /// <summary>
        /// Gets the active profile.
        /// </summary>
        /// <value>The active profile.</value>
        Profile ActiveProfile{get;}

        /// <summary>
        /// Gets the need to refresh Thermal.
        /// </summary>
        /// <value>The need to refresh thermal.</value>
        bool NeedToRefreshThermal{get;}

        /// <summary>
        /// Initializes the profiles.
        /// </summary>
        void Init();

        /// <summary>
        /// Refreshes the profiles.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Releases the profiles.
        /// </summary>
        void Release();

        /// <summary>
        /// Thermals the execute.
        /// </summary>
        void ThermalExecute();

        /// <summary>
        /// Gets the fans writable.
        /// </summary>
        /// <returns>Writable fans</returns>
        List<FanID> GetFansWritable();

        /// <summary>
        /// Gets the fan.
        /// </summary>
        /// <param name="id">The fan id.</param>
        /// <returns>FanData object</returns>
        FanData GetFan(string id);
    }
}

/*
 * Delegates profile work to a ProfileRepository and uses a ProfileProcessor to verify profiles at
 * startup. Init loads profiles from disk and replaces or drops any that fail verification. It then
 * applies venting, manual fan settings and the flare-up application events, in that order. Refresh
 * reloads and reapplies thermal settings, and the fan queries read the repository's active
 * profile. Both public fields are dereferenced without checks, so they must be assigned before any
 * member is used.
 */
namespace GarriVel.ThermalControls.Controller.Classes
{
    using System.Collections.Generic;
    using GarriVel.MasterIOBoard.Communication; 
    using GarriVel.ThermalControls.Domain.Profiles;
    using GarriVel.ThermalControls.ModelResources;

    /// <summary>
    /// Profiles manager.
    /// </summary>
    public class ProfileManagerClass : ProfileManager
    {
        /// <summary>
        /// The profile repository object.
        /// </summary>
        public ProfileRepository ProfileRepository;

        /// <summary>
        /// The profile process object.
        /// </summary>
        public ProfileProcessor ProfileProcessor;
    
        #region ProfileManager Members

        /// <summary>
        /// Gets the active profile.
        /// </summary>
        /// <value>The active profile.</value>
        public Profile ActiveProfile
        {
            get
            {
                return ProfileRepository.ActiveProfile;
            }
        }

        /// <summary>
        /// Gets the need to refresh Thermal.
        /// </summary>
        /// <value>The need to refresh thermal.</value>
        public bool NeedToRefreshThermal
        {
            get
            {
                return ProfileRepository.IsManualFanSetting;
            }
        }

        /// <summary>
        /// Initializes the profiles.
        /// </summary>
        public void Init()
        {           
            ProfileRepository.Init();
            ProfileRepository.ReadProfilesFromDisk();
            
            checkAllProfiles();

            ProfileRepository.VentingExecute();

            // At startup, thermal settings are applied only when the repository reports a manual
            // fan setting.
            if (NeedToRefreshThermal)
            {
                ProfileRepository.ThermalExecute();
            }

            ProfileRepository.ApplicationEventsToFlareUpExecute();
        }

        private void checkAllProfiles()
        {
            bool saveFile = false;
            int i = 0;
            int count = ProfileRepository.Profiles.Count;

            // i advances only past verified profiles, while a removal shifts the next profile into
            // slot i and shrinks count instead. Example with [A ok, B bad, C ok]: A moves i to 1.
            // B is removed, so count is 2 and C now sits at 1. C moves i to 2 and the loop ends.
            while (i < count)
            {
                Profile profile = ProfileRepository.Profiles[i];
                if (!ProfileProcessor.Verified(profile))
                {
                    // Captured before removal so the active profile can be reassigned after the
                    // list changes.
                    bool isActiveProfile = (profile == ProfileRepository.ActiveProfile);
                    // An invalid default profile is replaced by a freshly created one named
                    // "Default". Any other invalid profile is simply dropped, and the default
                    // becomes active if the dropped profile was active.
                    if (profile.IsDefault)
                    {
                        RemoveProfile(profile);
                        count--;
                        CreateDefaultProfile();
                        if (isActiveProfile)
                        {
                            ProfileRepository.MakeCurrentAsActive();
                        }
                        saveFile = true;
                    }
                    else
                    {
                        RemoveProfile(profile);
                        count--;
                        if (isActiveProfile)
                        {
                            ProfileRepository.MakeDefaultAsActive();
                        }
                        saveFile = true;
                    }
                }
                else
                {
                    i++;
                }
            }
            // the profiles were changed and must we save the file
            if (saveFile)
            {
                ProfileRepository.SaveProfile();
            }
        }

        private void CreateDefaultProfile()
        {
            ProfileRepository.NewProfile("Default");
        }

        private void RemoveProfile(Profile profile)
        {
            ProfileRepository.Profiles.Remove(profile);
        }

        /// <summary>
        /// Refreshes the profiles.
        /// </summary>
        public void Refresh()
        {
            // Unlike Init, thermal settings are applied on every refresh regardless of
            // NeedToRefreshThermal.
            ProfileRepository.RefreshProfiles();
            ProfileRepository.ThermalExecute();
            
            ProfileRepository.ApplicationEventsToFlareUpExecute();
        }

        /// <summary>
        /// Releases the profiles.
        /// </summary>
        public void Release()
        {
            ProfileRepository.Release();
        }

        /// <summary>
        /// Thermals the execute.
        /// </summary>
        public void ThermalExecute() 
        { 
            ProfileRepository.ThermalExecute(); 
        }

        /// <summary>
        /// Gets the fans writable.
        /// </summary>
        /// <returns>Fans List</returns>
        public List<FanID> GetFansWritable() 
        {
            List<FanID> fan_list = new List<FanID>();
            // Builds a new list of IDs on each call, in the order the active profile yields its
            // writable fans.
            foreach (FanData f in ActiveProfile.GetFansWritable())
            {
                fan_list.Add(f.FanID);
            }

            return fan_list;
        }

        /// <summary>
        /// Get fan by ID
        /// </summary>
        /// <param name="FanID">Fan id</param>
        /// <returns>FanData existence</returns>
        public FanData GetFan(string FanID)
        {
            return ActiveProfile.GetFan(FanID);
        }

        #endregion
    }
}

/*
 * Keeps the in-memory list of fan and venting profiles and tracks two selections: the active
 * profile, which is saved and executed, and the current profile, which is being edited. Profiles
 * are loaded lazily from ProfileReader; an empty store is seeded with a "Default" profile that is
 * saved immediately and reported through ExecuteVentingNeeded. ProfileWriter saves the data, and
 * ProfileProcessor runs venting, thermal and flare-up handling on the active profile. Name lookups
 * ignore case.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarriVel.ThermalControls.Communication;
using GarriVel.ThermalControls.Communication.Core;
using GarriVel.ThermalControls.ModelResources;
using GarriVel.ThermalControls.Communication.Classes;
using GarriVel.ThermalControls.Communication.Enums;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;

namespace GarriVel.ThermalControls.Domain.Profiles.Classes
{
    public class ProfileRepositoryClass : ProfileRepository
    {        
        /// <summary>
        /// Reserved name of the temporary profile that DeleteNewProfile removes.
        /// </summary>
        private const string newProfile = "_TEMP_";
        private const string DefaultProfile = "Default";
        /// <summary>
        /// Raised only by ReadProfiles after it seeds and saves a Default profile into an empty
        /// store.
        /// </summary>
        public event EventHandler ExecuteVentingNeeded;
        private ObservableCollection<Profile> profiles;
        private Profile activeProfile;
        private Profile currentProfile;

        #region Properties
        public ProfileReader ProfileReader { get; set; }
        public ProfileCreator ProfileCreator { get; set; }
        public ProfileWriter ProfileWriter { get; set; }
        public ProfileProcessor ProfileProcessor { get; set; }        

        /// <summary>
        /// The first read triggers ReadProfiles, so every member that goes through Profiles loads
        /// from disk if nothing has been loaded yet.
        /// </summary>
        public ObservableCollection<Profile> Profiles
        {
            get
            {
                if (this.profiles == null)
                {
                    ReadProfiles();
                }
                return profiles;
            }
            set
            {
                profiles = value;
            }
        }

        /// <summary>
        /// Falls back to the id stored by ProfileReader when no profile was assigned. The looked-up
        /// profile is returned but not stored, so the lookup repeats on each call until the setter
        /// or ReadProfiles fills the field. The getter returns null if there are no profiles, the
        /// stored id is Guid.Empty, or no profile matches.
        /// </summary>
        public Profile ActiveProfile
        {
            get
            {
                Profile profile = activeProfile;
                if (profile == null && this.Profiles.Count > 0)
                {
                    profile = activeProfile;
                    if (profile == null)
                    {
                        Guid activeProfileId = this.ProfileReader.ActiveProfileId;
                        if (activeProfileId != Guid.Empty)
                        {
                            profile = GetActiveProfile(activeProfileId);
                        }
                    }
                }
                return profile;
            }
            set
            {
                activeProfile = value;
            }
        }

        /// <summary>
        /// The first read adopts the active profile and keeps it, so current and active start out
        /// as the same object and only diverge when a setter or NewProfile changes one of them.
        /// </summary>
        public Profile CurrentProfile
        {
            get
            {
                if (currentProfile == null)
                {
                    currentProfile = ActiveProfile;
                }
                return currentProfile;
            }
            set
            {
                currentProfile = value;
            }
        }

        public bool IsManualFanSetting
        {
            get
            {
                return CurrentProfile != null && CurrentProfile.FanControlMode == FanMode.Manual;
            }
        }

        public bool ShouldFlareOnEvents
        {
            get
            {
                return CurrentProfile != null &&
                    CurrentProfile.ActiveVentingFlareOnEvents != null &&
                    CurrentProfile.ActiveVentingFlareOnEvents.ShouldFlareOnEvents;
            }
        }

        #endregion

        /// <summary>
        /// The new profile becomes current but not active; MakeCurrentAsActive has to follow for it
        /// to be saved as active.
        /// </summary>
        public void NewProfile(string Name)
        {            
            Profile newProfile = ProfileCreator.New(Name);
            Profiles.Add(newProfile);
            this.CurrentProfile = newProfile;
        }

        public void SaveProfile()
        {            
            // Writes every profile together with the active one to the same file path the reader
            // loads from.
            ProfileWriter.Write(Profiles, ActiveProfile, ProfileReader.FilePath);
        }

        public void MakeCurrentAsActive()
        {
            this.ActiveProfile = CurrentProfile;
        }

        public void MakeDefaultAsActive()
        {
            // Case-insensitive lookup, so a stored profile named "default" is reused instead of
            // creating a second one.
            Profile defaultProfile = GetActiveProfile(DefaultProfile);
            if (defaultProfile == null)
            {
                NewProfile(DefaultProfile);
                MakeCurrentAsActive();
                
            }
            else
            { 
                ActiveProfile = defaultProfile;
            }
        }

        public void ReadProfilesFromDisk()
        {
            ReadProfiles();
        }

        /// <summary>
        /// Empties the existing collection in place so anything observing it sees the clear.
        /// ReadProfiles then assigns a fresh collection, and the current profile is reset to the
        /// newly read active one.
        /// </summary>
        public void RefreshProfiles()
        {
            if (profiles != null)
            {
                profiles.Clear();
                this.activeProfile = null;
                this.currentProfile = null;
            }
            ReadProfiles();
            this.currentProfile = this.activeProfile;
        }

        /// <summary>
        /// The current profile is captured before removal so it can be compared with the active one
        /// afterwards. If it was active, both active and current fall back to the Default profile,
        /// or to null when none exists.
        /// </summary>
        public void DeleteCurrentProfile()
        {
            Profile tempCurrentProfile = CurrentProfile;
            Profiles.Remove(CurrentProfile);

            Profile defaultProfile = GetActiveProfile(DefaultProfile);
            if (activeProfile == tempCurrentProfile)
            {
                activeProfile = defaultProfile;
            }

            CurrentProfile = defaultProfile;
        }

        public void DeleteNewProfile()
        {
            Profile tempNewProfile = GetActiveProfile(newProfile);
            Profiles.Remove(tempNewProfile);
        }

        public bool ValidateNewProfileName(string profileName)
        {
            // Rejects null, empty and case-insensitive duplicates: with "Default" present,
            // "default" returns false.
            return !string.IsNullOrEmpty(profileName) && GetActiveProfile(profileName) == null;
        }

        public void VentingExecute()
        {
            ProfileProcessor.ExecuteVenting(this.ActiveProfile);
        }

        public void ThermalExecute()
        {
            ProfileProcessor.ExecuteThermals(this.ActiveProfile);
        }

        public void ApplicationEventsToFlareUpExecute()
        {
            ProfileProcessor.ExecuteOnFlareUpEventsData(this.ActiveProfile);
        }

        public void Init()
        {
            ProfileProcessor.Init();
        }

        public void Release()
        {
            ProfileProcessor.Release();
        }


        public Profile GetActiveProfile(Guid id)
        {
            foreach (Profile profile in Profiles)
            {
                if (profile.Id == id)
                    return profile;
            }
            return null;
        }

        public Profile GetActiveProfile(string profileName)
        {
            foreach (Profile profile in Profiles)
            {
                if (string.Compare(profile.Name, profileName, true) == 0)
                    return profile;
            }
            return null;
        }

        /// <summary>
        /// When the reader returns an empty collection, the field is already non-null, so
        /// NewProfile's access to Profiles adds to it without re-entering this method. Creating,
        /// activating, saving and raising the event all share one try; any exception there is
        /// swallowed, and whatever state was reached is kept. Otherwise the active profile is
        /// resolved from the stored id and the current profile is left untouched.
        /// </summary>
        public virtual void ReadProfiles()
        {            
            this.profiles = ProfileReader.Read();
            if (profiles.Count == 0)
            {
                try
                {
                    NewProfile(DefaultProfile);
                    MakeCurrentAsActive();
                    ProfileWriter.Write(Profiles, ActiveProfile, ProfileReader.FilePath);
                    if (ExecuteVentingNeeded != null)
                    {
                        ExecuteVentingNeeded(this, EventArgs.Empty);
                    }
                }
                catch
                { }
            }
            else
            {
                Guid activeProfileId = ProfileReader.ActiveProfileId;
                this.activeProfile = GetActiveProfile(activeProfileId);
            }            
        }

        /// <summary>
        /// Exports the current profile field to the given path; any exception ends in false instead
        /// of propagating.
        /// </summary>
        public bool ExportProfile(string path)
        {
            try
            {
                ProfileWriter.Write(this.currentProfile, path);
                return true;
            }
            catch
            { }

            return false;
        }

        public Profile ImportProfile(string path)
        {
            Profile profile = ProfileReader.ReadProfile(path);
            return profile;
        }

        /// <summary>
        /// Returns an empty string when no reader is set instead of failing.
        /// </summary>
        public string GetProfileReaderFilePath()
        {
            if (this.ProfileReader != null)
            { 
                return this.ProfileReader.FilePath;
            }
            return string.Empty;
        }


        /// <summary>
        /// Copies values into the existing current profile object, so references others hold to it
        /// stay valid. It does nothing when there is no current profile.
        /// </summary>
        public void UpdateCurrentProfileFrom(Profile profile)
        {
            if (this.CurrentProfile != null)
            { 
                this.CurrentProfile.UpdateFrom(profile);
            }
        }

    }
}

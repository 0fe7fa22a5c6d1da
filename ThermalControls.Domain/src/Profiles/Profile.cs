/*
 * Declares the profile model and the services around it. A Profile carries one named set of
 * venting settings, fan control mode, sensors and fan data. ProfileRepository keeps the collection
 * of profiles with an active and a current one, creates, saves, deletes, imports and exports them,
 * and exposes the execute calls. ProfileReader, ProfileExporter and ProfileImporter cover reading
 * and writing profile files. ProfileProcessor joins the thermal, venting and flare-up-event
 * processing contracts and adds a Verified check on a profile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication;
using GarriVel.ThermalControls.Communication.ActiveVenting;
using GarriVel.ThermalControls.ModelResources;

namespace GarriVel.ThermalControls.Domain.Profiles
{
    public interface Profile
    {
        Guid Id { get; }

        String Name { get; set; }
        String Model { get; set; }
        String Configuration { get; set; }

        bool ThermalControlSettingChange { get; set; }
        
        ActiveVentingFixedPosition ActiveVentingFixedPosition { get; set; }
        ActiveVentingPowerOnBehavior ActiveVentingPowerOnBehavior { get; set; }
        ActiveVentingUseFanSpeed ActiveVentingUseFanSpeed { get; set; }

        ActiveVentingFlareOnEvents ActiveVentingFlareOnEvents { get; set; }
        
        void SetThermalControlFanSetting(FanData Fan);
        
        List<SensorID> Sensors { get; set; }
        List<FanData> Fans { get; set; }

        bool IsDefault { get; }

        FanData GetFan(string FanID);
        List<FanData> GetFansReadOnly();
        List<FanData> GetFansWritable();
        FanData GetFanTriggerPoint();
        FanMode FanControlMode { get; set; }
        bool IsManuallyFanMode { get; }
        void UpdateFrom(Profile profile);
    }

    public interface ProfileCreator
    {
        Profile New(String Name);
    }

    public interface ProfileRepository
    {
        event EventHandler ExecuteVentingNeeded;

        ObservableCollection<Profile> Profiles { get; set; }
        Profile ActiveProfile { get; set; }
        Profile CurrentProfile { get; set; }

        bool IsManualFanSetting { get; }

        void NewProfile(String profileName);
        void SaveProfile();
        void MakeCurrentAsActive();
        void MakeDefaultAsActive();
        void ReadProfilesFromDisk();
        void RefreshProfiles();
        void DeleteCurrentProfile();
        void DeleteNewProfile();
        bool ValidateNewProfileName(String profileName);
        String GetProfileReaderFilePath();
        Profile GetActiveProfile(Guid id);
        Profile GetActiveProfile(String profileName);
        bool ExportProfile(String path);
        Profile ImportProfile(String path);
        void UpdateCurrentProfileFrom(Profile profile);

        void VentingExecute();
        void ThermalExecute();
        void ApplicationEventsToFlareUpExecute();

        void Init();

        void Release();
    }

    /// <summary>
    /// Any ProfileProcessor must also implement ThermalProfileProcessor, VentingProfileProcessor
    /// and FlareUpEventsProfileProcessor, so a single object serves all three kinds of profile
    /// processing.
    /// </summary>
    public interface ProfileProcessor : ThermalProfileProcessor, VentingProfileProcessor, FlareUpEventsProfileProcessor
    {
        bool Verified(Profile profile);
    }

    public interface FlareUpEventsProfileProcessor
    {
        void ExecuteOnFlareUpEventsData(Profile profile);
    }

    public interface ProfileReader
    {

        string FilePath { get;  }
        /// <summary>
        /// ActiveProfileId is a Guid, the same type as Profile.Id, so it can be matched against the
        /// Id of each profile that Read returns.
        /// </summary>
        Guid ActiveProfileId { get; }
        
        ObservableCollection<Profile> Read();
        Profile ReadProfile(String path);
    }

    /// <summary>
    /// Export, path validation and import each report their outcome as a bool.
    /// </summary>
    public interface ProfileExporter
    {
        bool ExportProfile(String profilePath);
        bool ValidateProfilePath(String profilePath);
    }

    public interface ProfileImporter
    {
        bool ImportProfile(String profilePath);
    }
}

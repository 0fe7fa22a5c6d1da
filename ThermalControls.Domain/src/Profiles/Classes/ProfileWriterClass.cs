/*
 * Serializes profiles into the same ProfileData schema the reader uses and saves it as XML, either
 * one profile to a standalone file or a whole collection with the active-profile id. Each profile
 * becomes a Profile row followed by child rows for venting settings, sensors and fans, all keyed
 * by the profile Id. Fan-speed curves and event lists get their own rows linked by fresh Guids.
 * writeProfileDataSet creates the folder, overwrites the file, then grants the world SID full
 * control where Windows access lists exist. Each call builds a new DataSet, so every write
 * replaces the whole file.
 */
using System;
using System.Collections.ObjectModel;
using System.Security.Principal;
using System.IO;
using System.Security.AccessControl;
using GarriVel.ThermalControls.Domain.Profiles.DataSet;
using GarriVel.ThermalControls.ModelResources;

namespace GarriVel.ThermalControls.Domain.Profiles.Classes
{
    public class ProfileWriterClass : ProfileWriter
    {
      /// <summary>
      /// Writes a single-profile file with no ProfileSetting row, the form ReadProfile expects.
      /// </summary>
      public void Write(Profile profile, string path)
      {
        ProfileData dataSet = new ProfileData();

        this.createProfileRow(dataSet, profile);

        writeProfileDataSet(dataSet, path);       
      }    
      
      /// <summary>
      /// Writes every profile in collection order, which is the order Read rebuilds them in.
      /// </summary>
      public void Write(ObservableCollection<Profile> profiles, Profile ActiveProfile, string path)
      {
        ProfileData dataSet = new ProfileData();

        foreach (Profile profile in profiles)
        {
          createProfileRow(dataSet, profile);          
        }

        // The setting row is created unconditionally but only added when there is an active
        // profile. Without one the file has no setting row, and Read then keeps its previous
        // ActiveProfileId.
        ProfileData.ProfileSettingRow profileSettingRow = dataSet.ProfileSetting.NewProfileSettingRow(); 
        if (ActiveProfile != null)
        {
          profileSettingRow.ActiveProfileId = ActiveProfile.Id;
          dataSet.ProfileSetting.AddProfileSettingRow(profileSettingRow);
        }

        writeProfileDataSet(dataSet, path);        
      }

      private void createFansThermalConfigurationFor(ProfileData dataSet, Profile profile)
      {
        ProfileData.FanSettingRow fanSettingRow;

        // Creating configuration for fans.
        foreach (FanData fan in profile.Fans)
        {
          fanSettingRow = dataSet.FanSetting.NewFanSettingRow();

          // ProfilelId is the schema's column name linking this fan row to its profile row.
          fanSettingRow.ProfilelId = profile.Id;
          fanSettingRow.MaximumRPM = fan.MaximumRPM;
          fanSettingRow.MinimumRPM = fan.MinimumRPM;
          fanSettingRow.FanAttribute = fan.FanAttributes.ToString();
          fanSettingRow.FanID = fan.FanID.ToString();


          // Leaving the column unset stores DBNull, which the reader detects with
          // IsAttachedToSensorIdNull.
          if (fan.AttachedToSensor != null)
          {
            fanSettingRow.AttachedToSensorId = fan.AttachedToSensor.Value.ToString();
          }

          if (fan.FanSpeedSettings != null)
          {
            // The curve row is added first and its new Id stored as the fan's foreign key, which
            // the reader follows through FanSpeedSettingRow.
            fanSettingRow.FanSpeedSettingId = this.createFanSpeedSetting(dataSet, fan.FanSpeedSettings);
          }

          dataSet.FanSetting.AddFanSettingRow(fanSettingRow);
        }

      }

      private Guid createFanSpeedSetting(ProfileData dataSet, FanSpeedSettings fanSpeedSettings)
      {
        // A new Guid is made on every write, so curve ids change between saves; only the link from
        // the fan row matters.
        Guid id = Guid.NewGuid();

        ProfileData.FanSpeedSettingRow fanSpeedSettingRow = dataSet.FanSpeedSetting.NewFanSpeedSettingRow();
        
        fanSpeedSettingRow.Id = id;
        fanSpeedSettingRow.FinalTemp = fanSpeedSettings.FinalTemp;
        fanSpeedSettingRow.FinalRPMPerc = fanSpeedSettings.FinalRPMPerc;
        fanSpeedSettingRow.InitialTemp = fanSpeedSettings.InitialTemp;
        fanSpeedSettingRow.InitialRPMPerc = fanSpeedSettings.InitialRPMPerc;
        fanSpeedSettingRow.MiddleRPMPerc = fanSpeedSettings.MiddleRPMPerc;
        fanSpeedSettingRow.MiddleTemp = fanSpeedSettings.MiddleTemp;
        fanSpeedSettingRow.DefaultFixedRPMPerc = fanSpeedSettings.DefaultFixedRPMPerc;
        // Stored as the enum name, which the reader parses back with Enum.Parse.
        fanSpeedSettingRow.FanSpeedMode = fanSpeedSettings.FanSpeedMode.ToString();

        dataSet.FanSpeedSetting.AddFanSpeedSettingRow(fanSpeedSettingRow);

        return id;
      }
          
      private void createSensorsThermalConfigurationFor(ProfileData dataSet, Profile profile)
      {
        ProfileData.SensorSettingRow sensorSettingRow;
        foreach (GarriVel.MasterIOBoard.Communication.SensorID sensorId in profile.Sensors)
        {
          sensorSettingRow = dataSet.SensorSetting.NewSensorSettingRow();
          sensorSettingRow.ProfileId = profile.Id;
          sensorSettingRow.SensorId = sensorId.ToString();
          dataSet.SensorSetting.AddSensorSettingRow(sensorSettingRow);
        }
      }

      private void createActiveVentingPowerOnBehavior(ProfileData dataSet, Profile profile)
      {        
        ProfileData.VentingSettingRow ventingSettingRow = dataSet.VentingSetting.NewVentingSettingRow();
        ventingSettingRow.Id = Guid.NewGuid();
        ventingSettingRow.ProfileId = profile.Id;
        ventingSettingRow.Type = (int)Communication.Enums.VentSettingType.POWERONBEHAVIOR;
        ventingSettingRow.On =  profile.ActiveVentingPowerOnBehavior.ShouldFlareUpVentsAndFans;             
        dataSet.VentingSetting.AddVentingSettingRow(ventingSettingRow);
      }

      private void createActiveVentingSettingUseFanSpeed(ProfileData dataSet, Profile profile)
      {        
        ProfileData.VentingSettingRow ventingSettingRow = dataSet.VentingSetting.NewVentingSettingRow();
        ventingSettingRow.Id = Guid.NewGuid();
        ventingSettingRow.ProfileId = profile.Id;
        ventingSettingRow.Type = (int)Communication.Enums.VentSettingType.USEFANSPEED;
        ventingSettingRow.On = profile.ActiveVentingUseFanSpeed.ShouldMonitorFanSpeed;
        // Joined as "fan,percentage"; for example an empty Fan and trigger 60 give ",60", which
        // the reader splits on the comma.
        ventingSettingRow.Setting = profile.ActiveVentingUseFanSpeed.Fan + "," + profile.ActiveVentingUseFanSpeed.PercentageTriggerPoint;   
        dataSet.VentingSetting.AddVentingSettingRow(ventingSettingRow);
      }

      private void createActiveVentingSettingFixedPosition(ProfileData dataSet, Profile profile)
      {        
        ProfileData.VentingSettingRow ventingSettingRow = dataSet.VentingSetting.NewVentingSettingRow();
        ventingSettingRow.Id = Guid.NewGuid();
        ventingSettingRow.ProfileId = profile.Id;
        ventingSettingRow.Type = (int)Communication.Enums.VentSettingType.FIXEDPOSITION;
        ventingSettingRow.On = profile.ActiveVentingFixedPosition.ShouldBeFixed;
        ventingSettingRow.Setting = profile.ActiveVentingFixedPosition.Position.ToString(); 
        dataSet.VentingSetting.AddVentingSettingRow(ventingSettingRow);
      }

      private void createActiveVentingFlareOnEvents(ProfileData dataSet, Profile profile)
      {
        ProfileData.VentingSettingRow ventingSettingRow = dataSet.VentingSetting.NewVentingSettingRow();
        ventingSettingRow.Id = Guid.NewGuid();
        ventingSettingRow.ProfileId = profile.Id;
        ventingSettingRow.Type = (int)Communication.Enums.VentSettingType.EVENTS;
        ventingSettingRow.On = profile.ActiveVentingFlareOnEvents.ShouldFlareOnEvents;

        // Adding setting.
        dataSet.VentingSetting.AddVentingSettingRow(ventingSettingRow);

        // Adding setting events.
        if (profile.ActiveVentingFlareOnEvents.Events != null)
        {
          ProfileData.EventVentingSettingRow eventSettingRow;
          foreach (Communication.Classes.EventDataClass eventData in profile.ActiveVentingFlareOnEvents.Events)
          {
            eventSettingRow = dataSet.EventVentingSetting.NewEventVentingSettingRow();
            eventSettingRow.AppName = eventData.AppName;
            eventSettingRow.DisplayName = eventData.DisplayName;            
            eventSettingRow.Type = eventData.EventType.ToString();
            eventSettingRow.Selected = eventData.Selected;
            eventSettingRow.VentingSettingId = ventingSettingRow.Id;
            dataSet.EventVentingSetting.AddEventVentingSettingRow(eventSettingRow);
          }
        }
      }

      private void writeProfileDataSet(ProfileData dataSet ,string path)
      {
        string folder = Path.GetDirectoryName(path);
        if (!Directory.Exists(folder))
        {
          Directory.CreateDirectory(folder);
        }

        // FileMode.Create truncates an existing file, and FileShare.ReadWrite lets other handles
        // open it while it is written.
        using (System.IO.FileStream stream = File.Open(path,System.IO.FileMode.Create,System.IO.FileAccess.Write,System.IO.FileShare.ReadWrite))
        {
          dataSet.WriteXml(stream);          
        }

        try
        {
          // Adds an allow rule for the world SID on top of the existing rules, so any account gets
          // full control of the file.
          SecurityIdentifier Everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
          FileSecurity fsec = File.GetAccessControl(path);        
          fsec.AddAccessRule(new FileSystemAccessRule(Everyone, FileSystemRights.FullControl, AccessControlType.Allow));
          File.SetAccessControl(path, fsec); 
        }
        catch (PlatformNotSupportedException)
        {
          // Without Windows access lists (Mono on Linux) the file keeps its folder's permissions.
        }
      }

      /// <summary>
      /// The profile row is added before its children. Null venting objects, sensors or fans are
      /// simply skipped, and the reader still creates default venting objects when support is
      /// present.
      /// </summary>
      private void createProfileRow(ProfileData dataSet, Profile profile)
      {
        ProfileData.ProfileRow profileRow = dataSet.Profile.NewProfileRow();
        
        // Passing profile fields.
        profileRow.Name = profile.Name;
        profileRow.Id = profile.Id;
        profileRow.Configuration = profile.Configuration;
        profileRow.Model = profile.Model;
        profileRow.FanControlMode = profile.FanControlMode.ToString();
        
        // Added profileRow.
        dataSet.Profile.AddProfileRow(profileRow);

        // Adding venting settings.
        if (profile.ActiveVentingFixedPosition != null)
        {
          createActiveVentingSettingFixedPosition(dataSet, profile);
        }

        if (profile.ActiveVentingUseFanSpeed != null)
        {
          createActiveVentingSettingUseFanSpeed(dataSet, profile);
        }

        if (profile.ActiveVentingPowerOnBehavior != null)
        {
          createActiveVentingPowerOnBehavior(dataSet, profile);
        }

        if (profile.ActiveVentingFlareOnEvents != null)
        {
          createActiveVentingFlareOnEvents(dataSet, profile);
        }

        // Creating the thermal configuration.
        if (profile.Sensors != null)
        {
          this.createSensorsThermalConfigurationFor(dataSet, profile);
        }

        // Creating the fans configuration.
        if (profile.Fans != null)
        {
          this.createFansThermalConfigurationFor(dataSet, profile);
        }
      }
    }
}

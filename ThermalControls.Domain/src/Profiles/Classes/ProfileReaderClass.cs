/*
 * Loads saved thermal profiles from an XML file into the typed ProfileData DataSet and turns each
 * profile row into a Profile with its sensors, fans, fan-speed curves and, when the chassis
 * supports venting, venting settings. Read loads the shared file at FilePath, records the active
 * profile id from the first setting row, and builds one Profile per row. It passes each row's
 * index so the helpers can fetch that row again. ReadProfile does the same for the first profile
 * in a file at any path. getProfileData turns a missing or unreadable file into null, which
 * callers map to an empty list or null; Enum.Parse errors in row values are outside that try and
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using GarriVel.ThermalControls.Domain.Profiles.DataSet;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.ModelResources;
using GarriVel.ThermalControls.Communication;
using GarriVel.ThermalControls.Communication.Core;

namespace GarriVel.ThermalControls.Domain.Profiles.Classes
{
    public class ProfileReaderClass : ProfileReader
    {
      /// <summary>
      /// Resolved once per instance from the machine-wide application data folder; ProfilesFolder
      /// builds on it.
      /// </summary>
      public string CommonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

      public string ProfilesFolder
      {
        get
        {
          // The format ends in a backslash so FilePath can append the file name by plain
          // concatenation, giving "<CommonApplicationData>\...\ThermalControls\profiles.xml".
          return string.Format(@"{0}\Cyberel\CommandCenter\ThermalControls\",this.CommonApplicationData);
        }
      }

      public string ProfilesFileName
      {
        get
        {
          return "profiles.xml";
        }
      }

      public string FilePath
      {
        get
        {
          return this.ProfilesFolder + this.ProfilesFileName;
        }
      }

      /// <summary>
      /// Stays Guid.Empty until Read finds a ProfileSetting row, and Read never clears it, so a
      /// value from an earlier Read survives a file without that row.
      /// </summary>
      private Guid activedProfileId = Guid.Empty;

      public Guid ActiveProfileId
      {
        get { return this.activedProfileId; }
        set { this.activedProfileId = value; }
      }

      public ObservableCollection<Profile> Read()
      {
        ProfileData ProfileData = getProfileData(FilePath);

        // No file to read, just return an empty list
        if (ProfileData == null) return new ObservableCollection<Profile>();

        // Updating the active profile.
        ProfileData.ProfileSettingRow profileSettingRow = ProfileData.ProfileSetting.Rows.Count > 0 ? ProfileData.ProfileSetting.Rows[0] as ProfileData.ProfileSettingRow : null;
        // Only the first ProfileSetting row is consulted; any further rows are ignored.
        if (profileSettingRow != null)
        {
          this.ActiveProfileId = profileSettingRow.ActiveProfileId;
        }

        ObservableCollection<Profile> profiles = new ObservableCollection<Profile>();

        // position is the row's index in Profile.Rows, and the helpers use it to fetch the same
        // row again, so it must advance exactly once per row of the foreach.
        int position = 0;
        foreach (ProfileData.ProfileRow profileRow in ProfileData.Profile.Rows)
        {
          profiles.Add(this.newProfileFor(ProfileData,profileRow,position));
          position++;
        }
        return profiles;       
      }

      /// <summary>
      /// Suits a single-profile file such as one written by ProfileWriterClass.Write(Profile,
      /// path); it ignores ProfileSetting and expects at least one profile row.
      /// </summary>
      public Profile ReadProfile(string path)
      {
        ProfileData ProfileData = getProfileData(path);

        if (ProfileData == null) return null;

        ProfileData.ProfileRow profileRow = ProfileData.Profile.Rows[0] as ProfileData.ProfileRow;
        if (profileRow == null) return null;

        return newProfileFor(ProfileData, profileRow, 0);
      }

      private Profile newProfileFor(ProfileData ProfileData, ProfileData.ProfileRow profileRow, int position)
      {
        // The stored mode name is parsed ignoring case, unlike the sensor, fan and speed-mode
        // names below.
        FanMode fanMode = (FanMode)Enum.Parse(typeof(FanMode), profileRow.FanControlMode, true);
        
        // Updating profile.
        Profile profile = new ProfileClass() {Name = profileRow.Name,Id = profileRow.Id,
            Configuration = profileRow.Configuration,
            Model = profileRow.Model,
            FanControlMode = fanMode
        };

        // Thermal settings must be read before venting, because readActiveVentingUseFanSpeed looks
        // up the fan in profile.Fans.
        this.readThermalSettingsFor(ProfileData, profile, position);

        // Venting rows are read only when the communication service reports venting support;
        // otherwise the venting properties keep whatever ProfileClass gives them.
        CommunicationService communication = ObjectFactory.NewCommunicationService();
        if (communication.IsChassisSupportingVenting)
        {
          this.readVentingSettingsFor(ProfileData, profile, position);
        }

        return profile;
      }      

      private void readThermalSettingsFor(ProfileData ProfileData, Profile profile, int i)
      {
        // Updating sensors.
        this.readThermalSensorFor(ProfileData, profile, i);

        // Updating fans.
        this.readThermalFansFor(ProfileData, profile, i);
      }

      private void readThermalSensorFor(ProfileData ProfileData, Profile profile, int i)
      {
        // Creating list.
        profile.Sensors = new List<SensorID>();

        SensorID sensorID;
        // Child rows are reached through the relation from the i-th profile row, so only sensors
        // with this profile's Id are collected.
        foreach (ProfileData.SensorSettingRow sensorSettingRow in (ProfileData.Profile.Rows[i] as ProfileData.ProfileRow).GetSensorSettingRows())
        {
          // Parsed case-sensitively from the name written by SensorID.ToString in the writer.
          sensorID = (SensorID)Enum.Parse(typeof(SensorID), sensorSettingRow.SensorId);
          profile.Sensors.Add(sensorID);
        }
      }

      private void readThermalFansFor(ProfileData ProfileData, Profile profile, int i)
      {
        // Creating list.
        profile.Fans = new List<FanData>();

        FanData fanData;
        foreach (ProfileData.FanSettingRow fanSettingRow in (ProfileData.Profile.Rows[i] as ProfileData.ProfileRow).GetFanSettingRows())
        {
          fanData = new FanData();

          // Updating attached sensor.
          if (!fanSettingRow.IsAttachedToSensorIdNull())
          {
            fanData.AttachedToSensor = (SensorID)Enum.Parse(typeof(SensorID), fanSettingRow.AttachedToSensorId);
          }
          
          // Updating RPM.
          fanData.MaximumRPM = (ushort)fanSettingRow.MaximumRPM;
          fanData.MinimumRPM = (ushort)fanSettingRow.MinimumRPM;

          // Updating attribute.
          fanData.FanAttributes = (FanAttribute)Enum.Parse(typeof(FanAttribute), fanSettingRow.FanAttribute);

          // Updating fanId.
          fanData.FanID = (FanID)Enum.Parse(typeof(FanID), fanSettingRow.FanID);

          // Updating speed.
          if (!fanSettingRow.IsFanSpeedSettingIdNull())
          {
            FanSpeedSettings setting = new FanSpeedSettings();
            
            ProfileData.FanSpeedSettingRow sps = fanSettingRow.FanSpeedSettingRow;

            setting.DefaultFixedRPMPerc = sps.DefaultFixedRPMPerc;
            setting.FanSpeedMode = (FanSpeedMode)Enum.Parse(typeof(FanSpeedMode), sps.FanSpeedMode);
            setting.FinalRPMPerc = sps.FinalRPMPerc;
            setting.FinalTemp = sps.FinalTemp;
            setting.InitialRPMPerc = sps.InitialRPMPerc;
            setting.InitialTemp = sps.InitialTemp;
            setting.MiddleRPMPerc = sps.MiddleRPMPerc;
            setting.MiddleTemp = sps.MiddleTemp;
            
            fanData.FanSpeedSettings = setting;
          }

          profile.Fans.Add(fanData);
        }
      }

      /// <summary>
      /// All four venting objects are created before the rows are examined, so a profile with no
      /// venting rows still gets default objects. Rows whose Type matches no case are skipped, and
      /// a second row of the same type overwrites the first.
      /// </summary>
      private void readVentingSettingsFor(ProfileData ProfileData, Profile profile, int i)
      {
        // Creating venting setting objects.
        profile.ActiveVentingFixedPosition = Communication.Core.ObjectFactory.NewActiveVentingFixedPosition();
        profile.ActiveVentingPowerOnBehavior = Communication.Core.ObjectFactory.NewActiveVentingPowerOnBehavior();
        profile.ActiveVentingUseFanSpeed = Communication.Core.ObjectFactory.NewActiveVentingUseFanSpeed();
        profile.ActiveVentingFlareOnEvents = Communication.Core.ObjectFactory.NewActiveVentingFlareOnEvents();

        // Iterating active venting settings.
        foreach (ProfileData.VentingSettingRow settingRow in ((ProfileData.ProfileRow)ProfileData.Profile.Rows[i]).GetVentingSettingRows())
        {
          switch (settingRow.Type)
          {
            case (int)Communication.Enums.VentSettingType.FIXEDPOSITION:
              this.readActiveVentingFixedPosition(profile, settingRow);
              break;

            case (int)Communication.Enums.VentSettingType.USEFANSPEED:
              this.readActiveVentingUseFanSpeed(profile, settingRow);
              break;

            case (int)Communication.Enums.VentSettingType.POWERONBEHAVIOR:
              this.readActiveVentingPowerOnBehavior(profile, settingRow);
              break;

            case (int)Communication.Enums.VentSettingType.EVENTS:
              this.readActiveVentingFlareOnEvents(profile, settingRow);
              break;
          }
        }
      }

      private void readActiveVentingFlareOnEvents(Profile profile,ProfileData.VentingSettingRow SettingRow)
      {
        profile.ActiveVentingFlareOnEvents.ShouldFlareOnEvents = SettingRow.On;
        // The event list is replaced rather than appended to, so only this row's child events end
        // up in the profile.
        profile.ActiveVentingFlareOnEvents.Events = new List<Communication.Classes.EventDataClass>();           

        Communication.Classes.EventDataClass eventData;
        foreach(ProfileData.EventVentingSettingRow eventRow in  SettingRow.GetEventVentingSettingRows())
        {
          eventData = new Communication.Classes.EventDataClass();
          eventData.EventType = (Communication.Enums.EventVentSettingType)Enum.Parse(typeof(Communication.Enums.EventVentSettingType), eventRow.Type);
          eventData.DisplayName = eventRow.DisplayName;
          eventData.AppName = eventRow.AppName;
          eventData.Selected = eventRow.Selected;
          profile.ActiveVentingFlareOnEvents.Events.Add(eventData);
        }     
      }

      private void readActiveVentingFixedPosition(Profile profile, ProfileData.VentingSettingRow SettingRow)
      {
        profile.ActiveVentingFixedPosition.ShouldBeFixed = SettingRow.On;
        // Setting holds the position as written by Position.ToString in the writer.
        profile.ActiveVentingFixedPosition.Position = Convert.ToInt32(SettingRow.Setting);
      }

      private void readActiveVentingUseFanSpeed(Profile profile, ProfileData.VentingSettingRow SettingRow)
      {
        profile.ActiveVentingUseFanSpeed.ShouldMonitorFanSpeed = SettingRow.On;

        // Setting has the form "fan,percentage" written by createActiveVentingSettingUseFanSpeed;
        // for example ",60" yields an empty Fan and PercentageTriggerPoint 60.
        string[] settingArray = SettingRow.Setting.Split(',');
        profile.ActiveVentingUseFanSpeed.Fan = settingArray[0];

        FanData fan = null;
        // A named fan is parsed ignoring case and looked up among the profile's fans, and Find
        // yields null when none matches.
        if (profile.ActiveVentingUseFanSpeed.Fan != "")
        {
          FanID fanId = (FanID)Enum.Parse(typeof(FanID), profile.ActiveVentingUseFanSpeed.Fan, true);
          fan = profile.Fans.Find((item) => item.FanID == fanId);
        }
        else
        {
          // With no fan named, the profile's trigger-point fan is used, and its name is stored so
          // the next write saves it explicitly.
          fan = profile.GetFanTriggerPoint();
          profile.ActiveVentingUseFanSpeed.Fan = fan.FanID.ToString();
        }

        // When no matching fan is found, the limits fall back to 4500 and 800 RPM instead of the
        // fan's own values.
        profile.ActiveVentingUseFanSpeed.MaximumRPM = (fan == null) ? (ushort)4500 : fan.MaximumRPM;
        profile.ActiveVentingUseFanSpeed.MinimumRPM = ( fan == null) ? (ushort) 800 : fan.MinimumRPM ;        
        profile.ActiveVentingUseFanSpeed.PercentageTriggerPoint = Convert.ToInt32(settingArray[1]);
      }

      private void readActiveVentingPowerOnBehavior(Profile profile, ProfileData.VentingSettingRow SettingRow)
      {
        profile.ActiveVentingPowerOnBehavior.ShouldFlareUpVentsAndFans = SettingRow.On;
      }

      /// <summary>
      /// Returns null for a missing file or for any exception while opening or parsing, discarding
      /// partly loaded data. The file is opened read-only with read sharing.
      /// </summary>
      private ProfileData getProfileData(string path)
      {
        ProfileData ProfileData = null;
        try
        {
          if (File.Exists(path))
          {
            ProfileData = new ProfileData();
            using (System.IO.FileStream stream = File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
              ProfileData.ReadXml(stream);                          
            }
            return ProfileData;
          }
        }
        catch
        {
          ProfileData = null;
        }
       
        return ProfileData;
      }
    }
}

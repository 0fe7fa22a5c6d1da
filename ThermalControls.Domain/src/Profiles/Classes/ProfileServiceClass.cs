/*
 * Acts as the editing facade for one profile. It forwards venting, fan-mode and flare-event
 * settings to that profile and reads sensor temperatures and fan RPMs through the thermal monitor.
 * Init wires up the monitor, communication service, processor and shared repository, and then
 * loads the repository's current profile. Venting setters always update the profile object, but
 * they send the setting to the chassis only when that profile is the repository's active one. When
 * the repository seeds a Default profile, its ExecuteVentingNeeded event triggers venting on that
 * new profile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarriVel.ThermalControls.Communication;
using GarriVel.ThermalControls.Communication.ActiveVenting;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Domain.Classes;
using GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;
using GarriVel.ThermalControls.ModelResources;
using GarriVel.ThermalControls.Communication.Classes;
using GarriVel.ThermalControls.Communication.Core;
using GarriVel.ThermalControls.Communication.Enums;
using GarriVel.ThermalControls.Tools.Classes;

namespace GarriVel.ThermalControls.Domain.Profiles.Classes
{
    public class ProfileServiceClass : ProfileService
    {
        private Profile profile;
        private bool holdsActiveProfile;

        #region Properties

        public CommunicationService CommunicationService { get; set; }
        public ThermalMonitorHolder ThermalMonitorHolder { get; set; }
        public ProfileProcessor ProfileProcessor { get; set; }
        public ProfileRepository ProfileRepository { get; set; }        

        /// <summary>
        /// Lazily pulls the repository's current profile when none is set. The getter can still
        /// return null if the repository has no current profile.
        /// </summary>
        public Profile Profile 
        {
            get
            {
                if (profile == null) 
                {
                    RefrehCurrentProfile();
                }
                return profile;
            }
            set 
            { 
                profile = value;
            }
        }

        /// <summary>
        /// Model and Configuration read straight through Profile and assume one exists.
        /// </summary>
        public string Model 
        {
            get 
            {
                return Profile.Model;
            }        
        }

        public string Configuration 
        {
            get 
            {
                return Profile.Configuration;
            }
        }

        public void HookupExecuteEvent()
        {
            ProfileRepository.ExecuteVentingNeeded += new EventHandler(ExecuteVenting);
        }

        /// <summary>
        /// The collaborators are created before the event is hooked, and the event is hooked before
        /// the current profile is read. Reading CurrentProfile can make the repository load and,
        /// for an empty store, raise ExecuteVentingNeeded, which needs both the subscription and
        /// ProfileProcessor in place to run venting.
        /// </summary>
        public void Init()
        {
            ThermalMonitorHolder = ObjectFactory.NewThermalMonitorHolder();
            CommunicationService = ObjectFactory.NewCommunicationService();
            ProfileProcessor = ObjectFactory.NewProfileProcessor();
            this.ProfileRepository = ProfileRepositoryFactory.ProfileRepositoryforAPP;
            HookupExecuteEvent();
            Profile = ProfileRepositoryFactory.ProfileRepositoryforAPP.CurrentProfile;
            this.HoldsActiveProfile = true;
        }
                
        /// <summary>
        /// The sender is cast to ProfileRepositoryClass, which passes itself when raising the
        /// event; venting runs on its current profile, the Default profile just created.
        /// </summary>
        private void ExecuteVenting(object sender, EventArgs e)
        {
            this.ProfileProcessor.ExecuteVenting(((ProfileRepositoryClass)sender).CurrentProfile);
        }

        public ActiveVentingFixedPosition ActiveVentingFixedPosition
        {
            get
            {
                return Profile.ActiveVentingFixedPosition;
            }
            set
            {
                Profile.ActiveVentingFixedPosition = value;
            }
        }

        public ActiveVentingPowerOnBehavior ActiveVentingPowerOnBehavior
        {
            get
            {
                return Profile.ActiveVentingPowerOnBehavior;
            }
            set
            {
                Profile.ActiveVentingPowerOnBehavior = value;
            }
        }

        public ActiveVentingUseFanSpeed ActiveVentingUseFanSpeed
        {
            get
            {
                return Profile.ActiveVentingUseFanSpeed;
            }
            set
            {
                Profile.ActiveVentingUseFanSpeed = value;
            }
        }

        public ActiveVentingFlareOnEvents ActiveVentingFlareVentsOnEvents
        {
            get
            {
                return Profile.ActiveVentingFlareOnEvents;
            }
            set
            {
                Profile.ActiveVentingFlareOnEvents = value;
            }
        }
        
        
        /// checks if the profile has all Active Ventings if there are any null
        /// ensures the values are not null
        public void CheckedActiveVenting()
        {
            // When no fan trigger point is found, Fan keeps whatever the new object was created
            // with, and the RPM range falls back to 800 to 4500. Any exception ends the method
            // silently, keeping whatever was already filled in.
            try
            {
                if (Profile.ActiveVentingFixedPosition == null)
                {
                    Profile.ActiveVentingFixedPosition =
                        GarriVel.ThermalControls.Communication.Core.ObjectFactory.NewActiveVentingFixedPosition();
                }

                if (Profile.ActiveVentingPowerOnBehavior == null)
                {
                    Profile.ActiveVentingPowerOnBehavior =
                        GarriVel.ThermalControls.Communication.Core.ObjectFactory.NewActiveVentingPowerOnBehavior();
                }

                if (Profile.ActiveVentingUseFanSpeed == null)
                {
                    Profile.ActiveVentingUseFanSpeed =
                        GarriVel.ThermalControls.Communication.Core.ObjectFactory.NewActiveVentingUseFanSpeed();
                    FanData DefaultTriggerPointFan = Profile.GetFanTriggerPoint();
                    Profile.ActiveVentingUseFanSpeed.Fan =
                        DefaultTriggerPointFan != null ? DefaultTriggerPointFan.FanID.ToString() : Profile.ActiveVentingUseFanSpeed.Fan;
                    Profile.ActiveVentingUseFanSpeed.MaximumRPM =
                        DefaultTriggerPointFan != null ? DefaultTriggerPointFan.MaximumRPM : (ushort)4500;
                    Profile.ActiveVentingUseFanSpeed.MinimumRPM =
                        DefaultTriggerPointFan != null ? DefaultTriggerPointFan.MinimumRPM : (ushort)800;
                }                
            }
            catch { }
        }

        /// <summary>
        /// The getter recomputes the answer on each read by comparing object references between
        /// this service's profile and the repository's active profile. An equal copy does not
        /// count.
        /// </summary>
        public virtual bool HoldsActiveProfile
        {
            get
            {
                return Profile == ProfileRepositoryFactory.ProfileRepositoryforAPP.ActiveProfile;
            }
            set
            {
                holdsActiveProfile = value;
            }
        }

        public bool SupportsVenting
        {
            get
            { 
                // Answered by the communication service for the connected chassis, not by the
                // profile.
                return this.CommunicationService.IsChassisSupportingVenting;
            }            
        }

        public List<SensorID> Sensors
        {
            get
            {
                return this.Profile.Sensors;
            }
        }

        /// <summary>
        /// Reports Automatic when there is no profile; the setter, however, requires one.
        /// </summary>
        public FanMode FanControlMode
        {
            get
            {
                if (Profile == null)
                {
                    return FanMode.Automatic;
                }
                return Profile.FanControlMode;
            }
            set
            {
                Profile.FanControlMode = value;
            }
        }

        public List<EventDataClass> FlareOnEvents
        {
            get
            {
                return this.ActiveVentingFlareVentsOnEvents.Events;
            }
            
        }
        
        /// <summary>
        /// Holds the last value set through SetPollingValue.
        /// </summary>
        public int PollingValue
        {
            get;
            set;
        }
        #endregion

        #region "Profile"

        /// <summary>
        /// The profile is always updated; the chassis only receives the change when this profile is
        /// active. Editing an inactive profile therefore changes only stored data.
        /// </summary>
        public void SetActiveVentingFixedPosition(bool shouldBeFixed, int position)
        {
            ActiveVentingFixedPosition.ShouldBeFixed = shouldBeFixed;
            ActiveVentingFixedPosition.Position = position;

            if (HoldsActiveProfile)
            {
                this.CommunicationService.SetActiveVentingFixedPosition(ActiveVentingFixedPosition);
            }
        }

        public void SetActiveVentingPowerOnBehavior(bool shouldFlareUpVentsAndFans)
        {
            ActiveVentingPowerOnBehavior.ShouldFlareUpVentsAndFans = shouldFlareUpVentsAndFans;
            if (HoldsActiveProfile)
            {
                this.CommunicationService.SetActiveVentingPowerOnBehavior(ActiveVentingPowerOnBehavior);
            }
        }

        /// <summary>
        /// All three values are written before the single send, so the chassis gets them as one
        /// consistent setting.
        /// </summary>
        public void SetActiveVentingUseFanSpeed
            (bool shouldMonitorFanSpeed, string fan, int percentageTriggerPoint)
        {
            ActiveVentingUseFanSpeed.ShouldMonitorFanSpeed = shouldMonitorFanSpeed;
            ActiveVentingUseFanSpeed.Fan = fan;
            ActiveVentingUseFanSpeed.PercentageTriggerPoint = percentageTriggerPoint;

            if (HoldsActiveProfile)
            {
                this.CommunicationService.SetActiveVentingUseFanSpeed(ActiveVentingUseFanSpeed);
            }
        }

        /// <summary>
        /// Replaces the held profile with whatever the repository currently marks as current, which
        /// may be null.
        /// </summary>
        public void RefrehCurrentProfile()
        {
            Profile = ProfileRepository.CurrentProfile;        
        }

        /// <summary>
        /// Returns an empty dictionary when there is no profile. Duplicate sensor ids are read only
        /// once: for sensors [A, B, A], two entries are queried and returned.
        /// </summary>
        public Dictionary<SensorID, double> ReadSensors()
        {
            Dictionary<SensorID, double> sensorInformation = new Dictionary<SensorID, double>();
            if (this.Profile != null)
            {
                foreach (SensorID sensor in this.Profile.Sensors)
                {
                    if (!sensorInformation.ContainsKey(sensor))
                    {
                        ThermalElement sensorTemp = 
                                    ThermalMonitorHolder.GetSensorTemperature(sensor);
                        sensorInformation.Add(sensor, sensorTemp.GetValue());
                    }
                }
            }
            return sensorInformation;
        }

        /// <summary>
        /// Keyed by FanID with the first occurrence winning, so a fan listed twice is queried once.
        /// The result is empty when there is no profile.
        /// </summary>
        public Dictionary<FanID, ThermalElement> ReadFansReadOnly()
        {
            Dictionary<FanID, ThermalElement> fansInformation = 
                                                new Dictionary<FanID, ThermalElement>();
            if (this.Profile == null)
            {
                return fansInformation;
            }

            List<FanData> itemsToReavFor = this.Profile.GetFansReadOnly();
            foreach (FanData fan in itemsToReavFor)
            {
                if (!fansInformation.ContainsKey(fan.FanID))
                {
                    ThermalElement fanRpm = ThermalMonitorHolder.GetFanRPM(fan.FanID);
                    fansInformation.Add(fan.FanID, fanRpm);
                }
            }
            return fansInformation;
        }

        /// <summary>
        /// Same deduplication as the read-only variant, applied to the profile's writable fans.
        /// </summary>
        public Dictionary<FanID, ThermalElement> ReadFansWritable()
        {
            Dictionary<FanID, ThermalElement> fansInformation =
                                                new Dictionary<FanID, ThermalElement>();
            if (this.Profile == null)
            {
                return fansInformation;
            }

            List<FanData> itemsToReavFor = this.Profile.GetFansWritable();
            foreach (FanData fan in itemsToReavFor)
            {
                if (!fansInformation.ContainsKey(fan.FanID))
                {
                    ThermalElement fanRpm = ThermalMonitorHolder.GetFanRPM(fan.FanID);
                    fansInformation.Add(fan.FanID, fanRpm);
                }
            }
            return fansInformation;
        }

        public FanData GetFan(string FanID)
        {
            return Profile.GetFan(FanID);
        }

        public void SetThermalControlFanSetting(FanData Fan)
        {
            Profile.SetThermalControlFanSetting(Fan);
        }

        /// <summary>
        /// Also flags the profile as having a thermal-control setting change, which the profile can
        /// use to tell that its thermal settings were edited.
        /// </summary>
        public void SetFanControlMode(FanMode fanControlMode)
        {
            FanControlMode = fanControlMode;
            Profile.ThermalControlSettingChange = true;
        }

        /// <summary>
        /// Replaces the whole event list rather than merging it, then marks the profile as changed.
        /// </summary>
        public void SetActiveVentingFlareOnEvents(
                        bool shouldFareOnEvents,
                        ObservableCollection<EventDataClass>  flareOnEvents)
        {
            ActiveVentingFlareVentsOnEvents.ShouldFlareOnEvents = shouldFareOnEvents;
            ActiveVentingFlareVentsOnEvents.ReplaceAllFlareOnEvents(flareOnEvents);
            Profile.ThermalControlSettingChange = true;
            FlareOnEventsChanged();

        }

        public void InsertFlareOnEvent(EventDataClass eventData)
        {
            this.ActiveVentingFlareVentsOnEvents.InsertFlareOnEvent(eventData);
        }

        public bool RemoveFlareOnEventByType(EventVentSettingType type)
        {
            return this.ActiveVentingFlareVentsOnEvents.RemoveFlareOnEventByType(type);
        }

        public bool RemoveFlareOnEventByTypeAndDisplayName( 
                                                EventVentSettingType type, string name)
        {
            return this.ActiveVentingFlareVentsOnEvents.RemoveFlareOnEventByTypeAndDisplayName(type, name);
        }

        public void FlareOnEventsChanged()
        {
        }

        public void CloneFlareOnEvents(ObservableCollection<EventDataClass> events)
        {
            this.ActiveVentingFlareVentsOnEvents.CloneFlareOnEvents(events);
        }

        /// <summary>
        /// The order matters: the value is stored, saved to the registry through the helper so it
        /// persists, and then applied to the live monitor so polling uses it immediately.
        /// </summary>
        public void SetPollingValue(int pollingValue)
        {
            PollingValue = pollingValue;
            SettingsRegistryHelper.SetRegistryPollingInterval(pollingValue);
            ThermalMonitorHolder.PollingInterval = pollingValue;
        }    

        #endregion
    }
}

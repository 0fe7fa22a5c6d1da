/*
 * Holds one thermal profile: its identity, the model and configuration strings, fan control mode,
 * sensor and fan lists, and active venting settings. Fan queries filter Fans by FanAttribute flags
 * or by FanID. SetThermalControlFanSetting copies one fan's values into the matching fan of the
 * profile and marks the profile as changed. UpdateFrom copies control settings from another
 * profile but keeps this profile's Id, Name, Model and Configuration.
 */
using System;
using System.Collections.Generic;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.ModelResources;
using GarriVel.ThermalControls.Communication;
using GarriVel.ThermalControls.Communication.ActiveVenting;

namespace GarriVel.ThermalControls.Domain.Profiles.Classes
{
    public class ProfileClass : Profile
    {
        private bool thermalControlSettingChange;
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Model { get; set; }
        public string Configuration { get; set; }
        public bool ThermalControlSettingChange
        {
            get
            {
                return thermalControlSettingChange;
            }
            set
            {
               thermalControlSettingChange = value;
            }
        }

        public bool IsDefault
        {
            get
            {
                // The comparison ignores case, so "Default" and "default" both count. Name must be
                // set before this is read.
                return Name.ToUpper() == "DEFAULT";
            }
        }
        public FanMode FanControlMode { get; set; }
        public bool IsManuallyFanMode { get { return FanMode.Manual == FanControlMode; } }
        public List<SensorID> Sensors { get; set; }
        public List<FanData> Fans { get; set; }
        public ActiveVentingFixedPosition ActiveVentingFixedPosition { get; set; }
        public ActiveVentingPowerOnBehavior ActiveVentingPowerOnBehavior { get; set; }
        public ActiveVentingUseFanSpeed ActiveVentingUseFanSpeed { get; set; }
        public ActiveVentingFlareOnEvents ActiveVentingFlareOnEvents { get; set; }

        public void SetThermalControlFanSetting(FanData Fan)
        {
            // A fan with the given FanID must already exist in Fans, because GetFan returns null
            // when none matches.
            FanData fanInProfile = GetFan(Fan.FanID);
            fanInProfile.SetValues(Fan); 
            ThermalControlSettingChange = true;
        }

        public FanData GetFan(string FanID)
        {
            // Enum.Parse here is case-sensitive and throws ArgumentException for text that is not
            // a FanID name.
            FanID fanId = (FanID)Enum.Parse(typeof(FanID), FanID);
            return GetFan(fanId);
        }

        public List<FanData> GetFansReadOnly()
        {
            List<FanData> fans = new List<FanData>();
            foreach (FanData fan in Fans)
            {
                // A fan counts as read-only only when Read is set and Write is clear. A fan with
                // Read and Write appears only in GetFansWritable.
                if ((fan.FanAttributes & FanAttribute.Read) > 0 && (fan.FanAttributes & FanAttribute.Write) <= 0)
                {
                    fans.Add(fan);
                }
            }
            return fans;
        }

        public List<FanData> GetFansWritable()
        {
            List<FanData> fans = new List<FanData>();
            foreach (FanData fan in Fans)
            {
                if ((fan.FanAttributes & FanAttribute.Write) > 0)
                {
                    fans.Add(fan);
                }
            }
            return fans;
        }

        public FanData GetFanTriggerPoint()
        {
            // Returns the first fan flagged VentsTrigger, or null when no fan has the flag.
            FanData triggerFan = null;
            foreach (FanData fan in Fans)
            {
                if ((fan.FanAttributes & FanAttribute.VentsTrigger) > 0)
                {
                    triggerFan = fan;
                    break;
                }
            }
            return triggerFan;
        }

        public FanData GetFan(FanID FanID)
        {
            FanData found = Fans.Find((FanData FanData) =>
            {
                return FanData.FanID == FanID;
            });
            return found;
        }

        public void UpdateFrom(Profile profile)
        {
            this.FanControlMode = profile.FanControlMode;
            this.ActiveVentingFixedPosition = profile.ActiveVentingFixedPosition;
            this.ActiveVentingUseFanSpeed = profile.ActiveVentingUseFanSpeed;
            this.ActiveVentingPowerOnBehavior = profile.ActiveVentingPowerOnBehavior;
            this.ActiveVentingFlareOnEvents = profile.ActiveVentingFlareOnEvents;
            // The lists are assigned by reference, so this profile and the source profile then
            // share the same Fans and Sensors lists.
            this.Fans = profile.Fans;
            this.Sensors = profile.Sensors;
        }
    }
}

/*
 * Builds a new profile for the connected chassis. It asks a fresh communication service for the
 * model and thermal configuration, reads the template data that matches them, and fills a
 * ProfileClass with a new Guid, automatic fan mode and the template's fans and sensors. Venting
 * settings are added only when the chassis supports venting; otherwise the four venting properties
 * are left unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.ModelResources;
using GarriVel.ThermalControls.Communication;
using GarriVel.ThermalControls.Communication.Classes;
using GarriVel.ThermalControls.Communication.Enums;
using GarriVel.ThermalControls.Communication.Core.ActiveVenting.Classes;
using GarriVel.ThermalControls.Communication.ActiveVenting;
using GarriVel.ThermalControls.Communication.Core.Classes;

namespace GarriVel.ThermalControls.Domain.Profiles.Classes
{
    public class ProfileCreatorClass: ProfileCreator
    {
        public Profile New(string Name)
        {
            CommunicationService commService = ObjectFactory.NewCommunicationService();
            var dataReader = new ThermalConfigurationDataReader();
            // The template is chosen by both the model name and the thermal configuration that the
            // chassis reports.
            ThermalConfigurationData data = dataReader.ReadModelData(commService.Model, commService.ThermalConfiguration); 
            ProfileClass profile = new ProfileClass
            {
                Id = Guid.NewGuid(),
                Name = Name,
                Model = commService.Model,
                Configuration = data.Configuration,
                FanControlMode = FanMode.Automatic,
                Fans = data.Fans,
                Sensors = data.Sensors
            };
            if (commService.IsChassisSupportingVenting)
            {
                SetupProfileActiveVenting(data, profile);
            }

            return profile;
        }

        private void SetupProfileActiveVenting(ThermalConfigurationData ThermalTemplate, ProfileClass profile)
        {
            //this is the default behavior on the active venting screen.
            //after Venting Closed, can be fixed or not the venting position
            profile.ActiveVentingFixedPosition = new ActiveVentingFixedPositionClass()
            {
                ShouldBeFixed = false,
                Position = 1
            };
            
            //use fan speed settings, when did Apply the thermal control settings - Initial values
            profile.ActiveVentingUseFanSpeed = ActiveVentingUseFanSpeedFromTemplate(ThermalTemplate);

            // By default the vents and fans flare up at power-on.
            profile.ActiveVentingPowerOnBehavior = new ActiveVentingPowerOnBehaviorClass()
            {
                ShouldFlareUpVentsAndFans = true,
            };

            // The event list starts empty and flaring on events is off, so applying this profile
            // starts no application-launch hook.
            List<EventDataClass> events = new List<EventDataClass>();
            profile.ActiveVentingFlareOnEvents = new ActiveVentingFlareOnEventsClass()
            {
                Events = events,
                ShouldFlareOnEvents = false
            };
        }
        
        private ActiveVentingUseFanSpeed ActiveVentingUseFanSpeedFromTemplate(ThermalConfigurationData thermalTemplate)
        {
            // The first fan flagged VentsTrigger is preferred, with the first template fan as
            // fallback. The template must contain at least one fan, because the chosen fan's
            // properties are read below.
            FanData fan = thermalTemplate.Fans.Find((templateFan) => 
            {
                return (templateFan.FanAttributes & FanAttribute.VentsTrigger) > 0;
            }) ?? thermalTemplate.Fans.FirstOrDefault();
            int triggerPerc = 50;
            ActiveVentingUseFanSpeed activeVentingUseFanSpeed = new ActiveVentingUseFanSpeedClass()
            {
                Fan = fan.FanID.ToString(),
                PercentageTriggerPoint = triggerPerc, //defaults to 50%
                ShouldMonitorFanSpeed = true,
                MinimumRPM = fan.MinimumRPM,
                MaximumRPM = fan.MaximumRPM,
                RPMTriggerPoint = FanSpeedConvert.PercentageToRPM(fan.MinimumRPM, fan.MaximumRPM, triggerPerc)
            };

            return activeVentingUseFanSpeed;
        }

    }
}

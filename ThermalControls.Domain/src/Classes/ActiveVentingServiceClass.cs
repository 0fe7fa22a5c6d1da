/*
 * A facade over ProfileService for active venting: its read-only properties return the profile's
 * current venting settings, its New...Command methods build setting commands through
 * CommandFactory, and the flare-on-event methods pass edits of the profile's event list straight
 * to ProfileService. Every member dereferences ProfileService, so it must be assigned before use.
 * The getters read through on each access, so they reflect the profile after a command executes or
 * Refresh runs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarriVel.ThermalControls.Communication.Classes;
using GarriVel.ThermalControls.Communication.Enums;
using GarriVel.ThermalControls.Domain.Profiles;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class ActiveVentingServiceClass : ActiveVentingService
    {
        #region ActiveVentingService implementation
        public string PCModel
        {
            get { return ProfileService.Model; }
        }

        public ProfileService ProfileService { get; set; }

        public bool ActiveVentingHasFixedPosition
        {
            get { return ProfileService.ActiveVentingFixedPosition.ShouldBeFixed; }
        }


        public bool ActiveVentingHasFlareUpVentFan
        {
            get { return ProfileService.ActiveVentingPowerOnBehavior.ShouldFlareUpVentsAndFans; }
        }


        public bool ActiveVentingHasTriggerPoint
        {
            // A trigger point exists exactly when fan-speed monitoring is on; Percentage and FanId
            // below give its threshold and its fan.
            get { return ProfileService.ActiveVentingUseFanSpeed.ShouldMonitorFanSpeed; }
        }

        public bool ActiveVentingHasFlareOnEvents
        {
            get { return ProfileService.ActiveVentingFlareVentsOnEvents.ShouldFlareOnEvents; }
        }

        public List<EventDataClass> FlareOnEvents
        {
            get { return ProfileService.FlareOnEvents; }
        }

        public int Percentage
        {
            get { return ProfileService.ActiveVentingUseFanSpeed.PercentageTriggerPoint; }
        }


        public string FanId
        {
            get { return ProfileService.ActiveVentingUseFanSpeed.Fan; }
        }

        public int ActiveVentingPosition
        {
            get { return ProfileService.ActiveVentingFixedPosition.Position; }
        }

        /// <summary>
        /// Only builds the command through CommandFactory; the profile changes later, when that
        /// command's Execute calls the matching ProfileService setter.
        /// </summary>
        public EquatableCommand NewActiveVentingFixedPositionCommand(bool isFixed, int position)
        {
            return CommandFactory.NewActiveVentingFixedPosition(isFixed, position);
        }

        public EquatableCommand NewActiveVentingPowerOnBehaviorCommand(bool isFlareUpVentFan)
        {
            return CommandFactory.NewActiveVentingPowerOnBehaviorCommand(isFlareUpVentFan);
        }

        public EquatableCommand NewActiveVentingUseFanSpeedCommand(bool IsOpenVent, string Fan, int Percentage)
        {
            return CommandFactory.NewActiveVentingUseFanSpeedCommand(IsOpenVent, Fan, Percentage);
        }

        public EquatableCommand NewActiveVentingFlareOnEventsCommand(bool isFlareOnEvents, ObservableCollection<EventDataClass> flareOnEvents)
        {
            return CommandFactory.NewActiveVentingFlareOnEventsCommand(isFlareOnEvents, flareOnEvents);
        }

        public void Refresh()
        {
            // Delegates to ProfileService's profile refresh; since the getters above read through,
            // they show the refreshed values afterwards.
            ProfileService.RefrehCurrentProfile();
        }

        /// <summary>
        /// These flare-on-event edits go straight to ProfileService rather than through a command
        /// object.
        /// </summary>
        public void InsertFlareOnEvent(EventDataClass eventData)
        {
            ProfileService.InsertFlareOnEvent(eventData);
        }

        /// <summary>
        /// Returns whatever ProfileService reports for the removal, so the meaning of false is
        /// decided there.
        /// </summary>
        public bool RemoveFlareOnEventByType(EventVentSettingType type)
        {
            return ProfileService.RemoveFlareOnEventByType(type);
        }

        public bool RemoveFlareOnEventByTypeAndDisplayName(EventVentSettingType type, string name)
        {
            return ProfileService.RemoveFlareOnEventByTypeAndDisplayName(type, name);
        }

        public void FlareOnEventsChanged()
        {
            ProfileService.FlareOnEventsChanged();
        }

        public void CloneFlareOnEvents(ObservableCollection<EventDataClass> events)
        {
            ProfileService.CloneFlareOnEvents(events);
        }

        #endregion
    }
}

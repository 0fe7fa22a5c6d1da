/*
 * A pending change to the flare-on-events setting: Execute hands the flag and the event collection
 * to ProfileService, and IsRedundant compares both against the profile's stored list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarriVel.ThermalControls.Communication.Classes;
using GarriVel.ThermalControls.Domain.Profiles;


namespace GarriVel.ThermalControls.Domain.Classes
{
    public class ActiveVentingFlareOnEventsCommand : EquatableCommand, Command
    {
        #region Command

        public SettingType CommandName { get { return SettingType.FlareOnEvents; } }

        public ObservableCollection<EventDataClass> FlareOnEvents { get; set; }
        public bool ShouldFareOnEvents { get; set; }

        public ProfileService ProfileService { get; set; }

        public void Execute()
        {
            ProfileService.SetActiveVentingFlareOnEvents(ShouldFareOnEvents, FlareOnEvents);
        }

        public bool IsRedundant
        {
            get
            {
                // Redundant needs an equal flag, equal counts and every incoming event matched in
                // the stored list; the count check comes before the per-event search, so a longer
                // or shorter list fails early.
                return
                    ShouldFareOnEvents == ProfileService.ActiveVentingFlareVentsOnEvents.ShouldFlareOnEvents &&
                    FlareOnEvents.Count == ProfileService.ActiveVentingFlareVentsOnEvents.Events.Count &&
                    EventsAreTheSame();
            }
        }

        /// <summary>
        /// Returns true for an empty collection; otherwise each incoming event must match some
        /// stored event on type, app name, display name and selection, in any order. Matching is
        /// per entry, so incoming [A, A] against stored [A, B] passes.
        /// </summary>
        private bool EventsAreTheSame()
        {
            bool isEqual = true;

            foreach (EventDataClass flareEvent in FlareOnEvents)
            {
                List<EventDataClass> events = ProfileService.ActiveVentingFlareVentsOnEvents.Events;

                isEqual =
                    events.Exists(eventData => eventData.EventType == flareEvent.EventType &&
                    eventData.AppName == flareEvent.AppName &&
                    eventData.DisplayName == flareEvent.DisplayName &&
                    eventData.Selected == flareEvent.Selected);

                if (!isEqual) break;
            }

            return isEqual;
        }
        public virtual bool Equals(EquatableCommand other)
        {
            if (other == null || GetType() != other.GetType()) { return false; }

            if (ReferenceEquals(this, other)) return true;

            return CommandName == (other as ActiveVentingFlareOnEventsCommand).CommandName;
        }
        #endregion
    }
}

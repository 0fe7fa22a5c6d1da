/*
 * Holds the flare-on-events setting, which is a flag plus a list of event entries. The list is
 * created on first insert or replace, so it can be null until then. Entries are copied field by
 * field between the stored list and an observable collection, in both directions.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarriVel.ThermalControls.Communication.ActiveVenting;
using GarriVel.ThermalControls.Communication.Classes;
using GarriVel.ThermalControls.Communication.Enums;

namespace GarriVel.ThermalControls.Communication.Core.ActiveVenting.Classes
{
    public class ActiveVentingFlareOnEventsClass : ActiveVentingFlareOnEvents
    {
        public bool ShouldFlareOnEvents { get; set; }

        public List<EventDataClass> Events { get; set; }

        public void InsertFlareOnEvent(EventDataClass eventData)
        {
            if (Events == null)
            {
                Events = new List<EventDataClass>();
            }

            Events.Add(eventData);
        }

        /// <summary>
        /// RemoveAll returns how many entries matched, so the result is true when at least one was
        /// removed. If no entries ever existed, it is false.
        /// </summary>
        public bool RemoveFlareOnEventByType(EventVentSettingType type)
        {
            return Events.RemoveAll(evenData => evenData.EventType == type) > 0 ? true : false;
        }
        public bool RemoveFlareOnEventByTypeAndDisplayName(EventVentSettingType type, string name)
        {
            return Events.RemoveAll(evenData => evenData.EventType == type && evenData.DisplayName == name) > 0 ? true : false;
        }
        public void CloneFlareOnEvents(ObservableCollection<EventDataClass> cloneEvents)
        {
            cloneEvents.Clear();
            // A null list is treated as empty, so the target collection is still cleared and ends
            // up empty.
            foreach (EventDataClass evenData in Events ?? new List<EventDataClass>())
            {
                // Only these four properties are carried over. Each entry is a new object, so
                // editing the clone leaves the stored entries untouched.
                EventDataClass newData = new EventDataClass { AppName = evenData.AppName, DisplayName = evenData.DisplayName, EventType = evenData.EventType, Selected = evenData.Selected };
                cloneEvents.Add(newData);
            }
        }

        public void ReplaceAllFlareOnEvents(ObservableCollection<EventDataClass> flareOnEvents)
        {
            if (Events == null)
            {
                Events = new List<EventDataClass>();
            }

            // Clearing before copying makes the stored list match flareOnEvents exactly.
            // Duplicates in the source are kept as duplicates.
            Events.Clear();
            foreach (EventDataClass eventData in flareOnEvents)
            {
                EventDataClass newData = new EventDataClass { AppName = eventData.AppName, DisplayName = eventData.DisplayName, EventType = eventData.EventType, Selected = eventData.Selected };
                Events.Add(newData);

            }
        }
    }
}

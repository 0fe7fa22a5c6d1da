/*
 * Defines the active-venting service contract. It offers read-only views of the current venting
 * settings, factory methods that turn edited settings into comparable commands, and operations
 * that edit the list of flare-on events. ObjectFactory assigns ProfileService when it builds the
 * implementation.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GarriVel.ThermalControls.Communication;
using GarriVel.ThermalControls.Communication.Classes;
using GarriVel.ThermalControls.Communication.Enums;
using GarriVel.ThermalControls.Domain.Classes;
using GarriVel.ThermalControls.Domain.Profiles;

namespace GarriVel.ThermalControls.Domain
{
    public interface ActiveVentingService
    {

        string PCModel { get; }

        ProfileService ProfileService { get; set; }
        bool ActiveVentingHasFixedPosition { get; }
        int ActiveVentingPosition { get; }
        bool ActiveVentingHasFlareUpVentFan { get; }
        bool ActiveVentingHasTriggerPoint { get; }
        int Percentage { get; }
        string FanId { get; }
        bool ActiveVentingHasFlareOnEvents { get; }

        List<EventDataClass> FlareOnEvents { get; }

        /// <summary>
        /// Each New...Command method returns an EquatableCommand, so a caller can compare it with
        /// other commands or hold it in a CommandContainer before calling Execute.
        /// </summary>
        EquatableCommand NewActiveVentingFixedPositionCommand(bool isFixed, int position);
        EquatableCommand NewActiveVentingPowerOnBehaviorCommand(bool isFlareUpVentFan);
        EquatableCommand NewActiveVentingUseFanSpeedCommand(bool IsOpenVent, string Fan, int Percentage);

        EquatableCommand NewActiveVentingFlareOnEventsCommand(bool isFlareOnEvents, ObservableCollection<EventDataClass> flareOnEvents);

        void Refresh();
        void InsertFlareOnEvent(EventDataClass eventData);

        bool RemoveFlareOnEventByType(EventVentSettingType type);
        bool RemoveFlareOnEventByTypeAndDisplayName(EventVentSettingType type, string name);

        void FlareOnEventsChanged();

        void CloneFlareOnEvents(ObservableCollection<EventDataClass> classes);
    }
}

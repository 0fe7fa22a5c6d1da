/*
 * Interfaces that split active-venting settings into parts: a fixed vent position, flaring on
 * listed events, flaring at power-on, and fan-speed monitoring. Each part pairs a boolean switch
 * with the values it governs, and ActiveVentingController's setters take the fixed-position,
 * power-on and fan-speed parts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using GarriVel.ThermalControls.Communication.Classes;
using GarriVel.ThermalControls.Communication.Enums;


namespace GarriVel.ThermalControls.Communication.ActiveVenting
{
    public interface ActiveVentingFixedPosition
    {
        /// <summary>
        /// The vent positions of the venting page's slider, from 1 (closed) to 3 (open).
        /// </summary>
        public enum Positions { Closed = 1, Half = 2, Open = 3 }

        bool ShouldBeFixed { get; set; }
        /// <summary>
        /// Typed as int, not Positions, so a cast is needed to compare it with the enum's values 1
        /// to 3.
        /// </summary>
        int Position { get; set; }
    }

    public interface ActiveVentingFlareOnEvents
    {
        bool ShouldFlareOnEvents { get; set; }
        /// <summary>
        /// Events is a List, while the clone and replace methods take an ObservableCollection.
        /// </summary>
        List<EventDataClass> Events { get; set; }
        void InsertFlareOnEvent(EventDataClass eventData);
        bool RemoveFlareOnEventByType(EventVentSettingType type);
        bool RemoveFlareOnEventByTypeAndDisplayName(EventVentSettingType type, String name);
        void CloneFlareOnEvents(ObservableCollection<EventDataClass> classes);
        void ReplaceAllFlareOnEvents(ObservableCollection<EventDataClass> classes);        
    }

    public interface ActiveVentingPowerOnBehavior
    {
        bool ShouldFlareUpVentsAndFans { get; set; }
    }

    public interface ActiveVentingUseFanSpeed
    {
        bool ShouldMonitorFanSpeed { get; set; }
        string Fan { get; set; }
        int PercentageTriggerPoint { get; set; }
        /// <summary>
        /// The RPM values are ushort, so 0 to 65535; PercentageTriggerPoint is an int whose type
        /// sets no range.
        /// </summary>
        ushort RPMTriggerPoint { get; set; }
        ushort MinimumRPM { get; set; }
        ushort MaximumRPM { get; set; }

    }
}

using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication.ActiveVenting;
using System.Collections.Generic;
using GarriVel.ThermalControls.ModelResources;
using GarriVel.ThermalControls.Communication.Classes;
using System.Collections.ObjectModel;
namespace GarriVel.ThermalControls.Domain.Profiles
{


    /// <summary>
    /// This is the service interface for operaitons on a profile.
    /// 
    /// The profile provides a level of abstraction to the operations
    /// that are performed with the master io board. 
    /// </summary>
    public interface ProfileService
    {

        /// <summary>
        /// Gets the model name.
        /// </summary>
        /// <value>The model.</value>
        string Model { get; }
        /// <summary>
        /// Gets the configuration name.
        /// </summary>
        /// <value>The configuration.</value>
        string Configuration { get; }

        /// <summary>
        /// Gets the active venting fixed position.
        /// This gives you an updated flag to determine if the vent was fixed or not
        /// </summary>
        /// <value>The active venting fixed position.</value>
        ActiveVentingFixedPosition ActiveVentingFixedPosition { get; set; }

        /// <summary>
        /// Gets or sets the active venting power on behavior.
        /// This semantic only applies to systems with embedded
        /// NDID cards. When the profile is written, the NDID card
        /// will determine which vents to open/fan to use and when to
        /// execute this command.
        /// </summary>
        /// <value>The active venting power on behavior.</value>
        ActiveVentingPowerOnBehavior ActiveVentingPowerOnBehavior { get; set; }

        /// <summary>
        /// Gets or sets the active venting use fan speed.
        /// </summary>
        /// <value>The active venting use fan speed.</value>
        ActiveVentingUseFanSpeed ActiveVentingUseFanSpeed { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating if the active venting 
        /// profile should flare vents on events.
        /// </summary>
        /// <value>The active venting flare vents on events.</value>
        ActiveVentingFlareOnEvents ActiveVentingFlareVentsOnEvents { get; set; }

        /// <summary>
        /// Gets a value indicating if the profile service holds an active profile
        /// </summary>
        /// <value><c>true</c> if [holds active profile]; otherwise, <c>false</c>.</value>

        bool HoldsActiveProfile { get; set; }


        /// <summary>
        /// Gets a value indicating whether this instance supports venting.
        /// systems with embedded NDID boards do not support venting.
        /// there are no vents on these systems.
        /// 
        /// systems with fans/vents value will be true
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance supports venting; otherwise, <c>false</c>.
        /// </value>
        bool SupportsVenting { get; }

        /// <summary>
        /// Gets the thermal system sensors.
        /// </summary>
        /// <value>The sensors.</value>
        List<SensorID> Sensors { get; }

        /// <summary>
        /// Gets the fan control mode.
        /// </summary>
        /// <value>The fan control mode.</value>
        FanMode FanControlMode { get; }

        /// <summary>
        /// Gets or sets the flare on events.
        /// When these events are flagged in the profile as active
        /// then when these events are established, vents will be open
        /// 
        /// Enables the concetp of active cooling
        /// </summary>
        /// <value>The flare on events.</value>
        List<EventDataClass> FlareOnEvents { get; }

        /// <summary>
        /// gets/sets the polling value. in milliseconds
        /// </summary>
        /// <value>The polling value.</value>
        int PollingValue { get; set;  }

        /// <summary>
        /// Sets the active venting fixed position.
        /// this is used when specifing a fixed position in the venting profiilng
        /// 
        /// There are two vent devices, this feature lets you select one
        /// (or both) to be in fixed position, not affected by environmental
        /// conditions - temperature sensors
        /// </summary>
        /// <param name="shouldBeFixed">if set to <c>true</c> [should be fixed].</param>
        /// <param name="position">The position.</param>
        void SetActiveVentingFixedPosition(bool shouldBeFixed, int position);

        /// <summary>
        /// Sets the active venting power on behavior.
        /// once this is set, the profile written to the board should allow
        /// the NDID card to open vents (when possible) as well as open fan
        /// fully to their approprate fan to fully take advantage of
        /// the cooling power being applied to the system
        /// </summary>
        /// <param name="shouldFlareUpVentsAndFans">if set to <c>true</c> [should flare up vents and fans].</param>
        void SetActiveVentingPowerOnBehavior(bool shouldFlareUpVentsAndFans);

        /// <summary>
        /// Sets the active venting use fan speed.
        /// This is used with the embedded NDID series.
        /// If this feature is enabled, once power up has been assetained,
        /// then this feature enables (when possible) to open fans to 100% over the 
        /// selected fan 
        /// </summary>
        /// <param name="shouldMonitorFanSpeed">if set to <c>true</c> [should monitor fan speed].</param>
        /// <param name="fan">The fan.</param>
        /// <param name="percentageTriggerPoint">The percentage trigger point.</param>
        void SetActiveVentingUseFanSpeed(bool shouldMonitorFanSpeed, string fan, int percentageTriggerPoint);

        /// <summary>
        /// Sets the active venting flare on events.of type model, config and thermal event
        /// </summary>
        /// <param name="shouldFareOnEvents">if set to <c>true</c> [should fare on events].</param>
        /// <param name="flareOnEvents">The vent data.</param>
        void SetActiveVentingFlareOnEvents(bool shouldFareOnEvents, ObservableCollection<EventDataClass> flareOnEvents);

        /// <summary>
        /// Refrehes the current profile.
        /// this is used to refresh the profile as data may have changed
        /// outsize of the current domain of this profile. 
        /// </summary>
        void RefrehCurrentProfile();

        /// <summary>
        /// Reads the sensors.
        /// </summary>
        Dictionary<SensorID, double> ReadSensors();

        /// <summary>
        /// Reads the fans read only.
        /// 
        /// </summary>
        Dictionary<FanID, ThermalElement> ReadFansReadOnly();
        /// <summary>
        /// Reads the fans settable.
        /// 
        /// This is used with Embedded NDID models only.
        /// </summary>
        Dictionary<FanID, ThermalElement> ReadFansWritable();
        /// <summary>
        /// Gets the fan for the index specified.
        /// </summary>
        /// <param name="FanID">The Fan ID.</param>
        FanData GetFan(string FanID);
        /// <summary>
        /// Sets the fan setting in the profile for the fan.
        /// </summary>
        /// <param name="Fan">The fan.</param>
        void SetThermalControlFanSetting(FanData Fan);
        /// <summary>
        /// Sets the fan control mode.
        /// 
        /// This is independent of the profile being applied to the board
        /// </summary>
        void SetFanControlMode(FanMode fanControlMode);
        /// <summary>
        /// this will check the profile settins and update the profile
        /// </summary>
        void CheckedActiveVenting();

        void HookupExecuteEvent();

        void Init();

        /// <summary>
        /// Adds a single entry to FlareOnEvents. The property has no setter, so entries go in
        /// through this method or through direct edits to the returned List.
        /// </summary>
        void InsertFlareOnEvent(EventDataClass eventData);

        /// <summary>
        /// Removes entries matched by event type alone. It is broader than the overload below,
        /// which also requires a matching display name. The bool result is returned to the caller
        /// for the outcome of the removal.
        /// </summary>
        bool RemoveFlareOnEventByType(Communication.Enums.EventVentSettingType type);

        /// <summary>
        /// Narrower than removal by type, because both the type and the display name must match.
        /// This lets several events of one type be told apart.
        /// </summary>
        bool RemoveFlareOnEventByTypeAndDisplayName(Communication.Enums.EventVentSettingType type, string name);

        /// <summary>
        /// FlareOnEvents is exposed as a plain List, which raises no change notifications, so
        /// callers that edit it directly need this call to announce the change.
        /// </summary>
        void FlareOnEventsChanged();

        /// <summary>
        /// Takes the ObservableCollection form used by SetActiveVentingFlareOnEvents, not the List
        /// type of FlareOnEvents, so the two collection types meet here.
        /// </summary>
        void CloneFlareOnEvents(ObservableCollection<EventDataClass> classes);

        /// <summary>
        /// This is a second way to write the polling interval alongside the PollingValue setter.
        /// Per the property's comment, the value is in milliseconds.
        /// </summary>
        void SetPollingValue(int pollingValue);
    }
}

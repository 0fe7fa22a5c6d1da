/*
 * Builds the command objects for venting and thermal-control settings. Each factory method creates
 * a concrete command, copies its arguments onto it and attaches the shared ProfileService from
 * ProfileServiceFactory before returning it typed as EquatableCommand. The first call to any of
 * these methods therefore creates and initialises that shared service if it does not yet exist, so
 * a command never carries a null ProfileService.
 */
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication.Classes;
using GarriVel.ThermalControls.Domain.Classes;
using GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;
using GarriVel.ThermalControls.ModelResources;

namespace GarriVel.ThermalControls.Domain
{
    public class CommandFactory
    {
        /// <summary>
        /// isFixed and position map directly onto ShouldBeFixed and Position.
        /// </summary>
        public static EquatableCommand NewActiveVentingFixedPosition(bool isFixed, int position)
        {
            ActiveVentingFixedPositionCommand command = new ActiveVentingFixedPositionCommand();
            command.ShouldBeFixed = isFixed;
            command.Position = position;
            command.ProfileService = ProfileServiceFactory.ProfileService;

            return command;
        }

        /// <summary>
        /// The flag becomes ShouldFlareUpVentsAndFans on the command.
        /// </summary>
        public static EquatableCommand NewActiveVentingPowerOnBehaviorCommand(bool isFlareUpVentFan)
        {
            ActiveVentingPowerOnBehaviorCommand flareUpVentFanCommand = new ActiveVentingPowerOnBehaviorCommand();
            flareUpVentFanCommand.ShouldFlareUpVentsAndFans = isFlareUpVentFan;       
            flareUpVentFanCommand.ProfileService = ProfileServiceFactory.ProfileService;
            return flareUpVentFanCommand;
        }

        /// <summary>
        /// isOpenVent is stored as ShouldMonitorFanSpeed, and percentage becomes
        /// PercentageTriggerPoint for the named fan.
        /// </summary>
        public static EquatableCommand NewActiveVentingUseFanSpeedCommand(
                                                        bool isOpenVent, string fan, int percentage)
        {            
            ActiveVentingUseFanSpeedCommand command = new ActiveVentingUseFanSpeedCommand();
            command.ShouldMonitorFanSpeed = isOpenVent;
            command.Fan = fan;
            command.PercentageTriggerPoint = percentage;
            command.ProfileService = ProfileServiceFactory.ProfileService;
            return command;
        }

        /// <summary>
        /// The collection reference itself is stored on the command, so later edits to that
        /// collection are visible through the command.
        /// </summary>
        public static EquatableCommand NewActiveVentingFlareOnEventsCommand(
            bool isFareOnEvents, 
            System.Collections.ObjectModel.ObservableCollection<GarriVel.ThermalControls.Communication.Classes.EventDataClass> flareOnEvents)
        {
            var command = new ActiveVentingFlareOnEventsCommand();
            command.ShouldFareOnEvents = isFareOnEvents;
            command.FlareOnEvents = flareOnEvents;
            command.ProfileService = ProfileServiceFactory.ProfileService;
            return command;
        }

        /// <summary>
        /// Wraps a single fan's settings in a ThermalControlFanSettingCommand.
        /// </summary>
        public static EquatableCommand NewThermalControlSettingCommand(FanData Fan)
        {
            var command = new ThermalControlFanSettingCommand();
            command.Fan = Fan;
            command.ProfileService = ProfileServiceFactory.ProfileService;
            return command;
        }

        /// <summary>
        /// Carries the requested manual or automatic fan mode together with the service it will act
        /// on.
        /// </summary>
        public static EquatableCommand NewFanControlModeCommand(FanMode fanControlMode)
        {
            var command = new FanControlModeCommand();
            command.FanControlMode = fanControlMode;
            command.ProfileService = ProfileServiceFactory.ProfileService;
            return command;
        }
    }
}

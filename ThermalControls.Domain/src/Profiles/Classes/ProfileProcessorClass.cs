/*
 * Applies a profile to the hardware. ExecuteThermals sets the fan mode and, in manual mode, sets
 * fixed speeds or registers fans for curve control. ExecuteVenting pushes the venting settings.
 * ExecuteOnFlareUpEventsData starts or stops an application-launch hook that flares the vents when
 * a listed application starts. Curve fans sit in FanCurveList and are re-evaluated on each thermal
 * monitor update, with FanCurveListFlag serialising access between monitor events and profile
 * application. Init starts the monitor with the polling interval read by
 * SettingsRegistryDataReader and initialises the watcher. Release stops the hook, releases the
 * watcher, stops the monitor and disposes the communication service.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.ModelResources;
using GarriVel.ThermalControls.Communication;
using GarriVel.ThermalControls.Domain.Classes;
using GarriVel.ThermalControls.Tools;
using GarriVel.ThermalControls.Tools.Classes;
using GarriVel.ThermalControls.Communication.Enums;
using GarriVel.ThermalControls.Communication.Classes;
using GarriVel.CommandCenter.RemotingService.Domain;
using GarriVel.CommandCenter.RemotingService.Domain.Classes;

namespace GarriVel.ThermalControls.Domain.Profiles.Classes
{
    class ProfileProcessorClass : ProfileProcessor, ThermalProfileProcessor, VentingProfileProcessor, FlareUpEventsProfileProcessor
    {        
        private readonly object FanCurveListFlag = new object();

        public CommunicationService CommunicationService;
        public ThermalMonitorHolder ThermalMonitorHolder;
        public ApplicationLaunchWatcherHolder ApplicationLaunchWatcherHolder;
        /// <summary>
        /// The list is static, so every instance shares the same application names. It is replaced
        /// whole on each ExecuteOnFlareUpEventsData call.
        /// </summary>
        private static List<string> VentingApplications = new List<string>();
        private readonly List<FanData> FanCurveList;
        /// <summary>
        /// Records whether the hook is running, so StartHookService and StopHookService are called
        /// only when the state changes.
        /// </summary>
        private bool started;
        public ProfileProcessorClass()
        {
            CommunicationService = ObjectFactory.NewCommunicationService();
            ThermalMonitorHolder = ObjectFactory.NewThermalMonitorHolder();
            // Subscribing here means curve fans are re-evaluated on every monitor update from
            // construction onward.
            ThermalMonitorHolder.MonitorUpdated += FanCurveMonitor_Updated;
            ApplicationLaunchWatcherHolder = ObjectFactory.NewApplicationLaunchWatcherHolder();
            FanCurveList = new List<FanData>();
        }

        public bool Verified(Profile profile)
        {
            // An Unknown device configuration never verifies. Otherwise the profile's parsed
            // configuration flags must equal the device's configuration exactly.
            return CommunicationService.ThermalConfiguration != ThermalConfiguration.Unknown &&
                   CommunicationService.ThermalConfiguration == ThermalConfigurationParser(profile.Configuration);
        }

        public void Init()
        {
            SettingsRegistryDataReader settingsDataReader = new SettingsRegistryDataReader();
            ThermalMonitorHolder.InitMonitor(settingsDataReader.Read().PollingInterval);
            ApplicationLaunchWatcherHolder.InitWatcher();
        }

        public void Release()
        {
            if (started)
            {
                ApplicationLaunchWatcherHolder.StopHookService(Watcher_ApplicationLaunchedEvent);
                started = false;
            }
            ApplicationLaunchWatcherHolder.ReleaseWatcher(Watcher_ApplicationLaunchedEvent);
            ThermalMonitorHolder.StopMonitor();
            CommunicationService.Dispose();
        }

        public void ExecuteVenting(Profile profile)
        {
            if (!CommunicationService.IsChassisSupportingVenting)
            {
                return;
            }
            if (profile != null)
            {
                CommunicationService.SetActiveVentingFixedPosition(profile.ActiveVentingFixedPosition);
                CommunicationService.SetActiveVentingUseFanSpeed(profile.ActiveVentingUseFanSpeed);
                CommunicationService.SetActiveVentingPowerOnBehavior(profile.ActiveVentingPowerOnBehavior);
            }
        }

        public void ExecuteThermals(Profile profile)
        {
            // Switching to automatic drops all curve fans, so monitor updates stop sending speeds
            // for them.
            if (profile.FanControlMode == FanMode.Automatic)
            {
                CleanFanList();
            }
            // The mode is sent before any manual speeds are applied.
            CommunicationService.SetFanControlMode(profile.FanControlMode);
            if (profile.FanControlMode == FanMode.Manual)
            {
                UpdateFanSetting(profile);
            }
        }

        public void ExecuteOnFlareUpEventsData(Profile profile)
        {
            if (!CommunicationService.IsChassisSupportingVenting)
            {
                return;
            }
            if(profile.ActiveVentingFlareOnEvents.Events == null)
            {
                return;
            }

            // Only selected events of type AppLaunch contribute names. The list is replaced even
            // when the hook ends up stopped.
            VentingApplications = profile.ActiveVentingFlareOnEvents.Events
                .Where(e => e.Selected && e.EventType == EventVentSettingType.AppLaunch).Select(e=>e.AppName).ToList();

            // The hook runs only when there is at least one application and flaring on events is
            // enabled; otherwise it is stopped if it was running.
            if (VentingApplications.Count > 0 && profile.ActiveVentingFlareOnEvents.ShouldFlareOnEvents)
            {
                if (!started)
                {
                    ApplicationLaunchWatcherHolder.StartHookService(Watcher_ApplicationLaunchedEvent);
                    started = true;
                }
            }
            else
            {
                if (started)
                {
                    ApplicationLaunchWatcherHolder.StopHookService(Watcher_ApplicationLaunchedEvent);
                    started = false;
                }
            }
        }

        private void UpdateFanSetting(Profile profile)
        {
            // Clearing first means each apply rebuilds the curve list from scratch. Only fans with
            // the Write flag receive a speed.
            CleanFanList();
            foreach (FanData fan in profile.Fans)
            {
                if ((fan.FanAttributes & FanAttribute.Write) != 0)
                {
                    if (fan.FanSpeedSettings.FanSpeedMode == FanSpeedMode.Fixed)
                    {
                        // A fixed fan gets DefaultFixedRPMPerc once. Any other mode puts the fan
                        // on the curve list, evaluates it now, and evaluates it again on each
                        // monitor update.
                        CommunicationService.SetFixedFanSpeed(fan.FanID, fan.FanSpeedSettings.DefaultFixedRPMPerc);
                    }
                    else
                    {
                        MonitoringFanUseCurveSetting(fan);
                    }
                }
            }
        }

        private void CleanFanList()
        {
            // Exceptions inside the block are swallowed, so the Exit call below is always reached.
            System.Threading.Monitor.Enter(FanCurveListFlag);
            try
            {
                foreach (FanData fan in FanCurveList)
                {
                    // Each curve fan's attached sensor is removed from the monitor.
                    // AttachedToSensor must hold a value.
                    ThermalMonitorHolder.RemoveSensor(fan.AttachedToSensor.Value);
                }
                FanCurveList.Clear();
            }
            catch { }
            System.Threading.Monitor.Exit(FanCurveListFlag);
        }

        private void FanCurveMonitor_Updated(object sender, EventArgs e)
        {
            // Waits at most 500 ms for the lock. If profile application holds it longer, this
            // update is skipped instead of blocking the monitor.
            if (!System.Threading.Monitor.TryEnter(FanCurveListFlag, 500))
            {
                return;
            }
            try
            {
                foreach (FanData fan in FanCurveList)
                {
                    UpdateFanSpeed(fan);
                }
            }
            catch { }
            System.Threading.Monitor.Exit(FanCurveListFlag);
        }

        private void MonitoringFanUseCurveSetting(FanData Fan)
        {
            System.Threading.Monitor.Enter(FanCurveListFlag);
            try
            {
                FanCurveList.Add(Fan);
                UpdateFanSpeed(Fan);
            }
            catch { }
            System.Threading.Monitor.Exit(FanCurveListFlag);
        }

        private void UpdateFanSpeed(FanData Fan)
        {
            // An invalid sensor reading leaves the fan's last speed unchanged.
            ThermalElement thermalElement = ThermalMonitorHolder.GetSensorTemperature(Fan.AttachedToSensor.Value);
            if (thermalElement.IsValid)
            {
                System.Windows.Point init = new System.Windows.Point(Fan.FanSpeedSettings.InitialTemp, Fan.FanSpeedSettings.InitialRPMPerc);
                System.Windows.Point mid = new System.Windows.Point(Fan.FanSpeedSettings.MiddleTemp, Fan.FanSpeedSettings.MiddleRPMPerc);
                System.Windows.Point final = new System.Windows.Point(Fan.FanSpeedSettings.FinalTemp, Fan.FanSpeedSettings.FinalRPMPerc);
                // Three (temperature, percent) points define the curve, and the evaluator maps the
                // current temperature to a percentage. The int cast truncates, so 42.9 becomes 42.
                double percValue = FanCurveEvaluator.EvaluateFromTemperatureInCelsio(init, mid, final, thermalElement.GetValue());
                CommunicationService.SetFixedFanSpeed(Fan.FanID, (int)(percValue)); // casting should be ok becasues fan curve can't be negative
            }
        }

        private ThermalConfiguration ThermalConfigurationParser(string configuration)
        {
            // Flags from each space-separated token are ORed together. A token that does not parse
            // as a ThermalConfiguration name adds the Unknown flag instead.
            byte configurationValue = 0;
            string[] configurationStrings = configuration.Split(' ');
            foreach (string configurationString in configurationStrings)
            {
                try
                {
                    configurationValue |= (byte)((ThermalConfiguration)Enum.Parse(typeof(ThermalConfiguration), configurationString, true));
                }
                catch
                {
                    configurationValue |= (byte)(ThermalConfiguration.Unknown);
                }
            }
            return (ThermalConfiguration)configurationValue;
        }

        private void Watcher_ApplicationLaunchedEvent(object sender, ApplicationLaunchedEventArgs e)
        {
            if (VentingApplications != null)
            {
                // List.Contains uses exact, case-sensitive string equality, so the launched
                // application's name must match a stored name exactly.
                if (VentingApplications.Contains(e.Application))
                {
                    CommunicationService.FlareUpVents();
                }
            }
        }
    }
}

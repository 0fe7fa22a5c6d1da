using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Cyberel.GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;
using GarriVel.CommandCenter.RemotingService.Domain;
using GarriVel.CommandCenter.RemotingService.Domain.Classes;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication.Classes;
using GarriVel.ThermalControls.Communication.Enums;
using GarriVel.ThermalControls.Domain;
using GarriVel.ThermalControls.Domain.Classes;
using GarriVel.ThermalControls.Domain.Profiles;
using GarriVel.ThermalControls.Domain.Profiles.Classes;
using GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;
using GarriVel.ThermalControls.ModelResources;
using Xunit;

namespace GarriVel.Tests
{
    /// <summary>
    /// The thermal domain (ThermalControls.Domain) as the plug-in and the controller join it, against the 0x513 board
    /// stand-in set up as a desktop chassis (vents) with the thermal configuration SystemPerformance
    /// + CoolOrQuiet. GarriVel.MasterIOBoard.Communication.PID0x513's Hid keeps one board per AppDomain, so the scenarios run in an AppDomain
    /// of their own, started as the controller starts and stopped at the end (not unloaded: Mono
    /// then fails to bind the board API in the test's own domain).
    /// </summary>
    public class ThermalTests : IClassFixture<ThermalDomain>
    {
        readonly ThermalDomain domain;

        public ThermalTests(ThermalDomain domain)
        {
            this.domain = domain;
        }

        [Fact] public void A_new_profile_is_built_from_the_boards_model_and_configuration() { domain.Run(nameof(ThermalScenarios.NewProfile)); }
        [Fact] public void Profiles_are_switched_saved_made_active_and_deleted() { domain.Run(nameof(ThermalScenarios.SwitchSaveDelete)); }
        [Fact] public void A_profile_exported_to_atp_is_imported_back_and_one_of_another_machine_is_refused() { domain.Run(nameof(ThermalScenarios.ExportImport)); }
        [Fact] public void Manual_mode_and_a_fixed_fan_speed_reach_the_board() { domain.Run(nameof(ThermalScenarios.FixedFanSpeed)); }
        [Fact] public void The_fan_curve_loop_sets_the_speed_the_curve_gives_for_the_sensor_temperature() { domain.Run(nameof(ThermalScenarios.FanCurveLoop)); }
        [Fact] public void The_active_venting_settings_reach_the_board() { domain.Run(nameof(ThermalScenarios.Venting)); }
        [Fact] public void The_monitor_reports_sensor_and_fan_values() { domain.Run(nameof(ThermalScenarios.Monitor)); }
        [Fact] public void The_vents_flare_when_a_chosen_application_starts() { domain.Run(nameof(ThermalScenarios.FlareOnLaunch)); }
        [Fact] public void The_vents_flare_when_the_service_controllers_watcher_reports_a_chosen_application() { using (new ServiceControllerRun("Pro")) domain.Run(nameof(ThermalScenarios.FlareOnServedLaunch)); }
        [Fact] public void The_command_container_drops_a_change_back_to_the_profiles_value() { domain.Run(nameof(ThermalScenarios.CommandContainer)); }
        [Fact] public void Only_profiles_of_the_boards_configuration_are_verified() { domain.Run(nameof(ThermalScenarios.Verified)); }

        /// <summary>
        /// GarriVel.ThermalControls.Communication.PID0x519's fan-curve upgrade on the 0x519 board, plugged in for it, in an AppDomain of its own
        /// where nothing else opens a board.
        /// </summary>
        [Fact]
        public void Fan_curve_data_is_written_to_the_0x519_board_and_checked_by_its_crc()
        {
            ThermalDomain.Isolated(nameof(ThermalScenarios.FanCurveUpgrade), () => ThermalBoards.Plug(0x519, 1), () => ThermalBoards.Plug(0x519, 0));
        }

        [Fact]
        public void The_0x519_chassis_vents_by_the_chassis_type_its_board_reports_and_reads_its_configuration_again_after_a_failed_read()
        {
            ThermalDomain.Isolated(nameof(ThermalScenarios.Chassis0x519), () => ThermalBoards.Plug(0x519, 1), () => ThermalBoards.Plug(0x519, 0));
        }
    }

    /// <summary>
    /// The AppDomain the scenarios run in; the 0x513 board reports a desktop chassis meanwhile.
    /// </summary>
    public class ThermalDomain : IDisposable
    {
        readonly AppDomain domain;
        readonly ThermalScenarios scenarios;

        readonly bool controllerStart;

        public ThermalDomain() : this(true) { }

        ThermalDomain(bool controllerStart)
        {
            this.controllerStart = controllerStart;
            ThermalBoards.Set(0x513, 2, 5);
            domain = AppDomain.CreateDomain("Thermal", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(ThermalScenarios).Assembly.Location) });
            scenarios = (ThermalScenarios)domain.CreateInstanceAndUnwrap(typeof(ThermalScenarios).Assembly.FullName, typeof(ThermalScenarios).FullName);
        }

        public void Run(string scenario)
        {
            string failure = scenarios.Run(scenario, controllerStart);
            if (failure != null) throw new Xunit.Sdk.XunitException(failure);
        }

        public static void Isolated(string scenario, Action before, Action after)
        {
            before();
            try
            {
                new ThermalDomain(false).Run(scenario);
            }
            finally
            {
                after();
            }
        }

        public void Dispose()
        {
            scenarios.Release();
            ThermalBoards.Set(0x513, 4, 1);
        }
    }

    /// <summary>
    /// The scenarios, run inside the thermal AppDomain. The profiles file is kept in a folder of its
    /// own.
    /// </summary>
    public class ThermalScenarios : MarshalByRefObject
    {
        bool started;

        static readonly string Folder = Path.Combine(Path.GetTempPath(), "garrivel-thermal-tests-" + Process.GetCurrentProcess().Id);

        /// <summary>
        /// Stops what the scenarios started: the monitor, the application watcher and the device
        /// discovery's plug watchers, and removes the profiles folder.
        /// </summary>
        public void Release()
        {
            Repository.Release();
            ObjectFactory.DiscoveryService.Dispose();
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }

        /// <summary>Runs one scenario; gives its failure as text (assertions do not cross AppDomains), or null.</summary>
        public string Run(string scenario, bool controllerStart)
        {
            try
            {
                if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
                Directory.CreateDirectory(Folder);
                if (controllerStart && !started)
                {
                    // As the controller does once at its start: the monitor and the application watcher.
                    ((ProfileReaderClass)((ProfileRepositoryClass)ProfileRepositoryFactory.ProfileRepositoryforAPP).ProfileReader).CommonApplicationData = Folder;
                    Repository.Init();
                    started = true;
                }
                GetType().GetMethod(scenario).Invoke(this, null);
                return null;
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                return e.InnerException.ToString();
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }

        static ProfileRepository Repository
        {
            get { return ProfileRepositoryFactory.ProfileRepositoryforAPP; }
        }

        /// <summary>Starts from an empty profiles file: Default is created from the board and made active.</summary>
        static void FreshProfiles()
        {
            string file = Repository.GetProfileReaderFilePath();
            if (File.Exists(file)) File.Delete(file);
            Repository.RefreshProfiles();
        }

        public void NewProfile()
        {
            FreshProfiles();
            Repository.NewProfile("Gaming");

            Profile profile = Repository.CurrentProfile;
            Assert.Equal("Gaming", profile.Name);
            Assert.Equal("DESKTOP", profile.Model);
            Assert.Equal("SystemPerformance CoolOrQuiet", profile.Configuration);
            Assert.Equal("CPU_FAN GFX_FAN SYS_FAN", string.Join(" ", profile.Fans.Select(fan => fan.FanID)));
            Assert.Equal("AMBIENT_SENSOR5 BOARD_SENSOR1 BOARD_SENSOR2", string.Join(" ", profile.Sensors));
            Assert.Equal(FanMode.Automatic, profile.FanControlMode);
            Assert.Equal("CPU_FAN", profile.ActiveVentingUseFanSpeed.Fan);
            Assert.True(profile.ActiveVentingPowerOnBehavior.ShouldFlareUpVentsAndFans);
            Assert.Single(Repository.Profiles, p => p.Name == "Default");
        }

        public void SwitchSaveDelete()
        {
            FreshProfiles();
            Repository.NewProfile("Quiet");
            Repository.CurrentProfile.FanControlMode = FanMode.Manual;
            Repository.MakeCurrentAsActive();
            Repository.SaveProfile();

            Repository.RefreshProfiles();
            Assert.Equal(new[] { "Default", "Quiet" }, Repository.Profiles.Select(p => p.Name));
            Assert.Equal("Quiet", Repository.ActiveProfile.Name);
            Assert.Equal(FanMode.Manual, Repository.ActiveProfile.FanControlMode);
            Assert.True(Repository.IsManualFanSetting);

            Repository.CurrentProfile = Repository.GetActiveProfile("default");
            Assert.False(Repository.IsManualFanSetting);
            Repository.CurrentProfile = Repository.GetActiveProfile("Quiet");
            Repository.DeleteCurrentProfile();
            Assert.Equal("Default", Repository.ActiveProfile.Name);
            Assert.Equal("Default", Repository.CurrentProfile.Name);
            Repository.SaveProfile();

            Repository.RefreshProfiles();
            Assert.Equal(new[] { "Default" }, Repository.Profiles.Select(p => p.Name));
            Assert.Equal("Default", Repository.ActiveProfile.Name);
            Assert.False(Repository.ValidateNewProfileName("DEFAULT"));
        }

        public void ExportImport()
        {
            FreshProfiles();
            Repository.NewProfile("Travel");
            Profile travel = Repository.CurrentProfile;
            travel.ActiveVentingFixedPosition.ShouldBeFixed = true;
            travel.ActiveVentingFixedPosition.Position = 3;
            travel.ActiveVentingFlareOnEvents.InsertFlareOnEvent(new EventDataClass { EventType = EventVentSettingType.AppLaunch, AppName = "/usr/bin/game", DisplayName = "game", Selected = true });
            string atp = Path.Combine(Folder, "travel.atp");

            ProfileExporter exporter = ProfileExporterFactory.NewProfileExporter(Repository);
            Assert.False(exporter.ValidateProfilePath(Repository.GetProfileReaderFilePath()));
            Assert.True(exporter.ValidateProfilePath(atp));
            Assert.True(exporter.ExportProfile(atp));

            ProfileImporter importer = ProfileImporterFactory.NewProfileImporter(Repository);
            Assert.True(importer.ImportProfile(atp));
            Profile imported = Repository.CurrentProfile;
            Assert.Equal("Travel_1", imported.Name);
            Assert.NotEqual(travel.Id, imported.Id);
            Assert.True(imported.ActiveVentingFixedPosition.ShouldBeFixed);
            Assert.Equal(3, imported.ActiveVentingFixedPosition.Position);
            Assert.Equal("/usr/bin/game", imported.ActiveVentingFlareOnEvents.Events.Single().AppName);
            Assert.Equal(travel.Fans.Select(f => f.FanSpeedSettings.InitialTemp), imported.Fans.Select(f => f.FanSpeedSettings.InitialTemp));

            string other = Path.Combine(Folder, "other.atp");
            File.WriteAllText(other, File.ReadAllText(atp).Replace(">DESKTOP<", ">LAPTOP<").Replace(">SystemPerformance CoolOrQuiet<", ">LowPower<"));
            int count = Repository.Profiles.Count;
            Assert.False(importer.ImportProfile(other));
            Assert.Equal(count, Repository.Profiles.Count);
        }

        public void FixedFanSpeed()
        {
            FreshProfiles();
            Profile profile = Repository.ActiveProfile;
            profile.FanControlMode = FanMode.Manual;
            profile.Fans.ForEach(fan => fan.FanSpeedSettings.FanSpeedMode = FanSpeedMode.Fixed);
            profile.GetFan("GFX_FAN").FanSpeedSettings.DefaultFixedRPMPerc = 35;
            long mark = BoardLog.Mark();

            Repository.ThermalExecute();

            List<string> sent = ThermalBoards.Sent(mark, "0513");
            Assert.Contains(sent, r => r.StartsWith("02 12 ") && r.Split(' ')[3] == "02");
            Assert.Contains("02 13 14 23", sent.Select(r => r.Substring(0, 11)));
            // Read-only fans are left alone.
            Assert.DoesNotContain("02 13 12", sent.Select(r => r.Substring(0, 8)));
        }

        public void FanCurveLoop()
        {
            FreshProfiles();
            Profile profile = Repository.ActiveProfile;
            profile.FanControlMode = FanMode.Manual;
            FanSpeedSettings curve = profile.GetFan("CPU_FAN").FanSpeedSettings;
            curve.FanSpeedMode = FanSpeedMode.Curve;
            curve.InitialTemp = 20; curve.InitialRPMPerc = 10;
            curve.MiddleTemp = 40; curve.MiddleRPMPerc = 50;
            curve.FinalTemp = 60; curve.FinalRPMPerc = 70;
            long mark = BoardLog.Mark();

            Repository.ThermalExecute();

            string report = ThermalBoards.WaitFor(mark, "0513", "02 13 11 ");
            double temperature = ObjectFactory.NewThermalMonitorHolder().GetSensorTemperature(SensorID.AMBIENT_SENSOR5).GetValue();
            // The parabola through (20,10), (40,50), (60,70): 10 + 2.5(t-20) - 0.025(t-20)^2.
            double expected = 10 + 2.5 * (temperature - 20) - 0.025 * (temperature - 20) * (temperature - 20);
            Assert.True(Math.Abs(Convert.ToInt32(report.Split(' ')[3], 16) - expected) <= 2, report + " at " + temperature);

            profile.FanControlMode = FanMode.Automatic;
            Repository.ThermalExecute();
        }

        public void Venting()
        {
            FreshProfiles();
            Profile profile = Repository.ActiveProfile;
            profile.ActiveVentingFixedPosition.Position = 2;
            profile.ActiveVentingUseFanSpeed.PercentageTriggerPoint = 60;
            long mark = BoardLog.Mark();

            Repository.VentingExecute();

            List<string> sent = ThermalBoards.Sent(mark, "0513");
            ushort rpm = profile.ActiveVentingUseFanSpeed.RPMTriggerPoint;
            Assert.Contains(sent, r => r.StartsWith("02 04 03"));
            Assert.Contains(sent, r => r.StartsWith("02 0B 02 01"));
            Assert.Contains(sent, r => r.StartsWith(string.Format("02 11 {0:X2} {1:X2}", rpm >> 8, rpm & 0xFF)));
            Assert.Contains(sent, r => r.StartsWith("02 04 04"));
            Assert.Contains(sent, r => r.StartsWith("02 04 05"));
        }

        public void Monitor()
        {
            ThermalMonitorHolder monitor = ObjectFactory.NewThermalMonitorHolder();
            var updated = new AutoResetEvent(false);
            monitor.InitMonitor(1);
            monitor.MonitorUpdated += (sender, e) => updated.Set();
            monitor.GetSensorTemperature(SensorID.BOARD_SENSOR2);
            monitor.GetFanRPM(FanID.SYS_FAN);

            ThermalElement temperature = null;
            GarriVel.MasterIOBoard.Communication.Core.FanElement fan = null;
            for (int update = 0; update < 5 && !(temperature != null && temperature.IsValid && fan.IsValid); update++)
            {
                Assert.True(updated.WaitOne(5000));
                temperature = monitor.GetSensorTemperature(SensorID.BOARD_SENSOR2);
                fan = (GarriVel.MasterIOBoard.Communication.Core.FanElement)monitor.GetFanRPM(FanID.SYS_FAN);
            }
            Assert.True(temperature.IsValid);
            Assert.InRange(temperature.GetValue(), 20, 90);
            Assert.True(fan.IsValid);
            Assert.InRange(fan.GetValue(), 30 * fan.GetPercentage() - 30, 30 * fan.GetPercentage() + 30);
            monitor.StopMonitor();
        }

        public void FlareOnLaunch()
        {
            FreshProfiles();
            Profile profile = Repository.ActiveProfile;
            profile.ActiveVentingFlareOnEvents.ShouldFlareOnEvents = true;
            profile.ActiveVentingFlareOnEvents.InsertFlareOnEvent(new EventDataClass { EventType = EventVentSettingType.AppLaunch, AppName = "/usr/bin/sleep", DisplayName = "sleep", Selected = true });
            Repository.ApplicationEventsToFlareUpExecute();
            long mark = BoardLog.Mark();
            try
            {
                using (Process.Start("/usr/bin/sleep", "3"))
                {
                    ThermalBoards.WaitFor(mark, "0513", "02 0B 01");
                }
            }
            finally
            {
                profile.ActiveVentingFlareOnEvents.ShouldFlareOnEvents = false;
                Repository.ApplicationEventsToFlareUpExecute();
            }
        }

        /// <summary>FlareOnLaunch with the processor's holder on the service controller's watcher, as the factory joins them while the service runs.</summary>
        public void FlareOnServedLaunch()
        {
            ApplicationLaunchWatcherHolder holder = ObjectFactory.NewApplicationLaunchWatcherHolder();
            ApplicationLaunchWatcher local = holder.ApplicationLaunchWatcher;
            holder.ApplicationLaunchWatcher = ServiceControllerRun.Served<ApplicationLaunchWatcher>("ApplicationLaunchWatcher_SERVER");
            try
            {
                FlareOnLaunch();
            }
            finally
            {
                holder.ApplicationLaunchWatcher = local;
            }
        }

        public void FanCurveUpgrade()
        {
            var device = GarriVel.ThermalControls.Communication.PID0x519.Classes.ThermalControlsCapableDeviceRepository.Instance;
            string data = Path.Combine(Folder, "fancurve.dat");
            File.WriteAllText(data, "070A141E28323C46505A646E78323C46\r\n");
            device.FanCurveDataFile = data;
            long mark = BoardLog.Mark();

            Assert.True(device.WriteFanCurve());
            Assert.Contains(ThermalBoards.Sent(mark, "0519"), r => r == "02 07 0A 14 1E 28 32 3C 46");
            Assert.Equal(7, device.GetFanCurveVersion());
        }

        public void Chassis0x519()
        {
            var device = GarriVel.ThermalControls.Communication.PID0x519.Classes.ThermalControlsCapableDeviceRepository.Instance;
            ThermalBoards.Set(0x519, 2, 5);
            Assert.True(device.SupportsVenting);
            ThermalBoards.Set(0x519, 4, 5);
            Assert.False(device.SupportsVenting);

            // The read fails while the reader has no board API.
            var reader = (GarriVel.ThermalControls.Communication.PID0x519.Classes.PersistentDataReaderClass)((GarriVel.ThermalControls.Communication.Core.ThermalControlsCapableDeviceBase)device).PersistentDataReader;
            API api = reader.API;
            reader.API = null;
            Assert.Equal(ThermalConfiguration.ERROR_NA_BIOS_READ_FAILED, device.ThermalConfiguration);
            reader.API = api;
            Assert.Equal(ThermalConfiguration.SystemPerformance | ThermalConfiguration.CoolOrQuiet, device.ThermalConfiguration);
        }

        public void CommandContainer()
        {
            FreshProfiles();
            ProfileServiceFactory.ProfileService.RefrehCurrentProfile();
            FanMode current = ProfileServiceFactory.ProfileService.FanControlMode;
            FanMode other = current == FanMode.Manual ? FanMode.Automatic : FanMode.Manual;
            CommandContainer container = new CommandContainerClass();

            container.Add(CommandFactory.NewFanControlModeCommand(other));
            container.Add(CommandFactory.NewActiveVentingFixedPosition(true, 3));
            Assert.Equal(2, container.Count);
            container.Add(CommandFactory.NewFanControlModeCommand(current));
            Assert.Equal(1, container.Count);
            Assert.IsType<ActiveVentingFixedPositionCommand>(container.Commands.Single());
        }

        public void Verified()
        {
            FreshProfiles();
            ProfileProcessor processor = ObjectFactory.NewProfileProcessor();
            Profile profile = Repository.ActiveProfile;
            Assert.True(processor.Verified(profile));

            foreach (string configuration in new[] { "SystemPerformance", "LowPower CoolOrQuiet", "Unknown" })
            {
                profile.Configuration = configuration;
                Assert.False(processor.Verified(profile));
            }
        }
    }

    /// <summary>
    /// The board stand-ins as the tests use them: what a board reports, which boards are plugged
    /// in, and what the suite sent them, read from the boards' log.
    /// </summary>
    static class ThermalBoards
    {
        [DllImport("libgarrivel-board.so", EntryPoint = "GarriVelBoardPlug")]
        public static extern void Plug(int pid, int plugged);

        /// <summary>How many SetupAPI device lists the suite asked for and has not freed.</summary>
        [DllImport("libgarrivel-board.so", EntryPoint = "GarriVelBoardOpenLists")]
        public static extern int OpenLists();

        [DllImport("libgarrivel-board.so", EntryPoint = "GarriVelBoardSet")]
        static extern void GarriVelBoardSet(int pid, int chassis, int thermal);

        /// <summary>
        /// What the boards report as chassis and thermal configuration: the board already seen is
        /// told, and the environment gives it to a board first seen later.
        /// </summary>
        public static void Set(int pid, int chassis, int thermal)
        {
            GarriVelBoardSet(pid, chassis, thermal);
            Environment.SetEnvironmentVariable("GARRIVEL_BOARD_CHASSIS", chassis == 4 ? null : chassis.ToString());
            Environment.SetEnvironmentVariable("GARRIVEL_BOARD_THERMAL", thermal == 1 ? null : thermal.ToString());
        }

        /// <summary>The reports the board of that product ID received since the mark (BoardLog.Mark), as hex bytes.</summary>
        public static List<string> Sent(long mark, string pid)
        {
            string prefix = pid + " out ";
            return BoardLog.Since(mark).Where(line => line.StartsWith(prefix)).Select(line => line.Substring(prefix.Length)).ToList();
        }

        public static string WaitFor(long mark, string pid, string start)
        {
            string report = null;
            if (Suite.WaitUntil(() => (report = Sent(mark, pid).LastOrDefault(r => r.StartsWith(start))) != null, 10000)) return report;
            throw new TimeoutException("the board " + pid + " received no " + start);
        }
    }
}

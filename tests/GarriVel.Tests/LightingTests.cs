using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GarriVel.CommandCenter.RemotingService.Domain;
using GarriVel.GalraLix.Communication;
using GarriVel.GalraLix.Controller;
using GarriVel.GalraLix.Controller.Classes;
using GarriVel.GalraLix.DeviceDiscovery;
using GarriVel.GalraLix.DeviceDiscovery.Classes;
using GarriVel.GalraLix.Tools;
using GarriVel.MasterIOBoard.Communication;
using Xunit;

namespace GarriVel.Tests
{
    /// <summary>
    /// The lighting controller (CyberelGalraLixController) on CyberelGalraLixTools: its LightsZoneController sends what
    /// it would give the boards to Sent instead. The devices are the board stand-in's (0x513, an
    /// Area-51 mainboard, and 0x518); the theme is a temporary .ath made active for the test.
    /// </summary>
    [Collection("Lighting")]
    public class LightingTests : IDisposable
    {
        const string Blue = "#FF0000FF", Green = "#FF00FF00", Red = "#FFFF0000";
        const int ZoneLed = 0, FixedLed = 5;

        /// <summary>The controller's communication service, keeping what it is asked to play.</summary>
        class RecordingService : CommunicationService
        {
            readonly CommunicationService service;
            public readonly List<Tuple<string, VisualizationData>> Sent = new List<Tuple<string, VisualizationData>>();

            public RecordingService(CommunicationService service)
            {
                this.service = service;
            }

            public GalraLixCapableDevice ChassisDevice { get { return service.ChassisDevice; } }

            public VisualizationData NewVisualizationData(ResetModifiers modifiers, int tempo, bool overridePowerStatus, List<byte[]> commands)
            {
                return service.NewVisualizationData(modifiers, tempo, overridePowerStatus, commands);
            }

            public bool SetVisualization(string productId, VisualizationData data)
            {
                lock (Sent)
                    Sent.Add(Tuple.Create(productId, data));
                return true;
            }

            public bool WriteVisualizationToEEPROM(string productId, byte slot, VisualizationData data) { return true; }
            public bool ClearVisualizationInEEPROM(string productId, byte slot) { return true; }
            public bool CanReadLigthsColors(string productId) { return false; }
            public bool LigthsAreEqualTo(string productId, List<uint> leds) { return false; }
            public void EnteringIntoS3() { }
            public void ResumingFromS3() { }
            public bool SetDimligth(bool dimLigths, DimLigthsMode mode, int brightness) { return true; }

            /// <summary>The boards' connections stay: other tests of this process share them.</summary>
            public void Dispose()
            {
            }

            public VisualizationData Last
            {
                get { lock (Sent) return Sent.Last(sent => sent.Item1 == "0513").Item2; }
            }
        }

        class RecordingController : LightsZoneController
        {
            public readonly RecordingService Service;

            public RecordingController()
            {
                CommunicationService = Service = new RecordingService(CommunicationService);
            }

            public List<Tuple<string, VisualizationData>> Sent { get { return Service.Sent; } }

            public VisualizationData Last { get { return Service.Last; } }

            public void Start()
            {
                typeof(LightsZoneController).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
            }
        }

        readonly string folder = Path.Combine(Path.GetTempPath(), "i6-lighting-" + Guid.NewGuid().ToString("N"));
        readonly string activeTheme = ApplicationSettings.ActiveTheme;
        readonly bool goDark = ApplicationSettings.GoDarkModeActive, includeFixed = ApplicationSettings.IncludeFixedZonesInGoDark, disabled = ApplicationSettings.Disabled;

        public LightingTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            ApplicationSettings.ActiveTheme = activeTheme;
            ApplicationSettings.GoDarkModeActive = goDark;
            ApplicationSettings.IncludeFixedZonesInGoDark = includeFixed;
            ApplicationSettings.Disabled = disabled;
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// A theme for device 0513: a Regular visualization with a blue zone (LED 0) and a green
        /// fixed zone (LED 5); an advanced theme also has a red one for the program "sleep".
        /// </summary>
        string writeTheme(string name, string color, bool withApplication = false)
        {
            var theme = new ThemeDataset();
            theme.Theme.AddRow(name, (int)(withApplication ? WorkingMode.Advanced : WorkingMode.Basic), 200);
            theme.Devices.AddRow(1, "0513", "Area51");
            theme.Groups.AddRow(1, "Head");
            theme.Leds.AddRow(1, ZoneLed, "led01", "Head");
            theme.Groups.AddRow(2, "Power");
            theme.Leds.AddRow(2, FixedLed, "led05", "Power");
            theme.Visualizations.AddRow(1, 1, (int)VisualizationType.Regular, "Default", "", 0);
            addZone(theme, 1, 1, 1, 1, false, color);
            addZone(theme, 2, 1, 5, 2, true, Green);
            if (withApplication)
            {
                theme.Visualizations.AddRow(2, 1, (int)VisualizationType.ApplicationChange, "sleep", "sleep.exe", 0);
                addZone(theme, 3, 2, 1, 1, false, Red);
            }
            string file = Path.Combine(folder, name + ThemeManager.ThemeExtension);
            theme.WriteXml(file);
            ApplicationSettings.ActiveTheme = file;
            return file;
        }

        static void addZone(ThemeDataset theme, int id, int visualization, int zoneId, int group, bool isFixed, string color)
        {
            theme.Zones.AddRow(id, visualization, zoneId, "zone" + id, "0", isFixed, false);
            theme.ZonesGroups.AddRow(id, group);
            theme.Actions.AddRow(id, (int)ActionEnum.Color, 0, color, color);
        }

        /// <summary>The colour (RRGGBB) the last colour command covering the LED gives it, or null.</summary>
        static string colorOf(VisualizationData data, int led)
        {
            byte[] command = data.Commands.LastOrDefault(c => c[1] == PacketConverter.COLOR && ((c[3] << 16 | c[4] << 8 | c[5]) & (1 << led)) != 0);
            return command == null ? null : string.Format("{0:X2}{1:X2}{2:X2}", command[6], command[7], command[8]);
        }

        static void waitFor(Func<bool> condition, int milliseconds = 15000)
        {
            Suite.WaitUntil(condition, milliseconds);
            Assert.True(condition());
        }

        RecordingController start()
        {
            var controller = new RecordingController();
            controller.Start();
            Assert.True(controller.EstablishThemeActive());
            return controller;
        }

        [Fact]
        public void TheActiveThemeGoesToThePresentDeviceAsColourPackets()
        {
            writeTheme("blue", Blue);
            var controller = start();
            try
            {
                VisualizationData data = controller.Last;
                Assert.Equal(ResetModifiers.RevertToDefaults, data.TransitionType);
                Assert.Equal(200, data.Tempo);
                Assert.Equal("0000FF", colorOf(data, ZoneLed));
                Assert.Equal("00FF00", colorOf(data, FixedLed));
                // The mainboard's LEDs of no zone are turned off.
                Assert.Equal("000000", colorOf(data, 10));
            }
            finally
            {
                controller.Dispose();
            }
        }

        [Fact]
        public void GoDarkWithFixedZonesIncludedTurnsEveryLedOff()
        {
            writeTheme("blue", Blue);
            ApplicationSettings.IncludeFixedZonesInGoDark = true;
            var controller = start();
            try
            {
                Assert.True(controller.SetBlackVisualization());
                Assert.Equal(ResetModifiers.RevertLightsToDefaults, controller.Last.TransitionType);
                Assert.True(controller.Last.OverridePowerStatus);
                Assert.Equal("000000", colorOf(controller.Last, ZoneLed));
                Assert.Equal("000000", colorOf(controller.Last, FixedLed));
            }
            finally
            {
                controller.Dispose();
            }
        }

        [Fact]
        public void AConfigurationUpdatedEventReloadsTheActiveThemeFromItsFile()
        {
            string file = writeTheme("blue", Blue);
            var controller = start();
            try
            {
                File.WriteAllText(file, File.ReadAllText(file).Replace(Blue, Red));
                int before = controller.Sent.Count;
                new NamedEvent("CONFIGURATION_UPDATED", false, false).Set();
                waitFor(() => controller.Sent.Count > before && colorOf(controller.Last, ZoneLed) == "FF0000");
            }
            finally
            {
                controller.Dispose();
            }
        }

        [Fact]
        public void QuickChangeMakesTheActiveThemeInThatColourKeepingTheFixedZones()
        {
            writeTheme("blue", Blue);
            bool existed = File.Exists(Path.Combine(ApplicationSettings.MyDocumentsPath, "Quick Change.ath"));
            var themes = new ControllerThemeManager(null);
            Assert.True(themes.CreateUserQuickChangeActiveThemeWithColor(Red));

            string quickChange = ApplicationSettings.ActiveTheme;
            Assert.Equal(Path.Combine(ApplicationSettings.MyDocumentsPath, "Quick Change.ath"), quickChange);
            var reloaded = new ThemeManager(null);
            Assert.Equal(LoadingThemeResult.Success, reloaded.LoadTheme(quickChange));
            Assert.All(reloaded.ThemeData.Actions, action => Assert.Equal(action.ZonesRow.Fixed ? Green : Red, action.Color1));
            Assert.True(File.Exists(Path.Combine(folder, "blue.ath")));
            if (!existed)
                File.Delete(quickChange);
        }

        [Fact]
        public void AnApplicationVisualizationTakesOverWhenItsProgramStarts()
        {
            writeTheme("advanced", Blue, withApplication: true);
            var controller = new RecordingController();
            ApplicationLaunchWatcherControllerClass.InitWatcher((sender, e) => controller.ProcessLostGotFocus(e.Application));
            try
            {
                controller.Start();
                Assert.True(controller.EstablishThemeActive());
                Assert.Equal("0000FF", colorOf(controller.Last, ZoneLed));

                Func<VisualizationData> red = () =>
                {
                    lock (controller.Sent)
                        return controller.Sent.Select(sent => sent.Item2).FirstOrDefault(data => colorOf(data, ZoneLed) == "FF0000");
                };
                using (Process.Start("sleep", "3"))
                    waitFor(() => red() != null);
                // The fixed zone of the Regular visualization is not part of the application's: the
                // mainboard turns it off with its other unused LEDs.
                Assert.Equal("000000", colorOf(red(), FixedLed));
            }
            finally
            {
                ApplicationLaunchWatcherControllerClass.StopAndDisableHookService();
                ApplicationLaunchWatcherControllerClass.ReleaseWatcher();
                controller.Dispose();
            }
        }

        [Fact]
        public void TheTrayMenuGoesDarkAndLightOnTheBoardAndExits()
        {
            writeTheme("blue", Blue);
            ApplicationSettings.IncludeFixedZonesInGoDark = false;
            ApplicationSettings.Disabled = false;
            ApplicationSettings.GoDarkModeActive = false;
            const string blue = "0513 out 02 83 01 00 00 01 00 F0 0F", black = "0513 out 02 83 01 00 00 01 00 00 00";
            const string fixedGreen = "0513 out 02 83 02 00 00 20 0F 00 F0";

            List<string> reports = BoardLog.During(() =>
            {
                ControllerMainForm form = null;
                var loaded = new ManualResetEvent(false);
                var ui = new Thread(() =>
                {
                    form = new ControllerMainForm();
                    form.Load += (sender, e) => loaded.Set();
                    System.Windows.Forms.Application.Run(form);
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                Assert.True(loaded.WaitOne(30000));
                // Lit, at start or by the watchdog's next try, before the menu is used.
                FieldInfo enabled = typeof(ControllerMainForm).GetField("monitoringEnabled", BindingFlags.Instance | BindingFlags.NonPublic);
                waitFor(() => (bool)enabled.GetValue(form), 40000);
                System.Action<string> click = name => form.Invoke(new System.Action(() =>
                    typeof(ControllerMainForm).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty })));

                click("trayIcon_GoDarkGoLigthItem");
                Assert.True(ApplicationSettings.GoDarkModeActive);
                click("trayIcon_GoDarkGoLigthItem");
                Assert.False(ApplicationSettings.GoDarkModeActive);
                click("trayIcon_ExitGalraLix");
                Assert.True(ui.Join(30000));
            }).ToList();

            // Only the lighting commands: other programs may write to the same log meanwhile.
            reports = reports.FindAll(report => report.StartsWith("0513 out 02 83"));
            int dark = reports.IndexOf(black);
            Assert.True(reports.IndexOf(blue) >= 0 && dark > reports.IndexOf(blue) && reports.LastIndexOf(blue) > dark);
            // The status zone stays green while the rest is dark.
            Assert.Equal(fixedGreen, reports[dark + 1]);
        }

        [Fact]
        public void AThemeIsSavedAndReadBackWhileAPredefinedOneIsNeverWritten()
        {
            string file = writeTheme("blue", Blue);
            var themes = new ThemeManager(null);
            Assert.Equal(LoadingThemeResult.Success, themes.LoadActiveTheme());

            string copy = Path.Combine(folder, "copy.ath");
            Assert.True(themes.SaveTheme(copy));
            var reloaded = new ThemeManager(null);
            Assert.Equal(LoadingThemeResult.Success, reloaded.LoadTheme(copy));
            ThemeDataset.VisualizationsRow regular = reloaded.ThemeData.Visualizations[0];
            Assert.Equal("0513", regular.DevicesRow.PID);
            Assert.Equal(new[] { false, true }, regular.GetZonesRows().Select(zone => zone.Fixed));
            Assert.Equal(new[] { ZoneLed }, regular.GetZonesRows()[0].GetZonesGroupsRows()[0].GroupsRow.GetLedsRows().Select(led => led.LedID));
            Assert.Equal(Blue, regular.GetZonesRows()[0].GetActionsRows()[0].Color1);

            string predefined = Path.Combine(folder, "Predefined" + ThemeManager.PredefinedThemeExtension);
            Assert.False(themes.SaveTheme(predefined));
            Assert.False(File.Exists(predefined));
            Assert.Equal(LoadingThemeResult.ActiveThemeFileNotFound, reloaded.LoadTheme(Path.Combine(folder, "missing.ath")));
            Assert.Equal(file, ApplicationSettings.ActiveTheme);
        }

        [Fact]
        public void TheDeviceRepositoryTellsWhenABoardIsPluggedInAndOut()
        {
            GalraLixDeviceRepository devices = GarriVel.GalraLix.Tools.Classes.ObjectFactory.NewGalraLixDeviceRepository();
            var changed = new AutoResetEvent(false);
            devices.DevicesAddedRemoved += () => changed.Set();
            Func<bool> has0522 = () => devices.AllDevices.Any(device => device.ProductId == "0522" && device.IsPresent);
            try
            {
                Assert.False(has0522());
                ThermalBoards.Plug(0x522, 1);
                Assert.True(changed.WaitOne(15000));
                Assert.True(has0522());
                ThermalBoards.Plug(0x522, 0);
                Assert.True(changed.WaitOne(15000));
                Assert.False(has0522());
            }
            finally
            {
                ThermalBoards.Plug(0x522, 0);
                devices.Dispose();
            }
        }

        class SetupInfoReader : DeviceSetupInfoReader
        {
            public List<GalraLixDeviceSetupInfo> Devices = new List<GalraLixDeviceSetupInfo>();

            public List<GalraLixDeviceSetupInfo> Find()
            {
                return Devices.ToList();
            }
        }

        static GalraLixDeviceSetupInfo info(string pid, bool present, bool installed)
        {
            return new GalraLixDeviceSetupInfoClass { ProductId = pid, IsPresent = present, IsInstalled = installed };
        }

        [Fact]
        public void DeviceDiscoveryMergesTheRegistryDevicesWithThePresentOnes()
        {
            var discovery = new GalraLixDeviceDiscoveryService
                            {
                                DeviceRepository = new DeviceRepositoryClass(),
                                RegistryDeviceSetupInfoReader = new SetupInfoReader { Devices = { info("0518", false, true), info("0513", false, true) } },
                                WmiDeviceSetupInfoReader = new SetupInfoReader { Devices = { info("0513", true, false), info("8513", true, false), info("0999", true, false) } },
                            };

            List<GalraLixCapableDevice> devices = discovery.DiscoverDevices();

            // 8513 (the board in its bootloader) is the 0513 device again; 0999 has no driver.
            Assert.Equal(new[] { "0518", "0513" }, devices.Select(device => device.ProductId));
            Assert.False(devices[0].IsPresent);
            Assert.True(devices[1].IsPresent);
            Assert.True(devices.All(device => device.IsInstalled));
        }
    }

    [CollectionDefinition("Lighting", DisableParallelization = true)]
    public class LightingCollection
    {
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using GarriVel.GalraLix.Communication;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Domain;
using Xunit;
using WatcherDomain = GarriVel.CommandCenter.RemotingService.Domain;

namespace GarriVel.Tests {
    /// <summary>
    /// bin/SOLRATRAServiceController.exe run for one platform, with a registry, a home (the keypad
    /// profile's folder) and a board log of its own; this process is its client, as the programs are.
    /// </summary>
    sealed class ServiceControllerRun : IDisposable {
        public const string Url = "tcp://localhost:45520/";
        public readonly string Home = Path.Combine(Path.GetTempPath(), "garrivel-sc-" + Guid.NewGuid().ToString("N"));
        public string BoardLog => Path.Combine(Home, "board.log");
        public string ProfileFile => Path.Combine(Home, "Cyberel Macro Keys", PathProvider.DEFAULT_PROFILE);
        readonly Process process;

        static ServiceControllerRun() {
            // One channel both ways: calls to the service, and its events back to this process.
            var server = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full };
            var properties = new Hashtable { { "port", 0 }, { "name", "ServiceControllerTests" }, { "rejectRemoteRequests", true } };
            ChannelServices.RegisterChannel(new TcpChannel(properties, new BinaryClientFormatterSinkProvider(), server), false);
        }

        public ServiceControllerRun(string platform, Action<ServiceControllerRun> prepare = null) {
            Suite.WriteRegistryValue(Home, "software/cyberel/system", "Platform", platform);
            prepare?.Invoke(this);
            ProcessStartInfo info = Suite.StartInfo("SOLRATRAServiceController.exe");
            Suite.UseRegistryIn(info, Home);
            info.EnvironmentVariables["GARRIVEL_BOARD_LOG"] = BoardLog;
            info.EnvironmentVariables["GARRIVEL_BOARD_CHASSIS"] = "2";
            info.EnvironmentVariables["GARRIVEL_BOARD_THERMAL"] = "5";
            // The service calls back the tests' handlers, as it calls the programs' beside it in bin/.
            info.EnvironmentVariables["MONO_PATH"] = AppDomain.CurrentDomain.BaseDirectory;
            process = Process.Start(info);
            Suite.WaitUntil(() => {
                if (process.HasExited) return true;
                try { using (new TcpClient("127.0.0.1", 45520)) return true; } catch (SocketException) { return false; }
            }, 10000);
            Assert.False(process.HasExited, "the service controller could not open port 45520");
            // The port opens before the objects are registered; the watcher is registered on every platform.
            Suite.WaitUntil(() => Serves("ApplicationLaunchWatcher_SERVER"), 5000);
            Thread.Sleep(300);
        }

        public T Get<T>(string uri) => Served<T>(uri);

        /// <summary>An object the service serves, reached from the calling application domain (its channel is registered on first use there).</summary>
        public static T Served<T>(string uri) => (T)Activator.GetObject(typeof(T), Url + uri);

        /// <summary>Whether the service answers a call on that URI (the singleton is then created).</summary>
        public bool Serves(string uri) {
            try { Get<MarshalByRefObject>(uri).GetLifetimeService(); return true; } catch (RemotingException) { return false; }
        }

        public string[] BoardReports => File.Exists(BoardLog) ? File.ReadAllLines(BoardLog) : new string[0];

        public void Dispose() {
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
            try { Directory.Delete(Home, true); } catch (IOException) { }
        }
    }

    public class ServiceControllerTests {
        static readonly string[] Uris = {
            "APIRepository_0513_SERVER", "APIRepository_0518_SERVER", "ThermalMonitor_SERVER",
            "ApplicationLaunchWatcher_SERVER", "KeypadProfileManager_SERVER", "MacroRecordingSynchronizer_SERVER"
        };

        static string[] Served(string platform) {
            using (var run = new ServiceControllerRun(platform)) return Uris.Where(run.Serves).ToArray();
        }

        [Fact]
        public void ThePlatformDecidesWhichObjectsAreServed() {
            Assert.Equal(new[] { "APIRepository_0513_SERVER", "ThermalMonitor_SERVER", "ApplicationLaunchWatcher_SERVER" }, Served("ProMED"));
            Assert.Equal(new[] { "APIRepository_0518_SERVER", "ApplicationLaunchWatcher_SERVER", "KeypadProfileManager_SERVER", "MacroRecordingSynchronizer_SERVER" }, Served("Pad"));
            Assert.Equal(new[] { "ApplicationLaunchWatcher_SERVER" }, Served("Mobile"));
        }

        [Fact]
        public void OnAPadTheKeypadProgramsShareTheProfileTheRecordingAndTheBoardThroughTheService() {
            Profile written = new ProfileCreatorClass().CreatedDefaultProfileTemplate();
            written.Modes[1].SpecialKeys[1].Action = new MacroActionClass(Guid.NewGuid(), "served", new List<MacroEvent>());
            using (var run = new ServiceControllerRun("Pad", r => {
                Directory.CreateDirectory(Path.GetDirectoryName(r.ProfileFile));
                Assert.True(new ProfileWriterClass().SaveTo(written, r.ProfileFile));
            })) {
                // The profile in the service's home, read there; a mode chosen by one program is the other's.
                var keypad = run.Get<ProfileManager>("KeypadProfileManager_SERVER");
                Assert.Null(keypad.Modes);
                Assert.True(keypad.LoadProfile());
                Assert.Equal(new[] { "served" }, keypad.GetMacroNames().Values);
                keypad.SelectMode(keypad.Modes[2], false);
                Assert.Equal("3", run.Get<ProfileManager>("KeypadProfileManager_SERVER").CurrentMode.Name);

                // A recording started by the Macro Manager reaches the controller's side.
                var started = new ManualResetEvent(false);
                var controllerSide = new MacroRecordingSynchronizerServerHolderClass(run.Get<MacroRecordingSynchronizer>("MacroRecordingSynchronizer_SERVER"));
                controllerSide.StartRecordingRequested += () => started.Set();
                run.Get<MacroRecordingSynchronizerClient>("MacroRecordingSynchronizer_SERVER").StartRecording();
                Assert.True(started.WaitOne(5000));

                // The keypad colour, sent as GalraLix.Communication.PID0x518 does it, reaches the board from the service's process.
                var device = (KeypadColorController)new GalraLix.Communication.PID0x518.Classes.ObjectFactory().NewGalraLixCapableDevice();
                var green = new List<byte[]> { new byte[] { 0, 0x83, 1, 0, 0, 0, 0, 0xFF, 0, 0, 0, 0 } };
                Assert.True(device.SetRealTimeColor(GalraLix.Communication.Core.ObjectFactory.NewVisualizationData(ResetModifiers.LEDON, 0, false, green)));
                Assert.Contains("0518 out 02 83 01 00 00 00 0F 00 00", run.BoardReports);
            }
        }

        [Fact]
        public void WhatAnotherProcessAssignsThroughTheServedProfileStillPlaysAndIsSavedOnceThatProcessIsGone() {
            using (var run = new ServiceControllerRun("Pad")) {
                var keypad = run.Get<ProfileManager>("KeypadProfileManager_SERVER");
                keypad.LoadProfile();
                AppDomain page = AppDomain.CreateDomain("Macro Keys page", null, AppDomain.CurrentDomain.SetupInformation);
                page.DoCallBack(AssignAFunctionAndAnEditedMacro);
                AppDomain.Unload(page);

                var executioner = new SpecialKeysActionExecutionerClass();
                KeypadRig.Played();
                Assert.True(executioner.ExecuteActionFor(keypad.Modes[0].SpecialKeys[0]));
                Assert.Equal(new[] { "SendInput vk=0x11 scan=0x0000 down", "SendInput vk=0xB7 scan=0x0000 down", "SendInput vk=0xB7 scan=0x0000 up", "SendInput vk=0x11 scan=0x0000 up" }, KeypadRig.Played());
                Assert.True(executioner.ExecuteActionFor(keypad.Modes[0].SpecialKeys[1]));
                Assert.Equal(KeypadRig.Typed("42"), KeypadRig.Played());
                Profile saved = new ProfileReaderClass().LoadFrom(run.ProfileFile);
                Assert.Equal("Calculator", saved.Modes[0].SpecialKeys[0].Action.Name);
                Assert.Equal(2, ((MacroActionClass)saved.Modes[0].SpecialKeys[1].Action).Events.Count);
            }
        }

        /// <summary>In another application domain, as the Macro Keys page does: a function put on the first key, a macro on the second and then given new keys.</summary>
        static void AssignAFunctionAndAnEditedMacro() {
            var keypad = ServiceControllerRun.Served<ProfileManager>("KeypadProfileManager_SERVER");
            List<SpecialKeysData> keys = keypad.Modes[0].SpecialKeys;
            keypad.SetActionToSpecialKey(keys[0], new FunctionActionClass(Guid.NewGuid(), "Calculator", (byte)PredifinedFunctions.Calculator, KeystrokeModifiers.Control, 0));
            var macro = new MacroActionClass(Guid.NewGuid(), "m", new List<MacroEvent>());
            keypad.SetActionToSpecialKey(keys[1], macro);
            macro.Events.Add(new KeyboardEventClass(Guid.NewGuid(), 0x42, 256, 0x30, 0, 0));
            macro.Events.Add(new KeyboardEventClass(Guid.NewGuid(), 0x42, 257, 0x30, 1, 0));
            keypad.RenameMacrosIfNeeded(new ObservableCollection<SpecialKeysAction> { macro });
        }

        [Fact]
        public void OnAProTheThermalMonitorReadsTheBoardAndTheWatcherReportsLaunches() {
            using (var run = new ServiceControllerRun("Pro")) {
                // The board opened through the service, as GarriVel.ThermalControls.Communication.PID0x513 does, is the one its monitor reads.
                API board = run.Get<MasterIOBoard.Communication.PID0x513.APIRepository>("APIRepository_0513_SERVER").Instance;
                Assert.Equal("Ready", board.OpenDevice().ToString());
                var monitor = run.Get<ThermalMonitor>("ThermalMonitor_SERVER");
                monitor.Start();
                ThermalElement temperature = null;
                Suite.WaitUntil(() => (temperature = monitor.GetSensorTemperature(SensorID.BOARD_SENSOR2)).IsValid, 5000);
                Assert.True(temperature.IsValid);
                Assert.InRange(temperature.GetValue(), 20, 90);
                Assert.Contains(run.BoardReports, r => r.StartsWith("0513 out 02 10 "));
                monitor.Stop();

                var launched = new Launches();
                var holder = new WatcherDomain.Classes.ApplicationLaunchWatcherHolder {
                    ApplicationLaunchWatcher = run.Get<WatcherDomain.ApplicationLaunchWatcher>("ApplicationLaunchWatcher_SERVER")
                };
                holder.StartHookService(launched.OnLaunched);
                using (Process.Start(new ProcessStartInfo("/bin/sleep", "3") { UseShellExecute = false })) {
                    Assert.True(launched.Sleep.WaitOne(5000));
                }
                // A program that ended without leaving: its handler fails, and the service goes on.
                launched.Gone = true;
                using (Process.Start(new ProcessStartInfo("/bin/sleep", "3") { UseShellExecute = false })) Thread.Sleep(2500);
                Assert.True(run.Serves("ApplicationLaunchWatcher_SERVER"));
            }
        }

        /// <summary>The launches the service's watcher reports to this process.</summary>
        class Launches : MarshalByRefObject {
            public readonly ManualResetEvent Sleep = new ManualResetEvent(false);
            public bool Gone;
            public void OnLaunched(object sender, WatcherDomain.ApplicationLaunchedEventArgs e) {
                if (Gone) throw new RemotingException("gone");
                if (Path.GetFileName(e.Application ?? "") == "sleep") Sleep.Set();
            }
        }
    }
}

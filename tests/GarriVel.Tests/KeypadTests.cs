using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using GarriVel.Keypad.Controller;
using GarriVel.Keypad.Controller.Classes;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;
using GarriVel.Keypad.Domain.Classes.Repositories;
using Xunit;
using Flags = GarriVel.Keypad.Domain.Classes.Win32InputAPI.RawKeyboardFlags;
using DomainFactory = GarriVel.Keypad.Domain.Classes.Factories.ObjectFactory;
using static GarriVel.Tests.KeypadRig;

namespace GarriVel.Tests {
    /// <summary>
    /// The keypad controller (CyberelTactXMacroController) and domain (GarriVel.Keypad.Domain) in this process, as the controller joins them:
    /// the profile lives in a folder of its own, the keypad's reports go in through the user32
    /// stand-in and the keys it plays come out of its log.
    /// </summary>
    static class KeypadRig {
        [DllImport("libgarrivel-user32.so")]
        static extern IntPtr StubKeyboardInput(ushort makeCode, ushort flags, ushort virtualKey, uint message);

        public static readonly string Home = Path.Combine(Path.GetTempPath(), "garrivel-keypad-" + Guid.NewGuid().ToString("N"));
        static readonly string user32Log = Path.Combine(Home, "user32.log");
        static ApplicationControllerClass controller;

        static KeypadRig() {
            Directory.CreateDirectory(Home);
            typeof(PathProvider).GetField("profilePath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Home);
            Environment.SetEnvironmentVariable("GARRIVEL_USER32_LOG", user32Log);
        }

        public static ProfileManagerHolder Profile => ProfileManagerRepositoryClass.Instance;

        /// <summary>The key of the keypad's bank colours under HKEY_CURRENT_USER.</summary>
        public const string BankColors = @"SOFTWARE\Cyberel\Cyberel Keypad\BankColors";

        /// <summary>The controller as its factory builds it, without starting the other programs and with the tray in the test.</summary>
        public static ApplicationControllerClass Controller => controller ?? (controller = new ApplicationControllerClass {
            WindowHandle = IntPtr.Zero,
            TrayIcon = new RecordingTray(),
            KeyboardRawInputRegister = DomainFactory.NewKeyboardRawInputRegisterClass(),
            ProfileManagerHolder = ProfileManagerRepositoryClass.Instance,
            SpecialKeysManager = DomainFactory.NewSpecialKeysManagerClass()
        });

        public static IntPtr Input(short scanCode, ushort flags, ushort virtualKey) =>
            StubKeyboardInput((ushort)scanCode, flags, virtualKey, (flags & 1) == 0 ? 0x100u : 0x101u);

        /// <summary>A press and a release of a keypad key (scan code 0x11 to 0x16, E0) as WM_INPUT brings them.</summary>
        public static void Press(short scanCode, ushort virtualKey = 0xFF) {
            Controller.ProcessRawInput(Input(scanCode, (ushort)Flags.KeyE0, virtualKey));
            Controller.ProcessRawInput(Input(scanCode, (ushort)(Flags.KeyE0 | Flags.Break), virtualKey));
        }

        /// <summary>A recorded key event: a press, or with flags bit 0 (Break) a release.</summary>
        public static KeyboardEventClass Key(ushort vk, short scan, ushort flags = 0) =>
            new KeyboardEventClass(Guid.NewGuid(), vk, (flags & 1) == 0 ? 256 : 257, scan, flags, 0);

        public static MacroActionClass Macro(string name, params MacroEvent[] events) => new MacroActionClass(Guid.NewGuid(), name, events.ToList());

        /// <summary>What the user32 stand-in logs for each key typed: its press and its release.</summary>
        public static string[] Typed(params string[] keys) =>
            keys.SelectMany(k => new[] { $"SendInput vk=0x{k} scan=0x0000 down", $"SendInput vk=0x{k} scan=0x0000 up" }).ToArray();

        /// <summary>The keys played since the last call, as the user32 stand-in logged them.</summary>
        public static string[] Played() {
            if (!File.Exists(user32Log)) return new string[0];
            string[] lines = File.ReadAllLines(user32Log).Where(l => l.StartsWith("SendInput")).ToArray();
            File.Delete(user32Log);
            return lines;
        }

        /// <summary>The keypad colours the board stand-in received while the action ran (report 0x83, as 4-bit RGB pairs).</summary>
        public static string[] ColoursSentDuring(Action action) =>
            BoardLog.During(action).Where(l => l.StartsWith("0518 out 02 83 01")).Select(l => l.Substring(27)).ToArray();

        /// <summary>Runs the test with the controller loaded as its window's Load does, and closes it after as Exit does.</summary>
        public static void WithLoadedController(Action test) {
            Controller.Load();
            try { test(); } finally { Controller.Close(); }
        }

        /// <summary>Mode 1 current, mode 2 green in its bank colour (set while no controller watches the banks).</summary>
        public static void SelectMode(int index) {
            // The writer only writes into the banks' key, which the controller makes at its first start.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(BankColors).Close();
            new CommandCenter.Tools.Classes.BankColorDataWriterClass().Write("Mode 2", "#FF00FF00");
            Profile.LoadColorForBanks();
            Profile.SelectMode(Profile.Modes[index], false);
        }
    }

    /// <summary>The controller's tray, kept in the test (a NotifyIcon would stand among Mono's open forms).</summary>
    class RecordingTray : KeypadTrayIcon {
        public string ToolTip;
        public bool Shown;
        public System.Drawing.Icon Icon;
        public System.Windows.Forms.ContextMenu Menu;
        public event EventHandler DoubleClick { add { } remove { } }
        public void ChangeIcon(System.Drawing.Icon icon) { Icon = icon; }
        public void ChangeToolTip(string message) { ToolTip = message; }
        public void ChangeContextMenu(System.Windows.Forms.ContextMenu menu) { Menu = menu; }
        public void ShowBalloon(string message, System.Windows.Forms.ToolTipIcon iconType) { }
        public void ChangeBalloonTipTitle(string title) { }
        public void Release() { Shown = false; }
        public void Show() { Shown = true; }
    }

    public class KeypadTests {
        [Fact]
        public void AKeypadKeyPlaysTheKeystrokeItsModeHolds() {
            KeypadRig.SelectMode(0);
            KeypadRig.Played();
            KeypadRig.Press(0x13);
            // Mode 1's third key holds F2.
            Assert.Equal(Typed("71"), KeypadRig.Played());
            KeypadRig.Press(0x13, 0x71);
            Assert.Equal(2, KeypadRig.Played().Length);
            // A key of the keyboard itself (no E0) is not a macro key.
            KeypadRig.Controller.ProcessRawInput(IntPtr.Zero);
            Assert.Empty(KeypadRig.Played());
        }

        [Fact]
        public void TheModeKeyMovesToTheNextModeAndTheKeypadColourFollows() {
            KeypadRig.SelectMode(0);
            KeypadRig.Played();
            // Green (00 FF 00) goes to the board as the nibbles 0F 00 00.
            Assert.Equal("0F 00 00", KeypadRig.ColoursSentDuring(() => KeypadRig.Press(0x11)).Distinct().Single());
            Assert.Equal("2", KeypadRig.Profile.CurrentMode.Name);
            Assert.Empty(KeypadRig.Played());
            // Mode 2's keys hold nothing yet; the third mode key press comes back to mode 1.
            KeypadRig.Press(0x12);
            Assert.Empty(KeypadRig.Played());
            KeypadRig.Press(0x11);
            KeypadRig.Press(0x11);
            Assert.Equal("1", KeypadRig.Profile.CurrentMode.Name);
        }

        [Fact]
        public void GoDarkHoldsTheColourBackAndItsEndRestoresIt() {
            KeypadRig.SelectMode(0);
            KeypadRig.WithLoadedController(() => {
                var enter = new Tools.Classes.NamedEvent("KEYPAD_ENTER_GODARK", false, true);
                var exit = new Tools.Classes.NamedEvent("KEYPAD_EXIT_GODARK", false, true);
                enter.Set();
                System.Threading.Thread.Sleep(300);
                Assert.Empty(KeypadRig.ColoursSentDuring(() => KeypadRig.Press(0x11)));
                // Mode 2's colour (green) comes back when the lights return.
                Assert.Equal("0F 00 00", KeypadRig.ColoursSentDuring(() => {
                    exit.Set();
                    System.Threading.Thread.Sleep(300);
                }).Distinct().Single());
            });
        }

        [Fact]
        public void WhileTheMacroManagerRecordsTheKeysGoToItsRecorderInsteadOfRunning() {
            KeypadRig.SelectMode(0);
            var recorded = new List<MacroEvent>();
            var consumer = new Consumer(events => { lock (recorded) { recorded.Clear(); recorded.AddRange(events); } });
            var recorder = new MacroRecordingProcessorClass { InputConsumer = consumer };
            KeypadRig.WithLoadedController(() => {
                // The Macro Manager's side, as its presenter joins the synchronizer.
                MacroRecordingSynchronizerClient client = MacroRecordingSynchronizerRepositoryClass.Client;
                client.AddKeyboardData += recorder.AddKeyboardEvent;
                recorder.Start(false);
                client.StopSpecialKeysProcessing();
                client.StartRecording();
                KeypadRig.Press(0x12);
                KeypadRig.Controller.ProcessRawInput(KeypadRig.Input(0x1E, 0, 0x41));
                KeypadRig.Controller.ProcessRawInput(KeypadRig.Input(0x1E, 1, 0x41));
                KeypadRig.Controller.ProcessRawInput(KeypadRig.Input(0x2A, 0, 0xFF));
                System.Threading.Thread.Sleep(300);
                client.StopRecording();
                client.RestartSpecialKeysProcessing();
                recorder.Stop();
                client.AddKeyboardData -= recorder.AddKeyboardEvent;
                // The keypad key is neither played nor recorded; VK 255 is left out.
                Assert.Empty(KeypadRig.Played());
                lock (recorded)
                    Assert.Equal(new[] { "41 down", "41 up" }, recorded.Cast<KeyboardEventClass>().Select(e => e.VirtualKey.ToString("X2") + (e.Flags == 0 ? " down" : " up")).ToArray());
                KeypadRig.Press(0x12);
                Assert.Equal(2, KeypadRig.Played().Length);
            });
        }

        class Consumer : KeyboardInputConsumer {
            readonly Action<List<MacroEvent>> process;
            public Consumer(Action<List<MacroEvent>> process) { this.process = process; }
            public void ProcessInput(List<MacroEvent> eventList) { process(eventList); }
        }

        [Fact]
        public void TheTrayShowsTheModeAndItsExitItemClosesTheController() {
            KeypadRig.SelectMode(1);
            ApplicationControllerClass controller = KeypadRig.Controller;
            var tray = (RecordingTray)controller.TrayIcon;
            bool closing = false;
            controller.ClosingRequested += () => closing = true;
            try {
                controller.LoadTrayIcon();
                Assert.Equal(("Mode 2", true), (tray.ToolTip, tray.Shown));
                Assert.Equal(16, tray.Icon.Width);
                Assert.Equal(new[] { "Cyberel Keypad Configuration", "-", "Exit" }, tray.Menu.MenuItems.Cast<System.Windows.Forms.MenuItem>().Select(i => i.Text).ToArray());
                Assert.True(tray.Menu.MenuItems[0].DefaultItem);
                tray.Menu.MenuItems[2].PerformClick();
                Assert.True(closing);
            } finally {
                KeypadRig.SelectMode(0);
            }
        }

        /// <summary>Mono keeps named mutexes inside one process, so the first start is this test holding the controller's mutex.</summary>
        [Fact]
        public void ASecondStartExitsAtOnce() {
            Assembly program = typeof(ControllerMainForm).Assembly;
            bool first;
            using (new System.Threading.Mutex(false, "Local\\" + program.GetName().Name, out first)) {
                Assert.True(first);
                Assert.True(System.Threading.Tasks.Task.Run(() => program.EntryPoint.Invoke(null, null)).Wait(10000));
            }
        }

        [Fact]
        public void MacrosTextBlocksAndFunctionsPlayTheirKeys() {
            var executioner = new SpecialKeysActionExecutionerClass();
            var slot = new SpecialKeysDataClass(1, "1", 0x12, Flags.KeyE0);
            slot.Action = Macro("m", Key(0x41, 0x1E, 0), new TimeSpanEventClass(Guid.NewGuid(), 0.01), Key(0x41, 0x1E, 1), Key(0x2E, 0x53, 2));
            KeypadRig.Played();
            Assert.True(executioner.ExecuteActionFor(slot));
            Assert.Equal(new[] { "SendInput vk=0x41 scan=0x0000 down", "SendInput vk=0x41 scan=0x0000 up", "SendInput vk=0x2E scan=0x0000 down extended" }, KeypadRig.Played());

            slot.Action = new TextBlockActionClass(Guid.NewGuid(), "t", "A\r\n1", 0, false);
            executioner.ExecuteActionFor(slot);
            Assert.Equal(new[] {
                "SendInput vk=0x10 scan=0x0000 down", "SendInput vk=0x41 scan=0x0000 down", "SendInput vk=0x41 scan=0x0000 up", "SendInput vk=0x10 scan=0x0000 up",
                "SendInput vk=0x0D scan=0x0000 down", "SendInput vk=0x0D scan=0x0000 up",
                "SendInput vk=0x31 scan=0x0000 down", "SendInput vk=0x31 scan=0x0000 up" }, KeypadRig.Played());
            slot.Action = new TextBlockActionClass(Guid.NewGuid(), "t", "é", 0, true);
            executioner.ExecuteActionFor(slot);
            Assert.Equal(new[] { "SendInput vk=0x00 scan=0x00E9 down unicode", "SendInput vk=0x00 scan=0x00E9 up unicode" }, KeypadRig.Played());

            slot.Action = new FunctionActionClass(Guid.NewGuid(), "Calculator", (byte)PredifinedFunctions.Calculator, KeystrokeModifiers.Control, 0);
            executioner.ExecuteActionFor(slot);
            Assert.Equal(new[] { "SendInput vk=0x11 scan=0x0000 down", "SendInput vk=0xB7 scan=0x0000 down", "SendInput vk=0xB7 scan=0x0000 up", "SendInput vk=0x11 scan=0x0000 up" }, KeypadRig.Played());

            slot.Action = null;
            Assert.False(executioner.ExecuteActionFor(slot));
        }

        [Fact]
        public void AProfileWrittenAndReadBackHoldsTheSameModesKeysActionsAndMacros() {
            Profile profile = new ProfileCreatorClass().CreatedDefaultProfileTemplate();
            var used = Macro("used", Key(0x41, 0x1E, 0), new TimeSpanEventClass(Guid.NewGuid(), 0.25), Key(0x41, 0x1E, 1));
            profile.Modes[1].SpecialKeys[1].Action = used;
            profile.Modes[2].SpecialKeys[1].Action = used;
            profile.Modes[1].SpecialKeys[2].Action = new ShortcutActionClass(Guid.NewGuid(), "Notepad", "notepad.exe", "a.txt", "/tmp");
            profile.Modes[1].SpecialKeys[3].Action = new TextBlockActionClass(Guid.NewGuid(), "Text", "Hello\r\nó", 20, true);
            profile.Modes[1].SpecialKeys[4].Action = new FunctionActionClass(Guid.NewGuid(), "Web", (byte)PredifinedFunctions.Web, KeystrokeModifiers.None, 0);
            var spare = Macro("spare", Key(0x42, 0x30, 0));
            spare.Type = ActionType.UnusedMacro;
            profile = new ProfileClass(profile.Modes, new List<SpecialKeysAction> { spare });
            string file = Path.Combine(KeypadRig.Home, "roundtrip.akp");

            Assert.True(new ProfileWriterClass().SaveTo(profile, file));
            Profile read = new ProfileReaderClass().LoadFrom(file);

            Assert.Equal(profile.Modes.Select(m => m.Name), read.Modes.Select(m => m.Name));
            for (int m = 0; m < 3; m++)
                for (int k = 0; k < 6; k++) {
                    SpecialKeysData expected = profile.Modes[m].SpecialKeys[k], actual = read.Modes[m].SpecialKeys[k];
                    Assert.Equal((expected.Name, expected.ScanCode, expected.Flags), (actual.Name, actual.ScanCode, actual.Flags));
                    Assert.Equal(expected.Action?.ID, actual.Action?.ID);
                    Assert.Equal(expected.Action?.Type, actual.Action?.Type);
                }
            var keystroke = (KeystrokeActionClass)read.Modes[0].SpecialKeys[5].Action;
            Assert.Equal(("F5", (byte)0x74), (keystroke.Name, keystroke.VirtualKey));
            var shortcut = (ShortcutActionClass)read.Modes[1].SpecialKeys[2].Action;
            Assert.Equal(("notepad.exe", "a.txt", "/tmp"), (shortcut.Path, shortcut.Arguments, shortcut.WorkingDirectory));
            var text = (TextBlockActionClass)read.Modes[1].SpecialKeys[3].Action;
            Assert.Equal(("Hello\r\nó", 20, true), (text.Text, text.Delay, text.UnicodePlayback));
            // One macro on two keys reads back as one macro, with its events in order.
            Assert.Same(read.Modes[1].SpecialKeys[1].Action, read.Modes[2].SpecialKeys[1].Action);
            var events = ((MacroActionClass)read.Modes[1].SpecialKeys[1].Action).Events;
            Assert.Equal(new[] { MacroEventType.Keyboard, MacroEventType.TimeSpan, MacroEventType.Keyboard }, events.Select(e => e.Type).ToArray());
            Assert.Equal(0.25, ((TimeSpanEventClass)events[1]).Seconds);
            Assert.Equal((ushort)1, ((KeyboardEventClass)events[2]).Flags);
            Assert.Equal(new[] { "spare", "used" }, read.GetMacroNames().Values.OrderBy(n => n));
            Assert.Equal(ActionType.UnusedMacro, read.UnusedMacros.Single().Type);
        }

        [Fact]
        public void TheDefaultProfileIsCreatedAndAnImportedOneReplacesIt() {
            var manager = new ProfileManagerClass();
            File.Delete(PathProvider.FullDefaultProfileName);
            Assert.True(manager.LoadProfile());
            Assert.True(File.Exists(PathProvider.FullDefaultProfileName));
            Assert.Equal(new[] { "1", "2", "3" }, manager.Modes.Select(m => m.Name));
            Assert.Equal("1", manager.CurrentMode.Name);
            Assert.Equal(ProfileManagerClass.DefaultModeColor, manager.CurrentMode.Color);

            // Export writes the profile to the file chosen; import copies a file over the default one.
            string exported = Path.Combine(KeypadRig.Home, "exported.akp");
            manager.Profile.Modes[0].SpecialKeys[1].Action = new ShortcutActionClass(Guid.NewGuid(), "Editor", "editor.exe", "", "");
            new ProfileWriterClass().SaveTo(manager.Profile, exported);
            var other = new ProfileManagerClass();
            other.LoadProfile();
            Assert.Null(other.Modes[0].SpecialKeys[1].Action as ShortcutActionClass);
            File.Copy(exported, PathProvider.FullDefaultProfileName, true);
            other.LoadProfile();
            Assert.Equal("editor.exe", ((ShortcutActionClass)other.Modes[0].SpecialKeys[1].Action).Path);

            // A file that cannot be read gives the default profile back.
            File.WriteAllText(PathProvider.FullDefaultProfileName, "not a profile");
            other.LoadProfile();
            Assert.Equal("F1", other.Modes[0].SpecialKeys[1].Action.Name);
        }

        [Fact]
        public void MacrosMoveBetweenKeysAndTheUnusedListAndAreDeletedFromBoth() {
            var manager = new ProfileManagerClass();
            manager.LoadProfile();
            SpecialKeysData first = manager.Modes[1].SpecialKeys[1], second = manager.Modes[2].SpecialKeys[1];
            var recorded = Macro("Recorded", Key(0x41, 0x1E, 0));
            manager.AddNewUnusedMacros(new List<SpecialKeysAction> { recorded });
            Assert.Equal(ActionType.UnusedMacro, manager.Profile.UnusedMacros.Single().Type);

            manager.SetActionToSpecialKey(first, recorded);
            manager.SetActionToSpecialKey(second, recorded);
            Assert.Empty(manager.Profile.UnusedMacros);
            Assert.Equal(ActionType.Macro, first.Action.Type);
            Assert.Single(manager.GetMacros());

            // Released only once no key holds it any more.
            manager.SetActionToSpecialKey(first, null);
            Assert.Empty(manager.Profile.UnusedMacros);
            manager.SetActionToSpecialKey(second, manager.GetDefaultActionFor(second));
            Assert.Null(second.Action);
            Assert.Equal(recorded.ID, manager.Profile.UnusedMacros.Single().ID);

            manager.SetActionToSpecialKey(first, recorded);
            manager.RenameMacrosIfNeeded(new ObservableCollection<SpecialKeysAction> { new MacroActionClass(recorded.ID, "Renamed", null) });
            Assert.Equal("Renamed", manager.GetMacroNames()[recorded.ID]);
            manager.DeleteMacros(new List<SpecialKeysAction> { recorded });
            Assert.Null(first.Action);
            Assert.Empty(manager.GetMacros());
            Assert.Equal("F1", manager.GetDefaultActionFor(manager.Modes[0].SpecialKeys[1]).Name);
        }

        [Fact]
        public void CopiesOfActionsKeepTheirDataAndType() {
            var copier = new ActionCopierClass();
            var unused = Macro("m", Key(0x41, 0x1E, 0), new TimeSpanEventClass(Guid.NewGuid(), 1.5));
            unused.Type = ActionType.UnusedMacro;
            var copy = (MacroActionClass)copier.Copy(unused);
            Assert.NotSame(unused, copy);
            Assert.Equal((unused.ID, "m", ActionType.UnusedMacro), (copy.ID, copy.Name, copy.Type));
            Assert.Equal(unused.Events.Select(e => e.ID), copy.Events.Select(e => e.ID));
            Assert.NotSame(unused.Events[0], copy.Events[0]);
            Assert.Equal(1.5, ((TimeSpanEventClass)copy.Events[1]).Seconds);
            Assert.Empty(((MacroActionClass)copier.Copy(new MacroActionClass(Guid.NewGuid(), "e", null))).Events);
            var keystroke = (KeystrokeActionClass)copier.Copy(new KeystrokeActionClass(Guid.NewGuid(), "Win+E", 0x45, ExtendedKeystrokeModifiers.LWin, 1));
            Assert.Equal(((byte)0x45, ExtendedKeystrokeModifiers.LWin, 1u), (keystroke.VirtualKey, keystroke.Modifiers, keystroke.Flags));
            Assert.Null(copier.Copy(null));
        }

        [Fact]
        public void NewNamesAreMadeUniqueAcrossTheProfile() {
            KeypadRig.SelectMode(0);
            var generator = new UniqueNameGeneratorClass();
            // F1 is taken by a key of the shared profile; the action renamed keeps its own name.
            Assert.Equal("F1 (1)", generator.Generate("F1", Guid.NewGuid(), 50));
            Assert.Equal("F1", generator.Generate("F1", KeypadRig.Profile.Modes[0].SpecialKeys[1].Action.ID, 50));
            Assert.Equal("Macro (2)", generator.Generate("Macro", Guid.NewGuid(), 50, new[] { Macro("Macro"), Macro("Macro (1)") }));
            Assert.Equal("A long macro name ... (1)", generator.Generate("A long macro name that does not fit", Guid.NewGuid(), 26));
        }

        [Fact]
        public void AKeyRunsOncePerPressAndOnlyForItsOwnScanCodeAndFlags() {
            var manager = new SpecialKeysManagerClass {
                SpecialKeys = new SpecialKeysToPocessableSpecialKeysConverterClass().Convert(new ProfileCreatorClass().CreatedDefaultProfileTemplate().Modes[0].SpecialKeys, true),
                ActionExecutioner = new SpecialKeysActionExecutionerClass()
            };
            int modeRequests = 0;
            manager.ChangeModeRequest += (s, e) => modeRequests++;
            // The mode key held while its mode came in is let go first.
            Assert.False(manager.ProcessKeyStroke(0x11, Flags.KeyE0));
            Assert.Equal(0, modeRequests);
            Assert.True(manager.ProcessKeyStroke(0x11, Flags.KeyE0 | Flags.Break));
            Assert.True(manager.ProcessKeyStroke(0x11, Flags.KeyE0));
            Assert.False(manager.ProcessKeyStroke(0x11, Flags.KeyE0));
            Assert.Equal(1, modeRequests);
            Assert.False(manager.ProcessKeyStroke(0x11, Flags.KeyMake));
            Assert.False(manager.ProcessKeyStroke(0x17, Flags.KeyE0));
            Assert.Equal(5, manager.GetProcessableSpecialKey(0x16, Flags.KeyE0 | Flags.Break).ID);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using GarriVel.Keypad;
using GarriVel.Keypad.Classes;
using GarriVel.Keypad.Classes.Presenters;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;
using Microsoft.Win32;
using Xunit;
using Flags = GarriVel.Keypad.Domain.Classes.Win32InputAPI.RawKeyboardFlags;
using static GarriVel.Tests.KeypadRig;

namespace GarriVel.Tests {
    /// <summary>
    /// The Macro Keys page's controller (GarriVel.Keypad) over the profile the keypad controller (CyberelTactXMacroController) reads,
    /// in this process as KeypadRig joins them. WPF does not run here: the page's classes name
    /// WPF's Window in their signatures only, so a bare Window type is handed to Mono in place of
    /// PresentationFramework, and the dialogs' presenters are replaced by what their OK gives.
    /// </summary>
    public class MacroKeysTests : IDisposable {
        static Assembly windowOnly;
        const string FileChosen = "garrivel-file-chosen";

        /// <summary>
        /// Before any type of this assembly is read (test discovery reads them all), so that the
        /// page's classes resolve Window to a bare type of that name. The stand-in is a file, as
        /// Mono shares assembly references between the tests' application domains.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void LetWindowSignaturesLoad() {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) => {
                if (new AssemblyName(e.Name).Name != "PresentationFramework") return null;
                if (windowOnly != null) return windowOnly;
                string folder = Path.Combine(Path.GetTempPath(), "garrivel-window-" + System.Diagnostics.Process.GetCurrentProcess().Id);
                string file = Path.Combine(folder, "PresentationFramework.dll");
                if (!File.Exists(file)) {
                    Directory.CreateDirectory(folder);
                    var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("PresentationFramework"), AssemblyBuilderAccess.Save, folder);
                    ModuleBuilder module = assembly.DefineDynamicModule("PresentationFramework", "PresentationFramework.dll");
                    module.DefineType("System.Windows.Window", TypeAttributes.Public).CreateType();
                    // The profile's file dialogs: OK at once, on the file the test names in the domain's data.
                    TypeBuilder common = module.DefineType("Microsoft.Win32.CommonDialog", TypeAttributes.Public);
                    ILGenerator il = common.DefineMethod("ShowDialog", MethodAttributes.Public, typeof(bool?), Type.EmptyTypes).GetILGenerator();
                    il.Emit(OpCodes.Ldc_I4_1);
                    il.Emit(OpCodes.Newobj, typeof(bool?).GetConstructor(new[] { typeof(bool) }));
                    il.Emit(OpCodes.Ret);
                    TypeBuilder fileDialog = module.DefineType("Microsoft.Win32.FileDialog", TypeAttributes.Public, common.CreateType());
                    foreach (string setter in new[] { "set_DefaultExt", "set_Filter", "set_InitialDirectory" })
                        fileDialog.DefineMethod(setter, MethodAttributes.Public, typeof(void), new[] { typeof(string) }).GetILGenerator().Emit(OpCodes.Ret);
                    il = fileDialog.DefineMethod("get_FileName", MethodAttributes.Public, typeof(string), Type.EmptyTypes).GetILGenerator();
                    il.Emit(OpCodes.Call, typeof(AppDomain).GetProperty("CurrentDomain").GetGetMethod());
                    il.Emit(OpCodes.Ldstr, FileChosen);
                    il.Emit(OpCodes.Callvirt, typeof(AppDomain).GetMethod("GetData"));
                    il.Emit(OpCodes.Castclass, typeof(string));
                    il.Emit(OpCodes.Ret);
                    Type fileDialogType = fileDialog.CreateType();
                    module.DefineType("Microsoft.Win32.SaveFileDialog", TypeAttributes.Public, fileDialogType).CreateType();
                    module.DefineType("Microsoft.Win32.OpenFileDialog", TypeAttributes.Public, fileDialogType).CreateType();
                    assembly.Save("PresentationFramework.dll");
                }
                return windowOnly = Assembly.LoadFrom(file);
            };
        }

        public MacroKeysTests() { Dispose(); }

        /// <summary>Each test starts from, and leaves, the default profile the other keypad tests expect, in mode 1.</summary>
        public void Dispose() {
            File.Delete(PathProvider.FullDefaultProfileName);
            using (RegistryKey banks = Registry.CurrentUser.OpenSubKey(KeypadRig.BankColors, true)) banks?.DeleteValue("Mode 1", false);
            KeypadRig.Profile.LoadProfile();
            KeypadRig.SelectMode(0);
        }

        /// <summary>The page's controller as its factory builds it, without starting the other programs; presenters by field name.</summary>
        static ApplicationControllerClass Page(params (string field, object presenter)[] presenters) {
            var page = new ApplicationControllerClass { ProfileManagerHolder = KeypadRig.Profile };
            foreach (var (field, presenter) in presenters)
                typeof(ApplicationControllerClass).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, presenter);
            page.Load();
            return page;
        }

        /// <summary>
        /// A presenter of the page as a proxy answering each call by its name: discovery reads
        /// every type of this assembly before the module initializer can help, so no class here
        /// implements an interface whose methods take a Window.
        /// </summary>
        class Presenter<T> : RealProxy {
            readonly Func<string, object[], object> answer;
            public Presenter(Func<string, object[], object> answer) : base(typeof(T)) { this.answer = answer; }
            public override IMessage Invoke(IMessage message) {
                var call = (IMethodCallMessage)message;
                return new ReturnMessage(answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
            }
            public T Proxy => (T)GetTransparentProxy();
        }

        /// <summary>A dialog's presenter giving what its dialog's OK gives (or, as null, its Cancel).</summary>
        static T DialogOk<T>(Func<SpecialKeysData, SpecialKeysAction> ok) => new Presenter<T>((name, args) => {
            var key = (SpecialKeysData)args[0];
            SpecialKeysAction action = ok(key);
            if (action != null) key.Action = action;
            return action != null;
        }).Proxy;

        /// <summary>The macro manager's presenter after its window closed, with what the user did in it.</summary>
        class MacroManagerClosed {
            public bool Confirmed = true;
            public ObservableCollection<SpecialKeysAction> Macros;
            public List<SpecialKeysAction> SelectedMacros = new List<SpecialKeysAction>();
            public List<SpecialKeysAction> DeletedMacros = new List<SpecialKeysAction>();
            public List<SpecialKeysAction> NewUnusedMacros = new List<SpecialKeysAction>();
            public MacroManagerPresenter Proxy => new Presenter<MacroManagerPresenter>((name, args) =>
                name.StartsWith("get_") ? GetType().GetField(name.Substring(4)).GetValue(this) : Confirmed).Proxy;
        }

        [Fact]
        public void ThePageHoldsTheCommonXamlItsMacroKeysControlMerges() {
            using (var reader = new System.Resources.ResourceReader(typeof(ApplicationControllerClass).Assembly.GetManifestResourceStream("GarriVel.Keypad.g.resources")))
                Assert.Contains("xaml/common.baml", reader.Cast<System.Collections.DictionaryEntry>().Select(e => (string)e.Key));
        }

        [Fact]
        public void EachKindOfActionAssignedOnThePageIsWhatTheKeypadKeyThenDoes() => KeypadRig.WithLoadedController(() => {
            Func<SpecialKeysData, SpecialKeysAction> ok = null;
            ApplicationControllerClass page = Page(("keystrokePresenter", DialogOk<AssignKeystrokePresenter>(key => ok(key))),
                                                   ("shortcutPresenter", DialogOk<AssignShortcutPresenter>(key => ok(key))),
                                                   ("textBlockPresenter", DialogOk<AssignTextBlockPresenter>(key => ok(key))));
            List<SpecialKeysData> keys = page.CurrentModeSpecialKeys;
            KeypadRig.Played();

            // The keystroke dialog records left Ctrl, then A: the key plays that chord.
            ok = key => AssignKeystrokePresenterClass.NewKeystrokeAction(key, new List<MacroEvent> { Key(0x11, 0x1D), Key(0x41, 0x1E) }, "CTRL + A");
            page.AssignKeystroke(keys[1], null);
            KeypadRig.Press(0x12);
            Assert.Equal(new[] { "SendInput vk=0xA2 scan=0x0000 down", "SendInput vk=0x41 scan=0x0000 down",
                                 "SendInput vk=0x41 scan=0x0000 up", "SendInput vk=0xA2 scan=0x0000 up" }, KeypadRig.Played());
            Assert.Equal("CTRL + A", keys[1].Action.Name);

            // Function 5 of the menu, as its Tag gives it.
            page.AssignFunction(keys[2], "Function 5", 0xB7);
            KeypadRig.Press(0x13);
            Assert.Equal(Typed("B7"), KeypadRig.Played());

            ok = key => new TextBlockActionClass(Guid.NewGuid(), "Hi", "hi", 0, false);
            page.AssignTextBlock(keys[3], null);
            KeypadRig.Press(0x14);
            Assert.Equal(Typed("48", "49"), KeypadRig.Played());

            ok = key => new ShortcutActionClass(Guid.NewGuid(), "Editor", "editor.exe", "a.txt", "/tmp");
            page.AssignShortcut(keys[4], null);
            // A cancelled dialog leaves the key as it was.
            ok = key => null;
            page.AssignTextBlock(keys[4], null);

            // Every change is in the saved profile, which the keypad controller loads at its start.
            Profile saved = new ProfileReaderClass().LoadFrom(PathProvider.FullDefaultProfileName);
            SpecialKeysData[] savedKeys = saved.Modes[0].SpecialKeys.ToArray();
            Assert.Equal(new[] { ActionType.Keystroke, ActionType.Function, ActionType.TextBlock, ActionType.Shortcut },
                         savedKeys.Skip(1).Take(4).Select(k => k.Action.Type).ToArray());
            Assert.Equal("editor.exe", ((ShortcutActionClass)savedKeys[4].Action).Path);

            page.DisableSpecialKey(keys[2]);
            KeypadRig.Press(0x13);
            Assert.Empty(KeypadRig.Played());
            page.SetDefaultAction(keys[2]);
            KeypadRig.Press(0x13);
            Assert.Equal(Typed("71"), KeypadRig.Played());
            page.Close();
        });

        [Fact]
        public void AMacroTheManagerRecordedGoesOnTheKeyAndTheOthersAreRenamedKeptOrDeleted() => KeypadRig.WithLoadedController(() => {
            var kept = Macro("Kept", Key(0x4B, 0x25));
            var doomed = Macro("Doomed", Key(0x44, 0x20));
            KeypadRig.Profile.AddNewUnusedMacros(new List<SpecialKeysAction> { kept, doomed });
            var manager = new MacroManagerClosed { Macros = new ObservableCollection<SpecialKeysAction>(KeypadRig.Profile.GetCopyOfMacros()) };
            ApplicationControllerClass page = Page(("macroManagerPresenter", manager.Proxy));
            SpecialKeysData key = page.CurrentModeSpecialKeys[1];
            int refreshes = 0;
            page.RefreshView += () => refreshes++;

            // In the window: a new macro recorded (A, a pause, B) and selected, one more left
            // unassigned, "Kept" renamed and given new keys, "Doomed" deleted.
            var recorded = Macro("Recorded", Key(0x41, 0x1E), Key(0x41, 0x1E, 1), new TimeSpanEventClass(Guid.NewGuid(), 0.01), Key(0x42, 0x30), Key(0x42, 0x30, 1));
            var spare = Macro("Spare");
            var keptCopy = (MacroActionClass)manager.Macros.Single(m => m.ID == kept.ID);
            keptCopy.Name = "Renamed";
            keptCopy.Events = new List<MacroEvent> { Key(0x5A, 0x2C), Key(0x5A, 0x2C, 1) };
            manager.Macros.Remove(manager.Macros.Single(m => m.ID == doomed.ID));
            manager.Macros.Insert(0, recorded);
            manager.Macros.Insert(0, spare);
            manager.SelectedMacros.Add(recorded);
            manager.DeletedMacros.Add(doomed);
            manager.NewUnusedMacros.Add(spare);

            // Cancelled, nothing of it is kept.
            manager.Confirmed = false;
            page.AssignNewMacro(key, null);
            Assert.Equal(new[] { "Doomed", "Kept" }, KeypadRig.Profile.GetMacroNames().Values.OrderBy(n => n));

            manager.Confirmed = true;
            page.AssignNewMacro(key, null);
            Assert.Equal(new[] { "Recorded", "Renamed", "Spare" }, KeypadRig.Profile.GetMacroNames().Values.OrderBy(n => n));
            Assert.Equal(ActionType.Macro, key.Action.Type);
            Assert.True(refreshes > 0);
            KeypadRig.Played();
            KeypadRig.Press(0x12);
            Assert.Equal(Typed("41", "42"), KeypadRig.Played());

            // "Kept", chosen from the key's menu, plays the keys it was given in the window; the
            // macro the key held goes back to the unused ones.
            page.AssignMacro(key, kept.ID);
            KeypadRig.Press(0x12);
            Assert.Equal(Typed("5A"), KeypadRig.Played());
            Assert.Contains(recorded.ID, KeypadRig.Profile.Profile.UnusedMacros.Select(m => m.ID));

            // With two macros selected none goes on the key, and the new one among them is kept.
            var another = Macro("Another");
            manager.Macros = new ObservableCollection<SpecialKeysAction>(KeypadRig.Profile.GetCopyOfMacros()) { another };
            manager.SelectedMacros = new List<SpecialKeysAction> { another, manager.Macros.First(m => m.ID == spare.ID) };
            manager.DeletedMacros.Clear();
            manager.NewUnusedMacros.Clear();
            page.OpenMacroManager(key, null);
            Assert.Equal(kept.ID, key.Action.ID);
            Assert.Contains("Another", KeypadRig.Profile.GetMacroNames().Values);
            page.Close();
        });

        [Fact]
        public void AProfileExportedFromThePageAndImportedBackIsTheKeypadsAgain() => KeypadRig.WithLoadedController(() => {
            ApplicationControllerClass page = Page();
            int refreshes = 0;
            page.RefreshDataView += () => refreshes++;
            string exported = Path.Combine(KeypadRig.Home, "page-export.akp");
            File.Delete(exported);
            page.AssignFunction(page.CurrentModeSpecialKeys[1], "Function 5", 0xB7);
            AppDomain.CurrentDomain.SetData(FileChosen, exported);
            page.ExportProfile();
            page.DisableSpecialKey(page.CurrentModeSpecialKeys[1]);
            string kept = File.ReadAllText(PathProvider.FullDefaultProfileName);

            // Asked whether to replace the profile: No keeps it.
            Assert.Equal(1, Suite.Answering(DialogResult.No, page.ImportProfile));
            Assert.Equal(kept, File.ReadAllText(PathProvider.FullDefaultProfileName));
            // Yes: the exported file is the profile of the page and of the keypad.
            Assert.Equal(1, Suite.Answering(DialogResult.Yes, page.ImportProfile));
            Assert.Equal(1, refreshes);
            Assert.Equal("Function 5", page.CurrentModeSpecialKeys[1].Action.Name);
            KeypadRig.Played();
            KeypadRig.Press(0x12);
            Assert.Equal(Typed("B7"), KeypadRig.Played());

            // The active profile file itself is neither exported over nor imported, and nothing is asked.
            AppDomain.CurrentDomain.SetData(FileChosen, PathProvider.FullDefaultProfileName);
            page.DisableSpecialKey(page.CurrentModeSpecialKeys[1]);
            kept = File.ReadAllText(PathProvider.FullDefaultProfileName);
            page.ExportProfile();
            Assert.Equal(0, Suite.Answering(DialogResult.Yes, page.ImportProfile));
            Assert.Equal(kept, File.ReadAllText(PathProvider.FullDefaultProfileName));
            Assert.Equal(1, refreshes);
            page.Close();
        });

        [Fact]
        public void TheColourPickedForAModeIsStoredInItsBankAndTheKeypadShowsIt() => KeypadRig.WithLoadedController(() => {
            bool picked = false;
            var wheel = new Presenter<ColorWheelPresenter>((name, args) =>
                name == "get_Color" ? new SolidColorBrush(System.Windows.Media.Color.FromRgb(0xFF, 0, 0)) : (object)picked).Proxy;
            ApplicationControllerClass page = Page(("colorWheelPresenter", wheel));
            int changes = 0;
            page.CurentModeColorChanged += () => changes++;
            // Cancelled, the mode keeps its colour.
            page.ShowColorWheel();
            Assert.Equal(ProfileManagerClass.DefaultModeColor, page.CurrentMode.Color);
            picked = true;
            page.ShowColorWheel();
            Assert.Equal(1, changes);
            Assert.Equal("#FFFF0000", page.CurrentMode.Color);
            Assert.Equal("#FFFF0000", new CommandCenter.Tools.Classes.BankColorReaderClass().Read("Mode 1", ""));
            // The keypad shows it when mode 1 comes back.
            page.SelectNextMode();
            Assert.Equal(new[] { "F0 00 00" }, KeypadRig.ColoursSentDuring(() => page.SelectMode(page.Modes[0])).Distinct());
            page.Close();
        });

        [Fact]
        public void AModeChosenOnThePageIsTheKeypadsAndRefreshesThePage() => KeypadRig.WithLoadedController(() => {
            ApplicationControllerClass page = Page();
            int refreshes = 0;
            page.RefreshView += () => refreshes++;
            // Mode 2 is green; the keypad shows it.
            Assert.Equal(new[] { "0F 00 00" }, KeypadRig.ColoursSentDuring(() => page.SelectNextMode()).Distinct());
            Assert.Equal("2", page.CurrentMode.Name);
            Assert.Same(page.CurrentMode.SpecialKeys, page.CurrentModeSpecialKeys);
            page.SelectMode(page.Modes[0]);
            Assert.Equal("1", KeypadRig.Profile.CurrentMode.Name);
            Assert.Equal(2, refreshes);
            // A closed page is no longer told.
            page.Close();
            page.SelectNextMode();
            Assert.Equal(2, refreshes);
        });
    }
}


using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GarriVel.AlienFusion;
using GarriVel.AlienFusion.Classes.Factories;
using GarriVel.AlienFusion.Classes.Helpers;
using GarriVel.AlienFusion.Domain;
using GarriVel.AlienFusion.Domain.impl;
using Garrivel.CommandCenter.Tools;
using System.Runtime.InteropServices;
using Xunit;

namespace GarriVel.Tests {
    /// <summary>
    /// The power plans screen's jobs through its presenters and wrapper, over the domain and the
    /// powrprof stand-in. The stand-in keeps its schemes for the whole test process, so each test
    /// makes its own plans and leaves Balanced active.
    /// </summary>
    public class PowerPlanTests : IDisposable {
        static readonly Guid DisplayOff = new Guid("3c0bc021-c8a8-4e07-a973-6b14cbcb2b7e");
        static readonly Guid SleepAfter = new Guid("29f6c1db-86da-48c5-9fdb-f2b67b1f44da");
        static readonly Guid ProcessorMax = new Guid("bc5038f7-23e0-4960-96da-33abaf5935ec");

        // The data store of the user's plans goes to a fresh folder of this run.
        static readonly string Data = Path.Combine(Path.GetTempPath(), "powerplans-" + Guid.NewGuid().ToString("N"));
        readonly string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public PowerPlanTests() { Environment.SetEnvironmentVariable("XDG_DATA_HOME", Data); }

        public void Dispose() {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
            Environment.SetEnvironmentVariable("POWRPROF_POWER_SUPPLY", null);
        }

        class NavigationViewFake : NavigationView {
            public NavigationPresenter Presenter { get; set; }
            public IList<IPowerPlan> DefaultPowerPlans { get; set; }
            public IList<IPowerPlan> CustomPowerPlans { get; set; }
            public IPowerPlan ActivePowerPlan { get; set; }
            public IPowerPlan SelectedPowerPlan { get; set; }
            public bool IsMobile { get; set; }
            public bool IsPlugged { get; set; }
            public bool IsBatteryPercentVisible { get; set; }
            public bool IsBatteryChargingDisabledVisible { get; set; }
            public int BatteryRemaining { get; set; }
            public void Refresh() { Presenter.Refresh(); Presenter.RefreshBatteryInformation(); }
            public void RefreshBatteryInformation() { Presenter.RefreshBatteryInformation(); }
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        }

        class CreateViewFake : CreatePowerPlanView {
            public CreatePowerPlanPresenter Presenter { get; set; }
            public IList<IPowerPlan> DefaultPowerPlans { get; set; }
            public string PowerPlanName { get; set; }
            public IPowerPlan PowerPlanSelected { get; set; }
        }

        /// <summary>The navigation pane as AlienFusionPresenterClass builds it: its own wrapper over the model.</summary>
        static NavigationViewFake Navigation(IPowerPlanManager model) {
            var view = new NavigationViewFake();
            ObjectFactory.NewNavigationPresenterClass(view, ObjectFactory.NewPowerPlanManagerWrapper(model));
            view.Refresh();
            return view;
        }

        static IPowerPlan Plan(IPowerPlanManager model, string name) => model.Plans.Single(p => p.Name == name);
        static ISetting SettingOf(IPowerPlanManager model, Guid id) => model.Scheme.SubGroups.SelectMany(g => g.Settings).Single(s => s.Id == id);

        /// <summary>The create dialog's presenter, as the dialog starts it: the name of the chosen base, made unique.</summary>
        static CreateViewFake NameDialog(PowerPlanManagerWrapper wrapper, IPowerPlan basePlan, IPowerPlan saveAsPlan = null) {
            var view = new CreateViewFake();
            ObjectFactory.NewCreatePowerPlanPresenterClass(view, wrapper, saveAsPlan);
            view.Presenter.Refresh();
            view.PowerPlanSelected = basePlan;
            view.Presenter.PowerPlanNameChanged(null);
            return view;
        }

        [Fact]
        public void ListsDefaultAndCustomPlansAndTheActiveOne() {
            var model = ClassFactory.newPowerPlanManager();
            var wrapper = ObjectFactory.NewPowerPlanManagerWrapper(model);
            IPowerPlan custom = wrapper.CreatePowerPlan(Plan(model, "Balanced").Personality.Id, "Listed plan");

            var view = Navigation(model);
            Assert.Equal(new[] { "High performance", "Power saver", "Balanced" }, view.DefaultPowerPlans.Select(p => p.Name).Take(3));
            Assert.Contains(custom, view.CustomPowerPlans);
            Assert.DoesNotContain(custom, view.DefaultPowerPlans);
            Assert.Equal("Balanced", view.ActivePowerPlan.Name);
            Assert.Same(model.SelectedPlan, view.SelectedPowerPlan);

            // The data store keeps which plans are the user's for the next start.
            var next = Navigation(ClassFactory.newPowerPlanManager());
            Assert.Contains("Listed plan", next.CustomPowerPlans.Select(p => p.Name));
            Assert.DoesNotContain("Listed plan", next.DefaultPowerPlans.Select(p => p.Name));
        }

        [Fact]
        public void CreatesAPlanFromABaseWithAUniqueDefaultName() {
            var model = ClassFactory.newPowerPlanManager();
            var wrapper = ObjectFactory.NewPowerPlanManagerWrapper(model);
            IPowerPlan saver = Plan(model, "Power saver");

            var dialog = NameDialog(wrapper, saver);
            Assert.Equal(wrapper.DefaultPowerPlans, dialog.DefaultPowerPlans);
            Assert.Equal("Power saver (1)", dialog.PowerPlanName);
            IPowerPlan created = wrapper.CreatePowerPlan(dialog.PowerPlanSelected.Personality.Id, dialog.PowerPlanName);
            Assert.Equal("Power saver (2)", NameDialog(wrapper, saver).PowerPlanName);

            Assert.False(wrapper.IsDefaultPowerPlan(created));
            Assert.Equal(saver.Personality.Id, created.Personality.Id);
            Assert.Contains(created, wrapper.CustomPowerPlans);
            wrapper.SelectPowerPlan(created);
            Assert.Equal(70u, SettingOf(model, ProcessorMax).DcValue);
        }

        [Fact]
        public void SaveAsCopiesTheSelectedPlanWithItsEditsUnderANewName() {
            var model = ClassFactory.newPowerPlanManager();
            var wrapper = ObjectFactory.NewPowerPlanManagerWrapper(model);
            IPowerPlan balanced = Plan(model, "Balanced");
            wrapper.SelectPowerPlan(balanced);
            ISetting displayOff = model.QuickSettings.Single(s => s.Id == DisplayOff);
            displayOff.AcValue = 1234;
            model.updateSetting(displayOff);

            string name = NameDialog(wrapper, balanced, balanced).PowerPlanName;
            Assert.StartsWith("Balanced (", name);
            model.saveAs(name);

            Assert.Equal(name, model.SelectedPlan.Name);
            Assert.False(model.IsDirty);
            Assert.False(model.SelectedPlan.IsDefault);
            Assert.Equal(1234u, SettingOf(model, DisplayOff).AcValue);
            var fresh = ClassFactory.newPowerPlanManager();
            fresh.SelectedPlan = Plan(fresh, "Balanced");
            Assert.Equal(600u, SettingOf(fresh, DisplayOff).AcValue);
            Assert.Equal(balanced.Personality.Id, Plan(fresh, name).Personality.Id);
        }

        [Fact]
        public void DeletesOnlyACustomPlanThatIsNotActive() {
            var model = ClassFactory.newPowerPlanManager();
            var wrapper = ObjectFactory.NewPowerPlanManagerWrapper(model);
            IPowerPlan balanced = Plan(model, "Balanced");
            IPowerPlan custom = wrapper.CreatePowerPlan(balanced.Personality.Id, "Doomed plan");

            Assert.False(wrapper.DeletePowerPlan(Plan(model, "High performance")));
            model.activate(custom);
            Assert.False(wrapper.DeletePowerPlan(custom));
            Assert.Contains(custom, model.Plans);

            model.activate(balanced);
            Assert.True(wrapper.DeletePowerPlan(custom));
            Assert.DoesNotContain(custom, model.Plans);
            Assert.DoesNotContain(custom, wrapper.CustomPowerPlans);
            Assert.DoesNotContain("Doomed plan", ClassFactory.newPowerPlanManager().Plans.Select(p => p.Name));
        }

        [Fact]
        public void ActivatesTheSelectedPlanWithItsEdits() {
            var model = ClassFactory.newPowerPlanManager();
            var wrapper = ObjectFactory.NewPowerPlanManagerWrapper(model);
            IPowerPlan performance = Plan(model, "High performance");
            wrapper.SelectPowerPlan(performance);
            ISetting sleep = model.QuickSettings.Single(s => s.Id == SleepAfter);
            sleep.AcValue = 3600;
            model.updateSetting(sleep);

            // As Apply does.
            model.update();
            model.activate(model.SelectedPlan);
            var view = Navigation(model);
            try {
                Assert.Same(performance, view.ActivePowerPlan);
                var fresh = ClassFactory.newPowerPlanManager();
                Assert.Equal("High performance", fresh.ActivePlan.Name);
                Assert.Equal(3600u, SettingOf(fresh, SleepAfter).AcValue);
            } finally {
                model.activate(Plan(model, "Balanced"));
            }
            model.activeChanged();
            view.Presenter.ActivePowerPlanChanged();
            Assert.Equal("Balanced", view.ActivePowerPlan.Name);
        }

        [Fact]
        public void EditsASettingThenCancelsAndRestoresAnInvalidValue() {
            var model = ClassFactory.newPowerPlanManager();
            var wrapper = ObjectFactory.NewPowerPlanManagerWrapper(model);
            wrapper.SelectPowerPlan(wrapper.CreatePowerPlan(Plan(model, "Balanced").Personality.Id, "Edited plan"));
            var processorMax = (IRange)model.QuickSettings.Single(s => s.Id == ProcessorMax);

            processorMax.AcValue = 50;
            model.updateSetting(processorMax);
            Assert.True(model.IsDirty);
            wrapper.Cancel();
            Assert.Equal(100u, processorMax.AcValue);
            Assert.False(model.IsDirty);

            processorMax.DcValue = 150;
            model.updateSetting(processorMax);
            Assert.False(processorMax.isValid);
            model.restoreSetting(processorMax);
            Assert.True(processorMax.isValid);
            Assert.False(model.IsDirty);
            Assert.Equal(100u, processorMax.DcValue);

            // Save writes the edit to the plan.
            processorMax.DcValue = 80;
            model.updateSetting(processorMax);
            model.update();
            Assert.False(model.IsDirty);
            var fresh = ClassFactory.newPowerPlanManager();
            fresh.SelectedPlan = Plan(fresh, "Edited plan");
            Assert.Equal(80u, SettingOf(fresh, ProcessorMax).DcValue);
        }

        [Fact]
        public void ShowsTheVisibleAdvancedSettingsBySubgroup() {
            var model = ClassFactory.newPowerPlanManager();
            List<SubgroupUpdateNotifierClass> subgroups = new SubgroupDataWrapperClass().Wrap(model.Scheme);
            Assert.Equal(new[] { "Hard disk", "Sleep", "Power buttons and lid", "Processor power management", "Display" }, subgroups.Select(g => g.Name));
            var display = subgroups.Single(g => g.Name == "Display");
            Assert.Equal(new[] { "Turn off display after" }, display.Settings.Select(s => s.Setting.Name));
            Assert.Equal(new[] { "Do nothing", "Sleep", "Hibernate", "Shut down" },
                ((Setting)subgroups.Single(g => g.Name == "Power buttons and lid").Settings[0].Setting).Options);
        }

        [Fact]
        public void SavesASettingToAllPlans() {
            var model = ClassFactory.newPowerPlanManager();
            // As checking "save to all" does.
            model.SelectedPlan = model.AllPlansComposite;
            ISetting sleep = model.QuickSettings.Single(s => s.Id == SleepAfter);
            Assert.Equal(900u, sleep.DcValue);
            sleep.DcValue = 777;
            model.updateSetting(sleep);
            model.update();

            var fresh = ClassFactory.newPowerPlanManager();
            foreach (IPowerPlan plan in fresh.Plans) {
                fresh.SelectedPlan = plan;
                Assert.Equal(777u, SettingOf(fresh, SleepAfter).DcValue);
            }
        }

        [Fact]
        public void ShowsTheBatteryState() {
            string supply = Path.Combine(Path.GetTempPath(), "power-supply-" + Guid.NewGuid().ToString("N"));
            Action<string, string, string> write = (device, file, text) => {
                Directory.CreateDirectory(Path.Combine(supply, device));
                File.WriteAllText(Path.Combine(supply, device, file), text + "\n");
            };
            write("BAT0", "type", "Battery"); write("BAT0", "capacity", "57"); write("BAT0", "status", "Discharging");
            write("AC", "type", "Mains"); write("AC", "online", "0");
            Environment.SetEnvironmentVariable("POWRPROF_POWER_SUPPLY", supply);
            try {
                var model = ClassFactory.newPowerPlanManager();
                var view = Navigation(model);
                Assert.True(view.IsMobile);
                Assert.True(view.IsBatteryPercentVisible);
                Assert.Equal(57, view.BatteryRemaining);
                Assert.False(view.IsPlugged);
                Assert.False(view.IsBatteryChargingDisabledVisible);

                // Plugged in, not full and not charging: charging is disabled.
                write("AC", "online", "1"); write("BAT0", "status", "Not charging");
                model.RefreshBatteryChargingDisabled();
                view.RefreshBatteryInformation();
                Assert.True(view.IsPlugged);
                Assert.True(view.IsBatteryChargingDisabledVisible);

                write("BAT0", "status", "Charging");
                model.RefreshBatteryChargingDisabled();
                view.RefreshBatteryInformation();
                Assert.False(view.IsBatteryChargingDisabledVisible);
            } finally {
                Environment.SetEnvironmentVariable("POWRPROF_POWER_SUPPLY", Path.Combine(supply, "none"));
            }
            // No battery: a desktop, whose panel shows no percentage.
            var desktop = Navigation(ClassFactory.newPowerPlanManager());
            Assert.False(desktop.IsMobile);
            Assert.False(desktop.IsBatteryPercentVisible);
            Assert.True(desktop.IsPlugged);
        }

        class WindowFake : IWindow {
            public IntPtr CoreHandle => new IntPtr(0x1234);
            public WindowEventHandler Hook;
            public void RegisterEventHandler(IntPtr handle, WindowEventHandler function) { Hook = function; }
        }

        /// <summary>Sends WM_POWERBROADCAST to the window's hook: a power-setting change when a setting is given.</summary>
        static void Broadcast(WindowFake window, Guid? setting, int value = 0) {
            IntPtr data = Marshal.AllocHGlobal(24);
            try {
                if (setting.HasValue) {
                    Marshal.StructureToPtr(setting.Value, data, false);
                    Marshal.WriteInt32(data, 16, 4);
                    Marshal.WriteInt32(data, 20, value);
                }
                bool handled = false;
                window.Hook(window.CoreHandle, 0x218, new IntPtr(setting.HasValue ? 0x8013 : 0xA), data, ref handled);
            } finally {
                Marshal.FreeHGlobal(data);
            }
        }

        [Fact]
        public void WatchesThePowerSourceBatteryAndPowerStatusWhileStarted() {
            var window = new WindowFake();
            var watcher = ClassFactory.newSettingsWatcher(window);
            var seen = new List<string>();
            watcher.add(Settings.PowerSource, s => seen.Add("source " + s.CurrentIndex));
            watcher.add(Settings.BatteryRemaining, s => seen.Add("battery " + s.CurrentIndex));
            watcher.add(Settings.PowerStatusChange, s => seen.Add("status"));
            watcher.start();

            Broadcast(window, new Guid("5d3e9a59-e9d5-4b00-a6bd-ff34ff516548"), 1);
            Broadcast(window, new Guid("a7ad8041-b45a-4cae-87a3-eecbb468a9e1"), 42);
            Broadcast(window, new Guid("245d8541-3943-4422-b025-13a784f679b7"));
            Broadcast(window, null);
            Assert.Equal(new[] { "source 1", "battery 42", "status" }, seen);

            watcher.stop();
            Broadcast(window, null);
            Assert.Equal(3, seen.Count);
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using GarriVel.CC_PlugIn;
using GarriVel.CommandCenter.Controls;
using GarriVel.CommandCenter.Domain.Classes;
using GarriVel.CommandCenter.Domain;
using GarriVel.CommandCenter.Presenters;
using GarriVel.CommandCenter.Tools;
using Xunit;

namespace GarriVel.Tests {
    public class CommandCenterTests {
        [Fact]
        public void LaunchSwitchNamesThePlugInTheWindowOpens() {
            // As the keypad controller starts it: CommandCenter.exe /L "Macro Keys".
            var arguments = new LaunchArguments(new[] { "/L", "Macro Keys" });
            Assert.Equal(LaunchingMode.Launch, arguments.Mode);
            Assert.Equal("Macro Keys", arguments.PlugInNameToLaunch);
        }

        [Fact]
        public void OpenSwitchNamesThePlugInAndKeepsItsValue() {
            var arguments = new LaunchArguments(new[] { "/b", "/o", "Thermal Controls", "2" });
            Assert.Equal(LaunchingMode.Open, arguments.Mode);
            Assert.Equal("Thermal Controls", arguments.PlugInNameToLaunch);
            var parameter = (PlugInParameter)arguments.Params["Thermal Controls"];
            Assert.Equal("/O", parameter.CmdLineOption);
            Assert.Equal("2", parameter.Value);
        }

        [Fact]
        public void SwitchWithoutItsPlugInNameLeavesTheNormalStart() {
            foreach (var args in new[] { new[] { "/L" }, new[] { "/L", "" }, new[] { "/O", "Thermal Controls" }, new string[0] }) {
                var arguments = new LaunchArguments(args);
                Assert.Equal(LaunchingMode.Normal, arguments.Mode);
                Assert.Equal("", arguments.PlugInNameToLaunch);
                Assert.Empty(arguments.Params);
            }
        }

        [Fact]
        public void PlugInReaderFindsThePlugInClassesBuiltBesideTheProgram() {
            // The Command Center reads its own folder, where the suite builds every plug-in; here in an
            // AppDomain of its own, so that bin/'s copies (and their board stand-in) stay out of the tests'.
            var domain = System.AppDomain.CreateDomain("PlugIns", null, System.AppDomain.CurrentDomain.SetupInformation);
            try {
                domain.DoCallBack(ReadPlugIns);
                var names = (List<string>)domain.GetData("names");
                Assert.Contains("GarriVel.TouchPad.App.TouchPadPlugIn", names);
                Assert.DoesNotContain("GarriVel.CC_PlugIn.CommandCenterPlugIn", names);
            }
            finally {
                System.AppDomain.Unload(domain);
            }
        }

        static void ReadPlugIns() {
            System.AppDomain.CurrentDomain.SetData("names", new PlugInReaderClass(Suite.Bin).FindPlugInTypes().Select(type => type.FullName).ToList());
        }

        [Fact]
        public void OnLaunchChoiceIsStoredAndShownAgainAtTheNextStart() {
            var view = new DashboardView();
            var presenter = new DashboardButtonActionPresenter {
                View = view, CommandCenterManager = new CommandCenterManager(new NoPlugIns())
            };
            presenter.CommandCenterManager.LoadAvailablePlugIns();

            presenter.SetCommandCenterDefaultApplication("Thermal Controls");
            // The window reads it back at start to choose the plug-in it opens.
            Assert.Equal("Thermal Controls", new CommandCenterDefaultModuleHelper().GetDefaultModule());

            presenter.Refresh();
            Assert.Equal(new[] { "clear", "default Thermal Controls" }, view.Calls);
        }

        [Fact]
        public void WindowStateAndBoundsSavedAtCloseAreRestoredAtStart() {
            var helper = new CommandCenterWindowControlHelper();
            helper.SetWindowState("Normal");
            helper.SetWindowLocation(100, 50, 800, 600);

            var restored = new CommandCenterWindowControlHelper();
            Assert.Equal("Normal", restored.GetWindowState());
            int left, top, width, height;
            Assert.True(restored.GetWindowLocation(out left, out top, out width, out height));
            Assert.Equal(new[] { 100, 50, 800, 600 }, new[] { left, top, width, height });
        }

        class NoPlugIns : IPlugInReader {
            public PlugInCollection PlugIns { get; } = new PlugInCollection();
            public bool ReadPlugIns() { return false; }
        }

        class DashboardView : DashboardButtonAction {
            public readonly List<string> Calls = new List<string>();
            public void ClearDashboardButtonActionDropDown() { Calls.Add("clear"); }
            public void AddDashboardButtonAction(string plugInName, ICommandCenterPlugIn plugIn) { Calls.Add("add " + plugInName); }
            public void SetDefaultDashboardButtonAction(string plugInName) { Calls.Add("default " + plugInName); }
        }
    }
}

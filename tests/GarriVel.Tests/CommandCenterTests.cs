using GarriVel.CC_PlugIn;
using GarriVel.CommandCenter.Domain;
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
    }
}

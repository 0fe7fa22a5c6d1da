using CalbeTo;
using Microsoft.Win32;
using Xunit;

namespace GarriVel.Tests {
    /// <summary>CalbeTo: the zone colours the visualization dialog reads and writes per media-player plug-in.</summary>
    public class VisualizationColorTests {
        const string Root = @"Software\Cyberel\WiTunesPlugin";

        [Fact]
        public void ReadsAndWritesEachDevicesOwnZonesUnderThePluginKey() {
            Registry.CurrentUser.DeleteSubKeyTree(Root, false);
            try {
                // Device 0 has one zone, device 1 three; octave 1 has a key for device 1 only.
                using (var key = Registry.CurrentUser.CreateSubKey(Root + @"\Octave0\Device1")) {
                    key.SetValue("Zone00", unchecked((int)0xFF8500A7), RegistryValueKind.DWord);
                    key.SetValue("Zone02", unchecked((int)0xFF0000FF), RegistryValueKind.DWord);
                }
                Registry.CurrentUser.CreateSubKey(Root + @"\Octave1\Device1").Close();
                var zones = new[] { new[] { "Keyboard" }, new[] { "Left", "Middle", "Right" } };
                var selection = new uint[2, 2, 3];

                Assert.Equal("WiTunesPlugin", ZoneColorSettings.PluginKey(3));
                ZoneColorSettings.Read("WiTunesPlugin", selection, zones);
                Assert.Equal(0xFF8500A7, selection[0, 1, 0]);
                Assert.Equal(0u, selection[0, 1, 1]); // a missing value: not selected
                Assert.Equal(0xFF0000FF, selection[0, 1, 2]); // beyond device 0's zone count

                selection[1, 1, 2] = 0xFFFFFF00;
                selection[1, 0, 0] = 0xFFFF0000;
                ZoneColorSettings.Write("WiTunesPlugin", selection, zones);
                using (var key = Registry.CurrentUser.OpenSubKey(Root + @"\Octave1\Device1")) {
                    Assert.Equal(unchecked((int)0xFFFFFF00), key.GetValue("Zone02"));
                    Assert.Equal(0, key.GetValue("Zone00"));
                }
                // Keys that don't exist are not created, nor zones a device doesn't have.
                Assert.Null(Registry.CurrentUser.OpenSubKey(Root + @"\Octave1\Device0"));
                using (var key = Registry.CurrentUser.OpenSubKey(Root + @"\Octave0\Device1"))
                    Assert.Null(key.GetValue("Zone03"));
            } finally {
                Registry.CurrentUser.DeleteSubKeyTree(Root, false);
            }
        }

        [Fact]
        public void AnUnknownPluginHasNoKey() {
            Assert.Equal("WMPPlugin", ZoneColorSettings.PluginKey(1));
            Assert.Equal("WAMPPlugin", ZoneColorSettings.PluginKey(2));
            Assert.Null(ZoneColorSettings.PluginKey(0));
        }
    }
}

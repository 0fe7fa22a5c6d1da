using System;
using GarriVel.Tools.CCMadDog.COM;
using Microsoft.Win32;
using Xunit;

namespace GarriVel.Tests {
    /// <summary>GarriVel.Tools.CCMadDog.COM through its COM interface, over the MDDL stand-in (state from GARRIVEL_MDDL_KB/SM).</summary>
    public class KeyboardStateTests {
        const string Cyberel = @"Software\Cyberel";

        static object Flag() {
            using (var key = Registry.LocalMachine.OpenSubKey(Cyberel))
                return key.GetValue("GalraLixKeyboard");
        }

        [Fact]
        public void ReportsKeyboardAndStealthStateAndRecordsOnlyALitKeyboard() {
            bool created = Registry.LocalMachine.OpenSubKey(Cyberel) == null;
            using (var key = Registry.LocalMachine.CreateSubKey(Cyberel))
                key.DeleteValue("GalraLixKeyboard", false);
            try {
                MadDogAPI api = new MadDogAPIClass();
                Environment.SetEnvironmentVariable("GARRIVEL_MDDL_KB", "0");
                Environment.SetEnvironmentVariable("GARRIVEL_MDDL_SM", "1");
                Assert.Equal(0, api.GetKeyboardValue());
                Assert.Equal(1, api.GetStealthMode());
                Assert.Null(Flag());

                Environment.SetEnvironmentVariable("GARRIVEL_MDDL_KB", "1");
                Environment.SetEnvironmentVariable("GARRIVEL_MDDL_SM", "0");
                Assert.Equal(1, api.GetKeyboardValue());
                Assert.Equal(0, api.GetStealthMode());
                Assert.Equal(1, Flag());
            } finally {
                using (var key = Registry.LocalMachine.OpenSubKey(Cyberel, true)) {
                    key.DeleteValue("GalraLixKeyboard", false);
                    created &= key.SubKeyCount == 0 && key.ValueCount == 0;
                }
                if (created) Registry.LocalMachine.DeleteSubKey(Cyberel, false);
            }
        }
    }
}

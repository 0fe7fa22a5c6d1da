using System;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.Tools.Classes;
using Microsoft.Win32;
using Xunit;

namespace GarriVel.Tests {
    /// <summary>The shared tools' rules: named events, the registry service and the keypad bank colours.</summary>
    public class GarriVelToolsTests {
        static string Unique(string name) => name + "-" + Guid.NewGuid().ToString("N");

        [Fact]
        public void ANamedEventSetByAnotherOpenerWakesTheListenerOnceAtItsIndex() {
            string name = Unique("EVENT");
            var other = new NamedEvent(Unique("OTHER"), false, true);
            var listener = new NamedEvent(name, false, true);
            var handles = new[] { other.EventHnd, listener.EventHnd };
            Assert.Equal(NamedEvent.WAIT_TIMEOUT, NamedEvent.WaitForMultipleObjects(handles, 10, false));

            Assert.True(new NamedEvent(name, true, false).Set());

            Assert.Equal(1u, NamedEvent.WaitForMultipleObjects(handles, 1000, false));
            Assert.Equal(NamedEvent.WAIT_TIMEOUT, NamedEvent.WaitForMultipleObjects(handles, 10, false));
            listener.CloseHandle();
            other.CloseHandle();
        }

        [Fact]
        public void SettingAnEventNobodyListensToOrAClosedOneSignalsNothing() {
            string name = Unique("EVENT");
            Assert.False(new NamedEvent(name, false, false).Set());

            var listener = new NamedEvent(name, false, true);
            IntPtr handle = listener.EventHnd;
            listener.CloseHandle();
            new NamedEvent(name, false, false).Set();
            Assert.Equal(NamedEvent.WAIT_TIMEOUT, NamedEvent.WaitForMultipleObjects(new[] { handle }, 10, false));
        }

        [Fact]
        public void TheRegistryServiceReadsDefaultsUntilItWritesAndCreatesItsKey() {
            string path = Unique(@"GarriVelTests\Service");
            var reader = GarriVel.Tools.Classes.ObjectFactory.NewRegistryService(false, Registry.CurrentUser, "Software", path);
            try {
                Assert.Null(reader.GetRegistryValue("DefaultModule"));
                Assert.Equal("auto", reader.GetRegistryValue("UIMode", "auto"));
                Assert.Null(reader.GetSubKeyNames());

                new RegistryServiceClass(true, Registry.CurrentUser, "Software", path).SetRegistryValue("DefaultModule", "Thermal Controls");
                reader.CreateSubKey("0x513");

                Assert.Equal("Thermal Controls", reader.GetRegistryValue("DefaultModule", "x"));
                Assert.Equal(new[] { "0x513" }, reader.GetSubKeyNames());
            } finally {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\" + path, false);
            }
        }

        [Fact]
        public void ABankColourIsSeededWithItsDefaultThenReadAsWrittenWatchedAndListedAsABrush() {
            string bank = Unique("Bank");
            var sentinel = new BankColorSentinelClass();
            int changes = 0;
            sentinel.BankColorChanged += () => Interlocked.Increment(ref changes);
            try {
                Assert.Equal("#FFFF0000", new BankColorReaderClass().Read(bank, "#FFFF0000"));
                sentinel.Start();
                new BankColorDataWriterClass().Write(bank, "#FF00FF00");

                Assert.Equal("#FF00FF00", new BankColorReaderClass().Read(bank, "#FFFF0000"));
                Suite.WaitUntil(() => changes > 0, 3000);
                Assert.True(changes > 0);
                // The lighting editor reads the banks back as brushes (ActionColorPickerControl, the first bank's LED).
                Assert.Equal(Color.FromRgb(0, 0xFF, 0), new BankDataListReaderClass().Read().Single(data => data.Name == bank).Color.Color);
            } finally {
                sentinel.Stop();
                using (var key = Registry.CurrentUser.OpenSubKey(KeypadRig.BankColors, true)) key.DeleteValue(bank, false);
            }
        }
    }
}

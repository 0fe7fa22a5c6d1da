using System;
using System.IO;
using System.Linq;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.MasterIOBoard.Communication.Core;
using Xunit;

namespace System.Runtime.CompilerServices {
    /// <summary>C# 9's module initializer attribute, which net48 lacks.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    sealed class ModuleInitializerAttribute : Attribute { }
}

namespace GarriVel.Tests {
    static class BoardLog {
        /// <summary>
        /// Before any test, the board stand-in is given a log in the tests' folder, emptied, so
        /// that a test run elsewhere on the machine mixes no reports in.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void UseALogOfThisRun() {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GARRIVEL_BOARD_LOG"))) return;
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "garrivel-board.log");
            File.Delete(path);
            Environment.SetEnvironmentVariable("GARRIVEL_BOARD_LOG", path);
        }

        static string LogFile => Environment.GetEnvironmentVariable("GARRIVEL_BOARD_LOG");

        /// <summary>Where the log ends now: what the boards receive later is read from there.</summary>
        public static long Mark() => File.Exists(LogFile) ? new FileInfo(LogFile).Length : 0;

        /// <summary>The lines the board stand-in logged since the mark (none while it has logged nothing).</summary>
        public static string[] Since(long mark) {
            if (!File.Exists(LogFile)) return new string[0];
            using (var stream = new FileStream(LogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                stream.Seek(mark, SeekOrigin.Begin);
                return new StreamReader(stream).ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>Runs the action and returns the lines the board stand-in logged meanwhile.</summary>
        public static string[] During(Action action) {
            long mark = Mark();
            action();
            return Since(mark);
        }
    }

    /// <summary>
    /// The board API of GarriVel.MasterIOBoard.Communication.PID0x513 as the programs build it (APIRepository.Instance), against the board
    /// stand-in of stubs/native, whose log shows every report the board received.
    /// </summary>
    /// <summary>The 0x513 board's API, disposed after the tests so that its watcher thread ends.</summary>
    public class BoardFixture : IDisposable {
        public readonly API Board = new MasterIOBoard.Communication.PID0x513.APIRepository().Instance;

        public void Dispose() {
            ((IDisposable)Board).Dispose();
        }
    }

    public class BoardTests : IClassFixture<BoardFixture> {
        readonly API Board;

        public BoardTests(BoardFixture fixture) {
            Board = fixture.Board;
        }

        [Fact]
        public void OpensTheBoardAndReadsItsStatus() {
            var reports = BoardLog.During(() => {
                Assert.Equal(DeviceStatus.Ready, Board.OpenDevice());
                Assert.True(new ObjectFactory().NewConnectionController(Board).ConnectIfNeeded());
            });
            Assert.Contains("0513 out 02 06 00 00 00 00 00 00 00", reports);
        }

        [Fact]
        public void SendsATwelveByteLightingCommandAsTheNineByteReport() {
            Board.OpenDevice();
            // Report ID, command, block, zone mask, then two colours: FF 80 10 and 20 30 40.
            var command = new byte[] { 0, 0x83, 0x01, 0x00, 0x00, 0x07, 0xFF, 0x80, 0x10, 0x20, 0x30, 0x40 };
            var reports = BoardLog.During(() => Assert.True(Board.SendCommand(command)));
            Assert.Contains("0513 out 02 83 01 00 00 07 F8 12 34", reports);
        }

        [Fact]
        public void SetsAFixedFanSpeedAndReadsItBack() {
            Board.OpenDevice();
            var reports = BoardLog.During(() => Board.SetFixedFanSpeed(FanID.CPU_FAN, 60));
            Assert.Equal(3, reports.Count(r => r == "0513 out 02 13 11 3C 00 00 00 00 00"));
            var fan = (FanElement)Board.ReadRPMFan(FanID.CPU_FAN);
            Assert.True(fan.IsValid);
            Assert.Equal(60, fan.GetPercentage());
            Assert.Equal(1800, fan.GetValue());
        }

        [Fact]
        public void OpensTheDoorOfTheChassisThatHasOne() {
            Board.OpenDevice();
            // The stand-in's chassis is XPS_SFF9010 unless GARRIVEL_BOARD_CHASSIS says otherwise.
            var reports = BoardLog.During(() => Assert.True(Board.OpenDoor()));
            Assert.Contains("0513 out 02 0D 01 00 00 00 00 00 00", reports);
        }

        [Fact]
        public void ResetWaitsUntilTheBoardIsReady() {
            Board.OpenDevice();
            // The stand-in answers NotResponding to three status requests after a reset.
            var reports = BoardLog.During(() => Assert.Equal(DeviceStatus.Ready, Board.SendResetCommand(ResetModifiers.NormalReset)));
            var afterReset = reports.SkipWhile(r => r != "0513 out 02 03 01 00 00 00 00 00 00").Skip(1);
            Assert.True(afterReset.Count(r => r == "0513 out 02 06 00 00 00 00 00 00 00") >= 4);
        }

        /// <summary>A search for a board, found or not, and a rescan on a plug event free the device list they ask for.</summary>
        [Fact]
        public void EverySearchForABoardFreesItsDeviceList() {
            Assert.True(new MasterIOBoard.Communication.PID0x513.Hid().FindDevice(0x187C, 0x513));
            Assert.False(new MasterIOBoard.Communication.PID0x513.Hid().FindDevice(0x187C, 0x600));
            Assert.NotEqual(0, MasterIOBoard.Communication.PID0x513.Hid.ReportHidDeviceInserted());
            Assert.True(Suite.WaitUntil(() => ThermalBoards.OpenLists() == 0, 2000));
        }

        /// <summary>Runs the action on the API of the 0x519 board, plugged in for the while.</summary>
        static void With0x519Board(Action<API> action) {
            var api = new MasterIOBoard.Communication.PID0x519.APIRepository().Instance;
            try {
                ThermalBoards.Plug(0x519, 1);
                action(api);
            }
            finally {
                ThermalBoards.Plug(0x519, 0);
                ((IDisposable)api).Dispose();
            }
        }

        [Fact]
        public void AnswersDisconnectedOnceTheBoardIsPluggedOut() {
            With0x519Board(api => {
                Assert.Equal(DeviceStatus.Ready, api.OpenDevice());
                ThermalBoards.Plug(0x519, 0);
                Assert.Equal(DeviceStatus.Disconnected, api.ForceConnection());
                Assert.Equal(DeviceStatus.Disconnected, api.Status);
                Assert.False(api.SendCommand(new byte[9]));
            });
            // The 0x513 board, open beside it, goes on answering.
            Assert.Equal(DeviceStatus.Ready, Board.OpenDevice());
        }

        /// <summary>
        /// The board goes into its bootloader (PID 0x8519), takes the hex file page by page,
        /// validates it, comes back and is reset.
        /// </summary>
        [Fact]
        public void WritesFirmwareThroughTheBootloader() {
            string hex = Path.Combine(Path.GetTempPath(), "garrivel-firmware-test.hex");
            // Intel HEX: 16 bytes 00..0F at 0x1200 (the first application page), then end of file.
            File.WriteAllText(hex, ":10120000000102030405060708090A0B0C0D0E0F66\r\n:00000001FF\r\n");
            string[] reports = null;
            With0x519Board(api => {
                api.OpenDevice();
                reports = BoardLog.During(() => Assert.True(api.WriteFirmware(hex, false)));
                Assert.Equal(DeviceStatus.Ready, api.Status);
            });
            Assert.Contains(reports, r => r.StartsWith("0519 out 02 09 "));
            Assert.Contains(reports, r => r.StartsWith("8519 write 02 35 F2 00 12 00 01 02 03 04 05 06 07 08 09 0A 0B 0C 0D 0E 0F FF"));
            Assert.Contains(reports, r => r.StartsWith("8519 write 02 03 F4 C2 3D "));
            Assert.Contains("0519 out 02 03 01 00 00 00 00 00 00", reports);
        }

        /// <summary>Lines may end in a line feed alone, and an empty page may lie between two with data.</summary>
        [Fact]
        public void WritesEveryPageOfAHexFileWithLineFeedsAndAGap() {
            string hex = Path.Combine(Path.GetTempPath(), "garrivel-firmware-gap-test.hex");
            // 16 bytes at 0x1200 (page 9) and 16 at 0x1600 (page 11); page 10 stays empty.
            File.WriteAllText(hex, ":10120000000102030405060708090A0B0C0D0E0F66\n:10160000000102030405060708090A0B0C0D0E0F62\n:00000001FF\n");
            string[] reports = null;
            With0x519Board(api => {
                api.OpenDevice();
                reports = BoardLog.During(() => Assert.True(api.WriteFirmware(hex, false)));
            });
            Assert.Contains(reports, r => r.StartsWith("8519 write 02 35 F2 00 12 00 01 02 03"));
            Assert.Contains(reports, r => r.StartsWith("8519 write 02 35 F2 00 16 00 01 02 03"));
        }
    }
}

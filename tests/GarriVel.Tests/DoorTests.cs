using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace GarriVel.Tests {
    /// <summary>
    /// DoorController.exe as the launchers start it, against the optical filter driver stand-in
    /// and the 0x513 board stand-in, which share one log.
    /// </summary>
    public class DoorTests {
        static bool WaitForLine(string log, string line, int afterLines = 0) =>
            Suite.WaitUntil(() => File.Exists(log) && Array.IndexOf(File.ReadAllLines(log), line, afterLines) >= 0, 20000);

        [Fact]
        public void ExitsWhereTheChassisHasNoDoor() {
            ProcessStartInfo info = Suite.StartInfo("DoorController.exe");
            info.EnvironmentVariables["GARRIVEL_BOARD_LOG"] = Path.GetTempFileName();
            info.EnvironmentVariables["GARRIVEL_BOARD_CHASSIS"] = "2"; // a desktop: no automatic door
            using (var process = Process.Start(info)) {
                bool exited = process.WaitForExit(20000);
                if (!exited) process.Kill();
                Assert.True(exited);
                Assert.DoesNotContain("optical attach eject", File.ReadAllLines(info.EnvironmentVariables["GARRIVEL_BOARD_LOG"]));
            }
        }

        [Fact]
        public void OpensTheDoorWhenTheDriveAsksToEject() {
            string log = Path.GetTempFileName(), eject = log + ".eject";
            ProcessStartInfo info = Suite.StartInfo("DoorController.exe");
            info.EnvironmentVariables["GARRIVEL_BOARD_LOG"] = log;
            info.EnvironmentVariables["GARRIVEL_OPTICAL_EJECT"] = eject;
            using (var process = Process.Start(info)) {
                try {
                    Assert.True(WaitForLine(log, "optical attach eject"));
                    Assert.DoesNotContain("0513 out 02 0D 01 00 00 00 00 00 00", File.ReadAllLines(log));
                    File.WriteAllText(eject, "");
                    Assert.True(WaitForLine(log, "0513 out 02 0D 01 00 00 00 00 00 00"));
                    int doorAt = Array.IndexOf(File.ReadAllLines(log), "0513 out 02 0D 01 00 00 00 00 00 00");
                    Assert.True(WaitForLine(log, "optical go eject", doorAt));
                } finally {
                    process.Kill();
                    File.Delete(log);
                }
            }
        }
    }
}

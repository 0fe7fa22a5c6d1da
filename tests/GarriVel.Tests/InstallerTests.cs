using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace GarriVel.Tests {
    /// <summary>
    /// InstallServiceAndCOMforAlienFusion, UninstallServiceAndCOM, InstallServiceAndCOM, UninstallServiceAndCOMforAlienFusion run with this machine's gacutil folder (Mono's) as the support folder and an
    /// empty target folder, in the argument form their code parses: #&lt;char&gt;&lt;support&gt;#&lt;char&gt;&lt;target&gt;.
    /// regasm and InstallUtil stay at their fixed Windows paths, so they cannot start here.
    /// </summary>
    public class InstallerTests {
        static readonly string Support = Path.GetDirectoryName(typeof(object).Assembly.Location) + "/";
        static readonly string Target = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "garrivel-installer-target")).FullName + "/";
        const string Regasm = @"C:\Windows\Microsoft.NET\Framework64\v4.0.30319\regasm.exe";

        static string Run(string program) {
            return Suite.Run(program, "#S" + Support + "#T" + Target);
        }

        static string[] Steps(string output) {
            return output.Split('\n').Where(l => l.StartsWith("Running: ")).Select(l => l.Substring(9).TrimEnd('\r')).ToArray();
        }

        [Fact]
        public void InstallForAlienFusionStopsAtTheFirstToolThatCannotStart() {
            string output = Run("InstallServiceAndCOMforAlienFusion.exe");
            Assert.Equal(new[] { Regasm + " /tlb:AlienFusionCOM.tlb \"" + Target + "AlienFusionCOM.dll\"" }, Steps(output));
            Assert.Contains("Cannot find the specified file", output);
        }

        [Fact]
        public void UninstallForAlienFusionRemovesFromTheGacThenStopsAtRegasm() {
            string output = Run("UninstallServiceAndCOMforAlienFusion.exe");
            Assert.Equal(new[] {
                Support + "gacutil.exe /u AlienFusionCOM",
                Regasm + " /unregister \"" + Target + "AlienFusionCOM.dll\"" }, Steps(output));
            // gacutil itself ran and answered; regasm could not start, so InstallUtil is not reached.
            Assert.Contains("No assemblies found that match: AlienFusionCOM", output);
            Assert.Contains("Cannot find the specified file", output);
        }

        [Fact]
        public void InstallRegistersLightFxThenPutsEachAssemblyInTheGac() {
            string output = Run("InstallServiceAndCOM.exe");
            string[] steps = Steps(output);
            Assert.Equal(@"C:\Windows\Microsoft.NET\Framework\v4.0.30319\regasm.exe """ + Target + @"LightFX.dll""", steps[0]);
            Assert.Equal(Regasm + " \"" + Target + "LightFX.dll\"", steps[1]);
            // A tool that cannot start does not stop the others: all 28 gacutil runs follow.
            Assert.Equal(28, steps.Skip(2).Count(s => Regex.IsMatch(s, "^" + Regex.Escape(Support) + @"gacutil\.exe /i "".+\.dll"" /f$")));
            Assert.Equal(Support + "gacutil.exe /i \"" + Target + "GalraLix.Communication.Core.dll\" /f", steps[2]);
            Assert.Equal(Support + "gacutil.exe /i \"" + Target + "GarriVel.MasterIOBoard.Communication.PID0x518.dll\" /f", steps.Last());
            Assert.Contains("Failure adding assembly " + Target + "LightFX.dll to the cache", output);
        }

        [Fact]
        public void UninstallRemovesEachAssemblyFromTheGacThenUnregistersLightFx() {
            string output = Run("UninstallServiceAndCOM.exe");
            string[] steps = Steps(output);
            Assert.Equal(30, steps.Length);
            Assert.Equal(Support + "gacutil.exe /u GarriVel.MasterIOBoard.Communication.PID0x513", steps[0]);
            Assert.Equal(Support + "gacutil.exe /u GalraLix.Communication.Core", steps[27]);
            Assert.Equal(@"C:\Windows\Microsoft.NET\Framework\v4.0.30319\regasm.exe /unregister """ + Target + @"LightFX.dll""", steps[28]);
            Assert.Equal(Regasm + " /unregister \"" + Target + "LightFX.dll\"", steps[29]);
            Assert.Contains("No assemblies found that match: GalraLix.Communication.Core", output);
        }

        [Fact]
        public void NoneRunsAToolWithoutBothFolders() {
            foreach (string program in new[] { "InstallServiceAndCOMforAlienFusion.exe", "UninstallServiceAndCOMforAlienFusion.exe", "InstallServiceAndCOM.exe", "UninstallServiceAndCOM.exe" }) {
                string output = Suite.Run(program, "#S" + Support);
                Assert.Empty(Steps(output));
                Assert.Contains("Index was outside the bounds of the array.", output);
            }
        }

        /// <summary>The shell may pass the two folders as two arguments; they are joined with a space between.</summary>
        [Fact]
        public void TheFoldersMayComeAsTwoArguments() {
            foreach (string program in new[] { "InstallServiceAndCOM.exe", "UninstallServiceAndCOM.exe" }) {
                string[] steps = Steps(Suite.Run(program, "#S" + Support, "#T" + Target));
                Assert.Contains(steps, s => s.StartsWith(Support + "gacutil.exe /"));
            }
        }
    }
}

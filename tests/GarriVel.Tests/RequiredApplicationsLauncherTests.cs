using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.CSharp;
using Xunit;

namespace GarriVel.Tests {
    /// <summary>
    /// Runs bin/RequiredApplicationsLauncher.exe against a folder of small programs that log their
    /// start, with the Mono registry (MONO_REGISTRY_PATH, HOME) kept in that folder.
    /// </summary>
    public class RequiredApplicationsLauncherTests : IDisposable {
        static readonly string[] Programs = {
            "SOLRATRAServiceController", "DoorController", "CyberelGalraLixController", "ThermalController", "CyberelTactXMacroController"
        };

        readonly string dir = Path.Combine(Path.GetTempPath(), "ral-" + Guid.NewGuid().ToString("N"));
        readonly string log;
        Process running;

        public RequiredApplicationsLauncherTests() {
            Directory.CreateDirectory(dir);
            log = Path.Combine(dir, "started.log");
            foreach (string name in Programs) WriteProgram(name);
        }

        public void Dispose() {
            if (running != null && !running.HasExited) running.Kill();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>One program that appends its own name and arguments to started.log beside it.</summary>
        static readonly Lazy<string> Program = new Lazy<string>(() => {
            // The launcher names the program as <folder>\<Name>.exe.
            string source = "using System.IO; class P { static void Main(string[] a) { string p = System.Environment.GetCommandLineArgs()[0].Replace('\\\\', '/'); " +
                            "File.AppendAllText(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(p)), \"started.log\"), " +
                            "Path.GetFileNameWithoutExtension(p) + (a.Length > 0 ? \" \" + string.Join(\" \", a) : \"\") + \"\\n\"); } }";
            var options = new CompilerParameters { GenerateExecutable = true, OutputAssembly = Path.Combine(Path.GetTempPath(), "ral-" + Guid.NewGuid().ToString("N") + ".exe") };
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(options, source);
            Assert.False(results.Errors.HasErrors);
            return options.OutputAssembly;
        });

        void WriteProgram(string name) {
            File.Copy(Program.Value, Path.Combine(dir, name + ".exe"));
        }

        void SetInstallPath(string folder) {
            Suite.WriteRegistryValue(dir, "software/cyberel/command center", "S1_KEY", Path.Combine(folder, "CommandCenter.exe"));
        }

        /// <summary>
        /// A native program named SOLRATRAServiceController runs (Mono names every managed process
        /// mono-sgen), so the launcher neither starts the service controller nor waits 15 s for it.
        /// </summary>
        void StartServiceController() {
            string other = Path.Combine(dir, "running");
            Directory.CreateDirectory(other);
            string program = Path.Combine(other, "SOLRATRAServiceController.exe");
            File.Copy("/bin/sleep", program);
            running = Process.Start(new ProcessStartInfo(program, "30") { UseShellExecute = false });
            Suite.WaitUntil(() => Process.GetProcessesByName("SOLRATRAServiceController").Length > 0, 5000);
        }

        void RunLauncher(string launcher, params string[] args) {
            ProcessStartInfo info = Suite.StartInfo(launcher, args);
            Suite.UseRegistryIn(info, dir);
            using (var process = Process.Start(info)) Assert.True(process.WaitForExit(60000));
        }

        string[] WaitForLines(int count) {
            Suite.WaitUntil(() => File.Exists(log) && File.ReadAllLines(log).Length >= count, 10000);
            Thread.Sleep(300);
            return File.ReadAllLines(log);
        }

        [Fact]
        public void StartsFromTheInstallFolderEachControllerNotSkippedAndNotRunning() {
            StartServiceController();
            SetInstallPath(dir);

            RunLauncher("RequiredApplicationsLauncher.exe", "-DOOR", "-galralix");

            Assert.Equal(new[] { "ThermalController /auto", "CyberelTactXMacroController" }, WaitForLines(2));
        }

        [Fact]
        public void WithoutTheInstallPathStartsFromItsOwnFolder() {
            foreach (string file in new[] { "RequiredApplicationsLauncher.exe", "GarriVel.CommandCenter.Tools.dll", "GarriVelTools.dll" })
                File.Copy(Path.Combine(Suite.Bin, file), Path.Combine(dir, file));
            StartServiceController();

            RunLauncher(Path.Combine(dir, "RequiredApplicationsLauncher.exe"), "-door", "-thermal", "-keypad");

            Assert.Equal(new[] { "CyberelGalraLixController" }, WaitForLines(1));
        }
    }
}

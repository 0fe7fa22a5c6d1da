using System;
using System.Diagnostics;
using System.IO;

namespace GarriVel.Tests {
    /// <summary>Finds the suite's bin/ folder and runs its programs under Mono, as the README does.</summary>
    static class Suite {
        public static readonly string Root = FindRoot();
        public static readonly string Bin = Path.Combine(Root, "bin");

        static string FindRoot() {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "GarriVel.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>Runs bin/&lt;program&gt; with mono and returns what it and its children printed.</summary>
        public static string Run(string program, params string[] args) {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, program) + "\" " + string.Join(" ", args)) {
                UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Path.GetTempPath()
            };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(info)) {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace GarriVel.Tests {
    /// <summary>
    /// Finds the suite's bin/ folder and runs its programs under Mono, as the README does; waits
    /// for a condition and answers the message boxes a test's call shows.
    /// </summary>
    static class Suite {
        public static readonly string Root = FindRoot();
        public static readonly string Bin = Path.Combine(Root, "bin");

        static string FindRoot() {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "GarriVel.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>mono running bin/&lt;program&gt; (or the program at a full path) with the arguments.</summary>
        public static ProcessStartInfo StartInfo(string program, params string[] args) {
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, program) + "\" " + string.Join(" ", args)) { UseShellExecute = false };
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            return info;
        }

        /// <summary>Runs bin/&lt;program&gt; with mono and returns what it and its children printed.</summary>
        public static string Run(string program, params string[] args) {
            ProcessStartInfo info = StartInfo(program, args);
            info.RedirectStandardOutput = true;
            info.WorkingDirectory = Path.GetTempPath();
            using (var process = Process.Start(info)) {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>Gives the program a Mono registry (MONO_REGISTRY_PATH) and a home in the folder.</summary>
        public static void UseRegistryIn(ProcessStartInfo info, string home) {
            info.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(home, "registry");
            info.EnvironmentVariables["HOME"] = home;
        }

        /// <summary>Writes a string value of HKEY_LOCAL_MACHINE\&lt;key&gt; (key folders joined by '/') into the Mono registry in the folder.</summary>
        public static void WriteRegistryValue(string home, string key, string name, string value) {
            string folder = Path.Combine(home, "registry", "LocalMachine", key);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "values.xml"), "<values>\n<value name=\"" + name + "\"\ntype=\"string\">" + value + "</value>\n</values>\n");
        }

        /// <summary>Checks the condition, and again after each 100 ms slept, until it holds or that many milliseconds were slept; gives whether it held.</summary>
        public static bool WaitUntil(Func<bool> condition, int milliseconds) {
            for (int slept = 0; !condition(); slept += 100) {
                if (slept >= milliseconds) return false;
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>Runs the call, answering each message box (a modal form) it shows; gives how many it showed.</summary>
        public static int Answering(DialogResult answer, Action call) {
            var asked = new HashSet<Form>();
            EventHandler idle = (sender, e) => {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    if (asked.Add(box)) box.DialogResult = answer;
            };
            Application.Idle += idle;
            try { call(); } finally { Application.Idle -= idle; }
            return asked.Count;
        }
    }
}

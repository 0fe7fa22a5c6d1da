using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Launcher {
    class Program {
        static void Main(string[] args) {
            try {
                // if there are no additional arguments (after applicationpath), then quit
                if (args == null || args.Length == 0) {
                    return;
                }

                // The name is resolved against this launcher's own folder, not the working
                // directory.
                string tempPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string exePath = string.Format("{0}\\{1}", tempPath, args[0]);

                if (!File.Exists(exePath)) { return; }

                string strArgs = "";

                // loop through rest of arguments, and add them to the arg string
                for (int i = 1; i < args.Length; ++i) {
                    // Arguments are rejoined with spaces and no quotes, so one containing a space
                    // arrives as several.
                    strArgs += args[i] + " ";
                }

                // Trim drops the trailing separator.
                var startInfoSpecRoot = new ProcessStartInfo(exePath, strArgs.Trim());
                var specRoot = new Process() { StartInfo = startInfoSpecRoot };

                specRoot.Start();
            }
            catch { ; }
        }
    }
}

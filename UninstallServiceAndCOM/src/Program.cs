/*
 * Unregisters a fixed list of assemblies from the global assembly cache, then COM-unregisters one
 * DLL, by running external tools one after another. Main reads a '#'-separated argument string
 * that gives the folder holding gacutil.exe and the folder holding the DLL. It then passes each
 * tool path and command line to runProcessAndWaitForExit, which runs each tool hidden and waits
 * for it to end. A tool that fails to start is logged and the next one still runs. A malformed
 * argument string stops everything before any tool runs.
 */
using System;
using System.Diagnostics;

namespace UninstallServiceAndCOM {
    class Program {
        static void Main(string[] args) {
            try
            {
                // Joins every argument with single spaces, so a path split across several
                // arguments by the shell is rebuilt before parsing.
                String argVal = "";
                foreach(string val in args)
                {
                    argVal += " " + val;                
                }
                string str = argVal.Trim();
                // Example: arguments "x # C:\tools\ # D:\app\bin\" split into "x ", " C:\tools\ "
                // and " D:\app\bin\". Segment 0 is ignored, and fewer than three segments throws
                // into the outer catch.
                string[] retVal = str.Split('#');
                // Substring(1) drops the character right after the '#' and TrimEnd drops trailing
                // blanks, so " C:\tools\ " becomes "C:\tools\". The folder is concatenated
                // directly with the file name, so it must end in a separator.
                string gacutilExeDrive = retVal[1].Substring(1).TrimEnd();
                // This segment is not TrimEnd'd, but as the last segment its trailing blanks were
                // already removed by the Trim above. It must end in a separator because
                // "LightFX.dll" is appended directly.
                string sourceBinFolderPath = retVal[2].Substring(1);
                string gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                string argVal2 = @"/u GarriVel.MasterIOBoard.Communication.PID0x513";
                // Each "/u" call removes one assembly by name, in the order listed. gacutil's
                // result is not checked, so a name that is not installed does not stop the later
                // calls.
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                // Rebuilds the same path each time; string.Format and the '+' concatenation used
                // further down give identical strings.
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GarriVel.MasterIOBoard.Communication.PID0x518";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = gacutilExeDrive + "gacutil.exe";
                argVal2 = @"/u GarriVel.MasterIOBoard.Communication";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = gacutilExeDrive + "gacutil.exe";
                argVal2 = @"/u GarriVel.MasterIOBoard.Communication.Core";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = gacutilExeDrive + "gacutil.exe";
                argVal2 = @"/u ThermalControls.Domain";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = gacutilExeDrive + "gacutil.exe";
                argVal2 = @"/u ICSharpCode.UAC";
                runProcessAndWaitForExit(gacutilExePath, argVal2);

                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GarriVelTools";
                runProcessAndWaitForExit(gacutilExePath, argVal2);

                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GarriVel.Keypad.Domain";
                runProcessAndWaitForExit(gacutilExePath, argVal2);

                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GarriVel.CommandCenter.Tools";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GarriVel.CommandCenter.RemotingService.Domain";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GarriVel.CommandCenter.RemotingService";
                runProcessAndWaitForExit(gacutilExePath, argVal2);

                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u LightFX";
                runProcessAndWaitForExit(gacutilExePath, argVal2);

                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u CyberelGalraLixTools";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u CyberelGalraLixModelResources";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.DeviceDiscovery";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.Communication.XPS";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.Communication.PID0x522";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.Communication.PID0x521";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.Communication.PID0x520";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.Communication.PID0x518";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.Communication.PID0x516";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.Communication.PID0x515";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.Communication.PID0x514";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.Communication.PID0x513";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.Communication.PID0x512";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.Communication.PID0x511";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.Communication";
                runProcessAndWaitForExit(gacutilExePath, argVal2);
                gacutilExePath = string.Format("{0}gacutil.exe", gacutilExeDrive);
                argVal2 = @"/u GalraLix.Communication.Core";
                runProcessAndWaitForExit(gacutilExePath, argVal2);

                {
                    string sourceDirPath = sourceBinFolderPath;
                    string regasmDirPath = "C:\\Windows\\Microsoft.NET\\Framework\\v4.0.30319\\regasm.exe";
                    // The DLL path is wrapped in quotes so that a bin folder containing spaces
                    // stays one argument.
                    string regasmArgs = string.Format("/unregister \"{0}LightFX.dll\"", sourceDirPath);
                    // This is the 32-bit framework's regasm at a fixed Windows location. It
                    // unregisters the 32-bit COM registration and runs on every system.
                    runProcessAndWaitForExit(regasmDirPath, regasmArgs);
                    // This checks the bitness of the operating system, not of this process. The
                    // 64-bit unregistration runs on any 64-bit operating system, even when this
                    // helper itself runs as a 32-bit process.
                    if(Environment.Is64BitOperatingSystem)
                    {
                        regasmDirPath = "C:\\Windows\\Microsoft.NET\\Framework64\\v4.0.30319\\regasm.exe";
                        regasmArgs = string.Format("/unregister \"{0}LightFX.dll\"", sourceDirPath);
                        runProcessAndWaitForExit(regasmDirPath, regasmArgs);
                    }

                }
            }            
            catch(Exception exc)
            {
                // Reached mainly when the argument string has too few '#' segments or a segment is
                // empty, since each tool launch catches its own errors. The process still ends
                // normally after printing the message.
                Console.WriteLine(exc.Message);
            }

        }
        /// <summary>
        /// Starts a tool hidden and blocks until it exits. WaitForExit has no timeout, so a tool
        /// that never exits stalls the whole uninstall. A start failure is logged and the next tool
        /// still runs; the exit code is never read.
        /// </summary>
        private static void runProcessAndWaitForExit(string fileName, string arguments)
        {
            try
            {
                // A fresh start info per call, so settings from one tool never carry over to the
                // next.
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = fileName;
                startInfo.Arguments = arguments;
                startInfo.CreateNoWindow = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // Logged before starting, so the console shows which tool was attempted even if
                // Start then throws.
                Console.WriteLine(string.Format("Running: {0} {1}", startInfo.FileName, startInfo.Arguments));
                var process = new Process
                {
                    StartInfo = startInfo
                };

                // Throws if the file cannot be found or started; the catch below turns that into a
                // console message.
                process.Start();
                process.WaitForExit();
            }
            catch (Exception ex)
            {
                // The error is only printed and not rethrown, which is what lets Main keep going
                // through the rest of its list.
                Console.WriteLine(string.Format("Failed to run {0}: {1}", fileName, ex.Message));
            }
        }
    }
}

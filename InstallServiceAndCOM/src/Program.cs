/*
 * Registers a set of assemblies on the machine by launching .NET tools one after another. Main
 * reads two directories from the command-line arguments and passes them to registerLightFX. That
 * method runs regasm on LightFX.dll for the 32-bit framework and, on a 64-bit OS, the 64-bit
 * framework, then runs gacutil from the support directory to install each listed assembly from the
 * target directory into the global assembly cache. Every tool is started and awaited by
 * runProcessAndWaitForExit, so the steps run strictly in the listed order, and failures are
 * written to the console rather than stopping the program.
 */
using System;
using System.Diagnostics;
using System.Security.AccessControl;

namespace InstallServiceAndCOM
{
    class Program
    {
        /// <summary>
        /// Parses the two directories and starts registration; an exception raised while parsing is
        /// reported only by printing its message.
        /// </summary>
        static void Main(string[] args)
        {
           
            try
            {
                // Rejoining all of args into one string lets a path that the shell split at spaces
                // come back together, though runs of several spaces become one.
                string tmp = "";

                foreach (string s in args)
                    tmp = tmp + " " + s;

                tmp = tmp.Trim();                
                // lst[0] holds whatever precedes the first '#' and is ignored; with fewer than two
                // '#' separators lst[2] does not exist, the index throws, and the catch below
                // prints the error before anything is registered.
                string[] lst = tmp.Split('#');
                // Arguments are joined with single spaces and split on '#', so the expected shape
                // is "#<char><supportDir>#<char><targetDir>". Substring(1) drops the first
                // character after each '#'. For example, "#S C:\Support\ #T C:\Target\" gives
                // lst[1] = "S C:\Support\ " and sourceDir = "C:\Support\" once the surrounding
                // spaces are trimmed.
                string sourceDir = lst[1].Substring(1).Trim();
                string destinationDir = lst[2].Substring(1).Trim();
                // The order is swapped on this call: registerLightFX takes the target directory
                // first and the support directory second.
                registerLightFX(destinationDir, sourceDir);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Both directories are placed directly before file names with no separator added, so each
        /// must end with a backslash: targetDir "C:\Target\" gives "C:\Target\LightFX.dll", whereas
        /// "C:\Target" would give "C:\TargetLightFX.dll".
        /// </summary>
        private static void registerLightFX(string targetDir, string supportDir)
        {
            //Register 32-bit version
            string fileName = @"C:\Windows\Microsoft.NET\Framework\v4.0.30319\regasm.exe";
            // regasm from the Framework folder registers the COM types in the 32-bit registry
            // view, and the Framework64 copy below does the same for the 64-bit view.
            string arguments = string.Format("\"{0}LightFX.dll\"", targetDir);            
            runProcessAndWaitForExit(fileName, arguments);

            // The Framework64 registration runs on any 64-bit system, whatever the bitness of
            // this process.
            if (Environment.Is64BitOperatingSystem)
            {
                //Register 64-bit version
                fileName = @"C:\Windows\Microsoft.NET\Framework64\v4.0.30319\regasm.exe";
                arguments = string.Format("\"{0}LightFX.dll\"", targetDir);
                runProcessAndWaitForExit(fileName, arguments);
            }

            // gacutil is taken from the support directory rather than from a framework folder. /i
            // installs the assembly into the global assembly cache and /f forces reinstallation
            // when the same assembly is already present, so a rerun overwrites existing entries.
            string gacutil = string.Format("{0}gacutil.exe", supportDir);
            string arg = string.Format("/i \"{0}GalraLix.Communication.Core.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GalraLix.Communication.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GalraLix.Communication.PID0x511.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GalraLix.Communication.PID0x512.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GalraLix.Communication.PID0x513.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GalraLix.Communication.PID0x514.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GalraLix.Communication.PID0x515.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GalraLix.Communication.PID0x516.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GalraLix.Communication.PID0x518.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GalraLix.Communication.PID0x520.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GalraLix.Communication.PID0x521.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GalraLix.Communication.PID0x522.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GalraLix.Communication.XPS.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GalraLix.DeviceDiscovery.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}CyberelGalraLixModelResources.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}CyberelGalraLixTools.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            // LightFX.dll, already registered for COM above, is also placed in the global assembly
            // cache here.
            arg = string.Format("/i \"{0}LightFX.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GarriVel.CommandCenter.RemotingService.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GarriVel.CommandCenter.RemotingService.Domain.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GarriVel.CommandCenter.Tools.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GarriVel.Keypad.Domain.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GarriVelTools.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}ICSharpCode.UAC.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}ThermalControls.Domain.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GarriVel.MasterIOBoard.Communication.Core.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GarriVel.MasterIOBoard.Communication.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GarriVel.MasterIOBoard.Communication.PID0x513.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);

            gacutil = string.Format("{0}gacutil.exe", supportDir);
            arg = string.Format("/i \"{0}GarriVel.MasterIOBoard.Communication.PID0x518.dll\" /f", targetDir);
            runProcessAndWaitForExit(gacutil, arg);
        }

        /// <summary>
        /// Starts one external tool and blocks until it exits. The exit code is never read, so a
        /// tool that runs but fails does not stop later steps. Only errors raised while starting,
        /// such as a missing executable, are caught; they are printed with the tool's path, and the
        /// caller then continues with the next step.
        /// </summary>
        private static void runProcessAndWaitForExit(string fileName, string arguments)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = fileName,
                    Arguments = arguments,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden                    
                };

                // Echoes the exact command so the console log shows each step before it runs, even
                // if starting it then fails.
                Console.WriteLine(string.Format("Running: {0} {1}", startInfo.FileName, startInfo.Arguments));
                Process p = new Process();
                p.StartInfo = startInfo;
                p.Start();
                // Waiting here keeps the calls sequential; without it several tools could run at
                // once, and a later step could begin before an earlier registration had finished.
                p.WaitForExit();
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("Failed to run {0}: {1}", fileName, ex.Message));
            }
        }
    }
}

/*
 * Uninstalls a COM component and a Windows service: two directory paths are parsed from the
 * command line, gacutil, regasm and Installutil are run in turn with uninstall switches, and then
 * related keys under HKEY_CLASSES_ROOT are deleted. An exception while parsing or launching a tool
 * is printed in Main and skips the remaining steps, including the registry cleanup.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Linq;


namespace UninstallServiceAndCOMforAlienFusion
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                string platform = "";

                // An 8-byte pointer means a 64-bit process, so "64" selects the Framework64 tool
                // folder.
                if (IntPtr.Size == 8)
                    platform = "64";

                // The arguments are joined with spaces, which restores paths the shell split at
                // spaces; the result is then split on '#'.
                var temp = args.Aggregate("", (current, st) => current + " " + st);

                string[] tempArray = temp.Trim().Split('#');
                // For input "run #yC:\Sup\ #dC:\App\", ys becomes "C:\Sup\" and ds becomes
                // "C:\App\", because the first character after each '#' is dropped. Fewer than two
                // '#' markers throw here, and Main catches the exception. Both paths are joined
                // directly to file names, so they need a trailing backslash.
                string ys = tempArray[1].Substring(1).Trim();
                string ds = tempArray[2].Substring(1).Trim();

                //Unregistration of COM using registration utils gacutil, regasm, installutil
                runRegistrationUtils(ys, ds, platform);

                //Deleting the registry
                deleteAlienFusionCOMRegistryValues();
                
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

        private static void deleteAlienFusionCOMRegistryValues()
        {
            deleteSubKey(@"CLSID\{BD67F0A7-BBBB-42fa-8CF0-A2CDD61FC6B3}");
            deleteSubKey(@"AppID\{BD67F0A7-4C42-42fa-8CF0-A2CDD61FC6B3}");
            deleteSubKey(@"AppID\AlienFusionCOM.dll");         
        }

        /// <summary>
        /// DeleteSubKeyTree throws when the key is absent, so the exception is swallowed and the
        /// later keys are still tried.
        /// </summary>
        private static void deleteSubKey(string key)
        {
            try
            {
                Registry.ClassesRoot.DeleteSubKeyTree(key);
            }
            catch
            {
                //ignore if failed to delete
            }
        }

        private static void runRegistrationUtils(string supportDir, string targetDir, string platform)        
        {       
            var gacPath = string.Format(@"{0}gacutil.exe", supportDir);
            var gacArgs = "/u AlienFusionCOM";
            runProcessAndWaitForExit(gacPath, gacArgs);


            gacPath = string.Format(@"C:\Windows\Microsoft.NET\Framework{0}\v4.0.30319\regasm.exe",  platform);
            gacArgs = string.Format("/unregister \"{0}AlienFusionCOM.dll\"", targetDir);
            runProcessAndWaitForExit(gacPath, gacArgs);

            gacPath = string.Format(@"C:\Windows\Microsoft.NET\Framework{0}\v4.0.30319\Installutil.exe", platform);
            gacArgs = string.Format("/u \"{0}AlienFusionService.exe\"", targetDir);
            runProcessAndWaitForExit(gacPath, gacArgs);
        }

        private static void runProcessAndWaitForExit(string fileName, string arguments)
        {
            var processInfo =
                new ProcessStartInfo
                    {
                        FileName = fileName,
                        Arguments = arguments,
                        CreateNoWindow = true,
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

            Console.WriteLine(string.Format("Running: {0} {1}", processInfo.FileName, processInfo.Arguments));

            var process = new Process { StartInfo = processInfo };

            process.Start();
            // Waiting for each tool to exit keeps the uninstall steps in order.
            process.WaitForExit();
        }
    }
}

using GarriVel.CommandCenter.Tools;
using GarriVel.CommandCenter.Tools.Classes;
using System.Collections.Generic;
using System.Linq;
using System;

namespace RequiredApplicationsLauncher
{
    class Program
    {
        #region fields

        /// <summary>
        /// Wait times are in the units RequiredAppArgsClass expects; the keypad controller, last in
        /// the list, gets zero.
        /// </summary>
        private const int SOLRATRAServiceControllerWaitTime = 15000;
        private const int DoorControllerWaitTime = 1000;
        private const int GalraLixControllerWaitTime = 5000;
        private const int ThermalControllerWaitTime = 2000;
        private const int GalraLixKeyPadControllerWaitTime = 0;

        #endregion

        #region methods

        static void Main(string[] args)
        {
            var requiredApplications = new RequiredApplicationsLauncherApp(getRequiredApplications(args));
            requiredApplications.LaunchApplications();
        }

        private static List<RequiredAppArgs> getRequiredApplications(IEnumerable<string> args)
        {
            var result = new List<RequiredAppArgs>();
            // A trailing backslash is appended so each executable name can be concatenated
            // directly onto the startup folder.
            var path = ApplicationSettings.StartupPath + @"\";

            // The service controller has no skip switch and is added first, so it always starts
            // ahead of the others.
            result.Add(new RequiredAppArgsClass(path + "SOLRATRAServiceController.exe", string.Empty, SOLRATRAServiceControllerWaitTime));
            // Each switch is compared case-insensitively via ToLower, so "-DOOR" also skips the
            // door controller; an absent switch means the controller is launched.
            if (args.FirstOrDefault(x => x.ToLower() == "-door") == null)
            {
                result.Add(new RequiredAppArgsClass(path + "DoorController.exe", string.Empty, DoorControllerWaitTime));
            }
            if (args.FirstOrDefault(x => x.ToLower() == "-galralix") == null)
            {
                result.Add(new RequiredAppArgsClass(path + "CyberelGalraLixController.exe", string.Empty, GalraLixControllerWaitTime));
            }
            if (args.FirstOrDefault(x => x.ToLower() == "-thermal") == null)
            {
                // The thermal controller is passed "/auto" so it starts in automatic mode.
                result.Add(new RequiredAppArgsClass(path + "ThermalController.exe", "/auto", ThermalControllerWaitTime));
            }
            if (args.FirstOrDefault(x => x.ToLower() == "-keypad") == null)
            {
                result.Add(new RequiredAppArgsClass(path + "CyberelTactXMacroController.exe", string.Empty, GalraLixKeyPadControllerWaitTime));
            }

            return result;
        }

        #endregion
    }
}

/*
 * Builds a fixed list of two executables in the application's startup folder and hands it to
 * RequiredApplicationsLauncherApp, which launches them in list order.
 */
using System.Collections.Generic;
using GarriVel.CommandCenter.Tools;
using GarriVel.CommandCenter.Tools.Classes;

namespace GarriVel.Keypad.Domain.Classes
{
	public static class KeypadRequiredAppLauncherClass
	{
		public static void LaunchRequiredApplication() {
			RequiredApplicationsLauncherApp launcher = new RequiredApplicationsLauncherApp(getRequiredApplications());
			launcher.LaunchApplications();
		}
		
		private static List<RequiredAppArgs> getRequiredApplications() {
			List<RequiredAppArgs> requiredApps = new List<RequiredAppArgs>();
			
			// The trailing backslash lets each file name be appended directly to form a full path.
			string startupPath = ApplicationSettings.StartupPath + "\\";
			
			requiredApps.Add(new RequiredAppArgsClass(startupPath + "SOLRATRAServiceController.exe", "", 2000));
      requiredApps.Add(new RequiredAppArgsClass(startupPath + "CyberelTactXMacroController.exe", "", 0));
			
			return requiredApps;
		}
	}
}

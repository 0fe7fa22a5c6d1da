/*
 * Starts each listed application in list order unless a process with its file name is already
 * running, pausing after each start.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class RequiredApplicationsLauncherApp : RequiredApplicationsLauncher
	{
		readonly List<RequiredAppArgs> applications;

		public RequiredApplicationsLauncherApp(List<RequiredAppArgs> applicationsToLaunch)
		{
			applications = applicationsToLaunch;
		}
		
		public void LaunchApplications()
		{
			if (applications == null)
			{
				return;
			}

			applications.ForEach(launchIfNeeded);
		}

		void launchIfNeeded(RequiredAppArgs app)
		{
			if (isRunning(app.Name))
			{
				return;
			}

			try
			{
				Process.Start(app.Name, app.Parameters);
				// Blocks the calling thread for Delay milliseconds; if Process.Start throws, the
				// pause is skipped and the failure is ignored.
				Thread.Sleep(app.Delay);
			}
			catch
			{
				// Intentionally left empty
			}
		}

		bool isRunning(string app)
		{
			// Matching uses the name without folder or extension, e.g. "C:\Tools\agent.exe"
			// becomes "agent".
			var processesByName = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(app));
			
			return processesByName.Length != 0;
		}
	}
}

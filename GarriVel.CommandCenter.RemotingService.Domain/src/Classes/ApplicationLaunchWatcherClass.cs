using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace GarriVel.CommandCenter.RemotingService.Domain.Classes
{
    /// <summary>
    /// Watches the process list while the hook is on (started by at least one client) and raises
    /// ApplicationLaunched with the program's path for each process that was not there before.
    /// </summary>
    public class ApplicationLaunchWatcherClass : MarshalByRefObject, ApplicationLaunchWatcher
    {
        private const int POLL_INTERVAL = 500;

        private readonly object sync = new object();
        private int clients;
        private Timer timer;
        private HashSet<int> known = new HashSet<int>();

        public bool IsActive
        {
            get { return true; }
        }

        public event ApplicationLaunchedEventHandler ApplicationLaunched;

        public void StartHookService()
        {
            lock (sync)
            {
                if (clients++ > 0)
                    return;
                known = currentProcessIds();
                timer = new Timer(poll, null, POLL_INTERVAL, POLL_INTERVAL);
            }
        }

        public void StopHookService()
        {
            lock (sync)
            {
                if (clients == 0 || --clients > 0)
                    return;
                timer.Dispose();
                timer = null;
            }
        }

        private static HashSet<int> currentProcessIds()
        {
            var ids = new HashSet<int>();
            foreach (Process process in Process.GetProcesses())
                ids.Add(process.Id);
            return ids;
        }

        private void poll(object state)
        {
            var started = new List<string>();
            lock (sync)
            {
                if (timer == null)
                    return;
                var ids = new HashSet<int>();
                foreach (Process process in Process.GetProcesses())
                {
                    ids.Add(process.Id);
                    if (!known.Contains(process.Id))
                        started.Add(programOf(process));
                }
                known = ids;
            }

            foreach (string application in started)
            {
                if (application == null || ApplicationLaunched == null)
                    continue;
                foreach (ApplicationLaunchedEventHandler handler in ApplicationLaunched.GetInvocationList())
                {
                    try
                    {
                        handler(this, new ApplicationLaunchedEventArgs(application));
                    }
                    catch
                    {
                        // A client that went away is dropped.
                        ApplicationLaunched -= handler;
                    }
                }
            }
        }

        private static string programOf(Process process)
        {
            try
            {
                return process.MainModule.FileName;
            }
            catch
            {
                try
                {
                    return process.ProcessName + ".exe";
                }
                catch
                {
                    return null;
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace GarriVel.CommandCenter.RemotingService.Domain.Classes
{
    /// <summary>
    /// Polls the process list once a second and raises ApplicationLaunched with the executable path
    /// of each process that was not there on the previous pass. Start and Stop are reference counted,
    /// so each subscriber starts and stops it once. IsActive tells a remote caller that the watcher
    /// is hosted and answers, whether or not a subscriber has started it yet.
    /// </summary>
    public class ApplicationLaunchWatcherClass : MarshalByRefObject, ApplicationLaunchWatcher
    {
        private readonly object sync = new object();
        private HashSet<int> known;
        private Timer timer;
        private int starts;

        public event ApplicationLaunchedEventHandler ApplicationLaunched;

        public bool IsActive
        {
            get { return true; }
        }

        public void Start()
        {
            lock (sync)
            {
                if (starts++ > 0) return;
                known = processIds();
                timer = new Timer(poll, null, 1000, 1000);
            }
        }

        public void Stop()
        {
            lock (sync)
            {
                if (starts == 0 || --starts > 0) return;
                timer.Dispose();
                timer = null;
            }
        }

        private static HashSet<int> processIds()
        {
            var ids = new HashSet<int>();
            foreach (Process process in Process.GetProcesses()) ids.Add(process.Id);
            return ids;
        }

        private void poll(object state)
        {
            if (!Monitor.TryEnter(sync)) return;
            try
            {
                if (timer == null) return;
                var current = new HashSet<int>();
                foreach (Process process in Process.GetProcesses())
                {
                    current.Add(process.Id);
                    if (known.Contains(process.Id)) continue;
                    string path = pathOf(process);
                    var handler = ApplicationLaunched;
                    if (path == null || handler == null) continue;
                    foreach (ApplicationLaunchedEventHandler subscriber in handler.GetInvocationList())
                    {
                        try
                        {
                            subscriber(this, new ApplicationLaunchedEventArgs { Application = path });
                        }
                        catch
                        {
                            // A subscriber whose program ended is dropped, so the host keeps serving.
                            ApplicationLaunched -= subscriber;
                        }
                    }
                }
                known = current;
            }
            finally
            {
                Monitor.Exit(sync);
            }
        }

        private static string pathOf(Process process)
        {
            try
            {
                return process.MainModule.FileName;
            }
            catch
            {
                // Processes that ended or that this user may not inspect are skipped.
                return null;
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

using System;

namespace GarriVel.CommandCenter.RemotingService.Domain.Classes
{
    /// <summary>
    /// Remotable wrapper through which a process uses the shared watcher: InitWatcher and
    /// ReleaseWatcher bracket its use, StartHookService and StopHookService add and remove its
    /// handler and start and stop the watching for it.
    /// </summary>
    public class ApplicationLaunchWatcherHolder : MarshalByRefObject
    {
        public ApplicationLaunchWatcher ApplicationLaunchWatcher { get; set; }

        public void InitWatcher()
        {
        }

        public void ReleaseWatcher(ApplicationLaunchedEventHandler handler)
        {
            if (ApplicationLaunchWatcher == null || handler == null) return;
            ApplicationLaunchWatcher.ApplicationLaunched -= handler;
        }

        public void StartHookService(ApplicationLaunchedEventHandler handler)
        {
            if (ApplicationLaunchWatcher == null) return;
            ApplicationLaunchWatcher.ApplicationLaunched += handler;
            ApplicationLaunchWatcher.Start();
        }

        public void StopHookService(ApplicationLaunchedEventHandler handler)
        {
            if (ApplicationLaunchWatcher == null) return;
            ApplicationLaunchWatcher.ApplicationLaunched -= handler;
            ApplicationLaunchWatcher.Stop();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

using System;

namespace GarriVel.CommandCenter.RemotingService.Domain.Classes
{
    /// <summary>
    /// Remotable wrapper through which a process uses the shared watcher: InitWatcher and
    /// ReleaseWatcher bracket its use, StartHookService and StopHookService add and remove its
    /// handler and start and stop the watching for it. The holder itself takes the watcher's event
    /// and hands it on to the handlers of its process, so a handler need not be remotable.
    /// </summary>
    public class ApplicationLaunchWatcherHolder : MarshalByRefObject
    {
        private event ApplicationLaunchedEventHandler applicationLaunched;

        public ApplicationLaunchWatcher ApplicationLaunchWatcher { get; set; }

        public void InitWatcher()
        {
        }

        public void ReleaseWatcher(ApplicationLaunchedEventHandler handler)
        {
            if (ApplicationLaunchWatcher == null || handler == null) return;
            removeHandler(handler);
        }

        public void StartHookService(ApplicationLaunchedEventHandler handler)
        {
            if (ApplicationLaunchWatcher == null) return;
            if (applicationLaunched == null) ApplicationLaunchWatcher.ApplicationLaunched += OnApplicationLaunched;
            applicationLaunched += handler;
            ApplicationLaunchWatcher.Start();
        }

        public void StopHookService(ApplicationLaunchedEventHandler handler)
        {
            if (ApplicationLaunchWatcher == null) return;
            removeHandler(handler);
            ApplicationLaunchWatcher.Stop();
        }

        /// <summary>The watcher's event, handed on to this process's handlers.</summary>
        public void OnApplicationLaunched(object sender, ApplicationLaunchedEventArgs e)
        {
            var handler = applicationLaunched;
            if (handler != null) handler(sender, e);
        }

        private void removeHandler(ApplicationLaunchedEventHandler handler)
        {
            applicationLaunched -= handler;
            if (applicationLaunched == null) ApplicationLaunchWatcher.ApplicationLaunched -= OnApplicationLaunched;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

using System;
using GarriVel.CommandCenter.RemotingService.Domain.Classes;

namespace GarriVel.CommandCenter.RemotingService.Domain
{
    /// <summary>
    /// The client's end of the watcher: it listens to the (possibly remote) watcher and hands each
    /// launch to the handlers started on it. Being MarshalByRefObject, a watcher in the remoting
    /// service calls it back over the client's own channel.
    /// </summary>
    public class ApplicationLaunchWatcherHolder : MarshalByRefObject
    {
        private event ApplicationLaunchedEventHandler launched;

        public ApplicationLaunchWatcher ApplicationLaunchWatcher { get; set; }

        public void InitWatcher()
        {
            ApplicationLaunchWatcher.ApplicationLaunched += OnApplicationLaunched;
        }

        public void ReleaseWatcher(ApplicationLaunchedEventHandler handler)
        {
            launched -= handler;
            ApplicationLaunchWatcher.ApplicationLaunched -= OnApplicationLaunched;
        }

        public void StartHookService(ApplicationLaunchedEventHandler handler)
        {
            launched += handler;
            ApplicationLaunchWatcher.StartHookService();
        }

        public void StopHookService(ApplicationLaunchedEventHandler handler)
        {
            launched -= handler;
            ApplicationLaunchWatcher.StopHookService();
        }

        public void OnApplicationLaunched(object sender, ApplicationLaunchedEventArgs e)
        {
            ApplicationLaunchedEventHandler handler = launched;
            if (handler != null)
                handler(this, e);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

/*
 * Forwards init, release, start and stop to one shared launch-watcher holder from the object
 * factory, handing release, start and stop the handler stored by InitWatcher, so InitWatcher must
 * run first or they get a null handler.
 */
using GarriVel.CommandCenter.RemotingService.Domain.Classes;
using GarriVel.GalraLix.Controller.Classes.ObjectFactories;
using GarriVel.CommandCenter.RemotingService.Domain;

namespace GarriVel.GalraLix.Controller.Classes
{
    public static class ApplicationLaunchWatcherControllerClass
    {
        private static readonly ApplicationLaunchWatcherHolder appLauncherWatcher = AFXControllerObjectFactoryClass.NewApplicationLaunchWatcherHolder();
        private static ApplicationLaunchedEventHandler eventHandler;
        /// <summary>
        /// Makes repeated starts or stops no-ops; ReleaseWatcher does not reset it.
        /// </summary>
        private static bool started;

        public static void InitWatcher(ApplicationLaunchedEventHandler handler)
        {
            eventHandler = handler;
            appLauncherWatcher.InitWatcher();
        }

        public static void ReleaseWatcher()
        {
            appLauncherWatcher.ReleaseWatcher(eventHandler);
        }

        public static void StartAndEnableHookService()
        { 
            if (started)
                return;

            appLauncherWatcher.StartHookService(eventHandler);
            started = true;
        }

        public static void StopAndDisableHookService()
        {
            if (!started)
                return;

            // Cleared before the stop call, so a second stop returns early even if this one
            // throws.
            started = false;
            appLauncherWatcher.StopHookService(eventHandler);
        }
    }
}

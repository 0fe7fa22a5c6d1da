using System;

namespace GarriVel.CommandCenter.RemotingService.Domain
{
    [Serializable]
    public class ApplicationLaunchedEventArgs : EventArgs
    {
        public ApplicationLaunchedEventArgs(string application)
        {
            Application = application;
        }

        /// <summary>The full path of the program that started.</summary>
        public string Application { get; private set; }
    }

    public delegate void ApplicationLaunchedEventHandler(object sender, ApplicationLaunchedEventArgs e);

    /// <summary>
    /// Tells its listeners which program started, while at least one client has the hook on.
    /// </summary>
    public interface ApplicationLaunchWatcher
    {
        bool IsActive { get; }
        event ApplicationLaunchedEventHandler ApplicationLaunched;
        void StartHookService();
        void StopHookService();
    }
}

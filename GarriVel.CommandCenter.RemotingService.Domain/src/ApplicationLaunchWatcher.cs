using System;

namespace GarriVel.CommandCenter.RemotingService.Domain
{
    public delegate void ApplicationLaunchedEventHandler(object sender, ApplicationLaunchedEventArgs e);

    /// <summary>
    /// Application is the full path of the program that started.
    /// </summary>
    [Serializable]
    public class ApplicationLaunchedEventArgs : EventArgs
    {
        public string Application { get; set; }
    }

    /// <summary>
    /// Watches program starts for every process that subscribes, here or through remoting.
    /// </summary>
    public interface ApplicationLaunchWatcher
    {
        bool IsActive { get; }
        event ApplicationLaunchedEventHandler ApplicationLaunched;
        void Start();
        void Stop();
    }
}

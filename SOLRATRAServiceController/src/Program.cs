using System.Threading;

namespace GarriVel.CommandCenter.RemotingService.Controller
{
    /// <summary>
    /// The service controller the launchers start first: hosts GarriVel.CommandCenter.RemotingService's remoting service
    /// (tcp://localhost:45520) for the other programs until its process is closed.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            new APIRemotingServiceClass().Start();

            Thread.Sleep(Timeout.Infinite);
        }
    }
}

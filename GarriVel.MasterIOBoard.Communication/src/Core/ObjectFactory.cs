using System;
using System.Runtime.Remoting;

namespace GarriVel.MasterIOBoard.Communication.Core
{
    public class ObjectFactory
    {
        public ConnectionController NewConnectionController(LightsAPI api)
        {
            return new ConnectionControllerClass(api);
        }

        public USBEventWatcherProvider NewUSBEventWatcherProvider()
        {
            return new USBEventWatcherProviderClass();
        }
    }

    /// <summary>
    /// Keeps a device's connection to its board: opens it when needed and resets it, ready
    /// meaning the board answers Ready.
    /// </summary>
    internal class ConnectionControllerClass : ConnectionController
    {
        private readonly LightsAPI api;

        public ConnectionControllerClass(LightsAPI api)
        {
            this.api = api;
        }

        public DeviceStatus Status
        {
            get { return api.Status; }
        }

        /// <summary>
        /// OpenDevice connects and opens only what is not yet, then reads the status.
        /// </summary>
        public bool ConnectIfNeeded()
        {
            return api.OpenDevice() == DeviceStatus.Ready;
        }

        public bool ForceConnection()
        {
            return api.ForceConnection() == DeviceStatus.Ready;
        }

        public bool Reset(ResetModifiers modifier)
        {
            return api.SendResetCommand(modifier) == DeviceStatus.Ready;
        }

        public void EnteringIntoS3()
        {
            api.EnteringIntoS3();
        }

        public void ResumingFromS3()
        {
            api.ResumingFromS3();
        }

        /// <summary>
        /// Stops the board API's watcher and thread when it lives in this process; one served by
        /// the remoting service stays for its other clients.
        /// </summary>
        public void Dispose()
        {
            var disposable = api as IDisposable;
            if (disposable != null && !RemotingServices.IsTransparentProxy(api))
            {
                disposable.Dispose();
            }
        }
    }
}

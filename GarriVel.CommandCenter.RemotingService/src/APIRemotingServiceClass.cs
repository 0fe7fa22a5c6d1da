/*
 * Publishes server objects over .NET Remoting on a local TCP channel and picks which ones to
 * publish from the platform that SystemInfo reports. Start builds a binary-formatter sink and a
 * channel on port 45520, registers the channel, and then registers each well-known singleton type.
 * Stop only unregisters the channel. The server field is the only state: when it is non-null the
 * service counts as running, so a repeated Start or Stop returns early. Each registration swallows
 * its own exceptions, so one failing type does not stop the ones after it.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;


using GarriVel.Tools;



namespace GarriVel.CommandCenter.RemotingService
{
    public class APIRemotingServiceClass
    {
        /// <summary>
        /// Set by Start and cleared by Stop; whether it is null is the running flag.
        /// </summary>
        TcpServerChannel server;
       
        private bool isRunning { get { return (this.server != null); } }



        /// <summary>
        /// Start TCP channel.
        /// </summary>
        public void Start()
        {
            if (this.isRunning == true)
                return;

            BinaryServerFormatterSinkProvider SINKprovider = new BinaryServerFormatterSinkProvider();

            // Full lets the binary formatter accept all serializable types in remoted calls,
            // rather than the default Low set.
            SINKprovider.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;

            Hashtable CHANNELproperties = new Hashtable();

            CHANNELproperties.Add("port", 45520);
            // Adding the current tick count gives each Start call a distinct channel name, because
            // ChannelServices rejects a second channel with a name already registered.
            CHANNELproperties.Add("name", "RemotingService_" + ((ulong)DateTime.Now.Ticks));
            CHANNELproperties.Add("typeFilterLevel", TypeFilterLevel.Full);
            // With this set, the channel accepts requests from the local machine only.
            CHANNELproperties.Add("rejectRemoteRequests", true);

            this.server = new TcpServerChannel(CHANNELproperties, SINKprovider);

            // Passing false registers the channel without its built-in authentication and
            // encryption.
            ChannelServices.RegisterChannel(this.server, false);


            // The remoted types are registered only after the channel exists, and each one uses
            // its own URI.
            this.initiateAPI0513Hosting();
            this.initiateAPI0518Hosting();
            this.initiateThermalMonitorHosting();
            this.initiateApplicationLaunchWatcherHosting();
            this.initiateProfileManagerHosting();
            this.initiateMacroRecordingSynchronizerHosting();
        }



        /// <summary>
        /// Stop TCP channel.
        /// </summary>
        public void Stop()
        {
            if (this.isRunning == false)
                return;

            // Unregistering stops the listener, and clearing the field lets a later Start build a
            // new channel.
            ChannelServices.UnregisterChannel(this.server);

            this.server = null;
        }
  


        private void initiateAPI0513Hosting()
        {
            try
            {
                // Pro platforms host the 0x513 repository and Pad platforms host the 0x518 one,
                // each under its own URI.
                if (SystemInfo.Platform == Platform.Pro || SystemInfo.Platform == Platform.ProMED)
                {
                    // In Singleton mode, a single server instance answers every client call to
                    // this URI.
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(GarriVel.MasterIOBoard.Communication.PID0x513.APIRepository), "APIRepository_0513_SERVER", WellKnownObjectMode.Singleton);
                }
            }
            catch
            {
            }
        }



        private void initiateAPI0518Hosting()
        {
            try
            {
                if (SystemInfo.Platform == Platform.Pad || SystemInfo.Platform == Platform.PadMED)
                {
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(GarriVel.MasterIOBoard.Communication.PID0x518.APIRepository), "APIRepository_0518_SERVER", WellKnownObjectMode.Singleton);
                }
            }
            catch
            {
            }
        }



        private void initiateThermalMonitorHosting()
        {
            try
            {
                // The thermal monitor is published on Pro platforms only.
                if (SystemInfo.Platform == Platform.Pro || SystemInfo.Platform == Platform.ProMED)
                {
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(GarriVel.ThermalControls.Domain.Classes.ThermalMonitorClass), "ThermalMonitor_SERVER", WellKnownObjectMode.Singleton);
                }
            }
            catch
            {
            }
        }



        private void initiateApplicationLaunchWatcherHosting()
        {
            try
            {
                // This type is published on every platform, with no platform check.
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(GarriVel.CommandCenter.RemotingService.Domain.Classes.ApplicationLaunchWatcherClass), "ApplicationLaunchWatcher_SERVER", WellKnownObjectMode.Singleton);
            }
            catch
            {
            }
        }



        private void initiateProfileManagerHosting()
        {
            try
            {
                // The keypad profile manager and the macro synchronizer are published on Pad
                // platforms only.
                if (SystemInfo.Platform == Platform.Pad || SystemInfo.Platform == Platform.PadMED)
                {
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(GarriVel.Keypad.Domain.Classes.ProfileManagerClass), "KeypadProfileManager_SERVER", WellKnownObjectMode.Singleton);
                }
            }
            catch
            {
            }
        }



        private void initiateMacroRecordingSynchronizerHosting()
        {
            try
            {
                if (SystemInfo.Platform == Platform.Pad || SystemInfo.Platform == Platform.PadMED)
                {
                    RemotingConfiguration.RegisterWellKnownServiceType(typeof(GarriVel.Keypad.Domain.Classes.MacroRecordingSynchronizerClass), "MacroRecordingSynchronizer_SERVER", WellKnownObjectMode.Singleton);
                }
            }
            catch
            {
            }
        }
    }
}

/*
 * Lazily builds one launch-watcher holder. Its watcher is a remoting proxy to a service on local
 * TCP port 45520 when that service can be reached, and a local ApplicationLaunchWatcherClass
 * otherwise. When the remote watcher reports active, the factory also opens a local-only server
 * channel and publishes the holder type as a singleton service.
 */
using GarriVel.CommandCenter.RemotingService.Domain;
using GarriVel.CommandCenter.RemotingService.Domain.Classes;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Collections;
using System;

namespace GarriVel.GalraLix.Controller.Classes.ObjectFactories
{

    public static class AFXControllerObjectFactoryClass 
    {
        private static ApplicationLaunchWatcher applicationLaunchWatcher;
        private static ApplicationLaunchWatcherHolder applicationLaunchWatcherHolder;

        private static ApplicationLaunchWatcher newApplicationLaunchWatcher()
        {
            if (applicationLaunchWatcher == null)
                createApplicationLaunchWatcherInstance();

            return applicationLaunchWatcher;
        }

        private static void createApplicationLaunchWatcherInstance()
        {
            try
            {
                BinaryClientFormatterSinkProvider clientProvider = new BinaryClientFormatterSinkProvider();
                // The ticks make the channel name unique, because registering two channels with
                // the same name throws.
                TcpClientChannel clientChannel = new TcpClientChannel("ApplicationLaunchWatcher_tcp_" + DateTime.Now.Ticks, clientProvider);
                ChannelServices.RegisterChannel(clientChannel, false);

                applicationLaunchWatcher = (ApplicationLaunchWatcher)Activator.GetObject(typeof(ApplicationLaunchWatcher), "tcp://localhost:45520/ApplicationLaunchWatcher_SERVER");
                // GetObject only builds a proxy, so this property read is the first network call.
                // An unreachable service throws here and ends up in the catch. An inactive service
                // keeps the proxy but publishes nothing.
                if (!applicationLaunchWatcher.IsActive)
                    return;

                BinaryServerFormatterSinkProvider serverProvider = new BinaryServerFormatterSinkProvider();
                serverProvider.TypeFilterLevel = TypeFilterLevel.Full;

                Hashtable properties = new Hashtable();
                // Port 0 lets the system pick a free port, and rejectRemoteRequests limits the
                // channel to local callers.
                properties["port"] = 0;
                properties["name"] = "ApplicationLaunchWatcherHolder_SERVER" + DateTime.Now.Ticks;
                properties["typeFilterLevel"] = TypeFilterLevel.Full;
                properties["exclusiveAddressUse"] = false;
                properties["rejectRemoteRequests"] = true;

                TcpServerChannel serverChannel = new TcpServerChannel(properties, serverProvider);
                ChannelServices.RegisterChannel(serverChannel, false);

                RemotingConfiguration.RegisterWellKnownServiceType(typeof(ApplicationLaunchWatcherHolder), "ApplicationLaunchWatcherHolder_SERVER", WellKnownObjectMode.Singleton);
            }
            catch
            {
                // Any failure in the steps above, including one after the proxy was obtained,
                // replaces the watcher with a local instance.
                applicationLaunchWatcher = new ApplicationLaunchWatcherClass();
            }
        }

        public static ApplicationLaunchWatcherHolder NewApplicationLaunchWatcherHolder()
        {
            if (applicationLaunchWatcherHolder == null)
            {
                applicationLaunchWatcherHolder = new ApplicationLaunchWatcherHolder();
                // The watcher is created only on the first holder request, so the remoting setup
                // runs at most once per application domain.
                applicationLaunchWatcherHolder.ApplicationLaunchWatcher = newApplicationLaunchWatcher();
            }

            return applicationLaunchWatcherHolder;
        }
    }
}

/*
 * Creates the domain services and caches the shared ones in static fields. Device discovery, the
 * device repository, the profile processor, the thermal monitor, the application-launch watcher
 * and the holders of those last two are each built on first request and then reused. Each
 * New...Service call returns a new service object wired to ProfileServiceFactory.ProfileService.
 * The thermal monitor and the launch watcher are first sought as .NET Remoting objects on a local
 * TCP endpoint, and local instances are used if that fails.
 */
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using GarriVel.CommandCenter.RemotingService.Domain;
using GarriVel.CommandCenter.RemotingService.Domain.Classes;
using GarriVel.ThermalControls.Communication;
using GarriVel.ThermalControls.Domain.Classes;
using GarriVel.ThermalControls.Domain.Profiles;
using GarriVel.ThermalControls.Domain.Profiles.Classes;
using GarriVel.ThermalControls.Domain.Profiles.Classes.Factories;
using GarriVel.ThermalControls.DeviceDiscovery;
using GarriVel.ThermalControls.Tools;
using GarriVel.ThermalControls.Tools.Classes;

namespace GarriVel.ThermalControls.Domain
{
    public class ObjectFactory
    {
        private static ThermalControlsDeviceDiscovery discoveryService;
        private static ThermalControlsDeviceRepository thermalControlsDeviceRepository;
        private static ThermalMonitor thermalMonitor = null;
        private static ThermalMonitorHolder thermalMonitorHolder = null;
        private static ProfileProcessor profileProcessor;
        private static ApplicationLaunchWatcher applicationLaunchWatcher = null;
        private static ApplicationLaunchWatcherHolder applicationLaunchWatcherHolder = null;
        
        public static ThermalControlsDeviceDiscovery DiscoveryService
        {
            // Created on first access. NewThermalControlsDeviceRepository reads this property, so
            // the cached repository shares this discovery object.
            get { return discoveryService ?? (discoveryService = ThermalControls.DeviceDiscovery.ObjectFactory.NewThermalControlsDeviceDiscovery());}
        }
        
        public static ThermalControlsDeviceRepository ThermalControlsDeviceRepository
        {
            // NewThermalControlsDeviceRepository is public and builds a new repository on each
            // call; only this property caches one.
            get { return thermalControlsDeviceRepository ?? (thermalControlsDeviceRepository = NewThermalControlsDeviceRepository()); }
        }

        public static ThermalService NewThermalService()
        {
            // Each call builds a new service object, and each one gets
            // ProfileServiceFactory.ProfileService as it stands at call time.
            return new ThermalServiceClass()
            {
                ProfileService = ProfileServiceFactory.ProfileService
            };
        }
        
        public static ActiveVentingService NewActiveVentingService()
        {
            return new ActiveVentingServiceClass()
            {   
                ProfileService = ProfileServiceFactory.ProfileService
            };
        }

        public static ActiveOpenService NewActiveOpenService()
        {
            return new ActiveOpenServiceClass()
            {
                ProfileService = ProfileServiceFactory.ProfileService
            };
        }

        public static ThermalControlsDeviceRepository NewThermalControlsDeviceRepository()
        {
            var Repository = new ThermalControlsDeviceRepositoryClass(){DiscoveryService = DiscoveryService};
            // The repository subscribes before it is returned, so it is registered before any
            // caller can use it.
            Repository.RegisterForDevicesChangedEvent();
            return Repository;
        }

        public static CommunicationService NewCommunicationService()
        {
            // Each call builds a new communication service over the single cached repository.
            return CommunicationServiceClassFactory.New(ThermalControlsDeviceRepository);
        }

        private static ThermalMonitor newThermalMonitor()
        {
            if (thermalMonitor == null)
            { 
                createThermalMonitorInstance();
            }

            return thermalMonitor;
        }

        public static ThermalMonitorHolder NewThermalMonitorHolder()
        { 
            // The holder is created once and keeps whichever monitor was chosen at that time,
            // remote proxy or local fallback.
            if(thermalMonitorHolder == null)
                thermalMonitorHolder = new ThermalMonitorHolder()
                {
                    ThermalMonitor = newThermalMonitor()
                };

            return thermalMonitorHolder;
        }

        private static void createThermalMonitorInstance()
        {
            try
            {
                BinaryClientFormatterSinkProvider clientFormatter = new BinaryClientFormatterSinkProvider();
                // Channel names carry the current tick count so each registered channel gets its
                // own name; ChannelServices rejects a channel whose name is already registered.
                TcpClientChannel clientChannel = new TcpClientChannel("ThermalMonitor_tcp_" + DateTime.Now.Ticks, clientFormatter);
                ChannelServices.RegisterChannel(clientChannel, false);
                // Activator.GetObject only builds a proxy and contacts no server, so the next line
                // reads PollingInterval to force a call. If nothing answers at that address, the
                // call throws and the catch falls back to a local monitor. The value read is not
                // used.
                thermalMonitor = (ThermalMonitor)Activator.GetObject(typeof(ThermalMonitor), "tcp://localhost:45520/ThermalMonitor_SERVER");
                var pollingInterval = thermalMonitor.PollingInterval;

                BinaryServerFormatterSinkProvider serverFormatter = new BinaryServerFormatterSinkProvider();
                // Full type filtering lets the server channel deserialize objects such as
                // delegates and object references passed in from the other side, which remoted
                // event callbacks need.
                serverFormatter.TypeFilterLevel = TypeFilterLevel.Full;

                Hashtable Properties = new Hashtable();
                // Port 0 lets the operating system pick a free port, and rejectRemoteRequests
                // limits the channel to calls from this machine.
                Properties["port"] = 0;
                Properties["name"] = "ThermalMonitorHolder_SERVER_" + DateTime.Now.Ticks;
                Properties["typeFilterLevel"] = TypeFilterLevel.Full;
                Properties["exclusiveAddressUse"] = false;
                Properties["rejectRemoteRequests"] = true;
                TcpServerChannel serverChannel = new TcpServerChannel(Properties, serverFormatter);
                ChannelServices.RegisterChannel(serverChannel, false);
                // SingleCall makes remoting create a new ThermalMonitorHolder for each incoming
                // call.
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(ThermalMonitorHolder), "ThermalMonitorHolder_SERVER", WellKnownObjectMode.SingleCall);

            }
            catch
            {
                // Any failure in the try block replaces thermalMonitor with a local
                // ThermalMonitorClass, including a failure in the server-channel setup after the
                // proxy has already answered.
                thermalMonitor = new ThermalMonitorClass();
            }


        }

        public static ProfileProcessor NewProfileProcessor()
        {
            // Created once and reused for every later call.
            if(profileProcessor == null)
                createProfileReaderInstance();

            return profileProcessor;
        }


        private static void createProfileReaderInstance()
        {
            profileProcessor = new ProfileProcessorClass();
        }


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
                BinaryClientFormatterSinkProvider clientFormatter = new BinaryClientFormatterSinkProvider();
                TcpClientChannel clientChannel = new TcpClientChannel("ApplicationLaunchWatcher_tcp_" + DateTime.Now.Ticks, clientFormatter);
                ChannelServices.RegisterChannel(clientChannel, false);
                applicationLaunchWatcher = (ApplicationLaunchWatcher)Activator.GetObject(typeof(ApplicationLaunchWatcher), "tcp://localhost:45520/ApplicationLaunchWatcher_SERVER");
                // Reading IsActive forces a round trip to the server, in the same way as
                // PollingInterval above; the value is discarded.
                var isActive = applicationLaunchWatcher.IsActive;

                BinaryServerFormatterSinkProvider serverFormatter = new BinaryServerFormatterSinkProvider();
                serverFormatter.TypeFilterLevel = TypeFilterLevel.Full;

                Hashtable Properties = new Hashtable();
                Properties["port"] = 0;
                Properties["name"] = "ApplicationLaunchWatcherHolder_SERVER" + DateTime.Now.Ticks;
                Properties["typeFilterLevel"] = TypeFilterLevel.Full;
                Properties["exclusiveAddressUse"] = false;
                Properties["rejectRemoteRequests"] = true;

                TcpServerChannel serverChannel = new TcpServerChannel(Properties, serverFormatter);
                ChannelServices.RegisterChannel(serverChannel, false);
                // Singleton keeps one ApplicationLaunchWatcherHolder for all incoming calls,
                // unlike the SingleCall registration used for ThermalMonitorHolder.
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(ApplicationLaunchWatcherHolder), "ApplicationLaunchWatcherHolder_SERVER", WellKnownObjectMode.Singleton);

            }
            catch
            {
                // Falls back to a local watcher on any failure in the try block.
                applicationLaunchWatcher = new ApplicationLaunchWatcherClass();
            }
        }

        public static ApplicationLaunchWatcherHolder NewApplicationLaunchWatcherHolder()
        {
            if (applicationLaunchWatcherHolder == null)
                applicationLaunchWatcherHolder = new ApplicationLaunchWatcherHolder()
                {
                    ApplicationLaunchWatcher = newApplicationLaunchWatcher()
                };

            return applicationLaunchWatcherHolder;
        }
    }
}

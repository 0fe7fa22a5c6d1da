/*
 * Assembles a ready-to-use discovery service. It creates the repository, a WMI reader for present
 * devices, a registry reader and writer that point at one key location, a USB device watcher and a
 * model provider, and it registers for device events before returning. The worker thread is
 * already running when the caller gets the object, so the caller must call Dispose to end it.
 */
using GarriVel.GalraLix.DeviceDiscovery.Classes;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.MasterIOBoard.Communication.Core;
using GarriVel.Tools;
using GarriVel.Tools.Classes;
using Microsoft.Win32;

namespace GarriVel.GalraLix.DeviceDiscovery
{
 
    public class ObjectFactory
    {
        public static GalraLixDeviceDiscovery NewGalraLixDeviceDiscovery()
        {
            var deviceDiscovery = new GalraLixDeviceDiscoveryService
                                      {
                                          DeviceRepository = new DeviceRepositoryClass(),
                                          WmiDeviceSetupInfoReader = NewWmiDeviceSetupInfoReader(),
                                          RegistryDeviceSetupInfoReader = NewRegistryDeviceSetupInfoReader(),
                                          RegistryDeviceSetupInfoWriter = NewRegistryDeviceSetupInfoWriter(),
                                          DeviceWatcher = NewDeviceWatcherClass(),
										  ModelProvider = GarriVel.CommandCenter.Tools.Classes.ObjectFactory.NewModelProvider()
                                      };
            // Starts the worker thread and the USB watchers; AllDevices is not yet computed, so
            // the first scan happens on the first read or the first change event.
            deviceDiscovery.RegisterForDevicesEvents();
            return deviceDiscovery;
        }

        private static DeviceWatcher NewDeviceWatcherClass()
        {
            // The communication core's own ObjectFactory supplies the provider of the insertion
            // and removal WMI watchers.
            var usbEventWatcherProvider = new GarriVel.MasterIOBoard.Communication.Core.ObjectFactory();
            return new DeviceWatcherClass ( )
                       {
                           USBEventWatcher = usbEventWatcherProvider.NewUSBEventWatcherProvider()
                       };
        }

        public static DeviceSetupInfoReader NewWmiDeviceSetupInfoReader()
        {
            return new WmiDeviceSetupInfoReader
                       {
                           WmiAPI = GarriVel.Tools.Classes.ObjectFactory.NewWmiAPI()
                       };
        }

        public static DeviceSetupInfoReader NewRegistryDeviceSetupInfoReader()
        {
            return new RegistryDeviceSetupInfoReader
                       {
                           RegistryAPI = NewRegistryService()
                       };
        }

        public static DeviceSetupInfoWriter NewRegistryDeviceSetupInfoWriter()
        {
            return new RegistryDeviceSetupInfoWriter
                       {
                           RegistryAPI = NewRegistryService()
                       };
        }

        public static RegistryService NewRegistryService()
        {
            // Reader and writer each get their own RegistryService built with these same
            // arguments, so the IDs the writer stores as subkeys under HKEY_LOCAL_MACHINE\Software
            // are the ones the reader lists.
            return GarriVel.Tools.Classes.ObjectFactory.NewRegistryService( 
                false, 
                Registry.LocalMachine,
                "Software","Cyberel\\System\\AFXCapableDevices");
        }
    }
}

using System;
using System.Collections.Generic;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication;
using GarriVel.ThermalControls.DeviceDiscovery.Classes;

namespace GarriVel.ThermalControls.DeviceDiscovery
{
    /// <summary>
    /// The thermal twin of the lighting device discovery: the boards with thermal controls that are
    /// present, kept up to date on plug events.
    /// </summary>
    public interface ThermalControlsDeviceDiscovery : GarriVel.MasterIOBoard.Communication.DeviceDiscovery, IDisposable
    {
        List<ThermalControlsCapableDevice> AllDevices { get; }
    }

    public class ObjectFactory
    {
        /// <summary>
        /// Starts watching plug events before returning, so callers must Dispose the result.
        /// </summary>
        public static ThermalControlsDeviceDiscovery NewThermalControlsDeviceDiscovery()
        {
            var discovery = new ThermalControlsDeviceDiscoveryService
            {
                WmiDeviceSetupInfoReader = new ThermalDeviceSetupInfoReader { WmiAPI = GarriVel.Tools.Classes.ObjectFactory.NewWmiAPI() },
                DeviceWatcher = new GarriVel.GalraLix.DeviceDiscovery.Classes.DeviceWatcherClass { USBEventWatcher = new GarriVel.MasterIOBoard.Communication.Core.ObjectFactory().NewUSBEventWatcherProvider() }
            };
            discovery.RegisterForDevicesEvents();
            return discovery;
        }
    }
}

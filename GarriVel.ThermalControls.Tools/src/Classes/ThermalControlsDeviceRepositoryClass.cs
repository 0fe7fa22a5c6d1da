extern alias Discovery;

using System.Collections.Generic;
using System.Linq;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication;
using ThermalControlsDeviceDiscovery = Discovery::GarriVel.ThermalControls.DeviceDiscovery.ThermalControlsDeviceDiscovery;

namespace GarriVel.ThermalControls.Tools.Classes
{
    /// <summary>
    /// The thermal devices of the discovery service, all of them present: the first one is the
    /// chassis (and main) device. The discovery's events are handed on once
    /// RegisterForDevicesChangedEvent ran.
    /// </summary>
    public class ThermalControlsDeviceRepositoryClass : ThermalControlsDeviceRepository
    {
        public ThermalControlsDeviceDiscovery DiscoveryService { get; set; }

        public event DevicesChangedEventHandler DevicesAddedRemoved;
        public event DevicesChangedEventHandler DevicesChanged;

        public List<ThermalControlsCapableDevice> AllDevices
        {
            get { return DiscoveryService.AllDevices; }
        }

        public ThermalControlsCapableDevice MainDevice
        {
            get { return ChassisDevice; }
        }

        public ThermalControlsCapableDevice ChassisDevice
        {
            get { return AllDevices.FirstOrDefault(); }
        }

        public void RegisterForDevicesChangedEvent()
        {
            DiscoveryService.DevicesAddedRemoved += onDevicesAddedRemoved;
            DiscoveryService.DevicesChanged += onDevicesChanged;
        }

        private void onDevicesAddedRemoved()
        {
            if (DevicesAddedRemoved != null) DevicesAddedRemoved();
        }

        private void onDevicesChanged()
        {
            if (DevicesChanged != null) DevicesChanged();
        }

        public void Pause()
        {
            DiscoveryService.Pause();
        }

        public void Resume()
        {
            DiscoveryService.Resume();
        }

        public void Dispose()
        {
            DiscoveryService.DevicesAddedRemoved -= onDevicesAddedRemoved;
            DiscoveryService.DevicesChanged -= onDevicesChanged;
        }
    }
}

using System.Collections.Generic;
using GarriVel.GalraLix.Communication;
using GarriVel.GalraLix.DeviceDiscovery;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Tools.Classes
{
    /// <summary>The device repository on the device discovery (GalraLix.DeviceDiscovery).</summary>
    public class GalraLixDeviceRepositoryClass : GalraLixDeviceRepository
    {
        private readonly GalraLixDeviceDiscovery discovery;

        public GalraLixDeviceRepositoryClass(GalraLixDeviceDiscovery discovery)
        {
            this.discovery = discovery;
        }

        public bool IsDisposed { get; private set; }

        public List<GalraLixCapableDevice> AllDevices
        {
            get { return discovery.AllDevices; }
        }

        public GalraLixCapableDevice ChassisDevice
        {
            get { return AllDevices.Find(device => device.IsPresent && device.DeviceType == DeviceType.Mainboard); }
        }

        public GalraLixCapableDevice MainDevice
        {
            get { return ChassisDevice ?? AllDevices.Find(device => device.IsPresent); }
        }

        public event DevicesChangedEventHandler DevicesAddedRemoved
        {
            add { discovery.DevicesAddedRemoved += value; }
            remove { discovery.DevicesAddedRemoved -= value; }
        }

        public event DevicesChangedEventHandler DevicesChanged
        {
            add { discovery.DevicesChanged += value; }
            remove { discovery.DevicesChanged -= value; }
        }

        public void Pause()
        {
            discovery.Pause();
        }

        public void Resume()
        {
            discovery.Resume();
        }

        public void Dispose()
        {
            IsDisposed = true;
            discovery.Dispose();
        }
    }
}

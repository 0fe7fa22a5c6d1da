using System;
using System.Collections.Generic;
using GarriVel.GalraLix.DeviceDiscovery;
using GarriVel.GalraLix.DeviceDiscovery.Classes;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication;

namespace GarriVel.ThermalControls.DeviceDiscovery.Classes
{
    /// <summary>
    /// Finds the present boards through the lighting discovery's WMI reader and plug-event watcher,
    /// and hands out the device of each thermal product ID: 0x513 and its bootloader 0x8513 through
    /// the 0x513 repository, 0x519 through the 0x519 one. A plug event rescans, and
    /// DevicesAddedRemoved is raised when the list changed.
    /// </summary>
    public class ThermalControlsDeviceDiscoveryService : ThermalControlsDeviceDiscovery
    {
        private readonly object sync = new object();
        private List<ThermalControlsCapableDevice> allDevices;

        public DeviceSetupInfoReader WmiDeviceSetupInfoReader { get; set; }
        public DeviceWatcher DeviceWatcher { get; set; }

        public event DevicesChangedEventHandler DevicesAddedRemoved;
        public event DevicesChangedEventHandler DevicesChanged;

        public List<ThermalControlsCapableDevice> AllDevices
        {
            get
            {
                lock (sync)
                {
                    return allDevices ?? (allDevices = DiscoverDevices());
                }
            }
        }

        public virtual List<ThermalControlsCapableDevice> DiscoverDevices()
        {
            var devices = new List<ThermalControlsCapableDevice>();
            List<GalraLixDeviceSetupInfo> present;
            try { present = WmiDeviceSetupInfoReader.Find(); }
            catch { return devices; }
            foreach (GalraLixDeviceSetupInfo info in present)
            {
                ThermalControlsCapableDevice device = GetDeviceFor(info.ProductId);
                if (device == null || devices.Contains(device)) continue;
                device.IsPresent = true;
                device.IsInstalled = true;
                devices.Add(device);
            }
            return devices;
        }

        public static ThermalControlsCapableDevice GetDeviceFor(string productId)
        {
            switch (productId)
            {
                case DeviceId.ID_0513:
                case DeviceId.ID_8513:
                    return GarriVel.ThermalControls.Communication.PID0x513.Repository.Instance;
                case DeviceId.ID_0519:
                    return GarriVel.ThermalControls.Communication.PID0x519.Classes.ThermalControlsCapableDeviceRepository.Instance;
                default:
                    return null;
            }
        }

        public void RegisterForDevicesEvents()
        {
            DeviceWatcher.DevicesChanged += Rescan;
            try
            {
                DeviceWatcher.Start();
            }
            catch
            {
                // Without plug events the devices found at the start are kept.
            }
        }

        /// <summary>
        /// Looks for the boards again and tells the subscribers when the list differs.
        /// </summary>
        public void Rescan()
        {
            List<ThermalControlsCapableDevice> found = DiscoverDevices();
            bool changed;
            lock (sync)
            {
                changed = allDevices == null || found.Count != allDevices.Count || !found.TrueForAll(allDevices.Contains);
                allDevices = found;
            }
            if (changed && DevicesAddedRemoved != null)
            {
                DevicesAddedRemoved();
            }
        }

        public void Pause()
        {
            DeviceWatcher.Pause();
        }

        /// <summary>
        /// Starts the watchers again and makes up for the events missed meanwhile by one rescan.
        /// </summary>
        public void Resume()
        {
            DeviceWatcher.Resume();
            Rescan();
        }

        public void Dispose()
        {
            DeviceWatcher.DevicesChanged -= Rescan;
            DeviceWatcher.Stop();
        }
    }

    /// <summary>
    /// The lighting discovery's WMI reader, which also knows the 0x519 chassis board.
    /// </summary>
    public class ThermalDeviceSetupInfoReader : WmiDeviceSetupInfoReader
    {
        protected override string GetMatchFor(string wmiInfo)
        {
            string match = base.GetMatchFor(wmiInfo);
            return match.Length == 0 && wmiInfo.IndexOf("VID_187C&PID_" + DeviceId.ID_0519, StringComparison.InvariantCultureIgnoreCase) >= 0 ? DeviceId.ID_0519 : match;
        }
    }
}

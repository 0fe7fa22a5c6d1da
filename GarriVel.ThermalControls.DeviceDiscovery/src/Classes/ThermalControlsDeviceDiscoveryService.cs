using System;
using System.Collections.Generic;
using System.Management;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.MasterIOBoard.Communication.Core;
using GarriVel.ThermalControls.Communication;
using GarriVel.Tools;

namespace GarriVel.ThermalControls.DeviceDiscovery.Classes
{
    /// <summary>
    /// Finds the present boards through WMI, as the lighting discovery does, and hands out the
    /// device of each thermal product ID: 0x513 and its bootloader 0x8513 through the 0x513
    /// repository, 0x519 through the 0x519 one. A plug event rescans, and DevicesAddedRemoved is
    /// raised when the list changed.
    /// </summary>
    public class ThermalControlsDeviceDiscoveryService : ThermalControlsDeviceDiscovery
    {
        public const string WmiDiscoveryRoot = "root\\cimv2";
        public const string WmiDiscoveryQuery = "SELECT * FROM Win32_PNPEntity WHERE PNPDeviceID like 'HID%VID_187C%'";

        private readonly object sync = new object();
        private List<ThermalControlsCapableDevice> allDevices;
        private ManagementEventWatcher insertedWatcher;
        private ManagementEventWatcher removedWatcher;

        public WmiAPI WmiAPI { get; set; }
        public USBEventWatcherProvider USBEventWatcher { get; set; }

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
            foreach (string productId in FindPresentProductIds())
            {
                ThermalControlsCapableDevice device = GetDeviceFor(productId);
                if (device == null || devices.Contains(device)) continue;
                device.IsPresent = true;
                device.IsInstalled = true;
                devices.Add(device);
            }
            return devices;
        }

        public virtual List<string> FindPresentProductIds()
        {
            var productIds = new List<string>();
            ManagementObjectCollection instances = null;
            try
            {
                instances = WmiAPI.GetInstances(WmiDiscoveryQuery, WmiDiscoveryRoot);
            }
            catch { }
            if (instances == null) return productIds;

            foreach (ManagementBaseObject instance in instances)
            {
                string deviceId = (instance["PNPDeviceID"] ?? instance["DeviceID"]) as string;
                int at = deviceId == null ? -1 : deviceId.IndexOf("PID_", StringComparison.InvariantCultureIgnoreCase);
                if (at < 0 || deviceId.Length < at + 8) continue;
                string productId = deviceId.Substring(at + 4, 4).ToUpperInvariant();
                if (!productIds.Contains(productId)) productIds.Add(productId);
            }
            return productIds;
        }

        public static ThermalControlsCapableDevice GetDeviceFor(string productId)
        {
            switch (productId)
            {
                case "0513":
                case "8513":
                    return GarriVel.ThermalControls.Communication.PID0x513.Repository.Instance;
                case "0519":
                    return GarriVel.ThermalControls.Communication.PID0x519.Classes.ThermalControlsCapableDeviceRepository.Instance;
                default:
                    return null;
            }
        }

        public void RegisterForDevicesEvents()
        {
            try
            {
                insertedWatcher = USBEventWatcher.WatcherForInsertion;
                insertedWatcher.EventArrived += onDevicesChanged;
                insertedWatcher.Start();
                removedWatcher = USBEventWatcher.WatcherForRemoval;
                removedWatcher.EventArrived += onDevicesChanged;
                removedWatcher.Start();
            }
            catch
            {
                // Without plug events the devices found at the start are kept.
            }
        }

        private void onDevicesChanged(object sender, EventArrivedEventArgs e)
        {
            Rescan();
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
            foreach (ManagementEventWatcher watcher in new[] { insertedWatcher, removedWatcher })
            {
                if (watcher != null) watcher.Stop();
            }
        }

        /// <summary>
        /// Starts the watchers again and makes up for the events missed meanwhile by one rescan.
        /// </summary>
        public void Resume()
        {
            foreach (ManagementEventWatcher watcher in new[] { insertedWatcher, removedWatcher })
            {
                if (watcher != null) watcher.Start();
            }
            Rescan();
        }

        public void Dispose()
        {
            foreach (ManagementEventWatcher watcher in new[] { insertedWatcher, removedWatcher })
            {
                if (watcher == null) continue;
                watcher.EventArrived -= onDevicesChanged;
                try { watcher.Stop(); } catch { }
                watcher.Dispose();
            }
            insertedWatcher = removedWatcher = null;
        }
    }
}

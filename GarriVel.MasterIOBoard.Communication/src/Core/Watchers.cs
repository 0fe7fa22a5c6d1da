using System;
using System.Management;

namespace GarriVel.MasterIOBoard.Communication.Core
{
    public delegate void DeviceChangedEventHandle();

    /// <summary>
    /// Tells when the board of one product ID is plugged in or removed.
    /// </summary>
    public interface HIDDeviceWatcher
    {
        event DeviceChangedEventHandle DeviceInserted;
        event DeviceChangedEventHandle DeviceRemoved;
        void Start();
        void Stop();
    }

    /// <summary>
    /// Each read gives a new WMI watcher, since its user disposes the one it stops.
    /// </summary>
    public interface USBEventWatcherProvider
    {
        ManagementEventWatcher WatcherForInsertion { get; }
        ManagementEventWatcher WatcherForRemoval { get; }
    }

    internal class USBEventWatcherProviderClass : USBEventWatcherProvider
    {
        // Win32_DeviceChangeEvent: EventType 2 is an arrival, 3 a removal.
        public ManagementEventWatcher WatcherForInsertion
        {
            get { return new ManagementEventWatcher(new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2")); }
        }

        public ManagementEventWatcher WatcherForRemoval
        {
            get { return new ManagementEventWatcher(new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 3")); }
        }
    }
}

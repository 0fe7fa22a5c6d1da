/*
 * Builds and caches the list of supported devices. It merges setup info from a registry reader of
 * installed devices with a WMI reader of devices present now, then maps each product ID to a
 * device through DeviceRepository. RegisterForDevicesEvents must be called for changes to be
 * tracked: it starts a low-priority worker thread and subscribes to DeviceWatcher, and
 * OnDevicesChanged queues a token and wakes the worker. For each token the worker re-reads the
 * present devices and compares them with AllDevices. It rebuilds the list only when they differ,
 * then raises DevicesAddedRemoved, DevicesChanged or both, according to the flags found.
 */
using GarriVel.GalraLix.Communication;
using GarriVel.CommandCenter.Tools;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.MasterIOBoard.Communication;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace GarriVel.GalraLix.DeviceDiscovery.Classes
{
	/// <summary>
	/// Flags, so one pass can report both kinds of change: AddedRemoved | Changed gives 3, and
	/// NotifySubscribers raises both events.
	/// </summary>
	[System.Flags]
	public enum DeviceChangeType
	{
		None=0,
		AddedRemoved=1,
		Changed=2,
	}

    public class GalraLixDeviceDiscoveryService : GalraLixDeviceDiscovery
    {
        private Thread threadDeviceAction;
        /// <summary>
        /// Cache behind AllDevices; it is null until first read, and afterwards the worker thread
        /// replaces it as a whole in ProcessDevicesChangedEvent.
        /// </summary>
        private List<GalraLixCapableDevice> allDevices;
    	public DeviceRepository DeviceRepository { get; set; }
        public DeviceWatcher DeviceWatcher { get; set; }
        public DeviceSetupInfoReader WmiDeviceSetupInfoReader { get; set; }
        public DeviceSetupInfoReader RegistryDeviceSetupInfoReader { get; set; }
        public DeviceSetupInfoWriter RegistryDeviceSetupInfoWriter { get; set; }
		public ModelProvider ModelProvider { get; set; }

        public List<GalraLixCapableDevice> AllDevices
        {
            get
            {
                // The first read runs a full discovery on the caller's thread; later reads return
                // the cached list until the worker replaces it.
                return allDevices ?? (allDevices = DiscoverDevices());
            }
        }
        public virtual List<GalraLixCapableDevice> DiscoverDevices()
        {
            List<GalraLixDeviceSetupInfo> installedDevices = FindInstalledDevicesInfo();
            List<GalraLixDeviceSetupInfo> presentDevices = FindPresentDevicesInfo();

            // Installed info is read first because Merge adds the present info into that list and
            // marks matching entries present.
            return DiscoverDevicesFor(Merge(installedDevices, presentDevices));
        }

        public event DevicesChangedEventHandler DevicesAddedRemoved;

        public event DevicesChangedEventHandler DevicesChanged;

        public virtual List<GalraLixDeviceSetupInfo> FindPresentDevicesInfo()
        {
            return WmiDeviceSetupInfoReader.Find();
        }
        public virtual List<GalraLixDeviceSetupInfo> FindInstalledDevicesInfo()
        {
            return RegistryDeviceSetupInfoReader.Find();
        }
        public virtual List<GalraLixDeviceSetupInfo> Merge(List<GalraLixDeviceSetupInfo> installedDevices, List<GalraLixDeviceSetupInfo> presentDevices)
        {
            // No copy is made: the installed list itself is changed and returned.
            List<GalraLixDeviceSetupInfo> allDevicesInfo = installedDevices;

            foreach (GalraLixDeviceSetupInfo presentDevice in presentDevices)
            {
                MergeIntoAllDevicesInfo(allDevicesInfo, presentDevice);
            }

            return allDevicesInfo;
        }
        public virtual void MergeIntoAllDevicesInfo(List<GalraLixDeviceSetupInfo> allDevicesInfo, GalraLixDeviceSetupInfo presentDevice)
        {
            // Example: installed ["0512"] and present ["0512","0520"] leaves 0512 marked present
            // and adds 0520 with IsInstalled set to true; only that flag is changed on an added
            // entry.
            GalraLixDeviceSetupInfo item = Find(allDevicesInfo, presentDevice);

            if (item == null)
            {
                AddAsInstalled(allDevicesInfo, presentDevice);
                return;
            }

            item.IsPresent = true;
        }
        public virtual GalraLixDeviceSetupInfo Find(List<GalraLixDeviceSetupInfo> allDevicesInfo, GalraLixDeviceSetupInfo presentDevice)
        {
            // Matches on ProductId alone, using string Equals, so "000A" and "000a" differ; the
            // first matching entry wins.
            return allDevicesInfo.Find(Entry => Entry.ProductId.Equals(presentDevice.ProductId));
        }
        public virtual void AddAsInstalled(List<GalraLixDeviceSetupInfo> allDevicesInfo, GalraLixDeviceSetupInfo presentDevice)
        {
            presentDevice.IsInstalled = true;
            allDevicesInfo.Add(presentDevice);
        }

        public virtual List<GalraLixCapableDevice> DiscoverDevicesFor(List<GalraLixDeviceSetupInfo> deviceInfoList)
        {
            var deviceList = new List<GalraLixCapableDevice>();

            if (deviceInfoList == null || deviceInfoList.Count == 0)
            {
                return deviceList;
            }

            GalraLixCapableDevice device;
            // Distinct uses GalraLixDeviceSetupInfoClass equality, which compares ProductId, so a
            // repeated ID is handled once; the Contains check then drops a device that is already
            // listed, as when "0512" and "8512" both resolve to the PID0x512 repository's
            // Instance.
            foreach (GalraLixDeviceSetupInfo deviceSetupInfo in deviceInfoList.Distinct())
            {
                device = DiscoverDeviceFor(deviceSetupInfo);
                
                if (device == null || deviceList.Contains(device))
                {
                    continue;
                }

                deviceList.Add(device);
            }

            return deviceList;
        }

        public virtual GalraLixCapableDevice DiscoverDeviceFor(GalraLixDeviceSetupInfo deviceSetupInfo)
        {
            GalraLixCapableDevice device = DeviceRepository.GetDeviceFor(deviceSetupInfo);

            if (device != null)
            {
                // The merged flags are copied onto the returned device each time it is discovered,
                // so the change check later compares against these values.
                device.IsPresent = deviceSetupInfo.IsPresent;
                device.IsInstalled = deviceSetupInfo.IsInstalled;

                // GameCenter devices get their product ID written as a registry subkey, so the
                // registry reader reports them as installed on later discoveries even when they
                // are unplugged.
                if (device.DeviceType == DeviceType.GameCenter)
                {
                    RegistryDeviceSetupInfoWriter.Write(device.ProductId);
                }
            }

            return device;
        }

        public void RegisterForDevicesEvents()
        {
            // Clears leftover tokens so the new worker starts idle.
            queue.Clear();

            // Thread is a foreground thread by default, so it keeps the process alive until
            // Dispose ends its loop.
            threadDeviceAction = new Thread(consumeQueue) { Priority = ThreadPriority.Lowest };
            threadDeviceAction.Start();
            DeviceWatcher.DevicesChanged += OnDevicesChanged;
            DeviceWatcher.Start();
        }

        private void consumeQueue()
        {
            // Each token triggers one full rescan, and tokens are removed one at a time, so a
            // burst of three notifications causes three rescans; if the lock is not taken within
            // 5000 ms the token stays, but the rescan still runs.
            while (continueRunning)
            {
                if (queue.Count > 0)
                {
                    if (Monitor.TryEnter(queue, 5000))
                    {
                        queue.Dequeue();
                        Monitor.Exit(queue);
                    }

                    ProcessDevicesChangedEvent();
                }
                else
                {
                    // AutoResetEvent remembers a Set made while the worker was busy, so the next
                    // WaitOne returns at once instead of missing that signal.
                    threadDeviceActionWait.WaitOne();
                }
            }
        }

        private void ProcessDevicesChangedEvent()
        {
            // Only the present-device reader is read to detect a change; the full merge with
            // installed info runs only once a change is found.
            List<GalraLixDeviceSetupInfo> newDevicesDetected = FindPresentDevicesInfo();

            DeviceChangeType changes = ChangesFound(newDevicesDetected);

            if (changes == DeviceChangeType.None)
            {
                return;
            }

            allDevices = DiscoverDevices();

            NotifySubscribers(changes);
        }
        
        /// <summary>
        /// Each cached device is looked up among the detected IDs; getDeviceChange removes the
        /// entries that match and are unchanged, so any entry left afterwards is an ID not in the
        /// cache. Example: cached 0512 present, detected 0512 present and 0520 gives no flag for
        /// 0512, and 0520 remains, so the result is AddedRemoved. Reading AllDevices here runs a
        /// full discovery if the cache is still null.
        /// </summary>
        private DeviceChangeType ChangesFound(List<GalraLixDeviceSetupInfo> newDevicesDetected)
        {
            DeviceChangeType changes = DeviceChangeType.None;
            AllDevices.ForEach(device =>
            {
                changes |= getDeviceChange(newDevicesDetected, device);
            });

            if (changes != DeviceChangeType.None)
            {
                return changes;
            }

            // Reached only with no flags set, so every cached device matched and was removed; any
            // entry left is a newly detected ID.
            if (newDevicesDetected.Count > 0)
            {
                return DeviceChangeType.AddedRemoved;
            }

            return DeviceChangeType.None;
        }
        private DeviceChangeType getDeviceChange(List<GalraLixDeviceSetupInfo> detected, GalraLixCapableDevice device)
        {
            GalraLixDeviceSetupInfo info = detected.Find(d => d.ProductId == device.ProductId);

            // A cached device whose ID is missing from the detected list counts as AddedRemoved,
            // and that includes an installed device that is not plugged in.
            if (info == null)
            {
                return DeviceChangeType.AddedRemoved;
            }

            // Compares the freshly detected IsPresent with the value copied onto the device at the
            // last discovery.
            if (info.IsPresent != device.IsPresent)
            {
                return DeviceChangeType.Changed;
            }

            // Removing the entry changes the caller's list, and ChangesFound relies on this to
            // find new IDs.
            detected.Remove(info);
            return DeviceChangeType.None;
        }
        private void NotifySubscribers(DeviceChangeType changes)
        {
            if (changes.HasFlag(DeviceChangeType.AddedRemoved) && DevicesAddedRemoved != null)
            {
                DevicesAddedRemoved();
            }
            if (changes.HasFlag(DeviceChangeType.Changed) && DevicesChanged != null)
            {
                DevicesChanged();
            }
        }

        /// <summary>
        /// Its items carry no meaning; each one stands for one pending rescan, and the queue is
        /// also the lock object.
        /// </summary>
        private readonly Queue<bool> queue = new Queue<bool>();
        private readonly AutoResetEvent threadDeviceActionWait = new AutoResetEvent(false);
        /// <summary>
        /// Cleared by Dispose; the worker checks it at the top of each loop pass.
        /// </summary>
        private bool continueRunning = true;

        /// <summary>
        /// Runs on the watcher's event thread and only queues a token and wakes the worker, so the
        /// slow rescan stays off that thread; if the lock is not taken within 5000 ms, this
        /// notification is dropped.
        /// </summary>
        public void OnDevicesChanged()
        {
            if (!Monitor.TryEnter(queue, 5000))
            {
                return;
            }

            queue.Enqueue(true);
            Monitor.Exit(queue);
            threadDeviceActionWait.Set();
        }

        /// <summary>
        /// Stops the watcher first so no new tokens arrive, then clears the flag and sets the event
        /// so a worker blocked in WaitOne wakes, sees the flag and exits; a rescan already running
        /// finishes first.
        /// </summary>
        public void Dispose()
        {
            if (DeviceWatcher != null)
            {
                DeviceWatcher.Stop();
            }
            continueRunning = false;
            threadDeviceActionWait.Set();
        }

        /// <summary>
        /// Only the watcher is paused; the worker still handles any tokens already queued.
        /// </summary>
        public void Pause()
        {
            DeviceWatcher.Pause();
        }

        public void Resume()
        {
            DeviceWatcher.Resume();
            // Changes made while paused sent no notifications, so Resume runs one rescan directly
            // on the caller's thread.
            ProcessDevicesChangedEvent();
        }
    }
}

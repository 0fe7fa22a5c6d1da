/*
 * Turns USB insertion and removal events, which come from two WMI event watchers supplied by
 * USBEventWatcher, into one parameterless DevicesChanged notification. Start must run first: it
 * takes both watchers, hooks them to the shared handler and starts them. Stop unhooks, disposes
 * and nulls them. Pause and Resume only stop and restart the existing watchers, and the running
 * flag keeps a repeated call from acting twice. The notification carries no event details, so
 * subscribers must re-read device state themselves.
 */
using System.Management;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.MasterIOBoard.Communication.Core;

namespace GarriVel.GalraLix.DeviceDiscovery.Classes
{
    public class DeviceWatcherClass : DeviceWatcher
    {
        public USBEventWatcherProvider USBEventWatcher { get; set; }

        private ManagementEventWatcher HidInsertedWatcher;
        private ManagementEventWatcher HidRemovedWatcher;
        /// <summary>
        /// True while the watchers are listening; a second Pause or Resume in a row finds it
        /// already set the right way and leaves the watchers alone.
        /// </summary>
        private bool running;
        public event DevicesChangedEventHandler DevicesChanged;


        public void Start()
        {
            StartHidDeviceInsertedWatcher();
            StartHidDeviceRemovedWatcher();
            running = true;
        }
        public void Stop()
        {
            stopHidDeviceRemovedWatcher();
            stopHidDeviceInsertedWatcher();
            running = false;
        }
        /// <summary>
        /// Stops the watchers without disposing them, unlike Stop, so Resume can restart the same
        /// instances; after Stop both fields are null, and Resume only sets running.
        /// </summary>
        public void Pause()
        {
            if (HidInsertedWatcher != null && running)
            {
                HidInsertedWatcher.Stop();
            }
            if (HidRemovedWatcher != null && running)
            {
                HidRemovedWatcher.Stop();
            }
            
            running = false; 
        }
        public void Resume()
        {
           if (HidInsertedWatcher != null && !running)
            {
                HidInsertedWatcher.Start();
            }
            if (HidRemovedWatcher != null && !running)
            {
                HidRemovedWatcher.Start();
            }
            
            running = true;
        }

        public virtual void StartHidDeviceInsertedWatcher()
        {
            // USBEventWatcher must be assigned before Start, or this dereference throws;
            // ObjectFactory assigns it when it builds the watcher.
            HidInsertedWatcher = USBEventWatcher.WatcherForInsertion;
            HidInsertedWatcher.EventArrived += HidDeviceChangedHandler;
            HidInsertedWatcher.Start();  
        }

        public virtual void StartHidDeviceRemovedWatcher()
        {
            HidRemovedWatcher = USBEventWatcher.WatcherForRemoval;
            HidRemovedWatcher.EventArrived += HidDeviceChangedHandler;
            HidRemovedWatcher.Start();
        }

        private void stopHidDeviceRemovedWatcher()
        {
            if (HidRemovedWatcher != null)
            {
                HidRemovedWatcher.EventArrived -= HidDeviceChangedHandler;
                HidRemovedWatcher.Dispose();
                HidRemovedWatcher = null;
            }
        }
        private void stopHidDeviceInsertedWatcher()
        {
            if (HidInsertedWatcher != null)
            {
                HidInsertedWatcher.EventArrived -= HidDeviceChangedHandler;
                HidInsertedWatcher.Dispose();
                HidInsertedWatcher = null;
            }
        }
        /// <summary>
        /// Both watchers share this handler, so an insertion and a removal produce the same call;
        /// the null check skips raising the event when nobody is subscribed.
        /// </summary>
        private void HidDeviceChangedHandler(object sender, EventArrivedEventArgs e)
        {
            if (DevicesChanged != null)
            {
                DevicesChanged();
            }
        }
    }
}

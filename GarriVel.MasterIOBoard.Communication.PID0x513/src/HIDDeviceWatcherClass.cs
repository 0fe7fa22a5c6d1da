/*
 * Raises DeviceInserted and DeviceRemoved for the board whose product ID is given to the
 * constructor, driven by the insertion and removal WMI watchers that USBEventWatcher supplies.
 * Start attaches the handlers to both watchers and starts them, so USBEventWatcher must be set
 * first. Stop detaches the handlers and disposes the watchers. On insertion, the product ID of the
 * first vendor-0x187c interface found must equal the watched one. On removal, the event fires only
 * when a fresh search no longer finds the board.
 */
using GarriVel.MasterIOBoard.Communication.Core;
using System;
using System.Management;

namespace GarriVel.MasterIOBoard.Communication.PID0x513
{
    public class HIDDeviceWatcherClass : HIDDeviceWatcher
    {
        private readonly ushort productId;
        private ManagementEventWatcher HidInsertedWatcher;
        private ManagementEventWatcher HidRemovedWatcher;
        public USBEventWatcherProvider USBEventWatcher { get; set; }
        public event DeviceChangedEventHandle DeviceInserted;
        public event DeviceChangedEventHandle DeviceRemoved;

        /// <summary>
        /// It is only searched with FindDevice on removal and is never opened here.
        /// </summary>
        private readonly Hid device = new Hid();

        public HIDDeviceWatcherClass(ushort pid)
        {
            productId = pid;
        }

        public void Start()
        {
            HidDeviceInsertedWatcher();
            HidDeviceRemovedWatcher();
        }

        /// <summary>
        /// The null checks let it run before Start or a second time without effect.
        /// </summary>
        public void Stop()
        {
            if (HidRemovedWatcher != null)
            {
                HidRemovedWatcher.EventArrived -= HidDeviceRemovedHandler;

                HidRemovedWatcher.Dispose();
                HidRemovedWatcher = null;
            }
            if (HidInsertedWatcher != null)
            {
                HidInsertedWatcher.EventArrived -= HidDeviceAddedHandler;

                HidInsertedWatcher.Dispose();
                HidInsertedWatcher = null;
            }
        }

        #region Watchers Setup
        private void HidDeviceInsertedWatcher()
        {
            HidInsertedWatcher = USBEventWatcher.WatcherForInsertion;
            HidInsertedWatcher.EventArrived += HidDeviceAddedHandler;
            HidInsertedWatcher.Start();
        }

        private void HidDeviceRemovedWatcher()
        {
            HidRemovedWatcher = USBEventWatcher.WatcherForRemoval;
            HidRemovedWatcher.EventArrived += HidDeviceRemovedHandler;
            HidRemovedWatcher.Start();
        }
        #endregion

        #region HID Event Handlers
        /// <summary>
        /// Hid.ReportHidDeviceInserted returns 0 during sleep or when no vendor-0x187c interface is
        /// present, so only a watcher created with PID 0 would match then.
        /// </summary>
        private void HidDeviceAddedHandler(object sender, EventArgs e)
        {
            var insertedProductId = Hid.ReportHidDeviceInserted();
            if (productId == insertedProductId)
            {
                // Copying to a local before invoking avoids a race where the last handler
                // unsubscribes between the null check and the call.
                var invocationList = DeviceInserted;
                invocationList?.Invoke();
            }
        }

        private void HidDeviceRemovedHandler(object sender, EventArgs e)
        {
            // It starts true, so a watcher created with PID 0 never raises DeviceRemoved.
            var found = true;

            if (productId != 0)
            {
                found = device.FindDevice(0x187c, productId);
            }

            if (!found)
            {
                var invocationList = DeviceRemoved;
                invocationList?.Invoke();
            }
        }
        #endregion
    }
}

/*
 * Builds and caches one API object per repository for a given USB product ID. The first read of
 * Instance creates an APIClass and gives it a Hid set to that ID. It also gives it a device
 * watcher built for the same ID, with a USB event source from ObjectFactory. It then registers the
 * watcher events, which starts the object's background reconnect thread. Later reads return the
 * same object.
 */
using System;

using GarriVel.MasterIOBoard.Communication.Core;

namespace GarriVel.MasterIOBoard.Communication.PID0x513
{
    public class APIRepository : MarshalByRefObject
    {
        private API instance = null;

        /// <summary>
        /// The board this repository serves; the PID0x518 and PID0x519 repositories give theirs.
        /// </summary>
        private readonly ushort productId;

        /// <summary>
        /// The parameterless constructor serves board 0x513.
        /// </summary>
        public APIRepository() : this(0x513)
        {
        }

        public APIRepository(ushort productId)
        {
            this.productId = productId;
        }

        public API Instance
        {
            get
            {
                return (instance != null) ? instance : (instance = NewInstance());
            }
        }

        private API NewInstance()
        {
            var device = new APIClass();

            device.HIDevice = newHIDDevice();
            device.Watcher = newHIDDeviceWatcher();

            // Must run after Watcher is assigned, since RegisterForWatcherEvents returns at once
            // when Watcher is null.
            device.RegisterForWatcherEvents();

            return device;
        }

        private Hid newHIDDevice()
        {
            return new Hid { ApplicationPID = productId };
        }

        private HIDDeviceWatcher newHIDDeviceWatcher()
        {
            var factory = new ObjectFactory();

            return new HIDDeviceWatcherClass(productId)
            {
                USBEventWatcher = factory.NewUSBEventWatcherProvider(),
            };
        }

        /// <summary>
        /// Returning null gives this remoting object an infinite lease, so it stays alive as long
        /// as its application domain.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

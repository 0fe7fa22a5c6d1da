/*
 * Base for devices with thermal controls. It holds the collaborators used for reading persisted
 * data, thermal control, fan-curve upgrades and the connection. Connection, reset, status and
 * disposal all pass through to the ConnectionController, so it must be assigned before any of them
 * is used. Reads first make sure the device is connected and reset.
 */
using GarriVel.MasterIOBoard.Communication;
using GarriVel.CommandCenter.Tools;
using System;

namespace GarriVel.ThermalControls.Communication.Core
{
    public abstract class ThermalControlsCapableDeviceBase
    {
        public PersistentDataReader PersistentDataReader { get; set; }
        public ThermalController ThermalController { get; set; }
        public FanCurveUpgrader FanCurveUpgrader { get; set; }
        public ConnectionController ConnectionController { get; set; }

        public ModelProvider ModelProvider { get; set; }

        /// <summary>
        /// The &amp;&amp; short-circuits, so no reset is attempted when the connection fails.
        /// </summary>
        public virtual bool IsDeviceReady(ResetModifiers modifier)
        {
            return this.ConnectIfNeeded() && this.Reset(modifier);
        }

        /// <summary>
        /// Ready for a setting: connected, and reset in safe mode as the settings need.
        /// </summary>
        public bool IsDeviceReady()
        {
            return IsDeviceReady(ResetModifiers.SafeMode);
        }

        public DeviceStatus Status
        {
            get
            {
                return this.ConnectionController.Status;
            }
        }

        public virtual bool ConnectIfNeeded()
        {
            return this.ConnectionController.ConnectIfNeeded();
        }

        public bool ForceConnection()
        {
            return this.ConnectionController.ForceConnection();
        }

        public virtual bool Reset(ResetModifiers modifier)
        {
            return this.ConnectionController.Reset(modifier);
        }

        public bool ReadModelFromBoard(out string response)
        {
            // On failure, response stays empty.
            response = "";

            // Reading the model uses a normal reset rather than the safe-mode reset that the
            // parameterless IsDeviceReady applies.
            if (!this.IsDeviceReady(ResetModifiers.NormalReset))
                return false;
            
            return this.PersistentDataReader.ReadModelFromBoard(out response);
        }

        /// <summary>
        /// Disposal goes through the connection controller's IDisposable implementation; the base
        /// class itself does not declare IDisposable.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)this.ConnectionController).Dispose();
        }

    }

}

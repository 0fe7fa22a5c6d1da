/*
 * Remotable wrapper that forwards to an assigned ThermalMonitor and re-raises its Updated event as
 * MonitorUpdated. ThermalMonitor must be set before InitMonitor, which sets the interval,
 * subscribes and calls Start; StopMonitor unsubscribes and calls Stop. Queries and removals do
 * nothing, or return null, while no monitor is assigned.
 */
using GarriVel.MasterIOBoard.Communication;
using System;


namespace GarriVel.ThermalControls.Domain.Classes
{
    public class ThermalMonitorHolder : MarshalByRefObject
    {
        private bool s3ModeInProgress = false;

        public int PollingInterval
        {
            // Reads 1 when no monitor is assigned; the setter, like SuspendMonitoring and
            // ResumeMonitoring, requires one.
            get { return ThermalMonitor != null ? ThermalMonitor.PollingInterval : 1; }
            set
            {
                // Skipping an unchanged value avoids the monitor's setter, which would otherwise
                // rebuild its timer.
                if (value == ThermalMonitor.PollingInterval)
                { return; }

                ThermalMonitor.PollingInterval = value;
            }
        }

        public event EventHandler MonitorUpdated;

        public void InitMonitor(int interval)
        {
            if (ThermalMonitor == null) { return; }
            ThermalMonitor.PollingInterval = interval;
            ThermalMonitor.Updated += monitor_Updated;
            ThermalMonitor.Start();
        }

        public void StopMonitor()
        {
            if (ThermalMonitor == null) { return; }
            ThermalMonitor.Updated -= monitor_Updated;
            ThermalMonitor.Stop();
        }

        public ThermalElement GetSensorTemperature(SensorID sensor)
        {
            if (ThermalMonitor == null) { return null; }
            return ThermalMonitor.GetSensorTemperature(sensor);
        }

        public ThermalElement GetFanRPM(FanID fan)
        {
            if (ThermalMonitor == null) { return null; }
            return ThermalMonitor.GetFanValues(fan);
        }

        /// <summary>
        /// Public so it can be attached as the monitor's handler; a subscriber that throws is
        /// removed so the rest still get called.
        /// </summary>
        public void monitor_Updated(object sender, EventArgs e)
        {
            EventHandler handler = MonitorUpdated;
            if (handler == null || s3ModeInProgress) { return; }

            foreach (EventHandler tempHandler in handler.GetInvocationList())
            {
                try { tempHandler(this, EventArgs.Empty); }
                catch
                {
                    MonitorUpdated -= tempHandler;
                }
            }
        }

        public void RemoveFan(FanID id)
        {
            if (ThermalMonitor == null) { return; }
            ThermalMonitor.RemoveFan(id);
        }

        public void RemoveSensor(SensorID id)
        {
            if (ThermalMonitor == null) { return; }
            ThermalMonitor.RemoveSensor(id);
        }

        public void SuspendMonitoring()
        {
            // The holder's flag is raised before forwarding and cleared only after resuming, so
            // events are held back here for the whole switch.
            s3ModeInProgress = true;
            ThermalMonitor.SuspendMonitoring();
        }

        public void ResumeMonitoring()
        {
            ThermalMonitor.ResumeMonitoring();
            s3ModeInProgress = false;
        }

        public ThermalMonitor ThermalMonitor { get; set; }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}

/*
 * Polls temperature sensors and fan speeds on a timer and caches the latest valid reading for each
 * in two dictionaries. A sensor or fan is registered by the first Get call for its ID, which reads
 * it once right away; later Get calls return the cached element that each tick refreshes. The
 * first Start creates the communication service and the matching last Stop disposes it along with
 * the timer. Updated fires after each tick unless monitoring is suspended.
 */
using GarriVel.MasterIOBoard.Communication;
using GarriVel.MasterIOBoard.Communication.Core;
using System;
using System.Collections.Generic;
using System.Threading;

namespace GarriVel.ThermalControls.Domain.Classes
{
    public class ThermalMonitorClass : MarshalByRefObject, ThermalMonitor
    {
        public event EventHandler Updated;

        /// <summary>
        /// Seconds between polls; the timer period is this value times 1000, so 2 gives a 2000 ms
        /// period.
        /// </summary>
        private int pollingInterval = 1;
        public int PollingInterval
        {
            get { return pollingInterval; }
            // Setting the interval always replaces the timer, even with nothing registered, and
            // the new timer ticks at once because its due time is 0.
            set
            {
                pollingInterval = value;
                disposeTimer();
                createTimer();
            }
        }

        public CommunicationService CommunicationService { get; set; }

        private readonly Dictionary<SensorID, ThermalMonitoringData> sensorTemperatures;
        private readonly Dictionary<FanID, ThermalMonitoringData> rpmFans;
        private Timer timer;
        private int referenceCounter;
        /// <summary>
        /// Set for the length of one polling pass so that a tick arriving while the previous pass
        /// still runs is skipped.
        /// </summary>
        private bool busy;
        private bool s3ModeInProgress = false;

        public ThermalMonitorClass()
        {
            sensorTemperatures = new Dictionary<SensorID, ThermalMonitoringData>();
            rpmFans = new Dictionary<FanID, ThermalMonitoringData>();
        }

        public void Start()
        {
            referenceCounter = referenceCounter + 1;
            // Start calls are counted; only the first does the setup and later ones just raise the
            // count.
            if (referenceCounter != 1) { return; }

            CommunicationService = ObjectFactory.NewCommunicationService();
            // The timer starts if any element is already registered. Otherwise the
            // first registration starts it.
            if (rpmFans.Count + sensorTemperatures.Count > 0 && timer == null)
            {
                createTimer();
            }
        }

        public void Stop()
        {
            referenceCounter = referenceCounter - 1;
            // Teardown runs only when the count drops back to zero.
            if (referenceCounter != 0) { return; }

            disposeTimer();
            CommunicationService.Dispose();
        }

        private void createTimer()
        {
            timer = new Timer(callBack, null, 0, PollingInterval * 1000);
        }

        private void disposeTimer()
        {
            if (timer == null) { return; }
            timer.Dispose();
            timer = null;
        }

        private void wakeupIfNeeded()
        {
            // Called after each registration; the total is 1 only after the first item is added,
            // so only that add starts the timer.
            if (rpmFans.Count + sensorTemperatures.Count == 1 && timer == null)
            {
                createTimer();
            }
        }

        private void sleepIfNeeded()
        {
            if (rpmFans.Count + sensorTemperatures.Count == 0)
            {
                disposeTimer();
            }
        }

        public ThermalElement GetSensorTemperature(SensorID sensorID)
        {
            if (!sensorTemperatures.ContainsKey(sensorID))
            {
                startMonitoringSensor(sensorID);
            }

            // If the initial read threw, nothing was registered and the caller gets a placeholder
            // built with zero and false; the next call tries to register again.
            SensorElement element = sensorTemperatures.ContainsKey(sensorID) ? (SensorElement)sensorTemperatures[sensorID].ThermalElement : CreateNullableSensorElement();
            return element;
        }

        private SensorElement CreateNullableSensorElement()
        {
            return new SensorElement(0, false);
        }

        public ThermalElement GetFanValues(FanID fanID)
        {
            if (!rpmFans.ContainsKey(fanID))
            {
                startMonitoringFan(fanID);
            }

            FanElement element = rpmFans.ContainsKey(fanID) ? (FanElement)rpmFans[fanID].ThermalElement : CreateNullableFanElement();
            return element;
        }

        private FanElement CreateNullableFanElement()
        {
            return new FanElement(0, 0, false);
        }

        private void startMonitoringFan(FanID fanID)
        {
            Monitor.Enter(rpmFans);
            try
            {
                rpmFans.Add(fanID, new ThermalMonitoringData(readRPMFan(fanID)));
            }
            catch { }
            // The catch lets execution reach Exit even when the read or Add throws, for example a
            // duplicate key when two callers register the same ID at once.
            Monitor.Exit(rpmFans);
            wakeupIfNeeded();
        }

        private void startMonitoringSensor(SensorID sensorID)
        {
            Monitor.Enter(sensorTemperatures);
            try
            {
                sensorTemperatures.Add(sensorID, new ThermalMonitoringData(readTemperature(sensorID)));
            }
            catch { }
            Monitor.Exit(sensorTemperatures);
            wakeupIfNeeded();
        }

        public void RemoveFan(FanID id)
        {
            if (!rpmFans.ContainsKey(id)) { return; }

            Monitor.Enter(rpmFans);
            try
            {
                rpmFans.Remove(id);
            }
            catch { }
            Monitor.Exit(rpmFans);
            // Disposes the timer once the last fan or sensor is gone; the communication service
            // stays open until Stop.
            sleepIfNeeded();
        }

        public void RemoveSensor(SensorID id)
        {
            if (!sensorTemperatures.ContainsKey(id)) { return; }

            Monitor.Enter(sensorTemperatures);
            try
            {
                sensorTemperatures.Remove(id);
            }
            catch { }
            Monitor.Exit(sensorTemperatures);
            sleepIfNeeded();
        }

        private void polling()
        {
            if (busy) { return; }
            busy = true;

            readSensors();
            readFans();
            // Updated fires after both reads, including ticks where a read was skipped because its
            // lock was busy.
            onUpdated();
            busy = false;
        }

        private void onUpdated()
        {
            EventHandler handler = Updated;
            if (handler == null || s3ModeInProgress) { return; }

            // Each handler runs separately, so one that throws is unsubscribed and cannot stop the
            // others from being called.
            foreach (EventHandler tempHandler in handler.GetInvocationList())
            {
                try { tempHandler(this, EventArgs.Empty); }
                catch
                {
                    Updated -= tempHandler;
                }
            }
        }

        private void readFans()
        {
            if (rpmFans == null || rpmFans.Count == 0) { return; }
            // Waits at most 500 ms for a registration or removal to finish; without the lock, this
            // tick leaves fan values unchanged.
            if (!Monitor.TryEnter(rpmFans, 500)) { return; }
            try
            {
                foreach (FanID fanID in rpmFans.Keys)
                {
                    FanElement element = readRPMFan(fanID);
                    if (element.IsValid)
                    {
                        // Only valid readings replace the cached element, so a failed read keeps
                        // the last good value; assigning a property on the stored object leaves
                        // the dictionary unchanged, so enumerating its keys stays valid.
                        rpmFans[fanID].ThermalElement = element;
                    }
                }
            }
            catch { }
            Monitor.Exit(rpmFans);
        }


        private void readSensors()
        {
            if (sensorTemperatures == null || sensorTemperatures.Count == 0) { return; }
            if (!Monitor.TryEnter(sensorTemperatures, 500)) { return; }
            try
            {
                foreach (SensorID sensorID in sensorTemperatures.Keys)
                {
                    SensorElement element = readTemperature(sensorID);
                    if (element.IsValid)
                    {
                        sensorTemperatures[sensorID].ThermalElement = element;
                    }
                }
            }
            catch { }
            Monitor.Exit(sensorTemperatures);
        }

        private FanElement readRPMFan(FanID fan)
        {
            // While suspended, no hardware call is made and a placeholder is returned instead.
            if (s3ModeInProgress) { return CreateNullableFanElement(); }
            return (FanElement)CommunicationService.GetRPMFan(fan);
        }

        private SensorElement readTemperature(SensorID sensor)
        {
            if (s3ModeInProgress) { return CreateNullableSensorElement(); }
            return (SensorElement)CommunicationService.GetSensorTemperature(sensor);
        }

        public void SuspendMonitoring()
        {
            s3ModeInProgress = true;
        }

        public void ResumeMonitoring()
        {
            s3ModeInProgress = false;
        }

        private void callBack(object stateObject)
        {
            polling();
        }

        public override object InitializeLifetimeService()
        {
            // A null lease keeps this remoted object alive for the life of the process instead of
            // letting remoting release it when a lease expires.
            return null;
        }

    }
}

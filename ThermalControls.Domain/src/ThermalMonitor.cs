/*
 * Declares a polling monitor of sensor temperatures and fan values, with start, stop, suspend and
 * resume control and an Updated event. ObjectFactory reaches it either over remoting or as a local
 * instance.
 */
using System;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.Domain
{
    public interface ThermalMonitor
    {
        event EventHandler Updated;
        int PollingInterval { get; set; }
        ThermalElement GetSensorTemperature(SensorID sensorID);
        ThermalElement GetFanValues(FanID id);
        void Start();
        void Stop();        
        void RemoveFan(FanID id);
        void RemoveSensor(SensorID id);
        void SuspendMonitoring();
        void ResumeMonitoring();
    }
}

/*
 * Capability interfaces that a thermal-controls device combines: venting, automatic door,
 * fan-curve writing, persistent-data reading, and sensor and fan control.
 * ThermalControlsCapableDevice joins them with connection handling and IDisposable, and adds
 * identity and presence properties, so one object exposes the whole device.
 */
using System;
using GarriVel.MasterIOBoard.Communication;

using GarriVel.ThermalControls.Communication.ActiveVenting;

namespace GarriVel.ThermalControls.Communication
{
    public interface ActiveVentingController
    {
        void SetActiveVentingFixedPosition(ActiveVentingFixedPosition activeVentingFixedPosition);
        void SetActiveVentingPowerOnBehavior(ActiveVentingPowerOnBehavior activeVentingPowerOnBehavior);
        void SetActiveVentingUseFanSpeed(ActiveVentingUseFanSpeed activeVentingUseFanSpeed);
        void CloseVents();
        void FlareUpVents();
    }

    public interface AutomaticDoorController
    {
        bool SupportAutomaticDoor { get; }
        bool OpenDoor();
    }
    public interface FanCurveUpgrader
    {
        string FanCurveDataFile { get; set; }
        bool WriteFanCurve();
        int GetFanCurveVersion();
    }

    public interface PersistentDataReader
    {
        /// <summary>
        /// The model comes back through the out parameter, and the bool is the call's own result.
        /// </summary>
        bool ReadModelFromBoard(out string response);
        ThermalConfiguration ReadThermalConfigurationFromBoard();
    }

    public interface ThermalController
    {
        ThermalElement GetSensorTemperature(SensorID sensorID);
        /// <summary>
        /// Fan speed is read through the same ThermalElement return type as sensor temperature.
        /// </summary>
        ThermalElement GetRPMFan(FanID FanID);
        void SetFanControlMode(FanMode FanMode);

        void SetFixedFanSpeed(FanID FanID, int Perc);
    }

    public interface ThermalControlsCapableDevice : ActiveVentingController, AutomaticDoorController, ConnectionController, IDisposable, ThermalController, FanCurveUpgrader
    {
        DeviceType DeviceType { get; }
        string ProductId { get; }
        string Model { get; }
        string Description { get; }
        bool IsPresent { get; set; }
        bool IsInstalled { get; set; }
        bool SupportsVenting { get; }
        
        ThermalConfiguration ThermalConfiguration { get; }
        /// <summary>
        /// Also declared in ActiveVentingController; an implementing class's single public
        /// FlareUpVents method satisfies both declarations.
        /// </summary>
        void FlareUpVents();
    }
}

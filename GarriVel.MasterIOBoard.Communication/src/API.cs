using System;

namespace GarriVel.MasterIOBoard.Communication
{
    /// <summary>
    /// The whole board API; GarriVel.ThermalControls.Communication.PID0x519 uses it directly and GarriVel.ThermalControls.Communication.PID0x513 casts it to the parts below.
    /// </summary>
    public interface API : LightsAPI, USBAPI, ThermalAPI, VentingAPI, AutomaticDoorAPI, FanCurveAPI
    {
    }

    /// <summary>
    /// Connection to the board: enumeration, open, status and sleep/resume.
    /// </summary>
    public interface USBAPI
    {
        DeviceStatus Status { get; }
        DeviceStatus OpenDevice();
        DeviceStatus ForceConnection();
        void EnteringIntoS3();
        void ResumingFromS3();
    }

    /// <summary>
    /// Raw commands, lighting data, model and firmware. It includes USBAPI, so a connection
    /// controller can be made from it.
    /// </summary>
    public interface LightsAPI : USBAPI
    {
        bool IsWritingFirmware { get; }
        bool WriteFirmware(string romFile, bool verify);
        bool ReadModel(out string response);
        bool WriteModel(string modelName);
        bool GetFirmwareVersion(out int version);
        bool SendCommand(byte[] command);
        bool SendCommand(byte[] command, int timeout);
        DeviceStatus SendResetCommand(ResetModifiers resetModifier);
        bool SendStartCommand(bool overridePowerStatus);
        bool SendTimingCommand(int timing);
        bool WriteStart(DataID id);
        bool WriteFinished();
        bool ClearVisualization(DataID id);
        bool SetDimligths(DimLigthsMode mode, int brightness);
    }

    public interface ThermalAPI
    {
        ThermalConfiguration ReadThermalConfiguration();
        ThermalElement ReadSensorTemperature(SensorID sensorID);
        ThermalElement ReadRPMFan(FanID fanID);
        void SetFanControlMode(FanMode fanMode);
        void SetFixedFanSpeed(FanID fanID, int perc);
    }

    public interface VentingAPI
    {
        bool SetActiveVentingFixedPosition(VentsPosition position);
        bool SetActiveVentingFixedPositionPersistent(VentsPosition position);
        bool SetActiveVentingPowerOnBehavior(VentsPosition position);
        bool SetActiveVentsTrigger(VentsReference elementID, UInt16 triggerValue);
        bool MoveVentsOnDemand();
    }

    public interface AutomaticDoorAPI
    {
        bool SupportAutomaticDoor { get; }
        bool OpenDoor();
    }

    public interface FanCurveAPI
    {
        bool GetFanCurveDataCRC(out int crc);
        bool GetFanCurveDataVersion(out int version);
    }

    /// <summary>
    /// What a device's base class (GarriVel.ThermalControls.Communication.Core, GalraLix.Communication.Core) asks of the board connection.
    /// Made by Core.ObjectFactory.NewConnectionController.
    /// </summary>
    public interface ConnectionController : IDisposable
    {
        DeviceStatus Status { get; }
        bool ConnectIfNeeded();
        bool ForceConnection();
        bool Reset(ResetModifiers modifier);
        void EnteringIntoS3();
        void ResumingFromS3();
    }

    /// <summary>
    /// A sensor temperature or a fan speed read from the board; Core holds SensorElement and
    /// FanElement.
    /// </summary>
    public interface ThermalElement
    {
        double GetValue();
        bool IsValid { get; }
    }

    public delegate void DevicesChangedEventHandler();

    /// <summary>
    /// A repository of devices that tells when devices come and go (DevicesAddedRemoved) or
    /// change (DevicesChanged).
    /// </summary>
    public interface DeviceDiscovery
    {
        event DevicesChangedEventHandler DevicesAddedRemoved;
        event DevicesChangedEventHandler DevicesChanged;
        void Pause();
        void Resume();
    }
}

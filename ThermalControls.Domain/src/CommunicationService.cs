/*
 * Declares the contracts for talking to the thermal hardware and for deferred commands.
 * CommunicationService exposes the discovered devices, fan and sensor reads, venting and fan-speed
 * writes, door and vent actions, and reset and sleep-state hooks, and it must be disposed.
 * EquatableCommand adds equality and an IsRedundant flag to a runnable Command. CommandContainer
 * collects such commands and uses Has to test membership.
 */
using System;
using System.Collections.Generic;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication;
using GarriVel.ThermalControls.Communication.ActiveVenting;
using GarriVel.ThermalControls.Domain.Classes;
using GarriVel.ThermalControls.ModelResources;

namespace GarriVel.ThermalControls.Domain
{
    public interface CommunicationService : IDisposable
    {
        string Model { get; }
        ThermalConfiguration ThermalConfiguration { get; }
        bool SupportAutomaticDoor { get; }
        bool IsChassisSupportingVenting { get; }

        Dictionary<string, ThermalControlsCapableDevice> AllDevices { get; }
        
        ThermalControlsCapableDevice ChassisDevice { get; }

        void SetActiveVentingFixedPosition(ActiveVentingFixedPosition activeVentingFixedPosition);
        void SetActiveVentingPowerOnBehavior(ActiveVentingPowerOnBehavior activeVentingPowerOnBehavior);
        void SetActiveVentingUseFanSpeed(ActiveVentingUseFanSpeed activeVentingUseFanSpeed);
        bool OpenDoor();
        ThermalElement GetSensorTemperature(SensorID sensorID);
        ThermalElement GetRPMFan(FanID fanID);
        void SetFanControlMode(FanMode FanMode);
        void SetFixedFanSpeed(FanID FanID, int Perc);
        void CloseVents();
        void FlareUpVents();
        bool ConnectIfNeeded();
        bool Reset(ResetModifiers modifier);
        void EnteringIntoS3();
        void ResumingFromS3();

    }

    public interface Command
    {
        void Execute();
    }

    /// <summary>
    /// Through IEquatable, commands can be compared with Equals(EquatableCommand) instead of only
    /// by reference.
    /// </summary>
    public interface EquatableCommand : IEquatable<EquatableCommand>, Command
    {
        bool IsRedundant { get; }
    }

    public interface CommandContainer
    {
        bool IsEmpty { get; }
        Int32 Count { get; }
        IEnumerable<EquatableCommand> Commands { get; }

        void Add(EquatableCommand equatableCommand);
        bool Has(EquatableCommand equatableCommand);
        void Clear();
    }
}

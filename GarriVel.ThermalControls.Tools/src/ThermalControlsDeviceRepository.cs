/*
 * Disposable device discovery contract that exposes the full list of thermal-control capable
 * devices plus separate main and chassis devices.
 */
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication;
using System;
using System.Collections.Generic;

namespace GarriVel.ThermalControls.Tools
{
    public interface ThermalControlsDeviceRepository : DeviceDiscovery, IDisposable
    {
        List<ThermalControlsCapableDevice> AllDevices { get; }
        ThermalControlsCapableDevice MainDevice { get; }
        ThermalControlsCapableDevice ChassisDevice { get; }
    }
}

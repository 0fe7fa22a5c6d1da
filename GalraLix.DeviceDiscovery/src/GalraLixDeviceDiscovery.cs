/*
 * Declares the interfaces the discovery service is built from: a device watcher that can start,
 * stop, pause and resume; readers that each return a list of setup info; a writer that records a
 * product ID; and a repository that maps setup info to a device. The service depends only on these
 * interfaces, so ObjectFactory can plug in the WMI and registry versions.
 */
using System;
using System.Collections.Generic;
using GarriVel.GalraLix.Communication;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.GalraLix.DeviceDiscovery.Classes;

namespace GarriVel.GalraLix.DeviceDiscovery
{
    public interface GalraLixDeviceDiscovery : MasterIOBoard.Communication.DeviceDiscovery,IDisposable
    {
        List<GalraLixCapableDevice> AllDevices { get; }
    }

    public interface DeviceWatcher
    {
        event DevicesChangedEventHandler DevicesChanged;
        void Start();
        void Stop();
        void Pause();
        void Resume();
    }

    public interface GalraLixDeviceSetupInfo
    {
        /// <summary>
        /// No setter here; only the concrete class allows setting it, and the factory does so.
        /// </summary>
        string ProductId { get; }
        bool IsPresent { get; set; }
        bool IsInstalled { get; set; }
    }

    public interface DeviceRepository
    {
        GalraLixCapableDevice GetDeviceFor(GalraLixDeviceSetupInfo deviceSetupInfo);
    }

    public interface DeviceSetupInfoReader 
    {
        List<GalraLixDeviceSetupInfo> Find();
    }

    public interface DeviceSetupInfoWriter
    {
        void Write(string productId);
    }
}

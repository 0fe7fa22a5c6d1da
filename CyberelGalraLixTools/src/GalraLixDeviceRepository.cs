using System;
using System.Collections.Generic;
using GarriVel.GalraLix.Communication;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Tools
{
    /// <summary>
    /// The lighting devices the computer has (installed or present) and the ones that come and
    /// go. The chassis device is the present mainboard; the main device is the chassis device,
    /// else the first present one.
    /// </summary>
    public interface GalraLixDeviceRepository : MasterIOBoard.Communication.DeviceDiscovery, IDisposable
    {
        List<GalraLixCapableDevice> AllDevices { get; }
        GalraLixCapableDevice MainDevice { get; }
        GalraLixCapableDevice ChassisDevice { get; }
    }

    /// <summary>What the controller sends to the devices, each found by its product ID.</summary>
    public interface CommunicationService : IDisposable
    {
        GalraLixCapableDevice ChassisDevice { get; }
        VisualizationData NewVisualizationData(ResetModifiers modifiers, int tempo, bool overridePowerStatus, List<byte[]> commands);
        bool SetVisualization(string productId, VisualizationData data);
        bool WriteVisualizationToEEPROM(string productId, byte slot, VisualizationData data);
        bool ClearVisualizationInEEPROM(string productId, byte slot);
        bool CanReadLigthsColors(string productId);
        bool LigthsAreEqualTo(string productId, List<uint> leds);
        void EnteringIntoS3();
        void ResumingFromS3();
        bool SetDimligth(bool dimLigths, DimLigthsMode mode, int brightness);
    }
}

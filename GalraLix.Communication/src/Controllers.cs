using System.Collections.Generic;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication
{
    /// <summary>Plays a lighting visualization: timing, the colour commands, then start.</summary>
    public interface LightColorController
    {
        bool SetVisualization(VisualizationData data);
    }

    /// <summary>The keypad's colour: written to the board's memory for an id, or shown at once.</summary>
    public interface KeypadColorController
    {
        bool WriteRealTimeColor(DataID id, VisualizationData data);
        bool SetRealTimeColor(VisualizationData data);
    }

    public interface PersistentDataReader
    {
        bool ReadModelFromBoard(out string response);
        bool GetFirmwareVersion(out int version);
        bool DefaultLigthsAreEqualTo(List<uint> data);
        bool CanReadLigthsColors();
    }

    public interface PersistentDataWriter
    {
        bool WriteModel(string modelName);
        bool WriteVisualization(DataID id, VisualizationData data);
        bool ClearVisualization(DataID id);
        bool SetDimligths(bool dimligthsonbattery, DimLigthsMode mode, int Brightness);
    }

    public interface FirmwareUpgrader
    {
        bool WriteFirmware(bool verify);
    }
}

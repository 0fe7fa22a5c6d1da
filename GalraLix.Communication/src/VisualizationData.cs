using System.Collections.Generic;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication
{
    /// <summary>The commands of one lighting visualization, with the reset that goes before them (TransitionType).</summary>
    public interface VisualizationData
    {
        List<byte[]> Commands { get; }
        int Tempo { get; }
        ResetModifiers TransitionType { get; }
        bool OverridePowerStatus { get; }
    }
}

using System;
using System.Collections.Generic;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.Core.Classes
{
    [Serializable]
    public class VisualizationDataClass : VisualizationData
    {
        public List<byte[]> Commands { get; private set; }
        public int Tempo { get; private set; }
        public ResetModifiers TransitionType { get; private set; }
        public bool OverridePowerStatus { get; private set; }

        public VisualizationDataClass(ResetModifiers transitionType, int tempo, bool overridePowerStatus, List<byte[]> commands)
        {
            TransitionType = transitionType;
            Tempo = tempo;
            OverridePowerStatus = overridePowerStatus;
            Commands = commands ?? new List<byte[]>();
        }
    }
}

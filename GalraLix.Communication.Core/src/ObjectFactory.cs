using System.Collections.Generic;
using GarriVel.GalraLix.Communication.Core.Classes;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.Core
{
    public static class ObjectFactory
    {
        public static ModelParser NewModelParser()
        {
            return new ModelParserClass();
        }

        public static VisualizationData NewVisualizationData(ResetModifiers transitionType, int tempo, bool overridePowerStatus, List<byte[]> commands)
        {
            return new VisualizationDataClass(transitionType, tempo, overridePowerStatus, commands);
        }
    }

    /// <summary>The model code a board stores for a model name.</summary>
    public interface ModelParser
    {
        string ModelCodeFor(string modelName);
    }
}

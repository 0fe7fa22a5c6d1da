namespace GarriVel.GalraLix.Communication.Core.Classes
{
    /// <summary>The board keeps the model's own name (ASCII), which the model provider reads back.</summary>
    public class ModelParserClass : ModelParser
    {
        public string ModelCodeFor(string modelName)
        {
            return (modelName ?? "").Trim();
        }
    }
}

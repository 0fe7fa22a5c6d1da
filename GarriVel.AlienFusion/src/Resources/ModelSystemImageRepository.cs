using System.IO;

namespace GarriVel.AlienFusion.Resources
{
    /// <summary>Finds the picture of a computer model: Media\&lt;model&gt;.png beside this assembly.</summary>
    public class ModelSystemImageRepository
    {
        public static readonly ModelSystemImageRepository Instance = new ModelSystemImageRepository();

        /// <summary>An absolute path; the default picture's when the model has none.</summary>
        public string GetModelSystemImagePath(string model)
        {
            string media = Path.Combine(Path.GetDirectoryName(typeof(ModelSystemImageRepository).Assembly.Location), "Media");
            string path = Path.Combine(media, model + ".png");
            return File.Exists(path) ? path : Path.Combine(media, "default.png");
        }
    }
}

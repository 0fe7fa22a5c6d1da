namespace GarriVel.ThermalControls.App.Resources
{
    /// <summary>Pack paths of the model images under Media/, for a page's images folder.</summary>
    public interface ModelImageRepository
    {
        string ImagesPath { get; set; }
        string GetModelSystemImagePath(string model);
    }
}

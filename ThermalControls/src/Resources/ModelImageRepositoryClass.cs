/*
 * Finds a pack-URI image of the system for a model name. The model is looked up in a mapping XML
 * embedded in the assembly, and several formatted image names are then tried. If nothing is found,
 * a mobile or desktop default image is used. Every candidate path is built as MediaPath +
 * ImagesPath + name + ".png" and is returned only if AppResources reports that the resource
 * exists.
 */
using System;
using System.IO;
using GarriVel.CommandCenter.Tools;
using GarriVel.Tools;
using GarriVel.Tools.Classes;
using System.Reflection;
namespace GarriVel.ThermalControls.App.Resources
{
  public class ModelImageRepositoryClass : ModelImageRepository
  {

    public AppResources AppResources { get; set; }
    
    public ImageNameFormatter ImageNameFormatter { get; set; }

    public ModelImageMapper ModelImageMapper { get; set; }

    public string ImagesPath { get; set; }

    /// <summary>
    /// A new manifest resource stream is opened on each read, so each GetModelSystemImagePath call
    /// gets its own.
    /// </summary>
    public virtual Stream Stream
    {
      get
      {
        return Assembly.GetExecutingAssembly().GetManifestResourceStream(@"GarriVel.ThermalControls.App.Resources.ModelSystemImages.xml");
      }
    }
    public string MediaPath
    {
      get
      {
        const string package = @"pack://application:,,,/";
        const string mediaPath = @"ThermalControls;component/Media/";
        return package + mediaPath;
      }
    }
    public string FullPath
    { 
      get
      {
        return MediaPath + ImagesPath;
      }
    }
    const string defaultChassisColor = "black";

    /// <summary>
    /// Platform Amigo or Diabolus gives default_mobile; every other platform gives default_desktop.
    /// </summary>
    private static string DefaultModel
    {
      get
      {
        return (SystemInfo.Platform == Platform.Amigo || SystemInfo.Platform == Platform.Diabolus) ? @"default_mobile" : @"default_desktop";
      }
    } 
    /// <summary>
    /// Falls back to the platform default when no mapping exists or no image resolves. The default
    /// can itself be null if its png is absent.
    /// </summary>
    public string GetModelSystemImagePath(string model)
    {
      ModelSystemImage image = ModelImageMapper.GetImageFor(model, Stream);
      if (image != null)
      {
        string imagePath = GetModelSystemImagePathFor(image);
        if (imagePath != null)
          return imagePath;
      }
      return GetPath(DefaultModel);
    }

    /// <summary>
    /// Tries the model-system name in the chassis colour, then in black, then the plain SystemImage
    /// name. May return null.
    /// </summary>
    public virtual string GetModelSystemImagePathFor(ModelSystemImage modelSystemImage)
    {
      string imageName = ImageNameFormatter.ToString(ImageType.ModelSystem, modelSystemImage.SystemImage, "{1}{0}{2}");

      // An empty formatted name causes a retry with the "black" chassis colour.
      if (String.IsNullOrEmpty(imageName))
        imageName = ImageNameFormatter.ToString(ImageType.ModelSystem, modelSystemImage.SystemImage,
                                                defaultChassisColor, "{1}{0}{2}");
      // When GetPath finds no resource it returns null, and the raw SystemImage name is tried
      // last.
      string imagePath = GetPath(imageName);
      if (imagePath != null)
        return imagePath;

      return GetPath(modelSystemImage.SystemImage);
    }

    /// <summary>
    /// For example, "default_desktop" becomes FullPath + "default_desktop.png". Null is returned
    /// when that resource does not exist.
    /// </summary>
    public string GetPath(string model)
    {
      string path = FullPath + model + @".png";
      if (!AppResources.ExistsResourceStream(new Uri(path, UriKind.Absolute)))
      {
        return null;
      }
      return path;
    }
  }
}

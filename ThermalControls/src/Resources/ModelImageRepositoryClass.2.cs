/*
 * Resolves the pack URI of a PNG picture of a system model. The mapper looks the model up in an
 * XML resource embedded in the assembly, and file names built from the matching entry are tried in
 * turn. A platform default image is used when none of them exists. Every candidate is checked
 * through AppResources before it is returned. ImagesPath, which the calling view sets, chooses the
 * Media subfolder that is searched.
 */
using System.IO;
using System.Reflection;
using Tools = GarriVel.Tools;
using Tools_Classes = GarriVel.Tools.Classes;
using CommandCenter_Tools = GarriVel.CommandCenter.Tools;

namespace GarriVel.ThermalControls.App.Resources
{
    public class ModelImageRepositoryClass : ModelImageRepository
    {

        public Tools.AppResources AppResources { get; set; }

        public CommandCenter_Tools.ImageNameFormatter ImageNameFormatter { get; set; }

        public GarriVel.Tools.ModelImageMapper ModelImageMapper { get; set; }

        private const string defaultChassisColor = "black";

        public string ImagesPath { get; set; }

        /// <summary>
        /// Opens a new manifest resource stream on each read. It is virtual, so the XML source can
        /// be replaced.
        /// </summary>
        public virtual Stream Stream { get { return Assembly.GetExecutingAssembly().
                                                                GetManifestResourceStream("GarriVel.ThermalControls.App.Resources.ModelSystemImages.xml"); } }

        public string MediaPath
        {
            get { return @"pack://application:,,,/ThermalControls;component/Media/"; }
        }

        public string FullPath { get { return MediaPath + ImagesPath; } }

        /// <summary>
        /// Mobile and ORGM platforms use the mobile default, and all other platforms use the
        /// desktop default.
        /// </summary>
        private static string DefaultModel
        {
            get
            {
                if ((Tools.SystemInfo.Platform == Tools.Platform.Mobile) ||
                    (Tools.SystemInfo.Platform == Tools.Platform.ORGM))
                {
                    return "default_mobile";
                }
                return "default_desktop";
            }
        }

        /// <summary>
        /// Falls back to the default image when the mapper finds no entry or no candidate file
        /// exists. It returns null if the default image is missing as well.
        /// </summary>
        public string GetModelSystemImagePath(string model)
        {
            Tools_Classes.ModelSystemImage modelSystemImage = ModelImageMapper.GetImageFor(model, Stream);

            if (modelSystemImage != null)
            {
                string imagePath = GetModelSystemImagePathFor(modelSystemImage);

                if (imagePath != null)
                    return imagePath;
            }

            return GetPath(DefaultModel);

        }

        /// <summary>
        /// Builds one name from the "{1}{0}{2}" template, adding the black chassis color only when
        /// the plain result is null or empty. If that file does not exist, the bare SystemImage
        /// name is tried, and null comes back when neither exists.
        /// </summary>
        public virtual string GetModelSystemImagePathFor(Tools_Classes.ModelSystemImage modelSystemImage)
        {
            string imageFileName = ImageNameFormatter.ToString(CommandCenter_Tools.ImageType.ModelSystem, modelSystemImage.SystemImage, "{1}{0}{2}");

            if (string.IsNullOrEmpty(imageFileName))
            {
                imageFileName = ImageNameFormatter.ToString(CommandCenter_Tools.ImageType.ModelSystem, modelSystemImage.SystemImage, defaultChassisColor, "{1}{0}{2}");
            }

            string imagePath = GetPath(imageFileName);

            if (imagePath != null)
                return imagePath;

            return GetPath(modelSystemImage.SystemImage);
        }

        /// <summary>
        /// Builds FullPath, then the model, then ".png". For example, ImagesPath "ActiveOpen/" and
        /// model "default_desktop" give the Media path followed by
        /// "ActiveOpen/default_desktop.png". Null is returned when no such resource exists.
        /// </summary>
        public string GetPath(string model)
        {
            string modelSystemPath = string.Format("{0}{1}.png", FullPath, model);

            if (!AppResources.ExistsResourceStream(new System.Uri(modelSystemPath, System.UriKind.Absolute)))
                return null;

            return modelSystemPath;
        }
    }
}

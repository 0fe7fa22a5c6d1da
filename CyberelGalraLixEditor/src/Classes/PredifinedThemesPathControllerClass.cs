/*
 * Builds the predefined themes folder path under the application's startup path and holds the
 * theme file extension that subclasses search for.
 */
namespace GarriVel.GalraLix.Editor.Classes
{
    using GarriVel.GalraLix.Tools;

    public class PredifinedThemesPathControllerClass : PredifinedThemesPathController
    {
        #region Constants

        private const string FOLDER_NAME = "Predefined Themes";
        /// <summary>
        /// Kept without a leading dot; the finder adds it to build its search pattern.
        /// </summary>
        protected const string Extension = "apt";

        #endregion

        public string PredefinedThemesPath
        {
            get { return string.Format("{0}\\{1}", ApplicationSettings.StartupPath, FOLDER_NAME); }
        }
    }
}

/*
 * Scans the predefined themes folder and all its subfolders for files with the theme extension,
 * and maps each file name without extension to its full path; a missing folder gives an empty map.
 */
namespace GarriVel.GalraLix.Editor.Classes
{
    using System.Collections.Generic;
    using System.IO;

    public class PredifinedThemesFinderClass : PredifinedThemesPathControllerClass, PredifinedThemesFinder
    {
        public Dictionary<string, string> GetExistingThemes()
        {
            var themes = new Dictionary<string, string>();

            if (Directory.Exists(PredefinedThemesPath))
            {
                var files = Directory.GetFiles(PredefinedThemesPath, string.Format("*.{0}", Extension), SearchOption.AllDirectories);

                // Two files with the same name in different subfolders make Add throw
                // ArgumentException.
                foreach (var file in files)
                    themes.Add(Path.GetFileNameWithoutExtension(file), file);
            }

            return themes;
        }
    }
}

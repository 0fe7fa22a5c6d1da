/*
 * Loads the map of predefined theme names to file paths once, at construction, and answers whether
 * a given full path is among them.
 */
namespace GarriVel.GalraLix.Editor.Classes
{
    using System.Collections.Generic;

    public class PredifinedThemesRepositoryClass : PredifinedThemesRepository
    {
        public Dictionary<string, string> Themes { get; private set; }

        public PredifinedThemesRepositoryClass()
        {
            loadPredifinedThemes();
        }

        public bool Exist(string themeFullName)
        {
            // Matches against the stored paths, not the names, so callers must pass the full file
            // path; themes added on disk after construction are not seen.
            return Themes.ContainsValue(themeFullName);
        }

        private void loadPredifinedThemes()
        {
            Themes = new PredifinedThemesFinderClass().GetExistingThemes();
        }
    }
}

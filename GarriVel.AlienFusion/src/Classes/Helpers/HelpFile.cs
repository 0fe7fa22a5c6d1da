using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace GarriVel.AlienFusion.Classes.Helpers
{
    /// <summary>Opens the power plans help, in the user's language when it is there.</summary>
    public class HelpFile
    {
        public const string helpFile = "AlienFusion.chm";

        private static string getPath()
        {
            string folder = Path.GetDirectoryName(typeof(HelpFile).Assembly.Location);
            string culture = CultureInfo.CurrentUICulture.Name;
            foreach (string language in new[] { culture, culture.Length >= 2 ? culture.Substring(0, 2) : culture })
            {
                string path = Path.Combine(folder, language, helpFile);
                if (File.Exists(path))
                    return path;
            }
            return Path.Combine(folder, helpFile);
        }

        public static void Show()
        {
            Help.ShowHelp(null, getPath());
        }
    }
}

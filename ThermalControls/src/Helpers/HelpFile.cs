using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using GarriVel.CommandCenter.Tools.Classes;

namespace GarriVel.ThermalControls.App.Helpers
{
    /// <summary>
    /// Opens the thermal controls' help: the .chm of the user's culture folder, else of the
    /// language folder, else of the install folder.
    /// </summary>
    public class HelpFile
    {
        public const String helpFile = @"\thermalcontrols.chm";

        private static String getPath()
        {
            String fullPath = ApplicationSettings.StartupPath + @"\" + CultureInfo.CurrentUICulture.Name + helpFile;
            if (!File.Exists(fullPath))
            {
                fullPath = ApplicationSettings.StartupPath + @"\" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + helpFile;
                if (!File.Exists(fullPath)) fullPath = ApplicationSettings.StartupPath + helpFile;
            }
            return fullPath;
        }

        public static void Show()
        {
            Help.ShowHelp(null, getPath());
        }
    }
}

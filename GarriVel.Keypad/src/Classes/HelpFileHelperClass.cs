/*
 * Finds the localized help file and opens it with Windows Forms help, searching the full UI
 * culture folder, then the two-letter language folder, then the startup folder.
 */
using GarriVel.CommandCenter.Tools.Classes;
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace GarriVel.Keypad.Classes
{
    public class HelpFileHelperClass
    {
        public const String HELP_FILE = "\\MacroControls.chm";

        private static String getPath()
        {
            String pathToUse;
            String culture;

            culture = "\\" + CultureInfo.CurrentUICulture.Name;
            pathToUse = ApplicationSettings.StartupPath + culture + HELP_FILE;

            if (!File.Exists(pathToUse))
            {
                // With culture fr-CA, for example, the search tries \fr-CA\MacroControls.chm, then
                // \fr\MacroControls.chm.
                culture = "\\" + CultureInfo.CurrentUICulture.Name.Substring(0, 2);
                pathToUse = ApplicationSettings.StartupPath + culture + HELP_FILE;
                if (!File.Exists(pathToUse))
                {
                    // This path is returned without checking that it exists.
                    pathToUse = ApplicationSettings.StartupPath + HELP_FILE;
                }
            }

            return pathToUse;
        }

        public static void Show()
        {
            Help.ShowHelp(null, getPath());
        }
    }
}

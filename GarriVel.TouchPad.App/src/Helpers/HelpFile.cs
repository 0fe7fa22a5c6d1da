/*
 * Locates the compiled help file for the current UI culture and opens it through Windows Forms
 * help, either at its start or at a navigator target with a parameter.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.TouchPad.App.Views;

namespace GarriVel.TouchPad.App.Helpers
{
	public class HelpFile
	{
		public const String helpFile = @"\alientouch.chm";

		private static String getPath()
		{
			//generate the language extension for resource
           	String resExtension = @"\" + CultureInfo.CurrentUICulture.Name;

        	String fullPath = ApplicationSettings.StartupPath + resExtension + helpFile;

			// Falls back from the full culture folder, e.g. \de-DE\alientouch.chm, to the
			// two-letter folder \de, then to the startup folder itself; that last path is returned
			// even if it does not exist.
			if (!File.Exists(fullPath))
			{
				resExtension = @"\" + CultureInfo.CurrentUICulture.Name.Substring(0, 2);

				fullPath = ApplicationSettings.StartupPath  + resExtension + helpFile;

				if (!File.Exists(fullPath))
				{
		      		fullPath = ApplicationSettings.StartupPath + helpFile;
				}
			}

         	return fullPath;
		}

		public static void Show()
		{
			Help.ShowHelp(null, getPath());
		}

		public static void Show(HelpNavigator command, Object parameter)
		{
			Help.ShowHelp(null, getPath(), command, parameter);
		}
	}
}

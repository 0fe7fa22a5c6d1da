/*
 * Gives the profile folder under the user's Documents folder and the default profile's full path
 * inside it.
 */
using System.IO;

namespace GarriVel.Keypad.Domain.Classes
{
	public static class PathProvider
	{
		public const string DEFAULT_PROFILE = "default.akp";

		private static readonly string profilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\Cyberel Macro Keys";

		public static string FullDefaultProfileName
		{
			get
			{
				return string.Format("{0}\\{1}", ProfilePath, DEFAULT_PROFILE);
			}
		}

		public static string ProfilePath
		{
			get
			{
				// Any read of ProfilePath creates the folder when missing, so
				// FullDefaultProfileName ensures it too.
				if (!Directory.Exists(profilePath))
					Directory.CreateDirectory(profilePath);
				return profilePath;
			}
		}
	}
}

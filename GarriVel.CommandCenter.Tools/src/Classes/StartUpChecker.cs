/*
 * Decides whether startup must be refused: true when no supported Windows version is detected or
 * the UI language is not in the list.
 */
using System.Collections.Generic;
using System.Globalization;

using GarriVel.Tools;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public static class StartUpChecker
	{
		public static bool CannotStart()
		{
			var list = new List<string>();
			list.Add("ar");
			list.Add("da");
			list.Add("de");
			list.Add("el");
			list.Add("en");
			list.Add("es");
			list.Add("fi");
			list.Add("fr");
			list.Add("it");
			list.Add("ja");
			list.Add("ko");
			list.Add("nl");
			list.Add("no");
			list.Add("pl");
			list.Add("pt");
			list.Add("ru");
			list.Add("sv");
			list.Add("tr");
			list.Add("zh");

			if (GarriVel.Tools.SystemInfo.OS == GarriVel.Tools.OS.Win_None)
			{
				return true;
			}

			// Only the first two letters of the culture name count, e.g. "fr-CA" gives "fr" and
			// passes, while "hu-HU" gives "hu" and returns true.
			if (!list.Contains(CultureInfo.CurrentUICulture.Name.Substring(0, 2).ToLower()))
			{
				return true;
			}

			return false;
		}
	}
}

/*
 * Returns the culture named by the Culture app setting, or else the current UI culture; a new
 * CultureInfo is built on each read.
 */
using System.Configuration;
using System.Globalization;

namespace GarriVel.CommandCenter.Tools
{
	public class UICulture
	{
		public static CultureInfo Current
		{
			get
			{
				if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["Culture"]))
				{
					return CultureInfo.CurrentUICulture;
				}

				return new CultureInfo(ConfigurationManager.AppSettings["Culture"]);
			}
		}
	}
}

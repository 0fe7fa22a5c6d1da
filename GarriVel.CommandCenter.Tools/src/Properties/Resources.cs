using System.Globalization;
using System.Resources;

namespace GarriVel.CommandCenter.Tools.Properties
{
	/// <summary>The strings of Resources.resx.</summary>
	internal class Resources
	{
		static ResourceManager resourceManager;

		internal static ResourceManager ResourceManager
		{
			get { return resourceManager ?? (resourceManager = new ResourceManager("GarriVel.CommandCenter.Tools.Properties.Resources", typeof(Resources).Assembly)); }
		}

		internal static CultureInfo Culture { get; set; }

		internal static string ProductName
		{
			get { return ResourceManager.GetString("ProductName", Culture); }
		}
	}
}

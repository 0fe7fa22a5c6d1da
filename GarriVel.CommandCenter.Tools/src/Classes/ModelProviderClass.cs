/*
 * Supplies the machine model from two injected readers, WMI and registry; each property read asks
 * its reader again, with no caching.
 */
using GarriVel.Tools;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class ModelProviderClass : ModelProvider
	{
		public ModelReader WMIModelReader
		{
			get;
			set;
		}

		public ModelReader RegistryModelReader
		{
			get;
			set;
		}

		public string FromWMI
		{
			get { return WMIModelReader.Read(); }
		}

		public string FromRegistry
		{
			get { return RegistryModelReader.Read(); }
		}
	}
}

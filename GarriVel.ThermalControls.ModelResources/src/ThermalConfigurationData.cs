/*
 * One model's thermal configuration as read from embedded XML: its name, configuration label,
 * sensors and fans.
 */
using System;
using System.Collections.Generic;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.ModelResources
{
	[Serializable]
	public class ThermalConfigurationData
	{
		public string Model {get;set;}
		public string Configuration {get;set;}
		public List<SensorID> Sensors { get; set; }
		public List<FanData> Fans { get; set; }
	}
}

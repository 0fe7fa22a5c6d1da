/*
 * Loads a model's thermal configurations from XML resources embedded in this assembly and merges
 * them. ReadModelData picks one base configuration (SystemPerformance before LowPower) and one
 * overlay (CoolOrQuiet before Performance). Each is read through GetStreamFor and ReadFromStream.
 * The overlay's label is appended, and its sensors and fans are added only when no equal element
 * already exists, so base entries win.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Reflection;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.ModelResources
{
	public class ThermalConfigurationDataReader
	{
		const string ResourceNamespacePrefix = "GarriVel.ThermalControls.ModelResources";

		public ThermalConfigurationData ReadModelData(string model, ThermalConfiguration thermalConfiguration)
		{
			ThermalConfigurationData configurationData = null;

			// If neither base flag is set, configurationData stays null and AddTo ignores the
			// overlay, so the result is null.
			if (((int)thermalConfiguration & (int)ThermalConfiguration.SystemPerformance) > 0)
			{
				configurationData = ReadConfigurationFor(model, ThermalConfiguration.SystemPerformance);
			}
			else if (((int)thermalConfiguration & (int)ThermalConfiguration.LowPower) > 0)
			{
				configurationData = ReadConfigurationFor(model, ThermalConfiguration.LowPower);
			}

			// For example, SystemPerformance | CoolOrQuiet reads two resources and yields
			// Configuration "base-label overlay-label".
			if (((int)thermalConfiguration & (int)ThermalConfiguration.CoolOrQuiet) > 0)
			{
				AddTo(configurationData, ReadConfigurationFor(model, ThermalConfiguration.CoolOrQuiet));
			}
			else if (((int)thermalConfiguration & (int)ThermalConfiguration.Performance) > 0)
			{
				AddTo(configurationData, ReadConfigurationFor(model, ThermalConfiguration.Performance));
			}

			return configurationData;
		}

		private void AddTo(ThermalConfigurationData configurationData, ThermalConfigurationData dataToAdd)
		{
			if (configurationData == null || dataToAdd == null)
			{
				return;
			}
			configurationData.Configuration = configurationData.Configuration + " " +
			                                  dataToAdd.Configuration;
			AddUniqueElement(configurationData.Sensors, dataToAdd.Sensors);
			AddUniqueElement(configurationData.Fans, dataToAdd.Fans);
		}

		private void AddUniqueElement<T>(List<T> targetList, List<T> sourceList)
		{
			// Uses Equals, so a FanData whose FanID is already in the target is skipped even if
			// its settings differ.
			foreach(T element in sourceList)
			{
				if (!targetList.Exists(x=>x.Equals(element)))
				{
					targetList.Add(element);
				}
			}
		}

		private ThermalConfigurationData ReadConfigurationFor(string model, ThermalConfiguration thermalConfiguration)
		{
			Stream stream = GetStreamFor(model, thermalConfiguration);
			if(stream == null)
			{
				return null;
			}
			// The resource stream is disposed once deserialization finishes or fails.
			using(stream)
			{
				return ReadFromStream(stream);
			}
		}

		private Stream GetStreamFor(string model, ThermalConfiguration thermalConfiguration)
		{
			string alxFreeModel = TrimOutAlx(model.ToLower());
			// For model "Abc" with LowPower the name is
			// GarriVel.ThermalControls.ModelResources.abc.lowpower.xml. GetManifestResourceStream
			// returns null when no such resource exists.
			var resource = string.Format("{0}.{1}.{2}.xml", ResourceNamespacePrefix, alxFreeModel, thermalConfiguration.ToString().ToLower());
			var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource);
			return stream;
		}
			
		private string TrimOutAlx(string model)
		{
			string trimedString = model;
			// Removes every "alx" after lowercasing, so "ALX15" and "15" resolve to the same
			// resource.
			if (model.Contains("alx"))
			{
				trimedString = model.Replace("alx", "");
			}

			return trimedString;
		}

		private ThermalConfigurationData ReadFromStream(Stream stream)
		{
			try
			{
				XmlSerializer serializer =
					new XmlSerializer(typeof (ThermalConfigurationData));
				return serializer.Deserialize(stream) as ThermalConfigurationData;
			}
			catch(Exception)
			{
				return null;
			} 
		}

	}
}

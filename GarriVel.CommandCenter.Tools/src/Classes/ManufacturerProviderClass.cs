/*
 * Settles the manufacturer: a valid SystemManufacturer app setting wins; otherwise WMI is read
 * through ManufacturerReader, or a fixed member is returned in design mode. Any exception along
 * this path ends in Manufacturer.Unknown.
 */
using GarriVel.Tools;

using System;
using System.Configuration;

namespace GarriVel.CommandCenter.Tools.Classes
{
	public class ManufacturerProviderClass : ManufacturerProvider
	{
		public ManufacturerReader ManufacturerReader
		{
			get; 
			set;	
		}

		public Manufacturer Manufacturer
		{
			get
			{
				try
				{
					Manufacturer manufacturer = GetPredefinedManufacturer();

					// A config value of "Unknown" is treated like no value and falls through to
					// the WMI reading.
					return manufacturer == Manufacturer.Unknown 
				       		    ? ReadManufacturer() 
				       		    : manufacturer;
				}
				catch
				{
					// intentionally left empty
				}

				return Manufacturer.Unknown;
			}
		}

		public virtual Manufacturer GetPredefinedManufacturer()
		{
			string predefinedManufacturer = ReadManufacturerFromConfig();

			if (String.IsNullOrEmpty(predefinedManufacturer))
			{
				return Manufacturer.Unknown;
			}

			try
			{
				// IsDefined compares names case-sensitively, so a value that differs from a member
				// name only in case returns Unknown, even though Parse would ignore case.
				if (Enum.IsDefined(typeof(Manufacturer), predefinedManufacturer))
				{
					return (Manufacturer) Enum.Parse(typeof(Manufacturer), predefinedManufacturer, true);
				}
			}
			catch
			{
				// intentionally left empty;
			}

			return Manufacturer.Unknown;
		}

		public virtual string ReadManufacturerFromConfig()
		{
			return ConfigurationManager.AppSettings["SystemManufacturer"];
		}

		public virtual Manufacturer ReadManufacturer()
		{
			if (!IsInDesignMode)
			{
				return ReadFromWMI();	
			}

			// Design mode skips WMI and returns this fixed member.
			return Manufacturer.Cyberel;
		}

		public virtual bool IsInDesignMode
		{
			get { return GarriVel.Tools.Classes.DesignerProperties.IsInDesignMode; }
		}

		public virtual Manufacturer ReadFromWMI()
		{
			string manufacturer = ManufacturerReader.Read();

			// Anything not containing "dell inc", in any case, is treated as Cyberel; a null
			// reading throws and becomes Unknown.
			if(manufacturer.IndexOf("dell inc", StringComparison.InvariantCultureIgnoreCase) <= -1)
			{
				return Manufacturer.Cyberel;
			}

			return Manufacturer.Dell;
		}
		
	}
}

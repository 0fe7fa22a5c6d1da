/*
 * Describes a fan: its ID, capability flags, optional sensor link, RPM limits and speed settings.
 * The speed settings are either one fixed percentage or a three-point temperature curve. Equals
 * and GetHashCode identify a fan by FanID alone, so list lookups find the same fan whatever its
 * settings. EqualFanSetting compares the whole configuration instead. Clone builds a copy with its
 * own FanSpeedSettings instance, and SetValues copies settings into an existing fan.
 */
using System;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.ModelResources
{
	[Serializable]
	public class FanData
	{
		public FanID			FanID			{get;set;}
		public FanAttribute		FanAttributes	{get;set;}
		
		/// <summary>
		/// Nullable, so the lifted == in EqualFanSetting treats two unset sensors as matching.
		/// </summary>
		public SensorID?		AttachedToSensor{get;set;}
		public FanSpeedSettings FanSpeedSettings { get; set; }

		public ushort			MinimumRPM		{get; set;}
		public ushort			MaximumRPM		{get;set;}

		/// <summary>
		/// These mode checks and RPMvalue dereference FanSpeedSettings, so they throw if it is
		/// null. Being get-only, they are not written or read by XmlSerializer.
		/// </summary>
		public bool				IsFixedRPMSetting  { get { return FanSpeedSettings.FanSpeedMode == FanSpeedMode.Fixed; } }
		public bool				IsUseCurveSetting  { get { return FanSpeedSettings.FanSpeedMode == FanSpeedMode.Curve; } }

		/// <summary>
		/// Returns DefaultFixedRPMPerc whatever the current mode is.
		/// </summary>
		public int              RPMvalue           {get{return FanSpeedSettings.DefaultFixedRPMPerc;}}

		public FanData Clone()
		{
			var fanData = new FanData();
			
			fanData.FanAttributes = this.FanAttributes;
			fanData.FanID         = this.FanID;
			fanData.AttachedToSensor = this.AttachedToSensor;
			fanData.MaximumRPM       = this.MaximumRPM;
			// A null FanSpeedSettings stays null in the copy instead of causing a throw.
			if (this.FanSpeedSettings != null)
			{
				fanData.FanSpeedSettings = new FanSpeedSettings();
				fanData.FanSpeedSettings.DefaultFixedRPMPerc  = this.FanSpeedSettings.DefaultFixedRPMPerc;
				fanData.FanSpeedSettings.FanSpeedMode         = this.FanSpeedSettings.FanSpeedMode;
				fanData.FanSpeedSettings.FinalRPMPerc         = this.FanSpeedSettings.FinalRPMPerc;
				fanData.FanSpeedSettings.FinalTemp            = this.FanSpeedSettings.FinalTemp;
				fanData.FanSpeedSettings.InitialTemp          = this.FanSpeedSettings.InitialTemp;
				fanData.FanSpeedSettings.InitialRPMPerc       = this.FanSpeedSettings.InitialRPMPerc;
				fanData.FanSpeedSettings.MiddleRPMPerc        = this.FanSpeedSettings.MiddleRPMPerc;
				fanData.FanSpeedSettings.MiddleTemp			  = this.FanSpeedSettings.MiddleTemp;
			}

			return fanData;
		}

		/// <summary>
		/// Both this fan and Fan must already have FanSpeedSettings. Values are copied field by
		/// field, so this fan keeps its own FanSpeedSettings object rather than sharing Fan's.
		/// </summary>
		public void SetValues(FanData Fan)
		{
			this.AttachedToSensor = Fan.AttachedToSensor;
			this.FanAttributes    = Fan.FanAttributes;
			this.MaximumRPM		  = Fan.MaximumRPM;
			this.FanSpeedSettings.DefaultFixedRPMPerc = Fan.FanSpeedSettings.DefaultFixedRPMPerc;
			this.FanSpeedSettings.FanSpeedMode        = Fan.FanSpeedSettings.FanSpeedMode;
			this.FanSpeedSettings.FinalRPMPerc        = Fan.FanSpeedSettings.FinalRPMPerc;
			this.FanSpeedSettings.FinalTemp           = Fan.FanSpeedSettings.FinalTemp;
			this.FanSpeedSettings.InitialRPMPerc      = Fan.FanSpeedSettings.InitialRPMPerc;
			this.FanSpeedSettings.InitialTemp         = Fan.FanSpeedSettings.InitialTemp;
			this.FanSpeedSettings.MiddleRPMPerc       = Fan.FanSpeedSettings.MiddleRPMPerc;
			this.FanSpeedSettings.MiddleTemp          = Fan.FanSpeedSettings.MiddleTemp;
		}
		
		/// <summary>
		/// Unlike Equals, this compares configuration. The speed settings are compared only on the
		/// fields their mode uses.
		/// </summary>
		public bool EqualFanSetting(FanData Fan)
		{
			bool returnVal = this.FanAttributes    == Fan.FanAttributes &&
							 this.FanID            == Fan.FanID &&
							 this.AttachedToSensor == Fan.AttachedToSensor &&
							 this.MaximumRPM       == Fan.MaximumRPM &&
							 this.FanSpeedSettings.EqualFanSetting(Fan.FanSpeedSettings);
			return returnVal;
		}

		public override bool Equals(object obj)
		{
			// If parameter is null return false.
			if (obj == null)
			{
				return false;
			}

			// If parameter is not of the same type return false.
			if (GetType() != obj.GetType())
			{
				return false;
			}

			if (Object.ReferenceEquals(this, obj))
			{
				return true;
			}
			
			FanData fan = obj as FanData;

			// Identity is FanID alone, so two fans with the same ID but different settings are
			// equal. The reader's merge relies on this to skip a fan it already holds.
			if ((fan != null) && (this.FanID == fan.FanID))
			{
				return true;
			}

		
			return false;
		}

		public override int GetHashCode()
		{
			// Hashes only FanID to stay consistent with Equals.
			return this.FanID.GetHashCode();
		}

		public static bool operator ==(FanData fan1, FanData fan2)
		{
			// The casts to object compare references, so these null checks don't recurse into this
			// operator. A null operand makes the result false.
			if (((object)fan1 == null) || ((object)fan2 == null))
			{
				return false;
			}

			return fan1.Equals(fan2);
		}

		public static bool operator !=(FanData fan1, FanData fan2)
		{
			return !(fan1 == fan2);
		}
		
	}

	[Serializable]
	public class FanSpeedSettings
	{
		public FanSpeedMode FanSpeedMode { get; set; }

		/// <summary>
		/// One fixed-mode percentage plus the three curve percentages, each paired by name with a
		/// curve temperature below.
		/// </summary>
		public int DefaultFixedRPMPerc { get; set; }
		public int InitialRPMPerc { get; set; }
		public int MiddleRPMPerc { get; set; }
		public int FinalRPMPerc { get; set; }

		public int InitialTemp { get; set; }
		public int MiddleTemp { get; set; }
		public int FinalTemp { get; set; }

        public bool EqualFanSetting(FanSpeedSettings FanSettings)
        {
			bool returnVal = false;
			// Different modes never match. In Fixed mode only DefaultFixedRPMPerc counts, so two
			// Fixed settings at 60 are equal even if their curve points differ. Modes other than
			// Fixed and Curve give false.
			if (this.FanSpeedMode == FanSettings.FanSpeedMode)
			{
				if (this.FanSpeedMode == FanSpeedMode.Fixed)
				{ 
					returnVal = this.DefaultFixedRPMPerc == FanSettings.DefaultFixedRPMPerc;
				}
				else if (this.FanSpeedMode == FanSpeedMode.Curve)
				{
					returnVal = this.InitialRPMPerc == FanSettings.InitialRPMPerc &&
								this.InitialTemp    == FanSettings.InitialTemp	  &&
								this.MiddleRPMPerc == FanSettings.MiddleRPMPerc   &&
								this.MiddleTemp    == FanSettings.MiddleTemp	  &&
								this.FinalRPMPerc  == FanSettings.FinalRPMPerc	  &&
								this.FinalTemp     == FanSettings.FinalTemp;
				}
			}
			return returnVal;
        }
    }
}

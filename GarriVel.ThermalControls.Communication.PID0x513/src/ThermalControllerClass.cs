/*
 * Passes sensor, fan-speed and fan-mode calls to the board's ThermalAPI. While firmware is being
 * written, or when a call throws, readers return placeholder elements built from zeros and false,
 * and setters send nothing.
 */
using GarriVel.MasterIOBoard.Communication;
using GarriVel.MasterIOBoard.Communication.Core;
using GarriVel.MasterIOBoard.Communication.PID0x513;
using GarriVel.ThermalControls.Communication.Core;


namespace GarriVel.ThermalControls.Communication.PID0x513
{
	/// <summary>
	/// Summary description for ThermalControllerClass.
	/// </summary>
	public class ThermalControllerClass : ThermalController
	{
		public API API {
			get;
			set;
		}

		/// <summary>
		/// The same zeroed SensorElement comes back for a firmware write and for an exception, so
		/// callers cannot tell the two apart.
		/// </summary>
		public ThermalElement GetSensorTemperature(SensorID sensorID) {
			try {
				return (API as LightsAPI).IsWritingFirmware ? new SensorElement (0, false) : (API as ThermalAPI).ReadSensorTemperature (sensorID);
			} catch {
			}
			return new SensorElement(0, false);
		}

		public ThermalElement GetRPMFan(FanID FanID) {
			try {
				return (API as LightsAPI).IsWritingFirmware ? new FanElement (0, 0, false) : (API as ThermalAPI).ReadRPMFan (FanID);
			}
			catch {
			}
			return new FanElement(0, 0, false);
		}

		public void SetFanControlMode(FanMode FanMode) {
			try {
				if (!(API as LightsAPI).IsWritingFirmware) {
					(API as ThermalAPI).SetFanControlMode (FanMode);
				}
			}
			catch {
			}
		}

		/// <summary>
		/// Perc is forwarded here without any range check.
		/// </summary>
		public void SetFixedFanSpeed(FanID FanID, int Perc) {
			try {
				if (!(API as LightsAPI).IsWritingFirmware) {
					(API as ThermalAPI).SetFixedFanSpeed (FanID, Perc);
				}
			}
			catch {
			}
		}
	}
}

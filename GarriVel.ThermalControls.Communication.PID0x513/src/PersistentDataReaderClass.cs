/*
 * Reads the model string and thermal configuration from the board. The model read is skipped
 * during a firmware write and then returns false with an empty string. The configuration read has
 * no such check and turns any exception into ThermalConfiguration.ERROR.
 */
using GarriVel.MasterIOBoard.Communication;
using GarriVel.MasterIOBoard.Communication.Core;
using GarriVel.ThermalControls.Communication.Core;


namespace GarriVel.ThermalControls.Communication.PID0x513
{
	/// <summary>
	/// Summary description for PersistentDataReader.
	/// </summary>
	public class PersistentDataReaderClass : PersistentDataReader
	{
		public API API {
			get;
			set;
		}

		public bool ReadModelFromBoard(out string response) {
			response = "";
			try {
				if (!(API as LightsAPI).IsWritingFirmware) {
					bool received = (API as LightsAPI).ReadModel(out response);
					return received;
				}
			}
			catch {
			}
			return false;
		}

		public ThermalConfiguration ReadThermalConfigurationFromBoard() {
			try {
				return (API as ThermalAPI).ReadThermalConfiguration();
			}
			catch {
			}
			return ThermalConfiguration.ERROR;
		}
	}
}

/*
 * Reads door support from the board and sends it door-open commands, skipping the board while
 * firmware is being written. On a firmware write or any exception, OpenDoor reports false and door
 * support reports true.
 */
using GarriVel.MasterIOBoard.Communication;
using GarriVel.MasterIOBoard.Communication.Core;
using GarriVel.ThermalControls.Communication.Core;


namespace GarriVel.ThermalControls.Communication.PID0x513
{
	/// <summary>
	/// Summary description for AutomaticDoorController.
	/// </summary>
	public class AutomaticDoorControllerClass : AutomaticDoorController
	{
		public API API {
			get;
			set;
		}

		/// <summary>
		/// This value is not cached, so each read asks the board again.
		/// </summary>
		public bool SupportAutomaticDoor {
			get {
				return readAutomaticDoorSupport();
			}
		}

		public bool OpenDoor() {
			try {
				if (!(API as LightsAPI).IsWritingFirmware) {
					bool opened = (API as AutomaticDoorAPI).OpenDoor();
					return opened;
				}
			}
			catch {
			}
			return false;
		}

		private bool readAutomaticDoorSupport() {
			try {
				if (!(API as LightsAPI).IsWritingFirmware) {
					return (API as AutomaticDoorAPI).SupportAutomaticDoor;
				}
			}
			catch {
			}
			return true;
		}
	}
}

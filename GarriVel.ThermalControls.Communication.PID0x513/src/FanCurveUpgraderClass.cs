/*
 * Streams a fan curve from a text file to the board and reports the stored fan-curve version.
 * WriteFanCurve reads only the file's first line as hex and sends it in blocks of eight bytes
 * between WriteStart and WriteFinished. It then requests a persistent-data reset and succeeds only
 * if the board answers Ready. Any failure returns false.
 */
using System.IO;
using GarriVel.MasterIOBoard.Communication;
using GarriVel.MasterIOBoard.Communication.Core;
using GarriVel.ThermalControls.Communication.Core;


namespace GarriVel.ThermalControls.Communication.PID0x513
{
	/// <summary>
	/// Summary description for FanCurveUpgraderClass.
	/// </summary>
	internal class FanCurveUpgraderClass : FanCurveUpgrader
	{
		public string FanCurveDataFile {
			get;
			set;
		}

		public API API {
			get;
			set;
		}

		public bool WriteFanCurve() {
			try {
				if ((API as LightsAPI).IsWritingFirmware) {
					return false;
				}
				if (!File.Exists(FanCurveDataFile)) {
					return false;
				}
				bool commandOK = true;
				StreamReader streamReader = null;
				try {
					streamReader = new StreamReader (FanCurveDataFile);
				}
				catch {
					commandOK = false;
				}
				if (commandOK) {
					try {
						string fanCurve;
						commandOK = true;
						if ((fanCurve = streamReader.ReadLine()) != null) {
							int idx = 0;
							while (idx < fanCurve.Length && commandOK != false) {
								commandOK = (API as LightsAPI).WriteStart(DataID.THERMAL);
								if (!commandOK) {
									break;
								}
								string str;
								int j = 1;
								const int sizePollOrBlockByBlockData = 8;
								// Byte 0 stays zero and bytes 1 to 8 carry data. For example, a
								// 20-character line gives one full block, then a block with only
								// bytes 1 and 2 set and the rest zero.
								byte[] pollData = new byte[sizePollOrBlockByBlockData + 1];
								while (j <= sizePollOrBlockByBlockData && commandOK != false) {
									str = fanCurve.Substring (idx, 2);
									pollData [j] = byte.Parse (str, System.Globalization.NumberStyles.AllowHexSpecifier);
									idx = idx + 2;
									// The inner loop stops once the line is used up. An odd-length
									// line makes Substring throw, and the catch turns that into
									// false.
									commandOK = idx < fanCurve.Length;
									j++;
								}
								commandOK = (API as LightsAPI).SendCommand(pollData);
							} // while (idx < fanCurve.Length && commandOK != false)
						} // if ((fanCurve = streamReader.ReadLine()) != null)
						(API as LightsAPI).WriteFinished();
						commandOK = commandOK != false;
					}
					catch {
						commandOK = false;
					}
				} // if (commandOK)
				if (streamReader != null) {
					streamReader.Close();
				}
				if (!commandOK) {
					return false;
				}
				commandOK = (API as LightsAPI).SendResetCommand(ResetModifiers.PersistentData) == DeviceStatus.Ready;
				return commandOK;
			}
			catch {
			}
			return false;
		}

		public int GetFanCurveVersion() {
			int version = -1;
			(API as FanCurveAPI).GetFanCurveDataVersion(out version);
			// Values of 255 or more become -1, while 3 stays 3. This method has no catch, so API
			// exceptions reach the caller.
			return version >= byte.MaxValue ? -1 : version;
		}
	}
}

using System;
using System.IO;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.PID0x522.Classes
{
    /// <summary>
    /// This class does the firmware upgrade.
    /// </summary>
    /// <remarks>
    /// Do not Save, Load, or Set the Pulse state as these should never be executed during a firmware upgrade. <br/>
    /// If there is a failure during  the programming process, the device will NOT enter bootload mode. The device is left <br/>
    /// in HID mode so that the GetCommandStatus function can provide the user with specific information as to the cause of <br/>
    /// the upgrade failure.
    /// </remarks>
    public class FirmwareUpgraderClass : GarriVel.GalraLix.Communication.FirmwareUpgrader
    {
        /// <summary>
        /// Firmware files inside this path.
        /// </summary>
        public string FirmwareFilesPath { get; set; }


        /// <summary>
        /// The API used in the firmware upgrade.
        /// </summary>
        public LightsAPI API { get; set; }


        /// <summary>
        /// Writes the firmware to the device.
        /// </summary>
        /// <param name="verify">Verify the firmware update by calculating the device CRC when the firmware update is complete.</param>
        /// <returns>True if successful, false on failure.</returns>
        public bool WriteFirmware(bool verify)
        {
            // This refuses to start a second write while one is in progress.
            if (API.IsWritingFirmware) // Not yet completed.
                return false;

            if (string.IsNullOrEmpty(FirmwareFilesPath))
                return false;

            // LatestFirmwareFile returns "" when nothing matches, and File.Exists("") is false, so
            // this also covers the no-file case.
            string filename = LatestFirmwareFile();
            if (!File.Exists(filename)) return false;

            return API.WriteFirmware(filename, verify);
        }


        /// <summary>
        /// Found latest firmware filename.
        /// </summary>
        /// <returns>Firmware Filename</returns>
        public string LatestFirmwareFile()
        {
            // This gives "0522", so the pattern is FW?_0522_*.HEX, searched in all subfolders.
            string productID = string.Format("{0:X4}", DeviceSettings.ProductId);
            String filePrefix = string.Format("FW?_{0}_*.{1}", productID, "HEX");

            String[] fileRev = Directory.GetFiles(FirmwareFilesPath, filePrefix, System.IO.SearchOption.AllDirectories);
            if (fileRev.Length == 0) return "";      // Nothing Found.

            int majorVersion = 0;
            string result = "";

            foreach (string ss in fileRev)
            {
                try
                {
                    string filenameWithoutExtension = Path.GetFileNameWithoutExtension(ss);
                    // The version is the text after the last underscore of the name, read as a
                    // decimal integer. Example: FW1_0522_17.HEX gives 17.
                    int Versionidx = filenameWithoutExtension.LastIndexOf('_');

                    int TempVer;
                    if (int.TryParse(filenameWithoutExtension.Substring(Versionidx + 1), out TempVer))
                    {
                        // Strictly greater means the first file found wins a tie, and versions of
                        // 0 or less are never picked.
                        if (TempVer > majorVersion)
                        {
                            majorVersion = TempVer;
                            result = ss;
                        }
                    }
                }
                catch
                {
                    // A bad name is skipped, so one odd file does not stop the search.
                    continue;
                }
            }

            return result;
        }
    }
}

/*
 * Finds the newest firmware HEX file for product 0518 under FirmwareFilesPath and hands it to the
 * LightsAPI to flash. WriteFirmware refuses while firmware is already being written or when no
 * path is set, and then picks the file through LatestFirmwareFile. An empty result from that
 * search fails the File.Exists check, so nothing is sent.
 */
using System;
using System.IO;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.PID0x518.Classes
{
    public class FirmwareUpgraderClass: FirmwareUpgrader
    {
        public string FirmwareFilesPath { get; set; }

        public LightsAPI API { get; set; }

        public bool WriteFirmware(bool verify)
        {
            if (API.IsWritingFirmware)
            {
                return false;
            }

            if (string.IsNullOrEmpty(FirmwareFilesPath))
            {
                return false;
            }

            string file = LatestFirmwareFile();

            if (!File.Exists(file))
            {
                return false;
            }

            return API.WriteFirmware(file, verify);
        }

        public string LatestFirmwareFile() 
        {
            // 0x518 formatted as four hex digits gives 0518, so the pattern becomes
            // FW?_0518_*.HEX, searched in every subfolder.
            string pid = string.Format("{0:X4}", 0x518);
            string pattern = string.Format("FW?_{0}_*.{1}", pid, "HEX");
            string[] files = Directory.GetFiles(FirmwareFilesPath, pattern, SearchOption.AllDirectories);

            if (files.Length == 0)
            {
                return "";
            }

            int latestFirmwareVersion = 0;
            string latestFirmwareFile = "";

            foreach (string file in files)
            {
                try
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    int lastUnderScoreIndex = name.LastIndexOf('_');
                    int version;

                    // The version is the text after the last underscore, so FW1_0518_12.HEX yields
                    // 12. Only a strictly greater value replaces the pick, so the first file found
                    // with the top version wins, and versions of zero or less are never chosen.
                    if (int.TryParse(name.Substring(lastUnderScoreIndex + 1),  out version) &&
                        version > latestFirmwareVersion)
                    {
                        latestFirmwareVersion = version;
                        latestFirmwareFile = file;
                    }
                }
                catch 
                {
                }
            }

            return latestFirmwareFile;
        }

    }
}

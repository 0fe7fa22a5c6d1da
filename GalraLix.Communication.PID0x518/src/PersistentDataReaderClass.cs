/*
 * Reads the model name and firmware version from the board through LightsAPI, answering false with
 * an empty name or version -1 while firmware is being written. The two light color checks return
 * false whatever the input, so callers see the colors as unreadable.
 */
using System.Collections.Generic;
using GarriVel.GalraLix.Communication.Core.Classes;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.PID0x518.Classes
{
    public class PersistentDataReaderClass: PersistentDataReader
    {
        public LightsAPI API { get; set; }

        public bool ReadModelFromBoard(out string response)
        {
            if (API.IsWritingFirmware)
            {
                response = "";
                return false;
            }

            return API.ReadModel(out response);
        }

        public bool GetFirmwareVersion(out int version)
        {
            if (API.IsWritingFirmware)
            {
                version = -1;
                return false;
            }

            return API.GetFirmwareVersion(out version);
        }

        public bool DefaultLigthsAreEqualTo(List<uint> data)
        {
            return false;
        }

        public bool CanReadLigthsColors()
        {
            return false;
        }

    }
}

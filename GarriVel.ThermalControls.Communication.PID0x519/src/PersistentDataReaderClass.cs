/*
 * Reads the model string and the thermal configuration from the board through the API. Exceptions
 * become a false result or the ERROR configuration.
 */
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication;
using GarriVel.MasterIOBoard.Communication.Core;

namespace GarriVel.ThermalControls.Communication.PID0x519.Classes
{
    public class PersistentDataReaderClass : PersistentDataReader
    {
        #region Implementation of PersistentDataReader

        public API API { get; set; }

        public bool ReadModelFromBoard(out string response)
        {
            // Set first so the out value is assigned even on the early returns.
            response = "";
            try
            {
                if (API.IsWritingFirmware)
                {
                    return false;
                }

                return API.ReadModel(out response);
                
            }
            catch { }

            return false;
        }

        public ThermalConfiguration ReadThermalConfigurationFromBoard()
        {
            // Unlike the model read, this does not check for a firmware write in progress.
            try
            {
                return API.ReadThermalConfiguration();
            }
            catch { }

            return ThermalConfiguration.ERROR;
        }

        #endregion
    }
}

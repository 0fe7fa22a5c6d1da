/*
 * Reads fan speeds and sensor temperatures and sets the fan mode and fixed fan speed through the
 * board API. Reads return zero-valued elements marked false while firmware is being written or
 * when the API throws. The setters do nothing in the same cases.
 */
using GarriVel.MasterIOBoard.Communication;
using GarriVel.ThermalControls.Communication;
using GarriVel.MasterIOBoard.Communication.Core;

namespace GarriVel.ThermalControls.Communication.PID0x519.Classes
{
    public class ThermalControllerClass : ThermalController
    {
        public API API { get; set; }

        public ThermalElement GetRPMFan(FanID FanID)
        {
            try
            {
                // FanElement(0,0,false) is the placeholder the caller gets instead of a board
                // reading.
                if (API.IsWritingFirmware) {
                    return new FanElement(0,0,false);
                }
                
                return API.ReadRPMFan(FanID);                

            }
            catch { }
   
            return new FanElement(0,0,false);

        }

        public void SetFanControlMode(FanMode FanMode)
        {
            try
            {
                if (!API.IsWritingFirmware)
                {
                    API.SetFanControlMode(FanMode);
                }
            }
            catch { }
        }

        /// <summary>
        /// Perc is handed to the API as given.
        /// </summary>
        public void SetFixedFanSpeed(FanID FanID, int Perc)
        {
            try
            {
                if (!API.IsWritingFirmware)
                {
                    API.SetFixedFanSpeed(FanID, Perc);
                }
            }
            catch { }
        }
        

        #region Implementation of ThermalController
        public ThermalElement GetSensorTemperature(SensorID sensorID)
        {
            try
            {
                // The firmware check and the board read share one expression. An exception from
                // either falls through to the same zero-valued element.
                return API.IsWritingFirmware ? new SensorElement(0,false) : 
                                               API.ReadSensorTemperature(sensorID);                
            }
            catch { }

            return new SensorElement(0,false);
            
        }

        #endregion
    }
}

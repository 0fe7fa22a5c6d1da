/*
 * Wraps the shared board API for door-support queries and door opening. It returns false without
 * calling the board while a firmware write is in progress, and false when the open call throws.
 */
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.Communication.PID0x519.Classes
{
    public class AutomaticDoorControllerClass : AutomaticDoorController
    {
        public API API { get; set; }

        /// <summary>
        /// Not cached: each read asks the board again.
        /// </summary>
        public bool SupportAutomaticDoor
        {
            get
            {
                return readAutomaticDoorSupport();
            }
        }

        public bool OpenDoor()
        {                        
            try
            {
                if (API.IsWritingFirmware)
                {
                    return false;
                }

                // The board's own result is passed through unchanged.
                return API.OpenDoor();                
            }
            catch { }

            return false;
        }
        
        private bool readAutomaticDoorSupport()
        {            
            try
            {
                if (API.IsWritingFirmware)
                {
                    return false;
                }

                bool supported = API.SupportAutomaticDoor;

                return supported;
                
            }
            catch { }

            return true;
        }       

        
    }
}

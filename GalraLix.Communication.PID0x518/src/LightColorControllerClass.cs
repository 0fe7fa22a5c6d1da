/*
 * Plays a visualization: the timing goes first, then every command, then a start command that is
 * sent only when all earlier steps succeeded. A failed timing command sends nothing more.
 */
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.PID0x518.Classes
{
    public class LightColorControllerClass: LightColorController
    {
        public LightsAPI API { get; set; }

        public bool SetVisualization(VisualizationData data)
        {
            if (API.IsWritingFirmware)
            {
                return false;
            }

            bool result = API.SendTimingCommand(data.Tempo);

            if (!result)
            {
                return false;
            }

            foreach (byte[] cmd in data.Commands)
            {
                result &= API.SendCommand(cmd);
            }

            return result && API.SendStartCommand(data.OverridePowerStatus);
        }
    }
}

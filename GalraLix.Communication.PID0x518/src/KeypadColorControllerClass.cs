/*
 * Sends keypad color commands over the LightsAPI, and refuses to act while firmware is being
 * written.
 */
using System.Linq;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.PID0x518.Classes
{
    public class KeypadColorControllerClass: KeypadColorController
    {
        public LightsAPI API { get; set; }

        public bool WriteRealTimeColor(DataID id, VisualizationData data)
        {
            if (API.IsWritingFirmware)
            {
                return false;
            }

            bool result = true;
            bool first = true;

            // Each command is preceded by WriteStart. A refused start stops the loop and returns
            // false without WriteFinished, while a failed send is remembered and the loop goes on.
            // With no commands, WriteFinished is still called.
            foreach (byte[] cmd in data.Commands)
            {
                if (!API.WriteStart(id))
                {
                    first = false;
                    break;
                }

                result &= API.SendCommand(cmd, 5000);
            }

            return result && first? API.WriteFinished() : false;
        }

        public bool SetRealTimeColor(VisualizationData data)
        {
            return !API.IsWritingFirmware &&
                   data.Commands.Aggregate(true, (current, cmd) => current & API.SendCommand(cmd, 5000));
        }
    }
}

/*
 * Stores the model, visualizations and dimming settings on the board through LightsAPI. Each write
 * returns false without touching the board while firmware is being written.
 */
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.PID0x518.Classes
{
    public class PersistentDataWriterClass: PersistentDataWriter
    {
        private const byte NoDimLigthsOnBatteryPerc = 100;

        public LightsAPI API { get; set; }

        public bool WriteModel(string modelName)
        {
            return !API.IsWritingFirmware && API.WriteModel(modelName);
        }

        public bool WriteVisualization(DataID id, VisualizationData data)
        {
            if (API.IsWritingFirmware)
            {
                return false;
            }

            bool result = true;
            bool first = true;

            // As in the keypad controller, every command needs its own WriteStart. A refused start
            // aborts without WriteFinished, and WriteFinished runs only when all sends succeeded,
            // even for an empty command list.
            foreach (byte[] cmd in data.Commands)
            {
                if (!API.WriteStart(id))
                {
                    first = false;
                    break;
                }

                result &= API.SendCommand(cmd);
            }

            return result && first ? API.WriteFinished() : false;
        }

        public bool ClearVisualization(DataID id)
        {
            if (API.IsWritingFirmware)
            {
                return false;
            }

            return API.ClearVisualization(id);
        }

        public bool SetDimligths(bool dimligthsonbattery, DimLigthsMode mode, int Brightness)
        {
            if (API.IsWritingFirmware)
            {
                return false;
            }

            // With dimming on battery turned off, Brightness is ignored and the fixed 100 of
            // NoDimLigthsOnBatteryPerc is sent instead.
            if (dimligthsonbattery)
            {
                return API.SetDimligths(mode, Brightness);
            }

            return API.SetDimligths(mode, NoDimLigthsOnBatteryPerc);
        }
    }
}

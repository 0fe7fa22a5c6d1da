/*
 * Presents the M18x keypad device with product id 0518, whose writes first connect and reset
 * through the base class before handing the work to the controllers ObjectFactory assigns. Its own
 * keypad color calls delegate to the KeypadColorController property.
 */
using GarriVel.GalraLix.Communication.Core.Classes;
using GarriVel.CommandCenter.Tools.Classes;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.PID0x518.Classes
{
    public class GalraLixCapableDeviceClass: GalraLixCapableDeviceBase, GalraLixCapableDevice, KeypadColorController
    {
        public GarriVel.GalraLix.Communication.Core.ModelParser ModelParser { get; set; }

        public DeviceType DeviceType { get { return DeviceType.Keypad; } }

        public string ProductId { get { return string.Format("{0:X4}", 0x518); } }

        public string Model { get { return "M18x"; } }

        public string Description { get { return string.Format("{0} {1}", Model, DeviceType); } }

        public bool IsPresent { get; set; }

        public bool IsInstalled { get; set; }

        public KeypadColorController KeypadColorController { get; set; }

        public bool WriteModel(string modelName)
        {
            // Each step runs only if the previous one succeeded, and ModelParser turns the model
            // name into a code before PersistentDataWriter stores it.
            return ConnectIfNeeded() && Reset(ResetModifiers.Vga) &&
                   PersistentDataWriter.WriteModel(ModelParser.ModelCodeFor(modelName));
        }

        public bool WriteRealTimeColor(DataID id, VisualizationData data)
        {
            // The reset uses the transition type of the data, and the write waits 20 ms after that
            // reset.
            bool result = ConnectIfNeeded() && Reset(data.TransitionType);

            if (!result)
            {
                return false;
            }

            System.Threading.Thread.Sleep(20);

            return KeypadColorController.WriteRealTimeColor(id, data);
        }

        public bool SetRealTimeColor(VisualizationData data)
        {
            return ConnectIfNeeded() && KeypadColorController.SetRealTimeColor(data);
        }
    }
}

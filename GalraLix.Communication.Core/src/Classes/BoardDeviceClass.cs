using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.GalraLix.Communication.Core.Classes
{
    /// <summary>
    /// A lighting device on one of the boards that have no driver of their own beside GalraLix.Communication.PID0x518's
    /// controllers (0x511 ... 0x522, XPS). A mainboard's model is the computer's: the one the
    /// installer recorded, else WMI's, written without spaces or dashes as the model data names
    /// it ("Area-51" is Area51).
    /// </summary>
    public class BoardDeviceClass : GalraLixCapableDeviceBase, GalraLixCapableDevice
    {
        private readonly ushort productId;

        public BoardDeviceClass(ushort productId, DeviceType deviceType)
        {
            this.productId = productId;
            DeviceType = deviceType;
        }

        public string ProductId { get { return string.Format("{0:X4}", productId); } }

        public DeviceType DeviceType { get; private set; }

        public string Model
        {
            get
            {
                string model = ModelProvider.FromRegistry ?? ModelProvider.FromWMI ?? "";
                return model.Replace("-", "").Replace(" ", "");
            }
        }

        public string Description { get { return string.Format("{0} {1}", Model, DeviceType); } }

        public bool IsPresent { get; set; }

        public bool IsInstalled { get; set; }
    }
}

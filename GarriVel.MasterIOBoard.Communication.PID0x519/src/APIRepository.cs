namespace GarriVel.MasterIOBoard.Communication.PID0x519
{
    /// <summary>
    /// The board API of the thermal board of GarriVel.ThermalControls.Communication.PID0x519: GarriVel.MasterIOBoard.Communication.PID0x513's API for product ID 0x519.
    /// </summary>
    public class APIRepository : PID0x513.APIRepository
    {
        public APIRepository() : base(0x519)
        {
        }
    }
}

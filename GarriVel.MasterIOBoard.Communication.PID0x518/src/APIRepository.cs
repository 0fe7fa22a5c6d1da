namespace GarriVel.MasterIOBoard.Communication.PID0x518
{
    /// <summary>
    /// The board API of the keypad board (GalraLix.Communication.PID0x518): GarriVel.MasterIOBoard.Communication.PID0x513's API for product ID 0x518.
    /// </summary>
    public class APIRepository : PID0x513.APIRepository
    {
        public APIRepository() : base(0x518)
        {
        }
    }
}

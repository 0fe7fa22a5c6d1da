namespace GarriVel.MasterIOBoard.Communication.PID0x518
{
    /// <summary>
    /// The board API of the keypad board (002): 007's API for product ID 0x518.
    /// </summary>
    public class APIRepository : PID0x513.APIRepository
    {
        public APIRepository() : base(0x518)
        {
        }
    }
}

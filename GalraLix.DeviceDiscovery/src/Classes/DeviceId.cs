/*
 * Holds the product ID strings that DeviceRepositoryClass compares against a setup info's
 * ProductId to choose a device repository; in most pairs the 0xxx and 8xxx forms lead to the same
 * repository.
 */
namespace GarriVel.GalraLix.DeviceDiscovery.Classes
{
    public class DeviceId
    {
        public const string ID_0511 = "0511";
        public const string ID_0512 = "0512";
        public const string ID_8512 = "8512";				
        public const string ID_0513 = "0513";
        public const string ID_8513 = "8513";
        public const string ID_0514 = "0514";
        public const string ID_8514 = "8514";
        public const string ID_0515 = "0515";
        public const string ID_0516 = "0516";
        public const string ID_0518 = "0518";
        public const string ID_8518 = "8518";
        public const string ID_0519 = "0519";
        public const string ID_0520 = "0520";        
        public const string ID_8520 = "8520";
		public const string ID_0521 = "0521";
		public const string ID_8521 = "8521";
		public const string ID_0522 = "0522";
        public const string ID_8522 = "8522";

		/// <summary>
		/// Matched as an exact, case-sensitive string by the switch in DeviceRepositoryClass, so a
		/// reader reporting "000a" finds no repository.
		/// </summary>
		public const string XPS = "000A";
    }
}

/*
 * Binds the native status query through P/Invoke, which returns two bytes through out parameters.
 */
using System.Runtime.InteropServices;

namespace GarriVel.Tools.CCMadDog.COM
{
    public class MadDogAPIMap
    {
        [DllImport("MDDL.dll", CharSet = CharSet.Auto)]
        public static extern int MDDL_GetAlienKBSMStatus(out byte byKB, out byte bySM);
    }
}

/*
 * Saves a profile to the named file and returns whether it succeeded.
 */
namespace GarriVel.Keypad.Domain
{
    public interface ProfileWriter
    {
        bool SaveTo(Profile profile, string fileName);
    }
}

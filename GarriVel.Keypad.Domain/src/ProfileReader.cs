/*
 * Loads a profile from the named file.
 */
namespace GarriVel.Keypad.Domain
{
    public interface ProfileReader
    {
        Profile LoadFrom(string fileName);
    }
}

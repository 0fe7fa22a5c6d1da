/*
 * Imports a profile and returns whether it succeeded.
 */
namespace GarriVel.Keypad.Domain
{
    public interface ProfileImporter
    {
        bool Import();
    }
}

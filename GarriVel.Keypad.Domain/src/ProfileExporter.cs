/*
 * Exports the given profile.
 */
namespace GarriVel.Keypad.Domain
{
    public interface ProfileExporter
    {
        void Export(Profile profile);
    }
}

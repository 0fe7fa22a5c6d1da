/*
 * Creates the default profile template.
 */
namespace GarriVel.Keypad.Domain
{
    public interface ProfileCreator
    {
        Profile CreatedDefaultProfileTemplate();
    }
}

/*
 * Contract for producing a copy of a special key action.
 */
namespace GarriVel.Keypad.Domain
{
    public interface ActionCopier
    {
        SpecialKeysAction Copy(SpecialKeysAction action);
    }
}

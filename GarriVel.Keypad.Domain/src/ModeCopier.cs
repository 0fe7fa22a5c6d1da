/*
 * Contract for producing a copy of a mode.
 */
namespace GarriVel.Keypad.Domain
{
    public interface ModeCopier
    {
        ModeData Copy(ModeData mode);
    }
}

/*
 * Adds a settable being-processed flag to special key data.
 */
namespace GarriVel.Keypad.Domain
{
    public interface ProcessableSpecialKeysData : SpecialKeysData
    {
        bool IsBeingProcessed { get;  set; }
    }
}

/*
 * Describes a mode passed to SetMode as a named integer value.
 */
namespace GarriVel.CC_PlugIn
{
    public interface IPlugInMode
    {
        string ValueName { get; }

        int Value { get; }

    }
}

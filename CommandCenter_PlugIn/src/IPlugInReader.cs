/*
 * Exposes a PlugInCollection of plug-ins together with a ReadPlugIns method that returns a bool.
 */
namespace GarriVel.CC_PlugIn
{
    public interface IPlugInReader
    {
        PlugInCollection PlugIns { get; }

        bool ReadPlugIns();
    }
}

/*
 * Contract for a start/stop watcher that raises events carrying GadgetData when gadgets are added
 * or removed.
 */
using GarriVel.ThermalControls.Tools.Classes;
namespace GarriVel.ThermalControls.Tools
{
    public delegate void GadgetEntryEventHandler(GadgetData data);
    public interface GadgetSentinel
    {
        void Start();
        void Stop();
        event GadgetEntryEventHandler GadgetAdded;
        event GadgetEntryEventHandler GadgetRemoved;
    }
}

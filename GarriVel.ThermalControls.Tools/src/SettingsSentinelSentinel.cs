/*
 * Contract for a start/stop watcher that raises a parameterless event when settings change.
 */
namespace GarriVel.ThermalControls.Tools
{
    public delegate void SettingsEntryEventHandler();
    public interface SettingsSentinelSentinel
    {
        void Start();
        void Stop();
        event SettingsEntryEventHandler SettingsChanged;
    }
}

using System;
using System.Threading;

namespace GarriVel.ThermalControls.Tools.Classes
{
    /// <summary>
    /// Tells the thermal controller whether it may act on its profiles by itself: the plug-in
    /// disables that while its page is shown and enables it again when hidden.
    /// </summary>
    public class ThermalNamedEvents
    {
        public const string EnableProfilesEvent = "ENABLE_THERMAL_PROFILES";
        public const string DisableProfilesEvent = "DISABLE_THERMAL_PROFILES";

        public void Enable()
        {
            set(EnableProfilesEvent);
        }

        public void Disable()
        {
            set(DisableProfilesEvent);
        }

        internal static void set(string name)
        {
            using (var namedEvent = new EventWaitHandle(false, EventResetMode.AutoReset, name))
            {
                namedEvent.Set();
            }
        }
    }

    /// <summary>
    /// Raises ThermalControllerLoaded and ThermalControllerActiveProfileChanged when the thermal
    /// controller sets the named events of the same meaning, watched between StartMonitoring and
    /// StopMonitoring on a background thread.
    /// </summary>
    public class ThermalEventManager
    {
        public const string ControllerLoadedEvent = "THERMAL_CONTROLLER_LOADED";
        public const string ActiveProfileChangedEvent = "THERMAL_CONTROLLER_ACTIVE_PROFILE_CHANGED";

        private readonly ManualResetEvent stop = new ManualResetEvent(false);
        private Thread thread;

        public event EventHandler ThermalControllerLoaded;
        public event EventHandler ThermalControllerActiveProfileChanged;

        public void StartMonitoring()
        {
            if (thread != null) return;
            stop.Reset();
            thread = new Thread(watch) { IsBackground = true };
            thread.Start();
        }

        public void StopMonitoring()
        {
            if (thread == null) return;
            stop.Set();
            thread.Join();
            thread = null;
        }

        private void watch()
        {
            using (var loaded = new EventWaitHandle(false, EventResetMode.AutoReset, ControllerLoadedEvent))
            using (var changed = new EventWaitHandle(false, EventResetMode.AutoReset, ActiveProfileChangedEvent))
            {
                var handles = new WaitHandle[] { stop, loaded, changed };
                int index;
                while ((index = WaitHandle.WaitAny(handles)) != 0)
                {
                    EventHandler handler = index == 1 ? ThermalControllerLoaded : ThermalControllerActiveProfileChanged;
                    if (handler != null) handler(this, EventArgs.Empty);
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Garrivel.CommandCenter.Tools;

namespace GarriVel.AlienFusion.Domain.impl
{
    /// <summary>
    /// Reports Windows' power notifications (WM_POWERBROADCAST) that reach the window of the given
    /// screen: power-setting changes it registers for, and power-status changes.
    /// </summary>
    public class SettingsWatcher : ISettingsWatcher
    {
        private const int WM_POWERBROADCAST = 0x218, PBT_APMPOWERSTATUSCHANGE = 0xA, PBT_POWERSETTINGCHANGE = 0x8013;
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        private static readonly Dictionary<Settings, Guid> notifications = new Dictionary<Settings, Guid> {
            { Settings.BatteryRemaining, new Guid("a7ad8041-b45a-4cae-87a3-eecbb468a9e1") },
            { Settings.PowerSource, new Guid("5d3e9a59-e9d5-4b00-a6bd-ff34ff516548") },
            { Settings.Personality, PowrProf.GUID_POWERSCHEME_PERSONALITY } };

        [DllImport("user32.dll")] private static extern IntPtr RegisterPowerSettingNotification(IntPtr recipient, ref Guid setting, int flags);
        [DllImport("user32.dll")] private static extern bool UnregisterPowerSettingNotification(IntPtr handle);

        private readonly IWindow window;
        private readonly Dictionary<Settings, SettingChangedCallback> callbacks = new Dictionary<Settings, SettingChangedCallback>();
        private readonly List<IntPtr> registrations = new List<IntPtr>();
        private bool hooked, running;

        public SettingsWatcher(IWindow window)
        {
            this.window = window;
        }

        public void add(Settings setting, SettingChangedCallback callback)
        {
            SettingChangedCallback existing;
            callbacks[setting] = callbacks.TryGetValue(setting, out existing) ? existing + callback : callback;
        }

        /// <summary>Does nothing while the screen is not in a window.</summary>
        public void start()
        {
            IntPtr handle = window.CoreHandle;
            if (running || handle == IntPtr.Zero)
                return;
            if (!hooked)
                window.RegisterEventHandler(handle, windowMessage);
            hooked = true;
            foreach (Settings setting in callbacks.Keys)
            {
                Guid guid;
                if (notifications.TryGetValue(setting, out guid))
                    registrations.Add(RegisterPowerSettingNotification(handle, ref guid, DEVICE_NOTIFY_WINDOW_HANDLE));
            }
            running = true;
        }

        public void stop()
        {
            foreach (IntPtr registration in registrations)
                UnregisterPowerSettingNotification(registration);
            registrations.Clear();
            running = false;
        }

        /// <summary>lParam of a power-setting change points to a POWERBROADCAST_SETTING: the
        /// setting's GUID, the data length, then the data (a DWORD for the watched settings).</summary>
        private IntPtr windowMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (!running || msg != WM_POWERBROADCAST)
                return IntPtr.Zero;
            if (wParam.ToInt32() == PBT_APMPOWERSTATUSCHANGE)
                fire(Settings.PowerStatusChange, 0);
            else if (wParam.ToInt32() == PBT_POWERSETTINGCHANGE && lParam != IntPtr.Zero)
            {
                var guid = (Guid)Marshal.PtrToStructure(lParam, typeof(Guid));
                int value = Marshal.ReadInt32(lParam, 16) >= 4 ? Marshal.ReadInt32(lParam, 20) : 0;
                foreach (KeyValuePair<Settings, Guid> notification in notifications)
                    if (notification.Value == guid)
                        fire(notification.Key, value);
            }
            return IntPtr.Zero;
        }

        private void fire(Settings setting, int value)
        {
            SettingChangedCallback callback;
            if (callbacks.TryGetValue(setting, out callback))
                callback(new PowerBroadcastSetting { Setting = setting, CurrentIndex = value });
        }

        private class PowerBroadcastSetting : IPowerBroadcastSetting
        {
            public Settings Setting { get; set; }
            public int CurrentIndex { get; set; }
        }
    }
}

namespace GarriVel.AlienFusion.Domain
{
    /// <summary>The power notifications a settings watcher can report.</summary>
    public enum Settings
    {
        BatteryRemaining,
        PowerSource,
        Personality,
        PowerStatusChange
    }

    /// <summary>The value a power notification carries.</summary>
    public interface IPowerBroadcastSetting
    {
        Settings Setting { get; }
        int CurrentIndex { get; }
    }

    public delegate void SettingChangedCallback(IPowerBroadcastSetting setting);

    /// <summary>Calls back on the power notifications added to it, between start() and stop().</summary>
    public interface ISettingsWatcher
    {
        void add(Settings setting, SettingChangedCallback callback);
        void start();
        void stop();
    }
}

namespace Garrivel.CommandCenter.Tools
{
    using System;

    /// <summary>The signature of a window's message hook (HwndSourceHook).</summary>
    public delegate IntPtr WindowEventHandler(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled);

    /// <summary>A plug-in screen that lets others hook the messages of its host window.</summary>
    public interface IWindow
    {
        IntPtr CoreHandle { get; }
        void RegisterEventHandler(IntPtr handle, WindowEventHandler function);
    }
}

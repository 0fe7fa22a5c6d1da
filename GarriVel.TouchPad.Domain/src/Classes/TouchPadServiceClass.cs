using System.Collections.Generic;
using TouchPadDriver;

namespace GarriVel.TouchPad.Domain.Classes
{
    /// <summary>
    /// Reads the settings from the touch pad driver and makes the commands that change them.
    /// Nothing reaches the driver until a command executes.
    /// </summary>
    public class TouchPadServiceClass : TappingService, SensitivityService, VirtualScrollingService
    {
        public TouchPadDevice Device { get; set; }

        int get(string setting) { return Device.GetValue(setting); }

        bool isOn(string setting) { return get(setting) != 0; }

        EquatableCommand set(string setting, int value)
        {
            return new SettingCommand { Device = Device, Setting = setting, Value = value };
        }

        EquatableCommand set(string setting, bool value) { return set(setting, value ? 1 : 0); }

        #region TappingService

        public bool IsTapEnabled { get { return (get("TapFlags") & 1) != 0; } }
        public bool IsDragEnabled { get { return (get("TapFlags") & 2) != 0; } }
        public bool IsDragLockEnabled { get { return (get("TapFlags") & 4) != 0; } }
        public bool IsDisabledIfMouseAttached { get { return isOn("DisableIfMouseAttached"); } }

        public EquatableCommand newCommandToSetTappingSettingsWith(Dictionary<int, bool> flags)
        {
            int tapFlags = 0;
            foreach (KeyValuePair<int, bool> flag in flags)
                if (flag.Value) tapFlags |= flag.Key;
            return set("TapFlags", tapFlags);
        }

        public EquatableCommand newCommandToSetIsDisabledIfMouseAttachedWith(bool value) { return set("DisableIfMouseAttached", value); }
        #endregion

        #region SensitivityService

        public int ContactArea { get { return get("ContactArea"); } }
        public int FingerPressure { get { return get("FingerPressure"); } }

        public EquatableCommand newCommandToSetContactAreaWith(int value) { return set("ContactArea", value); }
        public EquatableCommand newCommandToSetFingerPressureWith(int value) { return set("FingerPressure", value); }
        #endregion

        #region VirtualScrollingService

        public bool IsEnabledVerticalScrolling { get { return isOn("VerticalScrolling"); } }
        public bool IsEnabledHorizontalScrolling { get { return isOn("HorizontalScrolling"); } }
        public bool IsEnabledCoasting { get { return isOn("Coasting"); } }
        public bool IsEnabledEdgeMotion { get { return isOn("EdgeMotion"); } }
        public bool IsEnabledChiralMotion { get { return isOn("ChiralMotion"); } }
        public bool ScrollItemUnderPointer { get { return isOn("ScrollItemUnderPointer"); } }
        public int ScrollingSpeed { get { return get("ScrollingSpeed"); } }
        public int VerticalScrollSize { get { return get("VerticalScrollSize"); } }
        public int HorizontalScrollSize { get { return get("HorizontalScrollSize"); } }

        public EquatableCommand newCommandToSetIsEnabledVerticalScrollingWith(bool value) { return set("VerticalScrolling", value); }
        public EquatableCommand newCommandToSetIsEnabledHorizontalScrollingWith(bool value) { return set("HorizontalScrolling", value); }
        public EquatableCommand newCommandToSetIsEnabledCoastingWith(bool value) { return set("Coasting", value); }
        public EquatableCommand newCommandToSetIsEnabledEdgeMotionWith(bool value) { return set("EdgeMotion", value); }
        public EquatableCommand newCommandToSetIsEnabledChiralMotionWith(bool value) { return set("ChiralMotion", value); }
        public EquatableCommand newCommandToSetScrollItemUnderPointerWith(bool value) { return set("ScrollItemUnderPointer", value); }
        public EquatableCommand newCommandToSetScrollingSpeedWith(int value) { return set("ScrollingSpeed", value); }
        public EquatableCommand newCommandToSetVerticalScrollSizeWith(int value) { return set("VerticalScrollSize", value); }
        public EquatableCommand newCommandToSetHorizontalScrollSizeWith(int value) { return set("HorizontalScrollSize", value); }
        #endregion
    }
}

// Stand-in for the touch pad driver (a device this machine does not have). It keeps what the
// driver keeps: the live settings the pad works with, its factory defaults, and the saved
// settings it starts from, stored under HKCU\Software\TouchPadDriver.
using System.Collections.Generic;
using Microsoft.Win32;

namespace TouchPadDriver
{
    public class TouchPadDevice
    {
        public const string SavedKey = @"Software\TouchPadDriver";

        static readonly Dictionary<string, int> defaults = new Dictionary<string, int>
        {
            { "TapFlags", 3 }, { "DisableIfMouseAttached", 0 }, { "ContactArea", 5 }, { "FingerPressure", 5 },
            { "VerticalScrolling", 1 }, { "HorizontalScrolling", 1 }, { "Coasting", 0 }, { "EdgeMotion", 0 },
            { "ChiralMotion", 0 }, { "ScrollingSpeed", 5 }, { "VerticalScrollSize", 3 },
            { "HorizontalScrollSize", 3 }, { "ScrollItemUnderPointer", 1 },
        };

        readonly Dictionary<string, int> live = new Dictionary<string, int>(defaults);

        /// <summary>Opens the pad with its saved settings, or its defaults where none is saved.</summary>
        public TouchPadDevice()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(SavedKey))
                if (key != null)
                    foreach (string name in defaults.Keys)
                        live[name] = (int)key.GetValue(name, live[name]);
        }

        /// <summary>An unknown setting throws KeyNotFoundException, as the driver rejects it.</summary>
        public int GetValue(string name)
        {
            return live[name];
        }

        public void SetValue(string name, int value)
        {
            if (!live.ContainsKey(name)) throw new KeyNotFoundException(name);
            live[name] = value;
        }

        public void RestoreDefaults()
        {
            foreach (KeyValuePair<string, int> setting in defaults) live[setting.Key] = setting.Value;
        }

        public void Save()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SavedKey))
                foreach (KeyValuePair<string, int> setting in live)
                    key.SetValue(setting.Key, setting.Value, RegistryValueKind.DWord);
        }
    }
}

using System;
using Microsoft.Win32;

namespace GarriVel.ThermalControls.Tools.Classes
{
    /// <summary>
    /// Reads the thermal controls' settings; a value not stored yet reads as its default: polling
    /// every second, degrees Celsius, started with Windows, no gadget layout.
    /// </summary>
    public class SettingsRegistryDataReader : ThermalDataRegistryLocation
    {
        public SettingsRegistryData Read()
        {
            using (RegistryKey key = root.OpenSubKey(SettingsPath, false))
            {
                return new SettingsRegistryData
                {
                    PollingInterval = Convert.ToInt32(value(key, SettingsRegistryHelper.PollingInterval, 1)),
                    TemperatureInCelsius = Convert.ToInt32(value(key, SettingsRegistryHelper.TemperatureInCelsius, 1)) != 0,
                    ManualStartup = Convert.ToInt32(value(key, SettingsRegistryHelper.ManualStartup, 0)) != 0,
                    GadgetsLayout = (string)value(key, SettingsRegistryHelper.GadgetsLayout, Enums.GadgetsLayout.None.ToString())
                };
            }
        }

        private static object value(RegistryKey key, string name, object defaultValue)
        {
            return key == null ? defaultValue : key.GetValue(name, defaultValue);
        }
    }

    /// <summary>
    /// Stores the thermal controls' settings.
    /// </summary>
    public class SettingsRegistryHelper : ThermalDataRegistryLocation
    {
        public const string PollingInterval = "PollingInterval";
        public const string TemperatureInCelsius = "TemperatureInCelsius";
        public const string ManualStartup = "ManualStartup";
        public const string GadgetsLayout = "GadgetsLayout";

        public static void SetRegistryPollingInterval(int seconds)
        {
            new SettingsRegistryHelper().write(PollingInterval, seconds);
        }

        /// <summary>Stores the settings window's values.</summary>
        public static void Write(SettingsRegistryData data)
        {
            var helper = new SettingsRegistryHelper();
            helper.write(PollingInterval, data.PollingInterval);
            helper.write(TemperatureInCelsius, data.TemperatureInCelsius ? 1 : 0);
            helper.write(ManualStartup, data.ManualStartup ? 1 : 0);
        }

        private void write(string name, object data)
        {
            using (RegistryKey key = root.CreateSubKey(SettingsPath))
            {
                key.SetValue(name, data);
            }
        }
    }
}

using Microsoft.Win32;

namespace GarriVel.ThermalControls.Tools.Classes
{
    /// <summary>
    /// Base of the thermal controls' registry locations under the current user: the settings are
    /// values of root\keyName\subkeyName, and each sensor or fan with a desktop gadget has a subkey
    /// there of its name.
    /// </summary>
    public abstract class ThermalDataRegistryLocation
    {
        protected RegistryKey root = Registry.CurrentUser;
        protected string keyName = "SOFTWARE";
        protected string subkeyName = @"Cyberel\CommandCenter\ThermalControls";

        protected string SettingsPath
        {
            get { return string.Format(@"{0}\{1}", keyName, subkeyName); }
        }
    }
}

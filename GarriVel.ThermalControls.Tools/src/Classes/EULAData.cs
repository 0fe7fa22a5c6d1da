using System;
using Microsoft.Win32;

namespace GarriVel.ThermalControls.Tools.Classes
{
    /// <summary>
    /// Whether the user accepted the licence agreement of the thermal controls; false until an
    /// answer is stored.
    /// </summary>
    public class EULADataReader : ThermalDataRegistryLocation
    {
        public bool Read()
        {
            using (RegistryKey key = root.OpenSubKey(SettingsPath, false))
            {
                return key != null && Convert.ToInt32(key.GetValue(EULADataWriter.EULAAccepted, 0)) != 0;
            }
        }
    }

    /// <summary>
    /// Stores the user's answer to the licence agreement.
    /// </summary>
    public class EULADataWriter : ThermalDataRegistryLocation
    {
        public const string EULAAccepted = "EULAAccepted";

        public void Write(bool accepted)
        {
            using (RegistryKey key = root.CreateSubKey(SettingsPath))
            {
                key.SetValue(EULAAccepted, accepted ? 1 : 0);
            }
        }
    }
}

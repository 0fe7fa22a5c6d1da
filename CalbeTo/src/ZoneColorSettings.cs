using Microsoft.Win32;

namespace CalbeTo
{
    /// <summary>
    /// The zone colours of one media-player plug-in, kept under
    /// HKCU Software\Cyberel\&lt;plug-in&gt;\Octave{i}\Device{j} as DWORD values Zone0{k}.
    /// </summary>
    public static class ZoneColorSettings
    {
        /// <summary>The plug-in's registry key name, or null for an unknown plug-in id.</summary>
        public static string PluginKey(int pluginId)
        {
            if (pluginId == 1) //Windows Media Player Plugin
                return @"WMPPlugin";
            if (pluginId == 2) //Winamp Plugin
                return @"WAMPPlugin";
            if (pluginId == 3) //iTunes Plugin
                return @"WiTunesPlugin";
            return null;
        }

        static string KeyPath(string pluginKey, int octave, int device)
        {
            return @"Software\Cyberel\" + pluginKey + @"\Octave" + octave + @"\Device" + device;
        }

        /// <summary>Fills selection[octave, device, zone] for each device's own zones.</summary>
        public static void Read(string pluginKey, uint[,,] selection, string[][] zoneStrings)
        {
            for (int i = 0; i < selection.GetLength(0); i++)
            {
                for (int j = 0; j < selection.GetLength(1); j++)
                {
                    RegistryKey regKey = Registry.CurrentUser.OpenSubKey(KeyPath(pluginKey, i, j));
                    if (regKey != null)
                    {
                        for (int k = 0; k < zoneStrings[j].Length; k++)
                        {
                            // The DWORD comes back as int. The cast through int keeps the bits, so
                            // 0xFF8500A7 survives. A missing value reads as 0, which means the
                            // zone is not selected.
                            selection[i, j, k] = (uint)((int)regKey.GetValue(@"Zone0" + k, 0x00000000));
                        }
                        regKey.Close();
                    }
                }
            }
        }

        /// <summary>Writes selection back; keys that don't exist are skipped, not created.</summary>
        public static void Write(string pluginKey, uint[,,] selection, string[][] zoneStrings)
        {
            for (int i = 0; i < selection.GetLength(0); i++)
            {
                for (int j = 0; j < selection.GetLength(1); j++)
                {
                    RegistryKey regKey = Registry.CurrentUser.OpenSubKey(KeyPath(pluginKey, i, j), true);
                    if (regKey != null)
                    {
                        for (int k = 0; k < zoneStrings[j].Length; k++)
                        {
                            regKey.SetValue(@"Zone0" + k, (int)selection[i, j, k], RegistryValueKind.DWord);
                        }
                        regKey.Close();
                    }
                }
            }
        }
    }
}

/*
 * Collects thermal entries from the registry: each SensorID and FanID name whose subkey exists
 * under the inherited key and subkey location becomes an entry tagged Sensor or Fan. The registry
 * helpers read the shared subkeyName field, so Read points it at each child in turn and restores
 * it afterwards.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using GarriVel.MasterIOBoard.Communication;

namespace GarriVel.ThermalControls.Tools.Classes
{
    public class ThermalDataReader : ThermalDataRegistryLocation
    {
        public Dictionary<string, ThermalData> Read()
        {
            var results = new Dictionary<string, ThermalData>();
            // Saved because each readData call overwrites the inherited subkeyName, which is put
            // back before returning.
            string baseSubkeyName = subkeyName;

            foreach (var sensor in System.Enum.GetNames(typeof(SensorID)))
            {
                readData(baseSubkeyName, sensor, results, ThermalType.Sensor);
            }
            foreach (var sensor in System.Enum.GetNames(typeof(FanID)))
            {
                readData(baseSubkeyName, sensor, results, ThermalType.Fan);
            }

            subkeyName = baseSubkeyName;
            return results;
        }

        private void readData(string baseSubkey, string sensorID, Dictionary<string, ThermalData> resultList, ThermalType type)
        {
            // For a base of B and the name CPU the subkey becomes B\CPU, which existSubKey then
            // resolves under keyName.
            subkeyName = string.Format(@"{0}\{1}", baseSubkey, sensorID);

            if (!existSubKey())
            {
                return;
            }

            // Keys are enum names, so a name present in both SensorID and FanID would make Add
            // throw on the second insert.
            resultList.Add(sensorID, new ThermalData(sensorID, type));
        }

        private bool existSubKey()
        {
            string regPathToOpen = string.Format(@"{0}\{1}", keyName, subkeyName);
            RegistryKey testKey = root.OpenSubKey(regPathToOpen, false );

            return !(testKey == null);
        }

        private object readValueFromRegistry(string valueName, object defaultValue)
        {
            string regPathToOpen = string.Format(@"{0}\{1}", keyName, subkeyName);
            RegistryKey key = root.OpenSubKey(regPathToOpen, false);  
            if (key != null) 
            {
                object result = key.GetValue(valueName);

                // A missing value yields the caller's default, as does a missing key below.
                return result ?? defaultValue;
            }  
            return defaultValue;
        }
    }
}

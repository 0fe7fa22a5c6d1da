/*
 * Lists product IDs stored as registry subkey names and returns each one as setup info marked
 * installed. Null or empty names are skipped, and a null subkey list counts as empty, so Find
 * returns an empty list, not null.
 */
using System.Collections.Generic;
using GarriVel.Tools;

namespace GarriVel.GalraLix.DeviceDiscovery.Classes
{
    public class RegistryDeviceSetupInfoReader : DeviceSetupInfoReader
    {
        public RegistryService RegistryAPI  { get; set; }

        public List<GalraLixDeviceSetupInfo> Find()
        {
            var gameCenterSetupInfo = new List<GalraLixDeviceSetupInfo>();

            foreach (string deviceId in RegistryEntries)
            {
                AddDeviceSetupInfo(gameCenterSetupInfo,deviceId);
            }

            return gameCenterSetupInfo;
        }

        private void AddDeviceSetupInfo(List<GalraLixDeviceSetupInfo> list, string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId))
            {
                return;
            }

            GalraLixDeviceSetupInfo info = GalraLixDeviceSetupInfoFactory.NewGalraLixDeviceSetupInfo(deviceId);
            // IsPresent stays false here; the discovery service's merge sets it when the device is
            // also found present.
            info.IsInstalled = true;
            list.Add(info);
        }

        public string[] RegistryEntries
        {
            get 
            {   
                return RegistryAPI.GetSubKeyNames() ?? new string[0] ; 
            }
        }
    }
}

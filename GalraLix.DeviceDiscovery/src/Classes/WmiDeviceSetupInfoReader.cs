/*
 * Gets the product IDs of currently connected devices from WMI. Find has WmiAPI run the fixed
 * query against root\cimv2, and CreateListFrom takes each returned object's device ID string.
 * GetMatchFor reduces that string to one known product ID, or to empty if none fits. AddToList
 * then keeps one setup info per product ID, marked present. The class itself keeps no state
 * between calls except the WmiAPI it is given, so every Find returns a freshly built list.
 */
using System.Collections.Generic;
using System.Management;
using GarriVel.Tools;
using System;

namespace GarriVel.GalraLix.DeviceDiscovery.Classes
{
    public class WmiDeviceSetupInfoReader : DeviceSetupInfoReader
    {
        /// <summary>
        /// Namespace in which the query's Win32_PNPEntity class is looked up.
        /// </summary>
        public const string WmiDiscoveryRoot = "root\\cimv2";
        /// <summary>
        /// Limits results to HID entries from the two vendors; GetMatchFor then picks out the
        /// product.
        /// </summary>
        public const string WmiDiscoveryQuery = "\r\n\t\t\tSELECT * FROM Win32_PNPEntity \r\n\t\t\tWHERE PNPDeviceID like 'HID%VID_187C%'\r\n\t\t\t\tOR PNPDeviceID like 'HID%VID_0955%'";

        /// <summary>
        /// Must be assigned before Find or WmiDeviceInstances is used, since both go straight
        /// through it.
        /// </summary>
        public WmiAPI WmiAPI { get; set; }

        public List<GalraLixDeviceSetupInfo> Find()
        {
            return CreateListFrom(WmiDeviceInstances);
        }

        /// <summary>
        /// Nothing is cached here, so each read runs the query again and every Find costs one WMI
        /// round trip.
        /// </summary>
        public ManagementObjectCollection WmiDeviceInstances
        {
            get { return WmiAPI.GetInstances(WmiDiscoveryQuery, WmiDiscoveryRoot); }
        }

        /// <summary>
        /// A null collection yields an empty list, not null, so callers can iterate the result
        /// without checking.
        /// </summary>
        public virtual List<GalraLixDeviceSetupInfo> CreateListFrom(ManagementObjectCollection wmiObjects)
        {
            var sysAffectingDevices = new List<GalraLixDeviceSetupInfo>();

            if (wmiObjects != null)
            {
                foreach (ManagementBaseObject obj in wmiObjects)
                {
                    // An object whose device ID cannot be read is skipped instead of ending the
                    // whole scan.
                    try
                    {
                        // A missing or non-string property arrives at GetMatchFor as null, where
                        // IndexOf throws, so it also ends in the empty catch and is skipped.
                        AddDeviceSetupInfo(sysAffectingDevices, obj["deviceid"] as string);
                    }
                    catch { }
                }
            }

            return sysAffectingDevices;
        }

        public void AddDeviceSetupInfo(List<GalraLixDeviceSetupInfo> list, string wmiInfo)
        {
            AddToList(list, GetMatchFor(wmiInfo));
        }
        
        private void AddToList(List<GalraLixDeviceSetupInfo> list, string deviceId)
        {
            // An empty string is GetMatchFor's signal for an unrecognized device, so nothing is
            // added.
            if (string.IsNullOrEmpty(deviceId))
            {
                return;
            }
            // One device exposes several HID interfaces, so the same ID would otherwise be added
            // once per interface.
            GalraLixDeviceSetupInfo existing = list.Find(info => info.ProductId.Equals(deviceId, StringComparison.InvariantCultureIgnoreCase));
            if (existing != null)
            {
                return;
            }
            // IsPresent is set because the entry comes from this live query. The present flag is
            // what the merge step relies on.
            GalraLixDeviceSetupInfo foundDevice = GalraLixDeviceSetupInfoFactory.NewGalraLixDeviceSetupInfo(deviceId);
            foundDevice.IsPresent = true;
            list.Add(foundDevice);
        }

        protected virtual string GetMatchFor(string wmiInfo)
        {
            // Only the leading vendor test gates a product lookup; with no match the result is
            // empty and the entry is dropped.
            if (VendorIs(wmiInfo, VendorId.Cyberel))
            {
                // Plain substring tests, so an ID may also match elsewhere in the string, and the
                // first hit in this order wins.
                if (DeviceIs(wmiInfo, DeviceId.ID_0511))
                {
                    return DeviceId.ID_0511;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_0512))
                {
                    return DeviceId.ID_0512;
                }

                // For example, a Cyberel string holding 8512 fails the 0511 and 0512 tests first
                // and returns 8512 here.
                if (DeviceIs(wmiInfo, DeviceId.ID_8512))
                {
                    return DeviceId.ID_8512;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_0513))
                {
                    return DeviceId.ID_0513;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_8513))
                {
                    return DeviceId.ID_8513;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_0514))
                {
                    return DeviceId.ID_0514;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_8514))
                {
                    return DeviceId.ID_8514;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_0515))
                {
                    return DeviceId.ID_0515;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_0516))
                {
                    return DeviceId.ID_0516;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_0518))
                {
                    return DeviceId.ID_0518;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_8518))
                {
                    return DeviceId.ID_8518;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_0520))
                {
                    return DeviceId.ID_0520;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_8520))
                {
                    return DeviceId.ID_8520;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_0521))
                {
                    return DeviceId.ID_0521;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_8521))
                {
                    return DeviceId.ID_8521;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_0522))
                {
                    return DeviceId.ID_0522;
                }

                if (DeviceIs(wmiInfo, DeviceId.ID_8522))
                {
                    return DeviceId.ID_8522;
                }
            }

            // Also reached when the first vendor matched but none of its products did, so such a
            // string still gets the XPS test.
            if (VendorIs(wmiInfo, VendorId.Torritix))
            {
                if (DeviceIs(wmiInfo, DeviceId.XPS))
                {
                    return DeviceId.XPS;
                }

            }

            // Callers treat this empty result as no match, and AddToList drops it.
            return string.Empty;
        }

        private bool DeviceIs(string wmiInfo, string idToMatch)
        {
            // Case-insensitive because PNP device IDs may use either case for hex digits.
            return wmiInfo.IndexOf(idToMatch, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// Same case-insensitive substring test as DeviceIs; the two differ only in which kind of
        /// ID is passed in.
        /// </summary>
        private bool VendorIs(string wmiInfo, string idToMatch)
        {
            return wmiInfo.IndexOf(idToMatch, StringComparison.InvariantCultureIgnoreCase) >= 0;
        }
    }
}

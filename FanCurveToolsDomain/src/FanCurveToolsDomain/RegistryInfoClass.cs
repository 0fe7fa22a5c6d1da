/*
 * Splits Registry at its colon and AWValue before its last two characters into high and low parts,
 * recomputed on every read.
 */
using System;
using System.Linq;


namespace FanCurveToolsDomain
{
    public class RegistryInfoClass : RegistryInfo
    {
        public string Registry { get; set; }
        public string AWValue { get; set; }

        public bool ContainsDoubleEntry { get { return Registry.Contains(':'); } }
        /// <summary>
        /// "12:34" gives low "0x34" and high "12"; without a colon, High throws because IndexOf
        /// returns -1.
        /// </summary>
        public string LowRegistryEntry { get { return "0x" + Registry.Substring(Registry.IndexOf(':') + 1); } }
        public string HighRegistryEntry { get { return Registry.Substring(0,Registry.IndexOf(':')); } }
        /// <summary>
        /// "ABCD" gives low "0xCD" and high "AB"; values shorter than two characters throw.
        /// </summary>
        public string LowRegistryAWValue { get { return "0x" + AWValue.Substring(AWValue.Length - 2); } }
        public string HighRegistryAWValue { get { return AWValue.Substring(0, AWValue.Length - 2); } }
    }
}

/*
 * Helpers for fan-curve data: a 16-bit CRC computed bitwise over a byte buffer, and a lenient
 * lookup of ThermalConfiguration enum values by name.
 */
using System;
using GarriVel.MasterIOBoard.Communication;


namespace GarriVel.ThermalControls.Communication.Core.Classes
{
    public class FanCurveDataHelper
    {
        private static ushort UpdateCRC(ushort crc, byte nextbyte)
        {
            crc = (ushort)(crc ^ nextbyte);  // XOR next byte to crc 

            for (int i = 0; i < 8; ++i)
            {
                // A set low bit is about to be shifted out, so the divisor is applied. 0x8408 is
                // 0x1021 with its 16 bits reversed, because this CRC runs least-significant-bit
                // first.
                if ((crc & 1) == 1)
                {
                    crc = (ushort)(crc >> 1); // Shift crc right 1 bit 
                    crc = (ushort)(crc ^ 0x8408); // XOR crc with the polynomial 0x1021
                }
                else
                {
                    crc = (ushort)(crc >> 1); // Shift crc right 1 bit 
                }
            }
            return crc;
        }


        /// <summary>
        /// The seed lets a CRC be continued across several buffers. An empty buffer returns the
        /// seed unchanged.
        /// </summary>
        public static ushort ComputeCRC(ushort seed, byte[] buffer)
        {
            ushort result = seed;
            
            for (int i = 0; i < buffer.Length; ++i)
            {
                result = UpdateCRC(result, buffer[i]);
            }
            return result;
        }

        /// <summary>
        /// Case and underscores are ignored, so an enum name "A_B" matches the input "ab". The
        /// first matching name wins, and null means no name matched.
        /// </summary>
        public static object ParseThermalConfiguration(string value)
        {
            foreach (string s in Enum.GetNames(typeof(ThermalConfiguration)))
            {
                string sNoUnderscore = s.Replace("_", "");
                if (string.Compare(sNoUnderscore, value, true) == 0)
                {
                    return Enum.Parse(typeof(ThermalConfiguration), s, true);

                }

            }
            return null;

        }

    }
}

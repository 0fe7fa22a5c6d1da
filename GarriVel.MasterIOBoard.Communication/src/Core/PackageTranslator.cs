using System;

namespace GarriVel.MasterIOBoard.Communication.Core
{
    public static class PackageTranslator
    {
        /// <summary>
        /// A 12-byte command holds bytes 0 to 5 as they go (report ID, command, block and the
        /// three zone-mask bytes) and then two colours of one byte per channel (R1 G1 B1 R2 G2 B2).
        /// The 9-byte report keeps bytes 0 to 5 and packs the colours into three bytes of 4-bit
        /// channels: R1G1, B1R2, G2B2, the high nibble of each channel being kept.
        /// </summary>
        public static byte[] FromExplicit12CommandsToOptimized9CommandsFormat(byte[] command)
        {
            var optimized = new byte[9];
            Array.Copy(command, optimized, 6);
            for (int i = 0; i < 3; i++)
            {
                optimized[6 + i] = (byte)((command[6 + 2 * i] & 0xF0) | (command[7 + 2 * i] >> 4));
            }
            return optimized;
        }
    }
}

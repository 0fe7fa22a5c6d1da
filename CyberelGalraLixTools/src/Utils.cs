using System.Globalization;

namespace GarriVel.GalraLix.Tools
{
    public static partial class Utils
    {
        /// <summary>
        /// Splits a colour written "#AARRGGBB" or "#RRGGBB" (alpha 255) into its bytes; anything
        /// else gives opaque black.
        /// </summary>
        public static void GetColorComponents(string color, out byte a, out byte r, out byte g, out byte b)
        {
            uint argb;
            string hex = (color ?? "").TrimStart('#');
            if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
            {
                argb = 0;
            }
            a = hex.Length == 8 ? (byte)(argb >> 24) : (byte)255;
            r = (byte)(argb >> 16);
            g = (byte)(argb >> 8);
            b = (byte)argb;
        }

        /// <summary>A hexadecimal number, written with or without "0x" or "#"; 0 when it is none.</summary>
        public static int ConvertHexToInt(string hex)
        {
            int value;
            string digits = (hex ?? "").Trim().TrimStart('#');
            if (digits.StartsWith("0x") || digits.StartsWith("0X"))
                digits = digits.Substring(2);
            return int.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}

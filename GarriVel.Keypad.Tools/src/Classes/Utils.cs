using System;
using System.Globalization;
using System.Windows;

namespace GarriVel.Keypad.Tools.Classes
{
    /// <summary>Visual-tree and text helpers of the keypad plug-in's views; the tree walks are the lighting tools' ones.</summary>
    public static class Utils
    {
        public static DependencyObject GetTopAncestor(DependencyObject element)
        {
            return GalraLix.Tools.Utils.GetTopAncestor(element);
        }

        /// <summary>The level-th ancestor (1 = the nearest) of the given type, or null.</summary>
        public static DependencyObject GetAncestor(DependencyObject element, Type type, int level)
        {
            return GalraLix.Tools.Utils.GetAncestor(element, type, level);
        }

        public static DependencyObject GetDescendantByName(DependencyObject element, string name)
        {
            return GalraLix.Tools.Utils.GetDescendantByName(element, name);
        }

        /// <summary>"0xAC" or "AC" as a number.</summary>
        public static int ConvertHexToInt(string hex)
        {
            hex = (hex ?? "").Trim();
            if (hex.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                hex = hex.Substring(2);
            }
            return int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }
    }
}

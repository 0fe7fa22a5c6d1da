using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace GarriVel.Keypad.Tools.Classes
{
    /// <summary>Visual-tree and text helpers of the keypad plug-in's views.</summary>
    public static class Utils
    {
        public static DependencyObject GetTopAncestor(DependencyObject element)
        {
            DependencyObject parent;
            while (element != null && (parent = getParent(element)) != null)
            {
                element = parent;
            }
            return element;
        }

        /// <summary>The level-th ancestor (1 = the nearest) of the given type, or null.</summary>
        public static DependencyObject GetAncestor(DependencyObject element, Type type, int level)
        {
            for (element = getParent(element); element != null; element = getParent(element))
            {
                if (type.IsInstanceOfType(element) && --level <= 0)
                {
                    return element;
                }
            }
            return null;
        }

        public static DependencyObject GetDescendantByName(DependencyObject element, string name)
        {
            for (int i = 0; element != null && i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                var framework = child as FrameworkElement;
                DependencyObject found = framework != null && framework.Name == name ? child : GetDescendantByName(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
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

        private static DependencyObject getParent(DependencyObject element)
        {
            if (element == null)
            {
                return null;
            }
            DependencyObject parent = element is Visual ? VisualTreeHelper.GetParent(element) : null;
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }
}

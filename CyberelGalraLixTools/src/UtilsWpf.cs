using System;
using System.Windows;
using System.Windows.Media;

namespace GarriVel.GalraLix.Tools
{
    /// <summary>Walks the WPF visual tree (the logical tree where an element is not visual).</summary>
    public static partial class Utils
    {
        private static DependencyObject parentOf(DependencyObject element)
        {
            return element is Visual ? VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
        }

        /// <summary>The root the element hangs from (its window, when shown).</summary>
        public static DependencyObject GetTopAncestor(DependencyObject element)
        {
            DependencyObject parent;
            while (element != null && (parent = parentOf(element)) != null)
                element = parent;
            return element;
        }

        /// <summary>The level-th ancestor of the element that is of the type; null when there is none.</summary>
        public static DependencyObject GetAncestor(DependencyObject element, Type type, int level)
        {
            for (element = element == null ? null : parentOf(element); element != null; element = parentOf(element))
            {
                if (type.IsInstanceOfType(element) && --level <= 0)
                    return element;
            }
            return null;
        }

        /// <summary>The first element under the given one (visual tree, depth first) with that Name.</summary>
        public static DependencyObject GetDescendantByName(DependencyObject element, string name)
        {
            if (element == null)
                return null;
            var framework = element as FrameworkElement;
            if (framework != null && framework.Name == name)
                return element;
            int count = element is Visual ? VisualTreeHelper.GetChildrenCount(element) : 0;
            for (int i = 0; i < count; i++)
            {
                DependencyObject found = GetDescendantByName(VisualTreeHelper.GetChild(element, i), name);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}

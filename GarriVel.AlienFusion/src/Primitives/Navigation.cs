/*
 * Turns a WPF Menu into a single-choice navigation bar: whenever a NavigationItem inside it
 * becomes checked, every other NavigationItem is unchecked. Items are hooked on each
 * item-collection change, and each of the three types points its default style key at itself so
 * that its own theme style applies.
 */
using System.Windows;
using System.Windows.Controls;

namespace GarriVel.AlienFusion.Primitives
{
    public class Navigation : Menu
    {
        static Navigation()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Navigation), new FrameworkPropertyMetadata(typeof(Navigation)));
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            foreach (var innerItem in Items)
            {
                var itemAsNavigationItem = innerItem as NavigationItem;
                if (itemAsNavigationItem != null)
                {
                    // Unsubscribing before subscribing means an item that survives many collection
                    // changes still has the handler attached only once.
                    itemAsNavigationItem.Checked -= navigationChecked;
                    itemAsNavigationItem.Checked += navigationChecked;
                }
            }
        }

        private void navigationChecked(object sender, RoutedEventArgs e)
        {
            var checkedItem = (NavigationItem)sender;
            // The handler acts only when the sender is actually in the checked state.
            if (!checkedItem.IsChecked)
                return;

            foreach (var innerItem in Items)
            {
                var itemAsNavigationItem = innerItem as NavigationItem;
                // Comparing references skips the item just checked; unchecking the others raises
                // Unchecked rather than Checked, so this handler does not re-enter.
                if (itemAsNavigationItem != null && (object)itemAsNavigationItem != sender)
                    itemAsNavigationItem.IsChecked = false;
            }
        }
    }

    public class NavigationItem : MenuItem
    {
        static NavigationItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationItem), new FrameworkPropertyMetadata(typeof(NavigationItem)));
        }
    }

    public class NavigationSeparator : MenuItem
    {
        static NavigationSeparator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NavigationSeparator), new FrameworkPropertyMetadata(typeof(NavigationSeparator)));
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace GarriVel.ThermalControls.App.Views.Classes.Navigation
{
    /// <summary>
    /// The navigation menu: at most one NavigationItem is checked at a time.
    /// </summary>
    public class Navigation : Menu
    {
        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            foreach (var item in Items)
            {
                var navigationItem = item as NavigationItem;
                if (navigationItem == null) continue;
                navigationItem.Checked -= navigationChecked;
                navigationItem.Checked += navigationChecked;
            }
        }

        private void navigationChecked(object sender, RoutedEventArgs e)
        {
            if (!((NavigationItem)sender).IsChecked) return;
            foreach (var item in Items)
            {
                var navigationItem = item as NavigationItem;
                if (navigationItem != null && navigationItem != sender) navigationItem.IsChecked = false;
            }
        }
    }

    public class NavigationItem : MenuItem { }

    public class NavigationSeparator : MenuItem { }
}

/*
 * Combo box that raises a setting-modified routed event with its DataContext on each selection
 * change, unless that DataContext is a disconnected placeholder.
 */
using System.Windows;
using GarriVel.AlienFusion.Classes.Helpers;
using System.Windows.Controls;
using GarriVel.AlienFusion.Domain;

namespace GarriVel.AlienFusion.Controls
{
    public class ComboBoxSetting : ComboBox
    {
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!isItemDisconnected())
            {
                CustomRoutedEvents.RaiseSettingModifiedEvent(setting, this);
            }
        }

        private ISetting setting
        {
            get { return (ISetting)this.DataContext; }
        }

        private bool isItemDisconnected()
        {
            // Either test marks the DataContext as a WPF placeholder rather than a setting, so the
            // ISetting cast in setting is skipped.
            return (this.DataContext.GetType().FullName == "MS.Internal.NamedObject" || this.DataContext.ToString() == "{DisconnectedObject}");
        }
    }
}

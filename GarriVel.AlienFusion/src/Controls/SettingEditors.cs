using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarriVel.AlienFusion.Classes.Helpers;
using GarriVel.AlienFusion.Domain;

namespace GarriVel.AlienFusion.Controls
{
    /// <summary>Edits a number setting; tells the screen once the typed value reached the setting.</summary>
    public class TextBoxSetting : TextBox
    {
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            var binding = GetBindingExpression(TextProperty);
            if (binding == null)
                return;
            binding.UpdateSource();
            // Text that is no number never reaches the setting, and the binding shows it as an error.
            if (!Validation.GetHasError(this))
                CustomRoutedEvents.RaiseSettingModifiedEvent(DataContext as ISetting, this);
        }
    }

    /// <summary>Picks the editor of a setting: a number for a range, a list of options otherwise.</summary>
    public class SettingTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OptionTemplate { get; set; }
        public DataTemplate RangeTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return item is IRange ? RangeTemplate : OptionTemplate;
        }
    }
}

/*
 * Turns a bound value into display text: a SpecialKeysAction shows its Name, and anything else,
 * null included, shows the localized unassigned text.
 */
using System;
using System.Windows.Data;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Properties;

namespace GarriVel.Keypad.Classes.Converters
{
    public class ActionNameConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result = Resources.Unassigned;

            SpecialKeysAction specialKeysAction = value as SpecialKeysAction;
            if (specialKeysAction != null)
            {
                result = specialKeysAction.Name;
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converts one way only, so no action is ever rebuilt from the displayed text.
            return null;
        }
    }
}

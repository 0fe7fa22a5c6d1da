/*
 * Turns a bound virtual key, modifier and action type into upper-case display text for a WPF
 * multi-binding by way of VirtualKeysUtilClass.ConvertToCaracter.
 */
using System;
using System.Windows.Data;
using GarriVel.Keypad.Domain;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Classes.Converters
{
    public class VirtualKeyConverter : System.Windows.Data.IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must supply at least three values in the order key, modifier, action
            // type, each accepted by Convert.ToInt32.
            Int32 virtualKey = System.Convert.ToInt32(values[0]);
            Int32 modifier = System.Convert.ToInt32(values[1]);
            Int32 actionType = System.Convert.ToInt32(values[2]);

            return VirtualKeysUtilClass.ConvertToCaracter(virtualKey, modifier, actionType).ToUpper();
            
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}

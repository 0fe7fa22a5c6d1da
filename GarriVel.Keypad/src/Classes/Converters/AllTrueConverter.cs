/*
 * Binds several boolean values into a single true or false for XAML multi-bindings. In design mode
 * it always reports true; otherwise the result is true only when every bound value is true.
 */
namespace GarriVel.Keypad.Classes.Converters
{
    using System;
    using System.Linq;
    using System.Windows.Data;

    public class AllTrueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // At design time the bound values may not be real booleans, so it returns true without
            // reading them.
            if (DesignModeDetectorClass.IsInDesignMode)
            {
                return true;
            }

            // Each value must be a boxed bool, or Cast throws. An empty array yields true; {true,
            // false} yields false.
            return values.Cast<bool>().All(x => x);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}

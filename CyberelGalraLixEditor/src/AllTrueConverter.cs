/*
 * Combines several bound values into one boolean for a WPF multi-binding, true only when every
 * value is true; ConvertBack returns null.
 */
namespace GarriVel.GalraLix.Editor
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    public class AllTrueConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Each value is cast to bool, so any non-bool value throws InvalidCastException; an
            // empty array gives true.
            return values.Cast<bool>().All(x => x);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}

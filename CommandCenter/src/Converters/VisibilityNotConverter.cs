using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace GarriVel.CommandCenter.Converters
{
    /// <summary>
    /// This is an Visibility, Visibility converter for XAML bindings.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    public class VisibilityNotConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ConvertValue(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ConvertValue(value);
        }

        /// <summary>
        /// Convert the specified string value to a Visibility Enum value.
        /// </summary>
        private static object ConvertValue(object value)
        {
            Visibility result = Visibility.Collapsed;

            // Names parse in any case, so "visible" works, and so do numeric strings. A bool such
            // as "True" is not a Visibility name and throws here, as does any other text.
            if (!Enum.TryParse(value.ToString(), true, out result))
            {
                throw new NotSupportedException("Only Visibility value is supported.");
            }

            // Visible becomes Collapsed, while Collapsed and Hidden both become Visible.
            // ConvertBack uses the same mapping, so Hidden does not round-trip.
            return result == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}

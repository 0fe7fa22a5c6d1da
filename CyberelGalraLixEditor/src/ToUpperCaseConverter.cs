/*
 * Shows a bound value in uppercase; any non-string value, null included, becomes an empty string,
 * and converting back yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace GarriVel.GalraLix.Editor
{
    [ValueConversion(typeof(String), typeof(String))]
    class ToUpperCaseConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string s = "";
            if (value is string)
                s = (string)value;

            // ToUpper uses the current culture, not the culture argument.
            return s.ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}

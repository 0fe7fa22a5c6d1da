using System;
using System.Windows;
using System.Windows.Data;
using GarriVel.GalraLix.Tools;

namespace GarriVel.GalraLix.Editor
{
  /// <summary>
  /// This class is used to convert Duration in Bool
  /// </summary>
  [ValueConversion(typeof(DurationEnum), typeof(bool))]
  public class DurationToBooleanConverter : IValueConverter
  {
    #region IValueConverter Members

    /// <summary>
    /// Applies the convert.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="targetType">Type of the target.</param>
    /// <param name="parameter">The parameter.</param>
    /// <param name="culture">The culture.</param>
    /// <returns></returns>
    public object Convert(object value, Type targetType, object parameter,
                          System.Globalization.CultureInfo culture)
    {
      //Is Blinking
      bool result = false;

      // Null or a non-DurationEnum value gives false.
      if (value is DurationEnum)
      {
        // True for every duration except Flash, i.e. whenever the effect blinks.
        result = (DurationEnum) value != DurationEnum.Flash;
      }

      return result;
    }

    /// <summary>
    /// Applies the convert back.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="targetType">Type of the target.</param>
    /// <param name="parameter">The parameter.</param>
    /// <param name="culture">The culture.</param>
    /// <returns></returns>
    public object ConvertBack(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
    {
      // False maps back to Flash and true to Short, so a blinking duration other than Short is not
      // kept through a round trip.
      DurationEnum result = DurationEnum.Flash;
      // Throws when value is null or not a boolean, because of the unboxing cast.
      if ((bool) value)
      {
        result = DurationEnum.Short;
      }
      return result;
    }

    #endregion
  }
}

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GarriVel.GalraLix.Tools;

namespace GarriVel.GalraLix.Editor
{
  /// <summary>
  /// Declares DurationEnum as the source; Convert below maps it through its integer value.
  /// </summary>
  [ValueConversion(typeof(DurationEnum), typeof(int))]

  public class DurationToWithConverter : IValueConverter
  {
    private const int shortWidth = 40;
    private const int longWidth = 86;
    private const int ppsWidth = 120;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Any value that is not 1 or 2 (as an int or a DurationEnum), including null, gives the
      // short width.
      int newWidth = shortWidth;

      if (value is DurationEnum)
      {
        value = (int)(DurationEnum)value;
      }

      if (value is int)
      {
        if ((int)value == 1)
        {
          newWidth = longWidth;
        }
        else if ((int)value == 2)
        {
          newWidth = ppsWidth;
        }
      }
      return newWidth;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Width back to duration is not supported; always returns null.
      return null;
    }
  }
}

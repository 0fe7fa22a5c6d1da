namespace GarriVel.CommandCenter.Converters
{
  using System;
  using System.Windows.Data;
  using System.Windows;

  /// <summary>
  /// Dynamicall sets the Caption Control's Margin based on the current location of the border.
  /// </summary>
  /// <remarks>
  /// As the Window is maximized, the border that holds the caption buttons moves completely out of
  /// the custom template location.  To resolve this issue this converter dynamically adjusts the control.
  /// </remarks>
  public class CaptionButtonRectToMarginConverter : IValueConverter
  {

    /// <summary>
    /// Get a value to show the caption button control with apropriate margins
    /// </summary>
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // value must be a boxed Rect; null or any other type throws. For example, Top 8 and Right
      // 1030 give Thickness(0, 8, -1030, 0).
      Rect r = (Rect)value;
	  return new Thickness(0, r.Top, -r.Right, 0);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // One-way binding only.
      throw new NotSupportedException();
    }
  }
}

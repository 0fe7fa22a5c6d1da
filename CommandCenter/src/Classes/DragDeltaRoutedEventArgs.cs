namespace GarriVel.CommandCenter.Classes
{
  using System.Windows;
  using System.Windows.Controls.Primitives;

  /// <summary>
  /// Delta is a single double, so only one axis of movement travels with the event.
  /// </summary>
  public class DragDeltaRoutedEventArgs : RoutedEventArgs
  {
    /// <summary>
    /// Movement delta values.
    /// </summary>
    public double Delta
    {
      get;
      set;
    }

    /// <summary>
    /// The Thumb object that triggered the event.
    /// </summary>
    public Thumb Thumb
    {
      get;
      set;
    }
  }
}

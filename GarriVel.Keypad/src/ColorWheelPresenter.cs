/*
 * Chooses a color, given as a string, while skipping a list of excluded colors. It exposes the
 * result as a SolidColorBrush and raises an event on each change.
 */
using System.Windows.Media;
using GarriVel.GalraLix.Tools;
using System.Collections.Generic;

namespace GarriVel.Keypad
{
   public interface ColorWheelPresenter
   {
      SolidColorBrush Color { get; }
      bool SelectColor(string color, List<string> colorsToExclude);
      event ColorChangedEventHandler SelectedColorChanged;
   }
}

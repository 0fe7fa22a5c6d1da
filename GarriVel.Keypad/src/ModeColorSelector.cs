/*
 * Lays out mode colors for a model with exclusions, takes data along with a black-allowed flag,
 * and reports color changes.
 */
using GarriVel.GalraLix.Tools;
using System.Collections.Generic;

namespace GarriVel.Keypad
{
   public interface ModeColorSelector
   {
      void RefreshLayout(string model, List<string> colorsToExclude);
      void SetData(Action data,bool isBlackAllowed);
      event ColorChangedEventHandler SelectedColorChanged;
   }
}

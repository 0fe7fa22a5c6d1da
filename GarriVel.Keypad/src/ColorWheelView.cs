/*
 * A color wheel view that exposes the chosen Brush and redraws its layout for a model string,
 * leaving out the excluded colors.
 */
using System.Windows.Media;
using System.Collections.Generic;
using GarriVel.GalraLix.Tools;

namespace GarriVel.Keypad
{
   public interface ColorWheelView
   {
      Brush Color { get; }

      void RefreshLayout(string model, List<string> colorsToExclude);
      void SetData(Action action);
   }
}

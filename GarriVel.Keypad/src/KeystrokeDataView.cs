/*
 * A keystroke dialog shown modally. It accepts and returns a list of MacroEvent items, gives the
 * keystroke a name and raises ClearClick.
 */
using System;
using System.Collections.Generic;
using GarriVel.Keypad.Domain;

namespace GarriVel.Keypad
{
   public interface KeystrokeDataView
   {
      List<MacroEvent> KeystrokeEvents { get; }

      event Action ClearClick;
      /// <summary>
      /// This follows WPF's Window.ShowDialog, where true means the user confirmed.
      /// </summary>
      Nullable<bool> ShowDialog();
      void SetKeystroke(List<MacroEvent> macroEvents);
      string GetKeystrokeName();

   }
}

/*
 * A modal macro dialog that is filled with a special key and the macro collection. It reports the
 * delay setting and the selected and new macros, and raises recording and delete events. Recorded
 * events go into the selected macro.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using GarriVel.Keypad.Domain;

namespace GarriVel.Keypad
{
   public interface MacrosDataView
   {
      bool RecordDelays { get; } 
      List<SpecialKeysAction> SelectedMacros { get; }
      List<SpecialKeysAction> NewMacros { get; }

      event System.Action<bool> RecordingClick;
      event Action DeleteMacroClick;

      void CleanData();
      void SetData(SpecialKeysData key, ObservableCollection<SpecialKeysAction> macros);
      System.Nullable<bool> ShowDialog();
      void SetEventToSelectedMacro(List<MacroEvent> macroEvent);
      /// <summary>
      /// The enable and disable calls come in pairs around a recording session.
      /// </summary>
      void EnableAllControlsforRecording();
      void DisableAllControlsforRecording();
   }
}

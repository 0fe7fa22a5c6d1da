/*
 * A macro manager exposes its macros and the lists of selected, deleted and new unused ones. Each
 * of its three entry points takes a special key and a WPF parent window and returns a bool.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using GarriVel.Keypad.Domain;

namespace GarriVel.Keypad
{
   public interface MacroManagerPresenter
   {
      /// <summary>
      /// ObservableCollection lets a bound WPF list update itself as macros are added or removed.
      /// </summary>
      ObservableCollection<SpecialKeysAction> Macros { get; }
      List<SpecialKeysAction> SelectedMacros { get; }
      List<SpecialKeysAction> DeletedMacros { get; }
      List<SpecialKeysAction> NewUnusedMacros { get; }

      bool AssignNewMacroInSpecialKey(SpecialKeysData specialKey, Window parentWindow);
      bool EditMacroInSpecialKey(SpecialKeysData specialKey, Window parentWindow);
      bool OpenMacroManagerWithSpecialKey(SpecialKeysData specialKey, Window parentWindow);
   }
}

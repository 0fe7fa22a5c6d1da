/*
 * Declares what the keypad's main window can ask of its controller. It exposes the mode list, the
 * current mode and that mode's special keys, and three events that tell the view to redraw. Its
 * methods switch modes, load and close, and bind a keystroke, macro, function, shortcut or text
 * block to a special key. Several of these methods take a WPF parent window.
 */
using System;
using System.Collections.Generic;
using GarriVel.Keypad.Domain;

namespace GarriVel.Keypad
{
   public interface ApplicationController
   {
      List<ModeData> Modes { get; }
      ModeData CurrentMode { get; }
      List<SpecialKeysData> CurrentModeSpecialKeys { get; }

      event Action CurentModeColorChanged;
      event Action RefreshView;
      event Action RefreshDataView;

      void Load();
      /// <summary>
      /// Close returns a bool, so the caller learns whether closing went ahead.
      /// </summary>
      bool Close();

      void SelectNextMode();
      void SelectMode(ModeData mode);

      void AssignKeystroke(SpecialKeysData specialKey, System.Windows.Window parentWindow);
      void AssignMacro(SpecialKeysData specialKey, Guid id);
      /// <summary>
      /// A function is given by a display name and a one-byte virtual-key code.
      /// </summary>
      void AssignFunction(SpecialKeysData specialKey, string name, byte functionVirtualKey);
      void AssignShortcut(SpecialKeysData specialKey, System.Windows.Window parentWindow);
      void AssignTextBlock(SpecialKeysData specialKey, System.Windows.Window parentWindow);
      void DisableSpecialKey(SpecialKeysData specialKey);
      void SetDefaultAction(SpecialKeysData specialKey);
      void AssignNewMacro(SpecialKeysData specialKey, System.Windows.Window parentWindow);
      void EditMacro(SpecialKeysData specialKey, System.Windows.Window parentWindow);
      void OpenMacroManager(SpecialKeysData specialKey, System.Windows.Window parentWindow);
      void ShowColorWheel();
      void ExportProfile();
      void ImportProfile();
      void CallHelp();

   }
}

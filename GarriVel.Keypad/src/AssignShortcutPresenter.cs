/*
 * Assigns a shortcut to a special key under a WPF parent window and returns a bool result.
 */
using System.Windows;

namespace GarriVel.Keypad
{
   public interface AssignShortcutPresenter
   {
      bool AssignShortcutToSpecialKey(GarriVel.Keypad.Domain.SpecialKeysData specialKey, Window parentWindow);
   }
}

/*
 * Assigns a keystroke to a special key under a WPF parent window and returns a bool result.
 */
using System.Windows;

namespace GarriVel.Keypad
{
   public interface AssignKeystrokePresenter
   {
      bool AssignKeystrokeToSpecialKey(Domain.SpecialKeysData specialKey, Window parentWindow);
   }
}

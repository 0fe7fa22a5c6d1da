/*
 * Assigns a text block to a special key under a WPF parent window and returns a bool result.
 */
using System.Windows;

namespace GarriVel.Keypad
{
   public interface AssignTextBlockPresenter
   {
      bool AssignTextBlockToSpecialKey(GarriVel.Keypad.Domain.SpecialKeysData specialKey, Window parentWindow);
   }
}

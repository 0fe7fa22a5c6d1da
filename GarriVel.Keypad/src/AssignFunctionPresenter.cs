/*
 * Binds a named function, given as a one-byte virtual-key code, to a special key.
 */
using System.Windows;
using GarriVel.Keypad.Domain;

namespace GarriVel.Keypad
{
   public interface AssignFunctionPresenter
   {
      void AssignFunctionToSpecialKey(SpecialKeysData data, string name, byte functionVirtualKey);
   }
}

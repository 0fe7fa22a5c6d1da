/*
 * A text-block dialog shown modally that exposes the edited action and whether typing should use a
 * delay.
 */
using System.Windows;
using System;
using GarriVel.Keypad.Domain;

namespace GarriVel.Keypad
{
   public interface TextblockDataView
   {
      SpecialKeysAction TextblockAction { get; }
      bool UseDelay { get; }
      void CleanData();
      void SetData(SpecialKeysAction action);
      Nullable<bool> ShowDialog();
   }
}

/*
 * A shortcut dialog shown modally. The view raises BrowseClick with a string and gets a string
 * back.
 */
using System;
using GarriVel.Keypad.Domain;

namespace GarriVel.Keypad
{
   public interface ShortcutDataView
   {
      SpecialKeysAction Shortcut { get; }
     
      event Func<string,string> BrowseClick;
      void CleanData();
      void SetData(SpecialKeysAction action);
      Nullable<bool> ShowDialog();
   }
}

/*
 * A special key is identified by an ID, a name, a scan code and raw keyboard flags, and carries a
 * settable action bound to it.
 */
using System;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Domain
{
    public interface SpecialKeysData
    {
        int ID { get; }
        string Name { get; }
        int ScanCode { get; }
        GarriVel.Keypad.Domain.Classes.Win32InputAPI.RawKeyboardFlags Flags { get; }

        SpecialKeysAction Action { get; set; }
    }
}

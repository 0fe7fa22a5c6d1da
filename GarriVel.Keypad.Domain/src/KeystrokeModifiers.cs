/*
 * Bit flags for modifier keys that OR together; for example, Shift|Alt is 1+4 = 5.
 */
using System;

namespace GarriVel.Keypad.Domain
{
    [Flags]
    public enum KeystrokeModifiers
    {
        None = 0,
        Shift = 1,
        Control = 2,
        Alt = 4,
        Win = 8
    }
}

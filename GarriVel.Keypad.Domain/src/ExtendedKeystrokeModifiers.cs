/*
 * One bit per left or right modifier key, so combinations OR together; for example,
 * LShift|RControl is 2+4 = 6.
 */
using System;

namespace GarriVel.Keypad.Domain
{
    [Flags]
    public enum ExtendedKeystrokeModifiers
    {
        None = 0,
        RShift = 1,
        LShift = 2,
        RControl = 4,
        LControl = 8,
        RAlt = 16,
        LAlt = 32,
        RWin = 64,
        LWin = 128,
    }
}

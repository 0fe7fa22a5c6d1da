/*
 * Tells time span events (0) from keyboard events (1).
 */
using System;

namespace GarriVel.Keypad.Domain
{
    public enum MacroEventType
    {
        TimeSpan = 0,
        Keyboard
    }
}

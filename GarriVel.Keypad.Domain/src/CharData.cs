/*
 * Describes a character together with its virtual key and whether Alt, Control and Shift are
 * pressed.
 */
using System;

namespace GarriVel.Keypad.Domain
{
    public interface CharData
    {
        char Char { get; }
        bool IsAltPressed { get; }
        bool IsControlPressed { get; }
        bool IsShiftPressed { get; }
        byte VirtualKey { get; }
    }
}

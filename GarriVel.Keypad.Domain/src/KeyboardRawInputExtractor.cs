/*
 * Reads keyboard raw input from a raw input handle and returns whether it succeeded.
 */
using System;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Domain
{
    public interface KeyboardRawInputExtractor
    {
        bool ReadKeyboardRawInput(IntPtr rawInputHandle, out Win32InputAPI.RAWINPUTKEYBOARD rawInput);
    }
}

/*
 * Keeps the list of processable special keys and finds one by scan code and raw flags.
 * ProcessKeyStroke handles a keystroke and returns a bool, and ChangeModeRequest is a standard
 * EventHandler event.
 */
using System;
using System.Collections.Generic;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Domain
{
    public interface SpecialKeysManager
    {
        List<ProcessableSpecialKeysData> SpecialKeys { get; set; }
        event EventHandler ChangeModeRequest;

        ProcessableSpecialKeysData GetProcessableSpecialKey(short scanCode, Win32InputAPI.RawKeyboardFlags flags);
        bool ProcessKeyStroke(short scanCode, Win32InputAPI.RawKeyboardFlags flags);
    }
}

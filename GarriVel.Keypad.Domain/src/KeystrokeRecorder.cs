/*
 * Records keyboard events into a keystroke list between Start and Stop. AddKeyboardEvent reports
 * whether each event was taken.
 */
using System.Collections.Generic;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Domain
{
    public interface KeystrokeRecorder
    {
        List<MacroEvent> Keystroke { get; }
        void Start();
        void Stop();
        bool AddKeyboardEvent(ushort virtualKey, int msg, short scanCode, ushort flags, int extra);
    }
}

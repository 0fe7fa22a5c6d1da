/*
 * Contract for recording keyboard events as a macro list; MacroRecorderClass implements it and can
 * insert time span events between key events.
 */
using System.Collections.Generic;
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Domain
{
    public interface MacroRecorder
    {
        List<MacroEvent> Macro { get; }
        void Start(bool recordDelaysBetweenEvents);
        void Stop();
        void AddKeyboardEvent(ushort virtualKey, int msg, short scanCode, ushort flags, int extra);
    }
}

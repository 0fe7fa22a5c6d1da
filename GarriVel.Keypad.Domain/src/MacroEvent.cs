/*
 * Every macro event has an ID and a type that tells keyboard events from time span events.
 */
using System;

namespace GarriVel.Keypad.Domain
{
    public interface MacroEvent
    {
        Guid ID { get; }
        MacroEventType Type { get; }
    }
}

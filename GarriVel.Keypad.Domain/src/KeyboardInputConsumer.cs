/*
 * Receives a list of macro events to process.
 */
using System.Collections.Generic;

namespace GarriVel.Keypad.Domain
{
    public interface KeyboardInputConsumer
    {
        void ProcessInput(List<MacroEvent> eventList);
    }
}

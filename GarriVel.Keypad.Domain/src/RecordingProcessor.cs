/*
 * Controls a recording session. Start, which takes a delay option, and Stop bracket the session,
 * and AddKeyboardEvent and ActionToDoWithKeyboardData take the key data. InputConsumer can only be
 * set, not read.
 */
using GarriVel.Keypad.Domain.Classes;

namespace GarriVel.Keypad.Domain
{
    public interface RecordingProcessor
    {
        KeyboardInputConsumer InputConsumer { set; }
        void Start(bool recordDelays);
        void Stop();
        void AddKeyboardEvent(ushort virtualKey, int msg, short scanCode, ushort flags, int extra);
        void ActionToDoWithKeyboardData(KeyboardEventClass data);
    }
}

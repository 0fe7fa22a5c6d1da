/*
 * Runs the action bound to a special key, returns a bool, and exposes a ChangeMode event.
 */
using System;

namespace GarriVel.Keypad.Domain
{
    public interface SpecialKeysActionExecutioner
    {
        event Action ChangeMode;

        bool ExecuteActionFor(SpecialKeysData key);
    }
}

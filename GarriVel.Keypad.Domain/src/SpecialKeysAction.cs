/*
 * Every action has an ID, a name and an action type.
 */
using System;

namespace GarriVel.Keypad.Domain
{
    public interface SpecialKeysAction
    {
        Guid ID { get; }
        string Name { get;  }
        ActionType Type { get; }
    }
}

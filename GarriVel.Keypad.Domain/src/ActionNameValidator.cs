/*
 * Checks whether a name is valid for the action with the given ID.
 */
using System;

namespace GarriVel.Keypad.Domain
{
    interface ActionNameValidator
    {
        bool IsValidName(string name, Guid currentAction);
    }
}

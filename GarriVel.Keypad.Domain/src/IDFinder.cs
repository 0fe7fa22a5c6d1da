/*
 * Supplies the next free GUIDs for new actions and for new macro events.
 */
using System;

namespace GarriVel.Keypad.Domain
{
    interface IDFinder
    {
        Guid GetNextActionIDAvailable();
        Guid GetNextMacroEventIDAvailable();
    }
}

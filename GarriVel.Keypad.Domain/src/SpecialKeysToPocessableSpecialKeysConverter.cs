/*
 * Converts a list of special keys into processable special keys, with a bool option for mode
 * actions.
 */
using System;
using System.Collections.Generic;

namespace GarriVel.Keypad.Domain
{
    interface SpecialKeysToPocessableSpecialKeysConverter
    {
        List<ProcessableSpecialKeysData> Convert(List<SpecialKeysData> specialKeys, bool setModeActionAsBeingProcessed);
    }
}

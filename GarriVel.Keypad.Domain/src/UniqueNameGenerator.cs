/*
 * Produces a name from an original name, an owning action ID and a length, optionally also given a
 * set of new macros.
 */
using System;
using System.Collections.Generic;

namespace GarriVel.Keypad.Domain
{
    interface UniqueNameGenerator
    {
        string Generate(string originalName, Guid owner, int lenght);
        string Generate(string originalName, Guid owner, int lenght, IEnumerable<SpecialKeysAction> newMacros);
    }
}

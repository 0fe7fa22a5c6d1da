/*
 * A profile holds its modes and the macros not assigned to any key. Macros can be listed, listed
 * with their names, or looked up by ID. AssignMacro and ReleaseMacro move a macro between assigned
 * and unused, and DeleteMacro removes it. New macros can be added as unused, and a collection of
 * macros can be renamed as needed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GarriVel.Keypad.Domain
{
    public interface Profile
    {
        List<ModeData> Modes { get; }

        List<SpecialKeysAction> UnusedMacros { get; }

        Dictionary<Guid, string> GetMacroNames();
        List<SpecialKeysAction> GetMacros();
        SpecialKeysAction GetMacroFromID(Guid id);
        void AssignMacro(SpecialKeysAction macro);
        void ReleaseMacro(SpecialKeysAction macro);
        void DeleteMacro(SpecialKeysAction macro);
        void AddNewUnusedMacros(List<SpecialKeysAction> newMacros);
        void RenameMacrosIfNeeded(ObservableCollection<SpecialKeysAction> macros);
    }
}
